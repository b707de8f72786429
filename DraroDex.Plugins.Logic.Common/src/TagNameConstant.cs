/*
 * Shared constants: tag strings for buttons and tabs, enums for search tabs, import columns,
 * filters and settings, and string tables for age ranges and alarm event texts. Each tag value
 * equals its name except where noted. Enum members given explicit numbers keep those numbers
 * whatever their order.
 */
namespace DraroDex.Plugins.Logic.Common
{
    public static class TagNameConstant
    {
        //Popup Tag
        public const string OKButtonMessageBox = "OKButtonMessageBox";
        public const string YesButtonMessageBox = "YesButtonMessageBox";
        public const string NoButtonMessageBox = "NoButtonMessageBox";

        public const string YesButtonMessageBoxNew = "YesButtonMessageBoxNew";
        public const string NoButtonMessageBoxNew = "NoButtonMessageBoxNew";
        public const string ClearButtonLiveEventTab = "ClearButtonLiveEventTab";
        public const string ClearButtonPastEventTab = "ClearButtonPastEventTab";
        public const string ClearButtonRecordingSearch = "ClearButtonRecordingSearch";
        public const string UpButtonStartPlaybackTime = "UpButtonStartPlaybackTime";
        public const string DownButtonStartPlaybackTime = "DownButtonStartPlaybackTime";
        public const string UpButtonEndPlaybackTime = "UpButtonEndPlaybackTime";
        public const string DownButtonEndPlaybackTime = "DownButtonEndPlaybackTime";
        public const string LostFocusStartPlaybackTime = "LostFocusStartPlaybackTime";
        public const string LostFocusEndPlaybackTime = "LostFocusEndPlaybackTime";
        /// <summary>
        /// The value spells "TimeOut" with a capital O, unlike the constant's name, so any text
        /// compared against it must use that casing.
        /// </summary>
        public const string LostFocusTimeoutConfig = "LostFocusTimeOutConfig";
        public const string UpButtonTimeout = "UpButtonTimeout";
        public const string DownButtonTimeout = "DownButtonTimeout";
        public const string CancelButtonPreferenceWindow = "CancelButtonPreferenceWindow";
        public const string SaveButtonPreferenceWindow = "SaveButtonPreferenceWindow";
        public const string LiveEventTabTag = "LiveEventTabTag";
        public const string PastEventTabTag = "PastEventTabTag";
        public const string ConnectionTabTag = "ConnectionTabTag";
        public const string UserManagementTabTag = "UserManagementTabTag";
        /// <summary>
        /// The value has a lowercase "container", unlike the constant's name.
        /// </summary>
        public const string MapContainerTabTag = "MapcontainerTabTag";
        public const string DetectedInfoTabTag = "DetectedInfoTabTag";
        public const string CameraInfoTabTag = "CameraInfoTabTag";
        public const string CancelButtonPeopleWatchlist = "CancelButtonPeopleWatchlist";
        public const string SaveButtonPeopleWatchlist = "SaveButtonPeopleWatchlist";
        public const string ClearButtonLPRPopup = "ClearButtonLPRPopup";
        public const string ApplyButtonLPRPopup = "ApplyButtonLPRPopup";
        public const string ClearButtonVehiclePopup = "ClearButtonVehiclePopup";
        public const string ClearButtonPeoplePopup = "ClearButtonPeoplePopup";

        public const string UploadFilePhotoButton = "UploadFilePhotoButton";
        public const string ApplyButtonPhotoFilter = "ApplyButtonPhotoFilter";
        public const string ClearButtonPhotoFilter = "ClearButtonPhotoFilter";

        public const string ExportButton = "ExportButton";
        public const string ImportButton = "ImportButton";
        public const string DetectButtonPhotoFilter = "DetectButtonPhotoFilter";

        public const string CancelButtonVehicleWatchlist = "CancelButtonVehicleWatchlist";
        public const string SaveButtonVehicleWatchlist = "SaveButtonVehicleWatchlist";

        //Calendar Tag
        public const string CalendarTodayButton = "CalendarTodayButton";
        public const string CalendarSelectDateButton = "CalendarSelectDateButton";
        public const string CalendarSelectDateSearchButton = "CalendarSelectDateSearchButton";

        //LPR watchlist
        public const string CancelButtonLPRWatchlist = "CancelButtonLPRWatchlist";
        public const string SaveButtonLPRWatchlist = "SaveButtonLPRWatchlist";

        // Container watchlist
        public const string CancelButtonContainerWatchlist = "CancelButtonContainerWatchlist";
        public const string SaveButtonContainerWatchlist = "SaveButtonContainerWatchlist";

