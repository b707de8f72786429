/*
 * String constants that name operations, grouped by feature region, plus an enum of two workspace
 * kinds. Every value is the same text as its constant's name, so callers refer to an operation by
 * a compile-checked identifier instead of typing the string.
 */
namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class API
    {
        /// <summary>
        /// nameof yields the identifier as a string, so nameof(GetSystemInfo) is "GetSystemInfo",
        /// the same form as the quoted literals. Renaming the constant with a refactoring tool
        /// changes its value as well.
        /// </summary>
        public const string GetSystemInfo = nameof(GetSystemInfo);
        public const string GetThumbnailBase64 = "GetThumbnailBase64";
        public const string GetThumbnailMultiThread = "GetThumbnailMultiThread";
        public const string GetServersList = nameof(GetServersList);
        public const string GetCameraList = nameof(GetCameraList);

        #region Search
        public const string GetThumbnailSearchSession = nameof(GetThumbnailSearchSession);
        public const string GetThumbnailSearchResult = nameof(GetThumbnailSearchResult);
        public const string CancelThumbnailSearchResult = nameof(CancelThumbnailSearchResult);
        #endregion

        #region People
        public const string GetPeopleWatchlist = "GetPeopleWatchlist";
        public const string GetMatchingFaceList = "GetMatchingFaceList";

        public const string DeleteMatchingList = "DeleteMatchingList";
        public const string UpdateMatchingList = "UpdateMatchingList";
        public const string SetMatchingList = "SetMatchingList";

        /// <summary>
        /// The Async entries are separate names with their own text, not aliases of
        /// UpdateMatchingList and SetMatchingList.
        /// </summary>
        public const string UpdateMatchingListAsync = "UpdateMatchingListAsync";
        public const string SetMatchingListAsync = "SetMatchingListAsync";

        public const string GetVehicleAttributeThumbnail = "GetVehicleAttributeThumbnail";
        #endregion

        #region Vehicle
        public const string GetVehicleWatchlist = "GetVehicleWatchlist";
        #endregion

        #region PeopleAttribute
        public const string GetPeopleAttributeThumbnail = "GetPeopleAttributeThumbnail";
        #endregion

        #region LPR
        public const string GetLPRGroup = "GetLPRGroup";
        public const string DeleteLPRGroup = "DeleteLPRGroup";
        public const string UpdateLPRGroup = "UpdateLPRGroup";
        public const string SetLPRGroup = "SetLPRGroup";

        public const string GetLPRWatchlist = "GetLPRWatchlist";

        public const string GetDataAIAppInfo = nameof(GetDataAIAppInfo);
        public const string GetLicensePlateList = nameof(GetLicensePlateList);
        public const string SetLicensePlateList = nameof(SetLicensePlateList);
        public const string UpdateLicensePlateList = nameof(UpdateLicensePlateList);
        public const string DeleteLicensePlateList = nameof(DeleteLicensePlateList);
        #endregion

        #region OCR
        public const string GetOCRWatchlist = "GetOCRWatchlist";
        public const string GetContainerWatchlist = "GetContainerWatchlist";
        public const string GetOCRGroup = "GetOCRGroup";
        public const string DeleteOCRGroup = "DeleteOCRGroup";
        public const string UpdateOCRGroup = "UpdateOCRGroup";
        public const string SetOCRGroup = "SetOCRGroup";


        public const string GetContainerGroup = "GetContainerGroup";
        public const string DeleteContainerGroup = "DeleteContainerGroup";
        public const string UpdateContainerGroup = "UpdateContainerGroup";
        public const string SetContainerGroup = "SetContainerGroup";
        #endregion

        #region Export
        public const string ExportCSVWatchlistFile = nameof(ExportCSVWatchlistFile);
        #endregion
        public const string AlarmCheck = "AlarmCheck";
        public const string GetAlarmSearchSession = "GetAlarmSearchSession";
        public const string GetAlarmSearchResult = "GetAlarmSearchResult";
        public const string SetFreeTextSearchPermission = "SetFreeTextSearchPermission";
    }

    /// <summary>
    /// The explicit values 0 and 1 keep each member's number fixed even if the members are
    /// reordered. This matters wherever the number is stored or compared.
    /// </summary>
    public enum WorkSpaceType
    {
        EventPlugin = 0,
        RecordingPlugin = 1,
    }
}
