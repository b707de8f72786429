/*
 * Title-bar logic for a window whose view binds to these commands, to WindowState and to two
 * visibility flags. Every setter raises a property change so that bindings follow each update. The
 * maximize, restore and double-click paths always set the two flags to opposite values, so the
 * view shows either a maximize button or a restore button. The close and mouse commands need the
 * window passed in as their command parameter.
 */
using System;

using System.Windows.Input;


using System.Windows;

using System.Windows.Controls;
using DraroDex.Plugins.Logic.Common.Models.Parameter;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class PeopleSuitablExampleViewModel : ViewModelBase
    {
        /// <summary>
        /// With no value assigned, this starts as WindowState.Normal, the enum's zero value.
        /// </summary>
        private WindowState _WindowState;

        public ICommand CloseCommand { get; set; }
        public ICommand MaximizeCommand { get; set; }
        public ICommand MinimizeCommand { get; set; }
        public ICommand RestoreCommand { get; set; }


        public ICommand MouseLeftButtonDownCommand { get; set; }


        /// <summary>
        /// Starts false, while the maximize flag starts true, which matches the initial Normal
        /// state.
        /// </summary>
        private bool _IsVisibleRestore = false;
        public bool IsVisibleRestore
        {
            get { return _IsVisibleRestore; }
            set
            {
                _IsVisibleRestore = value;
                OnPropertyChanged("IsVisibleRestore");
            }
        }

        private bool _IsVisibleMaximize = true;
        public bool IsVisibleMaximize
        {
            get { return _IsVisibleMaximize; }
            set
            {
                _IsVisibleMaximize = value;
                OnPropertyChanged("IsVisibleMaximize");
            }
        }
        public WindowState WindowState
        {
            get { return _WindowState; }
            set
            {
                _WindowState = value;
                OnPropertyChanged("WindowState");
            }
        }

        public PeopleSuitablExampleViewModel()
        {
            // Every can-execute predicate returns true, so the bound buttons are never disabled.
            CloseCommand = new RelayCommand<object>(param => true, param => CloseWindow(param));
            MaximizeCommand = new RelayCommand<object>(param => true, param => MaximizeWindow());
            MinimizeCommand = new RelayCommand<object>(param => true, param => MinimizeWindow());
            RestoreCommand = new RelayCommand<object>(param => true, param => RestoreWindow());

            MouseLeftButtonDownCommand = new RelayCommand<object>(param => true, param => MouseLeftButtonDown(param));

        }

        private void CloseWindow(object sender)
        {

            // The command parameter must be the Window itself. Any other type fails this cast.
            Window win = (Window)sender;

            win.Close();

        }
        private void MaximizeWindow()
        {

            WindowState = WindowState.Maximized;
            IsVisibleRestore = true;
            IsVisibleMaximize = false;
        }
        private void MinimizeWindow()
        {

            // Minimizing leaves both visibility flags as they were.
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// Like the double-click path, this shows maximize and hides restore.
        /// </summary>
        private void RestoreWindow()
        {

            WindowState = WindowState.Normal;
            IsVisibleRestore = false;
            IsVisibleMaximize = true;
        }

        private void MouseLeftButtonDown(object e)
        {
            // Expects an ObjectEventParameter that carries MouseButtonEventArgs and the Window.
            // Other types throw at these casts.
            var parameters = (ObjectEventParameter)e;
            var eventArgs = (MouseButtonEventArgs)parameters.EventArgs;
            var window = (Window)parameters.Param;

            if (eventArgs.ClickCount == 1)
            {
                // DragMove works only while the left button is down, which holds because this runs
                // on that press.
                window.DragMove();
            }

            // The first click of a double click has already arrived with ClickCount 1 and started
            // a drag. The second click toggles the state: Maximized goes to Normal, and any other
            // state, Minimized included, goes to Maximized.
            if (eventArgs.ClickCount == 2)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;

                    IsVisibleRestore = false;
                    IsVisibleMaximize = true;
                }
                else
                {
                    WindowState = WindowState.Maximized;
                 
                    IsVisibleRestore = true;
                    IsVisibleMaximize = false;

                }
            }
        }

    }
}
