/*
 * Exceptions raised on the calling side: RpcException carries the error code from the reply, and
 * RpcRemoteException marks a failure reported by the remote method.
 */
using System;

namespace Elnonex.Rpc.Managed
{
    public class RpcException : Exception
    {
        public RpcException(RpcErrorCode error, string text) : base(text)
        {
            RpcErrorCode = error;
        }

        public RpcErrorCode RpcErrorCode { get; }
    }

    public class RpcRemoteException : RpcException
    {
        public RpcRemoteException(string text) : base(RpcErrorCode.RemoteException,text)
        {

        }
    }
}
