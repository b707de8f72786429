#pragma warning disable 1591

namespace DraroDex.Plugins.Logic.Common.Properties {
    public partial class Resources {

        public static string DragAndDropImageHere {
            get {
                return ResourceManager.GetString("DragAndDropImageHere", resourceCulture);
            }
        }
        
        public static string DrawAreaAllName {
            get {
                return ResourceManager.GetString("DrawAreaAllName", resourceCulture);
            }
        }
        
        public static string DrawAreaBlueName {
            get {
                return ResourceManager.GetString("DrawAreaBlueName", resourceCulture);
            }
        }
        
        public static string DrawAreaGreenName {
            get {
                return ResourceManager.GetString("DrawAreaGreenName", resourceCulture);
            }
        }
        
        public static string DrawAreaRedName {
            get {
                return ResourceManager.GetString("DrawAreaRedName", resourceCulture);
            }
        }
        
        public static string DrawAreaWhiteName {
            get {
                return ResourceManager.GetString("DrawAreaWhiteName", resourceCulture);
            }
        }
        
        public static string EditContainerCodeTitle {
            get {
                return ResourceManager.GetString("EditContainerCodeTitle", resourceCulture);
            }
        }

        public static string EditItemTooltip {
            get {
                return ResourceManager.GetString("EditItemTooltip", resourceCulture);
            }
        }
        
        public static string EditLicensePlateTitle {
            get {
                return ResourceManager.GetString("EditLicensePlateTitle", resourceCulture);
            }
        }
        
        public static string EditOCRTitle {
            get {
                return ResourceManager.GetString("EditOCRTitle", resourceCulture);
            }
        }
        
        public static string EnableMatching {
            get {
                return ResourceManager.GetString("EnableMatching", resourceCulture);
            }
        }
        
        public static string EnableWatchlistNotifications {
            get {
                return ResourceManager.GetString("EnableWatchlistNotifications", resourceCulture);
            }
        }
        
        public static string EndDate {
            get {
                return ResourceManager.GetString("EndDate", resourceCulture);
            }
        }
        
        public static string EndPlayback {
            get {
                return ResourceManager.GetString("EndPlayback", resourceCulture);
            }
        }
        
        public static string EndTimeTitle {
            get {
                return ResourceManager.GetString("EndTimeTitle", resourceCulture);
            }
        }
        
        public static string EnterContainerCodeText {
            get {
                return ResourceManager.GetString("EnterContainerCodeText", resourceCulture);
            }
        }
        
        public static string EnterLicensePlateText {
            get {
                return ResourceManager.GetString("EnterLicensePlateText", resourceCulture);
            }
        }
        
        public static string EnterOCRCode {
            get {
                return ResourceManager.GetString("EnterOCRCode", resourceCulture);
            }
        }
        
        public static string EnterSizeCode {
            get {
                return ResourceManager.GetString("EnterSizeCode", resourceCulture);
            }
        }
        
        public static string EnterSizeCodeText {
            get {
                return ResourceManager.GetString("EnterSizeCodeText", resourceCulture);
            }
        }
        
        public static string ERR0001 {
            get {
                return ResourceManager.GetString("ERR0001", resourceCulture);
            }
        }
        
        public static string ERR0002 {
            get {
                return ResourceManager.GetString("ERR0002", resourceCulture);
            }
        }
        
        public static string ERR0003 {
            get {
                return ResourceManager.GetString("ERR0003", resourceCulture);
            }
        }
        
        public static string ERR0004 {
            get {
                return ResourceManager.GetString("ERR0004", resourceCulture);
            }
        }
        
        public static string ERR0005 {
            get {
                return ResourceManager.GetString("ERR0005", resourceCulture);
            }
        }
        
        public static string ErrorSavingFile2 {
            get {
                return ResourceManager.GetString("ErrorSavingFile2", resourceCulture);
            }
        }
        
        public static string ErrorText {
            get {
                return ResourceManager.GetString("ErrorText", resourceCulture);
            }
        }
        
        public static string EventMonitor {
            get {
                return ResourceManager.GetString("EventMonitor", resourceCulture);
            }
        }
        
        public static string EventMonitorTitle {
            get {
                return ResourceManager.GetString("EventMonitorTitle", resourceCulture);
            }
        }
        
