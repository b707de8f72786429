/*
 * Code-behind for a free-text search section that, when the user clicks the section or checks its
 * toggle, confirms that the current user has agreed to free-text search and then turns the filter
 * item on. Both handlers go through ValidUserAgreeFreeText, which shows a confirmation dialog when
 * agreement is missing and stores a new agreement in a shared list or through a callback event.
 * The similarity text box is clamped to 1–100 when it loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.UI.Common.Views.UserControls;

namespace DraroDex.Plugins.UI.Common.ThumbnailSearchPlugin.Views
{
    /// <summary>
    /// Interaction logic for FreeTextSearchControl.xaml
    /// </summary>
    public partial class FreeTextSearchControl : UserControl, IDisposable
    {
        private bool _disposed = false;
        public event Action<bool, FilterSearchItemType> OnHandleLoadBorderBrush;
        
        // Add a flag to track if we're already processing a click
        private bool _isProcessing = false;

        public FreeTextSearchControl()
        {
            InitializeComponent();
        }
        private void SectionFreeText_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Prevent concurrent execution
            if (_isProcessing) return;

            // The guard is set only when a FreeTextSearchViewModel is bound, and the finally block
            // clears it even if validation throws, so one failure does not block later clicks.
            if (DataContext is FreeTextSearchViewModel viewModel)
            {
                _isProcessing = true;
                try
                {
                    ValidUserAgreeFreeText();
                    e.Handled = true;
                }
                finally
                {
                    _isProcessing = false;
                }
            }
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (DataContext is FreeTextSearchViewModel vm)
            {
                ValidUserAgreeFreeText();
            }
        }

        private void ValidUserAgreeFreeText()
        {
            // A direct cast is used, so a DataContext of another type throws here, while a null
            // DataContext reaches the null check below.
            var freeTextSearchViewModel = (FreeTextSearchViewModel)DataContext;
            if (freeTextSearchViewModel == null) return;
            var currentUser = DraroDexFactory.CurrentUser;
            // Users without AllowOtherFreeTextSearch leave here, so neither the dialog nor the
            // IsOnFilterItem switch below runs for them.
            if (!currentUser.AllowOtherFreeTextSearch) return;
            // The name is read before the ref call below, which can replace currentUser, so the
            // saved agreement uses the name first read.
            var userName = currentUser?.UserName;
            Utilities.GetAllowFreeTextSearchCurrentUser(ref currentUser);
            freeTextSearchViewModel.HasUserAgreeSearchFreeText = currentUser.AllowFreeTextSearch.GetValueOrDefault();
            if (!freeTextSearchViewModel.HasUserAgreeSearchFreeText && currentUser.AllowOtherFreeTextSearch)
            {
                var freeTextConfirm = new FreeTextFormConfirm();
                freeTextConfirm.ShowDialog();
                // DialogResult is a nullable bool, so closing the dialog without a true result
                // saves nothing and leaves the agreement false.
                if (freeTextConfirm.DialogResult.GetValueOrDefault())
                {
                    freeTextSearchViewModel.HasUserAgreeSearchFreeText = true;
                    currentUser.AllowFreeTextSearch = true;
                    if (DraroDexFactory.UseSharedSave)
                    {
                        // The stored list defaults to empty when the model or its items are
                        // missing; the name is added only if absent, and the whole list is written
                        // back before the user-management config is saved.
                        var usersAgreeSearchFreeTextModel = Utilities.GetUsersAgreeSearchFreeText();
                        var usersAgreeSearchFreeText = new List<UserAgree>();
                        if (usersAgreeSearchFreeTextModel != null && usersAgreeSearchFreeTextModel.UserAgreeItems != null)
                        {
                            usersAgreeSearchFreeText = usersAgreeSearchFreeTextModel.UserAgreeItems;
                        }
                        if (!usersAgreeSearchFreeText.Any(x => x.UserName == userName))
                        {
                            usersAgreeSearchFreeText.Add(new UserAgree { UserName = userName });
                        }
                        Utilities.SaveUsersAgreeSearchFreeText(new UsersAgreeSearchFreeText
                        {
                            UserAgreeItems = usersAgreeSearchFreeText
                        });
                        DraroDexFactory.SaveUserMngConfigCB();
                    }
                    else
                    {
                        CallBack.RaiseOnHandleSaveUsersAgreeSearchFreeTextEvent();
                    }
                }
            }
            // The filter item is switched on whether or not the user agreed, provided the earlier
            // returns were not taken.
            if (!freeTextSearchViewModel.IsOnFilterItem)
            {
                freeTextSearchViewModel.IsOnFilterItem = true;
            }
        }

        private void TextGuidelines_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var freeTextGuideline = new FreeTextGuideline();
                freeTextGuideline.ShowDialog();
            }
            catch (Exception ex)
            {
                // Errors opening the guideline dialog are logged with the handler name instead of
                // escaping the mouse event.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod()?.Name);
            }
        }

        #region UI

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only an explicit Dispose clears the binding, and the _disposed flag makes
                    // repeat calls do nothing.
                    DataContext = null;
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        private void FreeTextSimilarity_LostFocus(object sender, RoutedEventArgs e)
        {
            int matchPointer = 1;
            var str = txtFreetextSimilarity.Text.Trim();
            // Worked values: " 42 " becomes "42", "0" or "-5" becomes "1", "150" becomes "100",
            // and non-numeric text is replaced by the slider's current value.
            if (!int.TryParse(str, out matchPointer))
            {
                txtFreetextSimilarity.Text = SliderFreeText.Value.ToString();
                return;
            }
            else
            {
                if (matchPointer < 1)
                {
                    txtFreetextSimilarity.Text = "1";
                    return;
                }
                if (matchPointer > 100)
                {
                    txtFreetextSimilarity.Text = "100";
                    return;
                }
                txtFreetextSimilarity.Text = matchPointer.ToString();
                return;
            }

        }

    }
}
