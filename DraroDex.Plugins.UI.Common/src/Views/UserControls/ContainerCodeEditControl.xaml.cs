/*
 * Code-behind for a WPF control that edits a single license plate or container code item held by
 * ContainerCodeListViewModel. The constructor refreshes groups for the selected AI server, limits
 * the owner countries, sets the DataContext and calls DisplayItem. DisplayItem matches the item's
 * stored country, city, company and group text against the view model's lists, or starts a new
 * item marked AddNew. When the control is hosted (IsNotPopup), closing raises CloseRequested;
 * otherwise it closes the containing window. A guard on the server combo box keeps the current
 * server when the selected item has unsaved edits.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using static DraroDex.Plugins.Logic.Common.Utilities;
using ThumbnailPluginResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    public partial class ContainerCodeEditControl : UserControl, IDisposable
    {
        private Point _RelativePoint;
        private Point _StartPoint;
        private Point _Origin;
        /// <summary>
        /// Stays null when the parameterless constructor is used; CloseButton_Click and
        /// CanChangeServer check for that, while the other handlers assume it is set.
        /// </summary>
        private ContainerCodeListViewModel _ViewModel = null;
        private System.Windows.Media.Imaging.Rotation _CurrenRotation;
        private bool _disposedValue = false;

        public ContainerCodeEditControl()
        {
            InitializeComponent();
        }
        public ContainerCodeEditControl(ContainerCodeListViewModel viewModel, bool isNewRegistration = false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
            // Groups must be refreshed and OwnerCountries filled before DisplayItem runs, because
            // it looks up the item's group and country in those lists.
            _ViewModel.RefreshGroupData(_ViewModel.AIServerSelectedItem);
            // Remove ADR else other countires
            _ViewModel.OwnerCountries = ContainerMapHelper.GetCountriesExceptADR();
            this.DataContext = _ViewModel;
            DisplayItem();
        }

        /// <summary>
        /// Pending changes are cancelled before the control closes, and the server guard is
        /// detached so later selection changes do not run it; any exception is logged and
        /// swallowed.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((ContainerCodeListViewModel)DataContext).CancelDataChanged();
                if (((ContainerCodeListViewModel)DataContext).IsNotPopup)
                    CloseRequested.Invoke(this, new EventArgs());
                else
                {
                    if (Window.GetWindow(this) != null)
                        Window.GetWindow(this).Close();
                }
                cboServers.SelectionChanged -= ComboBox_SelectionChanged;
                _ViewModel.IsLicensePlateListScreen = Visibility.Visible;
            }

            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ClearDataAndClose()
        {
            try
            {
                _ViewModel.IsLicensePlateListScreen = Visibility.Visible;
                // The selected item is replaced from LicensePlateItemOld through DeepCopy,
                // discarding the current edits, and then the old reference is cleared.
                _ViewModel.ContainerCodeItemSelected = (LicensePlateItem)DeepCopy(_ViewModel.LicensePlateItemOld);
                _ViewModel.LicensePlateItemOld = null;

                if (((ContainerCodeListViewModel)DataContext).IsNotPopup)
                {
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    Window wnd = Window.GetWindow(this);
                    if (wnd != null)
                        wnd.Close();
                }
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public event EventHandler CloseRequested;

        /// <summary>
        /// Acts only in hosted mode; an edited item blocks the close with a dialog, and in popup
        /// mode this handler does nothing.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel != null && _ViewModel.IsNotPopup)
            {
                if (_ViewModel.ContainerCodeItemSelected.IsEdited)
                {
                    MessageBoxHub.ShowDialog(ThumbnailPluginResources.ContainerCodeUnsavedChanges, string.Empty);
                }
                else
                {
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                    _ViewModel.IsLicensePlateListScreen = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Returns false and shows a dialog only when hosted and the selected item is edited; a
        /// null view model or null item allows the change.
        /// </summary>
        public bool CanChangeServer()
        {
            if (_ViewModel != null)
            {
                if (_ViewModel.ContainerCodeItemSelected != null && _ViewModel.ContainerCodeItemSelected.IsEdited && _ViewModel.IsNotPopup)
                {
                    MessageBoxHub.ShowDialog(ThumbnailPluginResources.LicensePlateUnsavedChanges, string.Empty);
                    return false;
                }
            }

            return true;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!CanChangeServer())
            {
                // The previous server is restored without running this guard again.
                e.Handled = true;
                // RemovedItems holds the previous selection; on a first selection it is empty, and
                // nothing is restored.
                if (e.RemovedItems.Count > 0)
                {
                    cboServers.SelectionChanged -= ComboBox_SelectionChanged;
                    cboServers.SelectedItem = e.RemovedItems[0];
                    cboServers.SelectionChanged += ComboBox_SelectionChanged;
                }
            }
        }

        private void DisplayItem()
        {
            try
            {
                if ((_ViewModel.ContainerCodeItemSelected != null))
                {
                    LicensePlateItem item = _ViewModel.ContainerCodeItemSelected;
                    string countryCd = string.Empty;
                    if (item != null && !string.IsNullOrEmpty(item.CountryName))
                        countryCd = item.CountryName;
                    // Matching ignores case and surrounding spaces on both sides, so "  Abc"
                    // matches "abc"; when nothing matches, FirstOrDefault gives null and the
                    // selection is cleared.
                    Country ownerCountry = _ViewModel.OwnerCountries.FirstOrDefault(x => x.DisplayText.ToLower().Trim().Equals(countryCd.ToLower().Trim()));
                    _ViewModel.SelectedOwnerCountry = ownerCountry;

                    string cityName = string.Empty;
                    if (item != null && !string.IsNullOrEmpty(item.OwnerCity))
                        cityName = item.OwnerCity;

                    // The city and company lookups are skipped when their lists are null or empty,
                    // which leaves the earlier selection as it was.
                    if (_ViewModel.OwnerCities != null && _ViewModel.OwnerCities.Count > 0)
                    {
                        var o = _ViewModel.OwnerCities.FirstOrDefault(x => x.DisplayText.ToLower().Trim().Equals(cityName.ToLower().Trim()));
                        _ViewModel.SelectedOwnerCity = o;
                    }

                    string companyName = string.Empty;
                    if (item != null && !string.IsNullOrEmpty(item.OwnerCompany))
                        companyName = item.OwnerCompany;

                    if (_ViewModel.OwnerCompanies != null && _ViewModel.OwnerCompanies.Count > 0)
                    {
                        var o = _ViewModel.OwnerCompanies.FirstOrDefault(x => x.DisplayText.ToLower().Trim().Equals(companyName.ToLower().Trim()));
                        _ViewModel.SelectedOwnerCompany = o;
                    }

                    // Only the exact value "physical" marks the item as a deleted registration;
                    // null or any other value takes the else branch.
                    if (item.DeleteType != null && item.DeleteType == "physical")
                    {
                        _ViewModel.ContainerCodeItemSelected.IsDeleteRegistration = true;
                        _ViewModel.ContainerCodeItemSelected.IsDisableMatching = false; // enable matching
                    }
                    else
                    {
                        _ViewModel.ContainerCodeItemSelected.IsDeleteRegistration = false;
                        _ViewModel.ContainerCodeItemSelected.IsDisableMatching = true; // disable matching
                    }

                    // Set group name
                    if (!string.IsNullOrEmpty(item.GroupName))
                    {
                        // Unlike the owner lookups, the group match ignores case but does not trim
                        // spaces.
                        _ViewModel.SelectedGroup = _ViewModel.Groups.FirstOrDefault(x => x.DisplayText.ToLower().Equals(item.GroupName.ToLower()));
                    }
                }
                else
                {
                    // With no selected item, a fresh one marked AddNew is created and every
                    // dependent selection is cleared.
                    _ViewModel.ContainerCodeItemSelected = new LicensePlateItem();
                    _ViewModel.ContainerCodeItemSelected.ModifiedTextType = ModifiedType.AddNew.ToString();
                    _ViewModel.SelectedGroup = null;
                    _ViewModel.SelectedOwnerCountry = null;
                    _ViewModel.SelectedOwnerCity = null;
                    _ViewModel.SelectedOwnerCompany = null;
                }

                // Reset item edit
                _ViewModel.ContainerCodeItemSelected.IsEdited = false;

                // IsEdited is reset after all the selections above are made, so the item starts
                // out unchanged, and the guard is attached last so the setup does not trigger it;
                // if an exception occurs first, the guard is never attached.
                cboServers.SelectionChanged += ComboBox_SelectionChanged;
            }
            catch (Exception ex)
            {
                WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// _disposedValue makes every call after the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                }
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
