/*
 * Handles input for a filter search panel that has a preset list and two popups, one listing
 * presets and one for saving a preset. Escape closes either popup and moves focus back to its
 * button. Wheel events are routed so that popup scroll viewers scroll themselves and the preset
 * list passes its wheel input to its parent. Hovering over a preset forwards its name to
 * FilterSearchViewModel for a tooltip, and presses on disabled presets are swallowed. The handlers
 * expect the control's DataContext to be a FilterSearchViewModel and each item's DataContext to be
 * a PresetItemViewModel.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Utilities = DraroDex.Plugins.UI.Common.Common.Utility.Utilities;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// FilterSearchControl.xaml 的交互逻辑
    /// </summary>
    public partial class FilterSearchControl : UserControl, IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) and read nowhere else in this class.
        /// </summary>
        private bool _DisposedValue;

        public FilterSearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focus goes back to the open button so keyboard focus is not left inside a closed popup.
        /// </summary>
        private void PresetPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.PresetPopup.IsOpen = false;
                this.OpenPresetPopupButton.Focus();
            }
        }

        /// <summary>
        /// After the save popup closes, focus returns to btnSearchFilter.
        /// </summary>
        private void SavePresetPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.SavePresetPopup.IsOpen = false;
                this.btnSearchFilter.Focus();
            }
        }

        /// <summary>
        /// Walks up the visual tree from the element under the mouse. If it is inside an element
        /// named PopupScrollViewer, the event is left unhandled so that scroll viewer scrolls
        /// normally.
        /// </summary>
        private void FilterPresetList_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                DependencyObject dependencyObject = Mouse.DirectlyOver as DependencyObject;
                while (dependencyObject != null)
                {
                    if ((dependencyObject as FrameworkElement)?.Name == "PopupScrollViewer")
                    {
                        return;
                    }
                    dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                }

                // Otherwise the list's own scrolling is suppressed by marking the event handled. A
                // new MouseWheel event with the same delta is then raised on the list's logical
                // parent so an enclosing element can handle it.
                ListBox listBox = (ListBox)sender;
                if (listBox is not null && !e.Handled)
                {
                    e.Handled = true;

                    MouseWheelEventArgs eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                    {
                        RoutedEvent = UIElement.MouseWheelEvent,
                        Source = sender
                    };

                    UIElement parentElement = (UIElement)((Control)sender).Parent;
                    parentElement.RaiseEvent(eventArgs);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Scrolls the first ScrollViewer inside the border by a third of the delta; one wheel
        /// notch (Delta 120) moves 40 units, and a positive delta scrolls up. The event is marked
        /// handled even when no scroll viewer is found.
        /// </summary>
        private void PopupBorder_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Border border = sender as Border;
            ScrollViewer scrollViewer = Utilities.FindVisualChild<ScrollViewer>(border);
            if (scrollViewer is not null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 3.0);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Takes the PresetItemViewModel from the TextBlock, Grid or Border under the mouse,
        /// matching exact types only, and shows that preset's name.
        /// </summary>
        private void ListViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                PresetItemViewModel presetItemViewModel = null;
                if (e.OriginalSource.GetType() == typeof(TextBlock))
                {
                    TextBlock textBlock = e.OriginalSource as TextBlock;
                    if (textBlock is not null && textBlock.DataContext is PresetItemViewModel presetItem)
                    {
                        presetItemViewModel = presetItem;
                    }
                    // A TextBlock whose text is "!" clears the tooltip name first. If that
                    // TextBlock's DataContext is a preset item, its name is still set by the step
                    // after these branches.
                    if (((TextBlock)e.OriginalSource).Text.Equals("!"))
                    {
                        ((FilterSearchViewModel)this.DataContext).DisplayTooltipPresetName(string.Empty);
                    }
                }
                else if (e.OriginalSource.GetType() == typeof(Grid))
                {
                    if (e.OriginalSource is FrameworkElement grid && grid.DataContext is PresetItemViewModel presetItem)
                    {
                        presetItemViewModel = presetItem;
                    }
                }
                else if (e.OriginalSource.GetType() == typeof(Border))
                {
                    if (e.OriginalSource is FrameworkElement border && border.DataContext is PresetItemViewModel presetItem)
                    {
                        presetItemViewModel = presetItem;
                    }
                }

                if (presetItemViewModel is not null)
                {
                    ((FilterSearchViewModel)this.DataContext).DisplayTooltipPresetName(presetItemViewModel.PresetName);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Clears the tooltip name only when DataContext is exactly FilterSearchViewModel; any
        /// other DataContext leaves it as it is.
        /// </summary>
        private void ListViewItem_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(FilterSearchViewModel))
            {
                ((FilterSearchViewModel)this.DataContext).DisplayTooltipPresetName(string.Empty);
            }
        }

        /// <summary>
        /// Uses hard casts, so an element whose DataContext is not a PresetItemViewModel throws.
        /// The exception is logged and the press is left unhandled.
        /// </summary>
        private void FilterPresetList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                PresetItemViewModel presetItemViewModel = null;
                if (e.OriginalSource.GetType() == typeof(TextBlock))
                {
                    presetItemViewModel = (PresetItemViewModel)((TextBlock)e.OriginalSource).DataContext;
                }
                else if (e.OriginalSource.GetType() == typeof(Grid))
                {
                    presetItemViewModel = (PresetItemViewModel)((Grid)e.OriginalSource).DataContext;
                }
                else if (e.OriginalSource.GetType() == typeof(Border))
                {
                    presetItemViewModel = (PresetItemViewModel)((Border)e.OriginalSource).DataContext;
                }

                // Handling the tunnelling press stops it before the list acts on it, so a disabled
                // preset, or a spot with no preset item, cannot be selected.
                if (presetItemViewModel is null || !presetItemViewModel.IsEnablePresetSettingItem)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Only sets the flag the first time; nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                this._DisposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Skips items that have no generated container. ApplyTemplate makes the template parts
        /// findable, and each DetailPopup's first scroll viewer is scrolled back to the top.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            foreach (var item in this.FilterPresetList.Items)
            {
                var container = this.FilterPresetList.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                if (container == null)
                    continue;

                container.ApplyTemplate();

                if (container.Template.FindName("DetailPopup", container) is Popup popup)
                {
                    var scrollViewers = Utilities.GetScrollViewerFromPopup(popup);
                    var firstScrollViewer = scrollViewers.FirstOrDefault();
                    firstScrollViewer?.ScrollToTop();
                }
            }
        }

        private async void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // Continues on a later dispatcher turn, so IsMouseOver on the popups reflects where
            // the mouse went after leaving the border.
            await Task.Yield();

            var vm = this.DataContext as FilterSearchViewModel;
            if (vm == null) return;

            //判定Popup內是否有滑鼠
            bool mouseOverPopup = false;

            // Checks the DetailPopup and the ArrowPopup of each realized item and stops at the
            // first open popup that has the mouse over it.
            foreach (var item in FilterPresetList.Items)
            {
                var container = FilterPresetList.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                if (container == null)
                    continue;

                if (container.Template.FindName("DetailPopup", container) is Popup popup && popup.Child is FrameworkElement popupContent)
                {
                    if (popup.IsOpen && popupContent.IsMouseOver)
                    {
                        mouseOverPopup = true;
                        break;
                    }
                }

                if (container.Template.FindName("ArrowPopup", container) is Popup arrowPopup &&arrowPopup.Child is FrameworkElement arrowContent)
                {
                    if (arrowPopup.IsOpen && arrowContent.IsMouseOver)
                    {
                        mouseOverPopup = true;
                        break;
                    }
                }
            }

            //滑鼠不在任何Popup，關閉所有Popup
            if (mouseOverPopup) return;

            // With the mouse outside every open popup, IsDisplayTooltip is cleared on every preset
            // in the view model's list.
            foreach(var item in vm.PresetList)
            {
                item.IsDisplayTooltip = false;
            }
        }
    }
}
