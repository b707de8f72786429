/*
 * A modal guideline window that returns true from ShowDialog when the yes button is pressed and
 * false when it is closed. A single left-button press on its border drags it.
 */
using Newtonsoft.Json;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Policy;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using System.IO.IsolatedStorage;
using System.Windows.Controls.Primitives;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for FreeTextGuideline.xaml
    /// </summary>
    public partial class FreeTextGuideline : Window
    {
        public FreeTextGuideline()
        {
            InitializeComponent();
        }

        #region Control Event


        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends the caller's ShowDialog call with this value before the
            // window closes.
            this.DialogResult = false;
            this.Close();
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button pressed; checking ClickCount skips double clicks.
            if (e.ClickCount == 1)
                this.DragMove();
        }
        #endregion
    }
}
