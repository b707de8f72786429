/*
 * Discovers and probes the configured AI servers. GetServerConnection turns the factory's server
 * records into sorted ServerConnectionModel items in AIServerConnections. The testing methods then
 * send a GET to each server's /ai/system/info endpoint, pick the highest supported web API version
 * from the reply, and query /ai/v{version}/servers/info for the multi-AI HTTPS port to build a web
 * access link. Servers whose probe returns a body are added to ReadyAIServerConnections, while the
 * others get a failed status. Both collections are static, shared and rebuilt on every run, and
 * SetConnectionToServer fills the ready list without any network check.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class AIServerHelper
    {
        /// <summary>
        /// These are the web API versions this client accepts. A server's reported versions are
        /// matched against them as exact strings, so "2" does not match "2.0".
        /// </summary>
        public static List<string> SupportVersion = new() { "1.0", "2.0", "3.0" };
        public static ObservableCollection<ServerConnectionModel> AIServerConnections { get; set; } = new ObservableCollection<ServerConnectionModel>();
        public static ObservableCollection<ServerConnectionModel> ReadyAIServerConnections { get; set; } = new ObservableCollection<ServerConnectionModel>();

        /// <summary>
        /// Replaces AIServerConnections with a fresh sorted list; when no servers are configured it
        /// returns early with an empty collection.
        /// </summary>
        public static void GetServerConnection()
        {
            var serverConnections = DraroDexFactory.GetServerConnections();
            // An empty configuration leaves AIServerConnections empty.
            if (serverConnections.Count == 0)
            {
                AIServerConnections = new ObservableCollection<ServerConnectionModel>();
                return;
            }
            var aIServerConnections = new List<ServerConnectionModel>();
            foreach (var server in serverConnections)
            {
                // The single stored port goes to HttpsPort when SSL is set and to HttpPort
                // otherwise, leaving the other one empty. For example, SSL with port 443 gives
                // HttpPort "" and HttpsPort "443". The protocol actually probed is chosen later by
                // HttpCheck and HttpsCheck, not by SSL.
                var serverItem = new ServerConnectionModel
                {
                    ServerName = server.Name,
                    IPAddress = server.IPAddress,
                    HttpPort = server.SSL? string.Empty : server.Port.ToString(),
                    HttpsPort = server.SSL ? server.Port.ToString() : string.Empty,
                    Username = server.UserName,
                    Password = server.Password,
                    Version = server.Version,
                    MultiAISoftVersion = server.MultiAISoftVersion,
                    HttpCheck = server.HttpCheck,
                    HttpsCheck = server.HttpsCheck,
                    Salt = server.Salt,
                };
                // A server with no stored password gets a blank status, web link and version, so
                // its row shows nothing until a test overwrites those fields.
                if (string.IsNullOrEmpty(serverItem.Password))
                {
                    serverItem.ConnectionStatus = string.Empty;
                    serverItem.WebAccess = string.Empty;
                    serverItem.Version = string.Empty;
                }

                aIServerConnections.Add(serverItem);
            }

            // Sorting on the trimmed lower-case name makes the order case-insensitive. A null
            // ServerName throws here, and each calling method catches and logs that exception.
            aIServerConnections = aIServerConnections.OrderBy(a => a.ServerName.Trim().ToLower()).ToList();
            // A new collection instance is assigned rather than refilling the old one, so code
            // still holding the previous instance keeps seeing the previous items.
            AIServerConnections = new ObservableCollection<ServerConnectionModel>(aIServerConnections);
        }

        /// <summary>
        /// this method run in thread
        /// </summary>
        /// <returns></returns>
        public static void TestConnectAIServer()
        {
            // Cleared in place, so the same instance is kept; GetConnectionToServer assigns a new
            // one instead.
            ReadyAIServerConnections.Clear();
            // The returned bool is ignored, which changes nothing because it is always true.
            TestConnectionToServer();
        }

        /// <summary>
        /// invoke from TestConnectAIServer in thread
        /// </summary>
        /// <returns></returns>
        public static bool TestConnectionToServer()
        {
            try
            {
                GetServerConnection();

                // Servers are probed one after another, and each request can block for up to its
                // 30-second timeout. An exception escaping one probe, such as malformed JSON,
                // leaves the loop, so the remaining servers are not probed on this run.
                foreach (var item in AIServerConnections)
                {
                    if (TestAndUpdateServerConnection(item))
                    {
                        ReadyAIServerConnections.Add(item);
                    }
                    else
                    {
                        item.ConnectionStatus = Resources.ConnectFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            // Returns true even after an exception was logged, so the value does not signal
            // success.
            return true;
        }

        public static void SetConnectionToServer()
        {
            try
            {
                ReadyAIServerConnections?.Clear();
                GetServerConnection();
                foreach (var item in AIServerConnections)
                { 
                    // Every configured server is added without probing, so "ready" here does not
                    // mean reachable; statuses keep whatever GetServerConnection set.
                    ReadyAIServerConnections.Add(item);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private static bool TestAndUpdateServerConnection(ServerConnectionModel serverItem)
        {
            var url = new StringBuilder();
            // The url argument is not updated by the callee. The base URL actually used comes back
            // in testServerResult.Url.
            var testServerResult = RequestTestServerConnection(serverItem, url);
            // The result is null only when neither HTTP nor HTTPS is checked. A request that threw
            // still returns a result whose Result was never set, and that case takes the false
            // branch below.
            if (testServerResult == null) return false;
            var responseString = testServerResult.Result;
            url = testServerResult.Url;
            // The server is marked as tested once a protocol was chosen, whether or not the
            // request got a reply.
            serverItem.IsTestConnected = true;
            if (!string.IsNullOrEmpty(responseString))
            {
                UpdateServerConnectionData(ref serverItem, responseString, url);
                return true;
            }
            else
            {
                return false;
            }
        }

        private static void UpdateServerConnectionData(ref ServerConnectionModel serverItem, string responseString, StringBuilder url)
        {
            var webAPIVersion = "-";
            var version = 0d;
            var MultiAISoftVersion = string.Empty;
            var webAccessLink = string.Empty;
            // The reply counts only when Status is exactly "true". Otherwise the version stays
            // "-", the link stays empty and the status becomes ConnectFailed, yet the caller still
            // receives true and lists the server as ready.
            var result = JsonConvert.DeserializeObject<SystemInfoResponse>(responseString);
            if (result != null && result.StatusBody != null && "true".Equals(result.StatusBody.Status) && result.ResultBody != null)
            {
                if (result.ResultBody.WebAPIVersion != null)
                {
                    foreach (var item in result.ResultBody.WebAPIVersion)
                    {
                        // Keeps the highest version that is also in SupportVersion. For example,
                        // ["1.0","2.0","4.0"] yields "2.0" because "4.0" is unsupported. Contains
                        // is checked first, so double.Parse only ever sees supported strings.
                        if (SupportVersion.Contains(item) && version < double.Parse(item, CultureInfo.InvariantCulture))
                        {
                            webAPIVersion = item;
                            version = double.Parse(item, CultureInfo.InvariantCulture);
                        }
                    }
                }
                // MultiAISoftVersion 1.1.0.3

                if (!string.IsNullOrEmpty(result.ResultBody.MultiAISoftVersion))
                {
                    // Keeps at most the first three dot-separated parts. A value with fewer than
                    // three parts, such as "1.1", is not copied, and MultiAISoftVersion stays
                    // empty.
                    var str = result.ResultBody.MultiAISoftVersion.Split('.');
                    if (str.Length > 2)
                    {
                        var temlst = new List<string>();
                        var count = 0;
                        foreach (var item in str)
                        {
                            if (count > 2)
                            {
                                break;
                            }

                            temlst.Add(item);
                            count++;
                        }

                        MultiAISoftVersion = string.Join(".", temlst.ToList());
                    }
                }
               
                var webAccessUrl = url.Append(string.Format("V{0}", webAPIVersion).ToLower() + "/servers/info").ToString();
                // A failure of this call is logged and leaves the web link empty.
                ServerItemResult serverItemResult = null;
                try
                {
                    serverItemResult = AIServerHelper.GetWebAccessLink(webAccessUrl, serverItem);
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                }
                if (serverItemResult != null)
                {
                    // The link always uses https and the server's IP address, appending ":port"
                    // only when HttpsPortTool is set. This holds even when the probe itself used
                    // HTTP.
                    webAccessLink = "https://" + serverItem.IPAddress + (string.IsNullOrEmpty(serverItemResult.HttpsPortTool) ? string.Empty : ":" + serverItemResult.HttpsPortTool);
                }
            }

            serverItem.MultiAISoftVersion = MultiAISoftVersion;
            serverItem.WebAccess = webAccessLink;
            // Success is judged only by whether a web link was built. On success the version gets
            // a "V" prefix, e.g. "V2.0"; otherwise it stays bare, as "2.0" or "-".
            serverItem.ConnectionStatus = !string.IsNullOrEmpty(webAccessLink) ? Resources.Connected : Resources.ConnectFailed;
            serverItem.Version = !string.IsNullOrEmpty(webAccessLink) ? "V" + webAPIVersion : webAPIVersion;
        }

        private static TestServerResult RequestTestServerConnection(ServerConnectionModel serverItem, StringBuilder url)
        {
            var responseString = string.Empty;
            var testServerResult = new TestServerResult();
            try
            {
                // Empty ports fall back to defaults: HTTP to 8091, and HTTPS to
                // AppConstant.DefaultPortHttps, which is also used when HttpsPort is "0". A
                // non-numeric port throws inside the try and is logged.
                int PortHttp = !string.IsNullOrEmpty(serverItem.HttpPort) ? int.Parse(serverItem.HttpPort) : int.Parse("8091");
                int PortHttps = !string.IsNullOrEmpty(serverItem.HttpsPort) && serverItem.HttpsPort != "0" ? int.Parse(serverItem.HttpsPort) : int.Parse(AppConstant.DefaultPortHttps);
                var HttpCheck = serverItem.HttpCheck;
                var HttpsCheck = serverItem.HttpsCheck;

                var httpSetting = string.Empty;
                var port = 0;
                // HTTP takes priority when both checks are set. With neither set, the method
                // returns null and sends no request.
                if (HttpCheck)
                {
                    port = PortHttp;
                    httpSetting = "http";
                }
                else if (HttpsCheck)
                {
                    port = PortHttps;
                    httpSetting = "https";
                }

                if (string.IsNullOrEmpty(httpSetting))
                    return null;

                // Reassigns only the local parameter, so the caller learns the URL through
                // testServerResult.Url.
                url = new StringBuilder()
                .Append(httpSetting).Append(":")
                .Append("//").Append(serverItem.IPAddress).Append(":").Append(port);

                // Applies process-wide ServicePointManager settings before the request is created.
                IgnoreSSL();

                url.Append("/ai/");
                WebRequest request = null;
                request = WebRequest.Create(url.ToString() + "system/info");
                request.Method = "GET";
                request.ContentType = "application/json;charset=UTF-8";
                request.Timeout = 30000;
                // Unless both a user name and a password are stored, the request falls back to the
                // process's default credentials.
                request.Credentials = string.IsNullOrEmpty(serverItem.Username) || string.IsNullOrEmpty(serverItem.Password) ? CredentialCache.DefaultCredentials : new NetworkCredential(serverItem.Username, serverItem.Password);
                WebResponse response = request.GetResponse();

                using (var dataStream = response.GetResponseStream())
                {
                    using (var reader = new StreamReader(dataStream))
                    {
                        responseString = reader.ReadToEnd();
                    }
                }

                // Url and Result are set only after the whole body has been read, so any exception
                // earlier leaves both unset.
                testServerResult.Url = url;
                testServerResult.Result = responseString;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            return testServerResult;
        }

        /// <summary>
        /// Throws on network or HTTP errors instead of returning null; UpdateServerConnectionData
        /// catches and logs those exceptions.
        /// </summary>
        public static ServerItemResult GetWebAccessLink(string url, ServerConnectionModel serverItem)
        {
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            request.ContentType = "application/json;charset=UTF-8";
            request.Timeout = 30000;
            IgnoreSSL();
            request.Credentials = string.IsNullOrEmpty(serverItem.Username) || string.IsNullOrEmpty(serverItem.Password) ? CredentialCache.DefaultCredentials : new NetworkCredential(serverItem.Username, serverItem.Password);

            var responseString = string.Empty;

            using (WebResponse response = request.GetResponse())
            {
                using (Stream dataStream = response.GetResponseStream())
                {
                    using (StreamReader reader = new(dataStream))
                    {
                        responseString = reader.ReadToEnd();
                        reader.Close();
                    }

                    dataStream.Close();
                }

                response.Close();
            }

            ServerInfoResponse result = JsonConvert.DeserializeObject<ServerInfoResponse>(responseString);
            if (result != null && result.StatusBody != null && "true".Equals(result.StatusBody.Status) && result.ResultBody != null && result.ResultBody.SystemTypes != null)
            {
                // Only the first entry whose SystemType is exactly "multi-AI" is used, and only
                // its first server item. An empty ServerItems list throws, and the caller logs
                // that exception.
                var item = result.ResultBody.SystemTypes.FirstOrDefault(x => "multi-AI".Equals(x.SystemType));
                if (item != null)
                {
                    return item.ServerItems[0];
                }
            }

            // Null means the reply was not a success or had no multi-AI entry.
            return null;
        }

        /// <summary>
        /// Finds a server by exact IP string and copies SSL, port, user name and password onto the
        /// stored entry, so the list itself is updated as a side effect. It returns true at the
        /// first match and false for an empty list or no match; fields such as Version and Salt are
        /// left unchanged.
        /// </summary>
        public static bool IsServerExist(List<ServerConnection> serverConnections, ServerConnection server)
        {
            bool result = false;
            if (serverConnections.Count == 0)
            {
                return false;
            }
            
            foreach (var item in serverConnections)
            {
                if (item.IPAddress.Equals(server.IPAddress))
                {
                    item.SSL = server.SSL;
                    item.Port = server.Port;
                    item.UserName = server.UserName;
                    item.Password = server.Password;
                    item.IPAddress = server.IPAddress;
                    result = true;
                    break;
                }
            }

            return result;
        }

        public static void IgnoreSSL()
        {
            // Makes TLS 1.2 the only protocol and removes any custom certificate callback. Later
            // requests anywhere in the process then use the framework's default certificate
            // validation.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = null;
        }

        /// <summary>
        /// when user login
        /// </summary>
        public static void GetConnectionToServer()
        {
            try
            {
                //get all servers
                GetServerConnection();

                // A new instance replaces the ready list, unlike TestConnectAIServer, which clears
                // the existing one. Code bound to the old instance does not see the new results.
                ReadyAIServerConnections = new ObservableCollection<ServerConnectionModel>();
                //get ai version from the server
                foreach (var item in AIServerConnections)
                {
                    if (TestAndUpdateServerConnection(item))
                    {
                        ReadyAIServerConnections.Add(item);
                    }
                    else
                    {
                        item.ConnectionStatus = Resources.ConnectFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
