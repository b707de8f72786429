/*
 * Reads and writes Shift_JIS text on a shared stream. A read takes a two-byte big-endian length
 * first, then that many bytes. A write sends only the encoded bytes and returns their count plus
 * two.
 */
using System.Text;
using System.IO;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public class StreamString
    {
        private Stream _IOStream;
        private Encoding _Encoding = Encoding.GetEncoding("Shift_JIS");
        
        public StreamString(Stream ioStream)
        {
            _IOStream = ioStream;
        }

        public string ReadStringFromCpp()
        {
            int ret = 0;
            // High byte first. Example: bytes 0x01 0x02 give 1 × 256 + 2 = 258.
            ret = _IOStream.ReadByte() * 256;
            ret += _IOStream.ReadByte();
            byte[] inBuffer = new byte[ret];
            // Read can return fewer bytes than asked for, so only count bytes are decoded.
            int count = _IOStream.Read(inBuffer, 0, ret);
            string instring = _Encoding.GetString(inBuffer, 0, count);
            return instring;
        }

        public int WriteStringToCpp(string outString)
        {
            byte[] outBuffer = _Encoding.GetBytes(outString);
            int len = outBuffer.Length;
            _IOStream.Write(outBuffer, 0, len);
            _IOStream.Flush();
            // The two extra bytes in the return value are not written by this method.
            return outBuffer.Length+2;
        }
    }
}
