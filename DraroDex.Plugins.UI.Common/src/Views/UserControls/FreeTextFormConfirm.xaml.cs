/*
 * A confirmation dialog whose Yes button unlocks only in a fixed order. First the user opens the
 * terms window through ViewForm and accepts it, which sets HasAgreementForm and enables ckAgree.
 * Then ticking ckAgree enables BtnYes. Yes returns true from ShowDialog, while No and the close
 * button return false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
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
    /// Interaction logic for FreeTextFormConfirm.xaml
    /// </summary>
    public partial class FreeTextFormConfirm : Window
    {
        /// <summary>
        /// Only ever set to true, so after the terms have been accepted once, reopening and
        /// cancelling them does not lock the check box again.
        /// </summary>
        private bool HasAgreementForm = false;
        public FreeTextFormConfirm()
        {
            InitializeComponent();

            // Both start disabled so that the terms must be accepted and the box ticked before Yes
            // can be pressed.
            BtnYes.IsEnabled = false;
            ckAgree.IsEnabled = false;
        }

        #region Control Event

        /// <summary>
        /// BtnYes simply follows the check box state, and the box itself can change only after
        /// ViewForm has enabled it.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            BtnYes.IsEnabled = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            BtnYes.IsEnabled = false;
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
                this.DragMove();
        }

        /// <summary>
        /// The terms window opens modally on top of this dialog, which stays open underneath.
        /// </summary>
        private void ViewForm_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var dlg = new FreeTextAgreementForm();
            dlg.Owner = this;
            dlg.ShowDialog();

            // GetValueOrDefault turns a null result into false, so only an explicit acceptance
            // sets the flag.
            if (dlg.DialogResult.GetValueOrDefault())
                HasAgreementForm = true;

            // This runs after every viewing and reapplies the stored flag rather than this
            // viewing's result.
            ckAgree.IsEnabled = HasAgreementForm;
        }

        #endregion
    }
}
