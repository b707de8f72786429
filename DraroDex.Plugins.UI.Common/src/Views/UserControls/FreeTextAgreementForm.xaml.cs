/*
 * A modal terms window that reports the user's answer through DialogResult: the close button gives
 * false and the yes button gives true, and each then closes the window. A single left-button press
 * on the border drags the window.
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
    /// Interaction logic for FreeTextAgreementForm.xaml
    /// </summary>
    public partial class FreeTextAgreementForm : Window
    {
        public FreeTextAgreementForm()
        {
            InitializeComponent();
        }

        #region Control Event
        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog ends that call and makes it
            // return this value; FreeTextFormConfirm counts only true as acceptance.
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
            // DragMove needs the left button held down, which this preview event guarantees;
            // double clicks are left alone.
            if (e.ClickCount == 1)
                this.DragMove();
        }
        #endregion
    }
}