        public static string EventName {
            get {
                return ResourceManager.GetString("EventName", resourceCulture);
            }
        }
        
        public static string EventTabText {
            get {
                return ResourceManager.GetString("EventTabText", resourceCulture);
            }
        }
        
        public static string EventType {
            get {
                return ResourceManager.GetString("EventType", resourceCulture);
            }
        }
        
        public static string ExcludeSelectedColor {
            get {
                return ResourceManager.GetString("ExcludeSelectedColor", resourceCulture);
            }
        }
        
        public static string Expand {
            get {
                return ResourceManager.GetString("Expand", resourceCulture);
            }
        }
        
        public static string ExportCameraHeader {
            get {
                return ResourceManager.GetString("ExportCameraHeader", resourceCulture);
            }
        }
        
        public static string ExportClipSetting {
            get {
                return ResourceManager.GetString("ExportClipSetting", resourceCulture);
            }
        }
        
        public static string ExportCSV {
            get {
                return ResourceManager.GetString("ExportCSV", resourceCulture);
            }
        }
        
        public static string ExportDataToCSVSuccessMessage {
            get {
                return ResourceManager.GetString("ExportDataToCSVSuccessMessage", resourceCulture);
            }
        }
        
        public static string ExportDirectory {
            get {
                return ResourceManager.GetString("ExportDirectory", resourceCulture);
            }
        }
        
        public static string ExportedSuccessfully {
            get {
                return ResourceManager.GetString("ExportedSuccessfully", resourceCulture);
            }
        }
        
        public static string ExportEndHeader {
            get {
                return ResourceManager.GetString("ExportEndHeader", resourceCulture);
            }
        }
        
        public static string ExportHTML {
            get {
                return ResourceManager.GetString("ExportHTML", resourceCulture);
            }
        }
        
        public static string ExportInformation {
            get {
                return ResourceManager.GetString("ExportInformation", resourceCulture);
            }
        }
        
        public static string ExportLengthHeader {
            get {
                return ResourceManager.GetString("ExportLengthHeader", resourceCulture);
            }
        }
        
        public static string ExportNotifyName {
            get {
                return ResourceManager.GetString("ExportNotifyName", resourceCulture);
            }
        }
        
        public static string ExportPermissionMessage {
            get {
                return ResourceManager.GetString("ExportPermissionMessage", resourceCulture);
            }
        }
        
        public static string ExportPopupViewCancel {
            get {
                return ResourceManager.GetString("ExportPopupViewCancel", resourceCulture);
            }
        }
        
        public static string ExportPopupViewDownloadComplete {
            get {
                return ResourceManager.GetString("ExportPopupViewDownloadComplete", resourceCulture);
            }
        }
        
        public static string ExportPopupViewDownloadError {
            get {
                return ResourceManager.GetString("ExportPopupViewDownloadError", resourceCulture);
            }
        }
        
        public static string ExportPopupViewDownloading {
            get {
                return ResourceManager.GetString("ExportPopupViewDownloading", resourceCulture);
            }
        }
        
        public static string ExportPopupViewOpen {
            get {
                return ResourceManager.GetString("ExportPopupViewOpen", resourceCulture);
            }
        }
        
        public static string ExportPopupViewShowInFolder {
            get {
                return ResourceManager.GetString("ExportPopupViewShowInFolder", resourceCulture);
            }
        }
        
        public static string ExportRefContent {
            get {
                return ResourceManager.GetString("ExportRefContent", resourceCulture);
            }
        }
        
        public static string ExportResults {
            get {
                return ResourceManager.GetString("ExportResults", resourceCulture);
            }
        }
        
        public static string ExportStartHeader {
            get {
                return ResourceManager.GetString("ExportStartHeader", resourceCulture);
            }
        }
        
        public static string ExportVideoClip {
            get {
                return ResourceManager.GetString("ExportVideoClip", resourceCulture);
            }
        }
        
        public static string ExportVideoExport {
            get {
                return ResourceManager.GetString("ExportVideoExport", resourceCulture);
            }
        }
        
        public static string ExportVideoExportTo {
            get {
                return ResourceManager.GetString("ExportVideoExportTo", resourceCulture);
            }
        }
        
