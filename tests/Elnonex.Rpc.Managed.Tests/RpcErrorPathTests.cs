/*
 * Runs calls through the in-process RPC path and checks how each kind of failure reaches the
 * caller. Connect registers the generated IMulticastDnsManager stub on a new RpcCore and wraps it
 * in an RpcRemoteCore; tests then call through generated proxies or send a bare call header with
 * Call. Each test expects an RpcException with a given RpcErrorCode and often a given message, for
 * a wrong group, interface, method, signature, payload or a failing implementation. Other tests
 * cover how Disconnect orphans cached proxies and which of two stubs for one interface serves. The
 * counting Manager shows whether a rejected call ever reached the implementation.
 */
using System;
using Elnonex.Rpc.Managed;
using Elnonex.Rpc.Managed.Internal;
using MessagePack;
using SystemReports;
using Xunit;

namespace Elnonex.Rpc.Managed.Tests
{
    public class RpcErrorPathTests
    {
        /// <summary>
        /// Group that Connect registers the stub under; tests pass a fresh Guid when they need a
        /// group the core does not know.
        /// </summary>
        static readonly Guid Group = new Guid("00000000-0000-0000-0000-000000000001");

        /// <summary>
        /// Implementation that counts Terminate calls and, when Throw is set, fails
        /// UpdateConfiguration with that exception, so a test can see whether and how a call got
        /// through.
        /// </summary>
        class Manager : IMulticastDnsManager
        {
            public Exception Throw;
            public int Terminated;

            public void Terminate()
            {
                Terminated++;
            }

            public void UpdateConfiguration(MulticastDnsConfiguration configuration)
            {
                if (Throw != null)
                    throw Throw;
            }
        }

        /// <summary>
        /// Claims the manager's interface id but writes a value into the response before throwing,
        /// so the error path is tested after output has already begun.
        /// </summary>
        class PartlyWritingStub : IInterfaceStub
        {
            public Guid GetInterfaceId() => Stub_IMulticastDnsManager.InterfaceId;

            public void CallMethod(int methodId, int signature, ref MessagePackReader reader, ref MessagePackWriter writer)
            {
                writer.Write(42);
                throw new InvalidOperationException("stub failed");
            }
        }

        /// <summary>
        /// The stub is registered before the remote core is made; every proxy a test gets comes
        /// from this remote core.
        /// </summary>
        static RpcRemoteCore Connect(IMulticastDnsManager manager)
        {
            var core = new RpcCore();
            core.RegisterGlobalStub(Group, Stub_IMulticastDnsManager.CreateStub(manager));
            return new RpcRemoteCore(core);
        }

        /// <summary>Sends a bare call header the way the generated proxy writes it.</summary>
        static void Call(IInterfaceProxy proxy, int methodId, int signature)
        {
            // Only the header is written, with no arguments, so the server sees just the group,
            // interface, method and signature ids.
            IRequestSerializer requestSerializer = proxy.CreateRequestSerializer(methodId);
            var writer = new MessagePackWriter(requestSerializer.GetBufferWriter());
            RpcObjectsSerializer.Serialize(ref writer, new CallMethodRequest
            {
                GroupId = proxy.GroupId,
                InterfaceId = proxy.InterfaceId,
                MethodId = methodId,
                Signature = signature
            });
            requestSerializer.SendRequest(ref writer);
        }

        [Fact]
        public void ServerRejectsUnknownGroupMethodAndSignature()
        {
            var manager = new Manager();
            RpcRemoteCore remote = Connect(manager);

            var unknownGroup = Assert.Throws<RpcException>(() =>
                    Proxy_IMulticastDnsManager.CreateProxy(Guid.NewGuid(), remote).Terminate());
            Assert.Equal(RpcErrorCode.InvalidGroupId, unknownGroup.RpcErrorCode);

            // A known group with an unknown interface id is reported with the same InvalidGroupId
            // code, not a code of its own.
            var unknownInterface = Assert.Throws<RpcException>(() => Call(remote.GetRemoteProxy(Group, Guid.NewGuid()), 1, 2));
            Assert.Equal(RpcErrorCode.InvalidGroupId, unknownInterface.RpcErrorCode);

            IInterfaceProxy proxy = remote.GetRemoteProxy(Group, Stub_IMulticastDnsManager.InterfaceId);
            // Method id 7 is not a method of the interface; the message names the id.
            var unknownMethod = Assert.Throws<RpcException>(() => Call(proxy, 7, 2));
            Assert.Equal(RpcErrorCode.InvalidMethodId, unknownMethod.RpcErrorCode);
            Assert.Equal("Invalid method id '7'", unknownMethod.Message);

            // Method 1 exists, but signature 3 does not match it.
            var badSignature = Assert.Throws<RpcException>(() => Call(proxy, 1, 3));
            Assert.Equal(RpcErrorCode.InvalidMethodSignature, badSignature.RpcErrorCode);

            // None of the rejected calls reached the implementation.
            Assert.Equal(0, manager.Terminated);
        }

