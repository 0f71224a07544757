using System.Globalization;
using System.Threading;
using ralbeVia.Utils.Common;
using Xunit;

namespace draraRia.Tests
{
    public class CommonHelperTests
    {
        [Fact]
        public void ConvertsDecimalAndGroupedNumbersAsTheCheckReadsThem()
        {
            Assert.Equal(2, CommonHelper.ConvertToInt("2.4"));
            Assert.Equal(1000, CommonHelper.ConvertToInt("1,000"));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(1.5, CommonHelper.ConvertToDouble("1.5"));
                Assert.Equal(2, CommonHelper.ConvertToInt("2.4"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
