#region using directives

using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;

#endregion using directives

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    /// <summary>
    /// This is a process-wide static hub. All state and events are shared by every caller, and
    /// subscribers stay referenced until they unsubscribe.
    /// </summary>
    public static class DraroDexFactory
    {
        /// <summary>
        /// Event save server connections.
        /// </summary>
        static public event OnHandleSaveServerConnectionsEventHandler OnHandleSaveServerConnectionsEvent;
        public delegate void OnHandleSaveServerConnectionsEventHandler();
        /// <summary>
        /// Event save current user.
        /// </summary>
        static public event OnHandleSaveCurentUserEventHandler OnHandleSaveCurrentUserEvent;
        public delegate void OnHandleSaveCurentUserEventHandler();
        /// <summary>
        /// Event save user management.
        /// </summary>
        static public event OnHandleSaveUserManagementEventHandler OnHandleSaveUserManagementEvent;
        public delegate void OnHandleSaveUserManagementEventHandler();

        /// <summary>
        /// Event save preset.
        /// </summary>
        static public event OnHandleSavePresetEventHandler OnHandleSavePresetEvent;
        /// <summary>
        /// A null workspace is forwarded to handlers as null.
        /// </summary>
        public delegate void OnHandleSavePresetEventHandler(string workSpace = null);
        /// <summary>
        /// Event right click on thumbnail.
        /// </summary>
        static public event OnHandleRightClickEventHandler OnHandleRightClickEvent;
        public delegate void OnHandleRightClickEventHandler(MediaInfo mediaInfo, string actionName);
        /// <summary>
        /// Event send request to 3rd server.
        /// </summary>
        static public event OnHandleSendRequestTo3rdServerHandler OnHandleSendRequestTo3rdServerEvent;
        public delegate void OnHandleSendRequestTo3rdServerHandler(iAGMessage message);
        /// <summary>
        /// Event get snapshot.
        /// </summary>
        static public event OnHandleGetSnapshotEventHandler OnHandleGetSnapshotEvent;
        /// <summary>
        /// The bool return cannot reach callers of GetSnapshotImage, which ignores it. Only the ref
        /// string carries the result.
        /// </summary>
        public delegate bool OnHandleGetSnapshotEventHandler(string cameraId, ref string imageBase64);
        //Event for open attribute setting
        static public event OnHandleOpenAttributeSettingWindowHandler OnHandleOpenAttributeSettingWindow;
        public delegate void OnHandleOpenAttributeSettingWindowHandler();
        static public event OnHandleSaveAttributeSettingHandler OnHandleSaveAttributeSetting;
        /// <summary>
        /// The save outcome is returned through the ref flag instead of a return value, so handlers
        /// must assign it.
        /// </summary>
        public delegate void OnHandleSaveAttributeSettingHandler(AttributeSetting attributeSettings, ref bool saveResult);
        /// <summary>
        /// The maximum list of the maps
        /// </summary>
        public static List<Map> Maps { get; set; } = new List<Map>();
        public static List<UserMng> UserMngs { get; set; } = new List<UserMng>();
        public static List<ServerConnection> ServerConnections { get; set; } = new List<ServerConnection>();
        /// <summary>
        /// The list to save the message from AI server
        /// </summary>
        public static List<iAGMessage> DraroDexMessage { get; set; } = new List<iAGMessage>();
        /// <summary>
        /// The result one
        /// </summary>
        public static List<SystemInfoResponse> SystemInfoResponse { get; set; } = new List<SystemInfoResponse>();
        /// <summary>
        /// The current result
        /// </summary>
        public static ServerInfoResponse ServerInfoResponse { get; set; } = null;
        /// <summary>
        /// These responses start null and stay null until something assigns them, so readers must
        /// handle null.
        /// </summary>
        public static CameraInfoResponse CameraInfoResponse { get; set; } = null;
        public static AIAppResponse AIAppResponse { get; set; } = null;
        public static List<Camera> Cameras { get; set; } = new List<Camera>();
        /// <summary>
        /// The current result
        /// </summary>
        public static List<CamerasInfoItem> CamerasInfoItems { get; set; } = new List<CamerasInfoItem>();
        /// <summary>
        /// The current result
        /// </summary>
        public static List<ThumbnailItemResult> ThumbnailItemResults { get; set; } = new List<ThumbnailItemResult>();
        /// <summary>
        /// The model load from local
        /// </summary>
        public static LocalModeThumbnail LocalThumbnail { get; set; } = new LocalModeThumbnail();
        /// <summary>
        /// The current thumbnail.
        /// </summary>
        public static BaseThumbnail CurrentThumb { get; set; } = new BaseThumbnail();

        /// <summary>
        /// The media elements.
        /// </summary>
        public static ConcurrentQueue<UIElement> MediaElement { get; set; } = new ConcurrentQueue<UIElement>();

        /// <summary>
        /// Setting plugin path
        /// </summary>
        public static string PluginSettingPath { get; set; } = Environment.CurrentDirectory;

        /// <summary>
        /// The list starts empty, so no system type is excluded until a host fills it.
        /// </summary>
        public static List<Constants.SystemType> UnsupportedSystemType { get; set; } = new List<Constants.SystemType>();

        /// <summary>
        /// FA, Smart Guard -> true. AG -> False
        /// </summary>
        public static bool UseSharedSave { get; set; } = true;

        /// <summary>
        /// AG -> true. FA, Smart Guard -> False
        /// </summary>
        public static bool UseGetExtendCameraInfo { get; set; } = false;

        /// <summary>
        /// SG -> true. AG, FA -> False
        /// </summary>
        public static bool HasDisplaySaveTheWholeImage { get; set; } = false;

        /// <summary>
        /// Use default map control.
        /// </summary>
        public static bool UseDefaultMapControl { get; set; } = true;

        /// <summary>
        /// Shoud check VC Redistributable is x86 support or not.
        /// </summary>
        public static bool ShouldInstallVCRedistX86 { get; set; } = false;

        /// <summary>
        /// Should display the view map button or not.
        /// </summary>
        public static bool HasDisplayViewMapButton { get; set; } = false;

        /// <summary>
        /// Event open attribute setting window, it will use method with Attribute
        /// </summary>
        public static void OpenAttributeSettingWindow()
        {
            // All relay methods use a null-conditional invoke. When no handler is attached, the
            // call does nothing and no error is shown.
            OnHandleOpenAttributeSettingWindow?.Invoke();
        }

        /// <summary>
        /// Event save attribute setting
        /// </summary>
        /// <param name="attributeSettings"></param>
        /// <param name="saveResult"></param>
        public static void SaveAttributeSetting(AttributeSetting attributeSettings, ref bool saveResult)
        {
            // saveResult is passed by ref so the handler reports success back to the caller. With
            // no subscriber it keeps the caller's initial value, so callers should start it at
            // false.
            OnHandleSaveAttributeSetting?.Invoke(attributeSettings, ref saveResult);
        }
        #region AI Plugin

        /// <summary>
        /// Gets the current user.
        /// </summary>
        /// <value>
        /// The current user.
        /// </value>
        public static User CurrentUser { get; set; }
        /// <summary>
        /// Gets a value indicating whether this instance is save user configure success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is save user configure success; otherwise, <c>false</c>.
        /// </value>
        public static bool IsSaveUserConfigSuccess { get; set; } = false;

        /// <summary>
        /// Gets a value indicating whether this instance is save current user success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is save current user success; otherwise, <c>false</c>.
        /// </value>
        public static bool IsSaveCurrentUserSuccess { get; set; } = false;

        /// <summary>
        /// Gets a value indicating whether this instance is connect to AI server success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connect to AI server success; otherwise, <c>false</c>.
        /// </value>
        public static bool IsServerConnectionSuccess { get; set; } = false;

        /// <summary>
        /// Gets or sets the media information.
        /// </summary>
        /// <value>
        /// The media information.
        /// </value>
        public static MediaInfo MediaInfo { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public static string ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is local mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is local mode; otherwise, <c>false</c>.
        /// </value>
        public static bool IsLocalMode { get; set; }

        /// <summary>
        /// Gets or sets the user preset setting.
        /// </summary>
        /// <value>
        /// The user preset setting.
        /// </value>
        public static UserPresetSetting UserPresetSetting { get; set; }

        /// <summary>
        /// Gets or sets the event monitor preset setting.
        /// </summary>
        /// <value>
        /// The event monitor preset setting.
        /// </value>
        public static AlarmPresetSetting EventMonitorPresetSetting { get; set; }

        /// <summary>
        /// Gets or sets the map control item.
        /// </summary>
        /// <value>
        /// The map control item.
        /// </value>
        public static object MapControlItem { get; set; }

        /// <summary>
        /// Gets or sets the map container childrens.
        /// </summary>
        /// <value>
        /// The map container childrens.
        /// </value>
        public static object MapContainerInfo { get; set; }

        /// <summary>
        /// Gets or sets the UID of the currently logged user.
        /// </summary>
        /// <value>
        /// The UID of the currently logged user.
        /// </value>
        public static string CurrentLoggedUID { get; set; }

        #endregion

        #region Method for map

        /// <summary>
        /// Methods for set maps.
        /// </summary>
        /// <param name="listMap">The maximum list of the maps.</param>
        public static void SetMaps(List<Map> listMap)
        {
            // A null or empty list skips every check below and is still stored, so Maps can end up
            // null or empty. Only a non-empty list is validated.
            if (listMap != null && listMap.Count > 0)
            {
                // Validation stops at the first bad map and returns before the assignment at the
                // end. One invalid entry therefore rejects the whole list, and the previous Maps
                // stay in place.
                foreach (var map in listMap)
                {
                    if (string.IsNullOrEmpty(map.MapID))
                    {
                        // ErrorCode is set before the lookup because the lookup key is ErrorCode
                        // itself. It is never cleared on success, so it keeps the last failure
                        // code until the next failure overwrites it.
                        ErrorCode = "ERR0001";
                        // FirstOrDefault returns a default pair with a null key and value when the
                        // code is missing from MessageDic. ShowDialog then receives that empty
                        // pair instead of an exception being thrown.
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "MapID");
                        return;
                    }
                    // MapID may be 1 to 128 characters long. A 128-character ID passes and a
                    // 129-character ID is rejected with ERR0002.
                    if (map.MapID.Length > 128)
                    {
                        ErrorCode = "ERR0002";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "MapID");
                        return;
                    }
                    if (string.IsNullOrEmpty(map.MapName))
                    {
                        ErrorCode = "ERR0001";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "MapName");
                        return;
                    }
                    // MapName may be longer than MapID, from 1 to 256 characters.
                    if (map.MapName.Length > 256)
                    {
                        ErrorCode = "ERR0002";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "MapName");
                        return;
                    }
                    if (map.MapData == null)
                    {
                        ErrorCode = "ERR0001";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "MapData");
                        return;
                    }
                    // CameraMaps only has to be non-null. An empty camera list is accepted.
                    if (map.CameraMaps == null)
                    {
                        ErrorCode = "ERR0001";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "Camera on maps");
                        return;
                    }
                }
            }
            // The caller's list instance is stored, not a copy. Later changes the caller makes to
            // that list show up in Maps.
            Maps = listMap;
        }

        /// <summary>
        /// Methods for get maps.
        /// </summary>
        /// <returns>
        /// The maximum list of the maps.
        /// </returns>
        public static List<Map> GetMaps()
        {
            return Maps;
        }

        /// <summary>
        /// To get facility map, which used for facility converter
        /// </summary>
        public static Func<string, Task<AIMapInfo>> GetFacilityMapInfo { get; set; }
        #endregion

        #region Method for media

        /// <summary>
        /// Methods for get media information.
        /// </summary>
        /// <returns>
        /// Media information.
        /// </returns>
        public static MediaInfo GetMediaInfo()
        {
            // MediaInfo is read here for logging. If it was never set, the logged values are empty
            // and null is returned.
            Logger.WriteDebug($"MediaInfo.ItemDate: {MediaInfo?.ItemDate} - MediaInfo.PlayDate: {MediaInfo?.PlayDate}");
            return MediaInfo;
        }


        /// <summary>
        /// Event close playback.
        /// </summary>
        static public event OnHandleCloseRecordingEventHandler OnHandleCloseRecordingEvent;
        public delegate void OnHandleCloseRecordingEventHandler();
        /// <summary>
        /// Methods for close playback.
        /// </summary>
        public static void ClosePlaybackCB()
        {
            OnHandleCloseRecordingEvent?.Invoke();
        }

        /// <summary>
        /// The item is typed as object, so handlers must cast it to whatever the host supplied.
        /// </summary>
        static public event OnHandleCloseVideoPlayerHandler OnHandleCloseVideoPlayerCB;
        public delegate void OnHandleCloseVideoPlayerHandler(object videoWorkspaceItem);
        /// <summary>
        /// Methods for close video player.
        /// </summary>
        public static void CloseVideoPlayerCB(object videoWorkspaceItem)
        {
            OnHandleCloseVideoPlayerCB?.Invoke(videoWorkspaceItem);
        }

        /// <summary>
        /// Methods for set media element.
        /// </summary>
        /// <param name="mediaPlayer">
        /// Media player.
        /// </param>
        public static void SetMediaElement(UIElement mediaPlayer)
        {
            // A null player is rejected with ERR0005, which is the only use of that code here. A
            // valid player is queued.
            if (mediaPlayer == null)
            {
                ErrorCode = "ERR0005";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "Media player");
                return;

            }
            // Elements are only ever enqueued in this class, so the queue grows with each call
            // unless something elsewhere dequeues. ConcurrentQueue allows calls from different
            // threads.
            MediaElement.Enqueue(mediaPlayer);
        }
        #endregion

        #region Method for playback

        /// <summary>
        /// Event open playback.
        /// </summary>
        static public event OnHandleOpenRecordingEventHandler OnHandleOpenRecordingEvent;
        public delegate void OnHandleOpenRecordingEventHandler();
        /// <summary>
        /// Methods open playback.
        /// </summary>
        public static void OpenPlaybackCB()
        {
            OnHandleOpenRecordingEvent?.Invoke();
        }


        /// <summary>
        /// Event open playback event.
        /// </summary>
        static public event OnHandleOpenEventMonitorHandler OnHandleOpenEventMonitor;
        public delegate void OnHandleOpenEventMonitorHandler();
        /// <summary>
        /// Methods for open playback event.
        /// </summary>
        public static void OpenPlaybackEventCB()
        {
            OnHandleOpenEventMonitor?.Invoke();
        }


        /// <summary>
        /// Methods for get snapshot.
        /// </summary>
        /// <param name="cameraId">
        /// Camera id.
        /// </param>
        /// <param name="imageBase64">
        /// Image base 64.
        /// </param>
        public static void GetSnapshotImage(string cameraId, ref string imageBase64)
        {
            // The handler's bool result is discarded. The image reaches the caller only through
            // the ref argument. With no subscriber, imageBase64 keeps whatever value the caller
            // passed in. With several subscribers, each one sees the value the previous one wrote.
            OnHandleGetSnapshotEvent?.Invoke(cameraId, ref imageBase64);
        }

        /// <summary>
        /// Methods for get thumbnail model.
        /// </summary>
        /// <returns>
        /// Thumbnail model.
        /// </returns>
        public static BaseThumbnail GetCurrentThumbnail()
        {
            return CurrentThumb;
        }

        /// <summary>
        /// Event for save video clip
        /// </summary>
        static public event OnHandlePastEventExportVideoClipEventHandler OnHandlePastEventExportVideoClipEvent;
        /// <summary>
        /// The camera IDs and the time range are passed through to handlers as given. No order or
        /// range check is made on startTime and endTime here.
        /// </summary>
        public delegate void OnHandlePastEventExportVideoClipEventHandler(List<int> cameras, DateTime startTime, DateTime endTime);
        public static void SaveVideoClip(List<int> cameras, DateTime startTime, DateTime endTime)
        {
            OnHandlePastEventExportVideoClipEvent?.Invoke(cameras, startTime, endTime);
        }

        /// <summary>
        /// Event for get image by camera
        /// </summary>
        static public event OnHandleGetImageEventHandler OnHandleGetImageEvent;
        public delegate void OnHandleGetImageEventHandler(AlarmItemViewModel alarmItem);
        public static void CallGetImageByCamera(AlarmItemViewModel alarmItem)
        {
            OnHandleGetImageEvent?.Invoke(alarmItem);
        }

        /// <summary>
        /// Event for get image
        /// </summary>
        public static event Action<Image> RequestImageEvent;
        public static void PassImageToEventPage(Image image)
        {
            RequestImageEvent?.Invoke(image);
        }



        #endregion

        #region Method for plugin server connections

        /// <summary>
        /// Methods for set connections server.
        /// </summary>
        /// <param name="serverConnections">
        /// Server connections.
        /// </param>
        public static void SetServerConnections(List<ServerConnection> serverConnections)
        {
            // Unlike SetMaps, a null list is an error here. An empty list passes validation but
            // skips the rebuild below, so the existing ServerConnections are kept unchanged.
            if (serverConnections == null)
            {
                ErrorCode = "ERR0001";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "ServerConnection");
                return;
            }

            if (serverConnections.Count > 0)
            {
                foreach (var serverConnection in serverConnections)
                {
                    if (string.IsNullOrEmpty(serverConnection.IPAddress))
                    {
                        ErrorCode = "ERR0001";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "IPAddress");
                        return;
                    }
                    if (serverConnection.IPAddress.Length > 128)
                    {
                        ErrorCode = "ERR0002";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "IPAddress");
                        return;
                    }
                    // The port must lie in the valid TCP range of 1 to 65535. A port of 0 is
                    // rejected with ERR0004.
                    if (serverConnection.Port < 1 || serverConnection.Port > 65535)
                    {
                        ErrorCode = "ERR0004";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "Port");
                        return;
                    }
                    if (string.IsNullOrEmpty(serverConnection.UserName))
                    {
                        ErrorCode = "ERR0001";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "UserName");
                        return;
                    }
                    // UserName is capped at 32 characters here, while user names elsewhere in this
                    // class allow 128.
                    if (serverConnection.UserName.Length > 32)
                    {
                        ErrorCode = "ERR0002";
                        var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                        MessageBoxHub.ShowDialog(message, "UserName");
                        return;
                    }
                    // The two check flags are derived from SSL, so exactly one of them is true.
                    // This runs inside the validation loop, so entries before a failing one are
                    // already modified even though the list is then rejected.
                    serverConnection.HttpCheck = !serverConnection.SSL;
                    serverConnection.HttpsCheck = serverConnection.SSL;
                }

                // The list is cleared before refilling so the existence check below compares only
                // against the new entries. Without the clear, old connections would remain and new
                // duplicates of them would be dropped.
                if (ServerConnections.Count > 0)
                {
                    ServerConnections.Clear();
                }

                // Entries that AIServerHelper.IsServerExist reports as already present are
                // skipped. Unlike Maps, the stored list is a separate list that holds the caller's
                // objects.
                foreach (var serverConnection in serverConnections)
                {
                    if (!AIServerHelper.IsServerExist(ServerConnections, serverConnection))
                    {
                        ServerConnections.Add(serverConnection);
                    }
                }
            }
        }

        /// <summary>
        /// No validation is done here. A null list throws at the foreach, after ServerConnections
        /// has already been cleared.
        /// </summary>
        public static void SetConnectToServer(List<ServerConnection> serverConnections)
        {
            if (ServerConnections.Count > 0)
            {
                ServerConnections.Clear();
            }

            foreach (var serverConnection in serverConnections)
            {
                if (!AIServerHelper.IsServerExist(ServerConnections, serverConnection))
                {
                    ServerConnections.Add(serverConnection);
                }
            }

            // The connection is made only after the list has been rebuilt, because the helper
            // works from the shared ServerConnections.
            AIServerHelper.SetConnectionToServer();
        }

        /// <summary>
        /// Methods for get server connections.
        /// </summary>
        /// <returns></returns>
        public static List<ServerConnection> GetServerConnections()
        {
            return ServerConnections;
        }

        /// <summary>
        /// Methods for save connection selected C-OD server.
        /// </summary>
        public static void SaveServerConnectionsCB()
        {
            OnHandleSaveServerConnectionsEvent?.Invoke();
        }
        #endregion


        #region Method for AI server

        /// <summary>
        /// Methods for send request to third server.
        /// </summary>
        public static void SendRequestTo3rdServerCB(iAGMessage message)
        {
            OnHandleSendRequestTo3rdServerEvent?.Invoke(message);
        }

        /// <summary>
        /// Methods for set current user.
        /// </summary>
        /// <param name="userlogin">
        /// User login.
        /// </param>
        public static void SetCurrentUser(User userlogin)
        {
            if (userlogin == null)
            {
                ErrorCode = "ERR0001";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "User login");
                return;
            }
            if (string.IsNullOrEmpty(userlogin.UserName))
            {
                ErrorCode = "ERR0001";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "User Name");
                return;
            }
            if (userlogin.UserName.Length > 128)
            {
                ErrorCode = "ERR0002";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "User Name");
                return;
            }
            // StartPlaybackTime must be between 0 and 59 inclusive. A value of 60 or a negative
            // value is rejected with ERR0003.
            if (userlogin.StartPlaybackTime > 59 || userlogin.StartPlaybackTime < 0)
            {
                ErrorCode = "ERR0003";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "StartPlaybackTime");
                return;
            }

            // When MaxSearchResult is absent, it falls back to 5000. For example, null becomes
            // 5000, and a supplied value of 200 stays 200. The method writes its defaults into the
            // caller's object itself.
            int maxSearchResult = 5000;
            if (userlogin.MaxSearchResult.HasValue)
            {
                maxSearchResult = userlogin.MaxSearchResult.Value;
            }
            userlogin.MaxSearchResult = maxSearchResult;
            // Each unset watchlist permission defaults to allowed. An explicit false is kept.
            userlogin.AllowLPRWatchlist = userlogin.AllowLPRWatchlist ?? true;
            userlogin.AllowVehicleWatchlist = userlogin.AllowVehicleWatchlist ?? true;
            userlogin.AllowOCRWatchlist = userlogin.AllowOCRWatchlist ?? true;
            userlogin.AllowContainerWatchlist = userlogin.AllowContainerWatchlist ?? true;

            if (string.IsNullOrEmpty(userlogin.ThumbnailDisplayOptions))
            {
                // An empty or null display option becomes "WholeImage", so consumers always see a
                // non-empty value.
                userlogin.ThumbnailDisplayOptions = "WholeImage";
            }
            // CurrentUser is replaced only after every check passes. A rejected user leaves the
            // previous CurrentUser in place.
            CurrentUser = userlogin;
        }

        /// <summary>
        /// Methods for save current user 
        /// </summary>
        public static void SaveCurrentUserCB()
        {
            OnHandleSaveCurrentUserEvent?.Invoke();
        }

        /// <summary>
        /// Methods for get current user.
        /// </summary>
        /// <returns>
        /// Current user.
        /// </returns>
        public static User GetCurrentUser()
        {
            return CurrentUser;
        }

        /// <summary>
        /// Methods for set user management.
        /// </summary>
        /// <param name="listUserConfig">
        /// List user configure.
        /// </param>
        public static void SetUserMngConfig(List<UserMng> listUserConfig)
        {
            if (listUserConfig == null)
            {
                ErrorCode = "ERR0001";
                var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                MessageBoxHub.ShowDialog(message, "List user configure");
                return;
            }
            // An empty list passes and replaces UserMngs with an empty list. A null list does not.
            foreach (var userConfig in listUserConfig)
            {
                if (string.IsNullOrEmpty(userConfig.UserName))
                {
                    ErrorCode = "ERR0001";
                    var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                    MessageBoxHub.ShowDialog(message, "UserName");
                    return;
                }
                // User names here are limited to 128 characters, the same as the login user name.
                if (userConfig.UserName.Length > 128)
                {
                    ErrorCode = "ERR0002";
                    var message = MessageMng.MessageDic.FirstOrDefault(x => x.Key == ErrorCode);
                    MessageBoxHub.ShowDialog(message, "UserName");
                    return;
                }
            }
            // The caller's list instance is stored directly, not a copy.
            UserMngs = listUserConfig;
        }

        /// <summary>
        /// Methods for get user management.
        /// </summary>
        /// <returns>
        /// The maximum list of the user configure.
        /// </returns>
        public static List<UserMng> GetUserMngConfig()
        {
            return UserMngs;
        }

        /// <summary>
        /// Methods for save user management config.
        /// </summary>
        public static void SaveUserMngConfigCB()
        {
            OnHandleSaveUserManagementEvent?.Invoke();
        }
        #endregion


        #region Method for AI setting

        /// <summary>
        /// Save preset.
        /// </summary>
        /// <param name="workSpace">
        /// The workspace.
        /// </param>
        public static void SavePresetCB(string workSpace = null)
        {
            OnHandleSavePresetEvent?.Invoke(workSpace);
        }

        /// <summary>
        /// The object is info about thumbnail and file path and etc.
        /// </summary>
        /// <param name="mediaInfo">
        /// Media info.
        /// </param>
        /// <param name="actionName">
        /// Name of the action.
        /// </param>
        public static void RightClickOnThumbnailCB(MediaInfo mediaInfo, string actionName)
        {
            // mediaInfo is dereferenced for logging before the event fires. A null argument throws
            // here, and the handlers never run.
            Logger.WriteDebug($"MediaInfo.ItemDate: {mediaInfo.ItemDate} - MediaInfo.PlayDate: {mediaInfo.PlayDate}");
            // With no subscriber, the right-click action is silently dropped.
            OnHandleRightClickEvent?.Invoke(mediaInfo, actionName);
        }

        #endregion

        #region Method for close plugin
        /// <summary>
        /// Methods for close plugin.
        /// </summary>
        public static void ClosePlugin()
        {
            CODHelper.ShutdownCod();
        }
        #endregion
    }
}
