/*
 * Contracts for the serving side: the error codes carried in replies, and a stub that dispatches a
 * call by method id and signature.
 */
using System;

namespace Elnonex.Rpc.Managed
{
    public enum RpcErrorCode
    {
        Success = 0,
        InvalidGroupId = 101,
        InvalidMethodId = 102,
        RemoteException = 103,
        OrphanProxy = 104,
        InvalidData = 105,
        InvalidMethodSignature = 106,
        InvalidMethodParameter = 107
    };

    public interface IInterfaceStub
    {
        Guid GetInterfaceId();
        void CallMethod(int methodId, int signature, ref MessagePack.MessagePackReader reader, ref MessagePack.MessagePackWriter writer);
    }
}
