/*
 * Bindable drawn area: AreaIndex, RectangleArea and RectArea raise PropertyChanged through
 * ViewModelBase on every set, even when the value is the same. The remaining members are plain and
 * send no notification.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class DrawArea: ViewModelBase
    {
        private AreaIndex _AreaIndex;
        public AreaIndex AreaIndex
        {
            get => _AreaIndex;
            set
            {
                _AreaIndex = value;
                OnPropertyChanged("AreaIndex");
            }
        }

        private System.Windows.Shapes.Rectangle _RectangleArea;
        public System.Windows.Shapes.Rectangle RectangleArea
        {
            get => _RectangleArea;
            set
            {
                _RectangleArea = value;
                OnPropertyChanged("RectangleArea");
            }
        }

        /// <summary>
        /// Integer rectangle kept alongside the WPF shape above, which is what DrawAreaPresetItem
        /// stores.
        /// </summary>
        private System.Windows.Int32Rect _RectArea;
        public System.Windows.Int32Rect RectArea
        {
            get => _RectArea;
            set
            {
                _RectArea = value;
                OnPropertyChanged("RectArea");
            }
        }
        /// <summary>
        /// Public field that stays null until assigned. Changing it raises no notification.
        /// </summary>
        public System.Collections.BitArray AreaActiveCells;
        public double OriginImageWidth { get; set; }
        public double OriginImageHeight { get; set; }
        public double OriginActualWidth { get; set; }
        public double OriginActualHeight { get; set; }
        public DrawArea()
        {
        }
    }
}
