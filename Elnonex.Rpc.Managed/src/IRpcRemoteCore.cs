/*
 * Hands out proxies for remote interfaces and cuts them all off on Disconnect.
 */
using System;

namespace Elnonex.Rpc.Managed
{
    public interface IRpcRemoteCore
    {
        void Disconnect();
        IInterfaceProxy GetRemoteProxy(Guid groupGuid,Guid interfaceGuid);
    }
}
