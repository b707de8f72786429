namespace DraroDex.Plugins.Logic.Common.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string ContainerCodeName {
            get {
                return ResourceManager.GetString("ContainerCodeName", resourceCulture);
            }
        }
        
        public static string ContainerCodeNumberExceedMessage {
            get {
                return ResourceManager.GetString("ContainerCodeNumberExceedMessage", resourceCulture);
            }
        }
        
        public static string ContainerCodeRecognitionTitle {
            get {
                return ResourceManager.GetString("ContainerCodeRecognitionTitle", resourceCulture);
            }
        }
        
        public static string ContainerCodeSelectedTitle {
            get {
                return ResourceManager.GetString("ContainerCodeSelectedTitle", resourceCulture);
            }
        }
        
        public static string ContainerCodeTitle {
            get {
                return ResourceManager.GetString("ContainerCodeTitle", resourceCulture);
            }
        }
        
        public static string ContainerCodeUnsavedChanges {
            get {
                return ResourceManager.GetString("ContainerCodeUnsavedChanges", resourceCulture);
            }
        }
        
        public static string ContainerDetection {
            get {
                return ResourceManager.GetString("ContainerDetection", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap ContainerIcon {
            get {
                object obj = ResourceManager.GetObject("ContainerIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ContainerOwnerCityTitle {
            get {
                return ResourceManager.GetString("ContainerOwnerCityTitle", resourceCulture);
            }
        }
        
        public static string ContainerOwnerCompanyTitle {
            get {
                return ResourceManager.GetString("ContainerOwnerCompanyTitle", resourceCulture);
            }
        }
        
        public static string ContainerOwnerCountryTitle {
            get {
                return ResourceManager.GetString("ContainerOwnerCountryTitle", resourceCulture);
            }
        }
        
        public static string ContainerRegisteredAdvancedDetection {
            get {
                return ResourceManager.GetString("ContainerRegisteredAdvancedDetection", resourceCulture);
            }
        }
        
        public static string ContainerRegisteredDetection {
            get {
                return ResourceManager.GetString("ContainerRegisteredDetection", resourceCulture);
            }
        }
        
        public static string ContainerSizeCodeCanNotBeEmpty {
            get {
                return ResourceManager.GetString("ContainerSizeCodeCanNotBeEmpty", resourceCulture);
            }
        }
        
        public static string ContainerSizeCodeExceedMessage {
            get {
                return ResourceManager.GetString("ContainerSizeCodeExceedMessage", resourceCulture);
            }
        }
        
        public static string ContainerSizeCodeFilterTip {
            get {
                return ResourceManager.GetString("ContainerSizeCodeFilterTip", resourceCulture);
            }
        }
        
        public static string ContainerTitle {
            get {
                return ResourceManager.GetString("ContainerTitle", resourceCulture);
            }
        }
        
        public static string ContainerUnRegisteredDetection {
            get {
                return ResourceManager.GetString("ContainerUnRegisteredDetection", resourceCulture);
            }
        }
        
        public static string ContainerWatchlist {
            get {
                return ResourceManager.GetString("ContainerWatchlist", resourceCulture);
            }
        }
        
        public static string ContainerWatchlistSetupTitle {
            get {
                return ResourceManager.GetString("ContainerWatchlistSetupTitle", resourceCulture);
            }
        }
        
        public static string ContainerWatchlistTitle {
            get {
                return ResourceManager.GetString("ContainerWatchlistTitle", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CotnainerWatchlistSizeCodeExceedMessage {
            get {
                return ResourceManager.GetString("CotnainerWatchlistSizeCodeExceedMessage", resourceCulture);
            }
        }
        
        public static string CountryState {
            get {
                return ResourceManager.GetString("CountryState", resourceCulture);
            }
        }
        
        public static string CreateNewWatchlistButton {
            get {
                return ResourceManager.GetString("CreateNewWatchlistButton", resourceCulture);
            }
        }
        
        public static string CroppedImageColumnHeader {
            get {
                return ResourceManager.GetString("CroppedImageColumnHeader", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap CrossLineIcon {
            get {
                object obj = ResourceManager.GetObject("CrossLineIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string CSVFileNameLiveEvent {
            get {
                return ResourceManager.GetString("CSVFileNameLiveEvent", resourceCulture);
            }
        }
        
        public static string CSVFileNamePastEvent {
            get {
                return ResourceManager.GetString("CSVFileNamePastEvent", resourceCulture);
            }
        }
        
        public static string CSVHeaderAlarmDateTime {
            get {
                return ResourceManager.GetString("CSVHeaderAlarmDateTime", resourceCulture);
            }
        }
        
        public static string CSVHeaderCameraName {
            get {
                return ResourceManager.GetString("CSVHeaderCameraName", resourceCulture);
            }
        }
        
        public static string CSVHeaderDetails {
            get {
                return ResourceManager.GetString("CSVHeaderDetails", resourceCulture);
            }
        }
        
        public static string CSVHeaderEvent {
            get {
                return ResourceManager.GetString("CSVHeaderEvent", resourceCulture);
            }
        }
        
        public static string CSVImportCityNotice {
            get {
                return ResourceManager.GetString("CSVImportCityNotice", resourceCulture);
            }
        }
        
        public static string CSVImportCompanyNotice {
            get {
                return ResourceManager.GetString("CSVImportCompanyNotice", resourceCulture);
            }
        }
        
        public static string CSVImportCountryNotice {
            get {
                return ResourceManager.GetString("CSVImportCountryNotice", resourceCulture);
            }
        }
        
        public static string CSVImportFileWithEmptyLineMessage {
            get {
                return ResourceManager.GetString("CSVImportFileWithEmptyLineMessage", resourceCulture);
            }
        }
        
        public static string CSVImportNotice {
            get {
                return ResourceManager.GetString("CSVImportNotice", resourceCulture);
            }
        }
        
        public static string CSVProcessingResult {
            get {
                return ResourceManager.GetString("CSVProcessingResult", resourceCulture);
            }
        }
        
        public static string CurrentDateTime {
            get {
                return ResourceManager.GetString("CurrentDateTime", resourceCulture);
            }
        }
        
        public static string Custom {
            get {
                return ResourceManager.GetString("Custom", resourceCulture);
            }
        }
        
        public static string CustomAlarmOtherInfoTitle {
            get {
                return ResourceManager.GetString("CustomAlarmOtherInfoTitle", resourceCulture);
            }
        }
        
        public static string CustomEventControlTitle {
            get {
                return ResourceManager.GetString("CustomEventControlTitle", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap CustomIcon {
            get {
                object obj = ResourceManager.GetObject("CustomIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string DataColumEmty {
            get {
                return ResourceManager.GetString("DataColumEmty", resourceCulture);
            }
        }
        
        public static string DataColumnExceeds {
            get {
                return ResourceManager.GetString("DataColumnExceeds", resourceCulture);
            }
        }
        
        public static string DataImportInvalid {
            get {
                return ResourceManager.GetString("DataImportInvalid", resourceCulture);
            }
        }
        
        public static string DataInputFileInvalid {
            get {
                return ResourceManager.GetString("DataInputFileInvalid", resourceCulture);
            }
        }
        
        public static string DateLabel {
            get {
                return ResourceManager.GetString("DateLabel", resourceCulture);
            }
        }
        
        public static string DateTime {
            get {
                return ResourceManager.GetString("DateTime", resourceCulture);
            }
        }
        
        public static string DateTimeHeader {
            get {
                return ResourceManager.GetString("DateTimeHeader", resourceCulture);
            }
        }
        
        public static string DateTimeTitle {
            get {
                return ResourceManager.GetString("DateTimeTitle", resourceCulture);
            }
        }
        
        public static string DayNight {
            get {
                return ResourceManager.GetString("DayNight", resourceCulture);
            }
        }
        
        public static string DefaultButton {
            get {
                return ResourceManager.GetString("DefaultButton", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteCGIItemConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteCGIItemConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteContainerCodeConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteContainerCodeConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteFaceImage {
            get {
                return ResourceManager.GetString("DeleteFaceImage", resourceCulture);
            }
        }
        
        public static string DeleteGroupConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteGroupConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteIntermediaryG64x {
            get {
                return ResourceManager.GetString("DeleteIntermediaryG64x", resourceCulture);
            }
        }
        
        public static string DeleteItemsFailureMessage {
            get {
                return ResourceManager.GetString("DeleteItemsFailureMessage", resourceCulture);
            }
        }
        
        public static string DeleteItemsSuccessMessage {
            get {
                return ResourceManager.GetString("DeleteItemsSuccessMessage", resourceCulture);
            }
        }
        
        public static string DeleteLicensePlateConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteLicensePlateConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteOCRCodeConfirmMessage {
            get {
                return ResourceManager.GetString("DeleteOCRCodeConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeletePresetItemConfirmMessage {
            get {
                return ResourceManager.GetString("DeletePresetItemConfirmMessage", resourceCulture);
            }
        }
        
        public static string DeleteRegistration {
            get {
                return ResourceManager.GetString("DeleteRegistration", resourceCulture);
            }
        }
        
        public static string DeleteSelections {
            get {
                return ResourceManager.GetString("DeleteSelections", resourceCulture);
            }
        }
        
        public static string DescendingDateText {
            get {
                return ResourceManager.GetString("DescendingDateText", resourceCulture);
            }
        }
        
        public static string DeselectAll {
            get {
                return ResourceManager.GetString("DeselectAll", resourceCulture);
            }
        }
        
        public static string Detail {
            get {
                return ResourceManager.GetString("Detail", resourceCulture);
            }
        }
        
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        public static string DetailsColumnHeader {
            get {
                return ResourceManager.GetString("DetailsColumnHeader", resourceCulture);
            }
        }
        
        public static string DetectByContainerDetails {
            get {
                return ResourceManager.GetString("DetectByContainerDetails", resourceCulture);
            }
        }
        
        public static string DetectByVehicleAppearanceOnly {
            get {
                return ResourceManager.GetString("DetectByVehicleAppearanceOnly", resourceCulture);
            }
        }
        
        public static string DetectContainerDetailsTitle {
            get {
                return ResourceManager.GetString("DetectContainerDetailsTitle", resourceCulture);
            }
        }
        
        public static string Detected {
            get {
                return ResourceManager.GetString("Detected", resourceCulture);
            }
        }
        
        public static string DetectedImageColumnHeader {
            get {
                return ResourceManager.GetString("DetectedImageColumnHeader", resourceCulture);
            }
        }
        
        public static string DetectedInfo {
            get {
                return ResourceManager.GetString("DetectedInfo", resourceCulture);
            }
        }
        
        public static string DetectedScore {
            get {
                return ResourceManager.GetString("DetectedScore", resourceCulture);
            }
        }
        
        public static string DetectedType {
            get {
                return ResourceManager.GetString("DetectedType", resourceCulture);
            }
        }
        
        public static string DetectFace {
            get {
                return ResourceManager.GetString("DetectFace", resourceCulture);
            }
        }
        
        public static string DetectionConditionTitle {
            get {
                return ResourceManager.GetString("DetectionConditionTitle", resourceCulture);
            }
        }
        
        public static string DetectObjectButton {
            get {
                return ResourceManager.GetString("DetectObjectButton", resourceCulture);
            }
        }
        
        public static string DetectObjectSelectItemTitle {
            get {
                return ResourceManager.GetString("DetectObjectSelectItemTitle", resourceCulture);
            }
        }
        
        public static string DetectObjectTitle {
            get {
                return ResourceManager.GetString("DetectObjectTitle", resourceCulture);
            }
        }
        
        public static string DetectSize {
            get {
                return ResourceManager.GetString("DetectSize", resourceCulture);
            }
        }
        
        public static string DetectUpperBody {
            get {
                return ResourceManager.GetString("DetectUpperBody", resourceCulture);
            }
        }
        
        public static string DetectVehicleAppearanceTitle {
            get {
                return ResourceManager.GetString("DetectVehicleAppearanceTitle", resourceCulture);
            }
        }
        
        public static string DetectWholeBody {
            get {
                return ResourceManager.GetString("DetectWholeBody", resourceCulture);
            }
        }
        
        public static string DetectWithoutGroupTitle {
            get {
                return ResourceManager.GetString("DetectWithoutGroupTitle", resourceCulture);
            }
        }
        
        public static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap DirectionIcon {
            get {
                object obj = ResourceManager.GetObject("DirectionIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string DisableMatching {
            get {
                return ResourceManager.GetString("DisableMatching", resourceCulture);
            }
        }
        
        public static string Disclaimers {
            get {
                return ResourceManager.GetString("Disclaimers", resourceCulture);
            }
        }
        
        public static string Dismissed {
            get {
                return ResourceManager.GetString("Dismissed", resourceCulture);
            }
        }
        
        public static string DisplayImageForLPRTitle {
            get {
                return ResourceManager.GetString("DisplayImageForLPRTitle", resourceCulture);
            }
        }
        
        public static string DisplayItemList {
            get {
                return ResourceManager.GetString("DisplayItemList", resourceCulture);
            }
        }
        
        public static string DisplayItemTimeline {
            get {
                return ResourceManager.GetString("DisplayItemTimeline", resourceCulture);
            }
        }
        
        public static string DisplayPeopleSearchAttribute {
            get {
                return ResourceManager.GetString("DisplayPeopleSearchAttribute", resourceCulture);
            }
        }
        
        public static string DisplayPeopleSearchAttributeV2 {
            get {
                return ResourceManager.GetString("DisplayPeopleSearchAttributeV2", resourceCulture);
            }
        }
        
        public static string DisplayPeopleSearchExactlyPhoto {
            get {
                return ResourceManager.GetString("DisplayPeopleSearchExactlyPhoto", resourceCulture);
            }
        }
        
        public static string DisplayPeopleSearchPhoto {
            get {
                return ResourceManager.GetString("DisplayPeopleSearchPhoto", resourceCulture);
            }
        }
        
        public static string DisplaySearchSimilarFace {
            get {
                return ResourceManager.GetString("DisplaySearchSimilarFace", resourceCulture);
            }
        }
        
        public static string DisplayTextActions {
            get {
                return ResourceManager.GetString("DisplayTextActions", resourceCulture);
            }
        }
        
        public static string DisplayTextAdultAge {
            get {
                return ResourceManager.GetString("DisplayTextAdultAge", resourceCulture);
            }
        }
        
        public static string DisplayTextAge {
            get {
                return ResourceManager.GetString("DisplayTextAge", resourceCulture);
            }
        }
        
        public static string DisplayTextAgeRange {
            get {
                return ResourceManager.GetString("DisplayTextAgeRange", resourceCulture);
            }
        }
        
        public static string DisplayTextBeard {
            get {
                return ResourceManager.GetString("DisplayTextBeard", resourceCulture);
            }
        }
        
        public static string DisplayTextBlackColorName {
            get {
                return ResourceManager.GetString("DisplayTextBlackColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextBlueColorName {
            get {
                return ResourceManager.GetString("DisplayTextBlueColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextBottomsColor {
            get {
                return ResourceManager.GetString("DisplayTextBottomsColor", resourceCulture);
            }
        }
        
        public static string DisplayTextBottomsType {
            get {
                return ResourceManager.GetString("DisplayTextBottomsType", resourceCulture);
            }
        }
        
        public static string DisplayTextBrownColorName {
            get {
                return ResourceManager.GetString("DisplayTextBrownColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextChildAge {
            get {
                return ResourceManager.GetString("DisplayTextChildAge", resourceCulture);
            }
        }
        
        public static string DisplayTextFaceOff {
            get {
                return ResourceManager.GetString("DisplayTextFaceOff", resourceCulture);
            }
        }
        
        public static string DisplayTextFaceOn {
            get {
                return ResourceManager.GetString("DisplayTextFaceOn", resourceCulture);
            }
        }
        
        public static string DisplayTextFaceRegistration {
            get {
                return ResourceManager.GetString("DisplayTextFaceRegistration", resourceCulture);
            }
        }
        
        public static string DisplayTextFilter {
            get {
                return ResourceManager.GetString("DisplayTextFilter", resourceCulture);
            }
        }
        
        public static string DisplayTextFreeTextSearch {
            get {
                return ResourceManager.GetString("DisplayTextFreeTextSearch", resourceCulture);
            }
        }
        
        public static string DisplayTextGender {
            get {
                return ResourceManager.GetString("DisplayTextGender", resourceCulture);
            }
        }
        
        public static string DisplayTextGenderUnknow {
            get {
                return ResourceManager.GetString("DisplayTextGenderUnknow", resourceCulture);
            }
        }
        
        public static string DisplayTextGoldColorName {
            get {
                return ResourceManager.GetString("DisplayTextGoldColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextGrayColorName {
            get {
                return ResourceManager.GetString("DisplayTextGrayColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextGreenColorName {
            get {
                return ResourceManager.GetString("DisplayTextGreenColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextHairsColor {
            get {
                return ResourceManager.GetString("DisplayTextHairsColor", resourceCulture);
            }
        }
        
        public static string DisplayTextHairsStyle {
            get {
                return ResourceManager.GetString("DisplayTextHairsStyle", resourceCulture);
            }
        }
        
        public static string DisplayTextIPAddress {
            get {
                return ResourceManager.GetString("DisplayTextIPAddress", resourceCulture);
            }
        }
        
        public static string DisplayTextIsEmpty {
            get {
                return ResourceManager.GetString("DisplayTextIsEmpty", resourceCulture);
            }
        }
        
        public static string DisplayTextIsInvalid {
            get {
                return ResourceManager.GetString("DisplayTextIsInvalid", resourceCulture);
            }
        }
        
        public static string DisplayTextLabelSearch1 {
            get {
                return ResourceManager.GetString("DisplayTextLabelSearch1", resourceCulture);
            }
        }
        
        public static string DisplayTextLabelSearch2 {
            get {
                return ResourceManager.GetString("DisplayTextLabelSearch2", resourceCulture);
            }
        }
        
        public static string DisplayTextLongHair {
            get {
                return ResourceManager.GetString("DisplayTextLongHair", resourceCulture);
            }
        }
        
        public static string DisplayTextLongShirt {
            get {
                return ResourceManager.GetString("DisplayTextLongShirt", resourceCulture);
            }
        }
        
        public static string DisplayTextNewRegistration {
            get {
                return ResourceManager.GetString("DisplayTextNewRegistration", resourceCulture);
            }
        }
        
        public static string DisplayTextNewRegistrationLabel {
            get {
                return ResourceManager.GetString("DisplayTextNewRegistrationLabel", resourceCulture);
            }
        }
        
        public static string DisplayTextNoBeard {
            get {
                return ResourceManager.GetString("DisplayTextNoBeard", resourceCulture);
            }
        }
        
        public static string DisplayTextNoGlasses {
            get {
                return ResourceManager.GetString("DisplayTextNoGlasses", resourceCulture);
            }
        }
        
        public static string DisplayTextNoHair {
            get {
                return ResourceManager.GetString("DisplayTextNoHair", resourceCulture);
            }
        }
        
        public static string DisplayTextNoHat {
            get {
                return ResourceManager.GetString("DisplayTextNoHat", resourceCulture);
            }
        }
        
        public static string DisplayTextNoteDetectedFace {
            get {
                return ResourceManager.GetString("DisplayTextNoteDetectedFace", resourceCulture);
            }
        }
        
        public static string DisplayTextNoteSelectDetectedFace {
            get {
                return ResourceManager.GetString("DisplayTextNoteSelectDetectedFace", resourceCulture);
            }
        }
        
        public static string DisplayTextOccupancyDetection {
            get {
                return ResourceManager.GetString("DisplayTextOccupancyDetection", resourceCulture);
            }
        }
        
        public static string DisplayTextOrangeColorName {
            get {
                return ResourceManager.GetString("DisplayTextOrangeColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextPeopleRegistration {
            get {
                return ResourceManager.GetString("DisplayTextPeopleRegistration", resourceCulture);
            }
        }
        
        public static string DisplayTextPeopleSearchType {
            get {
                return ResourceManager.GetString("DisplayTextPeopleSearchType", resourceCulture);
            }
        }
        
        public static string DisplayTextPinkColorName {
            get {
                return ResourceManager.GetString("DisplayTextPinkColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextPlayback {
            get {
                return ResourceManager.GetString("DisplayTextPlayback", resourceCulture);
            }
        }
        
        public static string DisplayTextPlaybackMode {
            get {
                return ResourceManager.GetString("DisplayTextPlaybackMode", resourceCulture);
            }
        }
        
        public static string DisplayTextPurpleColorName {
            get {
                return ResourceManager.GetString("DisplayTextPurpleColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextRecognizableFaceOnly {
            get {
                return ResourceManager.GetString("DisplayTextRecognizableFaceOnly", resourceCulture);
            }
        }
        
        public static string DisplayTextRecommendedSize {
            get {
                return ResourceManager.GetString("DisplayTextRecommendedSize", resourceCulture);
            }
        }
        
        public static string DisplayTextRecordingSearchName {
            get {
                return ResourceManager.GetString("DisplayTextRecordingSearchName", resourceCulture);
            }
        }
        
        public static string DisplayTextRedColorName {
            get {
                return ResourceManager.GetString("DisplayTextRedColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextRefineFilter {
            get {
                return ResourceManager.GetString("DisplayTextRefineFilter", resourceCulture);
            }
        }
        
        public static string DisplayTextRelevanceSort {
            get {
                return ResourceManager.GetString("DisplayTextRelevanceSort", resourceCulture);
            }
        }
        
        public static string DisplayTextRemarks {
            get {
                return ResourceManager.GetString("DisplayTextRemarks", resourceCulture);
            }
        }
        
        public static string DisplayTextRepresentativeTitle {
            get {
                return ResourceManager.GetString("DisplayTextRepresentativeTitle", resourceCulture);
            }
        }
        
        public static string DisplayTextResearchContainer {
            get {
                return ResourceManager.GetString("DisplayTextResearchContainer", resourceCulture);
            }
        }
        
        public static string DisplayTextResearchLPR {
            get {
                return ResourceManager.GetString("DisplayTextResearchLPR", resourceCulture);
            }
        }
        
        public static string DisplayTextResearchOCR {
            get {
                return ResourceManager.GetString("DisplayTextResearchOCR", resourceCulture);
            }
        }
        
        public static string DisplayTextResearchPeopleOption1 {
            get {
                return ResourceManager.GetString("DisplayTextResearchPeopleOption1", resourceCulture);
            }
        }
        
        public static string DisplayTextResearchPeopleOption2 {
            get {
                return ResourceManager.GetString("DisplayTextResearchPeopleOption2", resourceCulture);
            }
        }
        
        public static string DisplayTextResearchSimilar {
            get {
                return ResourceManager.GetString("DisplayTextResearchSimilar", resourceCulture);
            }
        }
        
        public static string DisplayTextSavedFilters {
            get {
                return ResourceManager.GetString("DisplayTextSavedFilters", resourceCulture);
            }
        }
        
        public static string DisplayTextSaveFailure {
            get {
                return ResourceManager.GetString("DisplayTextSaveFailure", resourceCulture);
            }
        }
        
        public static string DisplayTextSaveFilters {
            get {
                return ResourceManager.GetString("DisplayTextSaveFilters", resourceCulture);
            }
        }
        
        public static string DisplayTextSaveSuccess {
            get {
                return ResourceManager.GetString("DisplayTextSaveSuccess", resourceCulture);
            }
        }
        
        public static string DisplayTextSaveTheImage {
            get {
                return ResourceManager.GetString("DisplayTextSaveTheImage", resourceCulture);
            }
        }
        
        public static string DisplayTextSaveTheWholeImage {
            get {
                return ResourceManager.GetString("DisplayTextSaveTheWholeImage", resourceCulture);
            }
        }
        
        public static string DisplayTextSaveThisFilterSet {
            get {
                return ResourceManager.GetString("DisplayTextSaveThisFilterSet", resourceCulture);
            }
        }
        
        public static string DisplayTextSearchButton {
            get {
                return ResourceManager.GetString("DisplayTextSearchButton", resourceCulture);
            }
        }
        
        public static string DisplayTextSelectTargetFace {
            get {
                return ResourceManager.GetString("DisplayTextSelectTargetFace", resourceCulture);
            }
        }
        
        public static string DisplayTextSendButton {
            get {
                return ResourceManager.GetString("DisplayTextSendButton", resourceCulture);
            }
        }
        
        public static string DisplayTextSeniorAge {
            get {
                return ResourceManager.GetString("DisplayTextSeniorAge", resourceCulture);
            }
        }
        
        public static string DisplayTextSetAsReprsentativeFaceImage {
            get {
                return ResourceManager.GetString("DisplayTextSetAsReprsentativeFaceImage", resourceCulture);
            }
        }
        
        public static string DisplayTextShareMobileServer {
            get {
                return ResourceManager.GetString("DisplayTextShareMobileServer", resourceCulture);
            }
        }
        
        public static string DisplayTextShortHair {
            get {
                return ResourceManager.GetString("DisplayTextShortHair", resourceCulture);
            }
        }
        
        public static string DisplayTextShortShirt {
            get {
                return ResourceManager.GetString("DisplayTextShortShirt", resourceCulture);
            }
        }
        
        public static string DisplayTextSimilarity {
            get {
                return ResourceManager.GetString("DisplayTextSimilarity", resourceCulture);
            }
        }
        
        public static string DisplayTextSkinDark {
            get {
                return ResourceManager.GetString("DisplayTextSkinDark", resourceCulture);
            }
        }
        
        public static string DisplayTextSkinLight {
            get {
                return ResourceManager.GetString("DisplayTextSkinLight", resourceCulture);
            }
        }
        
        public static string DisplayTextSkinMiddle {
            get {
                return ResourceManager.GetString("DisplayTextSkinMiddle", resourceCulture);
            }
        }
        
        public static string DisplayTextSuccessfullySaveFilters {
            get {
                return ResourceManager.GetString("DisplayTextSuccessfullySaveFilters", resourceCulture);
            }
        }
        
        public static string DisplayTextSuitableExampleButton {
            get {
                return ResourceManager.GetString("DisplayTextSuitableExampleButton", resourceCulture);
            }
        }
        
        public static string DisplayTextSungGlasses {
            get {
                return ResourceManager.GetString("DisplayTextSungGlasses", resourceCulture);
            }
        }
        
        public static string DisplayTextTopsColor {
            get {
                return ResourceManager.GetString("DisplayTextTopsColor", resourceCulture);
            }
        }
        
        public static string DisplayTextTopsType {
            get {
                return ResourceManager.GetString("DisplayTextTopsType", resourceCulture);
            }
        }
        
        public static string DisplayTextValidEntry {
            get {
                return ResourceManager.GetString("DisplayTextValidEntry", resourceCulture);
            }
        }
        
        public static string DisplayTextVehicleRegistration {
            get {
                return ResourceManager.GetString("DisplayTextVehicleRegistration", resourceCulture);
            }
        }
        
        public static string DisplayTextWatchlistFaceAlarmEvent {
            get {
                return ResourceManager.GetString("DisplayTextWatchlistFaceAlarmEvent", resourceCulture);
            }
        }
        
        public static string DisplayTextWhiteColorName {
            get {
                return ResourceManager.GetString("DisplayTextWhiteColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextWithBlackWhiteImageOnly {
            get {
                return ResourceManager.GetString("DisplayTextWithBlackWhiteImageOnly", resourceCulture);
            }
        }
        
        public static string DisplayTextWithBlackWhiteImageOnly2 {
            get {
                return ResourceManager.GetString("DisplayTextWithBlackWhiteImageOnly2", resourceCulture);
            }
        }
        
        public static string DisplayTextWithColorImageOnly {
            get {
                return ResourceManager.GetString("DisplayTextWithColorImageOnly", resourceCulture);
            }
        }
        
        public static string DisplayTextYellowColorName {
            get {
                return ResourceManager.GetString("DisplayTextYellowColorName", resourceCulture);
            }
        }
        
        public static string DisplayTextYes {
            get {
                return ResourceManager.GetString("DisplayTextYes", resourceCulture);
            }
        }
        
        public static string DisplayTextYoungAdultAge {
            get {
                return ResourceManager.GetString("DisplayTextYoungAdultAge", resourceCulture);
            }
        }
        
        public static string DisplayTitle {
            get {
                return ResourceManager.GetString("DisplayTitle", resourceCulture);
            }
        }
        
        public static string DisplayTopPrefix {
            get {
                return ResourceManager.GetString("DisplayTopPrefix", resourceCulture);
            }
        }
        
        public static string DoesNotExistMsg {
            get {
                return ResourceManager.GetString("DoesNotExistMsg", resourceCulture);
            }
        }
        
        public static string DoNotHavePermisionUseLPRWatchlist {
            get {
                return ResourceManager.GetString("DoNotHavePermisionUseLPRWatchlist", resourceCulture);
            }
        }
        
        public static string DoNotHavePermisionUsePeopleWatchlist {
            get {
                return ResourceManager.GetString("DoNotHavePermisionUsePeopleWatchlist", resourceCulture);
            }
        }
        
        public static string DoNotHavePermisionUseVehicleWatchlist {
            get {
                return ResourceManager.GetString("DoNotHavePermisionUseVehicleWatchlist", resourceCulture);
            }
        }
        
        public static string DoNotHavePermissionUseContainerWatchlist {
            get {
                return ResourceManager.GetString("DoNotHavePermissionUseContainerWatchlist", resourceCulture);
            }
        }
        
        public static string DoNotHavePermissionUseFaceWatchlist {
            get {
                return ResourceManager.GetString("DoNotHavePermissionUseFaceWatchlist", resourceCulture);
            }
        }
        
        public static string DoNotHavePermissionUseOCRWatchlist {
            get {
                return ResourceManager.GetString("DoNotHavePermissionUseOCRWatchlist", resourceCulture);
            }
        }
        
        public static string DoNotShowThisAgain {
            get {
                return ResourceManager.GetString("DoNotShowThisAgain", resourceCulture);
            }
        }
        
        public static string DoorOrDevice {
            get {
                return ResourceManager.GetString("DoorOrDevice", resourceCulture);
            }
        }
        
        public static string DownDirectionValue {
            get {
                return ResourceManager.GetString("DownDirectionValue", resourceCulture);
            }
        }
        
        public static string DownloadVideoTitle {
            get {
                return ResourceManager.GetString("DownloadVideoTitle", resourceCulture);
            }
        }
        
        public static string DoYouWantToContinueUsingMultiAIPlugin {
            get {
                return ResourceManager.GetString("DoYouWantToContinueUsingMultiAIPlugin", resourceCulture);
            }
        }
    }
}
