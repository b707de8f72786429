/*
 * Wraps GET, DELETE, POST and PUT calls in logging and error handling. Each public request method
 * builds a log entry holding a separator, a timestamp, the verb and the URI. It then calls the
 * matching request routine inherited from the base class, appends the response, and returns the
 * raw response text. URIs come from GetInterfaceUrl, which joins the inherited scheme, server,
 * port and path fields with m_version. Failures are caught and logged and turned into a null
 * return; most of them also raise the static HasExceptionErrorRequest flag.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    public abstract class BaseClientApi : HttpWebRequest
    {
        /// <summary>
        /// Shared by every instance and set to true by failed requests. Nothing in this class sets
        /// it back, so once true it stays true until other code resets it.
        /// </summary>
        public static bool HasExceptionErrorRequest { get; set; } = false;
        /// <summary>
        /// Every instance starts as a GET with a null final base argument. The version is kept for
        /// GetInterfaceUrl.
        /// </summary>
        protected BaseClientApi(string schema, string ipServer, int port, string path, string user, string pass, string version)
            : base(schema, ipServer, port, path, user, pass, "GET", null)
        {
            this.m_version = version;
        }
        /// <summary>
        /// Only URLs built by GetInterfaceUrl after this call get the new version segment.
        /// </summary>
        public void UpdateAIServerVersion(string version)
        {
            this.m_version = version;
        }

        /// <summary>
        /// Sends a GET whose parameters are already inside strUri. The log shows the URI with its
        /// query string masked and the response as reformatted by GetResponseStatusBody, but the
        /// caller gets the raw text. On an exception the partly built entry is dropped, only the
        /// exception is logged, the flag is raised and null is returned.
        /// </summary>
        public string GetMethodWithQueryParameter(string strUri)
        {
            StringBuilder request = new StringBuilder();
            request.AppendLine("====================================================================");
            request.AppendLine($"{DateTime.Now}");
            request.Append("GET ").AppendLine(this.RemoveUriParam(strUri));
            request.AppendLine("Request:");
            try
            {
                IgnoreSSL();
                request.Append("Response:").AppendLine();
                string responseString = this.GetRequestWithQueryParameter(strUri);
                request.Append(this.GetResponseStatusBody(responseString)).AppendLine();

                Logger.WriteInfo(request.ToString());
                return responseString;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                HasExceptionErrorRequest = true;
            }
            return null;
        }
        /// <summary>
        /// Instead of writing the entry to the logger, stores it in the shared dictionary keyed by
        /// the URI and leaves the caller to write the entries out. TryAdd keeps an existing entry,
        /// so a URI requested twice keeps its first log. On failure this overload only logs the
        /// exception and leaves HasExceptionErrorRequest unchanged.
        /// </summary>
        public string GetMethodWithQueryParameter(string strUri, ref ConcurrentDictionary<string, StringBuilder> _logGetThumbnailForMultiThread)
        {
            StringBuilder request = new StringBuilder();
            request.AppendLine("====================================================================");
            request.AppendLine($"{DateTime.Now}");
            request.Append("GET ").AppendLine(this.RemoveUriParam(strUri));
            request.AppendLine("Request:");
            try
            {
                IgnoreSSL();
                var responseString = GetRequestWithQueryParameter(strUri);
                request.Append("Response:").AppendLine();
                request.Append(GetResponseStatusBody(responseString)).AppendLine();
                _logGetThumbnailForMultiThread.TryAdd(strUri, request);
                
                return responseString;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Follows the same flow as the one-argument GET, but calls
        /// DeleteRequestWithQueryParameter.
        /// </summary>
        public string DeleteMethodWithQueryParameter(string strUri)
        {
            StringBuilder request = new StringBuilder();
            request.AppendLine("====================================================================");
            request.AppendLine($"{DateTime.Now}");
            request.Append("DELETE ").AppendLine(this.RemoveUriParam(strUri));
            request.AppendLine("Request:");
            try
            {
                IgnoreSSL();
                request.Append("Response:").AppendLine();
                string strResponse = this.DeleteRequestWithQueryParameter(strUri);
                request.Append(this.GetResponseStatusBody(strResponse)).AppendLine();
                Logger.WriteInfo(request.ToString());
                return strResponse;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                HasExceptionErrorRequest = true;
            }
            return null;
        }

        /// <summary>
        /// Sends a GET that carries a JSON body. The log prints the masked URI on its own line,
        /// then "GET Request:" and a fixed placeholder, so the JSON sent never reaches the log.
        /// </summary>
        public string GetMethodWithBodyRequest(string strUri, string strJsonData, string x_mddb_id = null)
        {
            StringBuilder request = new StringBuilder();
            request.AppendLine("====================================================================");
            request.AppendLine($"{DateTime.Now}");
            request.AppendLine(this.RemoveUriParam(strUri));
            request.Append("GET ").AppendLine("Request:");
            request.AppendLine("{ get request}");
            try
            {
                IgnoreSSL();
                request.AppendLine("Response:");
                string responseString = this.GetRequestWithBody(strUri, strJsonData);
                request.AppendLine(this.GetResponseStatusBody(responseString));
                Logger.WriteInfo(request.ToString());
                return responseString;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                HasExceptionErrorRequest = true;
            }
            return null;
        }

        /// <summary>
        /// Passes timeout straight to PostRequestWithBody, with 20000 as the default. Unlike the
        /// GET and DELETE methods, it logs the URI unmasked, query string included, and replaces
        /// the body with a placeholder.
        /// </summary>
        public string PostMethodWithBodyRequest(string strUri, string strJsonData, int timeout = 20000)
        {
            StringBuilder request = new StringBuilder();
            request.AppendLine("====================================================================");
            request.AppendLine($"{DateTime.Now}");
            request.Append("POST ").AppendLine(strUri);
            request.AppendLine("Request:");
            request.AppendLine("{ post request }");

            try
            {
                IgnoreSSL();

                // m_method is not restored afterwards; it stays POST until something assigns it
                // again.
                m_method = "POST";
                // do request
                request.AppendLine("Response:");
                string responseString = this.PostRequestWithBody(strUri, strJsonData, timeout);
                request.AppendLine(this.GetResponseStatusBody(responseString));


                Logger.WriteInfo((request.ToString()));
                return responseString;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                HasExceptionErrorRequest = true;
            }
            return null;
        }

        /// <summary>
        /// Works like the POST method, but sets m_method to PUT and passes no timeout argument.
        /// </summary>
        public string PutMethodWithBodyRequest(string strUri, string strJsonData)
        {
            StringBuilder request = new StringBuilder();
            request.AppendLine("====================================================================");
            request.AppendLine($"{DateTime.Now}");
            request.Append("PUT ").AppendLine(strUri);
            request.AppendLine("Request:");
            request.AppendLine("{ put request }");

            try
            {
                IgnoreSSL();

                m_method = "PUT";
                // do request
                request.AppendLine("Response:");
                string responseString = this.PutRequestWithBody(strUri, strJsonData);
                request.AppendLine(this.GetResponseStatusBody(responseString));


                Logger.WriteInfo(request.ToString());
                return responseString;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                HasExceptionErrorRequest = true;
            }
            return null;
        }


        /// <summary>
        /// Only sets the process-wide ServicePointManager protocol to TLS 1.2. It is called before
        /// every request and registers no certificate validation callback.
        /// </summary>
        public void IgnoreSSL()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public string GetInterfaceUrl(string paramKey,bool isVersionRqst = true, bool specifyVersion = false)
        {
            string url = string.Empty;
            try
            {
                url = specifyVersion ? this.m_schema + "://" + this.m_server + ":" + this.m_port + "/" + this.m_path + "/" + paramKey : this.m_schema + "://" + this.m_server + ":" + this.m_port + "/" + this.m_path + "/" + this.m_version + "/" + paramKey;
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodInfo.GetCurrentMethod().Name);
                HasExceptionErrorRequest = true;
            }
            return url;
        }

        /// <summary>
        /// If the text parses as BaseResponse, the log gets that object's ToJson form; otherwise it
        /// gets the raw text. A parse failure is logged as info and never reaches the caller.
        /// </summary>
        private string GetResponseStatusBody(string responseString)
        {
            try
            {
                BaseResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponse>(responseString);
                if (response != null)
                    return response.ToJson();
            }
            catch (Exception ex)
            {
                Logger.WriteInfo(ex.ToString());
            }
            return responseString;
        }

        private string RemoveUriParam(string uri)
        {
            try
            {
                // Matches from the first '?' to the end of the line. For example,
                // .../plates?id=5&count=10 becomes .../plates{request_param}, and a URI without
                // '?' comes back unchanged.
                Regex regex = new Regex(@"(\?.+)+");
                return regex.Replace(uri, @"{request_param}");
            }
            catch (Exception ex)
            {
                Logger.WriteInfo(ex.ToString());
            }
            return uri;
        }
    }
}
