/*
 * Code-behind for the occupancy filter section: a left mouse-up on its label toggles IsOnFilter on
 * the bound SectionOccupancyAlarmViewModel. It declares the same popup border event as the LPR
 * section, and its disposal follows the standard pattern but releases nothing.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    /// <summary>
    /// Interaction logic for SectionOccupancyAlarmControl.xaml
    /// </summary>
    public partial class SectionOccupancyAlarmControl : UserControl, IDisposable
    {
        public event OnHandleUpdateBorderBrushColorEventHandler OnHandleUpdateBorderBrushColor;
        public delegate void OnHandleUpdateBorderBrushColorEventHandler(bool isOpenPopup, FilterSearchItemType filterControl);
        public SectionOccupancyAlarmControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Makes repeated Dispose calls no-ops after the first.
        /// </summary>
        private bool disposedValue;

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
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Tells the runtime no finalizer run is needed for this instance.
            GC.SuppressFinalize(this);
        }

        private void Label_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The as-cast yields null for any other DataContext, so the click is then ignored.
            var viewmodel = this.DataContext as SectionOccupancyAlarmViewModel;
            if (viewmodel != null)
            {
                if (viewmodel != null)
                {
                    ((SectionOccupancyAlarmViewModel)viewmodel).IsOnFilter = !((SectionOccupancyAlarmViewModel)viewmodel).IsOnFilter;
                }
            }
        }
    }
}
