/*
 * Sends an image path to the external cod detector over the named pipe drarodexcod1, parses the
 * JSON reply, and turns selected detections into cropped, frozen images with their box
 * coordinates. GetTrackingFromFile makes one asynchronous attempt and filters by a class chosen
 * with an index and by size limits. GetFaceTrackingData goes through GetDetectData, which retries,
 * and keeps faces only. Both load the whole image once, start a CroppedBitmap on it per detection,
 * and pass it to a Create*DetectItem method, which widens the box, clamps it to the frame,
 * finishes the crop and re-encodes it.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using Newtonsoft.Json;
using System.Linq;

namespace DraroDex.Plugins.Logic.Common
{
    public class CODHelper
    {
        private const int ExcessRegion = 50; // Phần mở rộng cho toạ độ
        /// <summary>
        /// Static counter that GetDetectData sets back to zero whenever a reply arrives.
        /// </summary>
        private static int _ReTryDetectCOD = 0; // Lần thử retry detect COD

        #region Track 

        /// <summary>
        /// Returns detections of one kind from the image: index 0 keeps people, 1 faces, and 2 cars
        /// and trucks; any other value yields an empty list. The pipe exchange runs on the thread
        /// pool with a single attempt, and any failure there, or an empty reply, gives an empty
        /// list rather than null.
        /// </summary>
        public static async Task<List<DetectObject>> GetTrackingFromFile(string fileName, int index)
        {
            var response = await Task.Run(() =>
            {
                // 1. Kiểm tra Process COD
                DetectService.StartProcess();

                // 2. Check Image get detect
                if (string.IsNullOrEmpty(fileName)) return null;
                NamedPipeClientStream pipeClient = null;
                try
                {
                    // 3. Create COD Pipe to send file detect
                    pipeClient = new NamedPipeClientStream(".",
                        "drarodexcod1",
                        PipeDirection.InOut, PipeOptions.None,
                        TokenImpersonationLevel.Impersonation);
                    // Connect waits up to 10 seconds for the pipe server; a timeout throws, is
                    // logged below and produces a null response.
                    pipeClient.Connect(10000);

                    // 4. Create reuqest, Add request and tranfer to COD
                    var streamData = new StreamString(pipeClient);
                    var request = new CODThumbnailSearchRequest
                    {
                        Application = "drarodex plugin",
                        Version = "1.0.0",
                        Request = "detect",
                        File = fileName
                    };
                    // Serialized with default settings rather than BaseRequest.ToJson, so
                    // properties keep their JsonProperty names and any null values are still
                    // written.
                    streamData.WriteStringToCpp(JsonConvert.SerializeObject(request));
                    var data = streamData.ReadStringFromCpp();

                    if (string.IsNullOrEmpty(data)) return null;
                    // The reply is treated as lacking its leading {" characters, which are put
                    // back so the text parses as a JSON object.
                    data = "{\"" + data;
                    return JsonConvert.DeserializeObject<ResponseBase>(data);
                }
                catch (Exception e)
                {
                    Logger.WriteException(e, MethodBase.GetCurrentMethod().Name);
                    return null;
                }
                finally
                {
                    // Closing in finally releases the pipe on success, on failure and on the early
                    // null return alike.
                    pipeClient?.Close();
                }
            });

            List<DetectObject> detectImageList = new List<DetectObject>();
            // No response, or a response with no detections, returns an empty list, never null.
            if (response == null || response.ListThumbnail == null || response.ListThumbnail.Count == 0)
            {
                return detectImageList;
            }

            try
            {
                // The image is decoded once and frozen so that every crop built on it can be
                // frozen too and used from other threads.
                var frame = CreateFrameBitmapImage(fileName);
                if (frame != null && frame.CanFreeze)
                {
                    frame.Freeze();
                }

                foreach (var fdResult in response.ListThumbnail)
                {
                    var classificationDected = fdResult.Lable;
                    // People boxes must be 60 to 300 pixels wide, 60 to 800 tall and score at
                    // least 0.2; for example a 100 by 200 box scoring 0.3 is kept, while a box 350
                    // wide is dropped.
                    if (classificationDected == (int)ClassificationDetect.PEOPLE && index == 0)
                    {
                        if (fdResult.YMax - fdResult.YMin >= 60 && fdResult.YMax - fdResult.YMin <= 800 && fdResult.XMax - fdResult.XMin >= 60 && fdResult.XMax - fdResult.XMin <= 300 && fdResult.Score >= 0.2)
                        {
                            var cropped = CropImage(frame, fdResult);
                            detectImageList.Add(CreatePeopleDetectItem(cropped, fdResult));
                        }
                    }
                    if ((classificationDected == (int)ClassificationDetect.CAR || classificationDected == (int)ClassificationDetect.TRUCK) && index == 2)
                    {
                        // Cars and trucks need both sides between 32 and 512 pixels and a score of
                        // at least 0.5.
                        if (fdResult.YMax - fdResult.YMin >= 32 && fdResult.YMax - fdResult.YMin <= 512 && fdResult.XMax - fdResult.XMin >= 32 && fdResult.XMax - fdResult.XMin <= 512 && fdResult.Score >= 0.5)
                        {
                            var cropped = CropImage(frame, fdResult);
                            detectImageList.Add(CreateVehicleDetectItem(cropped, fdResult));
                        }
                    }
                    if (classificationDected == (int)ClassificationDetect.FACE && index == 1)
                    {
                        // Faces are filtered on score alone, with no size limits.
                        if (fdResult.Score >= 0.2)
                        {
                            var cropped = CropImage(frame, fdResult);
                            detectImageList.Add(CreateFaceDetectItem(cropped, fdResult));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception here is logged, and the items collected before it are still
                // returned.
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            
            return detectImageList;
        }

        /// <summary>
        /// Starts a CroppedBitmap over the frame and leaves it in initialization, so the
        /// Create*DetectItem method can set SourceRect and call EndInit. Returns null when either
        /// argument is null.
        /// </summary>
        private static CroppedBitmap CropImage(BitmapImage source, ResponseItemBase rect)
        {
            if (source is null || rect == null) return null;

            var croped = new CroppedBitmap();
            croped.BeginInit();
            croped.Source = source;
            return croped;
        }

        #endregion

        #region FACE

        /// <summary>
        /// Synchronous face-only path: it uses GetDetectData with its retries, keeps FACE labels
        /// scoring at least 0.2 with no size filter, and skips items whose creation returned null.
        /// Returns null when no reply arrives or on any exception, and an empty list when nothing
        /// qualifies.
        /// </summary>
        public static List<DetectObject> GetFaceTrackingData(string fileName)
        {
            try
            {
                // 1. Detect Locate Face in Image
                var detectData = GetDetectData(fileName);
                if (string.IsNullOrEmpty(detectData)) return null;

                // 2 Covert Data to Class Response
                var response = JsonConvert.DeserializeObject<ResponseBase>(detectData);
                var detectImageList = new List<DetectObject>();

                // 3. Create target frame 
                var frame = CreateFrameBitmapImage(fileName);
                
                // A missing or unreadable file has already thrown in CreateFrameBitmapImage, which
                // ends up in the catch below and returns null.
                if (frame.CanFreeze)
                {
                    frame.Freeze();
                }
                
                // 4. Select each value in Response and push to display.
                var listItem = response?.ListThumbnail;
                if (listItem != null && listItem.Any())
                {
                    //  Select each value in Response
                    var listFace = listItem.Where(x => x.Lable.Equals((int)ClassificationDetect.FACE) && x.Score >= 0.2)?.ToList();
                    if (listFace != null && listFace.Any())
                    {
                        foreach (var faceItem in listFace)
                        {
                            // 5. Push to display.
                            var cropped = new CroppedBitmap();
                            cropped.BeginInit();
                            cropped.Source = frame;
                            var newItem = CreateFaceDetectItem(cropped, faceItem);
                            if (newItem != null)
                            {
                                detectImageList.Add(newItem);
                            }
                        }
                    }
                }
                return detectImageList;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #endregion

        #region DetectService

        /// <summary>
        /// Makes up to three attempts to send a detect request and returns the reply with its
        /// leading {" restored. Returns null for an empty name or when every attempt fails. Each
        /// attempt first makes sure the detector is running. Attempts two and three wait 2 seconds
        /// first, and each connect may wait 10 seconds, so a full failure can take over 30 seconds.
        /// </summary>
        public static string GetDetectData(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return null;
            int maxTimesTryRetry = 3;
            for (int retryCount = 1; retryCount <= maxTimesTryRetry; retryCount++)
            {
                // 1. Start Detect Service nếu chưa Start.
                // 2. Hoặc đang START
                DetectService.StartProcess();

                if (retryCount > 1)
                {
                    Thread.Sleep(2000); // Đợi 2s khởi tạo COD EXCE
                }
                // 2. Create COD Pipe to send file detect
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".",
                                            "drarodexcod1",
                                            PipeDirection.InOut, PipeOptions.None,
                                            TokenImpersonationLevel.Impersonation))
                {
                    try
                    {
                        pipeClient.Connect(10000);
                        var request = new CODThumbnailSearchRequest
                        {
                            Application = "drarodex plugin",
                            Version = "1.0.0",
                            Request = "detect",
                            File = fileName
                        };
                        var streamData = new StreamString(pipeClient);
                        streamData.WriteStringToCpp(JsonConvert.SerializeObject(request));
                        var data = streamData.ReadStringFromCpp();
                        // A null reply without an exception falls through to the next attempt, and
                        // after the last attempt to the null return below.
                        if (data != null)
                        {
                            _ReTryDetectCOD = 0; // Reset ReTryCount
                            return "{\"" + data;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utilities.WriteLogException($"Retry {retryCount}/{maxTimesTryRetry} failure. Error: {ex.Message}", MethodBase.GetCurrentMethod().Name);
                        // Only the final failed attempt returns here; earlier failures are logged
                        // and retried.
                        if (retryCount >= maxTimesTryRetry)
                        {
                            return null;
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region Display 

        /// <summary>
        /// Create frame to detect
        /// </summary>
        public static BitmapImage CreateFrameBitmapImage(string fileName)
        {
            // OnLoad caching decodes the whole image during EndInit, which is why the file stream
            // can be closed right after and the file is not kept open.
            var fs = File.OpenRead(fileName);
            BitmapImage source = new BitmapImage();
            source.BeginInit();
            source.CacheOption = BitmapCacheOption.OnLoad;
            source.StreamSource = fs;
            source.EndInit();
            fs.Close();
            return source;
        }

        /// <summary>
        /// Same loading as the file overload, but reading from an in-memory byte array.
        /// </summary>
        public static BitmapImage CreateFrameBitmapImage(byte[] bytes)
        {
            var fs = new MemoryStream(bytes);
            BitmapImage source = new BitmapImage();
            source.BeginInit();
            source.CacheOption = BitmapCacheOption.OnLoad;
            source.StreamSource = fs;
            source.EndInit();
            fs.Close();
            return source;
        }

        /// <summary>
        /// Tính toán BBX Face và Show to Display publish version
        /// </summary>
        private static DetectObject CreateFaceDetectItem(CroppedBitmap croppedBitmap, ResponseItemBase faceItemThumbnail)
        {
            // Widens the face box on each side by its own width and height, giving a region three
            // times its size. It clamps the region to the frame, squares it to the shorter side,
            // then finishes the crop. Example: a box at 100,80 sized 40 by 50 gives a region at
            // 60,30 sized 120 by 150, squared to 120 by 120.
            try
            {
                int baseX = faceItemThumbnail.XMin,
                baseY = faceItemThumbnail.YMin,
                width = faceItemThumbnail.XMax - faceItemThumbnail.XMin,
                height = faceItemThumbnail.YMax - faceItemThumbnail.YMin;
                double excessDistanceX = Convert.ToDouble(width),
                    excessDistanceY = Convert.ToDouble(height);
                int faceCoordinateX = Convert.ToInt32(baseX - excessDistanceX);
                int faceCoordinateY = Convert.ToInt32(baseY - excessDistanceY);
                int faceWidth = Convert.ToInt32(width + (2 * excessDistanceX));
                int faceHeight = Convert.ToInt32(height + (2 * excessDistanceY));

                // Empty xy coordinate
                if (faceCoordinateX < 0) faceCoordinateX = 0;
                // Moving the origin to zero keeps the widened size, so the right or bottom edge
                // may pass the frame and is cut back by the checks below.
                if (faceCoordinateY < 0) faceCoordinateY = 0;

                // Control beyond frame
                if (croppedBitmap.Source.PixelWidth < (faceWidth + faceCoordinateX))
                    faceWidth = croppedBitmap.Source.PixelWidth - faceCoordinateX;
                // Together with the width check above, this trims the region to end at the frame
                // edge; in a 640-wide frame, x 560 with width 120 becomes width 80.
                if (croppedBitmap.Source.PixelHeight < (faceHeight + faceCoordinateY))
                    faceHeight = croppedBitmap.Source.PixelHeight - faceCoordinateY;

                // After these two lines both sides equal the smaller one, so the face crop is
                // square.
                faceWidth = Math.Min(faceWidth, faceHeight);
                faceHeight = Math.Min(faceWidth, faceHeight);
                // Set the corresponding interval values
                croppedBitmap.SourceRect = new Int32Rect(faceCoordinateX, faceCoordinateY, faceWidth, faceHeight);
                croppedBitmap.EndInit();

                if (croppedBitmap.CanFreeze)
                {
                    croppedBitmap.Freeze();
                }

                // The crop is re-encoded to PNG in memory and decoded again as a separate
                // BitmapImage that no longer draws from the full frame.
                MemoryStream faceImageFromCroppedBitmap = new MemoryStream();
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(croppedBitmap));
                encoder.Save(faceImageFromCroppedBitmap);

                var bitImmutable = new BitmapImage();
                bitImmutable.BeginInit();
                double scaleX = 1,
                   scaleY = 1;
                bitImmutable.DecodePixelWidth = faceWidth;
                bitImmutable.DecodePixelHeight = faceHeight;
                //Buffer data for COD
                if (faceWidth % 4 != 0)
                {
                    // Decoded sides are rounded down to a multiple of 4, and the shrink is kept in
                    // ScaleX and ScaleY; a width of 122 pixels decodes as 120, a scale of about
                    // 0.984.
                    bitImmutable.DecodePixelWidth = faceWidth - (faceWidth % 4);
                    scaleX = Convert.ToDouble(bitImmutable.DecodePixelWidth / Convert.ToDouble(faceWidth));
                }
                if (faceHeight % 4 != 0)
                {
                    bitImmutable.DecodePixelHeight = faceHeight - (faceHeight % 4);
                    scaleY = Convert.ToDouble(bitImmutable.DecodePixelHeight / Convert.ToDouble(faceHeight));
                }

                faceImageFromCroppedBitmap.Flush();
                // The stream must be rewound to the start before it is used as the decode source,
                // or decoding would begin at the end of the PNG data.
                faceImageFromCroppedBitmap.Position = 0;
                bitImmutable.StreamSource = faceImageFromCroppedBitmap;
                bitImmutable.EndInit();
                if (bitImmutable.CanFreeze)
                {
                    bitImmutable.Freeze();
                }
                // The returned coordinates and sizes are the detector's original box, not the
                // widened crop region.
                return new DetectObject
                {
                    FaceImage = bitImmutable,
                    Base64DetectFaceItem = BaseViewModel.ToBase64String(bitImmutable, ImageFormat.Jpeg),
                    Score = faceItemThumbnail.Score.ToString(),
                    FaceCoordinateX = baseX.ToString(),
                    FaceCoordinateY = baseY.ToString(),
                    FaceWidth = width.ToString(),
                    FaceHeight = height.ToString(),
                    ScaleX = scaleX,
                    ScaleY = scaleY,
                };
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as null.
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Widens a person box horizontally by 20 percent of its width and vertically by 5 percent
        /// of its height on each side. It then clamps the region to the frame and finishes the crop
        /// without squaring it. Example: a box at 50,40 sized 100 by 200 gives a region at 30,30
        /// sized 140 by 220.
        /// </summary>
        private static DetectObject CreatePeopleDetectItem(CroppedBitmap croppedBitmap, ResponseItemBase peopleItemThumbnail)
        {
            try
            {
                int baseX = peopleItemThumbnail.XMin,
                baseY = peopleItemThumbnail.YMin,
                width = peopleItemThumbnail.XMax - peopleItemThumbnail.XMin,
                height = peopleItemThumbnail.YMax - peopleItemThumbnail.YMin;
                double excessDistanceX = Convert.ToDouble(width) * 0.2,
                    excessDistanceY = Convert.ToDouble(height) * 0.05;
                // Convert.ToInt32 rounds half to even, so a widened edge landing on .5 goes to the
                // nearest even pixel.
                int faceCoordinateX = Convert.ToInt32(baseX - excessDistanceX);
                int faceCoordinateY = Convert.ToInt32(baseY - excessDistanceY);
                int faceWidth = Convert.ToInt32(width + (2 * excessDistanceX));
                int faceHeight = Convert.ToInt32(height + (2 * excessDistanceY));

                // Empty xy coordinate
                if (faceCoordinateX < 0) faceCoordinateX = 0;
                if (faceCoordinateY < 0) faceCoordinateY = 0;

                // Control beyond frame
                if (croppedBitmap.Source.PixelWidth < (faceWidth + faceCoordinateX))
                    faceWidth = croppedBitmap.Source.PixelWidth - faceCoordinateX;
                if (croppedBitmap.Source.PixelHeight < (faceHeight + faceCoordinateY))
                    faceHeight = croppedBitmap.Source.PixelHeight - faceCoordinateY;


                // Set the corresponding interval values
                croppedBitmap.SourceRect = new Int32Rect(faceCoordinateX, faceCoordinateY, faceWidth, faceHeight);
                croppedBitmap.EndInit();

                if (croppedBitmap.CanFreeze)
                {
                    croppedBitmap.Freeze();
                }

                MemoryStream faceImageFromCroppedBitmap = new MemoryStream();
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(croppedBitmap));
                encoder.Save(faceImageFromCroppedBitmap);

                var bitImmutable = new BitmapImage();
                bitImmutable.BeginInit();
                double scaleX = 1,
                   scaleY = 1;
                bitImmutable.DecodePixelWidth = faceWidth;
                bitImmutable.DecodePixelHeight = faceHeight;

                // Unlike the face item, scale here is the decoded crop size over the full frame
                // size; a 140-wide crop from a 640-wide frame gives about 0.219.
                scaleX = Convert.ToDouble(bitImmutable.DecodePixelWidth / Convert.ToDouble(croppedBitmap.Source.PixelWidth));
                scaleY = Convert.ToDouble(bitImmutable.DecodePixelHeight / Convert.ToDouble(croppedBitmap.Source.PixelHeight));

                faceImageFromCroppedBitmap.Flush();
                faceImageFromCroppedBitmap.Position = 0;
                bitImmutable.StreamSource = faceImageFromCroppedBitmap;
                bitImmutable.EndInit();
                if (bitImmutable.CanFreeze)
                {
                    bitImmutable.Freeze();
                }

                // Besides the person box, the upper-body box from the reply is copied as an origin
                // plus width and height, along with its score.
                return new DetectObject
                {
                    FaceImage = bitImmutable,
                    Base64DetectFaceItem = BaseViewModel.ToBase64String(bitImmutable, ImageFormat.Jpeg),
                    Score = peopleItemThumbnail.Score.ToString(),
                    FaceCoordinateX = baseX.ToString(),
                    FaceCoordinateY = baseY.ToString(),
                    FaceWidth = width.ToString(),
                    FaceHeight = height.ToString(),
                    UpshotScore = peopleItemThumbnail.UpshotScore.ToString(),
                    Upperbody1CoordinateX = peopleItemThumbnail.UpShotXMin.ToString(),
                    Upperbody1CoordinateY = peopleItemThumbnail.UpShotYMin.ToString(),
                    Upperbody1Width = (peopleItemThumbnail.UpShotXMax - peopleItemThumbnail.UpShotXMin).ToString(),
                    Upperbody1Height = (peopleItemThumbnail.UpshotYMax - peopleItemThumbnail.UpShotYMin).ToString(),
                    ScaleX = scaleX,
                    ScaleY = scaleY
                };
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Same steps as the person item, but 10 percent of the box size is added to every side; a
        /// 200 by 100 box becomes a 240 by 120 region before clamping.
        /// </summary>
        private static DetectObject CreateVehicleDetectItem(CroppedBitmap croppedBitmap, ResponseItemBase vehicleItemThumbnail)
        {
            try
            {
                int baseX = vehicleItemThumbnail.XMin,
                baseY = vehicleItemThumbnail.YMin,
                width = vehicleItemThumbnail.XMax - vehicleItemThumbnail.XMin,
                height = vehicleItemThumbnail.YMax - vehicleItemThumbnail.YMin;
                double excessDistanceX = Convert.ToDouble(width) * 0.1,
                    excessDistanceY = Convert.ToDouble(height) * 0.1;
                int faceCoordinateX = Convert.ToInt32(baseX - excessDistanceX);
                int faceCoordinateY = Convert.ToInt32(baseY - excessDistanceY);
                int faceWidth = Convert.ToInt32(width + (2 * excessDistanceX));
                int faceHeight = Convert.ToInt32(height + (2 * excessDistanceY));

                // Empty xy coordinate
                if (faceCoordinateX < 0) faceCoordinateX = 0;
                if (faceCoordinateY < 0) faceCoordinateY = 0;

                // Control beyond frame
                if (croppedBitmap.Source.PixelWidth < (faceWidth + faceCoordinateX))
                    faceWidth = croppedBitmap.Source.PixelWidth - faceCoordinateX;
                if (croppedBitmap.Source.PixelHeight < (faceHeight + faceCoordinateY))
                    faceHeight = croppedBitmap.Source.PixelHeight - faceCoordinateY;


                // Set the corresponding interval values
                croppedBitmap.SourceRect = new Int32Rect(faceCoordinateX, faceCoordinateY, faceWidth, faceHeight);
                // EndInit fixes the crop to the SourceRect set just above; later changes to the
                // rectangle no longer take effect.
                croppedBitmap.EndInit();
                if (croppedBitmap.CanFreeze)
                {
                    croppedBitmap.Freeze();
                }

                MemoryStream faceImageFromCroppedBitmap = new MemoryStream();
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(croppedBitmap));
                encoder.Save(faceImageFromCroppedBitmap);

                var bitImmutable = new BitmapImage();
                bitImmutable.BeginInit();
                double scaleX = 1,
                   scaleY = 1;
                bitImmutable.DecodePixelWidth = faceWidth;
                bitImmutable.DecodePixelHeight = faceHeight;

                // Scale is again relative to the full frame, so it depends on the frame size as
                // well as the crop size.
                scaleX = Convert.ToDouble(bitImmutable.DecodePixelWidth / Convert.ToDouble(croppedBitmap.Source.PixelWidth));
                scaleY = Convert.ToDouble(bitImmutable.DecodePixelHeight / Convert.ToDouble(croppedBitmap.Source.PixelHeight));

                faceImageFromCroppedBitmap.Flush();
                faceImageFromCroppedBitmap.Position = 0;
                bitImmutable.StreamSource = faceImageFromCroppedBitmap;
                bitImmutable.EndInit();

                if (bitImmutable.CanFreeze)
                {
                    bitImmutable.Freeze();
                }

                return new DetectObject
                {
                    FaceImage = bitImmutable,
                    Base64DetectFaceItem = BaseViewModel.ToBase64String(bitImmutable, ImageFormat.Jpeg),
                    Score = vehicleItemThumbnail.Score.ToString(),
                    FaceCoordinateX = baseX.ToString(),
                    FaceCoordinateY = baseY.ToString(),
                    FaceWidth = width.ToString(),
                    FaceHeight = height.ToString(),
                    ScaleX = scaleX,
                    ScaleY = scaleY,
                };
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Kills every running process named cod through DetectService.
        /// </summary>
        public static void ShutdownCod()
        {
            DetectService.TerminateCOD();
        }
    }
}
