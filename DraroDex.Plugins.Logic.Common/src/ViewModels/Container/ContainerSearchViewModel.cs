/*
 * Holds the container-search filter state for a thumbnail search panel and moves it between the
 * view, the search request and saved user presets. One ContainerParam instance is the shared
 * state. View commands clear single filters or mark the filter as active, and two length
 * validators attached to ContainerParam's events cut over-long codes. SetParameterSearchRequest,
 * AddNewPresetContainerSearch and RestorePresetContainerSearch copy that state into a
 * ThumbnailSearchRequest, into a UserPresetData, or back from a ContainerItemPreset. Dispose
 * detaches the validators and sets ContainerParam to null, so ResetValueToDefault and
 * RestorePresetContainerSearch, which read it without a check, must not run after it.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels.Container
{
    public class ContainerSearchViewModel : ParentFilterControlViewModel
    {
        #region Private Fields

        /// <summary>
        /// Longest container code kept. ValidateDataLengthContainerCode cuts longer input to this
        /// length, so a 13-character entry keeps its first 11 characters.
        /// </summary>
        private readonly int ContainerCodeMaxLength = 11;
        /// <summary>
        /// Longest size code kept. ValidateDataLengthSizeCode cuts "22G1X" to "22G1".
        /// </summary>
        private readonly int SizeCodeMaxLength = 4;

        #endregion

        #region Public Fields
        /// <summary>
        /// The constructor assigns this field directly and then attaches both validators to that
        /// instance. An object later assigned through the ContainerParam setter has no validators
        /// attached.
        /// </summary>
        private ContainerParam _ContainerParam;
        private bool _IsContainerPopupOpen;
        /// <summary>
        /// Both validators set this to true after cutting a value. The setter raises change
        /// notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsContainerPopupOpen
        {
            get => _IsContainerPopupOpen;
            set
            {
                _IsContainerPopupOpen = value;
                OnPropertyChanged(nameof(IsContainerPopupOpen));
            }
        }
        #endregion

        #region Property
        public ContainerParam ContainerParam
        {
            get
            {
                return _ContainerParam;
            }
            set
            {
                _ContainerParam = value;
                OnPropertyChanged(nameof(ContainerParam));
            }
        }
        #endregion Property

        #region Commands
        public ICommand CloseFilterDataContainer { get; private set; }
        public ICommand ClearFilterCommand { get; private set; }
        public ICommand ContainerFilterCommand { get; private set; }
        public ICommand ValidateDataLengthCommandContainerCode { get; private set; }
        public ICommand ValidateDataLengthCommandSizeCode { get; private set; }
        public ICommand PreviewMouseLeftButtonUpCommand { get; set; }
        public ICommand ContainerFilterMouseEnterCommand { get; set; }
        public ICommand ContainerFilterMouseLeaveCommand { get; set; }

        #endregion Commands
        public ContainerSearchViewModel()
        {
            // Created with a null argument before any command or event wiring, because the two
            // event subscriptions below dereference it.
            _ContainerParam = new ContainerParam(null);
            // Every command here can always execute and passes the view's command parameter
            // straight to its handler.
            CloseFilterDataContainer = new RelayCommand<object>(param => true, param => OnCloseFilterContainer(param));
            ClearFilterCommand = new RelayCommand<object>(param => true, param => OnClearFilterContainer(param));
            ContainerFilterCommand = new RelayCommand<object>(param => true, param => OnFilterContainer(param));
            PreviewMouseLeftButtonUpCommand = new RelayCommand<object>(param => true, param => PreviewMouseLeftButtonUp(param));
            // The license-plate event is routed to the container-code check and the code event to
            // the size-code check. Dispose removes these same pairs.
            ContainerParam.OnHandleValidateLicensePlateEvent += ValidateDataLengthContainerCode;
            ContainerParam.OnHandleValidateCodeEvent += ValidateDataLengthSizeCode;
            ContainerFilterMouseEnterCommand = new RelayCommand<object>(param => true, param => { IsMouseEnter = true; });
            ContainerFilterMouseLeaveCommand = new RelayCommand<object>(param => true, param => { IsMouseEnter = false; });
        }
        /// <summary>
        /// Marks the filter as active first, then raises Click on the button, so the button's own
        /// Click handlers also run. The parameter must be a Button, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void PreviewMouseLeftButtonUp(object param)
        {
            OnFilterContainer(param);
            var button = (System.Windows.Controls.Button)param;
            button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The value is taken by ref, so a cut value is written back to whatever raised the event.
        /// Null and empty strings are left unchanged. A 12-character code shows a message, becomes
        /// its first 11 characters and sets the popup flag.
        /// </summary>
        private void ValidateDataLengthContainerCode(ref string value)
        {
            if (value == null) return;
            if (!string.IsNullOrEmpty(value) && value.Length > ContainerCodeMaxLength)
            {
                // The call is not awaited, so the value is cut and the popup flag is set without
                // waiting for the message box.
                MessageBoxHub.ShowMessageBoxAsync(Properties.Resources.ContainerCodeExceedMessage, Properties.Resources.ContainerCodeTitle);
                value = value.Substring(0, ContainerCodeMaxLength);
                IsContainerPopupOpen = true;
            }
        }

        /// <summary>
        /// Same rule as the container-code check, with a limit of 4 and its own message text.
        /// </summary>
        private void ValidateDataLengthSizeCode(ref string value)
        {
            if (value == null) return;
            if (!string.IsNullOrEmpty(value) && value.Length > SizeCodeMaxLength)
            {
                MessageBoxHub.ShowMessageBoxAsync(Properties.Resources.ContainerSizeCodeExceedMessage, Properties.Resources.ContainerCodeTitle);
                value = value.Substring(0, SizeCodeMaxLength);
                IsContainerPopupOpen = true;
            }
        }

        /// <summary>
        /// Removes one filter chip. The button's DataContext must be a FilterDataItem. The three
        /// owner categories clear their selection. Any other category is matched on ValueText, and
        /// an unknown key changes nothing.
        /// </summary>
        private void OnCloseFilterContainer(object param)
        {
            var parameter = (System.Windows.Controls.Button)param;
            var filterItem = (FilterDataItem)parameter.DataContext;
            switch (filterItem.Category)
            {
                case Constants.FeatureCategory.OwnerCountry:
                    ContainerParam.SelectOwnerCountry = null;
                    break;
                case Constants.FeatureCategory.OwnerCity:
                    ContainerParam.SelectOwnerCity = null;
                    break;
                case Constants.FeatureCategory.OwnerCompany:
                    ContainerParam.SelectOwnerCompany = null;
                    break;
                default:
                    // These keys identify the free-text and flag filters, which have no category
                    // of their own.
                    switch (filterItem.ValueText)
                    {
                        case "containerlist":
                            ContainerParam.ContainerCode = string.Empty;
                            break;
                        case "size_code":
                            ContainerParam.SizeCode = string.Empty;
                            break;
                        case "blackwhiteimageonly":
                            ContainerParam.IsColorImageOnly = false;
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Reads no part of the parameter and only sets IsOnFilterItem. An exception is logged with
        /// this method's name and not rethrown.
        /// </summary>
        private void OnFilterContainer(object param)
        {
            try
            {
                if (!IsOnFilterItem)
                {
                    IsOnFilterItem = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// ResetValueToDefault sets IsOnFilterItem to false, so it is set back to true afterwards.
        /// The order matters: reversing the two lines would leave it false.
        /// </summary>
        private void OnClearFilterContainer(object param)
        {
            ResetValueToDefault(true);
            IsOnFilterItem = true;

        }

        /// <summary>
        /// Returns every filter to its empty state: codes to empty strings, owner selections to
        /// null, the colour flag to false, and IsOnFilterItem to false.
        /// </summary>
        public void ResetValueToDefault(bool clearAll = false)
        {
            IsOnFilterItem = false;
            ContainerParam.ContainerCode = string.Empty;
            ContainerParam.SizeCode = string.Empty;
            ContainerParam.SelectOwnerCountry = null;
            ContainerParam.SelectOwnerCity = null;
            ContainerParam.SelectOwnerCompany = null;
            ContainerParam.IsColorImageOnly = false;
        }

        /// <summary>
        /// Empty codes and missing selections become null in the request rather than empty strings.
        /// Country and city are sent by ValueText, while company is sent by DisplayText. The
        /// request's SectionContainer must already exist.
        /// </summary>
        public void SetParameterSearchRequest(ref ThumbnailSearchRequest sectionContainer)
        {
            if (ContainerParam != null)
            {
                sectionContainer.SectionContainer.ContainerCode = !string.IsNullOrEmpty(ContainerParam.ContainerCode) ? ContainerParam.ContainerCode : null;
                sectionContainer.SectionContainer.SizeCode = !string.IsNullOrEmpty(ContainerParam.SizeCode) ? ContainerParam.SizeCode : null;
                sectionContainer.SectionContainer.CountryCode = ContainerParam.SelectOwnerCountry != null ? ContainerParam.SelectOwnerCountry.ValueText : null;
                sectionContainer.SectionContainer.CityCode = ContainerParam.SelectOwnerCity != null ? ContainerParam.SelectOwnerCity.ValueText : null;
                // The day/night field is filled only when the colour-only flag is true. Otherwise
                // it is null.
                sectionContainer.SectionContainer.DayNight = ContainerParam.IsColorImageOnly ? Constants.ColorImageOnlyParameter.color.ToString() : null;
                sectionContainer.SectionContainer.CompanyCode = ContainerParam.SelectOwnerCompany != null ? ContainerParam.SelectOwnerCompany.DisplayText : null;
            }
        }

        /// <summary>
        /// Only values that are set are written, and any other field of the preset keeps whatever
        /// it held before. Owner selections store both the code and the display name. The colour
        /// flag is written only when it is true.
        /// </summary>
        public void AddNewPresetContainerSearch(ref UserPresetData userPresetData)
        {
            if (ContainerParam != null)
            {
                if (!string.IsNullOrEmpty(ContainerParam.ContainerCode))
                    userPresetData.ContainerPreset.ContainerCode = ContainerParam.ContainerCode;
                if (!string.IsNullOrEmpty(ContainerParam.SizeCode))
                    userPresetData.ContainerPreset.SizeCode = ContainerParam.SizeCode;
                if (ContainerParam.SelectOwnerCountry != null)
                {
                    userPresetData.ContainerPreset.CountryCode = ContainerParam.SelectOwnerCountry.ValueText;
                    userPresetData.ContainerPreset.CountryName = ContainerParam.SelectOwnerCountry.DisplayText;
                }
                if (ContainerParam.SelectOwnerCity != null)
                {
                    userPresetData.ContainerPreset.CityCode = ContainerParam.SelectOwnerCity.ValueText;
                    userPresetData.ContainerPreset.CityName = ContainerParam.SelectOwnerCity.DisplayText;
                }
                if (ContainerParam.SelectOwnerCompany != null)
                {
                    userPresetData.ContainerPreset.CompanyCode = ContainerParam.SelectOwnerCompany.ValueText;
                    userPresetData.ContainerPreset.CompanyName = ContainerParam.SelectOwnerCompany.DisplayText;
                }
                if (ContainerParam.IsColorImageOnly)
                    userPresetData.ContainerPreset.IsColorImageOnly = ContainerParam.IsColorImageOnly;
            }
        }

        /// <summary>
        /// Applies only the non-empty preset values, so filters the preset lacks keep their current
        /// values. The three owner lists must be non-null. A code with no match in its list sets
        /// the selection to null through FirstOrDefault.
        /// </summary>
        public void RestorePresetContainerSearch(ContainerItemPreset containerPreset)
        {
            if (!string.IsNullOrEmpty(containerPreset.ContainerCode))
                ContainerParam.ContainerCode = containerPreset.ContainerCode;
            if (!string.IsNullOrEmpty(containerPreset.SizeCode))
                ContainerParam.SizeCode = containerPreset.SizeCode;
            if (!string.IsNullOrEmpty(containerPreset.CountryCode))
                ContainerParam.SelectOwnerCountry = ContainerParam.OwnerCountries.Where(x => x.ValueText == containerPreset.CountryCode).FirstOrDefault();
            if (!string.IsNullOrEmpty(containerPreset.CityCode))
                ContainerParam.SelectOwnerCity = ContainerParam.OwnerCities.Where(x => x.ValueText == containerPreset.CityCode).FirstOrDefault();
            if (!string.IsNullOrEmpty(containerPreset.CompanyCode))
                ContainerParam.SelectOwnerCompany = ContainerParam.OwnerCompanies.Where(x => x.ValueText == containerPreset.CompanyCode).FirstOrDefault();
            // A false flag in the preset leaves the current flag unchanged.
            if (containerPreset.IsColorImageOnly)
                ContainerParam.IsColorImageOnly = containerPreset.IsColorImageOnly;
       }

        /// <summary>
        /// The validators are detached before ContainerParam is disposed and set to null. Commands
        /// are cleared so that bindings drop their handlers, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ContainerParam != null)
            {
                ContainerParam.OnHandleValidateCodeEvent -= ValidateDataLengthSizeCode;
                ContainerParam.OnHandleValidateLicensePlateEvent -= ValidateDataLengthContainerCode;
                ContainerParam.Dispose();
                ContainerParam = null;
            }
            CloseFilterDataContainer = null;
            ClearFilterCommand = null;
            ContainerFilterCommand = null;
            ValidateDataLengthCommandContainerCode = null;
            ValidateDataLengthCommandSizeCode = null;
            PreviewMouseLeftButtonUpCommand = null;
            ContainerFilterMouseEnterCommand = null;
            ContainerFilterMouseLeaveCommand = null;
            base.Dispose(disposing);
        }
    }
}
