using System.Reflection;

namespace ralbeVia.IErrorReporting
{
    /// <summary>
    /// Sends error reports to the vendor.
    /// </summary>
    public interface IErrorReporter
    {
        void ReportError(MethodBase currentMethod, string message, string details, bool informMe, string productName);
        string GetAdditionalReportDetails(MethodBase currentMethod);
    }
}
