using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    /// <summary>
    /// Holds the AI server connection list and the time the setting was last changed.
    /// </summary>
    public class ConnectionSetting
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConnectionSetting()
        {
            // Starts with an empty list so callers can add servers without a null check.
            AIConnectionSettings = new List<AIConnectionSetting>();
            System.DateTime dateTime = DateTime.Now;
            dateTime = dateTime.ToUniversalTime();
            // UTC ticks, 100 ns units since 0001-01-01, so values from different time zones
            // compare directly.
            PluginSettingDate = dateTime.Ticks;
        }
        /// <summary>
        /// AI server connection settings
        /// </summary>
        [JsonProperty(PropertyName = "AIConnectionSettings")]
        public List<AIConnectionSetting> AIConnectionSettings { get; set; }
        /// <summary>
        /// Update time of the connection setting field of the advanced monitoring plugin setting
        /// </summary>
        [JsonProperty(PropertyName = "PluginSettingDate")]
        public long PluginSettingDate { get; set; }
    }
}
