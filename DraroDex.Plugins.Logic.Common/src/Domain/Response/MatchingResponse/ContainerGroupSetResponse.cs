/*
 * Models the reply to setting a container group: DefaultResponse wraps a body that carries only
 * the resulting group_id string, and the constructor creates that body empty.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class ContainerGroupSetResponse : DefaultResponse<ContainerGroupSetResponseBody>
    {
        public ContainerGroupSetResponse()
        {
            this.ResultBody = new ContainerGroupSetResponseBody();
        }
       
    }

    public class ContainerGroupSetResponseBody
    {
        [JsonProperty(PropertyName = "group_id")]
        public string GroupID { get; set; }
    }
}
