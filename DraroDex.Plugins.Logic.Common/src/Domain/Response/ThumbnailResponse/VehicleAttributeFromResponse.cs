/*
 * Wraps VehicleAttributeResponseItem in DefaultResponse and creates an empty item as ResultBody in
 * the constructor.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class VehicleAttributeFromResponse : DefaultResponse<VehicleAttributeResponseItem>
    {
        public VehicleAttributeFromResponse()
        {
             ResultBody = new VehicleAttributeResponseItem();
        }
       
    }
    
}
