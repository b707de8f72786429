namespace DraroDex.Plugins.Logic.Common.Properties {
    using System;
    
    public partial class Resources {
        
        public static string VehicleThresholdTooltip {
            get {
                return ResourceManager.GetString("VehicleThresholdTooltip", resourceCulture);
            }
        }
        
        public static string VehicleTruckName {
            get {
                return ResourceManager.GetString("VehicleTruckName", resourceCulture);
            }
        }
        
        public static string VehicleType {
            get {
                return ResourceManager.GetString("VehicleType", resourceCulture);
            }
        }
        
        public static string Vehiclewatchlist {
            get {
                return ResourceManager.GetString("Vehiclewatchlist", resourceCulture);
            }
        }
        
        public static string VehicleWatchlistSetupTitle {
            get {
                return ResourceManager.GetString("VehicleWatchlistSetupTitle", resourceCulture);
            }
        }
        
        public static string VehicleWatchlistsTabTitle {
            get {
                return ResourceManager.GetString("VehicleWatchlistsTabTitle", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string ViewDisplayText {
            get {
                return ResourceManager.GetString("ViewDisplayText", resourceCulture);
            }
        }
        
        public static string Viewed {
            get {
                return ResourceManager.GetString("Viewed", resourceCulture);
            }
        }
        
        public static string ViewInNewWindow {
            get {
                return ResourceManager.GetString("ViewInNewWindow", resourceCulture);
            }
        }
        
        public static string ViewMap {
            get {
                return ResourceManager.GetString("ViewMap", resourceCulture);
            }
        }
        
        public static string ViewMapMessage {
            get {
                return ResourceManager.GetString("ViewMapMessage", resourceCulture);
            }
        }
        
        public static string ViewMapPermissionMessage {
            get {
                return ResourceManager.GetString("ViewMapPermissionMessage", resourceCulture);
            }
        }
        
        public static string ViewUnuseTitle {
            get {
                return ResourceManager.GetString("ViewUnuseTitle", resourceCulture);
            }
        }
        
        public static string VIGuardUserDeviceNotFound {
            get {
                return ResourceManager.GetString("VIGuardUserDeviceNotFound", resourceCulture);
            }
        }
        
        public static string VILatestSoftwareUrl {
            get {
                return ResourceManager.GetString("VILatestSoftwareUrl", resourceCulture);
            }
        }
        
        public static string Violet {
            get {
                return ResourceManager.GetString("Violet", resourceCulture);
            }
        }
        
        public static string WarningWatchlistNameTooLength {
            get {
                return ResourceManager.GetString("WarningWatchlistNameTooLength", resourceCulture);
            }
        }
        
        public static string WatchlistCriteriaTitle {
            get {
                return ResourceManager.GetString("WatchlistCriteriaTitle", resourceCulture);
            }
        }
        
        public static string WatchlistFunctionNotUseMessage {
            get {
                return ResourceManager.GetString("WatchlistFunctionNotUseMessage", resourceCulture);
            }
        }
        
        public static string WatchlistGroupNameExceedMessage {
            get {
                return ResourceManager.GetString("WatchlistGroupNameExceedMessage", resourceCulture);
            }
        }
        
        public static string WatchlistItemNameDuplicateMessage {
            get {
                return ResourceManager.GetString("WatchlistItemNameDuplicateMessage", resourceCulture);
            }
        }
        
        public static string WatchlistItemsTitle {
            get {
                return ResourceManager.GetString("WatchlistItemsTitle", resourceCulture);
            }
        }
        
        public static string WatchlistName {
            get {
                return ResourceManager.GetString("WatchlistName", resourceCulture);
            }
        }
        
        public static string WatchlistNameCanNotBeEmpty {
            get {
                return ResourceManager.GetString("WatchlistNameCanNotBeEmpty", resourceCulture);
            }
        }
        
        public static string WatchlistResults {
            get {
                return ResourceManager.GetString("WatchlistResults", resourceCulture);
            }
        }
        
        public static string WatchlistsSetupTitle {
            get {
                return ResourceManager.GetString("WatchlistsSetupTitle", resourceCulture);
            }
        }
        
        public static string WatchlistUnsavedChanges {
            get {
                return ResourceManager.GetString("WatchlistUnsavedChanges", resourceCulture);
            }
        }
        
        public static string WebAccess {
            get {
                return ResourceManager.GetString("WebAccess", resourceCulture);
            }
        }
        
        public static string White {
            get {
                return ResourceManager.GetString("White", resourceCulture);
            }
        }
        
        public static string WholeImage {
            get {
                return ResourceManager.GetString("WholeImage", resourceCulture);
            }
        }
        
        public static string WholeOCRContainerCode {
            get {
                return ResourceManager.GetString("WholeOCRContainerCode", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap YellIcon {
            get {
                object obj = ResourceManager.GetObject("YellIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Yellow {
            get {
                return ResourceManager.GetString("Yellow", resourceCulture);
            }
        }
        
        public static string YesContent {
            get {
                return ResourceManager.GetString("YesContent", resourceCulture);
            }
        }
        
        public static string YesContinue {
            get {
                return ResourceManager.GetString("YesContinue", resourceCulture);
            }
        }
    }
}
