/*
 * Code-behind for a condition search control that passes face-list interactions to a
 * ConditionSearchViewModel held as the DataContext. It handles keyboard selection of a face item,
 * paging when the list is scrolled to the bottom, mouse-up selection, context-menu selection in
 * edit mode, and zoom slider changes. Each handler first checks that the DataContext is exactly
 * that view model type and does nothing otherwise. A public method lets a host switch the list to
 * a fixed-width layout.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Utilities;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ConditionSearchControl.xaml
    /// </summary>
    public partial class ConditionSearchControl : UserControl
    {
        public ConditionSearchControl()
        {
            InitializeComponent();
        }

        private void FaceRegisteredItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Space or Return acts like a click on the focused face item; other keys are ignored
            // here.
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                var item = (Border)sender;
                if (item != null)
                {
                    // Both flags are set on the item itself before the view model call, and they
                    // are set even when the DataContext is not a ConditionSearchViewModel.
                    var itemSelect = (FaceRegisteredItem)item.DataContext;
                    itemSelect.IsSelected = true;
                    itemSelect.IsChecked = true;
                    // The exact-type comparison means a DataContext that is a subclass of
                    // ConditionSearchViewModel is ignored; every handler here uses the same check.
                    if (this.DataContext != null && this.DataContext.GetType() == typeof(ConditionSearchViewModel))
                    {
                        ((ConditionSearchViewModel)this.DataContext).SelectFaceRegisteredByTarget(itemSelect);
                    }
                }
            }
        }

        private async void FaceRegisteredList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(ConditionSearchViewModel))
            {
                var listbox = (ListBox)sender;
                ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(listbox);

                // More items load only at the very bottom of a list that actually scrolls: with
                // ScrollableHeight 0 the offset is also 0 and the offset > 0 test fails, so a list
                // shorter than its view never pages by itself.
                if (scrollViewer != null && (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight) && scrollViewer.VerticalOffset > 0)
                {
                    await ((ConditionSearchViewModel)this.DataContext).LoadMoreFaceRegistered();
                }
            }
        }

        /// <summary>
        /// Hands the list's left mouse-up to the view model, which selects the face whose image was
        /// clicked.
        /// </summary>
        private void FaceRegisteredList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(ConditionSearchViewModel))
            {
                ((ConditionSearchViewModel)this.DataContext).FaceImagePreviewMouseLeftButtonUpCommand.Execute(e);
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(ConditionSearchViewModel))
            {
                var viewModel = (ConditionSearchViewModel)this.DataContext;
                // Outside edit mode, opening the context menu leaves the selection unchanged.
                if (!viewModel.IsEditMode)
                {
                    return;
                }
                var contextMenu = (ContextMenu)sender;
                if (contextMenu != null)
                {
                    // The menu's DataContext is taken as the face item the menu was opened on.
                    var faceSelect = (FaceRegisteredItem)contextMenu.DataContext;
                    if (faceSelect != null)
                    {
                        viewModel.SelectFaceRegistered(faceSelect);
                    }
                }
            }
        }

        private void SliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ConditionSearchViewModel))
                {
                    // ZoomValue is copied only once a face list exists, truncating the slider
                    // value (3.7 becomes 3). AutoResponsiveListView runs even when there is no
                    // list.
                    if(((ConditionSearchViewModel)this.DataContext).FaceRegisteredList != null)
                    {
                        ((ConditionSearchViewModel)this.DataContext).ZoomValue = (int)SliderImage.Value;
                    }
                    ((ConditionSearchViewModel)this.DataContext).AutoResponsiveListView();
                    // After the view model recomputes sizes, the list is invalidated and
                    // UpdateLayout runs layout at once, so the new item sizes show before the
                    // handler returns.
                    FaceRegisteredList.InvalidateArrange();
                    FaceRegisteredList.InvalidateMeasure();
                    FaceRegisteredList.InvalidateVisual();
                    FaceRegisteredList.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with this method's name and swallowed, so it does not
                // propagate out of the slider event.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        //Set css for FaceRegistedList max width
        public void SetFaceRegisteredListWidth()
        {
            // Public so a host can give the list a fixed 564-unit width, with matching margins and
            // a rounded bottom-right corner on its border.
            this.FaceRegisteredList.Width = 564;
            this.borderSlider.Margin = new Thickness(0, 0, 20, 10);
            this.PnFaceRegisteredList.Margin = new Thickness(8, 0, -9, 0);
            this.bdFaceRegisteredList.CornerRadius = new CornerRadius(0, 0, 2, 0);
        }

        private void ZoomOutBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void ZoomInBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Border_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
    }
}
