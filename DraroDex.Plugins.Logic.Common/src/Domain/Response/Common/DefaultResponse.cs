/*
 * Adds a typed result_body to BaseResponse. Subclasses choose T and create the body in their
 * constructors.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Common
{
    public abstract class DefaultResponse<T>:BaseResponse
    {
        [JsonProperty(PropertyName = "result_body")]
        public T ResultBody { get; set; }
    }
}