        public static string ExportVideoIncludeAudio {
            get {
                return ResourceManager.GetString("ExportVideoIncludeAudio", resourceCulture);
            }
        }
        
        public static string ExportVideoInvalidTimeSelection {
            get {
                return ResourceManager.GetString("ExportVideoInvalidTimeSelection", resourceCulture);
            }
        }
        
        public static string ExportVideoInvalidTimeSelectionTitle {
            get {
                return ResourceManager.GetString("ExportVideoInvalidTimeSelectionTitle", resourceCulture);
            }
        }
        
        public static string ExtensionPluginName {
            get {
                return ResourceManager.GetString("ExtensionPluginName", resourceCulture);
            }
        }
        
        public static string Face {
            get {
                return ResourceManager.GetString("Face", resourceCulture);
            }
        }
        
        public static string FaceDetectionResults {
            get {
                return ResourceManager.GetString("FaceDetectionResults", resourceCulture);
            }
        }
        
        public static string FaceEventControlTitle {
            get {
                return ResourceManager.GetString("FaceEventControlTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap FaceIcon {
            get {
                object obj = ResourceManager.GetObject("FaceIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string FaceNotMeetRecommendedPixelMessages {
            get {
                return ResourceManager.GetString("FaceNotMeetRecommendedPixelMessages", resourceCulture);
            }
        }
        
        public static string FaceregisteredAddItemMessageInvalid {
            get {
                return ResourceManager.GetString("FaceregisteredAddItemMessageInvalid", resourceCulture);
            }
        }
        
        public static string FaceRegisteredInvalidMessage1 {
            get {
                return ResourceManager.GetString("FaceRegisteredInvalidMessage1", resourceCulture);
            }
        }
        
        public static string FaceRegisteredInvalidMessage2 {
            get {
                return ResourceManager.GetString("FaceRegisteredInvalidMessage2", resourceCulture);
            }
        }
        
        public static string FaceRegistrationTitle {
            get {
                return ResourceManager.GetString("FaceRegistrationTitle", resourceCulture);
            }
        }
        
        public static string FaceSupport {
            get {
                return ResourceManager.GetString("FaceSupport", resourceCulture);
            }
        }
        
        public static string FaceWatchlist {
            get {
                return ResourceManager.GetString("FaceWatchlist", resourceCulture);
            }
        }
        
        public static string FaceWatchlistsTabTitle {
            get {
                return ResourceManager.GetString("FaceWatchlistsTabTitle", resourceCulture);
            }
        }
        
        public static string FacialRecognition {
            get {
                return ResourceManager.GetString("FacialRecognition", resourceCulture);
            }
        }

        public static string FailedToSendCGIMessage {
            get {
                return ResourceManager.GetString("FailedToSendCGIMessage", resourceCulture);
            }
        }
        
        public static string Feature {
            get {
                return ResourceManager.GetString("Feature", resourceCulture);
            }
        }
        
        public static string FeatureAgesTitlte {
            get {
                return ResourceManager.GetString("FeatureAgesTitlte", resourceCulture);
            }
        }
        
        public static string FeatureBottoms {
            get {
                return ResourceManager.GetString("FeatureBottoms", resourceCulture);
            }
        }
        
        public static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        public static string FileExportFailed {
            get {
                return ResourceManager.GetString("FileExportFailed", resourceCulture);
            }
        }
        
        public static string FileExportSuccessful {
            get {
                return ResourceManager.GetString("FileExportSuccessful", resourceCulture);
            }
        }
        
        public static string FileImportFailed {
            get {
                return ResourceManager.GetString("FileImportFailed", resourceCulture);
            }
        }
        
        public static string FileImportSuccessful {
            get {
                return ResourceManager.GetString("FileImportSuccessful", resourceCulture);
            }
        }
        
        public static string FileIsUsedByAnotherProcess {
            get {
                return ResourceManager.GetString("FileIsUsedByAnotherProcess", resourceCulture);
            }
        }
        
        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        public static string FilterLPRTitle {
            get {
                return ResourceManager.GetString("FilterLPRTitle", resourceCulture);
            }
        }
        
        public static string FindByCameraFeatures {
            get {
                return ResourceManager.GetString("FindByCameraFeatures", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string FirstNameInvalidMessage {
            get {
                return ResourceManager.GetString("FirstNameInvalidMessage", resourceCulture);
            }
        }
        
        public static string ForensicTabText {
            get {
                return ResourceManager.GetString("ForensicTabText", resourceCulture);
            }
        }
        
        public static string FreeTextConfirmMessage {
            get {
                return ResourceManager.GetString("FreeTextConfirmMessage", resourceCulture);
            }
        }
        
        public static string FreeTextDetectionEvent {
            get {
                return ResourceManager.GetString("FreeTextDetectionEvent", resourceCulture);
            }
        }
        
        public static string FreeTextExcludeTitle {
            get {
                return ResourceManager.GetString("FreeTextExcludeTitle", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent01 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent01", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent02 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent02", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent10 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent10", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent11 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent11", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent12 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent12", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent20 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent20", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent21 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent21", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineContent22 {
            get {
                return ResourceManager.GetString("FreeTextGuidelineContent22", resourceCulture);
            }
        }
        
        public static string FreeTextGuidelineTitle {
            get {
                return ResourceManager.GetString("FreeTextGuidelineTitle", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap FreeTextIcon_Dark {
            get {
                object obj = ResourceManager.GetObject("FreeTextIcon_Dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FreeTextIcon_Light {
            get {
                object obj = ResourceManager.GetObject("FreeTextIcon_Light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string FreeTextIncludeTitle {
            get {
                return ResourceManager.GetString("FreeTextIncludeTitle", resourceCulture);
            }
        }
        
        public static string FreeTextMatching {
            get {
                return ResourceManager.GetString("FreeTextMatching", resourceCulture);
            }
        }

        public static string FreeTextMatchingInput {
            get {
                return ResourceManager.GetString("FreeTextMatchingInput", resourceCulture);
            }
        }
        
        public static string FreeTextMatchingInvalidMessages {
            get {
                return ResourceManager.GetString("FreeTextMatchingInvalidMessages", resourceCulture);
            }
        }
        
        public static string FreeTextMatchingTooltip {
            get {
                return ResourceManager.GetString("FreeTextMatchingTooltip", resourceCulture);
            }
        }
        
        public static string FreeTextPermissionWarningMessage {
            get {
                return ResourceManager.GetString("FreeTextPermissionWarningMessage", resourceCulture);
            }
        }
        
        public static string FreeTextSearchSettings {
            get {
                return ResourceManager.GetString("FreeTextSearchSettings", resourceCulture);
            }
        }
        
        public static string FreeTextSearchWarningMessage {
            get {
                return ResourceManager.GetString("FreeTextSearchWarningMessage", resourceCulture);
            }
        }
        
        public static string FreeTextThresholdInvalidMessage {
            get {
                return ResourceManager.GetString("FreeTextThresholdInvalidMessage", resourceCulture);
            }
        }
        
        public static string FreeTextWithout {
            get {
                return ResourceManager.GetString("FreeTextWithout", resourceCulture);
            }
        }
        
        public static string FreeTextWithoutInput {
            get {
                return ResourceManager.GetString("FreeTextWithoutInput", resourceCulture);
            }
        }
        
        public static string FreeTextWithoutTooltip {
            get {
                return ResourceManager.GetString("FreeTextWithoutTooltip", resourceCulture);
            }
        }
        
        public static string FunctionTitle {
            get {
                return ResourceManager.GetString("FunctionTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap ge_multiAI_event_search {
            get {
                object obj = ResourceManager.GetObject("ge_multiAI_event_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ge_multiAI_recording_search {
            get {
                object obj = ResourceManager.GetObject("ge_multiAI_recording_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string GELatestSoftwareUrl {
            get {
                return ResourceManager.GetString("GELatestSoftwareUrl", resourceCulture);
            }
        }
        
        public static string Gender {
            get {
                return ResourceManager.GetString("Gender", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap gender_unknown_2 {
            get {
                object obj = ResourceManager.GetObject("gender_unknown_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Genesis {
            get {
                return ResourceManager.GetString("Genesis", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap GlassBreakIcon {
            get {
                object obj = ResourceManager.GetObject("GlassBreakIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Gold {
            get {
                return ResourceManager.GetString("Gold", resourceCulture);
            }
        }
        
        public static string Golden {
            get {
                return ResourceManager.GetString("Golden", resourceCulture);
            }
        }
        
        public static string Gray {
            get {
                return ResourceManager.GetString("Gray", resourceCulture);
            }
        }
        
        public static string Green {
            get {
                return ResourceManager.GetString("Green", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string GroupName {
            get {
                return ResourceManager.GetString("GroupName", resourceCulture);
            }
        }
        
        public static string GroupNameDuplicateMessage {
            get {
                return ResourceManager.GetString("GroupNameDuplicateMessage", resourceCulture);
            }
        }
        
        public static string GroupNameExceedMessage {
            get {
                return ResourceManager.GetString("GroupNameExceedMessage", resourceCulture);
            }
        }
        
        public static string GroupNameInvalidMessage {
            get {
                return ResourceManager.GetString("GroupNameInvalidMessage", resourceCulture);
            }
        }
        
        public static string GroupUnsavedChanges {
            get {
                return ResourceManager.GetString("GroupUnsavedChanges", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap GunShotIcon {
            get {
                object obj = ResourceManager.GetObject("GunShotIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Hair {
            get {
                return ResourceManager.GetString("Hair", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap hair_hat_type_disable {
            get {
                object obj = ResourceManager.GetObject("hair_hat_type_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hair_hat_type_enable {
            get {
                object obj = ResourceManager.GetObject("hair_hat_type_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hair_long_type_disable {
            get {
                object obj = ResourceManager.GetObject("hair_long_type_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hair_long_type_enable {
            get {
                object obj = ResourceManager.GetObject("hair_long_type_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hair_short_type_disable {
            get {
                object obj = ResourceManager.GetObject("hair_short_type_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hair_short_type_enable {
            get {
                object obj = ResourceManager.GetObject("hair_short_type_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string HairsColor {
            get {
                return ResourceManager.GetString("HairsColor", resourceCulture);
            }
        }
        
        public static string HairsStyle {
            get {
                return ResourceManager.GetString("HairsStyle", resourceCulture);
            }
        }
        
        public static string HairType {
            get {
                return ResourceManager.GetString("HairType", resourceCulture);
            }
        }
        
        public static string Hat {
            get {
                return ResourceManager.GetString("Hat", resourceCulture);
            }
        }
        
        public static string HatLower {
            get {
                return ResourceManager.GetString("HatLower", resourceCulture);
            }
        }
        
        public static string HideAIVMDAreaContextMenu {
            get {
                return ResourceManager.GetString("HideAIVMDAreaContextMenu", resourceCulture);
            }
        }
        
        public static string High {
            get {
                return ResourceManager.GetString("High", resourceCulture);
            }
        }
        
        public static string HtmlFileNameLiveEvent {
            get {
                return ResourceManager.GetString("HtmlFileNameLiveEvent", resourceCulture);
            }
        }
        
        public static string HtmlFileNamePastEvent {
            get {
                return ResourceManager.GetString("HtmlFileNamePastEvent", resourceCulture);
            }
        }
        
        public static string HtmlFileNameRecordingSearch {
            get {
                return ResourceManager.GetString("HtmlFileNameRecordingSearch", resourceCulture);
            }
        }
        
        public static string HtmlHeaderDisplayedResult {
            get {
                return ResourceManager.GetString("HtmlHeaderDisplayedResult", resourceCulture);
            }
        }
        
        public static string HtmlHeaderFilterCondition {
            get {
                return ResourceManager.GetString("HtmlHeaderFilterCondition", resourceCulture);
            }
        }
        
        public static string HtmlHeaderLoginUser {
            get {
                return ResourceManager.GetString("HtmlHeaderLoginUser", resourceCulture);
            }
        }
        
        public static string HtmlHeaderOutputDate {
            get {
                return ResourceManager.GetString("HtmlHeaderOutputDate", resourceCulture);
            }
        }
        
        public static string HtmlHeaderTotalResult {
            get {
                return ResourceManager.GetString("HtmlHeaderTotalResult", resourceCulture);
            }
        }
        
        public static string HTTP {
            get {
                return ResourceManager.GetString("HTTP", resourceCulture);
            }
        }
        
        public static string HTTPPort {
            get {
                return ResourceManager.GetString("HTTPPort", resourceCulture);
            }
        }
        
        public static string HTTPS {
            get {
                return ResourceManager.GetString("HTTPS", resourceCulture);
            }
        }
        
        public static string HTTPSPort {
            get {
                return ResourceManager.GetString("HTTPSPort", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap Icon_Close {
            get {
                object obj = ResourceManager.GetObject("Icon_Close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string IDDisplayText {
            get {
                return ResourceManager.GetString("IDDisplayText", resourceCulture);
            }
        }
        
        public static string ImageDetectedWarningMessage {
            get {
                return ResourceManager.GetString("ImageDetectedWarningMessage", resourceCulture);
            }
        }
        
        public static string ImageGuidelines {
            get {
                return ResourceManager.GetString("ImageGuidelines", resourceCulture);
            }
        }
        
        public static string ImageQualityDetectMessage {
            get {
                return ResourceManager.GetString("ImageQualityDetectMessage", resourceCulture);
            }
        }
        
        public static string ImageSavedClipboard {
            get {
                return ResourceManager.GetString("ImageSavedClipboard", resourceCulture);
            }
        }
        
        public static string ImageSize {
            get {
                return ResourceManager.GetString("ImageSize", resourceCulture);
            }
        }
        
        public static string ImageSnapSizeValidate {
            get {
                return ResourceManager.GetString("ImageSnapSizeValidate", resourceCulture);
            }
        }
        
        public static string ImageSupportText {
            get {
                return ResourceManager.GetString("ImageSupportText", resourceCulture);
            }
        }
        
        public static string ImportContainerCSVSuccessMessage {
            get {
                return ResourceManager.GetString("ImportContainerCSVSuccessMessage", resourceCulture);
            }
        }
        
        public static string ImportCSV {
            get {
                return ResourceManager.GetString("ImportCSV", resourceCulture);
            }
        }
        
        public static string ImportCSVErrorMessage {
            get {
                return ResourceManager.GetString("ImportCSVErrorMessage", resourceCulture);
            }
        }
        
        public static string ImportORCCSVSuccessMessage {
            get {
                return ResourceManager.GetString("ImportORCCSVSuccessMessage", resourceCulture);
            }
        }
        
        public static string IncludeDateAndTime {
            get {
                return ResourceManager.GetString("IncludeDateAndTime", resourceCulture);
            }
        }
        
        public static string IncludeSelectedCameras {
            get {
                return ResourceManager.GetString("IncludeSelectedCameras", resourceCulture);
            }
        }
        
        public static string IncludeSimilarColor {
            get {
                return ResourceManager.GetString("IncludeSimilarColor", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        public static string InputExceedMessage {
            get {
                return ResourceManager.GetString("InputExceedMessage", resourceCulture);
            }
        }
        
        public static string InputTextMessage {
            get {
                return ResourceManager.GetString("InputTextMessage", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap IntruderIcon {
            get {
                object obj = ResourceManager.GetObject("IntruderIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string InvalidAgeRangeMessage {
            get {
                return ResourceManager.GetString("InvalidAgeRangeMessage", resourceCulture);
            }
        }
        
        public static string InvalidConfigAIServerMessage {
            get {
                return ResourceManager.GetString("InvalidConfigAIServerMessage", resourceCulture);
            }
        }
        
        public static string InvalidEntry {
            get {
                return ResourceManager.GetString("InvalidEntry", resourceCulture);
            }
        }
        
        public static string InvalidThumbnail {
            get {
                return ResourceManager.GetString("InvalidThumbnail", resourceCulture);
            }
        }
        
        public static string InvalidThumbnailType {
            get {
                return ResourceManager.GetString("InvalidThumbnailType", resourceCulture);
            }
        }
        
        public static string InvalidTimeRange {
            get {
                return ResourceManager.GetString("InvalidTimeRange", resourceCulture);
            }
        }

        public static string InValidWildcardsMessage {
            get {
                return ResourceManager.GetString("InValidWildcardsMessage", resourceCulture);
            }
        }
        
        public static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        
        public static string IPAddressExceedMessage {
            get {
                return ResourceManager.GetString("IPAddressExceedMessage", resourceCulture);
            }
        }
        
        public static string IPAddressExisted {
            get {
                return ResourceManager.GetString("IPAddressExisted", resourceCulture);
            }
        }
        
        public static string garsaVikContextualMenuTitle {
            get {
                return ResourceManager.GetString("garsaVikContextualMenuTitle", resourceCulture);
            }
        }
        
        public static string IsEmpty {
            get {
                return ResourceManager.GetString("IsEmpty", resourceCulture);
            }
        }
        
        public static string IsInvalid {
            get {
                return ResourceManager.GetString("IsInvalid", resourceCulture);
            }
        }
        
        public static string IsNotEmpty {
            get {
                return ResourceManager.GetString("IsNotEmpty", resourceCulture);
            }
        }
        
        public static string KnitHat {
            get {
                return ResourceManager.GetString("KnitHat", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap landscape {
            get {
                object obj = ResourceManager.GetObject("landscape", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap landscapeMapCamera {
            get {
                object obj = ResourceManager.GetObject("landscapeMapCamera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Large {
            get {
                return ResourceManager.GetString("Large", resourceCulture);
            }
        }
        
        public static string LargeIcon {
            get {
                return ResourceManager.GetString("LargeIcon", resourceCulture);
            }
        }
        
        public static string LastestSearchConditionNote {
            get {
                return ResourceManager.GetString("LastestSearchConditionNote", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string LastNameInvalidMessage {
            get {
                return ResourceManager.GetString("LastNameInvalidMessage", resourceCulture);
            }
        }
        
        public static string LatestSearchCondition {
            get {
                return ResourceManager.GetString("LatestSearchCondition", resourceCulture);
            }
        }

        public static string LatestSoftwareTitle {
            get {
                return ResourceManager.GetString("LatestSoftwareTitle", resourceCulture);
            }
        }
        
        public static string LeftDirectionValue {
            get {
                return ResourceManager.GetString("LeftDirectionValue", resourceCulture);
            }
        }
        
        public static string LeftDownDirectionValue {
            get {
                return ResourceManager.GetString("LeftDownDirectionValue", resourceCulture);
            }
        }
        
        public static string LeftUpDirectionValue {
            get {
                return ResourceManager.GetString("LeftUpDirectionValue", resourceCulture);
            }
        }
        
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        public static string Level0 {
            get {
                return ResourceManager.GetString("Level0", resourceCulture);
            }
        }
        
        public static string Level1 {
            get {
                return ResourceManager.GetString("Level1", resourceCulture);
            }
        }
        
        public static string Level2 {
            get {
                return ResourceManager.GetString("Level2", resourceCulture);
            }
        }
        
        public static string Level3 {
            get {
                return ResourceManager.GetString("Level3", resourceCulture);
            }
        }
        
        public static string Level4 {
            get {
                return ResourceManager.GetString("Level4", resourceCulture);
            }
        }
        
        public static string Level5 {
            get {
                return ResourceManager.GetString("Level5", resourceCulture);
            }
        }
        
        public static string LevelTitle {
            get {
                return ResourceManager.GetString("LevelTitle", resourceCulture);
            }
        }
        
        public static string LicensePlate {
            get {
                return ResourceManager.GetString("LicensePlate", resourceCulture);
            }
        }
        
        public static string LicensePlateFilterTip {
            get {
                return ResourceManager.GetString("LicensePlateFilterTip", resourceCulture);
            }
        }
        
        public static string LicensePlateInvalidMessage {
            get {
                return ResourceManager.GetString("LicensePlateInvalidMessage", resourceCulture);
            }
        }
        
        public static string LicensePlateNumberBlankMessage {
            get {
                return ResourceManager.GetString("LicensePlateNumberBlankMessage", resourceCulture);
            }
        }
        
        public static string LicensePlateNumberDuplicateMessage {
            get {
                return ResourceManager.GetString("LicensePlateNumberDuplicateMessage", resourceCulture);
            }
        }
        
        public static string LicensePlateNumberExceedMessage {
            get {
                return ResourceManager.GetString("LicensePlateNumberExceedMessage", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
