using System.Globalization;
using System.Web;

namespace ralbeVia.WebUtils
{
    public class BrowserDetectionUtils
    {
        /// <summary>
        /// The preferred language of the web request, else the current UI culture.
        /// </summary>
        public static CultureInfo ResolveCulture()
        {
            if (HttpContext.Current != null && HttpContext.Current.Request.UserLanguages != null)
            {
                foreach (var language in HttpContext.Current.Request.UserLanguages)
                {
                    try
                    {
                        return CultureInfo.CreateSpecificCulture(language.Split(';')[0].Trim());
                    }
                    catch (CultureNotFoundException)
                    {
                        // try the next one
                    }
                }
            }
            return CultureInfo.CurrentUICulture;
        }
    }
}
