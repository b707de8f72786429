/*
 * Static helpers that convert images between GDI+ Bitmap, WPF BitmapImage/BitmapSource, encoded
 * byte arrays and base64 text. A Bitmap reaches WPF in one of two ways: it is saved as an
 * in-memory PNG and decoded with OnLoad caching, or it goes through a GDI handle. A WPF image goes
 * back to bytes through a WPF encoder (Encode, ConvertBitmapFromSource) or through a raw pixel
 * copy. BitmapToImageSource and BitmapToImageSourceResize dispose the Bitmap they are given. Some
 * helpers log failures through Logger and return null, while others let exceptions reach the
 * caller.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class BaseViewModel
    {
        /// <summary>
        /// Protected and empty, so the class is only constructed through subclasses; every helper
        /// below is static and needs no instance.
        /// </summary>
        protected BaseViewModel()
        {
        }

        /// <summary>
        /// Takes ownership of the passed bitmap: it is copied, then disposed, so the caller must
        /// not use it afterwards. Null input gives null, and any failure is logged with the method
        /// name and also gives null.
        /// </summary>
        public static BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            try
            {
                BitmapImage bmp = null;
                using (MemoryStream memory = new MemoryStream())
                {
                    using (Bitmap pngBmp = new Bitmap(bitmap))
                    {
                        // Disposing here does not affect the rest of the method because pngBmp is
                        // an independent copy; setting the parameter to null only changes this
                        // local, not the caller's reference.
                        bitmap.Dispose();
                        bitmap = null;
                        pngBmp.Save(memory, ImageFormat.Png);
                        // Rewinds after saving; otherwise the decoder would start reading at the
                        // end of the stream and find no data.
                        memory.Position = 0;
                        bmp = new BitmapImage();
                        bmp.BeginInit();
                        bmp.StreamSource = memory;
                        // OnLoad makes EndInit read the whole stream into the image, which is what
                        // lets the stream be disposed when the using block ends.
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        bmp.EndInit();
                    }
                }
                // Freezing makes the image read-only so it can be used from threads other than the
                // one that created it.
                bmp.Freeze();
                return bmp;
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
        /// <summary>
        /// Returns an empty string, not null, for a null image, for a format Encode does not handle
        /// (anything but PNG, GIF, BMP or JPEG), and for empty encoder output.
        /// </summary>
        public static string ToBase64String(BitmapImage bmp, ImageFormat imageFormat)
        {
            if (bmp == null) return string.Empty;
            byte[] bitmapData = Encode(bmp, imageFormat);
            var base64 = string.Empty;
            if (bitmapData != null && bitmapData.Length > 0)
            {
                base64 = Convert.ToBase64String(bitmapData);
            }
            return base64;
        }
        public static BitmapSource Base64ToImage(string base64)
        {
            // Text that is null, empty or fails Utilities.ValidBase64String gives null without an
            // exception; decode errors after this point are logged and also give null.
            if (string.IsNullOrEmpty(base64) || !Utilities.ValidBase64String(base64))
            {
                return null;
            }

            try
            {
                byte[] binaryData = Convert.FromBase64String(base64);

                BitmapImage bi = null;
                using (MemoryStream ms = new MemoryStream(binaryData))
                {
                    bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = ms;
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    // Only the height is set, so WPF decodes to 100 pixels high and scales the
                    // width to keep the aspect ratio; a 400x200 source comes out 200x100.
                    bi.DecodePixelHeight = 100;
                    bi.EndInit();
                }
                bi.Freeze();
                return bi;
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Decodes at full size. Null or undecodable bytes are caught, logged and give null. The
        /// result is not frozen here.
        /// </summary>
        public static BitmapSource ByteArrayToImage(byte[] bytes)
        {
            BitmapImage bi = null;
            try
            {
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = ms;
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.EndInit();
                }
            }
            catch (Exception e)
            {
                Logger.WriteException(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                bi = null;
            }
            return bi;
        }


        /// <summary>
        /// Follows the same PNG path as BitmapToImageSource and also disposes the caller's bitmap,
        /// but it decodes to 100 pixels high and has no catch, so any exception reaches the caller.
        /// </summary>
        public static BitmapImage BitmapToImageSourceResize(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            BitmapImage bmp = null;
            using (MemoryStream memory = new MemoryStream())
            {
                using (Bitmap pngBmp = new Bitmap(bitmap))
                {
                    bitmap.Dispose();
                    pngBmp.Save(memory, ImageFormat.Png);
                    memory.Position = 0;
                    bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.StreamSource = memory;
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.DecodePixelHeight = 100;
                    bmp.EndInit();
                }
            }
            bmp.Freeze();
            return bmp;
        }
        /// <summary>
        /// Chooses a WPF encoder by comparing the format's Guid. Any other format leaves encoder
        /// null, and the method returns null without encoding. The image is written as a single
        /// frame.
        /// </summary>
        private static byte[] Encode(BitmapImage bitmapImage, ImageFormat format)
        {
            if (bitmapImage == null)
            {
                return null;
            }
            byte[] convertedData = null;
            BitmapEncoder encoder = null;
            if (format.Guid.Equals(ImageFormat.Png.Guid))
                encoder = new PngBitmapEncoder();
            else if (format.Guid.Equals(ImageFormat.Gif.Guid))
                encoder = new GifBitmapEncoder();
            else if (format.Guid.Equals(ImageFormat.Bmp.Guid))
                encoder = new BmpBitmapEncoder();
            else if (format.Guid.Equals(ImageFormat.Jpeg.Guid))
                encoder = new JpegBitmapEncoder();

            if (encoder != null)
            {
                encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    ms.Seek(0, SeekOrigin.Begin);
                    convertedData = ms.ToArray();
                }
            }

            return convertedData;
        }

        /// <summary>
        /// Copies every source pixel (Int32Rect.Empty means the whole image) into a locked 32bpp
        /// PArgb buffer of the same size, with no format conversion. The byte count is height ×
        /// destination stride, so 100x50 gives stride 400 and 20000 bytes. The caller owns the
        /// returned bitmap.
        /// </summary>
        public static Bitmap BitmapFromSource(BitmapSource source)
        {
            Bitmap bitmap = new Bitmap(source.PixelWidth, source.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(
                new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            source.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);

            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// Saves as JPEG, so transparency is not kept; the text encodes the JPEG bytes, not raw
        /// pixels.
        /// </summary>
        public static String ConvertBitmapToBase64(Bitmap bmp)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Jpeg);
                byte[] imageBytes = ms.ToArray();
                string base64 = Convert.ToBase64String(imageBytes);
                return base64;
            }
        }

        /// <summary>
        /// Draws the requested source rectangle into a new width × height bitmap at (0,0) and
        /// returns it as JPEG base64. For example, (10,20,50,40) copies source x 10–59 and y 20–59.
        /// A zero or negative width or height makes the Bitmap constructor throw.
        /// </summary>
        public static String CropImage(Bitmap imageSource, int xCoordinate, int yCoordinate, int width, int height)
        {
            Rectangle cropRect = new Rectangle(xCoordinate, yCoordinate, width, height);
            Bitmap croppedImage = new Bitmap(cropRect.Width, cropRect.Height);
            using (Graphics g = Graphics.FromImage(croppedImage))
            {
                g.DrawImage(imageSource, new Rectangle(0, 0, croppedImage.Width, croppedImage.Height), cropRect, GraphicsUnit.Pixel);
            }
            return ConvertBitmapToBase64(croppedImage);
        }

        public static BitmapSource GetThumnailImageByKey(string thumnail_key)
        {
            var base64String = string.Empty;
            return Base64ToImage(base64String);
        }

        /// <summary>
        /// The stride rounds bits per pixel up to whole bytes, for example 32 bpp gives 4 bytes, so
        /// 100 pixels wide is 400 bytes. The source is converted to 32bpp PBGRA first, and the result
        /// is a 32bpp PARGB copy of a temporary unmanaged buffer that is released before returning.
        /// </summary>
        public static Bitmap ConvertToBitmap(BitmapSource bitmapSource)
        {
            bitmapSource = new FormatConvertedBitmap(bitmapSource, System.Windows.Media.PixelFormats.Pbgra32, null, 0);
            int width = bitmapSource.PixelWidth;
            int height = bitmapSource.PixelHeight;
            int stride = (int)(width * ((bitmapSource.Format.BitsPerPixel + 7) / 8d));
            int bufferSize = Convert.ToInt32(height * stride);
            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(bufferSize);
            try
            {
                bitmapSource.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), buffer, height * stride, stride);
                using (Bitmap wrapped = new Bitmap(width, height, stride, PixelFormat.Format32bppPArgb, buffer))
                {
                    Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        // SourceCopy writes pixels, alpha included, as they are instead of
                        // blending them over the new bitmap's contents.
                        g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                        g.DrawImage(wrapped, new Rectangle(0, 0, width, height));
                    }
                    return bitmap;
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Throws on invalid base64. Image.FromStream needs its stream to stay open for the
        /// bitmap's whole lifetime, so the result is copied into a bitmap that does not need it.
        /// </summary>
        public static Bitmap Base64StringToBitmap(string base64String)
        {
            //Convert the Base64 string into Byte Array
            var byte_32 = Convert.FromBase64String(base64String);
            //Create memory stream
            using (MemoryStream ms = new MemoryStream(byte_32))
            {
                //reset to the beginning of stream
                ms.Position = 0;
                using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(ms))
                {
                    return new Bitmap(streamImage);
                }
            }
        }

        /// <summary>
        /// A null array throws on the Length read; an empty array gives an empty string.
        /// </summary>
        public static string ConvertByteDataToBase64String(byte[] byteData)
        {
            //Convert to Base 64 and return
            return Convert.ToBase64String(byteData, 0, byteData.Length);
        }

        /// <summary>
        /// Fits the image inside newSize while keeping its aspect ratio, by taking the smaller of
        /// the two scale factors. A 400x200 source with newSize 100x100 has scaleX 0.25 and scaleY
        /// 0.5; 0.25 wins, giving 100x50. The source is not disposed. A dimension that rounds to 0
        /// makes the Bitmap constructor throw.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image imageSource, Size newSize)
        {
            int source_width = imageSource.Width;
            int source_height = imageSource.Height;
            float newSizeScaleX = (float)(Convert.ToSingle(newSize.Width) / Convert.ToSingle(source_width));
            float newSizeScaleY = (float)(Convert.ToSingle(newSize.Height) / Convert.ToSingle(source_height));
            float newSizeScale = newSizeScaleY < newSizeScaleX ? newSizeScaleY : newSizeScaleX;

            int newSizeWidth = Convert.ToInt32(source_width * newSizeScale);
            int newSizeHeight = Convert.ToInt32(source_height * newSizeScale);
            Bitmap newSizebmp = new Bitmap(newSizeWidth, newSizeHeight);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(newSizebmp);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(imageSource, 0, 0, newSizeWidth, newSizeHeight);
            graphics.Dispose();
            return newSizebmp;
        }

        /// <summary>
        /// GetHbitmap creates a GDI handle that the managed Bitmap does not release, so the finally
        /// block deletes it whether or not the WPF conversion succeeds.
        /// </summary>
        public static BitmapSource CreateBitmapSourceFromBitmap(Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                       BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Native GDI call, used here only to release the handle made by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Round-trips through an in-memory BMP. A Bitmap read from a stream depends on that
        /// stream, so it is copied into a stream-independent bitmap before outStream is disposed.
        /// </summary>
        public static System.Drawing.Bitmap ConvertBitmapFromSource(BitmapSource bitmapSource)
        {
            Bitmap bitmap;
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapSource));
                enc.Save(outStream);
                using (Bitmap streamBitmap = new Bitmap(outStream))
                {
                    bitmap = new Bitmap(streamBitmap);
                }
            }
            return bitmap;
        }


        /// <summary>
        /// Encodes the file's raw bytes whatever their format; read errors such as a missing file
        /// reach the caller.
        /// </summary>
        public static string ImageFileToBase64(string imagePath)
        {
            byte[] imageBytes = System.IO.File.ReadAllBytes(imagePath);
            string base64 = Convert.ToBase64String(imageBytes);
            return base64;
        }
    }
}
