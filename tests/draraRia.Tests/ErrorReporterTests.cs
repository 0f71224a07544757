/*
 * Checks that ErrorReporter posts a report as a form to the address in the ErrorReportURI setting.
 * A loopback HttpListener on a free port takes the one request, and the test compares its path and
 * form fields with what ReportError was given.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using ralbeVia.ErrorReporting;
using ralbeVia.Utils.LicenseManager;
using Xunit;

namespace draraRia.Tests
{
    public class ErrorReporterTests
    {
        /// <summary>
        /// Binding to port 0 lets the system choose an unused port, which is released again for the
        /// HttpListener to use.
        /// </summary>
        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        [Fact]
        public void SendsTheReportToTheAddressInTheSettings()
        {
            var prefix = string.Format("http://127.0.0.1:{0}/", FreePort());
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // One request is answered on another thread and its path and parsed form body are
                // returned, so the wait below bounds how long the report may take.
                var received = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }
                    context.Response.Close();
                    return Tuple.Create(context.Request.Url.AbsolutePath, HttpUtility.ParseQueryString(body));
                });
                TestSettings.Utils["ErrorReportURI"] = prefix + "Services/ErrorReport.ashx";
                ErrorReporter.Init(LicenseManager.Instance);

                ErrorReporter.Instance.ReportError(MethodBase.GetCurrentMethod(), "it failed", "the details", true, "draraRia");

                Assert.True(received.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal("/Services/ErrorReport.ashx", received.Result.Item1);
                var form = received.Result.Item2;
                Assert.Equal("it failed", form["message"]);
                Assert.Equal("the details", form["details"]);
                // informMe arrives as "True", the text form of the bool passed in.
                Assert.Equal("True", form["informMe"]);
                Assert.Equal("draraRia", form["product"]);
                Assert.EndsWith("ErrorReporterTests.SendsTheReportToTheAddressInTheSettings", form["method"]);
                // The activationId field is expected to be sent even though it is empty.
                Assert.Equal(string.Empty, form["activationId"]);
            }
        }
    }
}