        // Buttun Icon Tag
        public const string ReferenceButton = "ReferenceButton";
        public const string AttributeSettingButton = "AttributeSettingButton";
        public const string ExportButtonWatchlist = "ExportButtonWatchlist";
        public const string ImportButtonWatchlist = "ImportButtonWatchlist";
    }

    public enum SelectedTabPeopleSearch
    {
        /// <summary>
        /// These members are 0, 1 and 2 in order, and the three aliases below reuse those numbers.
        /// A switch can't list both a member and its alias, and ToString on a shared value may
        /// return either name.
        /// </summary>
        PeopleAttribute,
        PeoplePhoto,
        FreeText,
        // The names the UI uses for the same tabs.
        PeopleSearch = PeopleAttribute,
        PhotoSearch = PeoplePhoto,
        Option2 = FreeText
    }

    public enum SelectedTabVehicleSearch
    {
        VehicleAttribute,
        FreeText,
        /// <summary>
        /// Option2 is 1 here, while FreeText is 2 in the people search enum, so the same names
        /// don't map to the same numbers across the two enums.
        /// </summary>
        Option2 = FreeText
    }

    public enum LPRImportIndexColumn
    {
        LicensePlateNumber,
        Country,
        State,
        /// <summary>
        /// LicensePlateNumber, Country and State are 0 to 2; FirstName jumps to 6 and LastName to
        /// 7, so indexes 3 to 5 have no member.
        /// </summary>
        FirstName = 6,
        LastName = 7
    }

    public enum OCRImportIndexColumn
    {
        /// <summary>
        /// The only member is index 0.
        /// </summary>
        LicensePlateNumber
    }

    public enum VCRedistInstallMode
    {
        None = 0,
        x86 = 1,
        x64 = 2,
        /// <summary>
        /// Both is 3, which equals x86 | x64 (1 | 2), so a bitwise test for either value succeeds
        /// on Both.
        /// </summary>
        Both = 3
    }

    public static class AgeRangeConstants
    {
        /// <summary>
        /// Ages are kept as strings: decade bounds from "9" and "10" up to "99" and "100", plus "-"
        /// and "100+". Sorted as text, "100" comes before "20", and "-" and "100+" don't parse as
        /// integers.
        /// </summary>
        public const string UndefinedAge = "-";
        public const string TenAge = "10";
        public const string TwentyAge = "20";
        public const string ThirtyAge = "30";
        public const string FourtyAge = "40";
        public const string FiftyAge = "50";
        public const string SixtyAge = "60";
        public const string SeventyAge = "70";
        public const string EightyAge = "80";
        public const string NinetyAge = "90";
        public const string OneHundreddAge = "100";
        public const string OneHundredPlusAge = "100+";
        public const string NineAge = "9";
        public const string NineteenAge = "19";
        public const string TwentyNineAge = "29";
        public const string ThirtyNineAge = "39";
        public const string FourtyNineAge = "49";
        public const string FiftyNineAge = "59";
        public const string SixtyNineAge = "69";
        public const string SeventyNineAge = "79";
        public const string EightyNineAge = "89";
        public const string NinetyNineAge = "99";
    }

    public static class SectionAlarmEventType
    {
        public const string LPRRegisteredGroupNameReceived = "Registered group name";
        /// <summary>
        /// This value differs from LPRRegisteredAdvancedVehicleDetection below only in the case of
        /// its first letter, as LPRLicensePlateDetectionReceived does from
        /// LPRLicensePlateDetection. An ordinal comparison tells each pair apart; a
        /// case-insensitive one doesn't.
        /// </summary>
        public const string LPRRegisteredAdvancedReceived = "Registered advanced vehicle detection";
        public const string LPRUnregisteredGroupNameReceived = "Unregistered group name";
        public const string LPRLicensePlateDetectionReceived = "License plate detection";
        public const string ContainerDetection = "container detection";
        public const string ContainerRegisteredDetection = "registered container detection";
        public const string ContainerUnregisteredDetection = "unregistered container detection";

        public const string ContainerRegisteredAdvancedDetection = "registered advanced container detection";

        public const string OCRCodeDetection = "code detection";
        public const string OCRRegisteredCodeDetection = "registered code detection";
        public const string OCRUnregisteredCodeDetection = "unregistered code detection";

        public const string LPRRegisteredLicensePlateDetection = "registered license plate detection";
        public const string LPRRegisteredAdvancedVehicleDetection = "registered advanced vehicle detection";
        public const string LPRUnregisteredLicensePlateDetection = "unregistered license plate detection";
        public const string LPRLicensePlateDetection = "license plate detection";

