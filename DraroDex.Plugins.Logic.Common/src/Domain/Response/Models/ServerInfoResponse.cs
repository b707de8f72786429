/*
 * Models the server info reply. The DefaultResponse body holds system types, and each lists its
 * servers with address, client and tool ports, communication mode, user name, notification
 * settings, VMS type, and API and software versions. ServerStatus and OperatingSystem describe a
 * server's connection, its disk, CPU, memory and network usage, and its OS settings, as strings or
 * string lists.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Models
{
    public class ServerInfoResponse : DefaultResponse<ServerResponse>
    {
        public ServerInfoResponse()
        {
            // ResultBody starts as an empty ServerResponse whose constructor creates SystemTypes,
            // so an empty reply reads as no system types rather than null.
            ResultBody = new ServerResponse();
        }
    }

    public class ServerResponse
    {
        [JsonProperty(PropertyName = "system_type_list")]
        public List<ServerInfoResult> SystemTypes { get; set; }

        public ServerResponse()
        {
            SystemTypes = new List<ServerInfoResult>();
        }
    }

    public class ServerInfoResult
    {
        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }
        /// <summary>
        /// ServerItems is not created here and is null when srv_id_list is missing.
        /// </summary>
        [JsonProperty(PropertyName = "srv_id_list")]
        public List<ServerItemResult> ServerItems { get; set; }
    }

    public class ServerItemResult
    {
        [JsonProperty(PropertyName = "srv_id")]
        public string ServerId { get; set; }
        [JsonProperty(PropertyName = "hostname")]
        public string Hostname { get; set; }
        [JsonProperty(PropertyName = "ip_address")]
        public string IPAddress { get; set; }
        [JsonProperty(PropertyName = "communication_mode")]
        public string CommunicationMode { get; set; }
        /// <summary>
        /// Ports are kept as strings: a JSON number such as 443 is read as the text "443" and must
        /// be parsed before use.
        /// </summary>
        [JsonProperty(PropertyName = "http_port_client")]
        public string HttpPortClient { get; set; }
        [JsonProperty(PropertyName = "https_port_client")]
        public string HttpsPortClient { get; set; }
        [JsonProperty(PropertyName = "user_name")]
        public string Username { get; set; }
        [JsonProperty(PropertyName = "notification_port")]
        public string NotificationPort { get; set; }
        /// <summary>
        /// notification_type is a list, so one server can report several notification types.
        /// </summary>
        [JsonProperty(PropertyName = "notification_type")]
        public List<string> NotificationType { get; set; }
        [JsonProperty(PropertyName = "vms_type")]
        public string VMSType { get; set; }
        [JsonProperty(PropertyName = "https_port_tool")]
        public string HttpsPortTool { get; set; }
        [JsonProperty(PropertyName = "reg_api_version")]
        public string RegAPIVersion { get; set; }
        [JsonProperty(PropertyName = "get_api_version")]
        public string GetAPIVersion { get; set; }
        [JsonProperty(PropertyName = "soft_version")]
        public string SoftVersion { get; set; }
    }

    public class ServerStatus
    {
        /// <summary>
        /// The JsonProperty attribute fixes the JSON key, so the lower-case C# name connection can
        /// change without affecting parsing.
        /// </summary>
        [JsonProperty(PropertyName = "connection")]
        public string connection { get; set; }
        [JsonProperty(PropertyName = "disk_free")]
        public string DiskFree { get; set; }
        [JsonProperty(PropertyName = "disk_total")]
        public string DiskTotal { get; set; }
        /// <summary>
        /// Each usage metric is a list of strings rather than a single value, and this class does
        /// not interpret the order of its elements.
        /// </summary>
        [JsonProperty(PropertyName = "cpu_usage_total")]
        public List<string> CPUUsageTotal { get; set; }
        [JsonProperty(PropertyName = "cpu_usage_ai")]
        public List<string> CPUUsageAI { get; set; }
        [JsonProperty(PropertyName = "memory_usage_total")]
        public List<string> MemoryUsageTotal { get; set; }
        [JsonProperty(PropertyName = "memory_usage_ai")]
        public List<string> MemoryUsageAI { get; set; }
        [JsonProperty(PropertyName = "disk_access")]
        public List<string> DiskAccess { get; set; }
        [JsonProperty(PropertyName = "network_usage")]
        public List<string> NetworkUsage { get; set; }
        /// <summary>
        /// OperatingSystem binds to the class declared in this namespace, not
        /// System.OperatingSystem, because a type in the enclosing namespace takes precedence over
        /// one imported by using System. Renaming or moving that class would change which type this
        /// list holds.
        /// </summary>
        [JsonProperty(PropertyName = "os_info")]
        public List<OperatingSystem> OperatingSystem { get; set; }
    }

    public class OperatingSystem
    {
        [JsonProperty(PropertyName = "rev")]
        public string Rev { get; set; }
        [JsonProperty(PropertyName = "windows_update")]
        public string WindowsUpdate { get; set; }
        [JsonProperty(PropertyName = "tamper_protection")]
        public string TamperProtection { get; set; }
        [JsonProperty(PropertyName = "fast_boot")]
        public string FastBoot { get; set; }
        [JsonProperty(PropertyName = "defrag")]
        public string Defrag { get; set; }
        [JsonProperty(PropertyName = "virtual_memory")]
        public string VirtualMemory { get; set; }
    }
}
