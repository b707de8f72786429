/*
 * Backs an attribute-selection window. It loads attribute items from an XML file when the plugin
 * setting UserAttributesConfig is on, and through Utilities.LoadAttributeSettings otherwise. It
 * then splits them into People, Face, Vehicle and LPR lists that the view binds to. Every item's
 * change event feeds NotifyAttributeSettingChanged, which sets IsChangeData. Save rejects the
 * input unless the People, Vehicle and LPR groups each have a checked item, persists along the
 * path that matches the load source, and closes the window only when the save reports a change.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;


namespace DraroDex.Plugins.Logic.Common.SampleApp.ViewModels
{
    public class AttributeSettingViewModel : ViewModelBase
    {
        public delegate void NotifyChangeData(bool isChecked, int type);
        public event NotifyChangeData AttributeSettingItemChanged;

        #region Private Fields
        /// <summary>
        /// Set to true by any item change and cleared at the end of LoadConfig.
        /// </summary>
        private bool _IsChangeData = false;
        private bool _IsLoading = false;
        private List<AttributeSettingItem> _AttributeSettings;
        private List<AttributeSettingItem> _PeopleAttributeSettings;
        private List<AttributeSettingItem> _FaceAttributeSettings;
        private List<AttributeSettingItem> _VehicleAttributeSettings;
        private List<AttributeSettingItem> _LPRAttributeSettings;
        #endregion

        #region Public Proproties
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand DefaultCommand { get; set; }

        /// <summary>
        /// Full loaded list; the four typed lists below are filtered from it and hold the same item
        /// objects, so a change to IsChecked in one list shows in both.
        /// </summary>
        public List<AttributeSettingItem> AttributeSettings { get { return _AttributeSettings; } set { _AttributeSettings = value; OnPropertyChanged("AttributeSettings"); } }
        public List<AttributeSettingItem> PeopleAttributeSettings { get { return _PeopleAttributeSettings; } set { _PeopleAttributeSettings = value; OnPropertyChanged("PeopleAttributeSettings"); } }
        public List<AttributeSettingItem> FaceAttributeSettings { get { return _FaceAttributeSettings; } set { _FaceAttributeSettings = value; OnPropertyChanged("FaceAttributeSettings"); } }
        public List<AttributeSettingItem> VehicleAttributeSettings { get { return _VehicleAttributeSettings; } set { _VehicleAttributeSettings = value; OnPropertyChanged("VehicleAttributeSettings"); } }
        public List<AttributeSettingItem> LPRAttributeSettings { get { return _LPRAttributeSettings; } set { _LPRAttributeSettings = value; OnPropertyChanged("LPRAttributeSettings"); } }

        public bool IsChangeData { get => _IsChangeData; set { _IsChangeData = value; OnPropertyChanged("IsChangeData"); } }
        public bool IsLoading { get => _IsLoading; set { _IsLoading = value; OnPropertyChanged("IsLoading"); } }

        #endregion

        public AttributeSettingViewModel()
        {
            // The lists are loaded before the commands are created, and any load failure is only
            // logged, never thrown.
            LoadConfig();
            // Close and Cancel share one handler, and neither of them saves anything.
            CloseCommand = new RelayCommand<object>((param) => true, param => CloseAttributeSettingWindow(param));
            CancelCommand = new RelayCommand<object>((param) => true, param => CloseAttributeSettingWindow(param));
            DefaultCommand = new RelayCommand<object>((param) => true, param => DefaulAttributeSettings());
            SaveCommand = new RelayCommand<object>((param) => true, param => SaveConfig(param));
        }

        /// <summary>
        /// Runs for each item's change notification; it ignores both arguments and only marks the
        /// view as having unsaved changes.
        /// </summary>
        public void NotifyAttributeSettingChanged(bool isChecked, int type)
        {
            try
            {
                IsChangeData = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Checks every item in the four typed lists; nothing is persisted until Save runs.
        /// </summary>
        public void DefaulAttributeSettings()
        {
            try
            {
                foreach (var item in PeopleAttributeSettings)
                    item.IsChecked = true;
                foreach (var item in FaceAttributeSettings)
                    item.IsChecked = true;
                foreach (var item in VehicleAttributeSettings)
                    item.IsChecked = true;
                foreach (var item in LPRAttributeSettings)
                    item.IsChecked = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void LoadConfig()
        {
            try
            {
                // This setting picks the source: the XML file here, or the stored settings in the
                // else branch.
                if (Utilities.GetDraroDexPluginSetting().UserAttributesConfig)
                {
                    // Only visible entries are kept, then passed through the migration step, and
                    // each entry gets a localized display name looked up by its Name.
                    var attributeSetting = Utilities.ReadAttbWithXMLFile().Where(x => x.IsVisible).ToList();
                    AttributeSettings = Utilities.MigrateAttributeSetting(attributeSetting);
                    foreach (var item in AttributeSettings)
                    {
                        item.Display = Utilities.GetResourceByAttributeName(item.Name);
                    }
                    // An entry counts as available when it is hidden or checked. For example, a
                    // visible unchecked Face entry is left out. Type is compared with the enum's
                    // GetHashCode, which for an int-based enum is its numeric value.
                    DraroDexFactory.CurrentUser.AvailableFaceAttributes = AttributeSettings
                        .Where(x => (!x.IsVisible || x.IsChecked) && x.Type == Constants.AttributeType.Face.GetHashCode())
                        .Select(x => x.Name).ToList();

                    DraroDexFactory.CurrentUser.AvailablePeopleAttributes = AttributeSettings
                            .Where(x => (!x.IsVisible || x.IsChecked) && x.Type == Constants.AttributeType.People.GetHashCode())
                            .Select(x => x.Name).ToList();

                    DraroDexFactory.CurrentUser.AvailableVehicleAttributes = AttributeSettings
                        .Where(x => (!x.IsVisible || x.IsChecked) && x.Type == Constants.AttributeType.Vehicle.GetHashCode())
                        .Select(x => x.Name).ToList();

                    DraroDexFactory.CurrentUser.AvailableLPRAttributes = AttributeSettings
                        .Where(x => (!x.IsVisible || x.IsChecked) && x.Type == Constants.AttributeType.LPR.GetHashCode())
                        .Select(x => x.Name).ToList();
                }
                else
                {
                    // On this path the current user's available-attribute lists are left as they
                    // are.
                    AttributeSettings = Utilities.LoadAttributeSettings();
                }
                // An item whose Type matches none of the four groups appears only in
                // AttributeSettings.
                PeopleAttributeSettings = AttributeSettings.Where(x => Constants.AttributeType.People.GetHashCode().Equals(x.Type)).ToList();
                foreach (var item in PeopleAttributeSettings)
                {
                    item.NotifyAttributeSettingChanged += NotifyAttributeSettingChanged;
                }

                FaceAttributeSettings = AttributeSettings.Where(x => Constants.AttributeType.Face.GetHashCode().Equals(x.Type)).ToList();
                foreach (var item in FaceAttributeSettings)
                {
                    item.NotifyAttributeSettingChanged += NotifyAttributeSettingChanged;
                }

                VehicleAttributeSettings = AttributeSettings.Where(x => Constants.AttributeType.Vehicle.GetHashCode().Equals(x.Type)).ToList();
                foreach (var item in VehicleAttributeSettings)
                {
                    item.NotifyAttributeSettingChanged += NotifyAttributeSettingChanged;
                }

                LPRAttributeSettings = AttributeSettings.Where(x => Constants.AttributeType.LPR.GetHashCode().Equals(x.Type)).ToList();
                foreach (var item in LPRAttributeSettings)
                {
                    item.NotifyAttributeSettingChanged += NotifyAttributeSettingChanged;
                }
                // Cleared after the load so that a freshly loaded view starts unmodified.
                IsChangeData = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void CloseAttributeSettingWindow(object param)
        {
            if (param != null && param is Window)
            {
                var window = (Window)param;
                window.Close();
            }
        }

        /// <summary>
        /// Unlike the other methods, this one has no try/catch, so exceptions reach the command
        /// that invoked it.
        /// </summary>
        public void SaveConfig(object param)
        {
            // Filled by reference by the save call; it decides whether the window closes.
            bool isChange = false;
            AttributeSetting newAttributeSetting = new AttributeSetting();
            newAttributeSetting.PeopleAttributeSettings.AddRange(PeopleAttributeSettings);
            newAttributeSetting.FaceAttributeSettings.AddRange(FaceAttributeSettings);
            newAttributeSetting.VehicleAttributeSettings.AddRange(VehicleAttributeSettings);
            newAttributeSetting.LPRAttributeSettings.AddRange(LPRAttributeSettings);
            if (ValidationAttributeSetting(newAttributeSetting))
            {
                // Saving is routed to match the source that LoadConfig read from.
                if (!Utilities.GetDraroDexPluginSetting().UserAttributesConfig)
                {
                    // This first call reports whether anything differs. Only then does the factory
                    // save run and the OldAttributeSettings snapshot reload, and the factory call
                    // may change isChange again.
                    AIPluginViewModel.SaveAttributeSetting(newAttributeSetting, ref isChange);
                    if (isChange)
                    {
                        DraroDexFactory.SaveAttributeSetting(newAttributeSetting, ref isChange);
                        AIPluginViewModel.OldAttributeSettings = Utilities.LoadAttributeSettings();
                    }
                }
                else
                {
                    Utilities.SaveAttributeSettingToXMLFile(newAttributeSetting, ref isChange);
                }

                // If nothing changed, the window stays open. The close is run through the
                // application's dispatcher.
                if (param != null && param is Window && isChange)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var window = (Window)param;
                        window.Close();
                    }));
                }
            }
        }

        /// <summary>
        /// Checks People, then Vehicle, then LPR, and shows a dialog only for the first group that
        /// fails. Face is not required to have a checked item.
        /// </summary>
        private bool ValidationAttributeSetting(AttributeSetting attributeSetting)
        {
            try
            {
                if (!PeopleAttributeSettings.Any(x => x.IsChecked))
                {
                    MessageBoxHub.ShowBasicDialog(Properties.Resources.People,
                                       string.Empty,
                                       Constants.MessageLayoutType.OKLayout,
                                       Properties.Resources.AttributeSettingMessage1);

                    return false;
                }
                else if (!VehicleAttributeSettings.Any(x => x.IsChecked))
                {
                    MessageBoxHub.ShowBasicDialog(Properties.Resources.VehicleWatchlistsTabTitle,
                                       string.Empty,
                                       Constants.MessageLayoutType.OKLayout,
                                       Properties.Resources.AttributeSettingMessage1);

                    return false;

                }
                else if (!LPRAttributeSettings.Any(x => x.IsChecked && !"owner".Equals(x.Name)))
                {
                    MessageBoxHub.ShowBasicDialog(Properties.Resources.LPRTitle,
                                       string.Empty,
                                       Constants.MessageLayoutType.OKLayout,
                                       String.Format(Properties.Resources.AttributeSettingMessage, Properties.Resources.OwnerLabel));

                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            // Reached only after a logged exception, so an error counts as invalid and nothing is
            // saved.
            return false;
        }
    }
}
