using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class AIMapInfo
    {
        private Image _MapImage;
        private byte[] _mapData;

        /// <summary>
        /// Map ID.
        /// </summary>
        public string MapID { get; set; } = "0";

        /// <summary>
        /// Map name.
        /// </summary>
        public string MapName { get; set; } = string.Empty;

        /// <summary>
        /// Server ID.
        /// </summary>
        public int ServerID { get; set; }

        /// <summary>
        /// Width.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Map image.
        /// </summary>
        public Image MapImage
        {
            get
            {
                // MapData is the single source of truth. When it is null, any cached image is
                // released, so the two never disagree.
                if (MapData == null)
                {
                    _MapImage?.Dispose();
                    _MapImage = null;

                    return null;
                }
                else
                {
                    // The bitmap is decoded lazily and cached until MapData changes. Callers get
                    // the shared instance and must not dispose it.
                    if (_MapImage == null)
                    {
                        // Disposing the stream right after decoding is only possible because the
                        // decoded bitmap is copied into a new Bitmap. A GDI+ Bitmap normally needs its
                        // stream kept open for as long as it lives.
                        using (MemoryStream ms = new MemoryStream(MapData))
                        {
                            using (Bitmap decoded = new Bitmap(ms))
                            {
                                _MapImage = new Bitmap(decoded);
                            }
                        }
                    }

                    return _MapImage;
                }
            }
            set
            {
                if (value != null)
                {
                    try
                    {
                        // Copying into a new Bitmap first lets a caller's image of any format be
                        // saved as JPEG, and the caller stays the owner of the image it passed in.
                        using (Bitmap bitmap = new Bitmap(value))
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                bitmap.Save(ms, ImageFormat.Jpeg);

                                // Setting MapData also disposes and clears the cache. The cache
                                // therefore has to be filled again afterwards, below.
                                MapData = ms.ToArray();
                            }

                            _MapImage?.Dispose();
                            // A clone is stored because the local bitmap is disposed when the
                            // using block ends.
                            _MapImage = (Image)bitmap.Clone();
                        }
                    }
                    catch (Exception)
                    {
                        // On any encode failure, both the bytes and the cache are cleared, so a
                        // bad image leaves the map empty.
                        MapData = default;
                        _MapImage = default;
                    }
                }
                else
                {
                    MapData = default;
                    _MapImage?.Dispose();
                    _MapImage = default;
                }
            }
        }

        /// <summary>
        /// Map image in binary data.
        /// </summary>
        public byte[] MapData
        {
            get
            {
                return _mapData;
            }
            set
            {
                _mapData = value;
                _MapImage?.Dispose();
                _MapImage = default;
            }
        }

        /// <summary>
        /// FacilityMap item.
        /// </summary>
        public ArrayList FacilityMapItems { get; set; }
    }
}
