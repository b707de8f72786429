namespace DraroDex.Plugins.Logic.Common.Properties {
    public partial class Resources {
        
        public static string OwnerLastNameInvalidMessage {
            get {
                return ResourceManager.GetString("OwnerLastNameInvalidMessage", resourceCulture);
            }
        }
        
        public static string OwnerLastNameInvalidMessage1 {
            get {
                return ResourceManager.GetString("OwnerLastNameInvalidMessage1", resourceCulture);
            }
        }
        
        public static string OwnerName {
            get {
                return ResourceManager.GetString("OwnerName", resourceCulture);
            }
        }
        
        public static string OwnerNameExceedMessage {
            get {
                return ResourceManager.GetString("OwnerNameExceedMessage", resourceCulture);
            }
        }
        
        public static string OwnerNameFilterExceedMessage {
            get {
                return ResourceManager.GetString("OwnerNameFilterExceedMessage", resourceCulture);
            }
        }
        
        public static string OwnerPhotoHeader {
            get {
                return ResourceManager.GetString("OwnerPhotoHeader", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordInvalidMessage {
            get {
                return ResourceManager.GetString("PasswordInvalidMessage", resourceCulture);
            }
        }
        
        public static string Past24Hours {
            get {
                return ResourceManager.GetString("Past24Hours", resourceCulture);
            }
        }
        
        public static string PastEventTabTitle {
            get {
                return ResourceManager.GetString("PastEventTabTitle", resourceCulture);
            }
        }
        
        public static string PastMonth {
            get {
                return ResourceManager.GetString("PastMonth", resourceCulture);
            }
        }
        
        public static string PastNone {
            get {
                return ResourceManager.GetString("PastNone", resourceCulture);
            }
        }
        
        public static string PastWeek {
            get {
                return ResourceManager.GetString("PastWeek", resourceCulture);
            }
        }
        
        public static string People {
            get {
                return ResourceManager.GetString("People", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap people_not_suitable_1 {
            get {
                object obj = ResourceManager.GetObject("people_not_suitable_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap people_not_suitable_2 {
            get {
                object obj = ResourceManager.GetObject("people_not_suitable_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap people_not_suitable_3 {
            get {
                object obj = ResourceManager.GetObject("people_not_suitable_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap people_not_suitable_4 {
            get {
                object obj = ResourceManager.GetObject("people_not_suitable_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap people_not_suitable_5 {
            get {
                object obj = ResourceManager.GetObject("people_not_suitable_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap people_not_suitable_6 {
            get {
                object obj = ResourceManager.GetObject("people_not_suitable_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap people_suitable {
            get {
                object obj = ResourceManager.GetObject("people_suitable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap peopleCount500 {
            get {
                object obj = ResourceManager.GetObject("peopleCount500", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string PeopleEventControlTitle {
            get {
                return ResourceManager.GetString("PeopleEventControlTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap PeopleIcon {
            get {
                object obj = ResourceManager.GetObject("PeopleIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string PeoplePhotoThresholdInvalidMessage {
            get {
                return ResourceManager.GetString("PeoplePhotoThresholdInvalidMessage", resourceCulture);
            }
        }
        
        public static string PeopleThresholdTooltip {
            get {
                return ResourceManager.GetString("PeopleThresholdTooltip", resourceCulture);
            }
        }
        
        public static string PeopleThresholdTooltip60 {
            get {
                return ResourceManager.GetString("PeopleThresholdTooltip60", resourceCulture);
            }
        }
        
        public static string Peoplewatchlist {
            get {
                return ResourceManager.GetString("Peoplewatchlist", resourceCulture);
            }
        }
        
        public static string PeopleWatchlistItemExceedMessage {
            get {
                return ResourceManager.GetString("PeopleWatchlistItemExceedMessage", resourceCulture);
            }
        }
        
        public static string PeopleWatchlistItemMatchingNameBlankMessage {
            get {
                return ResourceManager.GetString("PeopleWatchlistItemMatchingNameBlankMessage", resourceCulture);
            }
        }
        
        public static string PeopleWatchlistNameExceedMessage {
            get {
                return ResourceManager.GetString("PeopleWatchlistNameExceedMessage", resourceCulture);
            }
        }
        
        public static string PeopleWatchlistRemarkExceedMessage {
            get {
                return ResourceManager.GetString("PeopleWatchlistRemarkExceedMessage", resourceCulture);
            }
        }
        
        public static string PeopleWatchlistSetupTitle {
            get {
                return ResourceManager.GetString("PeopleWatchlistSetupTitle", resourceCulture);
            }
        }
        
        public static string PeopleWatchlistsTabTitle {
            get {
                return ResourceManager.GetString("PeopleWatchlistsTabTitle", resourceCulture);
            }
        }
        
        public static string Permission {
            get {
                return ResourceManager.GetString("Permission", resourceCulture);
            }
        }
        
        public static string PhotoHeaderTabControl {
            get {
                return ResourceManager.GetString("PhotoHeaderTabControl", resourceCulture);
            }
        }
        
        public static string Pink {
            get {
                return ResourceManager.GetString("Pink", resourceCulture);
            }
        }
        
        public static string PlateImage {
            get {
                return ResourceManager.GetString("PlateImage", resourceCulture);
            }
        }
        
        public static string PlateLabel {
            get {
                return ResourceManager.GetString("PlateLabel", resourceCulture);
            }
        }
        
        public static string PlaybackPermissionMessage {
            get {
                return ResourceManager.GetString("PlaybackPermissionMessage", resourceCulture);
            }
        }
        
        public static string PlaybackSelectedCamera {
            get {
                return ResourceManager.GetString("PlaybackSelectedCamera", resourceCulture);
            }
        }
        
        public static string PlayModeToolTip {
            get {
                return ResourceManager.GetString("PlayModeToolTip", resourceCulture);
            }
        }
        
        public static string PleaseConfirm {
            get {
                return ResourceManager.GetString("PleaseConfirm", resourceCulture);
            }
        }
        
        public static string PleaseInputSearchText {
            get {
                return ResourceManager.GetString("PleaseInputSearchText", resourceCulture);
            }
        }
        
        public static string PleaseSelectFaceOrPeopleThumbnail {
            get {
                return ResourceManager.GetString("PleaseSelectFaceOrPeopleThumbnail", resourceCulture);
            }
        }
        
        public static string PleaseTryAnotherSearchMessage {
            get {
                return ResourceManager.GetString("PleaseTryAnotherSearchMessage", resourceCulture);
            }
        }
        
        public static string PluginConfigPageName {
            get {
                return ResourceManager.GetString("PluginConfigPageName", resourceCulture);
            }
        }
        
        public static string PluginControlSetupName {
            get {
                return ResourceManager.GetString("PluginControlSetupName", resourceCulture);
            }
        }
        
        public static string PluginControlSetupNameForCGIGE {
            get {
                return ResourceManager.GetString("PluginControlSetupNameForCGIGE", resourceCulture);
            }
        }
        
        public static string PluginDescription {
            get {
                return ResourceManager.GetString("PluginDescription", resourceCulture);
            }
        }
        
        public static string PluginExtensionSetupTitle {
            get {
                return ResourceManager.GetString("PluginExtensionSetupTitle", resourceCulture);
            }
        }
        
        public static string PluginGroup {
            get {
                return ResourceManager.GetString("PluginGroup", resourceCulture);
            }
        }
        
        public static string PluginName {
            get {
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
        
        public static string PluginSetupTitle {
            get {
                return ResourceManager.GetString("PluginSetupTitle", resourceCulture);
            }
        }
        
        public static string PluginStatus {
            get {
                return ResourceManager.GetString("PluginStatus", resourceCulture);
            }
        }
        
        public static string PluginStatusStarted {
            get {
                return ResourceManager.GetString("PluginStatusStarted", resourceCulture);
            }
        }
        
        public static string PluginStatusStarting {
            get {
                return ResourceManager.GetString("PluginStatusStarting", resourceCulture);
            }
        }
        
        public static string PluginUpdateVersionMessage {
            get {
                return ResourceManager.GetString("PluginUpdateVersionMessage", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap PlusIconFaceRegistered {
            get {
                object obj = ResourceManager.GetObject("PlusIconFaceRegistered", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PlusSign_White {
            get {
                object obj = ResourceManager.GetObject("PlusSign_White", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        public static string PortInvalidMessage {
            get {
                return ResourceManager.GetString("PortInvalidMessage", resourceCulture);
            }
        }
        
        public static string PositionBottomTitle {
            get {
                return ResourceManager.GetString("PositionBottomTitle", resourceCulture);
            }
        }
        
        public static string PositionTopTitle {
            get {
                return ResourceManager.GetString("PositionTopTitle", resourceCulture);
            }
        }
        
        public static string Preset {
            get {
                return ResourceManager.GetString("Preset", resourceCulture);
            }
        }
        
        public static string PresetNameExistMessage {
            get {
                return ResourceManager.GetString("PresetNameExistMessage", resourceCulture);
            }
        }
        
        public static string PresetNameInvalidMessage {
            get {
                return ResourceManager.GetString("PresetNameInvalidMessage", resourceCulture);
            }
        }
        
        public static string Purple {
            get {
                return ResourceManager.GetString("Purple", resourceCulture);
            }
        }
        
        public static string ReadTitle {
            get {
                return ResourceManager.GetString("ReadTitle", resourceCulture);
            }
        }
        
        public static string RecentOneDay {
            get {
                return ResourceManager.GetString("RecentOneDay", resourceCulture);
            }
        }
        
        public static string RecentOneMonth {
            get {
                return ResourceManager.GetString("RecentOneMonth", resourceCulture);
            }
        }
        
        public static string RecentOneWeek {
            get {
                return ResourceManager.GetString("RecentOneWeek", resourceCulture);
            }
        }
        
        public static string Recommended {
            get {
                return ResourceManager.GetString("Recommended", resourceCulture);
            }
        }
        
        public static string Red {
            get {
                return ResourceManager.GetString("Red", resourceCulture);
            }
        }
        
        public static string RefinePhotoFilter {
            get {
                return ResourceManager.GetString("RefinePhotoFilter", resourceCulture);
            }
        }
        
        public static string RefineWatchlistFilter {
            get {
                return ResourceManager.GetString("RefineWatchlistFilter", resourceCulture);
            }
        }
        
        public static string RegionOfInterestSearchTargetLable {
            get {
                return ResourceManager.GetString("RegionOfInterestSearchTargetLable", resourceCulture);
            }
        }
        
        public static string RegionOfInterestSearchTargetLableTitle {
            get {
                return ResourceManager.GetString("RegionOfInterestSearchTargetLableTitle", resourceCulture);
            }
        }
        
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        public static string RegisterCodeTitle {
            get {
                return ResourceManager.GetString("RegisterCodeTitle", resourceCulture);
            }
        }
        
        public static string Registered {
            get {
                return ResourceManager.GetString("Registered", resourceCulture);
            }
        }
        
        public static string RegisteredContainerCode {
            get {
                return ResourceManager.GetString("RegisteredContainerCode", resourceCulture);
            }
        }
        
        public static string RegisteredContainerFilter {
            get {
                return ResourceManager.GetString("RegisteredContainerFilter", resourceCulture);
            }
        }
        
        public static string RegisteredImage {
            get {
                return ResourceManager.GetString("RegisteredImage", resourceCulture);
            }
        }
        
        public static string RegisteredImageColumnHeader {
            get {
                return ResourceManager.GetString("RegisteredImageColumnHeader", resourceCulture);
            }
        }
        
        public static string RegisteredLicensePlates {
            get {
                return ResourceManager.GetString("RegisteredLicensePlates", resourceCulture);
            }
        }
        
        public static string RegisteredLPR {
            get {
                return ResourceManager.GetString("RegisteredLPR", resourceCulture);
            }
        }
        
        public static string RegisteredOCRFilter {
            get {
                return ResourceManager.GetString("RegisteredOCRFilter", resourceCulture);
            }
        }
        
        public static string RegisteredOCRWatchlistFooter {
            get {
                return ResourceManager.GetString("RegisteredOCRWatchlistFooter", resourceCulture);
            }
        }
        
        public static string RegisteredOCRWatchlistTitle {
            get {
                return ResourceManager.GetString("RegisteredOCRWatchlistTitle", resourceCulture);
            }
        }
        
        public static string RegisteredPerson {
            get {
                return ResourceManager.GetString("RegisteredPerson", resourceCulture);
            }
        }
        
        public static string RegisteredVehicle {
            get {
                return ResourceManager.GetString("RegisteredVehicle", resourceCulture);
            }
        }
        
        public static string RegisteredWatchListName {
            get {
                return ResourceManager.GetString("RegisteredWatchListName", resourceCulture);
            }
        }
        
        public static string RegisteredWatchlistNameColumnHeader {
            get {
                return ResourceManager.GetString("RegisteredWatchlistNameColumnHeader", resourceCulture);
            }
        }
        
        public static string RegisterOCRTitle {
            get {
                return ResourceManager.GetString("RegisterOCRTitle", resourceCulture);
            }
        }
        
        public static string RegisterPlateTitle {
            get {
                return ResourceManager.GetString("RegisterPlateTitle", resourceCulture);
            }
        }
        
        public static string RegisterToWatchlistTitle {
            get {
                return ResourceManager.GetString("RegisterToWatchlistTitle", resourceCulture);
            }
        }
        
        public static string RegistrationContainerTitle {
            get {
                return ResourceManager.GetString("RegistrationContainerTitle", resourceCulture);
            }
        }
        
        public static string RegistrationPlateTitle {
            get {
                return ResourceManager.GetString("RegistrationPlateTitle", resourceCulture);
            }
        }
        
        public static string RemarkConditionSearchInvalidMsg {
            get {
                return ResourceManager.GetString("RemarkConditionSearchInvalidMsg", resourceCulture);
            }
        }
        
        public static string RemarkExceedMessageOver250Character {
            get {
                return ResourceManager.GetString("RemarkExceedMessageOver250Character", resourceCulture);
            }
        }
        
        public static string RemoveButton {
            get {
                return ResourceManager.GetString("RemoveButton", resourceCulture);
            }
        }
        
        public static string RemoveItemTooltip {
            get {
                return ResourceManager.GetString("RemoveItemTooltip", resourceCulture);
            }
        }
        
        public static string ReopenDraroDexMessage {
            get {
                return ResourceManager.GetString("ReopenDraroDexMessage", resourceCulture);
            }
        }
        
        public static string ReopenDraroDexMessage1 {
            get {
                return ResourceManager.GetString("ReopenDraroDexMessage1", resourceCulture);
            }
        }
        
        public static string ReopenEventMonitorMessage {
            get {
                return ResourceManager.GetString("ReopenEventMonitorMessage", resourceCulture);
            }
        }
        
        public static string ReOpenPlugin {
            get {
                return ResourceManager.GetString("ReOpenPlugin", resourceCulture);
            }
        }
        
        public static string RepeatPlayback {
            get {
                return ResourceManager.GetString("RepeatPlayback", resourceCulture);
            }
        }
        
        public static string ReplaceExistsFileConfirm {
            get {
                return ResourceManager.GetString("ReplaceExistsFileConfirm", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap RepresentiveIconDefault {
            get {
                object obj = ResourceManager.GetObject("RepresentiveIconDefault", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ResponseAPIMessageSuccess {
            get {
                return ResourceManager.GetString("ResponseAPIMessageSuccess", resourceCulture);
            }
        }
        
        public static string ResponseAttributeMessage {
            get {
                return ResourceManager.GetString("ResponseAttributeMessage", resourceCulture);
            }
        }
        
        public static string RestartPlugin {
            get {
                return ResourceManager.GetString("RestartPlugin", resourceCulture);
            }
        }
        
        public static string ResultDisplayMaxMessage {
            get {
                return ResourceManager.GetString("ResultDisplayMaxMessage", resourceCulture);
            }
        }
        
        public static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        public static string ResultText {
            get {
                return ResourceManager.GetString("ResultText", resourceCulture);
            }
        }
        
        public static string RetrievingData {
            get {
                return ResourceManager.GetString("RetrievingData", resourceCulture);
            }
        }
        
        public static string RightDirectionValue {
            get {
                return ResourceManager.GetString("RightDirectionValue", resourceCulture);
            }
        }
        
        public static string RightDownDirectionValue {
            get {
                return ResourceManager.GetString("RightDownDirectionValue", resourceCulture);
            }
        }
        
        public static string RightUpDirectionValue {
            get {
                return ResourceManager.GetString("RightUpDirectionValue", resourceCulture);
            }
        }
        
        public static string ROISelectFullImage {
            get {
                return ResourceManager.GetString("ROISelectFullImage", resourceCulture);
            }
        }
        
        public static string ROISelectionTitle {
            get {
                return ResourceManager.GetString("ROISelectionTitle", resourceCulture);
            }
        }
        
        public static string ROISelectRegion {
            get {
                return ResourceManager.GetString("ROISelectRegion", resourceCulture);
            }
        }
        
        public static string S0016Message {
            get {
                return ResourceManager.GetString("S0016Message", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAsFile {
            get {
                return ResourceManager.GetString("SaveAsFile", resourceCulture);
            }
        }
        
        public static string SaveCGIConfirmMessage {
            get {
                return ResourceManager.GetString("SaveCGIConfirmMessage", resourceCulture);
            }
        }
        
        public static string SavedWatchlists {
            get {
                return ResourceManager.GetString("SavedWatchlists", resourceCulture);
            }
        }
        
        public static string SaveFaceWatchlistFailure {
            get {
                return ResourceManager.GetString("SaveFaceWatchlistFailure", resourceCulture);
            }
        }
        
        public static string SaveFaceWatchlistSuccess {
            get {
                return ResourceManager.GetString("SaveFaceWatchlistSuccess", resourceCulture);
            }
        }
        
        public static string SaveGroupButton {
            get {
                return ResourceManager.GetString("SaveGroupButton", resourceCulture);
            }
        }
        
        public static string SavePeopleWatchlistFailure {
            get {
                return ResourceManager.GetString("SavePeopleWatchlistFailure", resourceCulture);
            }
        }
        
        public static string SavePeopleWatchlistSuccess {
            get {
                return ResourceManager.GetString("SavePeopleWatchlistSuccess", resourceCulture);
            }
        }
        
        public static string SaveSearchTerms {
            get {
                return ResourceManager.GetString("SaveSearchTerms", resourceCulture);
            }
        }
        
        public static string SaveSnapshot {
            get {
                return ResourceManager.GetString("SaveSnapshot", resourceCulture);
            }
        }
        
        public static string SaveSnapshotMessage {
            get {
                return ResourceManager.GetString("SaveSnapshotMessage", resourceCulture);
            }
        }
        
        public static string SaveToClipboard {
            get {
                return ResourceManager.GetString("SaveToClipboard", resourceCulture);
            }
        }
        
        public static string SaveVehicleWatchlistFailure {
            get {
                return ResourceManager.GetString("SaveVehicleWatchlistFailure", resourceCulture);
            }
        }
        
        public static string SaveVehicleWatchlistSuccess {
            get {
                return ResourceManager.GetString("SaveVehicleWatchlistSuccess", resourceCulture);
            }
        }
        
        public static string SaveWatchlist {
            get {
                return ResourceManager.GetString("SaveWatchlist", resourceCulture);
            }
        }
        
        public static string SaveWholeImageFailedMessage {
            get {
                return ResourceManager.GetString("SaveWholeImageFailedMessage", resourceCulture);
            }
        }
        
        public static string SaveWholeImageMessage {
            get {
                return ResourceManager.GetString("SaveWholeImageMessage", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string SearchByAIServer {
            get {
                return ResourceManager.GetString("SearchByAIServer", resourceCulture);
            }
        }
        
        public static string SearchByFaceRelevanceLimit24Hours {
            get {
                return ResourceManager.GetString("SearchByFaceRelevanceLimit24Hours", resourceCulture);
            }
        }
        
        public static string SearchByFaceSimilarityLimit24Hours {
            get {
                return ResourceManager.GetString("SearchByFaceSimilarityLimit24Hours", resourceCulture);
            }
        }
        
        public static string SearchByFaceSimilarityUnavailable {
            get {
                return ResourceManager.GetString("SearchByFaceSimilarityUnavailable", resourceCulture);
            }
        }
        
        public static string SearchCameras {
            get {
                return ResourceManager.GetString("SearchCameras", resourceCulture);
            }
        }
        
        public static string SearchCommandTimeoutMessage {
            get {
                return ResourceManager.GetString("SearchCommandTimeoutMessage", resourceCulture);
            }
        }
        
        public static string SearchForSimilarFace {
            get {
                return ResourceManager.GetString("SearchForSimilarFace", resourceCulture);
            }
        }
        
        public static string SearchFreeTextPermissionWarningMessage {
            get {
                return ResourceManager.GetString("SearchFreeTextPermissionWarningMessage", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap SearchIcon {
            get {
                object obj = ResourceManager.GetObject("SearchIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SearchOnlyWithin {
            get {
                return ResourceManager.GetString("SearchOnlyWithin", resourceCulture);
            }
        }
        
        public static string SearchPhotoTitle {
            get {
                return ResourceManager.GetString("SearchPhotoTitle", resourceCulture);
            }
        }
        
        public static string SearchPlateToolTip {
            get {
                return ResourceManager.GetString("SearchPlateToolTip", resourceCulture);
            }
        }
        
        public static string SearchRelevanceLimit24Hours {
            get {
                return ResourceManager.GetString("SearchRelevanceLimit24Hours", resourceCulture);
            }
        }
        
        public static string SearchResults {
            get {
                return ResourceManager.GetString("SearchResults", resourceCulture);
            }
        }
        
        public static string SearchSessionTimeOut {
            get {
                return ResourceManager.GetString("SearchSessionTimeOut", resourceCulture);
            }
        }
        
        public static string SearchSettingTitle {
            get {
                return ResourceManager.GetString("SearchSettingTitle", resourceCulture);
            }
        }
        
        public static string SearchThumbnailTimeoutMessage {
            get {
                return ResourceManager.GetString("SearchThumbnailTimeoutMessage", resourceCulture);
            }
        }
        
        public static string SearchUseWildCard {
            get {
                return ResourceManager.GetString("SearchUseWildCard", resourceCulture);
            }
        }
        
        public static string SearchWatchlist {
            get {
                return ResourceManager.GetString("SearchWatchlist", resourceCulture);
            }
        }
        
        public static string SecondAfterEvent {
            get {
                return ResourceManager.GetString("SecondAfterEvent", resourceCulture);
            }
        }
        
        public static string SecondBeforeEvent {
            get {
                return ResourceManager.GetString("SecondBeforeEvent", resourceCulture);
            }
        }
        
        public static string SecondsTitle {
            get {
                return ResourceManager.GetString("SecondsTitle", resourceCulture);
            }
        }
        
        public static string SectionRegionOfInterestTitle {
            get {
                return ResourceManager.GetString("SectionRegionOfInterestTitle", resourceCulture);
            }
        }
        
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        public static string SelectArea {
            get {
                return ResourceManager.GetString("SelectArea", resourceCulture);
            }
        }
        
        public static string SelectBrandTitle {
            get {
                return ResourceManager.GetString("SelectBrandTitle", resourceCulture);
            }
        }
        
        public static string SelectCountryTitle {
            get {
                return ResourceManager.GetString("SelectCountryTitle", resourceCulture);
            }
        }
        
        public static string SelectedCameraDisplayText {
            get {
                return ResourceManager.GetString("SelectedCameraDisplayText", resourceCulture);
            }
        }
        
        public static string SelectedPersonSizeWarningMessage {
            get {
                return ResourceManager.GetString("SelectedPersonSizeWarningMessage", resourceCulture);
            }
        }
        
        public static string SelectedVehicleSizeWarningMessage {
            get {
                return ResourceManager.GetString("SelectedVehicleSizeWarningMessage", resourceCulture);
            }
        }
        
        public static string SelectGroupTitle {
            get {
                return ResourceManager.GetString("SelectGroupTitle", resourceCulture);
            }
        }
        
        public static string SelecTimeRange {
            get {
                return ResourceManager.GetString("SelecTimeRange", resourceCulture);
            }
        }
        
        public static string SelectModelTitle {
            get {
                return ResourceManager.GetString("SelectModelTitle", resourceCulture);
            }
        }
        
        public static string SelectOwnerCityText {
            get {
                return ResourceManager.GetString("SelectOwnerCityText", resourceCulture);
            }
        }
        
        public static string SelectOwnerCityTitle {
            get {
                return ResourceManager.GetString("SelectOwnerCityTitle", resourceCulture);
            }
        }
        
        public static string SelectOwnerCompany {
            get {
                return ResourceManager.GetString("SelectOwnerCompany", resourceCulture);
            }
        }
        
        public static string SelectOwnerCompanyTitle {
            get {
                return ResourceManager.GetString("SelectOwnerCompanyTitle", resourceCulture);
            }
        }
        
        public static string SelectOwnerCountryTitle {
            get {
                return ResourceManager.GetString("SelectOwnerCountryTitle", resourceCulture);
            }
        }
        
        public static string SelectPhotoFromList {
            get {
                return ResourceManager.GetString("SelectPhotoFromList", resourceCulture);
            }
        }
        
        public static string SelectSizeCodeTitle {
            get {
                return ResourceManager.GetString("SelectSizeCodeTitle", resourceCulture);
            }
        }
        
        public static string SelectStateTitle {
            get {
                return ResourceManager.GetString("SelectStateTitle", resourceCulture);
            }
        }
        
        public static string Server {
            get {
                return ResourceManager.GetString("Server", resourceCulture);
            }
        }
        
        public static string ServerName {
            get {
                return ResourceManager.GetString("ServerName", resourceCulture);
            }
        }
        
        public static string ServerNameExisted {
            get {
                return ResourceManager.GetString("ServerNameExisted", resourceCulture);
            }
        }
        
        public static string ServerNameInvalid {
            get {
                return ResourceManager.GetString("ServerNameInvalid", resourceCulture);
            }
        }
        
        public static string ServerNameInvalidMessage {
            get {
                return ResourceManager.GetString("ServerNameInvalidMessage", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Servers {
            get {
                object obj = ResourceManager.GetObject("Servers", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ServerSetupNote {
            get {
                return ResourceManager.GetString("ServerSetupNote", resourceCulture);
            }
        }
        
        public static string ServerUpdateVersionMessage {
            get {
                return ResourceManager.GetString("ServerUpdateVersionMessage", resourceCulture);
            }
        }
        
        public static string SessionExceedLimitMessage {
            get {
                return ResourceManager.GetString("SessionExceedLimitMessage", resourceCulture);
            }
        }
        
        public static string SessionExceedLimitMessage2 {
            get {
                return ResourceManager.GetString("SessionExceedLimitMessage2", resourceCulture);
            }
        }
        
        public static string SettingSearchTimeoutTitle {
            get {
                return ResourceManager.GetString("SettingSearchTimeoutTitle", resourceCulture);
            }
        }
        
        public static string SettingTitle {
            get {
                return ResourceManager.GetString("SettingTitle", resourceCulture);
            }
        }
        
        public static string SetupWatchlistsButtonLabel {
            get {
                return ResourceManager.GetString("SetupWatchlistsButtonLabel", resourceCulture);
            }
        }
        
        public static string ShareMobileFailed {
            get {
                return ResourceManager.GetString("ShareMobileFailed", resourceCulture);
            }
        }
        
        public static string ShareMobileSuccess {
            get {
                return ResourceManager.GetString("ShareMobileSuccess", resourceCulture);
            }
        }
        
        public static string Shoes {
            get {
                return ResourceManager.GetString("Shoes", resourceCulture);
            }
        }
        
        public static string ShoesColor {
            get {
                return ResourceManager.GetString("ShoesColor", resourceCulture);
            }
        }
        
        public static string ShortHair {
            get {
                return ResourceManager.GetString("ShortHair", resourceCulture);
            }
        }
        
        public static string ShortLower {
            get {
                return ResourceManager.GetString("ShortLower", resourceCulture);
            }
        }
        
        public static string ShortSleeves {
            get {
                return ResourceManager.GetString("ShortSleeves", resourceCulture);
            }
        }
        
        public static string ShortUpper {
            get {
                return ResourceManager.GetString("ShortUpper", resourceCulture);
            }
        }
        
        public static string ShowAIVMDAreaContextMenu {
            get {
                return ResourceManager.GetString("ShowAIVMDAreaContextMenu", resourceCulture);
            }
        }
        
        public static string ShowEntireImageTitle {
            get {
                return ResourceManager.GetString("ShowEntireImageTitle", resourceCulture);
            }
        }
        
        public static string ShowLatestAlarm {
            get {
                return ResourceManager.GetString("ShowLatestAlarm", resourceCulture);
            }
        }
        
        public static string ShowOnlyContainerCodeTitle {
            get {
                return ResourceManager.GetString("ShowOnlyContainerCodeTitle", resourceCulture);
            }
        }
        
        public static string ShowOnlyOCRCodeTitle {
            get {
                return ResourceManager.GetString("ShowOnlyOCRCodeTitle", resourceCulture);
            }
        }
        
        public static string Similarity {
            get {
                return ResourceManager.GetString("Similarity", resourceCulture);
            }
        }
        
        public static string SimilarityInvalidMessage {
            get {
                return ResourceManager.GetString("SimilarityInvalidMessage", resourceCulture);
            }
        }
        
        public static string SizeCodeTitle {
            get {
                return ResourceManager.GetString("SizeCodeTitle", resourceCulture);
            }
        }
        
        public static string Small {
            get {
                return ResourceManager.GetString("Small", resourceCulture);
            }
        }
        
        public static string SmallIcon {
            get {
                return ResourceManager.GetString("SmallIcon", resourceCulture);
            }
        }
        
        public static string SnapshotImageErrorMessage {
            get {
                return ResourceManager.GetString("SnapshotImageErrorMessage", resourceCulture);
            }
        }
        
        public static string SnapshotPermissionMessage {
            get {
                return ResourceManager.GetString("SnapshotPermissionMessage", resourceCulture);
            }
        }
        
        public static string SnapshotSelectImageArea {
            get {
                return ResourceManager.GetString("SnapshotSelectImageArea", resourceCulture);
            }
        }
    }
}
