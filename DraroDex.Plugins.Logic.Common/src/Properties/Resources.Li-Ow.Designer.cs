namespace DraroDex.Plugins.Logic.Common.Properties {
    using System;
    
    
    /// <summary>
    ///   Lớp Resource được tạo tự động với StronglyTypedResourceBuilder
    ///   thông qua một công cụ như ResGen hoặc Visual Studio.
    ///   Để thêm hoặc loại bỏ một thành viên, chỉnh sửa tệp .ResX hoặc quy trình bắt buộc phải truyền lại tệp .ResX
    ///   vào ResGen và tạo lại lớp bắt buộc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateRecognitionTip {
            get {
                return ResourceManager.GetString("LicensePlateRecognitionTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateRecognitionTitle {
            get {
                return ResourceManager.GetString("LicensePlateRecognitionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateRegistrationTitle {
            get {
                return ResourceManager.GetString("LicensePlateRegistrationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateResultTipDisplayTitle {
            get {
                return ResourceManager.GetString("LicensePlateResultTipDisplayTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateSelectedTitle {
            get {
                return ResourceManager.GetString("LicensePlateSelectedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateTitle {
            get {
                return ResourceManager.GetString("LicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateTitle1 {
            get {
                return ResourceManager.GetString("LicensePlateTitle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LicensePlateUnsavedChanges {
            get {
                return ResourceManager.GetString("LicensePlateUnsavedChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LimitAlarmSelectMessage {
            get {
                return ResourceManager.GetString("LimitAlarmSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LimitImageSave {
            get {
                return ResourceManager.GetString("LimitImageSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LimitVideoExport {
            get {
                return ResourceManager.GetString("LimitVideoExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Live {
            get {
                return ResourceManager.GetString("Live", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LiveEventTabTitle {
            get {
                return ResourceManager.GetString("LiveEventTabTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LivePermissionMessage {
            get {
                return ResourceManager.GetString("LivePermissionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LoadMore {
            get {
                return ResourceManager.GetString("LoadMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LogFileDirectory {
            get {
                return ResourceManager.GetString("LogFileDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap LoiteringIcon {
            get {
                object obj = ResourceManager.GetObject("LoiteringIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LongHair {
            get {
                return ResourceManager.GetString("LongHair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LongLower {
            get {
                return ResourceManager.GetString("LongLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LongSleeves {
            get {
                return ResourceManager.GetString("LongSleeves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LongUpper {
            get {
                return ResourceManager.GetString("LongUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Low {
            get {
                return ResourceManager.GetString("Low", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LowerClothColor {
            get {
                return ResourceManager.GetString("LowerClothColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LowerClothType {
            get {
                return ResourceManager.GetString("LowerClothType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LowerLeftCorner {
            get {
                return ResourceManager.GetString("LowerLeftCorner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LowerRightCorner {
            get {
                return ResourceManager.GetString("LowerRightCorner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPR {
            get {
                return ResourceManager.GetString("LPR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRAwayOut {
            get {
                return ResourceManager.GetString("LPRAwayOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRCountryTitle {
            get {
                return ResourceManager.GetString("LPRCountryTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRDirectionTitle {
            get {
                return ResourceManager.GetString("LPRDirectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPREvent {
            get {
                return ResourceManager.GetString("LPREvent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRFilter {
            get {
                return ResourceManager.GetString("LPRFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRGroupName {
            get {
                return ResourceManager.GetString("LPRGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap LPRIcon {
            get {
                object obj = ResourceManager.GetObject("LPRIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRLicensePlateDetection {
            get {
                return ResourceManager.GetString("LPRLicensePlateDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRRegisteredAdvancedVehicleDetection {
            get {
                return ResourceManager.GetString("LPRRegisteredAdvancedVehicleDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRRegisteredLicensePlateDetection {
            get {
                return ResourceManager.GetString("LPRRegisteredLicensePlateDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRStateTitle {
            get {
                return ResourceManager.GetString("LPRStateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRStopped {
            get {
                return ResourceManager.GetString("LPRStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRTitle {
            get {
                return ResourceManager.GetString("LPRTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRTitle1 {
            get {
                return ResourceManager.GetString("LPRTitle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRTowardsIn {
            get {
                return ResourceManager.GetString("LPRTowardsIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRUnregisteredLicensePlateDetection {
            get {
                return ResourceManager.GetString("LPRUnregisteredLicensePlateDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRVehicleBrandTitle {
            get {
                return ResourceManager.GetString("LPRVehicleBrandTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRVehicleColorTitle {
            get {
                return ResourceManager.GetString("LPRVehicleColorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRVehicleModelTitle {
            get {
                return ResourceManager.GetString("LPRVehicleModelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRVehicleSpeedTitle {
            get {
                return ResourceManager.GetString("LPRVehicleSpeedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRWatchlist {
            get {
                return ResourceManager.GetString("LPRWatchlist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string LPRWatchlistSetupTitle {
            get {
                return ResourceManager.GetString("LPRWatchlistSetupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string ManageContainerCodeTitle {
            get {
                return ResourceManager.GetString("ManageContainerCodeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string ManageGroupTitle {
            get {
                return ResourceManager.GetString("ManageGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string ManageLCRLicensePlateTitle {
            get {
                return ResourceManager.GetString("ManageLCRLicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string ManageLicensePlateTitle {
            get {
                return ResourceManager.GetString("ManageLicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string ManageTextDisplay {
            get {
                return ResourceManager.GetString("ManageTextDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Manufacturer {
            get {
                return ResourceManager.GetString("Manufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Map {
            get {
                return ResourceManager.GetString("Map", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap map_pointer {
            get {
                object obj = ResourceManager.GetObject("map_pointer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MapIsNotContainAnyCameraMessage {
            get {
                return ResourceManager.GetString("MapIsNotContainAnyCameraMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaplocationCamerasTitle {
            get {
                return ResourceManager.GetString("MaplocationCamerasTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Mask {
            get {
                return ResourceManager.GetString("Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap mask_disable {
            get {
                object obj = ResourceManager.GetObject("mask_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap mask_enable {
            get {
                object obj = ResourceManager.GetObject("mask_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Matching {
            get {
                return ResourceManager.GetString("Matching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MatchingStatus {
            get {
                return ResourceManager.GetString("MatchingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaxAreaSelectedWarning {
            get {
                return ResourceManager.GetString("MaxAreaSelectedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaxCameraSelectedWarning {
            get {
                return ResourceManager.GetString("MaxCameraSelectedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaximumSearchListTitle {
            get {
                return ResourceManager.GetString("MaximumSearchListTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaximumSearchResult {
            get {
                return ResourceManager.GetString("MaximumSearchResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaxLengthContainerCodeError {
            get {
                return ResourceManager.GetString("MaxLengthContainerCodeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaxLengthErrorMessageOCRImport {
            get {
                return ResourceManager.GetString("MaxLengthErrorMessageOCRImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaxLengthPresetNameMessage {
            get {
                return ResourceManager.GetString("MaxLengthPresetNameMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MaxVehicleSpeed {
            get {
                return ResourceManager.GetString("MaxVehicleSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MenuPluginSetup {
            get {
                return ResourceManager.GetString("MenuPluginSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MenuPreference {
            get {
                return ResourceManager.GetString("MenuPreference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MiddleLeft {
            get {
                return ResourceManager.GetString("MiddleLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MiddleRight {
            get {
                return ResourceManager.GetString("MiddleRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MiniVan {
            get {
                return ResourceManager.GetString("MiniVan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MinVehicleSpeed {
            get {
                return ResourceManager.GetString("MinVehicleSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Mobile {
            get {
                return ResourceManager.GetString("Mobile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MobileServerConnection {
            get {
                return ResourceManager.GetString("MobileServerConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MobileServerTitle {
            get {
                return ResourceManager.GetString("MobileServerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Model {
            get {
                return ResourceManager.GetString("Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Monochrome {
            get {
                return ResourceManager.GetString("Monochrome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MotorcycleVehicleName {
            get {
                return ResourceManager.GetString("MotorcycleVehicleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MovingDirection {
            get {
                return ResourceManager.GetString("MovingDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MovingDirectionText {
            get {
                return ResourceManager.GetString("MovingDirectionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap multiAI_event_monitor {
            get {
                object obj = ResourceManager.GetObject("multiAI_event_monitor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap multiAI_recording_search {
            get {
                object obj = ResourceManager.GetObject("multiAI_recording_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MultiAIEventMonitor {
            get {
                return ResourceManager.GetString("MultiAIEventMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MultiAIPlaybackViewTitle {
            get {
                return ResourceManager.GetString("MultiAIPlaybackViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MultiAIRecordingSearch {
            get {
                return ResourceManager.GetString("MultiAIRecordingSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MultiAIServerTitle {
            get {
                return ResourceManager.GetString("MultiAIServerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string MultiAIServerTitle1 {
            get {
                return ResourceManager.GetString("MultiAIServerTitle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NameConditonSearchInvalidMessage {
            get {
                return ResourceManager.GetString("NameConditonSearchInvalidMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NewContainerCodeTitle {
            get {
                return ResourceManager.GetString("NewContainerCodeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NewLicensePlateTitle {
            get {
                return ResourceManager.GetString("NewLicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NewRegistration {
            get {
                return ResourceManager.GetString("NewRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NewRegistrationForOCRWatchlist {
            get {
                return ResourceManager.GetString("NewRegistrationForOCRWatchlist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NewRegistrationForWatchlist {
            get {
                return ResourceManager.GetString("NewRegistrationForWatchlist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NewRegistrationForWatchlistTitle {
            get {
                return ResourceManager.GetString("NewRegistrationForWatchlistTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap NewTab {
            get {
                object obj = ResourceManager.GetObject("NewTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap no_mask_disable {
            get {
                object obj = ResourceManager.GetObject("no_mask_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap no_mask_enable {
            get {
                object obj = ResourceManager.GetObject("no_mask_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoAIFreeTextCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoAIFreeTextCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoAIVMDCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoAIVMDCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoAnomalyCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoAnomalyCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoAttribute {
            get {
                return ResourceManager.GetString("NoAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoBag {
            get {
                return ResourceManager.GetString("NoBag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoBeard {
            get {
                return ResourceManager.GetString("NoBeard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoCameraAttributeMessage {
            get {
                return ResourceManager.GetString("NoCameraAttributeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoCameraFilterSelect {
            get {
                return ResourceManager.GetString("NoCameraFilterSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoCameraFreeTextMessage {
            get {
                return ResourceManager.GetString("NoCameraFreeTextMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoCameraPhotoMessage {
            get {
                return ResourceManager.GetString("NoCameraPhotoMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoContainerCamera {
            get {
                return ResourceManager.GetString("NoContainerCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoContainerCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoContainerCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoContent {
            get {
                return ResourceManager.GetString("NoContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoCustomCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoCustomCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoDataImportMessage {
            get {
                return ResourceManager.GetString("NoDataImportMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoDataToExport {
            get {
                return ResourceManager.GetString("NoDataToExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoFaceCamera {
            get {
                return ResourceManager.GetString("NoFaceCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoFaceCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoFaceCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoFaceDeteced {
            get {
                return ResourceManager.GetString("NoFaceDeteced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoFeaturesSelect {
            get {
                return ResourceManager.GetString("NoFeaturesSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoFreeTextCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoFreeTextCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoGlasses {
            get {
                return ResourceManager.GetString("NoGlasses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoGroupItemsMessage {
            get {
                return ResourceManager.GetString("NoGroupItemsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoGroupResultTitle {
            get {
                return ResourceManager.GetString("NoGroupResultTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoGroupSelectedMessage {
            get {
                return ResourceManager.GetString("NoGroupSelectedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoHighScoreAttributesDetected {
            get {
                return ResourceManager.GetString("NoHighScoreAttributesDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoHightScoreAttributesMessage {
            get {
                return ResourceManager.GetString("NoHightScoreAttributesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap noimage_light_60x60_transparent {
            get {
                object obj = ResourceManager.GetObject("noimage_light_60x60_transparent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoLPRCamera {
            get {
                return ResourceManager.GetString("NoLPRCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoMask {
            get {
                return ResourceManager.GetString("NoMask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoOccupancyCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoOccupancyCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoOCRCamera {
            get {
                return ResourceManager.GetString("NoOCRCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoOCRCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoOCRCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoOtherCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoOtherCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoPeopleCamera {
            get {
                return ResourceManager.GetString("NoPeopleCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoPeopleCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoPeopleCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoPeopleDetected {
            get {
                return ResourceManager.GetString("NoPeopleDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoPhotoDetected {
            get {
                return ResourceManager.GetString("NoPhotoDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoResultMatchingSearchMessage {
            get {
                return ResourceManager.GetString("NoResultMatchingSearchMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoSearchResults {
            get {
                return ResourceManager.GetString("NoSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoSoundCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoSoundCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoSuitableFaceWasDetected {
            get {
                return ResourceManager.GetString("NoSuitableFaceWasDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoteUpoadPhotoTitle {
            get {
                return ResourceManager.GetString("NoteUpoadPhotoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NotSupportRelevanceSort {
            get {
                return ResourceManager.GetString("NotSupportRelevanceSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoUpload {
            get {
                return ResourceManager.GetString("NoUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoUserSelected {
            get {
                return ResourceManager.GetString("NoUserSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoVCACameraSelectMessage {
            get {
                return ResourceManager.GetString("NoVCACameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoVehicleCamera {
            get {
                return ResourceManager.GetString("NoVehicleCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoVehicleCameraSelectMessage {
            get {
                return ResourceManager.GetString("NoVehicleCameraSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoVehicleDetected {
            get {
                return ResourceManager.GetString("NoVehicleDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoVideoExport {
            get {
                return ResourceManager.GetString("NoVideoExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NoWatchlistUpload {
            get {
                return ResourceManager.GetString("NoWatchlistUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NumberOfRegisteredContainerTitle {
            get {
                return ResourceManager.GetString("NumberOfRegisteredContainerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NumberOfRegisteredFaceImage {
            get {
                return ResourceManager.GetString("NumberOfRegisteredFaceImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NumberOfRegisteredLicensePlateTitle {
            get {
                return ResourceManager.GetString("NumberOfRegisteredLicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string NumberOfRegisteredLicensePlateTitle1 {
            get {
                return ResourceManager.GetString("NumberOfRegisteredLicensePlateTitle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OccupancyAreaTitle {
            get {
                return ResourceManager.GetString("OccupancyAreaTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OccupancyCountTitle {
            get {
                return ResourceManager.GetString("OccupancyCountTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OccupancyThresholdTitle {
            get {
                return ResourceManager.GetString("OccupancyThresholdTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OccupancyTitle {
            get {
                return ResourceManager.GetString("OccupancyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeDetection {
            get {
                return ResourceManager.GetString("OCRCodeDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeName {
            get {
                return ResourceManager.GetString("OCRCodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeNamedMessageOver15Character {
            get {
                return ResourceManager.GetString("OCRCodeNamedMessageOver15Character", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeNumberExceedMessage {
            get {
                return ResourceManager.GetString("OCRCodeNumberExceedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeRecognitionTitle {
            get {
                return ResourceManager.GetString("OCRCodeRecognitionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeTitle {
            get {
                return ResourceManager.GetString("OCRCodeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRCodeUnsavedChanges {
            get {
                return ResourceManager.GetString("OCRCodeUnsavedChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRFilter {
            get {
                return ResourceManager.GetString("OCRFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRFilterName {
            get {
                return ResourceManager.GetString("OCRFilterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRFilterNamedMessageOver25Character {
            get {
                return ResourceManager.GetString("OCRFilterNamedMessageOver25Character", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRFilterTip {
            get {
                return ResourceManager.GetString("OCRFilterTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRGroupSelectedTitle {
            get {
                return ResourceManager.GetString("OCRGroupSelectedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap OCRIcon {
            get {
                object obj = ResourceManager.GetObject("OCRIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRLicensePlateFilterTip {
            get {
                return ResourceManager.GetString("OCRLicensePlateFilterTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRNewLicensePlateTitle {
            get {
                return ResourceManager.GetString("OCRNewLicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRNumberBlankMessage {
            get {
                return ResourceManager.GetString("OCRNumberBlankMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRNumberOfRegisteredLicensePlateTitle {
            get {
                return ResourceManager.GetString("OCRNumberOfRegisteredLicensePlateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRRegisteredCodeDetection {
            get {
                return ResourceManager.GetString("OCRRegisteredCodeDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRRegisteredLicensePlates {
            get {
                return ResourceManager.GetString("OCRRegisteredLicensePlates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRRegistrationTitle {
            get {
                return ResourceManager.GetString("OCRRegistrationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRSelectedTitle {
            get {
                return ResourceManager.GetString("OCRSelectedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRTitle {
            get {
                return ResourceManager.GetString("OCRTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRUnregisteredCodeDetection {
            get {
                return ResourceManager.GetString("OCRUnregisteredCodeDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRWatchlist {
            get {
                return ResourceManager.GetString("OCRWatchlist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OCRWatchlistSetupTitle {
            get {
                return ResourceManager.GetString("OCRWatchlistSetupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OfResult {
            get {
                return ResourceManager.GetString("OfResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OKContent {
            get {
                return ResourceManager.GetString("OKContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OnlyHighRelevanceMessage {
            get {
                return ResourceManager.GetString("OnlyHighRelevanceMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OnlyHighRelevanceMessage1 {
            get {
                return ResourceManager.GetString("OnlyHighRelevanceMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên kiểu System.Drawing.Bitmap mà bản địa hóa.
        /// </summary>
        public static System.Drawing.Bitmap OnSiteLearningIcon {
            get {
                object obj = ResourceManager.GetObject("OnSiteLearningIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OpenSoftwareUpdatesButtonText {
            get {
                return ResourceManager.GetString("OpenSoftwareUpdatesButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OptionalText {
            get {
                return ResourceManager.GetString("OptionalText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Orange {
            get {
                return ResourceManager.GetString("Orange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OrText {
            get {
                return ResourceManager.GetString("OrText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OtherContainerCodeSeletedGroupTitle {
            get {
                return ResourceManager.GetString("OtherContainerCodeSeletedGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OtherContainerSeletedGroupTitle {
            get {
                return ResourceManager.GetString("OtherContainerSeletedGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OtherLicensePlateSeletedGroupTitle {
            get {
                return ResourceManager.GetString("OtherLicensePlateSeletedGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OtherOCRGroupSelectedTitle {
            get {
                return ResourceManager.GetString("OtherOCRGroupSelectedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OtherOCRSeletedGroupTitle {
            get {
                return ResourceManager.GetString("OtherOCRSeletedGroupTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Others {
            get {
                return ResourceManager.GetString("Others", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OtherThresholdTooltip {
            get {
                return ResourceManager.GetString("OtherThresholdTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Over1000ItemsMessage {
            get {
                return ResourceManager.GetString("Over1000ItemsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OverServersLimit {
            get {
                return ResourceManager.GetString("OverServersLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string Owner {
            get {
                return ResourceManager.GetString("Owner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OwnerFirstName {
            get {
                return ResourceManager.GetString("OwnerFirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OwnerFirstNameInvalidMessage {
            get {
                return ResourceManager.GetString("OwnerFirstNameInvalidMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OwnerFirstNameInvalidMessage1 {
            get {
                return ResourceManager.GetString("OwnerFirstNameInvalidMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OwnerLabel {
            get {
                return ResourceManager.GetString("OwnerLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên bản địa hóa kiểu String.
        /// </summary>
        public static string OwnerLastName {
            get {
                return ResourceManager.GetString("OwnerLastName", resourceCulture);
            }
        }
    }
}
