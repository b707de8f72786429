/*
 * Client-side cache of proxies keyed by group id and then interface id, all sharing one transport.
 * GetRemoteProxy returns the same proxy for repeated ids until Disconnect, which marks every
 * cached proxy as disconnected. Proxies handed out earlier then throw OrphanProxy. All access goes
 * through a lock on the dictionary.
 */
using System;
using System.Collections.Generic;

namespace Elnonex.Rpc.Managed
{
    public class RpcRemoteCore : IRpcRemoteCore
    {
        Dictionary<Guid, Dictionary<Guid, RemoteProxy>> _groupProxyDictionary = new Dictionary<Guid, Dictionary<Guid, RemoteProxy>>();
        IRpcCoreTransport _transport;

        public RpcRemoteCore(IRpcCoreTransport transport)
        {
            _transport = transport;
        }

        public void Disconnect()
        {
            lock(_groupProxyDictionary)
            {
                foreach(var groupDict in _groupProxyDictionary)
                {
                    foreach(var interfaceProxy in groupDict.Value)
                    {
                        interfaceProxy.Value.Disconnect();
                    }
                }

                // Clearing the dictionary means later lookups create fresh, connected proxies.
                _groupProxyDictionary.Clear();
            }
        }

        public IInterfaceProxy GetRemoteProxy(Guid groupGuid,Guid interfaceGuid)
        {
            lock(_groupProxyDictionary)
            {
                if(!_groupProxyDictionary.TryGetValue(groupGuid,out var interfaceGuidDictionary))
                {
                    interfaceGuidDictionary = new Dictionary<Guid, RemoteProxy>();
                    _groupProxyDictionary.Add(groupGuid,interfaceGuidDictionary);
                }

                if (!interfaceGuidDictionary.TryGetValue(interfaceGuid, out var proxy))
                {
                    // Created lazily on first request; nothing reaches the transport at this
                    // point.
                    proxy = new RemoteProxy(groupGuid,interfaceGuid, _transport);
                    interfaceGuidDictionary.Add(interfaceGuid, proxy);
                }

                return proxy;
            }
        }
    }
}