        public const string ListedAll = "listed-alarm";
        public const string RegisteredFaceDetection = "Registered face detection";
        public const string RegisteredPeopleDetection = "Registered people detection";
        public const string RegisteredVehicleDetection = "Registered vehicle detection";

        public const string VIPValue = "VIP";
        public const string EmployeeValue = "Employee";
        public const string CriminalValue = "Criminal";

        /// <summary>
        /// Several lowercase values here have a capitalized counterpart further down, such as
        /// GunshotValue "gunshot" and GunshotAlarmReceived "Gunshot". The two match only under a
        /// case-insensitive comparison.
        /// </summary>
        public const string GunshotValue = "gunshot";
        public const string GlassBreakValue = "glass break";
        public const string VehicleHornValue = "vehicle horn";
        public const string YellValue = "yell";
        public const string AudioDetectionValue = "audio detection";

        public const string IntruderDetectionValue = "intruder detection";
        public const string LoiteringDetectionValue = "loitering detection";
        public const string CrossLineDetectionValue = "cross line detection";
        public const string DirectionDetectionValue = "direction detection";

        public const string HumanDetectionValue = "human";
        public const string FaceDetectionValue = "face";
        public const string VehicleDetectionValue = "vehicle";
        public const string BicycleDetectionValue = "bicycle";
        public const string OtherDetectionValue = "others";

        public const string GunshotAlarmReceived = "Gunshot";
        public const string GlassBreakAlarmReceived = "Glass Break";
        public const string VehicleHornAlarmReceived = "Vehicle horn";
        public const string YellAlarmReceived = "Yell";
        public const string AudioDetectionAlarmReceived = "Audio detection";

        public const string IntruderDetectionAlarmReceived = "Intruder";
        public const string LoiteringDetecitonAlarmReceived = "Loitering";
        public const string DirectionDetectionAlarmReceived = "Direction";
        public const string CrossLineDetectionAlarmReceived = "Cross Line";

        public const string OccupancyDetectionValue = "occupancy";
        public const string AnomalyDectectionValue = "anomaly";
        public const string AnomalyAlarmReceived = "AI Scene Change Detection";
        public const string AIFreeTextAlarmReceived = "Free text detection";
        public const string FreeTextDetectionValue = "freetext-detection";

        public const string OccupancyDetecitonAlarmReceived = "Occupancy detection";
    }

    public enum Gender
    {
        /// <summary>
        /// All is 0, so default(Gender) and an unset field read as All.
        /// </summary>
        All,
        Male,
        Female,
        Arbitrary
    }

    public enum DeleteType
    {
        /// <summary>
        /// The explicit numbers 0 to 2 keep each member's value fixed, and All, at 0, is the
        /// default.
        /// </summary>
        All = 0,
        DeleteRegistration = 1,
        DisableMatching = 2
    }

    public enum Matching
    {
        /// <summary>
        /// All is 0 and so is the default value.
        /// </summary>
        All,
        Enable,
        Disable
    }

    public enum ImageCaptureMode
    {
        /// <summary>
        /// ImageCaptureMode and AspectRatioImage use the same numbers for the three ratios and 0
        /// for the member without one, so a cast between them keeps the matching member. The ratio
        /// members aren't in numeric order.
        /// </summary>
        None = 0,
        Ratios_16_9 = 20,
        Ratios_9_16 = 11,
        Ratios_4_3 = 15,
    }

    public enum AspectRatioImage
    {
        Ratios_16_9 = 20,
        Ratios_9_16 = 11,
        Ratios_4_3 = 15,
        Ratios_Unknown = 0
    }

    public enum PeriodicityType
    {
        /// <summary>
        /// The member names are lowercase, so ToString gives "daily" and "weekly", and a
        /// case-sensitive Enum.Parse rejects "Daily".
        /// </summary>
        daily,
        weekly
    }

    public enum AreaIndex
    {
        /// <summary>
        /// Numbering starts at 1 (White 1, Blue 2, Green 3, Red 4). The 0 that an unset field holds
        /// is not a named member.
        /// </summary>
        White = 1,
        Blue,
        Green,
        Red
    }

    public enum AGSettingEntityTypeID
    {
        /// <summary>
        /// All is 0 and AGPermission is 5; the members after it count on from there: AGPreset 6,
        /// AGServer 7, AGAttribute 8, AGSearchHistory 9. Values 1 to 4 have no member.
        /// </summary>
        All = 0,
        AGPermission = 5,
        AGPreset,
        AGServer,
        AGAttribute,
        AGSearchHistory
    }
}
