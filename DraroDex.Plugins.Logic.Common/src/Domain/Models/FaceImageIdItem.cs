/*
 * Data holder for one face image record: its face box as strings, image and thumbnail keys, base64
 * thumbnail, feature and norm text. Dispose nulls the strings once.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class FaceImageIdItem : IDisposable
    {
        public string FaceCoordinateX { get; set; }
        public string FaceCoordinateY { get; set; }
        public string FaceWidth { get; set; }
        public string FaceHeight { get; set; }
        public string ImageId { get; set; }
        public string ImageRepresentive { get; set; }
        public string ThumbnailKey { get; set; }
        public string Base64ThumbnailResponse { get; set; }
        public string Feature { get; set; }
        public string L2_norm { get; set; }

        #region IDisposable Support
        private bool _DisposedValue = false; 

        /// <summary>
        /// Feature and L2_norm are not cleared here and keep their values after disposal; only the
        /// first call does anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {                    
                    FaceCoordinateX = null;
                    FaceCoordinateY = null;
                    FaceWidth = null;
                    FaceHeight = null;
                    ImageId = null;
                    ImageRepresentive = null;
                    ThumbnailKey = null;
                    Base64ThumbnailResponse = null;
                }

                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
