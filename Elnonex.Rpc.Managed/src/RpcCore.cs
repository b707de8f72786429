/*
 * Server-side dispatcher: stubs are registered in a two-level map of group id to interface id.
 * CallMethod decodes a CallMethodRequest header, finds the matching stub, and lets it read the
 * remaining arguments and write the reply. Failures become a CallMethodResponse carrying an error
 * code. The map is guarded by a lock on itself, so registration and lookup can run on different
 * threads; the stub call itself runs outside that lock.
 */
using MessagePack;
using MessagePack.Internal;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Elnonex.Rpc.Managed
{
    public class RpcCore : IRpcCoreTransport, IRpcCore
    {
        Dictionary<Guid, Dictionary<Guid, IInterfaceStub>> _groupStubDictionary = new Dictionary<Guid, Dictionary<Guid, IInterfaceStub>>();
        public void RegisterGlobalStub(Guid groupId, IInterfaceStub stub)
        {
            lock (_groupStubDictionary)
            {
                if (!_groupStubDictionary.TryGetValue(groupId, out var interfaceGuidDictionary))
                {
                    interfaceGuidDictionary = new Dictionary<Guid, IInterfaceStub>();
                    _groupStubDictionary.Add(groupId,interfaceGuidDictionary);
                }

                Guid interfaceGuid = stub.GetInterfaceId();
                // A second stub for the same group and interface id is dropped silently; the first
                // one registered stays in use.
                if (!interfaceGuidDictionary.ContainsKey(interfaceGuid))
                {
                    interfaceGuidDictionary.Add(interfaceGuid, stub);
                }
            }
        }

        public void UnregisterGlobalStub(Guid groupGuid, IInterfaceStub stub)
        {
            throw new NotImplementedException();
        }

        public ReadOnlyMemory<byte> CallMethod(ReadOnlyMemory<byte> input)
        {
            return ExecuteCallMethod(input);
        }

        ReadOnlyMemory<byte> ExecuteCallMethod(ReadOnlyMemory<byte> input)
        {
            Serialization.ByteBufferWriter byteBufferWriter = new Serialization.ByteBufferWriter(100);
            MessagePackWriter returnWriter = new MessagePackWriter(byteBufferWriter);
            // Stays null on success, and then the reply is only what the stub wrote; the calling
            // side parses a CallMethodResponse from the front, so the stub's output is expected to
            // start with one.
            Internal.CallMethodResponse? error = null;

            try
            {
                MessagePackReader reader = new MessagePackReader(input);
                Internal.CallMethodRequest getPromCallParameters;
                RpcObjectsSerializer.Deserialize(ref reader, out getPromCallParameters);

                IInterfaceStub? interfaceStub = TryGetStub(getPromCallParameters.GroupId,getPromCallParameters.InterfaceId);
                if (interfaceStub == null)
                {
                    error = new Internal.CallMethodResponse();
                    // Reported as InvalidGroupId whether the group id or only the interface id was
                    // unknown.
                    error.ErrorCode = RpcErrorCode.InvalidGroupId;
                }
                else
                {
                    // The reader is left just past the request header, so the stub starts reading
                    // at the method arguments.
                    interfaceStub.CallMethod(getPromCallParameters.MethodId, getPromCallParameters.Signature, ref reader,ref returnWriter);
                }
            }
            catch(Exception ex)
            {
                // A fresh buffer throws away whatever the stub wrote before failing, so the error
                // response is not appended to half a reply.
                byteBufferWriter = new Serialization.ByteBufferWriter(100);
                returnWriter = new MessagePackWriter(byteBufferWriter);
                error = new Internal.CallMethodResponse();
                // Every exception, including one thrown by the stub, is reported as InvalidData
                // with the exception message as its text.
                error.ErrorCode = RpcErrorCode.InvalidData;
                error.ErrorText = ex.Message;
            }

            if(error != null)
            {
                RpcObjectsSerializer.Serialize(ref returnWriter, error);
            }

            // Without Flush, bytes still held by the MessagePackWriter would not reach
            // byteBufferWriter and the returned memory would be short.
            returnWriter.Flush();

            Debug.WriteLine($"{DateTime.Now}: CallMethod returned {byteBufferWriter.Length} bytes");
            return byteBufferWriter.GetReadOnlyMemory();
        }

        IInterfaceStub? TryGetStub(Guid groupGuid, Guid interfaceGuid)
        {
            lock(_groupStubDictionary)
            {
                if(!_groupStubDictionary.TryGetValue(groupGuid,out var interfaceGuidDictionary))
                {
                    return null;
                }

                if(interfaceGuidDictionary.TryGetValue(interfaceGuid, out var interfaceStub))
                {
                    return interfaceStub;
                }

                return null;
            }
        }
    }
}