        [Fact]
        public void ThrowingImplementationIsReportedAsInvalidMethodParameter()
        {
            // The implementation's exception crosses the call as InvalidMethodParameter and keeps
            // its message.
            RpcRemoteCore remote = Connect(new Manager { Throw = new InvalidOperationException("no advertiser") });
            IMulticastDnsManager proxy = Proxy_IMulticastDnsManager.CreateProxy(Group, remote);

            var exception = Assert.Throws<RpcException>(() => proxy.UpdateConfiguration(new MulticastDnsConfiguration()));

            Assert.Equal(RpcErrorCode.InvalidMethodParameter, exception.RpcErrorCode);
            Assert.Equal("no advertiser", exception.Message);
        }

        [Fact]
        public void StubFailingAfterAPartialWriteIsReportedAsInvalidData()
        {
            var core = new RpcCore();
            // Registered directly rather than through Connect, because this stub is not a
            // generated one.
            core.RegisterGlobalStub(Group, new PartlyWritingStub());
            IMulticastDnsManager proxy = Proxy_IMulticastDnsManager.CreateProxy(Group, new RpcRemoteCore(core));

            var exception = Assert.Throws<RpcException>(() => proxy.Terminate());

            // The 42 already written does not come back as a result; the caller gets InvalidData
            // with the stub's message.
            Assert.Equal(RpcErrorCode.InvalidData, exception.RpcErrorCode);
            Assert.Equal("stub failed", exception.Message);
        }

        [Fact]
        public void UndecodableRequestIsReportedAsInvalidData()
        {
            RpcRemoteCore remote = Connect(new Manager());
            IRequestSerializer requestSerializer = remote.GetRemoteProxy(Group, Stub_IMulticastDnsManager.InterfaceId).CreateRequestSerializer(1);

            var exception = Assert.Throws<RpcException>(() =>
            {
                var writer = new MessagePackWriter(requestSerializer.GetBufferWriter());
                // A string stands where the call header is expected, so the header cannot be
                // decoded.
                writer.Write("not a call header");
                requestSerializer.SendRequest(ref writer);
            });

            Assert.Equal(RpcErrorCode.InvalidData, exception.RpcErrorCode);
            // Only a non-empty message is required, because its text comes from the decoder.
            Assert.False(string.IsNullOrEmpty(exception.Message));
        }

        [Fact]
        public void DisconnectOrphansCachedProxiesAndLaterLookupsReconnect()
        {
            var manager = new Manager();
            RpcRemoteCore remote = Connect(manager);
            IInterfaceProxy proxy = remote.GetRemoteProxy(Group, Stub_IMulticastDnsManager.InterfaceId);
            // Proxies are cached per group and interface: the same lookup returns the same object.
            Assert.Same(proxy, remote.GetRemoteProxy(Group, Stub_IMulticastDnsManager.InterfaceId));

            remote.Disconnect();

            // After Disconnect the cached proxy is no longer connected, and a generated proxy
            // built on it fails with OrphanProxy before anything reaches the manager.
            Assert.False(proxy.IsConnected);
            var orphan = Assert.Throws<RpcException>(() => new Proxy_IMulticastDnsManager(proxy).Terminate());
            Assert.Equal(RpcErrorCode.OrphanProxy, orphan.RpcErrorCode);
            Assert.Equal(0, manager.Terminated);

            // A new lookup on the same remote core connects again, so Disconnect does not end the
            // remote core itself.
            Proxy_IMulticastDnsManager.CreateProxy(Group, remote).Terminate();
            Assert.Equal(1, manager.Terminated);
        }

        [Fact]
        public void FirstStubRegisteredForAnInterfaceKeepsServing()
        {
            var first = new Manager();
            var second = new Manager();
            var core = new RpcCore();
            core.RegisterGlobalStub(Group, Stub_IMulticastDnsManager.CreateStub(first));
            // A second stub for the same group and interface is accepted without an error, but the
            // call still goes to the first.
            core.RegisterGlobalStub(Group, Stub_IMulticastDnsManager.CreateStub(second));

            Proxy_IMulticastDnsManager.CreateProxy(Group, new RpcRemoteCore(core)).Terminate();

            Assert.Equal(1, first.Terminated);
            Assert.Equal(0, second.Terminated);
        }
    }
}
