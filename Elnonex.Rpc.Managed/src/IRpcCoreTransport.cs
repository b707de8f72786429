/*
 * Moves one serialized request to the serving side and synchronously returns its serialized reply;
 * the factory supplies such a transport.
 */
using System;

namespace Elnonex.Rpc.Managed
{
    public interface IRpcCoreTransport
    {
        ReadOnlyMemory<byte> CallMethod(ReadOnlyMemory<byte> input);
    }

    public interface IRpcCoreTransportFactory
    {
        IRpcCoreTransport GetCoreTransport();
    }
}
