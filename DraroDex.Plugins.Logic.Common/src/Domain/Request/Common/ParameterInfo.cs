using System;
using System.Collections.Generic;
using System.Linq;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    /// <summary>
    /// ParameterInfo
    /// </summary>
    public sealed class ParameterInfo
    {
        /// <summary>
        /// Health Check
        /// </summary>
        public const string SystemInfo = "system/info";

        /// <summary>
        /// Server List
        /// </summary>
        public const string ServerInfo = "servers/info";

        /// <summary>
        /// Recording Thumbnail Search
        /// </summary>
        public const string RecordingThumbnailSearch = "thumbnail/search";

        /// <summary>
        /// Recording Thumbnail Search Result
        /// </summary>
        public const string RecordingThumbnailSearchResult = "thumbnail/search/{0}?result-from={1}&result-count={2}";

        /// <summary>
        /// Thumbnail Image Search
        /// </summary>
        public const string ThumbnailImageInfo = "thumbnail?thumbnail-key={0}";

        /// <summary>
        /// AI Alarm Thumbnail Search
        /// </summary>
        public const string AlarmThumbnailSearch = "ai-alarm/search";

        /// <summary>
        /// AI Alarm Check
        /// </summary>
        public const string AlarmThumbnailCheck = "v1.1/alarm/check";

        /// <summary>
        /// AI Alarm Thumbnail Search Result
        /// </summary>
        public const string AlarmThumbnailSearchResult = "ai-alarm/search/{0}?result-from={1}&result-count={2}";

        /// <summary>
        /// Setting matching API url
        /// </summary>
        public const string SetMatchingAPI = "matchinglist";

        /// <summary>
        /// The delete matching API
        /// </summary>
        public const string DeleteMatchingAPI = "matchinglist/{0}/{1}/{2}";

        /// <summary>
        /// The update matching API
        /// </summary>
        public const string UpdateMatchingAPI = "matchinglist/{0}";

        /// <summary>
        /// The get matching API
        /// </summary>
        public const string GetMatchingAPI = "matchinglist/list";

        /// <summary>
        /// Cancel recording thumbnail search and AI alarm thumbnail search API
        /// </summary>
        public const string CancelSearchAPI = "search/{0}/cancel";

        /// <summary>
        /// The camera information API
        /// </summary>
        public const string CameraInfoAPI = "cameras/info";

        /// <summary>
        /// The system logAPI
        /// </summary>
        public const string SystemLogAPI = "system/log";

        /// <summary>
        /// Get People detection frame information
        /// </summary>
        public const string GetDetectionFramInfoAPI = "detection_frame_info/get";

        /// <summary>
        /// People search information API
        /// </summary>
        public const string PeopleSearchInfoAPI = "people/info/search";

        /// <summary>
        /// People search result API
        /// </summary>
        public const string PeopleSearchResultAPI = "people/info/search/{0}";

        /// <summary>
        /// Get person image API
        /// </summary>
        public const string PersionInfoGet = "person_info/get";

        /// <summary>
        /// Get device information API
        /// </summary>
        public const string DeviceInfoList = "device_info/list";

        /// <summary>
        /// Initiating shared request API for Mobile
        /// </summary>
        public const string AlarmInfoMobileShared = "ai_alarm_info/mobile_share";

        /// <summary>
        /// Confirmation of shared results API for Mobile
        /// </summary>
        public const string AlarmInfoResultMobileShared = "ai_search_result/mobile_share";

        /// <summary>
        /// Get push alarm user information API
        /// </summary>
        public const string PushAlarmUser = "alarms/push_alarm_user";

        /// <summary>
        /// Get the user list of mobile app.
        /// </summary>
        public const string UsersMobileList = "users/list";

        /// <summary>
        /// Attribute Search API
        /// </summary>
        public const string AttributeSearchAPI = "v1.1/attribute";

        /// <summary>
        /// The LPR group name get API url
        /// </summary>
        public const string LPRGroupGetSetAPI = "v1.1/matchinglist/lpr/groupname";

        /// <summary>
        /// The LPR group name update or delete API url
        /// </summary>
        public const string LPRGroupUpdateDelAPI = "v1.1/matchinglist/lpr/groupname/{0}";

        /// <summary>
        ///  Get ai app information
        /// </summary>
        public const string AIAppInfo = "v1.1/ai-app/info";


        /// <summary>
        /// The LicensePlate Get API url
        /// </summary>
        public const string LicensePlateGetAPI = "v1.1/licenseplate/list";

        /// <summary>
        /// The LicensePlate Delete API url
        /// </summary>
        public const string LicensePlateDeleteAPI = "v1.1/licenseplate/{0}";

        /// <summary>
        /// The LicensePlate Update API url
        /// </summary>
        public const string LicensePlateUpdateAPI = "v1.1/licenseplate/{0}";

        /// <summary>
        /// Setting the licenseplate information API 
        /// </summary>
        public const string LicensePlateSetAPI = "v1.1/licenseplate";

        /// <summary>
        /// The LPR group name get API url by App Type
        /// </summary>
        public const string LPRGroupGetSetAPIByAppType = "v1.1/matchinglist/lpr/groupname?app-type={0}";

        /// <summary>
        /// The OCR group name get API url by App Type
        /// </summary>
        public const string OCRGroupGetSetAPIByAppType = "v1.1/matchinglist/lpr/groupname?app-type={0}";

        /// <summary>
        /// Privatization调用,防止实例化
        /// </summary>
        private ParameterInfo()
        { }
    }
}
