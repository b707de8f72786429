/*
 * Turns a salt into a Base64 key blob and packs or unpacks ASCII text with that blob through a
 * native library, picking its 64- or 32-bit build by pointer size; it also converts images and
 * makes random strings. The blob from AES256PackUK is what AES256Encrypt and AES256Decrypt take as
 * their second argument, and AES256Decrypt takes the Base64 form that AES256Encrypt returns. Each
 * native call writes into a 1024-byte buffer and returns how many bytes it wrote, and only that
 * many are copied out. In the three text methods any exception is logged and becomes null.
 */
using System;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public static class CryptoHelper
    {
        #region public methods
        /// <summary>
        /// Returns null for a null or empty salt. Otherwise it passes the salt's ASCII bytes to the
        /// native PackUK for the current bitness and Base64-encodes the bytes it reports.
        /// </summary>
        public static string AES256PackUK(string salt)
        {
            if (String.IsNullOrEmpty(salt))
                return null;

            try
            {
                byte[] passwordDataU = System.Text.Encoding.ASCII.GetBytes(salt);
                byte[] packuk = new byte[1024];
                int ret = 1;

                if (IntPtr.Size == 8) // 64-bit
                {
                    ret = AI64Utils.PackUK(passwordDataU, passwordDataU.Length, packuk);
                }
                else if (IntPtr.Size == 4) // 32-bit
                {
                    ret = AI32Utils.PackUK(passwordDataU, passwordDataU.Length, packuk);
                }

                // Keeps only the count the native call reports, not the whole 1024-byte buffer. A
                // negative count makes this allocation throw, and the catch below turns that into
                // null.
                byte[] tempPackuk = new byte[ret];
                for (int i = 0; i < ret; i++)
                {
                    tempPackuk[i] = packuk[i];
                }

                return Convert.ToBase64String(tempPackuk);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// The salt here must be the Base64 blob from AES256PackUK, not the raw salt. Bad Base64
        /// throws FormatException and ends in null. Text is turned into ASCII bytes first, so any
        /// character outside ASCII becomes '?' before packing.
        /// </summary>
        public static string AES256Encrypt(string pwd, string salt)
        {
            if (String.IsNullOrEmpty(pwd))
                return null;

            try
            {                
                byte[] packuk = Convert.FromBase64String(salt);
                byte[] passwordData = Encoding.ASCII.GetBytes(pwd);
                byte[] outData = new byte[1024];

                int ret = 1;
                if (IntPtr.Size == 8) // 64-bit
                {
                    ret = AI64Utils.Pack(passwordData, passwordData.Length, outData, packuk, packuk.Length);  
                }
                else if (IntPtr.Size == 4) // 32-bit
                {
                    ret = AI32Utils.Pack(passwordData, passwordData.Length, outData, packuk, packuk.Length);  
                }

                byte[] tempOutData = new byte[ret];
                Array.Copy(outData, tempOutData, ret);

                return Convert.ToBase64String(tempOutData);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Only a null instring returns early. An empty string decodes to zero bytes and is still
        /// handed to UnPack. The unpacked bytes are read back as ASCII.
        /// </summary>
        public static string AES256Decrypt(string instring, string packUK)
        {
            if (instring == null)
                return null;

            try
            {
                byte[] packUKData = Convert.FromBase64String(packUK);
                byte[] inData = Convert.FromBase64String(instring); 
                byte[] outData = new byte[1024];

                int ret = 1;
                if (IntPtr.Size == 8) // 64-bit
                {
                    ret = AI64Utils.UnPack(inData, inData.Length, outData, packUKData, packUKData.Length);
                }
                else if (IntPtr.Size == 4) // 32-bit
                {
                    ret = AI32Utils.UnPack(inData, inData.Length, outData, packUKData, packUKData.Length);
                }

                byte[] tempOutData = new byte[ret];
                Array.Copy(outData, tempOutData, ret);

                return Encoding.ASCII.GetString(tempOutData);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Decodes Base64, loads it as a GDI+ image, then saves it again in the format it was read
        /// in. The bytes returned are a new encoding, not the decoded input. Bad Base64 or image
        /// data throws here, since this method has no catch.
        /// </summary>
        public static byte[] Base64ToByteArray(string base64String)
        {
            Bitmap bitmap = null;
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64String)))
            {
                ms.Position = 0;
                bitmap = (Bitmap)Image.FromStream(ms);
                if (bitmap != null)
                {
                    return BitmapToByteArray(bitmap);
                }

            }
            return null;
        }

        /// <summary>
        /// RawFormat is the format the bitmap was loaded from, so it is written back in that same
        /// format.
        /// </summary>
        public static byte[] BitmapToByteArray(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, bitmap.RawFormat);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Builds a string of 5 to 9 characters, since NextRandom's upper bound is exclusive. Each
        /// character comes from the 62 letters and digits, drawn with a cryptographic generator.
        /// </summary>
        public static string RandomString()
        {

            using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
            {
                string allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
                StringBuilder sb = new StringBuilder();
                var length = NextRandom(rand, 5, 10);

                for (var i = 0; i < length; i++)
                {
                    var index = NextRandom(rand, 0, allowedChars.Length);
                    sb.Append(allowedChars.Substring(index, 1));
                }

                return sb.ToString();
            }

        }
        /// <summary>
        /// Encodes the bitmap as PNG in memory and loads it into a WPF BitmapImage. OnLoad makes
        /// EndInit read every pixel at once, so the image still works after the using block closes
        /// the stream.
        /// </summary>
        public static ImageSource ConvertBitmapToImageSource(Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                memory.Seek(0, SeekOrigin.Begin);
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns a value in [minValue, maxValue) with no modulo bias. Draws at or above limit,
        /// the largest multiple of range that fits in a uint, are thrown away and drawn again.
        /// Example: for range 62, 4294967295 % 62 is 3, so limit is 4294967292. Values 0 to
        /// 4294967291 are kept, which gives 69273666 of each residue.
        /// </summary>
        private static int NextRandom(RandomNumberGenerator rand, int minValue, int maxValue)
        {
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            byte[] buffer = new byte[4];
            uint value;
            do
            {
                rand.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            }
            while (value >= limit);

            return (int)(minValue + value % range);
        }
        #endregion
    }
    /// <summary>
    /// P/Invoke entry points of the 64-bit native library. Each one reads insize bytes from indata,
    /// writes into outdata and returns the number of bytes written, as CryptoHelper uses it.
    /// </summary>
    public class AI64Utils
    {
        private const string AIUtility64 = @"\AIUtility\64\AIUtility64.dll";

        [System.Runtime.InteropServices.DllImport(AIUtility64, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "PackUK")]
        internal extern static int PackUK(byte[] indata, int insize, byte[] outdata);

        [System.Runtime.InteropServices.DllImport(AIUtility64, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Pack")]
        internal extern static int Pack(byte[] indata, int insize, byte[] outdata, byte[] p, int psize);

        [System.Runtime.InteropServices.DllImport(AIUtility64, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "UnPack")]
        internal extern static int UnPack(byte[] indata, int insize, byte[] outdata, byte[] p, int psize);
    }
    /// <summary>
    /// Same entry points for the 32-bit build. CryptoHelper picks between the two classes with
    /// IntPtr.Size.
    /// </summary>
    public class AI32Utils
    {
        private const string AIUtility32 = @"\AIUtility\32\AIUtility32.dll";

        [System.Runtime.InteropServices.DllImport(AIUtility32, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "PackUK")]
        internal extern static int PackUK(byte[] indata, int insize, byte[] outdata);

        [System.Runtime.InteropServices.DllImport(AIUtility32, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Pack")]
        internal extern static int Pack(byte[] indata, int insize, byte[] outdata, byte[] p, int psize);

        [System.Runtime.InteropServices.DllImport(AIUtility32, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "UnPack")]
        internal extern static int UnPack(byte[] indata, int insize, byte[] outdata, byte[] p, int psize);

        /// <summary>
        /// Win32 call that moves the mouse pointer to the given screen coordinates. It returns
        /// false on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern bool SetCursorPos(int X, int Y);
    }
}
