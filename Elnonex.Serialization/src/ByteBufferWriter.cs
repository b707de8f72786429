/*
 * Collects bytes written through the IBufferWriter protocol into one growable array: a caller gets
 * room from GetMemory or GetSpan, writes at the current written count, calls Advance, and
 * GetReadOnlyMemory returns the written prefix.
 */
namespace Elnonex.Serialization
{
    using System;
    using System.Buffers;

    public class ByteBufferWriter : IBufferWriter<byte>
    {
        private byte[] _buffer;

        private int _written;

        public ByteBufferWriter(int initialCapacity = 100) 
        {
            _buffer = new byte[initialCapacity];
            _written = 0;
        }

        public int Length => _written;

        public void Advance(int count) 
        {
            _written += count;
        }

        public ReadOnlyMemory<byte> GetReadOnlyMemory()
        {
            return new ReadOnlyMemory<byte>(
                _buffer,
                0,
                _written);
        }

        public Memory<byte> GetMemory(int sizeHint = 0) 
        {
            if (sizeHint > 0)
            {
                // Grows to the larger of twice the written count and written plus hint, so 10
                // written with a hint of 50 gives 60 bytes; a hint of 0 never resizes.
                var nextSize = _written * 2;
                nextSize = Math.Max(nextSize, sizeHint + _written);
                Array.Resize(ref _buffer, nextSize);
            }
            return _buffer.AsMemory(_written);
        }

        public Span<byte> GetSpan(int sizeHint = 0) 
        {
            return GetMemory(sizeHint).Span;
        }
    }
}
