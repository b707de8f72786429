/*
 * Keeps a filter panel's state in step with an LPRParam object, using a flat observable list of
 * filter entries with one entry per selectable value or free-text key. AddHandlerLPRParamSearch
 * must run first: it creates LPRParam, subscribes LPRParamDataItemChanged, DataLPRParamChanged and
 * ValidateLicensePlate to its events, and builds the entry list, and until then LPRParam is null.
 * UI commands close the popup, clear a single entry through ClearFeatureItemSelected, or clear
 * everything through ResetValueToDefault. The same LPRParam selections are written into a saved
 * preset, read back from one, and copied into a ThumbnailSearchRequest before a search. Dispose
 * unsubscribes from LPRParam, disposes it and every entry, and drops the commands.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// The flags set here (IsOnFilterItem, IsMouseEnter, IsDisplayFilterItemSelected) and
    /// ResetDefaultConfig are not declared in this class, so they come from its base class chain.
    /// Dispose(bool) is overridden to release this class's own objects before the base class
    /// releases its own.
    /// </summary>
    public class LPRSearchViewModel : ParentFilterControlViewModel, IDisposable
    {
        /// <summary>
        /// Backing list of filter entries. The constructor creates it, so it stays non-null until
        /// ReleaseMemoryObject clears it and sets it to null.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<LPRFilterDataItem> _LPRFilterData;
        private LPRParam _LPRParam;
        private bool _IsLPRPopupOpen;

        #region Commands

        public ICommand SectionLPRPreviewMouseLeftButtonUpCommand { get; set; }
        public ICommand LPRFilterMouseEnterCommand { get; set; }
        public ICommand LPRFilterMouseLeaveCommand { get; set; }
        public ICommand LPREventPopupKeyDownCommand { get; set; }
        public ICommand ClosePopupCommand { get; set; }
        public ICommand CloseLPRFilterDataCommand { get; set; }
        public ICommand ClearAllFilterCommand { get; set; }

        #endregion

        #region Properties
        /// <summary>
        /// Assigning a new collection raises PropertyChanged. Adding, inserting and removing
        /// entries rely on ObservableCollection's own change notifications instead, which is why
        /// UpdateLPRParams edits the list on the dispatcher thread.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<LPRFilterDataItem> LPRFilterData
        {
            get { return _LPRFilterData; }
            set
            {
                _LPRFilterData = value;
                OnPropertyChanged(nameof(LPRFilterData));
            }
        }

        /// <summary>
        /// Stays null until AddHandlerLPRParamSearch creates it. ResetValueToDefault,
        /// AddNewPresetLPRSearch and SetParameterSearchRequest check for null first.
        /// ClearFeatureItemSelected and RestorePresetLPRSearch do not, but an exception there is
        /// caught and logged.
        /// </summary>
        public LPRParam LPRParam
        {
            get { return _LPRParam; }
            set
            {
                _LPRParam = value;
                OnPropertyChanged(nameof(LPRParam));
            }
        }

        /// <summary>
        /// Bound open state of the popup. Escape and the close command set it false, and
        /// ValidateLicensePlate closes and reopens it around its warning message.
        /// </summary>
        public bool IsLPRPopupOpen
        {
            get { return _IsLPRPopupOpen; }
            set
            {
                _IsLPRPopupOpen = value;
                OnPropertyChanged(nameof(IsLPRPopupOpen));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. ResetValueToDefault stores the total
        /// number of entries here. LPRParamDataItemChanged stores the number of entries that were
        /// selected before it updates them.
        /// </summary>
        public int SelectedFilterItemCount { get; set; } = 0;
        #endregion
        /// <summary>
        /// Every command can always execute. The mouse-enter and mouse-leave commands only toggle
        /// the inherited IsMouseEnter flag, and clear-all resets with isDeselectAll set to true.
        /// </summary>
        public LPRSearchViewModel()
        {
            SectionLPRPreviewMouseLeftButtonUpCommand = new RelayCommand<object>(at => true, param => SectionLPR_PreviewMouseLeftButtonUp(param));
            LPRFilterMouseEnterCommand = new RelayCommand<object>(at => true, param => { this.IsMouseEnter = true; });
            LPRFilterMouseLeaveCommand = new RelayCommand<object>(at => true, param => { this.IsMouseEnter = false; });
            LPREventPopupKeyDownCommand = new RelayCommand<object>(at => true, param => LPREventPopup_KeyDown(param));
            ClosePopupCommand = new RelayCommand<object>(at => true, param => ClosePopup(param));
            CloseLPRFilterDataCommand = new RelayCommand<object>(at => true, param => CloseLPRFilterData(param));
            ClearAllFilterCommand = new RelayCommand<object>(at => true, param => ResetValueToDefault(true));

            // Makes sure the list exists before AddHandlerLPRParamSearch appends entries to it.
            if (_LPRFilterData == null)
            {
                _LPRFilterData = new System.Collections.ObjectModel.ObservableCollection<LPRFilterDataItem>();
            }
        }

        /// <summary>
        /// Turns IsOnFilterItem on and only assigns when it is currently off. Nothing in this class
        /// turns it back off.
        /// </summary>
        public void CheckLPREventFilterStatus()
        {
            if (!IsOnFilterItem)
                IsOnFilterItem = true;
        }

        #region Clear Feature Item Selected
        /// <summary>
        /// Undoes the LPRParam selection behind one removed filter entry, chosen by the entry's
        /// Category. Each branch handles two kinds of entry: one whose ValueText is a concrete list
        /// value, and one whose ValueText is a fixed key such as "vehicle_brand" that stands for
        /// typed free text. Any exception, including one from a null LPRParam, is logged and
        /// swallowed, so the entry's own Selected flag is not changed here.
        /// </summary>
        public void ClearFeatureItemSelected(FilterDataItem itemSelected)
        {
            try
            {
                switch (itemSelected.Category)
                {
                    // Brand entries are seeded with ValueText equal to the brand's DisplayText, so
                    // a match against DisplayText identifies a listed brand. The "vehicle_brand"
                    // key clears the typed brand text instead.
                    case Constants.FeatureCategory.LPRBrand:
                        if (LPRParam.VehicleBrands.Any(p => p.DisplayText == itemSelected.ValueText))
                        {
                            LPRParam.SelectVehicleBrand = null;
                        }
                        if ("vehicle_brand".Equals(itemSelected.ValueText))
                        {
                            LPRParam.VehicleBrandText = string.Empty;
                        }
                        break;
                    // Model entries are also seeded with ValueText equal to DisplayText. A
                    // matching entry clears the selected model, while the "vehicle_model" key
                    // clears the typed model text.
                    case Constants.FeatureCategory.LPRModel:
                        if (LPRParam.VehicleModels.Any(p => p.ValueText == itemSelected.ValueText))
                        {
                            LPRParam.SelectVehicleModel = null;
                        }
                        if ("vehicle_model".Equals(itemSelected.ValueText))
                        {
                            LPRParam.VehicleModelText = string.Empty;
                        }
                        break;
                    // Deselects every vehicle type whose ValueRequest equals the entry's value.
                    case Constants.FeatureCategory.LPRType:
                        foreach (VehicleTypeItem item in LPRParam.VehicleTypeList)
                        {
                            if (item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                        break;
                    case Constants.FeatureCategory.LPRColor:
                        foreach (VehicleColorItem item in LPRParam.VehicleColorList)
                        {
                            if (item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                // When similar colours are included, clearing one colour also
                                // turns that option off and deselects every list colour whose
                                // DisplayStr appears in this colour's VehicleSimilarColors. For
                                // example, a colour listing two similar names deselects itself and
                                // those two entries.
                                if (LPRParam.IsIncludedSimilar)
                                {
                                    LPRParam.IsIncludedSimilar = false;
                                    foreach (string similar in item.VehicleSimilarColors)
                                    {
                                        foreach (VehicleColorItem colorItem in LPRParam.VehicleColorList)
                                        {
                                            if (similar.Equals(colorItem.DisplayStr))
                                            {
                                                colorItem.IsSelect = false;
                                            }
                                        }
                                    }
                                }
                                item.IsSelect = false;
                            }
                        }
                        break;
                    // A state only makes sense together with its country, so clearing the country
                    // clears the selected or typed state as well.
                    case Constants.FeatureCategory.Country:
                        if (LPRParam.Countries.Any(p => p.ValueText == itemSelected.ValueText))
                        {
                            LPRParam.SelectCountry = null;
                            LPRParam.SelectState = null;
                        }
                        if ("country_code".Equals(itemSelected.ValueText))
                        {
                            LPRParam.CountryText = string.Empty;
                            LPRParam.StateText = string.Empty;
                        }
                        break;
                    case Constants.FeatureCategory.State:
                        if (LPRParam.States.Any(p => p.ValueText == itemSelected.ValueText))
                        {
                            LPRParam.SelectState = null;
                        }
                        if ("issuing_entity".Equals(itemSelected.ValueText))
                        {
                            LPRParam.StateText = string.Empty;
                        }
                        break;
                    // OtherType groups direction entries with the "licenseplate" and
                    // "blackwhiteimageonly" entries seeded in AddHandlerLPRParamSearch. The
                    // direction loop runs for each of them and only matches direction values, and
                    // the switch below handles the two fixed keys.
                    case Constants.FeatureCategory.OtherType:
                        foreach (DirectionItem item in LPRParam.DirectionItems)
                        {
                            if (item.DirectionValue.Equals(itemSelected.ValueText))
                            {
                                item.IsCheckedDirection = false;
                            }
                        }
                        switch (itemSelected.ValueText)
                        {
                            case ("blackwhiteimageonly"):
                                LPRParam.IsColorImageOnly = false;
                                break;
                            case ("licenseplate"):
                                LPRParam.LicensePlate = string.Empty;
                                break;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion

        #region Preset Filter
        /// <summary>
        /// Clears every LPRParam selection: the list flags, the selected country, state, brand and
        /// model, the typed country, brand, model and plate text, and the colour-image option. The
        /// isDeselectAll argument is passed on to the inherited ResetDefaultConfig. The entries'
        /// Selected flags are not changed here, so DisplayLPRFilterData reads them as they
        /// currently stand.
        /// </summary>
        public void ResetValueToDefault(bool isDeselectAll = false)
        {
            try
            {
                if (LPRParam != null)
                {
                    ResetDefaultConfig(isDeselectAll);
                    // This counts all entries, selected or not. For example, a list of 40 entries
                    // stores 40.
                    SelectedFilterItemCount = LPRFilterData.Count();
                    foreach (LPRFilterDataItem item in LPRFilterData)
                    {
                        item.IncludeSimilarColor = false;
                    }
                    foreach (VehicleTypeItem item in LPRParam.VehicleTypeList)
                    {
                        item.IsSelect = false;
                    }
                    foreach (VehicleColorItem item in LPRParam.VehicleColorList)
                    {
                        item.IsSelect = false;
                    }
                    foreach (DirectionItem item in LPRParam.DirectionItems)
                    {
                        item.IsCheckedDirection = false;
                    }
                    LPRParam.IsColorImageOnly = false;
                    LPRParam.SelectCountry = null;
                    LPRParam.SelectState = null;
                    LPRParam.SelectVehicleBrand = null;
                    LPRParam.SelectVehicleModel = null;
                    LPRParam.LicensePlate = string.Empty;
                    LPRParam.CountryText = string.Empty;
                    LPRParam.VehicleBrandText = string.Empty;
                    LPRParam.VehicleModelText = string.Empty;
                }
                // Runs even when LPRParam is null, so the inherited display flag always reflects
                // the current entries.
                DisplayLPRFilterData();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// True only when at least one entry is selected. It is false when the list is null or
        /// empty.
        /// </summary>
        private void DisplayLPRFilterData()
        {
            IsDisplayFilterItemSelected = (LPRFilterData != null &&
                                           LPRFilterData.Any(a => a.Selected));
        }

        #region preset filter
        /// <summary>
        /// Writes the current LPRParam selections into the preset that is passed by reference.
        /// Nothing changes when the entry list is null or empty. When LPRParam is null, the three
        /// lists are left cleared and nothing is added. Each LPRItem carries a KeyValue that
        /// RestorePresetLPRSearch switches on, so those keys must stay identical in both methods.
        /// </summary>
        public void AddNewPresetLPRSearch(ref UserPresetData userPresetData)
        {
            try
            {
                if (LPRFilterData != null &&
                    LPRFilterData.Count > 0)
                {
                    // LPRItems is rebuilt from scratch below. SelectedItems and SelectedItemColors
                    // are cleared here and then replaced with new lists further down.
                    userPresetData.LPRPreset.LPRItems.Clear();
                    userPresetData.LPRPreset.SelectedItems.Clear();
                    userPresetData.LPRPreset.SelectedItemColors.Clear();
                    if (LPRParam != null)
                    {
                        if (!string.IsNullOrWhiteSpace(LPRParam.LicensePlate))
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LicensePlateTitle,
                                ValueText = LPRParam.LicensePlate,
                                KeyValue = "licenseplate"
                            });
                        }
                        // A country picked from the list takes priority over typed text. Its
                        // DisplayText is saved because the restore looks the country up by
                        // DisplayText.
                        if (LPRParam.SelectCountry != null)
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LPRCountryTitle,
                                ValueText = LPRParam.SelectCountry.DisplayText,
                                KeyValue = "country_code"
                            });
                            // A state is saved only for countries whose lower-cased code appears
                            // in AppConstant.CountryCodeSupport. For example, a supported country
                            // with a selected state produces a "country_code" item followed by an
                            // "issuing_entity" item. Keeping that order matters, because the
                            // restore resolves the state against the country already restored.
                            string countryCode = LPRParam.SelectCountry.ValueText.ToLower() ?? "";
                            if (AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode)))
                            {
                                if(LPRParam.SelectState != null)
                                {
                                    userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                                    {
                                        DisplayText = Resources.LPRStateTitle,
                                        ValueText = LPRParam.SelectState.DisplayText,
                                        KeyValue = "issuing_entity"
                                    });
                                }
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(LPRParam.CountryText))
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LPRCountryTitle,
                                ValueText = LPRParam.CountryText,
                                KeyValue = "country_code"
                            });
                        }

                        // Directions, vehicle types and colours are saved as plain value lists,
                        // and the restore re-checks items whose value appears in these lists.
                        userPresetData.LPRPreset.SelectedDirections = LPRParam.DirectionItems.Where(p => p.IsCheckedDirection == true)
                                                            .Select(x => x.DirectionValue).ToList();

                        userPresetData.LPRPreset.SelectedItems = LPRParam.VehicleTypeList.Where(p => p.IsSelect == true)
                                                            .Select(x => x.ValueRequest).ToList();

                        userPresetData.LPRPreset.SelectedItemColors = LPRParam.VehicleColorList.Where(p => p.IsSelect == true)
                                                            .Select(x => x.ValueRequest).ToList();

                        // Brand and model follow the same rule as country: the selected item's
                        // DisplayText wins, and typed text is saved only when nothing is selected.
                        if (LPRParam.SelectVehicleBrand != null)
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LPRVehicleBrandTitle,
                                ValueText = LPRParam.SelectVehicleBrand.DisplayText,
                                KeyValue = "vehicle_brand"
                            });
                        }
                        else if (!string.IsNullOrWhiteSpace(LPRParam.VehicleBrandText))
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LPRVehicleBrandTitle,
                                ValueText = LPRParam.VehicleBrandText,
                                KeyValue = "vehicle_brand"
                            });
                        }

                        if (LPRParam.SelectVehicleModel != null)
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LPRVehicleModelTitle,
                                ValueText = LPRParam.SelectVehicleModel.DisplayText,
                                KeyValue = "vehicle_model"
                            });
                        }
                        else if (!string.IsNullOrWhiteSpace(LPRParam.VehicleModelText))
                        {
                            userPresetData.LPRPreset.LPRItems.Add(new LPRItem()
                            {
                                DisplayText = Resources.LPRVehicleModelTitle,
                                ValueText = LPRParam.VehicleModelText,
                                KeyValue = "vehicle_model"
                            });
                        }

                        // Saved as the string "yes" or "no". The restore treats only an exact
                        // "yes" as on.
                        userPresetData.LPRPreset.ColorOnlyImage = LPRParam.IsColorImageOnly ? "yes" : "no";
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Applies a saved preset to LPRParam. Each part is applied only when a matching type-3
        /// attribute setting is checked: "countrystates" for country and state, "brandmodel" for
        /// brand and model, "color", "type" and "movingdirection" for the lists. The license plate
        /// and the colour-image option are applied without any such check. When the preset's
        /// IsFilterControlTurnOn is false, the method returns before DisplayLPRFilterData runs.
        /// </summary>
        public void RestorePresetLPRSearch(LPRItemPreset lprItemPreset)
        {
            try
            {
                if (lprItemPreset != null &&
                    lprItemPreset.LPRItems != null)
                {
                    // Takes the attribute settings with Type 3. The name checks below look up
                    // entries in this list.
                    List<AttributeSettingItem> lstMetaAttribute = AIPluginViewModel.AttributeSettings.Where(x => x.Type == 3).ToList();

                    if (!lprItemPreset.IsFilterControlTurnOn)
                    {
                        return;
                    }

                    // Plate, country, brand and model are cleared first, so a key missing from the
                    // preset leaves that field empty instead of keeping an earlier value.
                    LPRParam.LicensePlate = string.Empty;
                    LPRParam.SelectCountry = null;
                    LPRParam.SelectVehicleBrand = null;
                    LPRParam.SelectVehicleModel = null;
                    // Items are applied in stored order. "issuing_entity" reads SelectCountry, so
                    // a state resolves only when its "country_code" item came earlier, which
                    // AddNewPresetLPRSearch ensures.
                    foreach (LPRItem lprItem in lprItemPreset.LPRItems)
                    {
                        switch (lprItem.KeyValue)
                        {
                            case ("country_code"):
                                // Looks the country up by DisplayText, as saved. A name no longer
                                // in the list gives null through FirstOrDefault.
                                if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "countrystates".Equals(x.Name) && x.IsChecked == true))
                                    LPRParam.SelectCountry = LPRParam.Countries.FirstOrDefault(p => p.DisplayText.Equals(lprItem.ValueText));
                                break;

                            case ("issuing_entity"):
                                if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "countrystates".Equals(x.Name) && x.IsChecked == true))
                                {
                                    // Uses the same supported-code check as saving. With no
                                    // country restored the code is empty, and the state is not
                                    // looked up.
                                    string countryCode = LPRParam.SelectCountry?.ValueText.ToLower() ?? "";
                                    if (AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode)))
                                        LPRParam.SelectState = LPRParam.States.FirstOrDefault(p => p.DisplayText.Equals(lprItem.ValueText));
                                }
                                break;

                            case ("vehicle_model"):
                                if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked == true))
                                    LPRParam.SelectVehicleModel = LPRParam.VehicleModels.FirstOrDefault(p => p.DisplayText.Equals(lprItem.ValueText));
                                break;

                            case ("vehicle_brand"):
                                if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked == true))
                                    LPRParam.SelectVehicleBrand = LPRParam.VehicleBrands.FirstOrDefault(p => p.DisplayText.Equals(lprItem.ValueText));
                                break;

                            case ("licenseplate"):
                                LPRParam.LicensePlate = lprItem.ValueText;
                                break;
                        }
                    }
                    // Each colour's selection and similar-colour flag is reset first, then the
                    // colour is reselected only when its ValueRequest is in the saved list.
                    // Colours missing from the preset therefore end up deselected.
                    if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "color".Equals(x.Name) && x.IsChecked == true)
                        && LPRParam.VehicleColorList != null && LPRParam.VehicleColorList.Count > 0)
                    {
                        foreach (VehicleColorItem item in LPRParam.VehicleColorList)
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            if (lprItemPreset.SelectedItemColors.Any(p => p.Equals(item.ValueRequest)))
                            {
                                item.IsSelect = true;
                            }
                        }
                    }

                    // Vehicle types use the same reset-then-reselect pattern as colours, including
                    // clearing IsSelectSimilarColor on each type item.
                    if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "type".Equals(x.Name) && x.IsChecked == true)
                        && LPRParam.VehicleTypeList != null && LPRParam.VehicleTypeList.Count > 0)
                    {
                        foreach (VehicleTypeItem item in LPRParam.VehicleTypeList)
                        {
                            item.IsSelect = false;
                            item.IsSelectSimilarColor = false;
                            if (lprItemPreset.SelectedItems.Any(p => p.Equals(item.ValueRequest)))
                            {
                                item.IsSelect = true;
                            }
                        }
                    }

                    // Directions are unchecked first, then checked again only when their
                    // DirectionValue was saved.
                    if (lstMetaAttribute != null && lstMetaAttribute.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked == true)
                        && LPRParam.DirectionItems != null && LPRParam.DirectionItems.Count > 0)
                    {
                        foreach (DirectionItem item in LPRParam.DirectionItems)
                        {
                            item.IsCheckedDirection = false;
                            if (lprItemPreset.SelectedDirections.Any(p => p.Equals(item.DirectionValue)))
                            {
                                item.IsCheckedDirection = true;
                            }
                        }
                    }

                    // A null or unexpected value turns the colour-image option off.
                    LPRParam.IsColorImageOnly = "yes".Equals(lprItemPreset.ColorOnlyImage);
                }
                // Also runs when the preset or its item list is null, so the display flag is
                // refreshed either way.
                DisplayLPRFilterData();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }
        #endregion
        #endregion

        #region Add handle lpr param
        /// <summary>
        /// Creates the LPRParam, subscribes to its three events, and fills the entry list with one
        /// unselected entry for each possible value. The entries are added in this order: license
        /// plate, countries, supported states, directions, vehicle types, colours, brands, models,
        /// and the colour-image option. The subscriptions are removed again in ReleaseMemoryObject.
        /// Any exception is logged and leaves the list partly filled.
        /// </summary>
        public void AddHandlerLPRParamSearch()
        {
            try
            {
                LPRParam = new LPRParam(null);
                LPRParam.OnHandleDataItemChanged += LPRParamDataItemChanged;
                LPRParam.DataLPRParamChanged += DataLPRParamChanged;
                LPRParam.OnHandleValidateLicensePlateEvent += ValidateLicensePlate;

                // The "licenseplate" key stays the entry's ValueText. LPRParamDataItemChanged
                // replaces only its DisplayText with the typed plate.
                LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = Resources.LicensePlateTitle, ValueText = "licenseplate", Category = Constants.FeatureCategory.OtherType, Selected = false });
                foreach (DataItem country in _LPRParam.Countries)
                {
                    LPRFilterData.Add(new LPRFilterDataItem()
                    {
                        DisplayText = country.DisplayText,
                        ValueText = country.ValueText,
                        Category = Constants.FeatureCategory.Country,
                        Selected = false
                    });
                }

                // Adds state entries for every supported country code, regardless of which country
                // is selected.
                AddStateLPRFilterData();

                foreach (DirectionItem country in _LPRParam.DirectionItems)
                {
                    LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = country.DirectionText, ValueText = country.DirectionValue, Category = Constants.FeatureCategory.OtherType, Selected = false });
                }

                foreach (VehicleTypeItem country in _LPRParam.VehicleTypeList)
                {
                    LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = country.DisplayStr, ValueText = country.ValueRequest, Category = Constants.FeatureCategory.LPRType, Selected = false });
                }

                foreach (VehicleColorItem country in _LPRParam.VehicleColorList)
                {
                    // Colour entries show the colour's ToolTipText and match on ValueRequest.
                    LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = country.ToolTipText, ValueText = country.ValueRequest, Category = Constants.FeatureCategory.LPRColor, Selected = false });
                }

                List<DataItem> models = new List<DataItem>();
                foreach (DataItem country in _LPRParam.VehicleBrands)
                {
                    // The brand's DisplayText is stored as ValueText because
                    // ClearFeatureItemSelected and UpdateLPRParams both match brands by display
                    // text.
                    LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = country.DisplayText, ValueText = country.DisplayText, Category = Constants.FeatureCategory.LPRBrand, Selected = false });
                    if (country.Models != null && country.Models.Any())
                    {
                        // Collects model names from all brands and skips null or empty names.
                        models.AddRange(country.Models.Where(x => !string.IsNullOrEmpty(x)).Select(x => new DataItem { DisplayText = x, ValueText = x }).ToList());
                    }
                }

                // Removes duplicates case-insensitively, keeping the first occurrence, then sorts
                // by name. For example, the names "X5", "x5" and "A4" become "A4", "X5".
                models = models.GroupBy(x => new { k = x.DisplayText.ToLower() }).Select(x => x.FirstOrDefault()).OrderBy(x => x.DisplayText).ToList();

                foreach (DataItem country in models)
                {
                    LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = country.DisplayText, ValueText = country.ValueText, Category = Constants.FeatureCategory.LPRModel, Selected = false });
                }

                LPRFilterData.Add(new LPRFilterDataItem() { DisplayText = Resources.DisplayTextWithColorImageOnly, ValueText = "blackwhiteimageonly", Category = Constants.FeatureCategory.OtherType, Selected = false });
                DisplayLPRFilterData();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// For each code in AppConstant.CountryCodeSupport, appends one unselected State entry per
        /// state returned by Utilities.GetStates.
        /// </summary>
        private void AddStateLPRFilterData()
        {
            foreach (var countryCode in AppConstant.CountryCodeSupport)
            {
                List<DataItem> stateData = Utilities.GetStates(countryCode);
                foreach (DataItem state in stateData)
                    LPRFilterData.Add(new LPRFilterDataItem()
                    {
                        DisplayText = state.DisplayText,
                        ValueText = state.ValueText,
                        Category = Constants.FeatureCategory.State,
                        Selected = false
                    });
            }
        }

        /// <summary>
        /// Handles LPRParam's item-changed event, where the list holds the items now chosen. It
        /// marks each matching entry as selected and copies its similar-colour flag, and unmarks
        /// the rest. SelectedFilterItemCount is taken first, so it reflects the selection as it was
        /// before this update.
        /// </summary>
        private void LPRParamDataItemChanged(List<FilterDataItem> listItemChanged)
        {
            SelectedFilterItemCount = LPRFilterData.Where(a => a.Selected == true).Count();
            // Clears every similar-colour flag so that only entries matched below get it back.
            foreach (LPRFilterDataItem item in LPRFilterData)
            {
                item.IncludeSimilarColor = false;
            }

            foreach (LPRFilterDataItem item in LPRFilterData)
            {
                // Entries whose IsDirectionItem is true keep their current Selected state, because
                // this event does not update them.
                if (!item.IsDirectionItem)
                {
                    // An entry matches a changed item only when both Category and ValueText agree.
                    // For example, a brand entry with ValueText "vehicle_brand" matches a changed
                    // brand item with the same key.
                    var findItemChanged = listItemChanged.FirstOrDefault(a => a.Category == item.Category
                                                                        && a.ValueText.Equals(item.ValueText));
                    if (findItemChanged != null)
                    {
                        item.Selected = true;
                        item.IncludeSimilarColor = findItemChanged.IncludeSimilarColor;
                        // For free-text keys the DisplayText shows the current typed value or
                        // plate, while ValueText keeps the key so later matching still works.
                        switch (item.ValueText)
                        {
                            case ("country_code"):
                                item.DisplayText = LPRParam.CountryText;
                                break;
                            case ("issuing_entity"):
                                item.DisplayText = LPRParam.StateText;
                                break;
                            case ("vehicle_model"):
                                item.DisplayText = LPRParam.VehicleModelText;
                                break;
                            case ("vehicle_brand"):
                                item.DisplayText = LPRParam.VehicleBrandText;
                                break;
                            case ("licenseplate"):
                                item.DisplayText = LPRParam.LicensePlate;
                                break;
                        }
                    }
                    else
                    {
                        item.Selected = false;
                    }
                }
            }

            DisplayLPRFilterData();

        }
        /// <summary>
        /// Forwards the new data to UpdateLPRParams for the brand category.
        /// </summary>
        private void DataLPRParamChanged(List<DataItem> data, Constants.LPRDataType type)
        {
            UpdateLPRParams(data, Constants.FeatureCategory.LPRBrand);
        }
        /// <summary>
        /// Synchronises the entries of one category with a new list, running synchronously on the
        /// UI dispatcher because the bound collection must change on that thread. Missing values
        /// are inserted starting at the position of the category's first entry, and entries whose
        /// value is no longer in the list are removed. When the category has no entry at all,
        /// nothing changes.
        /// </summary>
        private void UpdateLPRParams(List<DataItem> data, Constants.FeatureCategory category)
        {
            // Check the first item
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (LPRFilterData != null)
                {
                    int index = 0;
                    LPRFilterDataItem lPRFilterData = null;

                    lPRFilterData = LPRFilterData.FirstOrDefault(p => p.Category == category);
                    if (lPRFilterData != null)
                    {
                        index = LPRFilterData.IndexOf(lPRFilterData);
                    }

                    if (lPRFilterData != null)
                    {
                        // Add item from data to LPRFilterData
                        foreach (DataItem item in data)
                        {
                            // The index advances for values that already exist as well as for
                            // inserted ones. For example, with brands A at position 10 and B at 11
                            // and new data B, C: B exists so the index becomes 11, C is inserted
                            // at 11, and A is then removed, leaving C, B.
                            if (!LPRFilterData.Any(p => p.Category == category && p.ValueText.Equals(item.DisplayText)))
                            {
                                LPRFilterData.Insert(index, new LPRFilterDataItem()
                                {
                                    DisplayText = item.DisplayText,
                                    ValueText = item.DisplayText,
                                    Category = category,
                                    Selected = false
                                });
                            }
                            index++;
                        }

                        // Remove other exist
                        var removeItems = LPRFilterData.Where(p => p.Category == category && !data.Any(x => x.DisplayText == p.ValueText)).ToList();
                        if (removeItems != null)
                        {
                            foreach (LPRFilterDataItem removeItem in removeItems)
                            {
                                // The fixed free-text keys are never removed, even though they are
                                // not in the data list.
                                if (removeItem.ValueText != "country_code" && removeItem.ValueText != "vehicle_brand" && removeItem.ValueText != "vehicle_model")
                                {
                                    LPRFilterData.Remove(removeItem);
                                }
                            }
                        }
                    }
                }
            }));

        }
        #endregion

        #region Search get param
        /// <summary>
        /// Copies the LPRParam selections into the request's LPR section. It does nothing when the
        /// request, its section or LPRParam is null. A field is assigned only when there is
        /// something to send, so fields with no selection keep whatever value the request already
        /// had. List values are sent in lower case.
        /// </summary>
        public void SetParameterSearchRequest(ref ThumbnailSearchRequest request)
        {
            try
            {
                if (request == null
                    || request.SectionLPR == null
                    || LPRParam == null)
                {
                    return;
                }

                var vehicleTypes = LPRParam.VehicleTypeList.Where(a => a.IsSelect == true)
                                                .Select(a => a.ValueRequest.ToLower()).ToList();
                if (vehicleTypes != null && vehicleTypes.Count > 0)
                {
                    request.SectionLPR.VehicleType = vehicleTypes;
                }

                vehicleTypes = null;
                var vehicleColors = LPRParam.VehicleColorList.Where(a => a.IsSelect != false)
                                                .Select(a => a.ValueRequest.ToLower()).ToList();

                if (vehicleColors != null && vehicleColors.Count > 0)
                {
                    request.SectionLPR.VehicleColor = vehicleColors;
                }

                vehicleColors = null;
                var directionItems = LPRParam.DirectionItems.Where(a => a.IsCheckedDirection == true)
                                                .Select(a => a.DirectionValue.ToLower()).ToList();

                if (directionItems != null && directionItems.Count > 0)
                {
                    request.SectionLPR.Direction = directionItems;
                }

                if (LPRParam.IsColorImageOnly)
                {
                    // Sends the enum member's name as text through ToString.
                    request.SectionLPR.DayNight = Constants.ColorImageOnlyParameter.color.ToString();
                }

                if (!string.IsNullOrWhiteSpace(LPRParam.LicensePlate))
                {
                    request.SectionLPR.LicensePlate = LPRParam.LicensePlate;
                }

                // Selected items win over typed text, and a state is sent only for supported
                // country codes, as when saving. Country and model send the item's ValueText,
                // while brand sends the selected brand's DisplayText.
                if (LPRParam.SelectCountry != null)
                {
                    request.SectionLPR.Country = LPRParam.SelectCountry.ValueText;
                    string countryCode = LPRParam.SelectCountry.ValueText.ToLower() ?? "";
                    if (AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode)))
                    {
                        if (LPRParam.SelectState != null)
                        {
                            request.SectionLPR.State = LPRParam.SelectState.ValueText;
                        }
                    }
                }
                else if (LPRParam.SelectCountry == null && !string.IsNullOrWhiteSpace(LPRParam.CountryText))
                {
                    request.SectionLPR.Country = LPRParam.CountryText;
                }

                if (LPRParam.SelectVehicleModel != null)
                {
                    request.SectionLPR.VehicleModel = LPRParam.SelectVehicleModel.ValueText;
                }
                else if (LPRParam.SelectVehicleModel == null && !string.IsNullOrWhiteSpace(LPRParam.VehicleModelText))
                {
                    request.SectionLPR.VehicleModel = LPRParam.VehicleModelText;
                }

                if (LPRParam.SelectVehicleBrand != null)
                {
                    request.SectionLPR.VehicleBrand = LPRParam.SelectVehicleBrand.DisplayText;
                }
                else if (LPRParam.SelectVehicleBrand == null && !string.IsNullOrWhiteSpace(LPRParam.VehicleBrandText))
                {
                    request.SectionLPR.VehicleBrand = LPRParam.VehicleBrandText;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
        #region Handle Events

        /// <summary>
        /// Re-raises a Click on the button passed as the parameter. A parameter that is not a
        /// Button throws, because of the direct cast.
        /// </summary>
        private void SectionLPR_PreviewMouseLeftButtonUp(object param)
        {
            Button button = (Button)param;
            button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// The parameter wraps the key event args and the button. Escape closes the popup and
        /// returns focus to that button.
        /// </summary>
        private void LPREventPopup_KeyDown(object param)
        {
            ObjectEventParameter objectEventOption = (ObjectEventParameter)param;
            KeyEventArgs eventArgs = (KeyEventArgs)objectEventOption.EventArgs;
            Button button = (Button)objectEventOption.Param;
            if (eventArgs.Key == Key.Escape)
            {
                this.IsLPRPopupOpen = false;
                button.Focus();
            }
        }

        private void ClosePopup(object param)
        {
            this.IsLPRPopupOpen = false;
            Button button = (Button)param;
            button.Focus();
        }

        /// <summary>
        /// The button's DataContext is the entry being removed, and clearing happens only when it
        /// is a FilterDataItem.
        /// </summary>
        private void CloseLPRFilterData(object param)
        {
            Button button = (Button)param;
            if (button != null &&
                button.DataContext != null &&
                button.DataContext is FilterDataItem itemSelected)
            {
                ClearFeatureItemSelected(itemSelected);
            }
        }

        /// <summary>
        /// Runs through LPRParam's validation event. The value is passed by reference, so
        /// truncating it here changes the plate LPRParam keeps. Values longer than 32 characters
        /// show a warning and are cut to their first 32. For example, 40 characters become 32,
        /// while exactly 32 pass unchanged. The message call is not awaited, so the truncation and
        /// reopening of the popup happen right after it is issued.
        /// </summary>
        private void ValidateLicensePlate(ref string value)
        {
            if (!string.IsNullOrEmpty(value) && value.Length > 32)
            {
                IsLPRPopupOpen = false;
                MessageBoxHub
                    .ShowMessageBoxAsync(Resources.LicensePlateInvalidMessage, string.Empty
                    , Constants.MessageLayoutType.OKLayout);
                value = value.Substring(0, 32);
                IsLPRPopupOpen = true;
            }
        }
        #endregion

        #region Free Resource
        /// <summary>
        /// Disposes and clears every entry, then unsubscribes from LPRParam before disposing it, so
        /// LPRParam no longer holds references to this instance's handlers. Afterwards both
        /// LPRFilterData and LPRParam are null and all commands are dropped.
        /// </summary>
        private void ReleaseMemoryObject()
        {
            if (this.LPRFilterData != null)
            {
                foreach (LPRFilterDataItem item in LPRFilterData)
                {
                    item.Dispose();
                }
                LPRFilterData.Clear();
                LPRFilterData = null;
            }

            if (LPRParam != null)
            {
                LPRParam.OnHandleValidateLicensePlateEvent -= ValidateLicensePlate;
                LPRParam.DataLPRParamChanged -= DataLPRParamChanged;
                LPRParam.OnHandleDataItemChanged -= LPRParamDataItemChanged;
                LPRParam.Dispose();
                LPRParam = null;
            }

            SectionLPRPreviewMouseLeftButtonUpCommand = null;
            LPRFilterMouseEnterCommand = null;
            LPRFilterMouseLeaveCommand = null;
            LPREventPopupKeyDownCommand = null;
            ClosePopupCommand = null;
            CloseLPRFilterDataCommand = null;
            ClearAllFilterCommand = null;
        }
        /// <summary>
        /// Releases this class's objects first, then lets the base class dispose its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ReleaseMemoryObject();
            base.Dispose(disposing);
        }
        #endregion
    }
}
