/*
 * Models the camera info reply as a tree. The DefaultResponse body holds system types, each system
 * type holds server entries with a srv_id and hostname, and each server holds its cameras. Each
 * camera lists its address, ports, model, name, protocols, user name, AI capability lists, free
 * text target and enabled flag, mostly as strings. CameraStatus is a separate record of connection
 * and timing values, and the other types here do not reference it.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Models
{
    public class CameraInfoResponse : DefaultResponse<CameraGetResponse>
    {
        public CameraInfoResponse()
        {
            // ResultBody starts as an empty CameraGetResponse, whose own constructor creates
            // SystemTypes. A reply with nothing parsed therefore has an empty system type list
            // rather than null.
            ResultBody = new CameraGetResponse();
        }
    }

    public class CameraGetResponse
    {
        [JsonProperty(PropertyName = "system_type_list")]
        public List<CameraSystemType> SystemTypes { get; set; }

        public CameraGetResponse()
        {
            SystemTypes = new List<CameraSystemType>();
        }
    }

    public class CameraSystemType
    {
        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }
        /// <summary>
        /// Unlike SystemTypes, neither this list nor each server's Cameras list is created here, so
        /// both are null when their keys are absent.
        /// </summary>
        [JsonProperty(PropertyName = "srv_id_list")]
        public List<SrvIdItem> ServerItems { get; set; }
    }

    public class SrvIdItem
    {
        [JsonProperty(PropertyName = "srv_id")]
        public string ServerId { get; set; }
        [JsonProperty(PropertyName = "hostname")]
        public string Hostname { get; set; }
        [JsonProperty(PropertyName = "cameras")]
        public List<CamerasInfoItem> Cameras { get; set; }
    }

    public class CamerasInfoItem
    {
        [JsonProperty(PropertyName = "camera_id")]
        public string CameraId { get; set; }
        [JsonProperty(PropertyName = "camera_ip")]
        public string CameraIP { get; set; }
        [JsonProperty(PropertyName = "camera_model")]
        public string CameraModel { get; set; }
        [JsonProperty(PropertyName = "camera_name")]
        public string CameraName { get; set; }
        /// <summary>
        /// Ports and IsEnabled stay strings, so callers must parse them before use.
        /// </summary>
        [JsonProperty(PropertyName = "http_port")]
        public string HttpPort { get; set; }
        [JsonProperty(PropertyName = "https_port")]
        public string HttpsPort { get; set; }
        [JsonProperty(PropertyName = "communication_mode")]
        public string CommunicationMode { get; set; }
        [JsonProperty(PropertyName = "meta_protocol")]
        public string MetaProtocol { get; set; }
        [JsonProperty(PropertyName = "user_name")]
        public string Username { get; set; }
        [JsonProperty(PropertyName = "ai_capability")]
        public List<string> AICapability { get; set; }
        [JsonProperty(PropertyName = "location_info_function")]
        public List<string> AILocationInfo { get; set; }
        [JsonProperty(PropertyName = "image_matching_function")]
        public List<string> ImageMatching { get; set; }
        /// <summary>
        /// The vlm_det_target key maps to FreeTextMatching and holds one string, not a list like
        /// the capability fields above it.
        /// </summary>
        [JsonProperty(PropertyName = "vlm_det_target")]
        public string FreeTextMatching { get; set; }
        [JsonProperty(PropertyName = "is_enabled")]
        public string IsEnabled { get; set; }
    }

    public class CameraStatus
    {
        [JsonProperty(PropertyName = "connection")]
        public string Connection { get; set; }
        [JsonProperty(PropertyName = "last_recieved_time")]
        public string LastRecievedTime { get; set; }
        [JsonProperty(PropertyName = "last_diag_time")]
        public string LastDiagTime { get; set; }
        [JsonProperty(PropertyName = "last_diag_result")]
        public string LastDiagResult { get; set; }
    }
}
