/*
 * Wraps the HTTP endpoints of one or more remote servers behind a single object that callers reach
 * through GetInstance. InitialDefaultClientAPI must run first: it rebuilds the shared map from
 * server name to DefaultClientApi, using the ready connection list, and most later calls resolve
 * their client from that map by server name. Other overloads take a DefaultClientApi directly and
 * skip the lookup. Nearly every call follows one pattern: build a relative URL, send
 * GET/POST/PUT/DELETE through the client, deserialize the JSON text with Newtonsoft, check the
 * status body, and return the object or null. Exceptions are logged and turned into null (or
 * false), so a null result stands for "no client", "empty reply", "failed status" and "exception"
 * alike.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    /// <summary>
    /// Holds no per-instance state: both dictionaries are static, so every RequestApi object,
    /// including ones created with new, reads and writes the same client map.
    /// </summary>
    public class RequestApi
    {
        public static string Salt { get; set; }
        /// <summary>
        /// Created eagerly when the type is initialised, so GetInstance normally returns this
        /// object without building a new one.
        /// </summary>
        private static RequestApi _Instance = new RequestApi();
        /// <summary>
        /// Maps each server name to the client built for it. InitialDefaultClientAPI clears and
        /// refills it, and GetDefaultClientAPI and GetSystemInfo read it. Being concurrent, it
        /// tolerates those reads while another thread rebuilds it, though a reader can then see a
        /// partly filled map.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DefaultClientApi> _ClientAPIByServer = new ConcurrentDictionary<string, DefaultClientApi>();
        /// <summary>
        /// Filled in step with the client map by InitialDefaultClientAPI, holding the IP address
        /// for each server name. It has the same keys as the client map unless an exception stops
        /// the loop between the two TryAdd calls.
        /// </summary>
        public static ConcurrentDictionary<string, string> ServerIpByServerName { get; } = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Instance view of the static client map, so external code and GetSystemInfo see the same
        /// entries that GetDefaultClientAPI uses.
        /// </summary>
        public ConcurrentDictionary<string, DefaultClientApi> ClientAPIByServer => _ClientAPIByServer;
        /// <summary>
        /// Passed as the directory argument of every DefaultClientApi that InitialDefaultClientAPI
        /// builds, so all URLs built by these clients share it.
        /// </summary>
        private const string Directory = "ai";
        /// <summary>
        /// Assigned to each new client's TimeOut property. Individual calls below also pass their
        /// own timeout values, such as 20 * 1000 or 60 * 1000, to the POST method.
        /// </summary>
        private const int Timeout = 30000;
        #region Public Methods

        /// <summary>
        /// Returns the shared instance. The null branch only runs if _Instance has been set to
        /// null, since the field is initialised at type load.
        /// </summary>
        public static RequestApi GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new RequestApi();
            }

            return _Instance;
        }

        /// <summary>
        /// Treats a status as valid only when it exists and its Version is neither null, empty nor
        /// the single dash "-". For example, Version "-" returns false and Version "2.1" returns
        /// true.
        /// </summary>
        public bool CheckValidServerConnectionStatus(ServerConnectionStatus connectionStatus)
        {
            if (connectionStatus != null && !string.IsNullOrEmpty(connectionStatus.Version) && connectionStatus.Version != "-")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the client map from AIServerHelper.ReadyAIServerConnections and returns an
        /// already completed task. The result is true when the loop finishes and false when any
        /// exception was caught. The work runs on the caller's thread, so awaiting the task adds no
        /// asynchrony.
        /// </summary>
        public Task<bool> InitialDefaultClientAPI()
        {
            try
            {
                // Both maps are emptied before the loop, so servers missing from the ready list
                // lose their clients. If the loop then throws, the maps keep only the entries
                // added before the failure.
                _ClientAPIByServer.Clear();
                ServerIpByServerName.Clear();
                foreach (var item in AIServerHelper.ReadyAIServerConnections)
                {
                    var ip = item.IPAddress;

                    // Uses null-conditional access on Version, so a missing version becomes an
                    // empty string rather than throwing. A present version is lowercased before it
                    // reaches the client.
                    var version = item?.Version?.ToLower() ?? string.Empty;
                    var userName = item.Username;
                    var password = item.Password;
                    // The two flags are complements of HttpsCheck, so exactly one of the branches
                    // below runs for each item.
                    var httpCheck = !item.HttpsCheck;
                    var httpsCheck = (item.HttpsCheck);
                    var protocol = string.Empty;
                    var port = 8080;

                    // Selects the scheme and port from the item. For example, HttpsCheck false
                    // with HttpPort "80" gives http on port 80, and HttpsCheck true with HttpsPort
                    // "443" gives https on port 443. The initial 8080 is replaced in either
                    // branch.
                    if (httpCheck)
                    {
                        // int.Parse throws on a null, empty or non-numeric port string. That
                        // exception leaves the loop and reaches the catch, so the method returns
                        // false and the remaining servers are not added.
                        port = int.Parse(item.HttpPort);
                        protocol = "http";
                    }
                    else if (httpsCheck)
                    {
                        port = int.Parse(item.HttpsPort);
                        protocol = "https";
                    }

                    if (string.IsNullOrEmpty(protocol))
                    {
                        continue;
                    }

                    // Builds one client per server from protocol, IP, port, the shared directory,
                    // credentials and the lowercased version, then sets the shared TimeOut value
                    // on it.
                    var defaultClientApi = new DefaultClientApi(protocol, ip, port, Directory, userName, password, version)
                    {
                        TimeOut = Timeout
                    };


                    // TryAdd keeps the first entry for a server name. If two ready connections
                    // share a ServerName, the second one is silently ignored in both maps.
                    _ClientAPIByServer.TryAdd(item.ServerName, defaultClientApi);
                    ServerIpByServerName.TryAdd(item.ServerName, ip);
                }

                return Task.FromResult<bool>(true);
            }
            catch (Exception ex)
            {
                // Only logs, so callers learn of the failure from the false result and must accept
                // that the map may be partly filled.
                Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return Task.FromResult<bool>(false);
            }
        }

        /// <summary>
        /// Fetches one thumbnail through the client registered for serverName. It returns null when
        /// the name is null, empty or unknown, when the reply is empty, or when the status is not
        /// "true". Before that status check the response's vehicle fields are converted according
        /// to thumbnailType, which defaults to Vehicle.
        /// </summary>
        public Domain.Response.ThumbnailResponse.ThumbnailResponse GetThumbnailBase64(GetThumbnailRequest itemRequest, string serverName = null, Constants.SystemType thumbnailType = Constants.SystemType.Vehicle)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                    return null;

                // The key, and the info value when present, are placed into the query string
                // exactly as the request holds them. For example, key "k1" with info "full" gives
                // "thumbnail?thumbnail-key=k1&info=full".
                var url = clientAPI.GetInterfaceUrl($"thumbnail?thumbnail-key={itemRequest.ThumbnailKey}");
                if (!string.IsNullOrEmpty(itemRequest.ThumbnailInfo))
                    url += $"&info={itemRequest.ThumbnailInfo}";

                var strResult = clientAPI.GetMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<Domain.Response.ThumbnailResponse.ThumbnailResponse>(strResult);
                    // Runs before the status check and tolerates a null result, so the conversion
                    // is applied to any deserialised response that reaches this point.
                    SetThumbnailResponse(resultObj, thumbnailType);
                    strResult = null;
                    // The comparison is an ordinal, case-sensitive match on the literal "true". A
                    // status of "True" or "TRUE" therefore counts as failure and the method
                    // returns null.
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged, with this method's name, and the method
                // falls through to return null.
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Same flow as the server-name overload, but the caller supplies the client. There is no
        /// null check, so a null client raises an exception inside the try, which is logged, and
        /// the method returns null.
        /// </summary>
        public Domain.Response.ThumbnailResponse.ThumbnailResponse GetThumbnailBase64(GetThumbnailRequest itemRequest, DefaultClientApi clientAPI, Constants.SystemType thumbnailType = Constants.SystemType.Vehicle)
        {
            try
            {
                var url = clientAPI.GetInterfaceUrl($"thumbnail?thumbnail-key={itemRequest.ThumbnailKey}");
                if (!string.IsNullOrEmpty(itemRequest.ThumbnailInfo))
                    url += $"&info={itemRequest.ThumbnailInfo}";

                var strResult = clientAPI.GetMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<Domain.Response.ThumbnailResponse.ThumbnailResponse>(strResult);
                    SetThumbnailResponse(resultObj, thumbnailType);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Same thumbnail fetch as GetThumbnailBase64, but the request goes through the client's
        /// GET overload that takes the shared log dictionary by ref. thumbnailType defaults to None
        /// here, which matches neither branch of SetThumbnailResponse, so by default the vehicle
        /// fields are left unconverted.
        /// </summary>
        public Domain.Response.ThumbnailResponse.ThumbnailResponse GetThumbnailMultiThread(GetThumbnailRequest itemRequest, ref ConcurrentDictionary<string, StringBuilder> _logGetThumbnailForMultiThread, string serverName = null, Constants.SystemType thumbnailType = Constants.SystemType.None)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) { return null; }
                var url = clientAPI.GetInterfaceUrl($"thumbnail?thumbnail-key={itemRequest.ThumbnailKey}");
                if (!string.IsNullOrEmpty(itemRequest.ThumbnailInfo)) { url = url + $"&info={itemRequest.ThumbnailInfo}"; }
                // The ref dictionary is handed to the client's GET call, which is the only place
                // this method touches it.
                var strResult = clientAPI.GetMethodWithQueryParameter(url, ref _logGetThumbnailForMultiThread);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<Domain.Response.ThumbnailResponse.ThumbnailResponse>(strResult);
                    SetThumbnailResponse(resultObj, thumbnailType);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status)) { return resultObj; }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Cancels a search session on the given client. It returns the parsed response only when
        /// the status is "true", and null for a null client, an empty reply or an exception.
        /// </summary>
        public BaseResponse CancelThumbnailSearchResult(CancelSearchThumbnailRequest itemRequest, DefaultClientApi clientAPI)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                // The session id from the request becomes a path segment. For example, id "abc"
                // gives "search/abc/cancel".
                var url = clientAPI.GetInterfaceUrl($"search/{itemRequest.search_session_id}/cancel");
                // Posts an empty body with the value 20 * 1000 as the call's timeout argument.
                var strResult = clientAPI.PostMethodWithBodyRequest(url, "", 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<BaseResponse>(strResult);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Overload that takes the client directly. After the null check, the flow matches
        /// GetThumbnailBase64, and here the default thumbnailType is Vehicle rather than None.
        /// </summary>
        public Domain.Response.ThumbnailResponse.ThumbnailResponse GetThumbnailMultiThread(GetThumbnailRequest itemRequest, ref ConcurrentDictionary<string, StringBuilder> _logGetThumbnailForMultiThread, DefaultClientApi clientAPI, Constants.SystemType thumbnailType = Constants.SystemType.Vehicle)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                var url = clientAPI.GetInterfaceUrl($"thumbnail?thumbnail-key={itemRequest.ThumbnailKey}");
                if (!string.IsNullOrEmpty(itemRequest.ThumbnailInfo))
                    url += $"&info={itemRequest.ThumbnailInfo}";

                var strResult = clientAPI.GetMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<Domain.Response.ThumbnailResponse.ThumbnailResponse>(strResult);
                    SetThumbnailResponse(resultObj, thumbnailType);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Pages through the results of an existing alarm search session on the given client.
        /// Unlike the thumbnail calls, it returns any response that has a status body, whatever its
        /// status, so callers must inspect StatusBody.Status themselves.
        /// </summary>
        public AlarmsResultResponse GetAlarmSearchResult(AlarmSearchResultRequest itemRequest, string search_sessionId, DefaultClientApi clientAPI)
        {
            try
            {
                // For example, session "s1" with ResultFrom 0 and ResultCount 50 gives
                // "ai-alarm/search/s1?result-from=0&result-count=50". A null client throws here
                // and the catch returns null.
                var url = clientAPI.GetInterfaceUrl($"ai-alarm/search/{ search_sessionId }?result-from={itemRequest.ResultFrom}&result-count={itemRequest.ResultCount}");

                var strResult = clientAPI.GetMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var responseResult = JsonConvert.DeserializeObject<AlarmsResultResponse>(strResult);
                    strResult = null;
                    if (responseResult != null && responseResult.StatusBody != null)
                    {
                        return responseResult;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Turns the loosely typed VehicleTypeObject and VehicleColorObject of a thumbnail result
        /// into typed fields. Vehicle fills the list properties and LPR fills the single-object
        /// properties; any other type, None included, changes nothing. A null response or result
        /// body is ignored.
        /// </summary>
        private void SetThumbnailResponse(Domain.Response.ThumbnailResponse.ThumbnailResponse thumbnailResponse, Constants.SystemType thumbnailType = Constants.SystemType.Vehicle)
        {
            try
            {
                if (thumbnailResponse?.ResultBody == null)
                    return;

                var resultBody = thumbnailResponse.ResultBody;
                // The name of this method is captured once and passed to both helpers, so their
                // log lines are attributed to SetThumbnailResponse rather than to the generic
                // helpers.
                var methodName = MethodBase.GetCurrentMethod().Name;
                if (thumbnailType == Constants.SystemType.Vehicle)
                {
                    // The helpers catch their own parse errors and return null, so a bad type
                    // field does not stop the colour field from being converted.
                    resultBody.VehicleTypes = SafeDeserializeList<VehicleTypeThumbnailResponse>(resultBody.VehicleTypeObject, methodName);
                    resultBody.VehicleColors = SafeDeserializeList<VehicleColorThumbnailResponse>(resultBody.VehicleColorObject, methodName);
                }
                else if (thumbnailType == Constants.SystemType.LPR)
                {
                    resultBody.VehicleType = SafeDeserializeSingle<VehicleTypeThumbnailResponse>(resultBody.VehicleTypeObject, methodName);
                    resultBody.VehicleColor = SafeDeserializeSingle<VehicleColorThumbnailResponse>(resultBody.VehicleColorObject, methodName);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Accepts either a JSON array or a single JSON object in text form and always produces a
        /// list, or null. For example, "[{...},{...}]" gives a list of two, "{...}" gives a
        /// one-item list, and "abc", "", whitespace or a null source give null.
        /// </summary>
        private List<T> SafeDeserializeList<T>(object sourceObject, string methodName)
        {
            if (sourceObject == null)
                return null;

            try
            {
                // Relies on the object's ToString producing JSON text. For a Newtonsoft JToken
                // that is its JSON form; a plain string is used as it is.
                var jsonText = sourceObject.ToString();
                if (string.IsNullOrWhiteSpace(jsonText))
                    return null;

                // Leading whitespace is trimmed so that "  [..." is still recognised as an array
                // by the first-character checks below.
                jsonText = jsonText.Trim();

                if (jsonText.StartsWith("["))
                {
                    return JsonConvert.DeserializeObject<List<T>>(jsonText);
                }

                if (jsonText.StartsWith("{"))
                {
                    var item = JsonConvert.DeserializeObject<T>(jsonText);
                    // A JSON object that deserialises to null (for example the literal null inside
                    // braces) yields null rather than a list holding a null item.
                    return item == null ? null : new List<T> { item };
                }

                return null;
            }
            catch (Exception e)
            {
                // Parse failures are logged under the caller-supplied name and reported as null,
                // so one malformed field never throws out of SetThumbnailResponse.
                Utilities.WriteLogException(e.Message, methodName);
                return null;
            }
        }

        /// <summary>
        /// Mirror of SafeDeserializeList for a single value: an object is parsed directly, and an
        /// array yields its first element. For example, "[{a},{b}]" gives {a}, "[]" gives null, and
        /// any other leading character gives null.
        /// </summary>
        private T SafeDeserializeSingle<T>(object sourceObject, string methodName) where T : class
        {
            if (sourceObject == null)
                return null;

            try
            {
                var jsonText = sourceObject.ToString();
                if (string.IsNullOrWhiteSpace(jsonText))
                    return null;

                jsonText = jsonText.Trim();

                if (jsonText.StartsWith("{"))
                {
                    return JsonConvert.DeserializeObject<T>(jsonText);
                }

                if (jsonText.StartsWith("["))
                {
                    var list = JsonConvert.DeserializeObject<List<T>>(jsonText);
                    return list?.FirstOrDefault();
                }

                return null;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, methodName);
                return null;
            }
        }

        // Check that a system info response carries a successful result
        public bool CheckResponseHasValue(SystemInfoResponse response)
        {
            // Success requires all four conditions: a non-null response, a status body, a status
            // exactly equal to "true", and a non-null result body. GetSystemInfo uses this to
            // decide which replies to keep.
            if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status) &&
                response.ResultBody != null)
            {
                return true;
            }

            return false;
        }

        // Get system info to check status of all ai server connections
        public List<SystemInfoResponse> GetSystemInfo()
        {
            // A ConcurrentBag is used because several tasks add to it at once. Its enumeration
            // order is unrelated to the order of servers in the map.
            ConcurrentBag<SystemInfoResponse> results = new ConcurrentBag<SystemInfoResponse>();
            List<Task> tasks = new List<Task>();
            try
            {
                // With no registered clients, the method returns null rather than an empty list,
                // so callers must handle both null and empty results.
                if (ClientAPIByServer == null || ClientAPIByServer != null && !ClientAPIByServer.Any())
                    return null;

                // The token is passed to StartNew only to stop tasks that have not started yet.
                // The source is disposed when this block ends, before WaitAll runs.
                using (CancellationTokenSource token = new CancellationTokenSource())
                {
                    foreach (var clientAPI in ClientAPIByServer.Select(x => x.Value))
                    {
                        // A null client value aborts the whole call with null, even if tasks for
                        // earlier servers have already been started.
                        if (clientAPI == null)
                            return null;

                        // Starts one task per client so that servers are queried in parallel. Each
                        // task captures its own clientAPI from the foreach variable.
                        tasks.Add(Task.Factory.StartNew(() =>
                        {
                            var url = clientAPI.GetInterfaceUrl("system/info", false, true);
                            var response = clientAPI.GetMethodWithBodyRequest(url, string.Empty);
                            // An empty reply from a server just ends that task, so unreachable
                            // servers are left out of the result instead of producing an entry.
                            if (string.IsNullOrEmpty(response))
                                return;
                            var responseResult = JsonConvert.DeserializeObject<SystemInfoResponse>(response);
                            if (CheckResponseHasValue(responseResult))
                            {
                                results.Add(responseResult); // add systeminfo response thread safe
                            }
                        }, token.Token));
                    }
                }

                // Blocks until every task finishes. An exception in any task surfaces here as an
                // AggregateException, which is caught below; replies already added to the bag are
                // still returned.
                Task.WaitAll(tasks.ToArray());
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            // Returns whatever successful replies were collected. For example, with three servers
            // of which one fails, the list holds two items.
            return results.ToList();
        }

        // Get system info to check status of ai server connection of server name selected
        public SystemInfoResponse GetSystemInfo(string aiServerSelected)
        {
            CancellationTokenSource token = new CancellationTokenSource();
            List<Task> tasks = new List<Task>();
            try
            {
                if (ClientAPIByServer != null)
                {
                    // The indexer throws KeyNotFoundException for an unknown name and
                    // ArgumentNullException for a null one. Both are caught below and the method
                    // returns null.
                    var clientAPI = ClientAPIByServer[aiServerSelected];
                    if (clientAPI != null)
                    {
                        var url = clientAPI?.GetInterfaceUrl("system/info", false, true);
                        var strResult = clientAPI?.GetMethodWithBodyRequest(url, "");

                        if (!string.IsNullOrEmpty(strResult))
                        {
                            var responseResult = JsonConvert.DeserializeObject<SystemInfoResponse>(strResult);
                            // Applies the same four conditions as CheckResponseHasValue inline.
                            if (responseResult != null && responseResult.StatusBody != null && "true".Equals(responseResult.StatusBody.Status) && responseResult.ResultBody != null)
                                return responseResult;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Get servers list
        public ServerInfoResponse GetServersList(ServerInfoRequest itemRequest, string serverName = null)
        {
            try
            {
                // Resolves the client for serverName. A null or unregistered name yields null
                // here, as in all the server-name overloads below.
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl("servers/info");
                if (!string.IsNullOrEmpty(itemRequest.Status))
                {
                    // The status filter is appended only when set. For example, Status "online"
                    // gives "servers/info?status=online", and an empty status gives the bare path.
                    url = url + $"?status={itemRequest.Status}";
                }
                var strResult = clientAPI.GetMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<ServerInfoResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Get cameras list
        public CameraInfoResponse GetCameraList(CameraInfoRequest itemRequest, string serverName = null)
        {
            // The URL is assembled in a StringBuilder because the query string repeats srv_id once
            // per requested server id.
            StringBuilder url = new StringBuilder();
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                url.Append($"{clientAPI.GetInterfaceUrl("cameras/info")}");
                // The first id opens the query with "?" and each later id adds "&". For example,
                // SrvId [3, 7] gives "cameras/info?srv_id=3&srv_id=7". A null or empty list sends
                // the bare path.
                if (itemRequest.SrvId != null && itemRequest.SrvId.Count > 0)
                {
                    url.Append($"?srv_id={itemRequest.SrvId[0]}");
                    for (var i = 1; i <= itemRequest.SrvId.Count - 1; i++)
                    {
                        url.Append($"&srv_id={itemRequest.SrvId[i]}");
                    }
                }

                var strResult = clientAPI.GetMethodWithQueryParameter(url.ToString());
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<CameraInfoResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Get Thumbnail Search Session
        public ThumbnailSearchResponse GetThumbnailSearchSession(ThumbnailSearchRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"thumbnail/search");
                // Starts a thumbnail search by posting the serialised request. The reply carries
                // the session used by GetThumbnailSearchResult and by the cancel call.
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<ThumbnailSearchResponse>(strResult);
                    // Two kinds of reply are accepted: status "true" with a result body, or status
                    // "false" with at least one detail whose code is exactly "S0012". Any other
                    // reply returns null. A "false" reply whose Details is null throws inside the
                    // try and also returns null.
                    if (resultObj != null && resultObj.StatusBody != null &&
                        ("true".Equals(resultObj.StatusBody.Status) && resultObj.ResultBody != null
                        || "false".Equals(resultObj.StatusBody.Status) && resultObj.StatusBody.Details.Any() && resultObj.StatusBody.Details.Any(x=>"S0012".Equals(x.Code))))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Get Thumbnail search result
        public ThumbnailSearchResultResponse GetThumbnailSearchResult(SearchThumbnailResultRequest itemRequest, string search_sessionId, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // For example, session "s1" with ResultFrom 100 and ResultCount 50 gives
                // "thumbnail/search/s1?result-from=100&result-count=50".
                var url = clientAPI.GetInterfaceUrl($"thumbnail/search/{ search_sessionId }?result-from={itemRequest.ResultFrom}&result-count={itemRequest.ResultCount}");
                // Sent as a GET with an empty body string, through the client's body-request
                // method rather than its query-parameter method.
                var strResult = clientAPI.GetMethodWithBodyRequest(url, "");

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<ThumbnailSearchResultResponse>(strResult);
                    // Any reply with a status body is returned whatever its status, so the caller
                    // decides what a failed page means.
                    if (resultObj != null && resultObj.StatusBody != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Cancel Thumbnail search result
        public BaseResponse CancelThumbnailSearchResult(CancelSearchThumbnailRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same cancel path as the client overload, resolving the client by server name
                // first.
                var url = clientAPI.GetInterfaceUrl($"search/{itemRequest.search_session_id}/cancel");
                var strResult = clientAPI.PostMethodWithBodyRequest(url, "", 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<BaseResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        #region Watchlist

        /// <summary>
        /// Lists people matching lists. The request passed in is modified: its SectionPeople is
        /// replaced by a fresh empty request and its SrvId is overwritten, and both changes stay
        /// visible to the caller after the call.
        /// </summary>
        public SectionPeopleGetResponse GetPeopleWatchlist(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Every watchlist call in this region posts to the same "matchinglist/list" path.
                // They differ only in which section object is set on the request body and which
                // response type the reply is parsed into.
                itemRequest.SectionPeople = new SectionPeopleGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                // The server id always comes from AppConstant.AIServerID, whatever SrvId the
                // caller set.
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionPeopleGetResponse>(strResult);
                    // Besides status "true", a non-null result body and MatchingList are required,
                    // so callers can read the list without further null checks.
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Unlike the other list calls, this overload keeps whatever sections the caller put on the
        /// request, waits with the larger 60 * 1000 timeout value, and returns any reply that has a
        /// status body, without requiring status "true".
        /// </summary>
        public SectionFaceGetResponse GetMatchingFaceList(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 60 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionFaceGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Client-based variant of the face list call. It uses the 20 * 1000 timeout value and,
        /// unlike the server-name overload, returns the reply only when its status is "true".
        /// </summary>
        public SectionFaceGetResponse GetMatchingFaceList(GetMatchingRequests itemRequest, DefaultClientApi clientAPI)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionFaceGetResponse>(strResult);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Client-based variant of GetPeopleWatchlist, with the same overwrite of SectionPeople and
        /// SrvId and the same success conditions.
        /// </summary>
        public SectionPeopleGetResponse GetPeopleWatchlist(GetMatchingRequests itemRequest, DefaultClientApi clientAPI)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                itemRequest.SectionPeople = new SectionPeopleGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionPeopleGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Lists vehicle matching lists on the given client. It resets SectionVehicle and SrvId on
        /// the request and requires status "true" with a non-null MatchingList.
        /// </summary>
        public SectionVehicleGetResponse GetVehicleWatchlist(GetMatchingRequests itemRequest, DefaultClientApi clientAPI)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                itemRequest.SectionVehicle = new SectionVehicleGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionVehicleGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        // Delete Matching List
        public DeleteMatchingResponse DeleteMatchingList(string section, string matchingListID, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Builds the delete path from the section, the fixed server id and the list id.
                // For example, section "face" and id "12" give
                // "matchinglist/face/<AIServerID>/12".
                var urlString = $"matchinglist/{section}/{AppConstant.AIServerID}/{matchingListID}";
                var url = clientAPI.GetInterfaceUrl(urlString);
                var strResult = clientAPI.DeleteMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<DeleteMatchingResponse>(strResult);
                    if (resultObj != null &&
                        resultObj.StatusBody != null &&
                        "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Lists LPR matching lists on the given client. It replaces SectionLPR on the request and
        /// uses the same success conditions as the other watchlist calls.
        /// </summary>
        public SectionLPRGetResponse GetLPRWatchlist(GetMatchingRequests itemRequest, DefaultClientApi clientAPI)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                itemRequest.SectionLPR = new SectionLPRGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionLPRGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Update Matching List
        public SetMatchingResponse UpdateMatchingList(SetMatchingRequests itemRequest, string matchingListID, string serverName = null)
        {
            // Sends a PUT to "matchinglist/{id}" with SrvID forced to AppConstant.AIServerID. Any
            // non-null parsed reply is returned, failed status included, so callers must check
            // StatusBody themselves.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"matchinglist/{matchingListID}");
                itemRequest.SrvID = AppConstant.AIServerID;
                var strResult = clientAPI.PutMethodWithBodyRequest(url, itemRequest.ToJson());
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SetMatchingResponse>(strResult);
                    if (resultObj != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Set Matching List
        public SetMatchingResponse SetMatchingList(SetMatchingRequests itemRequest, string serverName = null)
        {
            // Creates a matching list by POSTing to "matchinglist". As with the update call, the
            // status is not checked and any parsed reply is returned.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"matchinglist");
                itemRequest.SrvID = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SetMatchingResponse>(strResult);
                    if (resultObj != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Update Matching List
        public async Task<SetMatchingResponse> UpdateMatchingListAsync(SetMatchingRequests itemRequest, string matchingListID, string serverName = null)
        {
            // Same request as UpdateMatchingList. The blocking PUT is moved onto a thread-pool
            // thread so that the awaiting caller is not blocked during the call.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"matchinglist/{matchingListID}");
                itemRequest.SrvID = AppConstant.AIServerID;

                string strResult = string.Empty;
                // strResult is written inside the lambda and read after the await, which completes
                // only once the lambda has run. An exception thrown in the lambda is rethrown by
                // the await and handled by the catch below.
                await Task.Run(() =>
                {
                    strResult = clientAPI.PutMethodWithBodyRequest(url, itemRequest.ToJson());
                });

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SetMatchingResponse>(strResult);
                    if (resultObj != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Set Matching List
        public async Task<SetMatchingResponse> SetMatchingListAsync(SetMatchingRequests itemRequest, string serverName = null)
        {
            // Asynchronous form of SetMatchingList. It POSTs on a thread-pool thread and returns
            // any non-null parsed reply.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"matchinglist");
                itemRequest.SrvID = AppConstant.AIServerID;

                string strResult = string.Empty;
                await Task.Run(() =>
                {
                    strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                });

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SetMatchingResponse>(strResult);
                    if (resultObj != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Runs synchronously and returns a bool. It queries the face section of
        /// "matchinglist/list" for lists whose matching_list_id equals the given id, and reports
        /// whether the reply's result count is above zero.
        /// </summary>
        public bool IsMatchingListIdExistAsync(string serverName, string matchingListId)
        {
            bool isExisted = false;
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    // When no client is found for serverName, the method answers true without any
                    // request being sent.
                    return true;
                }

                var itemRequest = new GetMatchingRequests();
                itemRequest.SectionFace = new SectionFaceGetRequest();
                itemRequest.SectionFace.SearchType = "list";
                itemRequest.SectionFace.Cond = new List<SectionFaceItemGetRequest>();

                SectionFaceItemGetRequest parameterMatchingListId = null;
                // With a null or empty id, no condition is added, so the request is posted with an
                // empty condition list.
                if (!string.IsNullOrEmpty(matchingListId))
                {
                    parameterMatchingListId = new SectionFaceItemGetRequest
                    {
                        ColumnSearch = "matching_list_id",
                        Comp = "equal",
                        OptionSearch = "and",
                        Value = matchingListId
                    };
                    itemRequest.SectionFace.Cond.Add(parameterMatchingListId);
                }


                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionFaceGetResponse>(strResult);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        // The count arrives as a string. For example, "3" gives true and "0" gives
                        // false. A non-numeric count, or a null result body, throws inside the
                        // try, is logged, and leaves the answer false.
                        if (!string.IsNullOrEmpty(resultObj.ResultBody.ResultCount))
                        {
                            var countResult = int.Parse(resultObj.ResultBody.ResultCount);
                            isExisted = countResult > 0 ? true : false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return isExisted;
        }

        /// <summary>
        /// Looks up the client map by server name. It returns null for a null or empty name and for
        /// a name with no entry, and every server-name overload treats that null as "return null".
        /// </summary>
        private DefaultClientApi GetDefaultClientAPI(string serverName)
        {
            if (!string.IsNullOrEmpty(serverName))
            {
                _ClientAPIByServer.TryGetValue(serverName, out DefaultClientApi clientAPI);
                return clientAPI;
            }
            return null;
        }

        #region Attribute Thumbnail Method

        /// <summary>
        /// Posts an attribute request to "v1.1/attribute" and returns the parsed reply with no
        /// status check. Only an empty reply, a missing client or an exception give null.
        /// </summary>
        public VehicleAttributeFromResponse GetVehicleAttributeThumbnail(ThumbnailAttributeRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl("v1.1/attribute", false, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<VehicleAttributeFromResponse>(strResult);
                    return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Server-name variant of the vehicle watchlist call, with the same reset of SectionVehicle
        /// and SrvId and the same success conditions.
        /// </summary>
        public SectionVehicleGetResponse GetVehicleWatchlist(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                itemRequest.SectionVehicle = new SectionVehicleGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionVehicleGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Same endpoint and request type as GetVehicleAttributeThumbnail. Only the response type
        /// into which the reply is parsed differs.
        /// </summary>
        public PeopleAttributeFromResponse GetPeopleAttributeThumbnail(ThumbnailAttributeRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) return null;

                var url = clientAPI.GetInterfaceUrl("v1.1/attribute", false, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult)) return JsonConvert.DeserializeObject<PeopleAttributeFromResponse>(strResult);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        #endregion

        #region Alarm
        // Get Alarm Search Session
        public SearchSessionResponse GetAlarmSearchSession(AlarmSearchRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                // Starts an alarm search by POSTing the serialised request to "ai-alarm/search".
                if (clientAPI == null) return null;

                var url = clientAPI.GetInterfaceUrl($"ai-alarm/search");

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SearchSessionResponse>(strResult);
                    strResult = null;
                    // This overload returns any reply with a status body, whereas the overload
                    // that takes a URL also requires status "true".
                    if (resultObj != null && resultObj.StatusBody != null)
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// The caller supplies the full URL and the client. A null client throws inside the try and
        /// the method returns null.
        /// </summary>
        public SearchSessionResponse GetAlarmSearchSession(AlarmSearchRequest itemRequest, string url, DefaultClientApi clientAPI)
        {
            try
            {
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SearchSessionResponse>(strResult);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null &&
                        "true".Equals(resultObj.StatusBody.Status))
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Server-name variant of GetAlarmSearchResult. It builds the same paging URL and likewise
        /// returns any reply that has a status body.
        /// </summary>
        public AlarmsResultResponse GetAlarmSearchResult(AlarmSearchResultRequest itemRequest, string search_sessionId, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) return null;

                var url = clientAPI.GetInterfaceUrl($"ai-alarm/search/{ search_sessionId }?result-from={itemRequest.ResultFrom}&result-count={itemRequest.ResultCount}");

                var strResult = clientAPI.GetMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<AlarmsResultResponse>(strResult);
                    strResult = null;
                    if (resultObj != null && resultObj.StatusBody != null)
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
        #endregion

        // Get LPR Group list
        public LPRGroupGetResponse GetLPRGroup(string appType, string serverName = null)
        {
            try
            {
                // Starts as null, so a null appType skips the request and the method returns null.
                string strResult = null;
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // The path keeps a "{0}" placeholder that string.Format fills with the lowercased
                // app type below. For example, appType "LPR" ends in "groupname?app-type=lpr".
                var url = clientAPI.GetInterfaceUrl("v1.1/matchinglist/lpr/groupname?app-type={0}", false, true);

                if (appType != null)
                {
                    strResult = clientAPI.GetMethodWithQueryParameter(string.Format(url, appType.ToLower()));
                }

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<LPRGroupGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Delete LPR Group
        public BaseResponse DeleteLPRGroup(string groupID, string serverName = null)
        {
            // Deletes a group by id and returns the parsed reply whatever its status, so a failed
            // delete still comes back as a non-null object.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"v1.1/matchinglist/lpr/groupname/{groupID}", false, true);
                var strResult = clientAPI.DeleteMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        // Update LPR Group
        public BaseResponse UpdateLPRGroup(LPRGroupSetRequest itemRequest, string groupID, string serverName = null)
        {
            // Sends a PUT with the group settings to the group's path and returns the parsed reply
            // without checking its status.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl($"v1.1/matchinglist/lpr/groupname/{groupID}", false, true);
                var strResult = clientAPI.PutMethodWithBodyRequest(url, itemRequest.ToJson());
                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Set LPR Group list
        public LPRGroupSetResponse SetLPRGroup(LPRGroupSetRequest itemRequest, string serverName = null)
        {
            // Creates a group by POSTing to the group path and returns the parsed reply without
            // checking its status.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl("v1.1/matchinglist/lpr/groupname", false, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<LPRGroupSetResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Server-name variant of GetLPRWatchlist, with the same reset of SectionLPR and SrvId and
        /// the same success conditions.
        /// </summary>
        public SectionLPRGetResponse GetLPRWatchlist(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                itemRequest.SectionLPR = new SectionLPRGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionLPRGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Sets a fresh SectionContainer on the request and posts to the shared list path. It has
        /// the same body and conditions as GetContainerWatchlist with a server name.
        /// </summary>
        public SectionContainerGetResponse GetContainerRWatchlist(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                itemRequest.SectionContainer = new SectionContainerGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionContainerGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }
        public AIAppResponse GetDataAIAppInfo(string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }
                // Switches on the brand, model and all-list flags of the LPR section with the
                // value "on". The reply is parsed and returned without a status check.
                var request = new AIAppRequest()
                {
                    SectionLPR = new AIAppSectionLPR()
                    {
                        Brand = "on",
                        Model = "on",
                        AllList = "on",
                    },
                };
                var url = clientAPI.GetInterfaceUrl("v1.1/ai-app/info", false, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, request.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<AIAppResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }
        // Get OCR Group list
        public OCRGroupGetResponse GetOCRGroup(string appType, string serverName = null)
        {
            // Uses the same group path as GetLPRGroup, with appType as the only difference in the
            // request. The reply is parsed into the OCR response type and returned only when its
            // status is "true".
            try
            {
                string strResult = null;
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl("v1.1/matchinglist/lpr/groupname?app-type={0}", false, true);

                if (appType != null)
                {
                    strResult = clientAPI.GetMethodWithQueryParameter(string.Format(url, appType.ToLower()));
                }

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<OCRGroupGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Delete OCR Group
        public BaseResponse DeleteOCRGroup(string groupID, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same delete path as DeleteLPRGroup, so the group id alone identifies the group.
                var url = clientAPI.GetInterfaceUrl($"v1.1/matchinglist/lpr/groupname/{groupID}", false, true);
                var strResult = clientAPI.DeleteMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        // Update OCR Group list
        public BaseResponse UpdateOCRGroup(OCRGroupSetRequest itemRequest, string groupID, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same PUT path as UpdateLPRGroup; only the request type passed in differs.
                var url = clientAPI.GetInterfaceUrl($"v1.1/matchinglist/lpr/groupname/{groupID}", false, true);
                var strResult = clientAPI.PutMethodWithBodyRequest(url, itemRequest.ToJson());
                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Set OCR Group list
        public OCRGroupSetResponse SetOCRGroup(OCRGroupSetRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same POST path as SetLPRGroup; the reply is parsed into the OCR response type
                // without a status check.
                var url = clientAPI.GetInterfaceUrl("v1.1/matchinglist/lpr/groupname", false, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<OCRGroupSetResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Lists OCR matching lists. It replaces SectionOCR, forces SrvId, and requires status
        /// "true" with a non-null MatchingList.
        /// </summary>
        public SectionOCRGetResponse GetOCRWatchlist(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                itemRequest.SectionOCR = new SectionOCRGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionOCRGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Client-based variant of GetOCRWatchlist with identical request changes and success
        /// conditions.
        /// </summary>
        public SectionOCRGetResponse GetOCRWatchlist(GetMatchingRequests itemRequest, DefaultClientApi clientAPI)
        {
            try
            {
                if (clientAPI == null)
                {
                    return null;
                }

                itemRequest.SectionOCR = new SectionOCRGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionOCRGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Lists container matching lists through the client for serverName, with the same body and
        /// conditions as GetContainerRWatchlist.
        /// </summary>
        public SectionContainerGetResponse GetContainerWatchlist(GetMatchingRequests itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                itemRequest.SectionContainer = new SectionContainerGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionContainerGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Client-based variant. The client parameter defaults to null, and calling it that way
        /// returns null without sending anything.
        /// </summary>
        public SectionContainerGetResponse GetContainerWatchlist(GetMatchingRequests itemRequest, DefaultClientApi clientAPI = null)
        {
            try
            {
                if (clientAPI == null)
                    return null;

                itemRequest.SectionContainer = new SectionContainerGetRequest();

                var url = clientAPI.GetInterfaceUrl("matchinglist/list");
                itemRequest.SrvId = AppConstant.AIServerID;

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<SectionContainerGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status) &&
                        resultObj.ResultBody != null && resultObj.ResultBody.MatchingList != null)
                        return resultObj;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        // Get Container Group list
        public ContainerGroupGetResponse GetContainerGroup(string appType, string serverName = null)
        {
            try
            {
                string strResult = null;
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Container groups share the group path and the "{0}" app-type placeholder with
                // LPR and OCR groups. For example, appType "Container" gives "app-type=container".
                var url = clientAPI.GetInterfaceUrl("v1.1/matchinglist/lpr/groupname?app-type={0}", false, true);

                if (appType != null)
                {
                    strResult = clientAPI.GetMethodWithQueryParameter(string.Format(url, appType.ToLower()));
                }

                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<ContainerGroupGetResponse>(strResult);
                    if (resultObj != null && resultObj.StatusBody != null && "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Delete Container Group
        public BaseResponse DeleteContainerGroup(string groupID, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same delete path as the LPR and OCR group deletes.
                var url = clientAPI.GetInterfaceUrl($"v1.1/matchinglist/lpr/groupname/{groupID}", false, true);
                var strResult = clientAPI.DeleteMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        // Update Container Group list
        public BaseResponse UpdateContainerGroup(ContainerGroupSetRequest itemRequest, string groupID, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same PUT path as the other group updates; the reply is returned without a status
                // check.
                var url = clientAPI.GetInterfaceUrl($"v1.1/matchinglist/lpr/groupname/{groupID}", false, true);
                var strResult = clientAPI.PutMethodWithBodyRequest(url, itemRequest.ToJson());
                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<BaseResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Set Container Group list
        public ContainerGroupSetResponse SetContainerGroup(ContainerGroupSetRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                // Same POST path as the other group creations; the reply is parsed into the
                // container response type.
                var url = clientAPI.GetInterfaceUrl("v1.1/matchinglist/lpr/groupname", false, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    return JsonConvert.DeserializeObject<ContainerGroupSetResponse>(strResult);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        public GetLicensePlateResponse GetLicensePlateList(GetLicensePlateRequest itemRequest, string serverName = null, DefaultClientApi defaultClientAPI = null)
        {
            try
            {
                DefaultClientApi clientAPI = null;
                // An explicit client takes precedence. serverName is used only when
                // defaultClientAPI is null, so passing both ignores the name.
                if (defaultClientAPI != null)
                    clientAPI = defaultClientAPI;
                else
                    clientAPI = GetDefaultClientAPI(serverName);

                if (clientAPI == null)
                    return null;

                // Lists licence plates through "v1.1/licenseplate/list". The reply is returned
                // only with status "true" and a non-null result body.
                var url = clientAPI.GetInterfaceUrl("v1.1/licenseplate/list", true, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var getLicensePlateResponse = JsonConvert.DeserializeObject<GetLicensePlateResponse>(strResult);
                    if (getLicensePlateResponse != null && getLicensePlateResponse.StatusBody != null && "true".Equals(getLicensePlateResponse.StatusBody.Status)
                        && getLicensePlateResponse.ResultBody != null)
                    {
                        return getLicensePlateResponse;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Sends the same request to the same list endpoint as GetLicensePlateList, with the same
        /// success conditions. No file is written here; it returns the parsed list for the caller
        /// to use.
        /// </summary>
        public GetLicensePlateResponse ExportCSVWatchlistFile(GetLicensePlateRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null)
                {
                    return null;
                }

                var url = clientAPI.GetInterfaceUrl("v1.1/licenseplate/list", true, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var getLicensePlateResponse = JsonConvert.DeserializeObject<GetLicensePlateResponse>(strResult);
                    if (getLicensePlateResponse != null && getLicensePlateResponse.StatusBody != null && "true".Equals(getLicensePlateResponse.StatusBody.Status) && getLicensePlateResponse.ResultBody != null)
                    {
                        return getLicensePlateResponse;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }


        /// <summary>
        /// Creates licence plate entries. The caller's timeout value, default 20 * 1000, is passed
        /// straight to the POST. Any non-null parsed reply is returned, whatever its status.
        /// </summary>
        public LicensePlateResultResponse SetLicensePlateList(SetLicensePlateRequest itemRequest, string serverName = null, int timeout = 20 * 1000)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) return null;

                var url = clientAPI.GetInterfaceUrl("v1.1/licenseplate", true, true);
                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), timeout);

                if (!string.IsNullOrEmpty(strResult))
                {
                    var setMatchingResponse = JsonConvert.DeserializeObject<LicensePlateResultResponse>(strResult);
                    if (setMatchingResponse != null) return setMatchingResponse;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Update License Plate List
        public BaseResponse UpdateLicensePlateList(SetLicensePlateRequest itemRequest, string itemRequestID, string serverName = null)
        {
            // Sends a PUT to "v1.1/licenseplate/{id}" with the entry data and returns any non-null
            // parsed reply without a status check.
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) return null;

                var url = clientAPI.GetInterfaceUrl($"v1.1/licenseplate/{itemRequestID}", true, true);
                var strResult = clientAPI.PutMethodWithBodyRequest(url, itemRequest.ToJson());

                if (!string.IsNullOrEmpty(strResult))
                {
                    var setMatchingResponse = JsonConvert.DeserializeObject<BaseResponse>(strResult);
                    if (setMatchingResponse != null) return setMatchingResponse;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        // Delete License Plate List
        public BaseResponse DeleteLicensePlateList(string plateListID, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) return null;

                // Deletes by id. Unlike the group deletes, the parsed reply is returned only when
                // its status is "true".
                var url = clientAPI.GetInterfaceUrl($"v1.1/licenseplate/{plateListID}", true, true);
                var strResult = clientAPI.DeleteMethodWithQueryParameter(url);
                if (!string.IsNullOrEmpty(strResult))
                {
                    var resultObj = JsonConvert.DeserializeObject<BaseResponse>(strResult);
                    if (resultObj != null &&
                        resultObj.StatusBody != null &&
                        "true".Equals(resultObj.StatusBody.Status))
                    {
                        return resultObj;
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Posts an alarm check to "v1.1/alarm/check" and returns the parsed reply without a status
        /// check.
        /// </summary>
        public BaseResponse AlarmCheck(AlarmCheckRequest itemRequest, string serverName = null)
        {
            try
            {
                var clientAPI = GetDefaultClientAPI(serverName);
                if (clientAPI == null) return null;

                var url = clientAPI.GetInterfaceUrl($"v1.1/alarm/check", false, true);

                var strResult = clientAPI.PostMethodWithBodyRequest(url, itemRequest.ToJson(), 20 * 1000);
                // Only null is rejected here, so an empty reply string is still handed to
                // DeserializeObject, unlike the other calls, which test IsNullOrEmpty.
                if (strResult != null)
                {
                    var resultObj = JsonConvert.DeserializeObject<BaseResponse>(strResult);
                    return resultObj;
                }

            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }
        #endregion Watchlist
        #endregion
    }
}
