/*
 * Carries the three free-text search inputs of a saved preset as plain strings, the similarity
 * included, so typed text round-trips unchanged; disposal only sets a flag.
 */
using System;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models.Class;

namespace DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models.Class
{
    public class FreeTextPreset : FeaturePreset, IDisposable
    {
        public string FreeTextMatching { get; set; }
        public string FreeTextWithout { get; set; }
        public string FreeTextSimilarity { get; set; }

        public FreeTextPreset() { }

        #region IDisposable Support

        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
