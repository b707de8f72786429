/*
 * Code-behind for the alarm search view. While the control is loaded it subscribes to three
 * popup-request events of an AlarmSearchViewModel. It answers them by placing the preset popups
 * beside the control and by applying the selected preset. Each of these handlers works on the
 * control passed as the event parameter, not on this instance. Mouse handlers pass the hovered
 * preset's name to the view model for its tooltip, and the preset list hands wheel scrolling to
 * its parent. A tooltip handler moves its arrow to the target's vertical centre.
 */
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmSearch;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for AlarmSearchControl.xaml
    /// </summary>
    public partial class AlarmSearchControl : UserControl
    {
        /// <summary>
        /// Remembers which view model received the handlers, so DetachViewModel unsubscribes from
        /// that one even if DataContext has changed since; null while nothing is attached.
        /// </summary>
        private AlarmSearchViewModel _attachedViewModel;

        public AlarmSearchControl()
        {
            InitializeComponent();
            // Handlers attach only on Loaded, and only when the DataContext is already an
            // AlarmSearchViewModel; a view model set later gets no handlers, and they are
            // detached again on Unloaded.
            Loaded += (_, __) =>
            {
                // Detaching first keeps a repeated Loaded from subscribing the same handlers
                // twice.
                DetachViewModel();
                if (DataContext is AlarmSearchViewModel viewModel)
                {
                    viewModel.OpenApplyPresetEventHandler += OnOpenApplyPreset;
                    viewModel.OpenPresetPopupEventHandler += OnOpenPresetPopup;
                    viewModel.OpenPopupSaveFilterEventHandler += OnOpenPopupSaveFilter;
                    _attachedViewModel = viewModel;
                }
            };
            Unloaded += (_, __) => DetachViewModel();
        }

        private void DetachViewModel()
        {
            if (_attachedViewModel == null) return;
            _attachedViewModel.OpenApplyPresetEventHandler -= OnOpenApplyPreset;
            _attachedViewModel.OpenPresetPopupEventHandler -= OnOpenPresetPopup;
            _attachedViewModel.OpenPopupSaveFilterEventHandler -= OnOpenPopupSaveFilter;
            // Clearing the field turns a second call, such as a later Unloaded, into a no-op.
            _attachedViewModel = null;
        }

        private void FilterPresetList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                var lb = (ListBox)sender;
                if (lb != null && !e.Handled)
                {
                    // The list's own wheel event is marked handled and a copy is raised on the
                    // parent, so scrolling over the preset list scrolls the surrounding container
                    // instead of the list.
                    e.Handled = true;
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    eventArg.Source = sender;
                    var parent = ((Control)sender).Parent as UIElement;
                    parent.RaiseEvent(eventArg);
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example a parent that is not a UIElement, is only logged and
                // the wheel event stays handled.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            //Delete filter preset item
            MenuItem mnu = sender as MenuItem;
            // The clicked MenuItem is passed on whole; choosing which preset to delete from it is
            // left to CallBack.DeletePresetCB.
            CallBack.DeletePresetCB(mnu);
        }

        private void OnOpenApplyPreset(object sender, object param)
        {
            var alarmSearchControl = (AlarmSearchControl)param;
            // With no selected preset nothing happens; otherwise focus moves to the popup before
            // the view model completes the apply.
            var alarmPresetItem = (AlarmPresetItemViewModel)alarmSearchControl.FilterPresetList.SelectedItem;
            if (alarmPresetItem != null)
            {
                alarmSearchControl.PresetPopup.Focus();
                (sender as AlarmSearchViewModel)?.ApplyPresetComplete(alarmPresetItem);
            }
        }

        private void OnOpenPresetPopup(object sender, object param)
        {
            var alarmSearchControl = (AlarmSearchControl)param;
            var rect = Utilities.GetAbsolutePlacement(alarmSearchControl, true);
            // Lines up the popup's bottom with the control's bottom and its left edge with the
            // control's right edge: rect.Bottom 500 and Height 300 give VerticalOffset 200.
            alarmSearchControl.PresetPopup.VerticalOffset = rect.Bottom - alarmSearchControl.PresetPopup.Height;
            alarmSearchControl.PresetPopup.HorizontalOffset = rect.Right;
            alarmSearchControl.FilterPresetList.Focus();
            // Reserves 130 units of the popup for content outside the scroll area, so a popup 300
            // high gets a scroll list 170 high.
            alarmSearchControl.ScrollPresetList.Height = alarmSearchControl.PresetPopup.Height - 130;
        }

        private void OnOpenPopupSaveFilter(object sender, object param)
        {
            var alarmSearchControl = (AlarmSearchControl)param;
            var rect = Utilities.GetAbsolutePlacement(alarmSearchControl, true);
            // Uses the same placement rule as the preset popup, without moving focus or sizing a
            // list.
            alarmSearchControl.SavePresetPopup.VerticalOffset = rect.Bottom - alarmSearchControl.SavePresetPopup.Height;
            alarmSearchControl.SavePresetPopup.HorizontalOffset = rect.Right;
        }

        private void ListViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            AlarmPresetItemViewModel alarmPresetItem = null;
            // The comparison is on the exact type, so subclasses of TextBlock, Grid or Border
            // match no branch and leave the tooltip name unchanged.
            var type = e.OriginalSource.GetType();
            if (type == typeof(TextBlock))
            {
                var textBlock = (TextBlock)e.OriginalSource;                
                alarmPresetItem = textBlock.DataContext as AlarmPresetItemViewModel;
                // Over the "!" text the tooltip name is cleared first, but it is still set below
                // when the TextBlock's DataContext is a preset item.
                if(textBlock.Text.Equals("!"))
                {
                    ((AlarmSearchViewModel)DataContext).DisplayTooltipPresetName(string.Empty);
                }
            }
            else if (type == typeof(Grid))
            {
                alarmPresetItem = ((Grid)e.OriginalSource).DataContext as AlarmPresetItemViewModel;
            }
            else if (type == typeof(Border))
            {
                alarmPresetItem = ((Border)e.OriginalSource).DataContext as AlarmPresetItemViewModel;
            }
            if (alarmPresetItem != null)
            {
                ((AlarmSearchViewModel)DataContext).DisplayTooltipPresetName(alarmPresetItem.PresetName);
            }
        }

        private void ListViewItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // Exact type check: a subclass of AlarmSearchViewModel would not have its tooltip name
            // cleared.
            if (DataContext != null && DataContext.GetType() == typeof(AlarmSearchViewModel))
            {
                ((AlarmSearchViewModel)DataContext).DisplayTooltipPresetName(string.Empty);
            }
        }

        private void ToolTip_Opened(object sender, RoutedEventArgs e)
        {
            var toolTip = sender as ToolTip;
            if (toolTip != null)
            {
                var placementTarget = toolTip?.PlacementTarget as FrameworkElement;

                if (toolTip == null || !toolTip.IsOpen || !toolTip.IsLoaded || !toolTip.IsVisible)
                    return;

                var tooltipRoot = toolTip.Template.FindName("TooltipRoot", toolTip) as Grid;
                var arrow = toolTip.Template.FindName("ArrowPath", toolTip) as System.Windows.Shapes.Path;
                if (tooltipRoot == null || arrow == null) return;

                // TranslatePoint throws InvalidOperationException when the two elements share no
                // visual ancestor; the arrow then keeps its previous margin.
                try
                {
                    // Aims at the vertical centre of the element the tooltip points at, converted
                    // into the tooltip root's coordinates.
                    double centerY = placementTarget.ActualHeight / 2;

                    var originalPoint = new Point(0, centerY);
                    var transformedPoint = placementTarget.TranslatePoint(originalPoint, tooltipRoot);

                    double arrowSize = 16;
                    double y = transformedPoint.Y - (arrowSize / 2);
                    // Keeps the 16-unit arrow 5 units inside the root: with a root 100 high, y
                    // ranges from 5 to 79, and a centre at 30 gives y 22.
                    if (y < 5) y = 5;
                    if (y > tooltipRoot.ActualHeight - arrowSize - 5)
                        y = tooltipRoot.ActualHeight - arrowSize - 5;

                    arrow.Margin = new Thickness(0, y, -1, 0);
                }
                catch (InvalidOperationException)
                {

                }
            }
        }
    }
}
