/*
 * Registration of server-side stubs, keyed by group id and then by the id each stub reports.
 */
using System;

namespace Elnonex.Rpc.Managed
{
    public interface IRpcCore
    {
        void RegisterGlobalStub(Guid groupGuid, IInterfaceStub stub);
        void UnregisterGlobalStub(Guid groupGuid, IInterfaceStub stub);
    }
}
