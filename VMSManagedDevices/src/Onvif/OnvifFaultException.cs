/*
 * Turns a received SOAP MessageFault into a FaultException that carries the fault's reason and
 * code.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace VMSManagedDevices.Onvif
{
	public class OnvifFaultException : FaultException
    {
		public OnvifFaultException(MessageFault fault)
			: base(fault.Reason, fault.Code, null)
		{
		}
	}
}
