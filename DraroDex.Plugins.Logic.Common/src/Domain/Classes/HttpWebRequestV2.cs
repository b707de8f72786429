/*
 * Performs simple HTTP GET calls and returns the response body as a string. GetWebRequest builds
 * each request with decompression, the system proxy, cache bypass, a ten-second timeout and the
 * default network credentials. Each call of GetWebRequest also changes process-wide
 * ServicePointManager settings and the default proxy, so those changes reach other web requests in
 * the same process. GetRequestWithQueryParameter turns any failure into a logged message and a
 * null result.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class HttpWebRequestV2
    {
        private HttpWebRequest GetWebRequest(string uri)
        {
            HttpWebRequest httpWebRequest;
            httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
            //set properties
            httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            httpWebRequest.KeepAlive = false;
            // As a side effect, this sets the global default proxy for all later requests; the
            // next line sets this request's own proxy.
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
            httpWebRequest.Proxy = WebRequest.GetSystemWebProxy();
            //set properties for ServicePointManager
            ServicePointManager.UseNagleAlgorithm = false;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SetTcpKeepAlive(false, 0, 0);
            ServicePointManager.DefaultConnectionLimit = 1000;
            ServicePointManager.MaxServicePointIdleTime = 2000;
            //set properties for service point manager
            httpWebRequest.ServicePoint.UseNagleAlgorithm = false;
            httpWebRequest.ServicePoint.Expect100Continue = false;
            // The global values above apply to service points created later, and this host's
            // service point may already exist, so the same settings are repeated on it directly.
            httpWebRequest.ServicePoint.SetTcpKeepAlive(false, 0, 0);
            httpWebRequest.ServicePoint.MaxIdleTime = 2000;
            httpWebRequest.ServicePoint.ConnectionLimit = 1000;
            //Proiperties for cache
            httpWebRequest.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);

            // After ten seconds GetResponse throws a WebException, which the caller below turns
            // into a null result.
            httpWebRequest.Timeout = 10000; //milisecond

            httpWebRequest.Credentials = CredentialCache.DefaultNetworkCredentials;
            return httpWebRequest;
        }

        public string GetRequestWithQueryParameter(string uri)
        {
            try
            {
                // Callers get the body text on success and null on any exception. This includes
                // timeouts and non-success status codes, which GetResponse reports as
                // WebException.
                HttpWebRequest request = GetWebRequest(uri);
                request.Method = "GET";
                request.ContentType = "text/xml";

                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string respond = reader.ReadToEnd();

                            return respond;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
                return null;
            }
        }
    }
}
