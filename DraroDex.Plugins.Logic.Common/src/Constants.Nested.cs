namespace DraroDex.Plugins.Logic.Common
{
    /// <summary>
    /// The plug-in's shared enums and constants. Values are fixed only where the code relies on
    /// them: SystemType and AttributeType share the attribute-setting type numbers (People 0,
    /// Face 1, Vehicle 2, LPR 3, as in ObjectTypeConstant); LogType follows the log-level switch
    /// in WriteLogFile; the ranges read by Utilities.GetDraroDexPluginSetting (PlaybackDisPlay,
    /// LogLevelType, UploadphotoViolation, NetworkCommunicationMode) bound what the settings file
    /// may hold. Other members only need to be distinct; names compared with ToString() keep the
    /// spelling the server uses.
    /// </summary>
    public static class Constants
    {
        public const int NUMBER_ZERO = 0;
        public const int NUMBER_TWO = 2;
        public const int MILLISECONDS_OF_SECOND = 1000;
        public const int TWENTY_FOUR_HOUR_INMILISECONDS = 24 * 60 * 60 * MILLISECONDS_OF_SECOND;

        public enum AnalysisWorkspaceTabIndex { VDA, Zoom, Addition }
        public enum AppType { lpr }
        public enum AttributeType { People, Face, Vehicle, LPR }
        public enum CameraImageClassifications { BULLET, DOME, LPR, MULTI_SENSOR, ONLINE, PANTILT_360, PANTILT_ZOOM }
        public enum CameraType { AICamera }
        public enum ColorImageOnlyParameter { color }
        public enum ColorValue { black, gray, white, brown, orange, gold, golden, yellow, green, blue, red, pink, purple, violet, beige, aqua, navy }
        public enum ConfigSource { Registry, UserRegistry, XMLConfig }
        public enum ControlParmeterType { LPRWatchlist, PeopleWatchlist, VehicleWatchlist }
        /// <summary>The UI's History is the past-event result list and All the default (no tab).</summary>
        public enum EventMonitorTabSelected { None, LiveEventTab, PastEventTab, ObjectInfo, All = None, History = PastEventTab }
        public enum FacilityMapItemTypes { APP_CONSOLE, CAMERA }
        public enum FeatureCategory { Age, Bag, Beard, Bottom, Country, FaceMask, Gender, Hair, Hat, LPRBrand, LPRColor, LPRModel, LPRType, OtherType, OwnerCity, OwnerCompany, OwnerCountry, PeopleFeature, Shoes, State, Sunglasses, Top }
        public enum FeatureItemType { Color, HatItemType, Style }
        public enum FilterBorderThicknessStyle { Both, Bottom, Focus, GroupedBorder, HasValue, Inactivated, Large, MouseClickBorder, MouseOutBorder, Normal, Number0, Number1, Right, SquareBorder }
        public enum FilterSearchItemRange { AIVMDAlarmEvent, CameraSearch, ContainerEvent, CustomAlarmEvent, DatetimeSearch, FaceSearch, LPRSearch, OccupancyEvent, OCREvent, OtherAlarmEvent, PeopleSearch, SoundAlarmEvent, VehicleSearch }
        /// <summary>
        /// The filter panels. The names after the first list are those the UI raises for the same
        /// panels; every FilterSearchItemRange name is a member too, as the past-event code parses
        /// one into the other.
        /// </summary>
        public enum FilterSearchItemType
        {
            None, DatetimeSearch, CameraSearch, FaceSearch, PeopleSearch, VehicleSearch, LPRSearch, InterestSearch, DirectionSearch,
            AIVMDAlarmEvent, SoundAlarmEvent, OtherAlarmEvent, CustomAlarmEvent, OCREvent, ContainerEvent, OccupancyEvent,
            AIFreeTextAlarmEvent, LPREdit, VehicleDetection,
            CAMERA = CameraSearch, Face = FaceSearch, People = PeopleSearch, PeopleDetection = PeopleSearch, Vehicle = VehicleSearch,
            LPR = LPRSearch, InterestArea = InterestSearch, OCR = OCREvent, Sound = SoundAlarmEvent, ContainerFilter = ContainerEvent,
            CustomAlarmFilter = CustomAlarmEvent
        }
        public enum GenderValue { Unknown, Male, Female, Arbitrary }
        public enum LogLevelType { Error = 1, Debug = 4 }
        public enum LogType { Debug = 1, Info = 2, Warning = 3, ErrorLog = 4 }
        public enum LPRDataType { Brand }
        public enum MapItemSizeCategory { SIZE_64, SIZE_96, SIZE_112 }
        public enum MapItemTypes { NONE, CALENDAR, CAMERA, CAMERA_WITH_CAPTION }
        public enum MessageAlignment { Center, LeftAlignment, MiddleCentre, RightAlignment }
        public enum MessageConfirmAction { None, Yes, No, OK, Cancel, Close, CloseWindow }
        public enum MessageFontWeight { Bold, Medium, Normal, Regular, Semibold, Thin }
        /// <summary>
        /// Message box layouts: one button or two. The views switch on SingleButton/DoubleButton
        /// (and OneOKButton/TwoYesNoButton), the view model on OKLayout/YesNoLayout, and callers
        /// pass the other names, so each name is one of the two layouts.
        /// </summary>
        public enum MessageLayoutType
        {
            OKLayout, YesNoLayout,
            SingleButton = OKLayout, OneOKButton = OKLayout, One = OKLayout, Ok = OKLayout, OK = OKLayout, OkOnly = OKLayout,
            OKOnly = OKLayout, MessageBoxOk = OKLayout, YesOnly = OKLayout, Default = OKLayout, Information = OKLayout,
            Notification = OKLayout, Message = OKLayout, Warning = OKLayout, ClosedWarningMessage = OKLayout,
            DoubleButton = YesNoLayout, TwoYesNoButton = YesNoLayout, YesNo = YesNoLayout, OkCancel = YesNoLayout,
            OKCancel = YesNoLayout, OKAndCancel = YesNoLayout, ConfirmAction = YesNoLayout, ConfirmDialog = YesNoLayout
        }
        /// <summary>Result display modes; the UI's Default/Thumbnail is the list (grid) mode.</summary>
        public enum ModeDisplayType { List, TimeLine, Default = List, Thumbnail = List, Timeline = TimeLine }
        public enum ModifiedType { None, ADD, AddNew, CreateLicensePlate, Edit, FromPreviewPastEvent, Insert, ManualInput, Manually }
        public enum ObjectType { None, Unknown, Unknow, Border, Button, Grid, Image, MenuItem }
        public enum PeopleWatchlistProperties { Category, Remarks, WatchlistName }
        public enum PermissionWatchlistType { ContainerWatchlist, FaceWatchlist, LPRWatchlist, OCRWatchList, PeopleWatchlist, VehicleWatchlist }
        public enum PlaybackDisPlay { ThreeSec = 0, TwoX = 2 }
        public enum PlaybackTimeMode { EndTime, StartTime }
        public enum PluginSetupProperties { Password, Port, ServerName, UserName }
        public enum PluginWorkspaceType { ADMINTOOLS, AnalysisItem, AttributeSearch, ContainerWatchlistMenu, DOCUMENTATION, EVENT_SEARCH, EventMonitor, EventSearch, EXPORTS, FaceMulti, FaceTile, FaceWatchlistMenu, ForensicSearch, ImageSearch, INVESTIGATE_AVI_SEARCH, INVESTIGATE_FR_SEARCH, INVESTIGATE_SEARCH_PLUGIN, INVESTIGATE_SEARCH_USER_CONTROL, INVESTIGATE_TIMELINE_PLUGIN, INVESTIGATE_TIMELINE_USER_CONTROL, LPRWatchlistMenu, Multi, OCRWatchlistMenu, PastEvent, PeopleWatchlistMenu, RecordingSearch, SYSTEMCONFIG, ThumbnailSearch, Tile, TileData, Timeline, USERMANAGEMENT, VDA, VehicleWatchlistMenu, Watchlist, Widgets, Window, Zoom, ZoomCameraInfo }
        public enum ResultStatus { True }
        public enum SelectedTabAnalysisControl { SelectedDetectedInfo, SelectedCameraInfo, SeletedMap }
        public enum ServerType { AIServer }
        public enum SetupType { AIHttpCheck, AIHttpsCheck, AIIPAddress, AIPassword, AIPortHttp, AIPortHttps, AIServerName, AISoftVersion, AIStatus, AIUserName, AIVersion, AIWebAccess }
        public enum SliderFormatMode { CameraPanel, RecordingPanel }
        public enum SortType { Descending, Ascending, Relevance, Similarity, Timeline }
        public enum SystemType { People, Face, Vehicle, LPR, OCR, Container, ACCESS, AccessControl, ActiveFace, AI, AIR, AIVMD, Aivmd, AIVMDObject, Anomaly, Audio, Bigdata, BodyRecognition, container, CrossCamera, Custom, CustomIndication, Edge, FaceRecognition, FreeText, Genesis, iAGContainerSystem, iAGFaceSystem, iAGLprSystem, iAGOCRSystem, iAGPeopleSystem, iAGVehicleSystem, InterestArea, MotionAIDetected, None, ObjectType, Occupancy, OnSiteLearning, ONVIF, Other, OtherLabel, PeopleAdvance, PeopleAreaCount, PeopleCount, SmartOCR, Sound, SubObjectType, ThumbnailSearch, Undefined, Unknown, VCA, VehicleAdvance, VehicleAIDetected, VehicleCount, VehicleRegisterNumber }
        public enum UploadphotoViolation { Disable, Enable }
        public enum YesNo { Yes }

        /// <summary>
        /// Values of the NetworkCommunicationMode setting (Auto..LastUsed). Mode 2 sends requests
        /// as iAGMessage through the host relay (SendRequestTo3rdServerCB); every other mode calls
        /// the AI server's REST API directly. The other names the code compares the setting with
        /// all stand for the relay mode.
        /// </summary>
        public static class NetworkCommunicationMode
        {
            public const int Auto = 0;
            public const int HTTPSOCKET = 1;
            public const int IAG = 2;
            public const int LastUsed = IAG;
            public const int RabbitMQ = IAG, TwoWay = IAG, IAGFactory_With_Matching = IAG, MessagingByClean4Model = IAG,
                ViaTCP = IAG, AG_MESSAGE = IAG, NetworkCommunicationMessage = IAG;
        }
        public static class NETWORK_COMMUNICATION_MOD { public const int AGENT_MOD = NetworkCommunicationMode.IAG; }
        public static class NetworkCommunication { public const int CloudBridge = NetworkCommunicationMode.IAG; }
        public static class NetworkCommmunicationMode { public const int _3RD_MQTT_CALLBACK = NetworkCommunicationMode.IAG; }

        /// <summary>Values of AttributeSettingItem.Type, compared as int.</summary>
        public static class SettingTypeObjectDetect { public const int vehicle_detection = (int)AttributeType.Vehicle; }
        public static class OCRAttributeType { public const int OtherInformation = (int)SystemType.OCR; }
        public enum AISettingCategory { Person = AttributeType.Face }

        public static class CharactorsLimitLength
        {
            public const int Length_32 = 32;
            public const int Length_250 = 250;
        }
    }
}
