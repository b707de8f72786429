/*
 * Client-side call path: RemoteProxy holds a group id, an interface id and a shared transport, and
 * creates a RequestSerializer for each call. The caller fills the serializer's buffer.
 * RequestSerializer.SendRequest then pushes those bytes through the proxy to the transport and
 * reads the CallMethodResponse header at the front of the reply. It either throws according to the
 * error code or returns the rest of the reply. Once Disconnect is called, the proxy refuses every
 * further request.
 */
using MessagePack;
using System;
using System.Buffers;

namespace Elnonex.Rpc.Managed
{
    class RemoteProxy : IInterfaceProxy
    {
        IRpcCoreTransport _transport;

        public RemoteProxy(Guid groupId, Guid interfaceId, IRpcCoreTransport transport)
        {
            GroupId = groupId;
            InterfaceId = interfaceId;
            _transport = transport;
            // Connected from construction; Disconnect is one-way and nothing here sets this back
            // to true.
            IsConnected = true;
        }

        public bool IsConnected { get; private set; }
        
        public Guid GroupId { get; }
        
        public Guid InterfaceId { get; }

        public IRequestSerializer CreateRequestSerializer(int methodId)
        {
            return new RequestSerializer(methodId, this);
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public void SendRequest(ReadOnlyMemory<byte> input, out ReadOnlyMemory<byte> output)
        {
            // Checked before each call, so a proxy kept after RpcRemoteCore.Disconnect fails with
            // OrphanProxy instead of reaching the transport.
            if(!IsConnected)
            {
                throw new RpcException(RpcErrorCode.OrphanProxy, "Trying to call method for orphan proxy");
            }

            output = _transport.CallMethod(input);
        }
    }

    class RequestSerializer : IRequestSerializer
    {
        RemoteProxy _proxy;
        int _methodId;
        /// <summary>
        /// Owned by this serializer alone; it holds the request bytes the caller writes through
        /// GetBufferWriter.
        /// </summary>
        Elnonex.Serialization.ByteBufferWriter _parameterWriter;

        public RequestSerializer(int methodId, RemoteProxy proxy)
        {
            _proxy = proxy;
            _methodId = methodId;
            _parameterWriter = new Serialization.ByteBufferWriter(100);
        }

        public ISerializedResponse SendRequest(ref MessagePackWriter parameterWriter)
        {
            // The writer passed in is expected to sit on the buffer from GetBufferWriter; flushing
            // moves its pending bytes there before the buffer is read, otherwise the tail of the
            // request would be missing.
            parameterWriter.Flush();

            _proxy.SendRequest(_parameterWriter.GetReadOnlyMemory(), out var response);

            MessagePackReader messagePackReader = new MessagePackReader(response);

            RpcObjectsSerializer.Deserialize(ref messagePackReader, out Internal.CallMethodResponse rpcReturn);
            // Consumed is the header length, so the slice holds only the method's payload: for a
            // 40-byte reply with a 6-byte header, the caller gets the last 34 bytes.
            SerializedResponse serializedResponse = new SerializedResponse(response.Slice((int)messagePackReader.Consumed));

            switch(rpcReturn.ErrorCode)
            {
                case RpcErrorCode.InvalidMethodId : throw new RpcException(rpcReturn.ErrorCode, $"Invalid method id '{_methodId}'");
                case RpcErrorCode.InvalidGroupId: throw new RpcException(rpcReturn.ErrorCode, $"Invalid group id '{_proxy.GroupId}'"); ;
                case RpcErrorCode.InvalidMethodSignature: throw new RpcException(rpcReturn.ErrorCode, $"Invalid method signature '{_methodId}'"); ;
                case RpcErrorCode.RemoteException: throw new RpcRemoteException(rpcReturn.ErrorText);
                case RpcErrorCode.InvalidData: throw new RpcException(rpcReturn.ErrorCode, rpcReturn.ErrorText);
                case RpcErrorCode.InvalidMethodParameter: throw new RpcException(rpcReturn.ErrorCode, rpcReturn.ErrorText);
                case RpcErrorCode.Success:return serializedResponse; ;
                // Numbers that RpcErrorCode does not name survive the uint cast and end up here.
                default: throw new RpcException(rpcReturn.ErrorCode, $"Unknown response error code '{rpcReturn.ErrorCode}'"); 
            }
        }

        public IBufferWriter<byte> GetBufferWriter()
        {
            return _parameterWriter;
        }
    }
}
