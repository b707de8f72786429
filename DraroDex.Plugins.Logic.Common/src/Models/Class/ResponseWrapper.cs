/*
 * Static helpers that fetch thumbnails, registered-face lists and license plate details, and build
 * or filter request data. Most fetches choose their transport with
 * Utilities.GetNetworkCommunicationMode. In agent mode an iAGMessage is added to the shared
 * DraroDexFactory.DraroDexMessage list and sent through SendRequestTo3rdServerCB. The code then
 * waits via WaitForReceiveRespone, finds the message again by MessageId and deserializes its
 * Response JSON with Newtonsoft. In any other mode the RequestApi singleton is called directly.
 * The face-list calls retry by calling themselves again, guarded by two static counters that every
 * caller and thread shares.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public static class ResponseWrapper
    {
        /// <summary>
        /// Counts attempts that ended with detail code 00002 or 00003; the limit is 15. It is reset
        /// only when that limit is hit, so a successful call leaves any partial count for the next
        /// caller.
        /// </summary>
        private static int _RetryTime = 0;
        /// <summary>
        /// Counts attempts that ended with detail code S0002; the limit is 3. Like _RetryTime it is
        /// static and reset only when the limit is reached.
        /// </summary>
        private static int _RetryCount = 0;
        /// <summary>
        /// Gets a base64 thumbnail for a key, which is escaped first by SetThumbnailKeyRequest. The
        /// direct path always asks for SystemType.Vehicle. Returns an empty string on a missing
        /// response or an agent-mode timeout.
        /// </summary>
        public static string GetThumbnailImageToBase64(string thumbnailKey, string serverName = null)
        {
            var thumbnailString = string.Empty;

            var thumbnailRequest = new GetThumbnailRequest()
            {
                ThumbnailKey = SetThumbnailKeyRequest(thumbnailKey),
                ThumbnailInfo = "on"
            };

            ThumbnailResponse getThumbnailResponse = null;

            Guid MessageId = Guid.NewGuid();
            if (Utilities.GetNetworkCommunicationMode() == (int)Constants.NETWORK_COMMUNICATION_MOD.AGENT_MOD)
            {
                iAGMessage message = new iAGMessage()
                {
                    MessageId = MessageId,
                    ApiName = "GetThumbnailBase64",
                    Request = thumbnailRequest,
                    ServerName = serverName
                };
                DraroDexFactory.DraroDexMessage.Add(message);
                DraroDexFactory.SendRequestTo3rdServerCB(message);
                // The value 1800 is the wait limit passed to the helper. If no response has
                // arrived by then, iag.Response is null and the method falls through to the empty
                // result.
                Utilities.WaitForReceiveRespone(message, 1800);
                iAGMessage iag = Utilities.GetProgressingMessage(MessageId);
                // The message is removed from the shared list only when a response arrived. On a
                // timeout it stays in DraroDexMessage.
                if (iag != null && iag.Response != null)
                {
                    getThumbnailResponse = JsonConvert.DeserializeObject<ThumbnailResponse>(iag.Response.ToString());
                    DraroDexFactory.DraroDexMessage.Remove(message);
                }
            }
            else
            {
                getThumbnailResponse = RequestApi.GetInstance().GetThumbnailBase64(thumbnailRequest, serverName, Constants.SystemType.Vehicle);
            }
            if (getThumbnailResponse != null)
            {
                // A response with no ResultBody leaves the result as an empty string.
                if (getThumbnailResponse.ResultBody != null && getThumbnailResponse.ResultBody.ThumbnailImage != null)
                {
                    thumbnailString = getThumbnailResponse.ResultBody.ThumbnailImage;
                }
            }
            return thumbnailString;
        }
        /// <summary>
        /// Doubles every backslash unless the key already contains a double backslash anywhere, in
        /// which case it is returned unchanged. For example, C:\img\a.jpg becomes C:\\img\\a.jpg. A
        /// null key throws on Contains.
        /// </summary>
        public static string SetThumbnailKeyRequest(string thumbnailKey)
        {
            var thumbnailKeyRequest = thumbnailKey.Contains(@"\\") ? thumbnailKey : thumbnailKey.ToString().Replace(@"\", @"\\");
            return thumbnailKeyRequest;
        }
        /// <summary>
        /// Direct-only variant with no agent-mode branch. It does not escape the thumbnail key, and
        /// the caller picks the system type, which defaults to Vehicle.
        /// </summary>
        public static string GetThumbnailImageToBase64(GetThumbnailRequest thumbnailRequest, string serverName = null, Constants.SystemType thumbnailType = Constants.SystemType.Vehicle)
        {
            var thumbnailString = string.Empty;
            var getThumbnailResponse = RequestApi.GetInstance().GetThumbnailBase64(thumbnailRequest, serverName, thumbnailType);
            if (getThumbnailResponse != null)
            {
                if (getThumbnailResponse.ResultBody != null && getThumbnailResponse.ResultBody.ThumbnailImage != null) thumbnailString = getThumbnailResponse.ResultBody.ThumbnailImage;
            }
            return thumbnailString;
        }
        /// <summary>
        /// Fetches the registered-face list and retries while the status details carry retryable
        /// codes. It returns the last response once a limit is hit, and null after any exception.
        /// </summary>
        public static SectionFaceGetResponse GetFaceRegisteredFromServer(GetMatchingRequests request, string serverName = null)
        {
            SectionFaceGetResponse response = null;
            try
            {
                Guid MessageId = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == (int)Constants.NETWORK_COMMUNICATION_MOD.AGENT_MOD)
                {
                    iAGMessage message = new iAGMessage()
                    {
                        MessageId = MessageId,
                        ApiName = "GetMatchingFaceList",
                        Request = request,
                        ServerName = serverName
                    };
                    DraroDexFactory.DraroDexMessage.Add(message);
                    DraroDexFactory.SendRequestTo3rdServerCB(message);
                    Utilities.WaitForReceiveRespone(message, 1800);
                    iAGMessage iag = Utilities.GetProgressingMessage(MessageId);
                    if (iag != null && iag.Response != null)
                    {
                        response = JsonConvert.DeserializeObject<SectionFaceGetResponse>(iag.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(message);
                    }
                }
                else
                {
                    response = RequestApi.GetInstance().GetMatchingFaceList(request, serverName);
                }
                var hasError = false;
                var isRetry = false;
                var isMax = false;
                // Every detail entry is checked, so a single response can set both isRetry and
                // isMax. Other codes are ignored.
                if (response != null && response.StatusBody != null && response.StatusBody.Details != null)
                {
                    foreach (var item in response.StatusBody.Details)
                    {
                        switch (item.Code)
                        {
                            case "00002":
                            case "00003":
                                hasError = true;
                                isRetry = true;
                                break;
                            case "S0002":
                                hasError = true;
                                isMax = true;
                                break;
                        }
                    }
                }
                // A null response (for example an agent-mode timeout) sets no flag and is returned
                // at once without retrying.
                if (!hasError)
                {
                    return response;
                }
                else
                {
                    if (isRetry)
                    {
                        // The check uses >=, so a counter that has already passed 15 still
                        // ends the retries.
                        if (System.Threading.Interlocked.Increment(ref _RetryTime) >= 15)
                        {
                            _RetryTime = 0;
                            return response;
                        }
                    }
                    // When both flags are set, each attempt increments both counters, and
                    // whichever reaches its limit first ends the loop. Example with only S0002:
                    // the counter goes 1 and 2, each followed by a retry, and at 3 it resets and
                    // the error response is returned.
                    if (isMax)
                    {
                        if (System.Threading.Interlocked.Increment(ref _RetryCount) >= 3)
                        {
                            _RetryCount = 0;
                            return response;
                        }
                    }
                    // Sleeps 200 ms and then recurses, so each retry adds a stack frame. Up to 15
                    // frames can build up for the 0000x codes. An exception in a deeper frame is
                    // caught there, and its null is passed back up.
                    System.Threading.Thread.Sleep(200);
                    return GetFaceRegisteredFromServer(request, serverName);
                }
            }
            catch (Exception ex)
            {
                response = null;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return response;
        }
        /// <summary>
        /// Same retry logic as the server-name overload, but it always calls the given
        /// DefaultClientApi directly. It shares the same static retry counters with that overload.
        /// </summary>
        public static SectionFaceGetResponse GetFaceRegisteredFromServer(GetMatchingRequests request, DefaultClientApi clientAPI)
        {
            SectionFaceGetResponse response = null;
            try
            {
                response = RequestApi.GetInstance().GetMatchingFaceList(request, clientAPI);
                var hasError = false;
                var isRetry = false;
                var isMax = false;
                if (response != null && response.StatusBody != null && response.StatusBody.Details != null)
                {
                    foreach (var item in response.StatusBody.Details)
                    {
                        switch (item.Code)
                        {
                            case "00002":
                            case "00003":
                                hasError = true;
                                isRetry = true;
                                break;
                            case "S0002":
                                hasError = true;
                                isMax = true;
                                break;
                        }
                    }
                }
                if (!hasError)
                {
                    return response;
                }
                else
                {
                    if (isRetry)
                    {
                        if (System.Threading.Interlocked.Increment(ref _RetryTime) >= 15)
                        {
                            _RetryTime = 0;
                            return response;
                        }
                    }
                    if (isMax)
                    {
                        if (System.Threading.Interlocked.Increment(ref _RetryCount) >= 3)
                        {
                            _RetryCount = 0;
                            return response;
                        }
                    }
                    System.Threading.Thread.Sleep(200);
                    return GetFaceRegisteredFromServer(request, clientAPI);
                }
            }
            catch (Exception ex)
            {
                response = null;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return response;
        }
        /// <summary>
        /// Awaits RequestApi's default client initialisation and passes its boolean result straight
        /// through.
        /// </summary>
        public static async Task<bool> InitAIServerConnection()
        {
            return await RequestApi.GetInstance().InitialDefaultClientAPI();
        }
        public static string GetCurrentLoginUser()
        {
            var user = string.Empty;
            return user;
        }
        /// <summary>
        /// Copies the item's list, status, person fields, similarity and category into a
        /// SectionFaceSetRequest. Any exception, including a null item, is logged and the method
        /// returns null.
        /// </summary>
        public static SectionFaceSetRequest CreateParameterSearchFaceRegisteredRequest(FaceRegisteredItem item)
        {
            SectionFaceSetRequest request;
            try
            {
                request = new SectionFaceSetRequest()
                {
                    MatchingListId = item.MatchingListId,
                    ExpireDate = item.ExpiredDate,
                    DeleteType = item.DeleteType,
                    MatchingStatus = item.MatchingStatus
                };
                // With a null ImageIdList, the request carries no image entries. Each entry that
                // is present becomes an ImageIDListRequest whose Image is the item's
                // Base64ThumbnailResponse.
                if (item.ImageIdList != null)
                {
                    foreach (var face in item.ImageIdList)
                    {
                        var imgSet = new ImageIDListRequest
                        {
                            FaceCoordinateX = face.FaceCoordinateX,
                            FaceCoordinateY = face.FaceCoordinateY,
                            FaceWidth = face.FaceWidth,
                            FaceHeight = face.FaceHeight,
                            ImageId = face.ImageId,
                            ImageRepresentive = face.ImageRepresentive,
                            Image = face.Base64ThumbnailResponse
                        };
                        // Add relies on request.ImageIDList already holding a list. If it were
                        // null, the catch below would log the error and the whole request would
                        // become null.
                        request.ImageIDList.Add(imgSet);
                    }
                }
                request.LastName = item.LastName;
                request.FirstName = item.FirstName;
                request.Age = item.Age;
                request.Gender = item.Gender;
                request.Remarks = item.Remarks;
                request.Similarity = item.Similarity;

                //add for face multi category
                request.Category = item.Category;
            }
            catch (Exception ex)
            {
                request = null;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return request;
        }
        /// <summary>
        /// Keeps only attributes whose AttributeItem exactly matches one of four garment or colour
        /// names. The comparison is case-sensitive and input order is kept. Null input gives an
        /// empty list.
        /// </summary>
        public static List<HighScoreAttribute> GetAttributesSimilarLessMissResult(List<HighScoreAttribute> attributes)
        {
            List<HighScoreAttribute> scores = new List<HighScoreAttribute>();
            try
            {
                if (attributes == null)
                    return scores;
                foreach (var attribute in attributes)
                {
                    if (attribute.AttributeItem.Equals("upper_garment") ||
                        attribute.AttributeItem.Equals("upper_color") ||
                        attribute.AttributeItem.Equals("lower_garment") ||
                        attribute.AttributeItem.Equals("lower_color"))
                    {
                        scores.Add(attribute);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception partway through, such as a null entry, is logged, and the method
                // returns the matches gathered up to that point.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return scores;
        }
        /// <summary>
        /// With a server name, only that server is asked. Otherwise each key in ClientAPIByServer
        /// is tried in enumeration order and the first non-null result wins. If every server
        /// returns null, the result is null.
        /// </summary>
        public static LicensePlateDetailResponse GetLicensePlateItemInformation(GetLicensePlateRequest request, string serverName = null)
        {
            try
            {
                if (!string.IsNullOrEmpty(serverName))
                {
                    return GetLicensePlateInformation(request, serverName);
                }
                foreach (var item in RequestApi.GetInstance().ClientAPIByServer)
                {
                    // The per-server helper catches its own exceptions and returns null, so one
                    // failing server does not stop the loop.
                    var response = GetLicensePlateInformation(request, item.Key);
                    if (response != null)
                    {
                        return response;
                    }
                }


            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
        /// <summary>
        /// A null clientAPI returns null without sending any request.
        /// </summary>
        public static LicensePlateDetailResponse GetLicensePlateItemInformation(GetLicensePlateRequest request, DefaultClientApi clientAPI)
        {
            try
            {
                if(clientAPI != null)
                {
                    return GetLicensePlateInformation(request, clientAPI);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
        /// <summary>
        /// Sends the request through the given client with a null server name. It accepts the
        /// response only when StatusBody.Status is exactly "true" and a plate list exists.
        /// </summary>
        private static LicensePlateDetailResponse GetLicensePlateInformation(GetLicensePlateRequest request, DefaultClientApi clientAPI)
        {
            try
            {
                GetLicensePlateResponse response = null;
                
                response = RequestApi.GetInstance().GetLicensePlateList(request, null, clientAPI);
                if (response != null
                    && response.StatusBody != null
                    && "true".Equals(response.StatusBody.Status)
                    && response.ResultBody != null
                    && response.ResultBody.LicensePlateList != null)
                {
                    // Returns only the first plate. An empty list gives null.
                    return response.ResultBody.LicensePlateList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
        /// <summary>
        /// Agent-mode or direct lookup for one named server. It applies the same "true" status
        /// check as the client overload and returns the first plate or null.
        /// </summary>
        private static LicensePlateDetailResponse GetLicensePlateInformation(GetLicensePlateRequest request, string serverName)
        {
            try
            {
                GetLicensePlateResponse response = null;
                if (Utilities.GetNetworkCommunicationMode() == (int)Constants.NETWORK_COMMUNICATION_MOD.AGENT_MOD)
                {
                    Guid MessageId = Guid.NewGuid();
                    iAGMessage message = new iAGMessage()
                    {
                        MessageId = MessageId,
                        Request = request,
                        ServerName = serverName,
                        ApiName = "GetLicensePlateList"
                    };
                    DraroDexFactory.DraroDexMessage.Add(message);
                    DraroDexFactory.SendRequestTo3rdServerCB(message);
                    Utilities.WaitForReceiveRespone(message, 1800);
                    iAGMessage iag = Utilities.GetProgressingMessage(MessageId);
                    if (iag != null && iag.Response != null)
                    {
                        response = JsonConvert.DeserializeObject<GetLicensePlateResponse>(iag.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(message);
                    }
                }
                else
                {
                    response = RequestApi.GetInstance().GetLicensePlateList(request, serverName, null);
                }
                if (response != null
                    && response.StatusBody != null
                    && "true".Equals(response.StatusBody.Status)
                    && response.ResultBody != null
                    && response.ResultBody.LicensePlateList != null)
                {
                    return response.ResultBody.LicensePlateList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
    }
}
