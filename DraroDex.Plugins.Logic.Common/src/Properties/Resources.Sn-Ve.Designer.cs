namespace DraroDex.Plugins.Logic.Common.Properties {
    public partial class Resources {
        public static string SnapshotSetting {
            get {
                return ResourceManager.GetString("SnapshotSetting", resourceCulture);
            }
        }
        public static string SoftwareUpdateTitle {
            get {
                return ResourceManager.GetString("SoftwareUpdateTitle", resourceCulture);
            }
        }
        public static string SoftwareUpdateVersionMessage {
            get {
                return ResourceManager.GetString("SoftwareUpdateVersionMessage", resourceCulture);
            }
        }
        public static string SortByTitle {
            get {
                return ResourceManager.GetString("SortByTitle", resourceCulture);
            }
        }
        public static string SoundAudioDetectionTitle {
            get {
                return ResourceManager.GetString("SoundAudioDetectionTitle", resourceCulture);
            }
        }
        public static string SoundEventControlTitle {
            get {
                return ResourceManager.GetString("SoundEventControlTitle", resourceCulture);
            }
        }
        public static string SoundGlassBreakTitle {
            get {
                return ResourceManager.GetString("SoundGlassBreakTitle", resourceCulture);
            }
        }
        public static string SoundGunShotTitle {
            get {
                return ResourceManager.GetString("SoundGunShotTitle", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap SoundIcon {
            get {
                object obj = ResourceManager.GetObject("SoundIcon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string SoundVehicleHornTitle {
            get {
                return ResourceManager.GetString("SoundVehicleHornTitle", resourceCulture);
            }
        }
        public static string SoundYellTitle {
            get {
                return ResourceManager.GetString("SoundYellTitle", resourceCulture);
            }
        }
        public static string SpeedkmhTitle {
            get {
                return ResourceManager.GetString("SpeedkmhTitle", resourceCulture);
            }
        }
        public static string SpeedmphTitle {
            get {
                return ResourceManager.GetString("SpeedmphTitle", resourceCulture);
            }
        }
        public static string SpeedTitle {
            get {
                return ResourceManager.GetString("SpeedTitle", resourceCulture);
            }
        }
        public static string SpinnerLoadingTitle {
            get {
                return ResourceManager.GetString("SpinnerLoadingTitle", resourceCulture);
            }
        }
        public static string StartDate {
            get {
                return ResourceManager.GetString("StartDate", resourceCulture);
            }
        }
        public static string StartPlayback {
            get {
                return ResourceManager.GetString("StartPlayback", resourceCulture);
            }
        }
        public static string StartTimeLessThanEndTimeMessage {
            get {
                return ResourceManager.GetString("StartTimeLessThanEndTimeMessage", resourceCulture);
            }
        }
        public static string StartTimeTitle {
            get {
                return ResourceManager.GetString("StartTimeTitle", resourceCulture);
            }
        }
        public static string StateLabel {
            get {
                return ResourceManager.GetString("StateLabel", resourceCulture);
            }
        }
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        public static string STR_People_SUITABLE_EX_MES_NOT_1 {
            get {
                return ResourceManager.GetString("STR_People_SUITABLE_EX_MES_NOT_1", resourceCulture);
            }
        }
        public static string STR_People_SUITABLE_EX_MES_NOT_2 {
            get {
                return ResourceManager.GetString("STR_People_SUITABLE_EX_MES_NOT_2", resourceCulture);
            }
        }
        public static string STR_People_SUITABLE_EX_MES_NOT_3 {
            get {
                return ResourceManager.GetString("STR_People_SUITABLE_EX_MES_NOT_3", resourceCulture);
            }
        }
        public static string STR_People_SUITABLE_EX_MES_NOT_4 {
            get {
                return ResourceManager.GetString("STR_People_SUITABLE_EX_MES_NOT_4", resourceCulture);
            }
        }
        public static string STR_People_SUITABLE_EX_MES_NOT_5 {
            get {
                return ResourceManager.GetString("STR_People_SUITABLE_EX_MES_NOT_5", resourceCulture);
            }
        }
        public static string STR_People_SUITABLE_EX_MES_NOT_6 {
            get {
                return ResourceManager.GetString("STR_People_SUITABLE_EX_MES_NOT_6", resourceCulture);
            }
        }
        public static string STR_PEOPLE_SUITABLE_EX_MES_SUITABLE1 {
            get {
                return ResourceManager.GetString("STR_PEOPLE_SUITABLE_EX_MES_SUITABLE1", resourceCulture);
            }
        }
        public static string STR_PEOPLE_SUITABLE_EX_MES_SUITABLE2 {
            get {
                return ResourceManager.GetString("STR_PEOPLE_SUITABLE_EX_MES_SUITABLE2", resourceCulture);
            }
        }
        public static string STR_PEOPLE_SUITABLE_EX_MES_SUITABLE3 {
            get {
                return ResourceManager.GetString("STR_PEOPLE_SUITABLE_EX_MES_SUITABLE3", resourceCulture);
            }
        }
        public static string STR_PEOPLE_SUITABLE_EX_MES_SUITABLE4 {
            get {
                return ResourceManager.GetString("STR_PEOPLE_SUITABLE_EX_MES_SUITABLE4", resourceCulture);
            }
        }
        public static string STR_PEOPLE_SUITABLE_EX_MES_SUITABLE5 {
            get {
                return ResourceManager.GetString("STR_PEOPLE_SUITABLE_EX_MES_SUITABLE5", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_1 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_1", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_11 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_11", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_2 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_2", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_21 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_21", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_3 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_3", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_31 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_31", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_4 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_4", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_41 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_41", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_5 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_5", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_51 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_51", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_6 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_6", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_61 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_61", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_7 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_7", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_71 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_71", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_8 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_8", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_NOT_81 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_NOT_81", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE1 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE1", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE11 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE11", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE2 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE2", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE21 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE21", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE3 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE3", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE31 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE31", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE4 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE4", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE41 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE41", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE5 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE5", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_MES_SUITABLE51 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_MES_SUITABLE51", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_REGIMG_TITLE1 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_REGIMG_TITLE1", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_REGIMG_TITLE11 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_REGIMG_TITLE11", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_REGIMG_TITLE2 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_REGIMG_TITLE2", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_REGIMG_TITLE21 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_REGIMG_TITLE21", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_TITLE1 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_TITLE1", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_TITLE11 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_TITLE11", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_TITLE2 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_TITLE2", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_TITLE21 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_TITLE21", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_WIN_OK_BUTON {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_WIN_OK_BUTON", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_WIN_OK_BUTON1 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_WIN_OK_BUTON1", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_WINTITLE {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_WINTITLE", resourceCulture);
            }
        }
        public static string STR_SUITABLE_EX_WINTITLE1 {
            get {
                return ResourceManager.GetString("STR_SUITABLE_EX_WINTITLE1", resourceCulture);
            }
        }
        public static string SunGlasses {
            get {
                return ResourceManager.GetString("SunGlasses", resourceCulture);
            }
        }
        public static string SupportedAttribute {
            get {
                return ResourceManager.GetString("SupportedAttribute", resourceCulture);
            }
        }
        public static string SupportedFreeText {
            get {
                return ResourceManager.GetString("SupportedFreeText", resourceCulture);
            }
        }
        public static string SupportedPhoto {
            get {
                return ResourceManager.GetString("SupportedPhoto", resourceCulture);
            }
        }
        public static string SuspiciousContainerWatchlistName {
            get {
                return ResourceManager.GetString("SuspiciousContainerWatchlistName", resourceCulture);
            }
        }
        public static string SuspiciousLPRWatchlistName {
            get {
                return ResourceManager.GetString("SuspiciousLPRWatchlistName", resourceCulture);
            }
        }
        public static string SuspiciousOCRWatchlistName {
            get {
                return ResourceManager.GetString("SuspiciousOCRWatchlistName", resourceCulture);
            }
        }
        public static string SuspiciousPeopleWatchlistName {
            get {
                return ResourceManager.GetString("SuspiciousPeopleWatchlistName", resourceCulture);
            }
        }
        public static string SuspiciousVehicleWatchlistName {
            get {
                return ResourceManager.GetString("SuspiciousVehicleWatchlistName", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_Completed {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_Completed", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_CopyFrom {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_CopyFrom", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_Copying {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_Copying", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_CopyTo {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_CopyTo", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_Error {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_Error", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_ErrorMessageNotSelecteFace {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_ErrorMessageNotSelecteFace", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_ErrorMessageSameServer {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_ErrorMessageSameServer", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_ErrorNotCopied {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_ErrorNotCopied", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_ErrorOverX {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_ErrorOverX", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_GetResult {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_GetResult", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_RepresentativeFace {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_RepresentativeFace", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_TitleForm {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_TitleForm", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_TitleTo {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_TitleTo", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_TotalError {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_TotalError", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_TotalNotCopied {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_TotalNotCopied", resourceCulture);
            }
        }
        public static string SyncFacewatchlist_TotalSucceeded {
            get {
                return ResourceManager.GetString("SyncFacewatchlist_TotalSucceeded", resourceCulture);
            }
        }
        public static string SystemNoConfig {
            get {
                return ResourceManager.GetString("SystemNoConfig", resourceCulture);
            }
        }
        public static string SystemTypePeopleCount {
            get {
                return ResourceManager.GetString("SystemTypePeopleCount", resourceCulture);
            }
        }
        public static string SystemTypeSound {
            get {
                return ResourceManager.GetString("SystemTypeSound", resourceCulture);
            }
        }
        public static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        public static string TextDisplayChageStatusToDismissed {
            get {
                return ResourceManager.GetString("TextDisplayChageStatusToDismissed", resourceCulture);
            }
        }
        public static string TextDisplayChageStatusToNew {
            get {
                return ResourceManager.GetString("TextDisplayChageStatusToNew", resourceCulture);
            }
        }
        public static string TextDisplayChageStatusToViewed {
            get {
                return ResourceManager.GetString("TextDisplayChageStatusToViewed", resourceCulture);
            }
        }
        public static string TextGuidelines {
            get {
                return ResourceManager.GetString("TextGuidelines", resourceCulture);
            }
        }
        public static string TheseCameraAreNotFoundToolTipMessage {
            get {
                return ResourceManager.GetString("TheseCameraAreNotFoundToolTipMessage", resourceCulture);
            }
        }
        public static string Threshold {
            get {
                return ResourceManager.GetString("Threshold", resourceCulture);
            }
        }
        public static string ThresholdInvalidMessages {
            get {
                return ResourceManager.GetString("ThresholdInvalidMessages", resourceCulture);
            }
        }
        public static string ThresholdTitle {
            get {
                return ResourceManager.GetString("ThresholdTitle", resourceCulture);
            }
        }
        public static string ThresholdTooltip {
            get {
                return ResourceManager.GetString("ThresholdTooltip", resourceCulture);
            }
        }
        public static string ThresholdTooltip60 {
            get {
                return ResourceManager.GetString("ThresholdTooltip60", resourceCulture);
            }
        }
        public static string ThumbnailContainedNoFaceDetectedArea {
            get {
                return ResourceManager.GetString("ThumbnailContainedNoFaceDetectedArea", resourceCulture);
            }
        }
        public static string ThumbnailDisplayOptions {
            get {
                return ResourceManager.GetString("ThumbnailDisplayOptions", resourceCulture);
            }
        }
        public static string ThumbnailDisplaySettingTitle {
            get {
                return ResourceManager.GetString("ThumbnailDisplaySettingTitle", resourceCulture);
            }
        }
        public static string ThumbnailImageNotFound {
            get {
                return ResourceManager.GetString("ThumbnailImageNotFound", resourceCulture);
            }
        }
        public static string ThumbnailPositionOptions {
            get {
                return ResourceManager.GetString("ThumbnailPositionOptions", resourceCulture);
            }
        }
        public static string TimeRange {
            get {
                return ResourceManager.GetString("TimeRange", resourceCulture);
            }
        }
        public static string TimeRangeSetting {
            get {
                return ResourceManager.GetString("TimeRangeSetting", resourceCulture);
            }
        }
        public static string TimeRangeTitle {
            get {
                return ResourceManager.GetString("TimeRangeTitle", resourceCulture);
            }
        }
        public static string TimeSlotDisplayText {
            get {
                return ResourceManager.GetString("TimeSlotDisplayText", resourceCulture);
            }
        }
        public static string TimeSlotSameTimeMessage {
            get {
                return ResourceManager.GetString("TimeSlotSameTimeMessage", resourceCulture);
            }
        }
        public static string TimeSlotTitle {
            get {
                return ResourceManager.GetString("TimeSlotTitle", resourceCulture);
            }
        }
        public static string TimeTitle {
            get {
                return ResourceManager.GetString("TimeTitle", resourceCulture);
            }
        }
        public static string TitleComment {
            get {
                return ResourceManager.GetString("TitleComment", resourceCulture);
            }
        }
        public static string TitleMessageBoxUI {
            get {
                return ResourceManager.GetString("TitleMessageBoxUI", resourceCulture);
            }
        }
        public static string TitleMessageBoxUI2 {
            get {
                return ResourceManager.GetString("TitleMessageBoxUI2", resourceCulture);
            }
        }
        public static string TitleSendTo {
            get {
                return ResourceManager.GetString("TitleSendTo", resourceCulture);
            }
        }
        public static string TitleShareMobileWindow {
            get {
                return ResourceManager.GetString("TitleShareMobileWindow", resourceCulture);
            }
        }
        public static string TitleText {
            get {
                return ResourceManager.GetString("TitleText", resourceCulture);
            }
        }
        public static string ToAgeTitle {
            get {
                return ResourceManager.GetString("ToAgeTitle", resourceCulture);
            }
        }
        public static string TokenCountExceededMessage {
            get {
                return ResourceManager.GetString("TokenCountExceededMessage", resourceCulture);
            }
        }
        public static string ToolTipSimilarColor {
            get {
                return ResourceManager.GetString("ToolTipSimilarColor", resourceCulture);
            }
        }
        public static string Top {
            get {
                return ResourceManager.GetString("Top", resourceCulture);
            }
        }
        public static string TopColor {
            get {
                return ResourceManager.GetString("TopColor", resourceCulture);
            }
        }
        public static string TopMiddle {
            get {
                return ResourceManager.GetString("TopMiddle", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap tops_long_type_disable {
            get {
                object obj = ResourceManager.GetObject("tops_long_type_disable", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static global::System.Drawing.Bitmap tops_long_type_enable {
            get {
                object obj = ResourceManager.GetObject("tops_long_type_enable", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static global::System.Drawing.Bitmap tops_short_type_disable {
            get {
                object obj = ResourceManager.GetObject("tops_short_type_disable", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static global::System.Drawing.Bitmap tops_short_type_enable {
            get {
                object obj = ResourceManager.GetObject("tops_short_type_enable", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string TopType {
            get {
                return ResourceManager.GetString("TopType", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap Tree_Server {
            get {
                object obj = ResourceManager.GetObject("Tree_Server", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string TriggerTitle {
            get {
                return ResourceManager.GetString("TriggerTitle", resourceCulture);
            }
        }
        public static string TrySearchAgainMessage {
            get {
                return ResourceManager.GetString("TrySearchAgainMessage", resourceCulture);
            }
        }
        public static string TwoWheelsVehicleName {
            get {
                return ResourceManager.GetString("TwoWheelsVehicleName", resourceCulture);
            }
        }
        public static string txtLatestSoftwareUrl {
            get {
                return ResourceManager.GetString("txtLatestSoftwareUrl", resourceCulture);
            }
        }
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        public static string UnableToConnectToAIServer {
            get {
                return ResourceManager.GetString("UnableToConnectToAIServer", resourceCulture);
            }
        }
        public static string UnavailableSearchDisplayText {
            get {
                return ResourceManager.GetString("UnavailableSearchDisplayText", resourceCulture);
            }
        }
        public static string UnexpectedlyError {
            get {
                return ResourceManager.GetString("UnexpectedlyError", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap Unused {
            get {
                object obj = ResourceManager.GetObject("Unused", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string UpdateButton {
            get {
                return ResourceManager.GetString("UpdateButton", resourceCulture);
            }
        }
        public static string UpdateItemsFailureMessage {
            get {
                return ResourceManager.GetString("UpdateItemsFailureMessage", resourceCulture);
            }
        }
        public static string UpdateItemsSuccessMessage {
            get {
                return ResourceManager.GetString("UpdateItemsSuccessMessage", resourceCulture);
            }
        }
        public static string UpdateSoftwareButtonText {
            get {
                return ResourceManager.GetString("UpdateSoftwareButtonText", resourceCulture);
            }
        }
        public static string UpdateSoftwareTitle {
            get {
                return ResourceManager.GetString("UpdateSoftwareTitle", resourceCulture);
            }
        }
        public static string UpdateVCRestributableMessage {
            get {
                return ResourceManager.GetString("UpdateVCRestributableMessage", resourceCulture);
            }
        }
        public static string UpDirectionValue {
            get {
                return ResourceManager.GetString("UpDirectionValue", resourceCulture);
            }
        }
        public static string UploadFromFile {
            get {
                return ResourceManager.GetString("UploadFromFile", resourceCulture);
            }
        }
        public static string UploadPhoto {
            get {
                return ResourceManager.GetString("UploadPhoto", resourceCulture);
            }
        }
        public static string UpperClothColor {
            get {
                return ResourceManager.GetString("UpperClothColor", resourceCulture);
            }
        }
        public static string UpperClothType {
            get {
                return ResourceManager.GetString("UpperClothType", resourceCulture);
            }
        }
        public static string UpperLeftCorner {
            get {
                return ResourceManager.GetString("UpperLeftCorner", resourceCulture);
            }
        }
        public static string UpperRightCorner {
            get {
                return ResourceManager.GetString("UpperRightCorner", resourceCulture);
            }
        }
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        public static string UserLevelSetup {
            get {
                return ResourceManager.GetString("UserLevelSetup", resourceCulture);
            }
        }
        public static string UserManagement {
            get {
                return ResourceManager.GetString("UserManagement", resourceCulture);
            }
        }
        public static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
        public static string UserNameInvalidMessage {
            get {
                return ResourceManager.GetString("UserNameInvalidMessage", resourceCulture);
            }
        }
        public static string UserSetup {
            get {
                return ResourceManager.GetString("UserSetup", resourceCulture);
            }
        }
        public static string ValidateExceedLengthMessage {
            get {
                return ResourceManager.GetString("ValidateExceedLengthMessage", resourceCulture);
            }
        }
        public static string ValidateExceedLengthMessage1 {
            get {
                return ResourceManager.GetString("ValidateExceedLengthMessage1", resourceCulture);
            }
        }
        public static string ValidationGroupNameMessage {
            get {
                return ResourceManager.GetString("ValidationGroupNameMessage", resourceCulture);
            }
        }
        public static string ValidCameraSupportFreeText {
            get {
                return ResourceManager.GetString("ValidCameraSupportFreeText", resourceCulture);
            }
        }
        public static string ValidityPeriod {
            get {
                return ResourceManager.GetString("ValidityPeriod", resourceCulture);
            }
        }
        public static string ValidNameEmty {
            get {
                return ResourceManager.GetString("ValidNameEmty", resourceCulture);
            }
        }
        public static string ValidURLEmty {
            get {
                return ResourceManager.GetString("ValidURLEmty", resourceCulture);
            }
        }
        public static string VanVehicleName {
            get {
                return ResourceManager.GetString("VanVehicleName", resourceCulture);
            }
        }
        public static string VCA {
            get {
                return ResourceManager.GetString("VCA", resourceCulture);
            }
        }
        public static string VCAAnalyticRuleTitle {
            get {
                return ResourceManager.GetString("VCAAnalyticRuleTitle", resourceCulture);
            }
        }
        public static string VCAEvent {
            get {
                return ResourceManager.GetString("VCAEvent", resourceCulture);
            }
        }
        public static string VCAEventControlTitle {
            get {
                return ResourceManager.GetString("VCAEventControlTitle", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap VCAIcon {
            get {
                object obj = ResourceManager.GetObject("VCAIcon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string Vehicle {
            get {
                return ResourceManager.GetString("Vehicle", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap Vehicle_RegisterWatchlist_Trans {
            get {
                object obj = ResourceManager.GetObject("Vehicle_RegisterWatchlist_Trans", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string VehicleBrandModelLabel {
            get {
                return ResourceManager.GetString("VehicleBrandModelLabel", resourceCulture);
            }
        }
        public static string VehicleBusName {
            get {
                return ResourceManager.GetString("VehicleBusName", resourceCulture);
            }
        }
        public static string VehicleCarName {
            get {
                return ResourceManager.GetString("VehicleCarName", resourceCulture);
            }
        }
        public static string VehicleColor {
            get {
                return ResourceManager.GetString("VehicleColor", resourceCulture);
            }
        }
        public static string VehicleColorTitle {
            get {
                return ResourceManager.GetString("VehicleColorTitle", resourceCulture);
            }
        }
        public static string VehicleEventControlTitle {
            get {
                return ResourceManager.GetString("VehicleEventControlTitle", resourceCulture);
            }
        }
        public static global::System.Drawing.Bitmap VehicleHornIcon {
            get {
                object obj = ResourceManager.GetObject("VehicleHornIcon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static global::System.Drawing.Bitmap VehicleIcon {
            get {
                object obj = ResourceManager.GetObject("VehicleIcon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static global::System.Drawing.Bitmap VehicleIconTransparent {
            get {
                object obj = ResourceManager.GetObject("VehicleIconTransparent", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        public static string VehicleNoteText {
            get {
                return ResourceManager.GetString("VehicleNoteText", resourceCulture);
            }
        }
        public static string VehiclePickUpTruckName {
            get {
                return ResourceManager.GetString("VehiclePickUpTruckName", resourceCulture);
            }
        }
        public static string VehicleSedanName {
            get {
                return ResourceManager.GetString("VehicleSedanName", resourceCulture);
            }
        }
        public static string VehicleSpeedUnitTitle {
            get {
                return ResourceManager.GetString("VehicleSpeedUnitTitle", resourceCulture);
            }
        }
        public static string VehicleSUVName {
            get {
                return ResourceManager.GetString("VehicleSUVName", resourceCulture);
            }
        }
    }
}
