/*
 * Request body that carries only a user name, under user_name, for setting free-text search
 * permission.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest
{
    public class SetFreeTextSearchPermissionRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "user_name")]
        public string UserName { get; set; }
    }
}
