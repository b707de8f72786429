/*
 * Base for the alarm section requests, holding the cameras the section applies to.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class SectionAlarmRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        public SectionAlarmRequest()
        {
            // Starts empty rather than null, so callers can Add without a check and the key
            // serializes as an empty array.
            Cameras = new List<CameraSectionItem>();
        }
    }
}
