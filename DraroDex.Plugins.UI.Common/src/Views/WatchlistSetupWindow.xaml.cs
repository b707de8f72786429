/*
 * Code-behind for a movable watchlist setup window whose tabs hold per-type watchlist controls.
 * The constructor places the window beside a given rectangle and labels the OCR tab from the
 * current user. Tab changes are recorded in a shared Utilities index. On close, it asks each
 * people, vehicle, LPR, OCR and container watchlist control whether it can change server, and
 * stays open if any says no. Otherwise Dispose empties every panel, disposes the view model, and
 * the window closes.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Utilities;
using PluginWorkspaceType = DraroDex.Plugins.Logic.Common.Constants.PluginWorkspaceType;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for WatchlistSetupWindow.xaml
    /// </summary>
    public partial class WatchlistSetupWindow : Window, IDisposable
    {
        /// <summary>
        /// True once Dispose(bool) has run, so later calls do nothing.
        /// </summary>
        private bool _DisposedValue = false;

        public WatchlistSetupWindow(bool hasFacewatchlistPermission, bool hasPeoplewatchlistPermission, bool hasVehiclewatchlistPermission, bool hasLPRwatchlistPermission, bool hasOCRwatchlistPermission, bool hasContainerwatchlistPermission, Rect rectPosition, PluginWorkspaceType pluginScreen = PluginWorkspaceType.ThumbnailSearch)
        {
            InitializeComponent();
            // Offset added below the centred position: 25 by default, 30 for the Timeline
            // workspace.
            int top = 25;

            if (pluginScreen.Equals(PluginWorkspaceType.Timeline))
            {
                top = 30;
            }

            // Example: primary screen height 1080, window Height 600, ThumbnailSearch gives 540 -
            // 300 + 25 = 265. Height is the value from XAML, since InitializeComponent has already
            // run.
            this.Top = (System.Windows.SystemParameters.PrimaryScreenHeight / 2) - (this.Height / 2) + top;

            // The left edge sits 5 units right of the supplied rectangle, so Right 800 gives Left
            // 805.
            this.Left = rectPosition.Right + 5;

            // WPF headers treat a single underscore as an access-key marker, so each one is
            // doubled to show literally: "A_B" becomes "A__B" and displays as "A_B". A null or
            // empty name falls back to "OCR".
            OCRWatclistTab.Header = !String.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRFilterDisplayName) ? DraroDexFactory.CurrentUser.OCRFilterDisplayName.Replace("_", "__") : "OCR";
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start a drag; a double click does not call DragMove.
            if (e.ClickCount == 1)
            {
                this.DragMove();
            }
        }

        private void watchlistTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedTab = watchlistTabControl.SelectedItem as TabItem;
            // The index is stored in Utilities.CurrentWatchlistTabIndex, which is state held
            // outside this window. SelectedIndex is -1 when no tab is selected.
            Utilities.CurrentWatchlistTabIndex = watchlistTabControl.SelectedIndex;
        }

        private void btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stays true until a watchlist control reports it cannot change server. Each later
            // panel is checked only while it is still true, so the first refusal ends the checks.
            bool closed = true;
            //Check Process WL
            if (LayoutPeopleWatchlistControl.Children.Count > 0)
            {
                foreach (var item in LayoutPeopleWatchlistControl.Children)
                {
                    // Only children of exactly PeopleWatchlistControl are asked; other child types
                    // are skipped, and the same rule holds for each panel below.
                    if (item.GetType() == typeof(PeopleWatchlistControl))
                    {
                        if (!((PeopleWatchlistControl)item).CanChangeServer())
                        {
                            closed = false;
                            break;
                        }
                    }
                }
            }

            if (closed)
            {
                if (LayoutVehicleWatchlistControl.Children.Count > 0)
                {
                    foreach (var item in LayoutVehicleWatchlistControl.Children)
                    {
                        if (item.GetType() == typeof(VehicleWatchlistControl))
                        {
                            if (!((VehicleWatchlistControl)item).CanChangeServer())
                            {
                                closed = false;
                                break;
                            }
                        }
                    }

                }
            }

            if (closed)
            {
                if (LayoutLPRWatchlistControl.Children.Count > 0)
                {
                    foreach (var item in LayoutLPRWatchlistControl.Children)
                    {
                        if (item.GetType() == typeof(LPRWatchlistControl))
                        {
                            if (!((LPRWatchlistControl)item).CanChangeServer())
                            {
                                closed = false;
                                break;
                            }
                        }
                    }
                }
            }

            if (closed)
            {
                if (LayoutOCRWatchlistControl.Children.Count > 0)
                {
                    foreach (var item in LayoutOCRWatchlistControl.Children)
                    {
                        if (item.GetType() == typeof(OCRWatchlistControl))
                        {
                            if (!((OCRWatchlistControl)item).CanChangeServer())
                            {
                                closed = false;
                                break;
                            }
                        }
                    }
                }
            }

            if (closed)
            {
                if (LayoutContainerWatchlistControl.Children.Count > 0)
                {
                    foreach (var item in LayoutContainerWatchlistControl.Children)
                    {
                        if (item.GetType() == typeof(ContainerWatchListControl))
                        {
                            if (!((ContainerWatchListControl)item).CanChangeServer())
                            {
                                closed = false;
                                break;
                            }
                        }
                    }
                }
            }

            // Any refusal leaves the window open and undisposed.
            if (!closed)
            {
                return;
            }
            // Dispose runs before Close, so child controls and the view model are released while
            // the window is still shown.
            Dispose();
            Close();
        }

        /// <summary>
        /// Empties all six watchlist panels, face included, disposing each child of the type
        /// expected for that panel.
        /// </summary>
        private void ReleaseMemoryControl()
        {
            //release child controls
            DisposeChildren<PeopleWatchlistControl>(LayoutPeopleWatchlistControl);
            DisposeChildren<VehicleWatchlistControl>(LayoutVehicleWatchlistControl);
            DisposeChildren<FaceWatchlistControl>(LayoutFaceWatclistControl);
            DisposeChildren<LPRWatchlistControl>(LayoutLPRWatchlistControl);
            DisposeChildren<OCRWatchlistControl>(LayoutOCRWatchlistControl);
            DisposeChildren<ContainerWatchListControl>(LayoutContainerWatchlistControl);
        }

        private void DisposeChildren<T>(Panel panel) where T : UIElement
        {
            if (panel == null) return;

            // The panel is collapsed while its children are disposed and removed, then made
            // visible again, now empty.
            panel.Visibility = Visibility.Collapsed;
            // ToList takes a snapshot of the children, so the Clear below does not affect the
            // loop.
            foreach (var item in panel.Children.OfType<T>().ToList())
            {
                // Children of type T that do not implement IDisposable are only removed.
                if (item is IDisposable)
                {
                    ((IDisposable)item).Dispose();
                }
            }
            // Clear removes every child, including any that are not of type T and were not
            // disposed above.
            panel.Children.Clear();
            panel.Visibility = Visibility.Visible;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    ReleaseMemoryControl();
                    // Only a DataContext of exactly WatchlistSetupViewModel is disposed and
                    // detached; any other DataContext stays set.
                    if(DataContext != null && DataContext.GetType() == typeof(Logic.Common.ViewModels.WatchlistSetupViewModel))
                    {
                        ((Logic.Common.ViewModels.WatchlistSetupViewModel)DataContext).Dispose();
                        DataContext = null;
                    }
                }

                // The flag is set even when disposing is false, so a later Dispose(true) would
                // skip releasing the controls.
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector not to finalize this object, since cleanup has already
            // run.
            GC.SuppressFinalize(this);
        }
    }
}
