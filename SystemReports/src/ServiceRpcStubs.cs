/*
 * Carries IMulticastDnsManager calls across the RPC layer. The proxy encodes each call as a
 * CallMethodRequest with a method id and signature, followed by any arguments, and sends it. The
 * stub on the other side matches the same ids, decodes the arguments, invokes the real object and
 * writes a CallMethodResponse. Both sides use the same interface GUID. The pairs 1/2 for Terminate
 * and 2/9 for UpdateConfiguration must agree on both sides for a call to be dispatched.
 */
using System;
using System.Buffers;
using Elnonex.Rpc.Managed;
using Elnonex.Rpc.Managed.Internal;
using System.Collections.Concurrent;
using MessagePack; 
using Elnonex.Serialization;
using SystemReports;


namespace SystemReports {
	public class Stub_IMulticastDnsManager : IInterfaceStub
	{
		public static IInterfaceStub CreateStub(IMulticastDnsManager obj)
		{
			return new Stub_IMulticastDnsManager(obj);
		}
		public Stub_IMulticastDnsManager(IMulticastDnsManager obj)
		{
			_object = obj;
		}
		
		#region IInterfaceStub
		
		public Guid GetInterfaceId()
		{
			return InterfaceId;
		}
		
		/// <summary>
		/// Every path writes exactly one response: success paths serialize it and return early,
		/// while other paths set an error code and fall through to the final write.
		/// </summary>
		public void CallMethod( int methodId, int signature, ref MessagePackReader reader, ref MessagePackWriter writer)
		{
			CallMethodResponse response = new CallMethodResponse();
			
			try
			{
				switch(methodId)
				{
					case 1:
					{
						if(signature != 2)
						{
							response.ErrorCode = RpcErrorCode.InvalidMethodSignature;
						}
						else
						{
							// On the local manager this cancels its worker and joins it, so the
							// call returns only after that thread has ended.
							_object.Terminate();
							RpcObjectsSerializer.Serialize(ref writer, response);
							return;
						}
						
						break;
					}
					
					case 2:
					{
						if(signature != 9)
						{
							response.ErrorCode = RpcErrorCode.InvalidMethodSignature;
						}
						else
						{
							MulticastDnsConfiguration configuration;
							// A nil on the wire yields null, which is forwarded as is.
							MulticastDnsSerializer.Deserialize(ref reader, out configuration);
							_object.UpdateConfiguration(configuration);
							RpcObjectsSerializer.Serialize(ref writer, response);
							return;
						}
						
						break;
					}
					
					
					default:
					{
						response.ErrorCode = RpcErrorCode.InvalidMethodId;
						break;
					}
				}
			}
			catch(Exception exception)
			{
				// Failures while decoding arguments and exceptions thrown by the target method are
				// both reported with this code and the exception message.
				response.ErrorCode = RpcErrorCode.InvalidMethodParameter;
				response.ErrorText = exception.Message;
			}
			
			RpcObjectsSerializer.Serialize(ref writer, response);
		}

		#endregion
		
		#region Class members

		private IMulticastDnsManager _object;
		public static readonly Guid InterfaceId = new Guid("31048cf6-7e2e-47a4-a3b0-3b67567d43d1");
		#endregion
		
	}
	
	public class Proxy_IMulticastDnsManager : IMulticastDnsManager
	{			
		#region Class members
		
		private IInterfaceProxy _proxy;
		public static readonly Guid InterfaceId = new Guid("31048cf6-7e2e-47a4-a3b0-3b67567d43d1");
		
		public static IMulticastDnsManager CreateProxy(Guid groupGuid, IRpcRemoteCore core)
		{
			return new Proxy_IMulticastDnsManager(core.GetRemoteProxy(groupGuid, InterfaceId));
		}
		
		#endregion
		
		#region Construction
		
		public Proxy_IMulticastDnsManager(IInterfaceProxy proxy)
		{
			_proxy = proxy;
		}
		
		#endregion
		
		#region IMulticastDnsManager implementation
		
		public void Terminate()
		{
			IRequestSerializer requestSerializer = _proxy.CreateRequestSerializer(1);
			MessagePackWriter writer = new MessagePackWriter(requestSerializer.GetBufferWriter());

			CallMethodRequest request = new CallMethodRequest{
				GroupId = _proxy.GroupId,
				InterfaceId = _proxy.InterfaceId,
				MethodId = 1, 
				Signature = 2, 
			};		
			
			RpcObjectsSerializer.Serialize(ref writer, request);

			requestSerializer.SendRequest(ref writer);
		}
		
		public void UpdateConfiguration(MulticastDnsConfiguration configuration)
		{
			IRequestSerializer requestSerializer = _proxy.CreateRequestSerializer(2);
			MessagePackWriter writer = new MessagePackWriter(requestSerializer.GetBufferWriter());

			CallMethodRequest request = new CallMethodRequest{
				GroupId = _proxy.GroupId,
				InterfaceId = _proxy.InterfaceId,
				MethodId = 2, 
				Signature = 9, 
			};		
			
			RpcObjectsSerializer.Serialize(ref writer, request);

			// Arguments follow the request header in the order the stub reads them.
			MulticastDnsSerializer.Serialize(ref writer, configuration);

			requestSerializer.SendRequest(ref writer);
		}
		
		#endregion
		
	}
}
