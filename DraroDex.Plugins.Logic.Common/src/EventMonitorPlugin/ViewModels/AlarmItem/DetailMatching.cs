/*
 * Plain data holder for one match: an image, its base64 form, a text detail, the list id and a
 * category. Dispose only sets a flag and releases nothing.
 */
using System;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class DetailMatching : IDisposable
    {
        public ImageSource BitmapItemSource { get; set; }
        public string DetailString { get; set; }
        public string Base64Thumbnail { get; set; }
        public string MatchingListID { get; set; }
        public string Category { get; set; }
        #region Dispose
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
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
