/*
 * Gives read-only, forward-only Stream access to a native byte block passed in as a pointer and a
 * size. Read copies from the current position and moves it forward. Seek, Flush, Write and
 * SetLength throw NotSupportedException. Disposing only forgets the pointer, after which Read
 * throws ObjectDisposedException. The stream does not free the block, so the caller keeps it valid
 * while reading.
 */
using System;
using System.IO;
using System.Runtime;

#pragma warning disable CS0649

namespace VMS
{
	namespace Shared
	{
		public partial class NativeMemoryStream : Stream
		{
			private unsafe byte* _data;
			private ulong _size;
			private ulong _position;

			public unsafe NativeMemoryStream(byte* data, ulong size)
			{
				this._data = data;
				this._size = size;
				this._position = 0;
			}

			public override bool CanRead
			{
				get
				{
					return true;
				}
			}

			public override bool CanSeek
			{
				get
				{
					return false;
				}
			}

			public override bool CanWrite
			{
				get
				{
					return false;
				}
			}

			public override long Length
			{
				get
				{
					return (long)this._size;
				}
			}

			public override long Position
			{
				get
				{
					return (long)this._position;
				}
				set
				{
					// Goes through Seek, which throws, so setting Position always fails.
					this.Seek(value, SeekOrigin.Begin);
				}
			}

			/// <summary>
			/// Copies from the current position, never past the end of the native block; returns 0
			/// at the end.
			/// </summary>
			public override unsafe int Read(byte[] buffer, int offset, int count)
			{
				if (null == this._data)
				{
					throw new ObjectDisposedException(GetType().Name);
				}

				// The position only ever grows by the number of bytes copied, so it never passes
				// _size and this subtraction cannot wrap.
				ulong available = this._size - this._position;
				// The minimum is taken in ulong before casting to int, so the length never exceeds
				// count. Example: size 100, position 90, count 64 gives 10. At the end of the
				// block it gives 0.
				int length = (int)Math.Min((ulong)count, available);

				if (0 < length)
				{
					System.Runtime.InteropServices.Marshal.Copy((IntPtr)(this._data + this._position), buffer, offset, length);
					this._position += (ulong)length;
				}

				return length;
			}

			public override void Flush()
			{
				throw new NotSupportedException();
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long length)
			{
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}

			private unsafe void ReleaseData()
			{
				// Only clears the pointer. The memory itself is neither freed nor touched.
				this._data = null;
			}

			protected override void Dispose(bool disposing)
			{
				try
				{
					this.ReleaseData();
				}
				finally
				{
					// base.Dispose runs in finally so the Stream's own cleanup happens even if
					// ReleaseData throws.
					base.Dispose(disposing);
				}
			}
		};
	}
}

#pragma warning restore CS0649
