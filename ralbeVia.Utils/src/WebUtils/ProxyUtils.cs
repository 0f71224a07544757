using System.Net;

namespace ralbeVia.WebUtils
{
    public class ProxyUtils
    {
        /// <summary>
        /// The system proxy, with the credentials of the current user.
        /// </summary>
        public static IWebProxy GetWebProxy()
        {
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = CredentialCache.DefaultCredentials;
            return proxy;
        }
    }
}
