/*
 * A view model for a window with its own title bar: five relay commands send button clicks and
 * mouse presses to methods that close, drag, minimize, maximize or restore the window through the
 * bound WindowState property. Maximize, restore and double-click set the two visibility flags to
 * opposite values, so only one of them is true at a time. Minimize changes only the state. The
 * view must pass the Window as the close command's parameter and an ObjectEventParameter for mouse
 * presses.
 */
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using System;
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class SuitablExampleViewModel : ViewModelBase
    {
        #region Properties
        public ICommand CloseCommand { get; set; }
        public ICommand MaximizeCommand { get; set; }
        public ICommand MinimizeCommand { get; set; }
        public ICommand RestoreCommand { get; set; }
        public ICommand MouseLeftButtonDownCommand { get; set; }
        /// <summary>
        /// Starts false, while _IsVisibleMaximize starts true, to match a window that opens in
        /// normal state.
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
        /// <summary>
        /// Has no initializer, so it holds the enum default, Normal, until a command sets it.
        /// </summary>
        private WindowState _WindowState;

        public WindowState WindowState
        {
            get { return _WindowState; }
            set
            {
                _WindowState = value;
                OnPropertyChanged("WindowState");
            }
        }
        #endregion
        #region Constructor
        public SuitablExampleViewModel()
        {
            // Every can-execute predicate returns true, so none of these commands is ever
            // disabled.
            CloseCommand = new RelayCommand<object>((param) => true, (param) => CloseWindow(param));
            MaximizeCommand = new RelayCommand<object>((param) => true, (param) => MaximizeWindow());
            MinimizeCommand = new RelayCommand<object>((param) => true, (param) => MinimizeWindow());
            RestoreCommand = new RelayCommand<object>((param) => true, (param) => RestoreWindow());
            MouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => MouseLeftButtonDown(param));
        }

        private void CloseWindow(object sender)
        {
            // Any parameter other than a Window makes this cast throw InvalidCastException.
            Window window = (Window)sender;
            window.Close();
        }

        private void MaximizeWindow()
        {
            WindowState = WindowState.Maximized;
            IsVisibleRestore = true;
            IsVisibleMaximize = false;
        }

        private void MinimizeWindow()
        {
            // The visibility flags keep the values they had before minimizing.
            WindowState = WindowState.Minimized;
        }
        private void RestoreWindow()
        {
            WindowState = WindowState.Normal;
            IsVisibleRestore = false;
            IsVisibleMaximize = true;
        }

        private void MouseLeftButtonDown(object e)
        {
            // Both casts throw if the payload is not this wrapper holding mouse button event
            // arguments and a Window.
            ObjectEventParameter eventParam = (ObjectEventParameter)(e);
            MouseButtonEventArgs args = (MouseButtonEventArgs)eventParam.EventArgs;
            Window window = (Window)eventParam.Param;
            if (args.ClickCount == 1)
            {
                // DragMove throws InvalidOperationException unless the left mouse button is down.
                window.DragMove();
            }
            // A double-click toggles the state. For example, Minimized is not Maximized, so it
            // goes to Maximized.
            if (args.ClickCount == 2)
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
        #endregion
    }
}
