/*
 * Window whose code-behind only lets the user drag it by its header.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Common.Logs;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for AttributeSettingWindow.xaml
    /// </summary>
    public partial class AttributeSettingWindow : Window
    {
        public AttributeSettingWindow()
        {
            InitializeComponent();
        }
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left mouse button is not pressed, so the exception is
            // logged with the handler name instead of escaping the event.
            try
            {
                if (e.ClickCount == 1)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
