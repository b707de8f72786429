/*
 * Represents one selectable option in a filter list, such as a color or a direction, whose state a
 * bound view can follow through change notifications. Selected, DisplayText, ExcludeColorItem and
 * IncludeSimilarColor raise PropertyChanged whenever they are assigned. The remaining properties
 * are plain auto-properties that notify nothing. Dispose clears the text fields once and then
 * ignores later calls.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class FilterDataItem : ViewModelBase, IDisposable
    {
        public string CameraModel { get; set; }

        private bool _Selected;
        public bool Selected
        {
            get => _Selected;
            // The notification is raised on every assignment, even when the new value equals the
            // old one, so bound views refresh on each set.
            set
            {
                _Selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        private string _DisplayText;
        public string DisplayText
        {
            get => _DisplayText;
            set
            {
                _DisplayText = value;
                OnPropertyChanged(nameof(DisplayText));
            }
        }

        private bool _ExcludeColorItem;
        /// <summary> 排除此顏色 </summary>
        public bool ExcludeColorItem
        {
            get => _ExcludeColorItem;
            set
            {
                _ExcludeColorItem = value;
                OnPropertyChanged(nameof(ExcludeColorItem));
            }
        }

        private bool _IncludeSimilarColor;
        /// <summary> 包含相似色 </summary>
        public bool IncludeSimilarColor
        {
            get => _IncludeSimilarColor;
            set
            {
                _IncludeSimilarColor = value;
                OnPropertyChanged(nameof(IncludeSimilarColor));
            }
        }

        /// <summary>
        /// MatchingListId and the other auto-properties that follow raise no change notification,
        /// so a bound view won't see later edits to them.
        /// </summary>
        public string MatchingListId { get; set; }
        /// <summary> 東西南北轉換後的值; 用於 API 請求; 攝影機支援特定方位過濾 </summary>
        public string EventItemValue { get; set; }
        /// <summary> 東西南北名稱; 用於 Threshold UI 控制項名稱 </summary>
        public string EventItemName { get; set; }
        public string ValueText { get; set; }
        public bool IsDirectionItem { get; set; }
        public Constants.FeatureCategory Category { get; set; }
        public bool IsColorItem { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        /// <summary>
        /// The clearing runs only on the first call. DisplayText is cleared through its setter and
        /// so raises PropertyChanged, while MatchingListId and EventItemValue are cleared silently.
        /// All other fields keep their values.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    DisplayText = null;
                    MatchingListId = null;
                    EventItemValue = null;
                }

                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }
}
