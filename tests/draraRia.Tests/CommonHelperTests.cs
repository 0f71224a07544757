/*
 * Checks that CommonHelper.ConvertToDouble reads a dot as the decimal separator even under the
 * German culture, where the dot groups thousands.
 */
using System.Globalization;
using System.Threading;
using ralbeVia.Utils.Common;
using Xunit;

namespace draraRia.Tests
{
    public class CommonHelperTests
    {
        [Fact]
        public void ConvertsDecimalsAsTheCheckReadsThem()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(1.5, CommonHelper.ConvertToDouble("1.5"));
            }
            finally
            {
                // Restoring the culture keeps later code on this thread unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
