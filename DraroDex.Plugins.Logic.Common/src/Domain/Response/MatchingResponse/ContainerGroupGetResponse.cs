/*
 * Models the reply to a container group query: DefaultResponse wraps a body whose groups list
 * holds each group's id, name and app type as strings.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class ContainerGroupGetResponse : DefaultResponse<ContainerGroupGetResponseBody>
    {
        public ContainerGroupGetResponse()
        {
            ResultBody = new ContainerGroupGetResponseBody();
        }
    }

    public class ContainerGroupGetResponseBody
    {
        [JsonProperty(PropertyName = "groups")]
        public List<ContainerGroupGetResponseItem> ContainerGroups { get; set; }

        /// <summary>
        /// Creating the list here means a reply without groups yields an empty list, not null;
        /// Newtonsoft.Json by default adds parsed items to an existing list instead of replacing
        /// it.
        /// </summary>
        public ContainerGroupGetResponseBody()
        {
            ContainerGroups = new List<ContainerGroupGetResponseItem>();
        }
    }

    public class ContainerGroupGetResponseItem
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupID { get; set; }
        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }
        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }
    }
}
