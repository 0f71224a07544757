/*
 * Collects an error's method, message, details, product and activation id into form fields and
 * posts them through the system proxy to the address in the ErrorReportURI setting. It is a
 * singleton: Init must run with a non-null license manager before Instance is read, otherwise
 * Instance throws. A later Init replaces the instance. A WebException from the upload is logged
 * rather than thrown. GetAdditionalReportDetails builds a version, operating-system and method
 * text that callers can put into the details.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Text;
using albeRex.Logging;
using ralbeVia.ApplicationInfo;
using ralbeVia.IErrorReporting;
using ralbeVia.ILicenseManaging;
using ralbeVia.WebUtils;

namespace ralbeVia.ErrorReporting
{
    /// <summary>
    /// Sends error reports to the vendor, to the address in the setting ErrorReportURI.
    /// </summary>
    public class ErrorReporter : IErrorReporter
    {
        private static ErrorReporter _instance;
        private readonly ILicenseManager _licenseManager;

        private ErrorReporter(ILicenseManager licenseManager)
        {
            _licenseManager = licenseManager;
        }

        public static void Init(ILicenseManager licenseManager)
        {
            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");
            _instance = new ErrorReporter(licenseManager);
        }

        public static ErrorReporter Instance
        {
            get
            {
                if (_instance == null)
                    throw new Exception("Debug Info: You must call init first!");
                return _instance;
            }
        }

        public void ReportError(MethodBase currentMethod, string message, string details, bool informMe, string productName)
        {
            var values = new NameValueCollection();
            // currentMethod must be non-null here.
            values.Add("method", currentMethod.DeclaringType + "." + currentMethod.Name);
            values.Add("message", message);
            values.Add("details", details);
            values.Add("informMe", informMe.ToString());
            values.Add("product", productName);
            // A missing activation id is sent as an empty field rather than left out.
            values.Add("activationId", _licenseManager.GetActivationUid() ?? string.Empty);
            try
            {
                using (var webClient = new WebClient())
                {
                    webClient.Proxy = ProxyUtils.GetWebProxy();
                    webClient.UploadValues(Utils.Properties.Settings.Default.ErrorReportURI, values);
                }
            }
            catch (WebException ex)
            {
                Logger.Instance.LogError(() => "Error report could not be sent", ex);
            }
        }

        public string GetAdditionalReportDetails(MethodBase currentMethod)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Version: " + ApplicationInfos.GetVersion());
            sb.AppendLine("Operating system: " + ApplicationInfos.GetOperatingSystemVersionStr());
            // A null method leaves out only the Method line; the version and operating-system
            // lines are always written.
            if (currentMethod != null)
            {
                sb.AppendLine("Method: " + currentMethod.DeclaringType + "." + currentMethod.Name);
            }
            return sb.ToString();
        }
    }
}
