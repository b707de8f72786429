/*
 * Contracts for the calling side: a proxy hands out one request serializer per method call, the
 * caller writes into its buffer, then SendRequest returns the reply bytes.
 */
using MessagePack;
using System;
using System.Buffers;

namespace Elnonex.Rpc.Managed
{
    public interface IInterfaceProxy
    {
        bool IsConnected { get; }

        Guid GroupId { get; }

        Guid InterfaceId { get; }
        IRequestSerializer CreateRequestSerializer(int methodId);
    }

    public interface IRequestSerializer
    {
        IBufferWriter<byte> GetBufferWriter();

        ISerializedResponse SendRequest(ref MessagePackWriter writer);
    }

    public interface ISerializedResponse
    {
        ReadOnlyMemory<byte> GetReadOnlyMemory();
    }
}
