/*
 * Wraps the reply bytes that follow the response header, as sliced by RequestSerializer, without
 * copying or parsing them.
 */
using System;

namespace Elnonex.Rpc.Managed
{
    class SerializedResponse : ISerializedResponse
    {
        ReadOnlyMemory<byte> _returnReadOnlyMemory;
        
        public SerializedResponse(ReadOnlyMemory< byte> mem)
        {
            _returnReadOnlyMemory = mem;
        }
        
        public ReadOnlyMemory<byte> GetReadOnlyMemory()
        {
            return _returnReadOnlyMemory;
        }
    }
}
