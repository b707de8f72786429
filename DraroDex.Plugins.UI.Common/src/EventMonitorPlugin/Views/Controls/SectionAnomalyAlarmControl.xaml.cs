/*
 * Clicking the label flips IsOnFilter on SectionAnomalyAlarmViewModel, so each click turns the
 * anomaly filter on or off; when the DataContext is some other type, the click does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    public partial class SectionAnomalyAlarmControl : UserControl
    {
        public event HandleUpdateBorderBrushColor OnHandleUpdateBorderBrushColor;

        public SectionAnomalyAlarmControl()
        {
            InitializeComponent();
        }

        private void Label_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var vmd = this.DataContext as Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels.SectionAnomalyAlarmViewModel;
            if (vmd != null)
            {
                if(vmd != null)
                {
                    vmd.IsOnFilter = !vmd.IsOnFilter;
                }
            }
        }

        /// <summary>
        /// Delegate type for the border-colour event above; it carries whether a popup is open and
        /// which filter section raised it.
        /// </summary>
        public delegate void HandleUpdateBorderBrushColor(bool IsOpenPopup, FilterSearchItemType filterControl);
    }
}
