// VendorServices: a stand-in for the vendor's servers, which can't be had on a developer or test
// machine. It is not the vendor's service; it only answers what the program's clients ask:
//   .../UpdateService.asmx      SOAP 1.1 update service: GetUpdateInfo, GetUpdateInfoForDebug and
//                               GetUpdateInfoForBetaTester, answered from releases.xml beside the exe
//                               (ralbeVia.Utils.Updater.UpdateManager through UpdateServiceSoapClient).
//   .../ActivationService.asmx  SOAP 1.1 licence activation: refuses every ActivateLisenceKey with an
//                               "error: ..." result (ralbeVia.Utils.LicenseManager.LicenseManager).
//   .../ErrorReport.ashx        error-report receiver: a form POST (method, message, details, informMe,
//                               product, activationId) is kept as one file, the answer is "OK"
//                               (ralbeVia.ErrorReporting.ErrorReporter).
// Usage: mono VendorServices.exe PORT [REPORTFOLDER]   (reports go to "reports" beside the exe by default)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace VendorServices
{
    internal static class Program
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://update.vendor.example/";
        // UpdateInfo's data contract namespace, as the generated client declares it.
        private const string UpdateInfoNs = "http://update.example/";
        private const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";

        private static string _releasesFile;
        private static string _reportFolder;
        private static int _reportCount;

        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: VendorServices.exe PORT [REPORTFOLDER]");
                return 2;
            }
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            _releasesFile = Path.Combine(baseDir, "releases.xml");
            _reportFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(baseDir, "reports"));
            Directory.CreateDirectory(_reportFolder);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            Console.WriteLine("VendorServices (stand-in for the vendor's servers) listening on port {0}; releases: {1}; reports: {2}",
                port, _releasesFile, _reportFolder);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("{0} {1}: {2}", context.Request.HttpMethod, context.Request.Url, ex);
                    try { Send(context.Response, 500, "text/plain", ex.Message); } catch { }
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            Console.WriteLine("{0} {1}", request.HttpMethod, path);

            if (request.HttpMethod != "POST")
            {
                Send(context.Response, 405, "text/plain", "POST only");
                return;
            }
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            if (path.EndsWith("UpdateService.asmx", StringComparison.OrdinalIgnoreCase))
            {
                HandleSoap(context, body, new[] { "GetUpdateInfo", "GetUpdateInfoForDebug", "GetUpdateInfoForBetaTester" }, WriteUpdateInfo);
            }
            else if (path.EndsWith("ActivationService.asmx", StringComparison.OrdinalIgnoreCase))
            {
                HandleSoap(context, body, new[] { "ActivateLisenceKey" }, WriteActivationRefusal);
            }
            else if (path.EndsWith("ErrorReport.ashx", StringComparison.OrdinalIgnoreCase))
            {
                KeepReport(body);
                Send(context.Response, 200, "text/plain", "OK");
            }
            else
            {
                Send(context.Response, 404, "text/plain", "not found");
            }
        }

        // ---- SOAP 1.1 -------------------------------------------------------------------------

        private static void HandleSoap(HttpListenerContext context, string body, string[] operations,
            Action<XmlWriter, string, XmlElement> writeResult)
        {
            var doc = new XmlDocument();
            doc.LoadXml(body);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("s", SoapNs);
            var call = doc.SelectSingleNode("/s:Envelope/s:Body/*[1]", ns) as XmlElement;
            string action = (context.Request.Headers["SOAPAction"] ?? string.Empty).Trim('"');

            string operation = call != null && call.NamespaceURI == ServiceNs ? call.LocalName : null;
            if (operation == null || !operations.Contains(operation) || (action.Length > 0 && action != ServiceNs + operation))
            {
                SendFault(context.Response, string.Format("No operation of this service (SOAPAction '{0}', body element '{1}').",
                    action, call == null ? "" : "{" + call.NamespaceURI + "}" + call.LocalName));
                return;
            }

            SendEnvelope(context.Response, 200, w =>
            {
                w.WriteStartElement(operation + "Response", ServiceNs);
                w.WriteStartElement(operation + "Result", ServiceNs);
                writeResult(w, operation, call);
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        private static string Arg(XmlElement call, string name)
        {
            XmlElement e = call[name, ServiceNs];
            return e == null ? null : e.InnerText;
        }

        private static void WriteActivationRefusal(XmlWriter w, string operation, XmlElement call)
        {
            Console.WriteLine("  activation refused for {0}", Arg(call, "EMail"));
            w.WriteString("error: This is a stand-in for the vendor's activation server; it activates no licence.");
        }

        // ---- update service -------------------------------------------------------------------

        private class Release
        {
            public Version Version;
            public int SizeInMB;
            public bool Mandatory, Beta;
            public string Download, Info;
        }

        private static void WriteUpdateInfo(XmlWriter w, string operation, XmlElement call)
        {
            var file = new XmlDocument();
            file.Load(_releasesFile);
            XmlElement root = file.DocumentElement;
            bool withBetas = operation == "GetUpdateInfoForBetaTester";
            List<Release> releases = root.SelectNodes("release").Cast<XmlElement>()
                .Select(e => new Release
                {
                    Version = ParseVersion(e.GetAttribute("version")),
                    SizeInMB = e.HasAttribute("sizeMB") ? int.Parse(e.GetAttribute("sizeMB"), CultureInfo.InvariantCulture) : 0,
                    Mandatory = e.GetAttribute("mandatory") == "true",
                    Beta = e.GetAttribute("beta") == "true",
                    Download = e.GetAttribute("download"),
                    Info = e.GetAttribute("info")
                })
                .Where(r => withBetas || !r.Beta)
                .OrderBy(r => r.Version)
                .ToList();

            Version current = ParseVersion(Arg(call, "currentVersion"));
            bool getLastFree = Arg(call, "getLastFree") == "true";

            // newest release, or the last free one: the newest whose major version the caller already has
            Release target = getLastFree
                ? releases.LastOrDefault(r => r.Version.Major <= current.Major)
                : releases.LastOrDefault();
            bool isCurrent = target == null || current >= target.Version;
            bool isMandatory = !isCurrent && releases.Any(r => r.Mandatory && r.Version > current && r.Version <= target.Version);
            Console.WriteLine("  {0} current={1} getLastFree={2} -> {3}{4}", operation, current, getLastFree,
                target == null ? "(no release)" : target.Version.ToString(), isCurrent ? " (is current)" : "");

            XmlElement prices = root["prices"];
            w.WriteAttributeString("xmlns", "a", null, UpdateInfoNs);
            w.WriteAttributeString("xmlns", "i", null, XsiNs);
            // DataContractSerializer order: members without Order alphabetically, then by Order
            w.WriteElementString("IsCurrent", UpdateInfoNs, XmlConvert.ToString(isCurrent));
            w.WriteElementString("ProductName", UpdateInfoNs, root.GetAttribute("product"));
            if (target != null)
            {
                w.WriteElementString("VersionOfUpdate", UpdateInfoNs, target.Version.ToString());
                w.WriteElementString("DownloadURL", UpdateInfoNs, target.Download);
                w.WriteElementString("InfoURL", UpdateInfoNs, target.Info);
            }
            w.WriteElementString("UpdateSizeInMB", UpdateInfoNs, XmlConvert.ToString(target == null ? 0 : target.SizeInMB));
            w.WriteElementString("IsMandatory", UpdateInfoNs, XmlConvert.ToString(isMandatory));
            w.WriteElementString("IsLastFreeVersion", UpdateInfoNs, XmlConvert.ToString(getLastFree && target != null));
            w.WriteElementString("LicenseIsInvalid", UpdateInfoNs, XmlConvert.ToString(false));
            WritePrice(w, "SpecialUpgradePrice", prices, "specialUpgrade");
            WriteDate(w, "SpecialUpgradePriceEndDate", prices, "specialUpgradeEnd");
            WritePrice(w, "OrgUpgradePrice", prices, "orgUpgrade");
            WritePrice(w, "SpecialPrice", prices, "special");
            WriteDate(w, "SpecialPriceEndDate", prices, "specialEnd");
            WritePrice(w, "OrgPrice", prices, "org");
        }

        private static void WritePrice(XmlWriter w, string name, XmlElement prices, string attribute)
        {
            double price = prices != null && prices.HasAttribute(attribute)
                ? double.Parse(prices.GetAttribute(attribute), CultureInfo.InvariantCulture)
                : 0;
            w.WriteElementString(name, UpdateInfoNs, XmlConvert.ToString(price));
        }

        private static void WriteDate(XmlWriter w, string name, XmlElement prices, string attribute)
        {
            w.WriteStartElement(name, UpdateInfoNs);
            if (prices != null && prices.HasAttribute(attribute))
            {
                DateTime date = DateTime.ParseExact(prices.GetAttribute(attribute), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                w.WriteString(XmlConvert.ToString(date, XmlDateTimeSerializationMode.Unspecified));
            }
            else
            {
                w.WriteAttributeString("nil", XsiNs, "true");
            }
            w.WriteEndElement();
        }

        // "3.1" and "3.1.0.0" are the same version; a missing or unreadable one counts as 0.0.0.0.
        private static Version ParseVersion(string text)
        {
            int[] parts = new int[4];
            string[] given = (text ?? string.Empty).Split('.');
            for (int i = 0; i < parts.Length && i < given.Length; i++)
            {
                int.TryParse(given[i], NumberStyles.None, CultureInfo.InvariantCulture, out parts[i]);
            }
            return new Version(parts[0], parts[1], parts[2], parts[3]);
        }

        // ---- error reports --------------------------------------------------------------------

        private static readonly string[] ReportFields = { "method", "message", "details", "informMe", "product", "activationId" };

        private static void KeepReport(string body)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                fields[key] = eq < 0 ? string.Empty : Decode(pair.Substring(eq + 1));
            }

            var text = new StringBuilder();
            text.AppendLine("received: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            foreach (string key in ReportFields.Concat(fields.Keys.Except(ReportFields)))
            {
                string value;
                fields.TryGetValue(key, out value);
                text.AppendLine(key + ": " + value);
            }
            _reportCount++;
            string file = Path.Combine(_reportFolder, string.Format(CultureInfo.InvariantCulture, "report-{0:yyyyMMdd-HHmmss-fff}-{1}.txt", DateTime.Now, _reportCount));
            File.WriteAllText(file, text.ToString(), new UTF8Encoding(false));
            Console.WriteLine("  report kept in {0}", file);
        }

        private static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        // ---- responses ------------------------------------------------------------------------

        private static void SendFault(HttpListenerResponse response, string message)
        {
            SendEnvelope(response, 500, w =>
            {
                w.WriteStartElement("s", "Fault", SoapNs);
                w.WriteElementString("faultcode", "s:Client");
                w.WriteElementString("faultstring", message);
                w.WriteEndElement();
            });
        }

        private static void SendEnvelope(HttpListenerResponse response, int status, Action<XmlWriter> writeBody)
        {
            var buffer = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("s", "Envelope", SoapNs);
                w.WriteStartElement("s", "Body", SoapNs);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            Send(response, status, "text/xml; charset=utf-8", buffer.ToArray());
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, string text)
        {
            Send(response, status, contentType + "; charset=utf-8", new UTF8Encoding(false).GetBytes(text));
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }
    }
}
