/*
 * Drives the saved-search preset UI for the alarm search: a save popup, a preset list popup, and
 * applying, saving and deleting presets. A save goes through SavePresetSetting, which checks for
 * duplicate names and the preset limit, and then SaveSettingConfig. SaveSettingConfig re-reads the
 * preset file through GetPresetDataInFile and finds or creates the current user's entry. It raises
 * OnHandleSetPresetItem so a subscriber edits that entry, then writes every user's data back
 * through SaveSettingsAsync. OnHandleGetStatusFilter must have a subscriber before any name or
 * include setter runs. Delete requests arrive through the CallBack event subscribed in the
 * constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmSearch
{
    public class AlarmSearchViewModel : ViewModelBase
    {
        private bool _disposed = false;
        /// <summary>
        /// Set by GetPresetDataInFile when the file exists but cannot be opened or read.
        /// SaveSettingConfig then returns without writing, so the stored presets of all users are
        /// left as they are.
        /// </summary>
        private bool _presetReadFailed = false;
        /// <summary>
        /// A new named preset is refused once 12 are stored, because the check in SavePresetSetting
        /// is count &gt; 11. The latest-search entry does not count toward this.
        /// </summary>
        private const int MaxLengPresetItems = 12;
        /// <summary>
        /// Passed as the source location to every exception log call in this class.
        /// </summary>
        private const string FilePath = "DraroDex.Plugins.Logic.Common\\EventMonitorPlugin\\ViewModels\\AlarmSearch\\AlarmSearchViewModel";
        public event OnHandleGetStatusFilterControl OnHandleGetStatusFilter;
        public event OnHandleSetPresetItemEventHandler OnHandleSetPresetItem;
        public event OnHandleRestorePresetItemEventHandler OnHandleRestorePresetItem;
        public event OnHandleOpenApplyPresetEventHandler OpenApplyPresetEventHandler;
        public event OnHandleOpenPresetPopupEventHandler OpenPresetPopupEventHandler;
        public event OnHandleOpenPopupSaveFilterEventHandler OpenPopupSaveFilterEventHandler;
        public ICommand OpenPopupSaveFilterCommand { private set; get; }
        public ICommand CloseSavePresetPopupCommand { private set; get; }
        public ICommand SaveFilterPresetCommand { private set; get; }
        public ICommand OpenPresetPopupCommand { private set; get; }
        public ICommand ClosePresetPopupCommand { get; set; }
        public ICommand ApplyPresetCommand { get; set; }
        public ICommand SavePresetPopupKeyDownCommand { get; set; }
        public ICommand PresetPopupKeyDownCommand { get; set; }
        /// <summary>
        /// PresetNameSetting truncates longer input to this many characters.
        /// </summary>
        private const int PresetNameSettingMaxLength = 50;
        private ObservableCollection<AlarmPresetItemViewModel> _PresetList;
        private string _PresetNameSetting;
        private bool _IsIncludeDateTime;
        private bool _IsIncludeCameras;
        private bool _IsEnableSaveButton = false;
        private bool _isSettingSavePopupOpen = false;
        private bool _isPresetPopupOpen = false;

        public AlarmSearchViewModel()
        {
            if (_PresetList == null)
            {
                _PresetList = new ObservableCollection<AlarmPresetItemViewModel>();
            }
            // SaveFilterPresetCommand is the only command whose CanExecute varies; it follows
            // IsEnableSaveButton, which ChangeStatusSaveButton keeps up to date.
            this.OpenPopupSaveFilterCommand = new RelayCommand<object>(param => true, param => OpenPopupSaveFilter(param));
            this.CloseSavePresetPopupCommand = new RelayCommand<object>(param => true, param => ClosePopupSaveFilter(param));
            this.SaveFilterPresetCommand = new RelayCommand<object>(param => IsEnableSaveButton, async param => await SaveFilterPreset(param));
            this.OpenPresetPopupCommand = new RelayCommand<object>(param => true, param => OnOpenPresetPopup(param));
            this.ClosePresetPopupCommand = new RelayCommand<object>(param => true, param => OnClosePresetPopup(param));
            this.ApplyPresetCommand = new RelayCommand<object>(param => true, param => ApplyPreset(param));
            this.SavePresetPopupKeyDownCommand = new RelayCommand<object>(param => true, param => SavePresetPopupKeyDown(param));
            this.PresetPopupKeyDownCommand = new RelayCommand<object>(param => true, param => PresetPopupKeyDown(param));
            // The CallBack event holds a reference to this instance until Dispose removes the
            // handler.
            CallBack.OnHandleDeletePresetEvent += new CallBack.OnHandleDeletePresetEventHandler(DeletePreset);
        }
        private void PresetPopupKeyDown(object param)
        {
            // param must be an ObjectEventParameter whose EventArgs is a KeyEventArgs and whose
            // Param is a Button; any other shape throws InvalidCastException.
            var keyLambda = (KeyEventArgs)((ObjectEventParameter)param).EventArgs;
            //escape key
            if (keyLambda.Key == Key.Escape)
            {
                // Escape closes the popup and moves focus back to the button passed in.
                isPresetPopupOpen = false;
                var button = (Button)((ObjectEventParameter)param).Param;
                button.Focus();
            }
        }
        public bool isPresetPopupOpen
        {
            get { return _isPresetPopupOpen; }
            set
            {
                _isPresetPopupOpen = value;
                OnPropertyChanged("isPresetPopupOpen");
            }
        }
        /// <summary>
        /// Flags only presets whose trimmed name exactly matches the trimmed argument, with case
        /// significant; every other preset has its flag cleared. A null presetName throws as soon
        /// as the list has a named item.
        /// </summary>
        public void DisplayTooltipPresetName(string presetName)
        {
            if (PresetList != null)
            {
                foreach (var presetItem in PresetList)
                {
                    if (presetItem.PresetName != null && presetItem.PresetName.Trim().Equals(presetName.Trim()))
                        presetItem.IsDisplayTooltip = true;
                    else
                        presetItem.IsDisplayTooltip = false;
                }
            }      
        }
        private void SavePresetPopupKeyDown(object param)
        {
            // Same contract as PresetPopupKeyDown, but Escape closes the save popup.
            var keyLambda = (KeyEventArgs)((ObjectEventParameter)param).EventArgs;
            //escape key
            if (keyLambda.Key == Key.Escape)
            {
                isSettingSavePopupOpen = false;
                var button = (Button)((ObjectEventParameter)param).Param;
                button.Focus();
            }
        }
        public bool isSettingSavePopupOpen
        {
            get { return _isSettingSavePopupOpen; }
            set
            {
                _isSettingSavePopupOpen = value;
                OnPropertyChanged("isSettingSavePopupOpen");
            }
        }

        public ObservableCollection<AlarmPresetItemViewModel> PresetList
        {
            get { return _PresetList; }
            set
            {
                _PresetList = value;
                OnPropertyChanged("PresetList");
            }
        }

        public bool IsEnableSaveButton
        {
            get { return _IsEnableSaveButton; }
            set
            {
                // PropertyChanged is raised only when the value actually changes, so repeated
                // ChangeStatusSaveButton calls do not refresh the button each time.
                if (!_IsEnableSaveButton.Equals(value))
                {
                    _IsEnableSaveButton = value;
                    OnPropertyChanged("IsEnableSaveButton");
                }
            }
        }

        public string PresetNameSetting
        {
            get { return _PresetNameSetting; }
            set
            {
                // A null value throws here. A 60-character name shows the warning and keeps its
                // first 50 characters. The dialog call is not awaited, so the setter finishes
                // while the message is still showing.
                if (value.Length > PresetNameSettingMaxLength)
                {
                    MessageBoxHub.ShowDialogAsync(Properties.Resources.PresetNameInvalidMessage, string.Empty, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, PresetNameSettingMaxLength);
                }
                _PresetNameSetting = value;
                OnPropertyChanged("PresetNameSetting");
                // Runs after the notification, so the save button state always follows the stored
                // name, including a truncated one.
                ChangeStatusSaveButton();
            }
        }


        public bool IsIncludeDateTime
        {
            get { return _IsIncludeDateTime; }
            set
            {
                _IsIncludeDateTime = value;
                // The button state is recalculated before bindings learn of the new flag.
                ChangeStatusSaveButton();
                OnPropertyChanged("IsIncludeDateTime");
            }
        }

        public bool IsIncludeCameras
        {
            get { return _IsIncludeCameras; }
            set
            {
                _IsIncludeCameras = value;
                ChangeStatusSaveButton();
                OnPropertyChanged("IsIncludeCameras");
            }
        }
        private void OnClosePresetPopup(object param)
        {
            isPresetPopupOpen = false;
            // param must be a Button; focus returns to it after the popup closes.
            var button = (Button)param;
            button.Focus();
        }
        private void ApplyPreset(object param)
        {
            // Only raises the event. The subscriber is expected to choose a preset and call
            // ApplyPresetComplete.
            OpenApplyPresetEventHandler?.Invoke(this, param);
        }
        /// <summary>
        /// Closes the list popup, then sends the chosen preset's PresetData to
        /// OnHandleRestorePresetItem. A null preset throws.
        /// </summary>
        public void ApplyPresetComplete(AlarmPresetItemViewModel presetItemSelected)
        {
            isPresetPopupOpen = false;
            RestorePresetItem(presetItemSelected);
        }
        private void RestorePresetItem(AlarmPresetItemViewModel presetItemSelected)
        {
            OnHandleRestorePresetItem?.Invoke(presetItemSelected.PresetData);
        }
        /// <summary>
        /// Runs from the global CallBack event, so it does nothing unless this instance's preset
        /// popup is open. obj must be a MenuItem whose DataContext is the preset. The popup closes
        /// before the confirmation dialog, and only a Yes answer deletes.
        /// </summary>
        public async void DeletePreset(object obj)
        {
            if (!isPresetPopupOpen)
                return;
            AlarmPresetItemViewModel presetItem = null;
            MenuItem eventMenuItem = obj as MenuItem;
            if (eventMenuItem != null)
            {
                presetItem = (AlarmPresetItemViewModel)eventMenuItem.DataContext;
            }
            if (presetItem != null)
            {
                isPresetPopupOpen = false;
                var resDialog = MessageBoxHub.ShowDialog(Properties.Resources.DeletePresetItemConfirmMessage, string.Empty, Constants.MessageLayoutType.YesNoLayout);
                if (resDialog.GetValueOrDefault())
                {
                    await DeletePresetItem(presetItem);
                }
            }
        }

        /// <summary>
        /// The preset leaves PresetList first. SaveSettingConfig is then called with isDeletePreset
        /// true so the OnHandleSetPresetItem subscriber can drop it from the stored data. If the
        /// save fails, the in-memory removal still stands.
        /// </summary>
        public virtual async Task DeletePresetItem(AlarmPresetItemViewModel presetItem)
        {
            try
            {
                PresetList.Remove(presetItem);
                await SaveSettingConfig(true);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void OnOpenPresetPopup(object param)
        {
            // The event is raised before the flags change. Opening the list popup always closes
            // the save popup.
            OpenPresetPopupEventHandler?.Invoke(this, param);
            isPresetPopupOpen = true;
            isSettingSavePopupOpen = false;
        }
 
        private async Task SaveFilterPreset(object param)
        {
            // The popup closes and focus returns to the button before the awaited save starts.
            isSettingSavePopupOpen = false;
            var button = (Button)param;
            button.Focus();
            await SavePresetSetting();
        }
        public virtual async Task SavePresetSetting()
        {
            // A whitespace-only name saves nothing, and a null name throws.
            if (PresetNameSetting.Trim().Length > 0)
            {
                //Check preset name is existed
                var isPresetItemExist = PresetList.Count(a => a.PresetName.Trim().ToLower().Equals(PresetNameSetting.Trim().ToLower()));
                if (isPresetItemExist > 0)
                {
                    // If the user confirms the overwrite, the save runs with the same name. Either
                    // answer returns before the limit check, so an existing name can be
                    // overwritten even at 12 presets.
                    var dialogResult = MessageBoxHub.ShowDialog(Properties.Resources.PresetNameExistMessage, string.Empty, Constants.MessageLayoutType.YesNoLayout);
                    if (dialogResult.GetValueOrDefault())
                    {
                        await SaveSettingConfig();
                    }
                    return;
                }

                // Example: 11 named presets plus the latest-search entry gives 11, which is not
                // above 11, so the save goes ahead and makes 12. At 12 named presets the save is
                // refused.
                var presetListLength = PresetList.Count(a => a.IsLatestSearchCondition == false);

                //Check max length preset item
                if (presetListLength > MaxLengPresetItems - 1)
                {
                    string messagePresetNamesLeanMsg = string.Format(Properties.Resources.MaxLengthPresetNameMessage, MaxLengPresetItems.ToString());
                    MessageBoxHub.ShowDialog(messagePresetNamesLeanMsg, string.Empty, Constants.MessageLayoutType.OKLayout);
                    return;
                }
                await SaveSettingConfig();
            }
        }

        public async Task SaveLastestConditionSearch()
        {
            await SaveSettingConfig(false, true);
        }

        /// <summary>
        /// Performs a read, modify and write of the whole file. Every user's presets are read, only
        /// the current user's entry is changed by the subscriber, and all users are written back.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        protected virtual async Task SaveSettingConfig(bool isDeletePreset = false, bool isLastestConditionSearch = false)
        {
            try
            {
                EventPresetSetting presetSetting = GetPresetDataInFile();
                // A file that is locked or cannot be accessed aborts the save. A missing or
                // unparseable file falls through with null and starts a fresh setting.
                if (_presetReadFailed)
                {
                    return;
                }
                string currentUserLogin = DraroDexFactory.GetCurrentUser().UserName;
                AlarmPresetSetting alarmPresetSetting;

                if (presetSetting == null)
                {
                    presetSetting = new EventPresetSetting();
                    alarmPresetSetting = new AlarmPresetSetting();
                }
                else
                {
                    // The user entry is found by a case-insensitive name match, skipping entries
                    // with an empty name.
                    alarmPresetSetting = presetSetting.UserList.FirstOrDefault(x => !string.IsNullOrEmpty(x.Username) && x.Username.ToLower().Equals(currentUserLogin.ToLower()));
                    if (alarmPresetSetting == null)
                    {
                        alarmPresetSetting = new AlarmPresetSetting();
                    }

                }

                // get held data
                string presetName = isLastestConditionSearch ? Resources.LatestSearchCondition : PresetNameSetting;

                var settingConfigs = new List<PluginInfo>();

                //Generate new preset
                OnHandleSetPresetItem?.Invoke(alarmPresetSetting, presetName, isDeletePreset, isLastestConditionSearch);

                if (alarmPresetSetting != null)
                {
                    // The entry is appended only when no stored name, trimmed, equals the current
                    // user name with the same case; in that case the current user name is written
                    // onto it first.
                    var isExistUser = presetSetting.UserList.Any(x => x.Username.Trim().Equals(currentUserLogin.Trim()));
                    if (!isExistUser)
                    {
                        alarmPresetSetting.Username = currentUserLogin;
                        presetSetting.UserList.Add(alarmPresetSetting);
                    }
                    // Every user's EventPresetSetting is saved as JSON inside one PluginInfo. The
                    // SettingID here must match the string GetPresetDataInFile looks up, or saved
                    // presets will not be found on the next read.
                    settingConfigs.Add(new PluginInfo
                    {
                        SettingID = new Guid("1cc1e797-9f41-44da-bbc1-e3eb95a246f2"),
                        PluginID = new Guid("8a0bdf92-e2b0-4f55-9186-f318e1cdfb6b"),
                        CharData = JsonConvert.SerializeObject(presetSetting)
                    });
                }

                // The file is rewritten with only this list, so the file ends up holding this
                // single PluginInfo entry.
                bool result = await SaveSettingsAsync(settingConfigs, true);

                // Clear All UI state after save data
                if (result && !isLastestConditionSearch)
                {
                    PresetNameSetting = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, FilePath,
                    ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns null when the file is missing, has no entry with the preset SettingID, or fails
        /// to read or parse. It resets _presetReadFailed on each call, so the flag always describes
        /// the most recent read.
        /// </summary>
        public EventPresetSetting GetPresetDataInFile()
        {
            EventPresetSetting data = null;
            _presetReadFailed = false;
            try
            {
                List<PluginInfo> currentSettings;
                var strPath = Utilities.GetTemproraryFileDirectory() + "\\" + "Event_preset.xml";
                if (!File.Exists(strPath))
                {
                    currentSettings = null;
                }
                else
                {
                    var xml = new XmlSerializer(typeof(List<PluginInfo>));
                    using (FileStream stream = File.OpenRead(strPath))
                    {
                        // DTD processing is prohibited and no resolver is set, so the reader
                        // fetches no external resources while reading the file.
                        using (var reader = System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            currentSettings = (List<PluginInfo>)xml.Deserialize(reader);
                        }
                        stream.Close();
                    }
                }

                if (currentSettings != null)
                {
                    var currentSetting =
                        currentSettings.FirstOrDefault(x => x.SettingID.ToString() == "1cc1e797-9f41-44da-bbc1-e3eb95a246f2");
                    if (currentSetting != null)
                    {
                        // A CharData that is not valid JSON throws into the catch below; that is
                        // not an IO or access error, so saving can still go ahead.
                        data = JsonConvert.DeserializeObject<EventPresetSetting>(currentSetting.CharData);
                    }
                }

            }
            catch (Exception ex)
            {
                // A locked or unreadable file stops the save; data this code can never parse is
                // still replaced, so saving keeps working.
                _presetReadFailed = ex is IOException || ex is UnauthorizedAccessException;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, FilePath,
                    ex.StackTrace);
            }

            return data;
        }

        public delegate void OnHandleSetPresetItemEventHandler(AlarmPresetSetting alarmPresetSetting, string presetName, bool isDeletePreset, bool isLastestConditionSearch);
        public delegate void OnHandleRestorePresetItemEventHandler(AlarmPresetData presetData);
        public delegate void OnHandleOpenApplyPresetEventHandler(object sender, object param);
        public delegate void OnHandleOpenPopupSaveFilterEventHandler(object sender, object param);
        public delegate void OnHandleOpenPresetPopupEventHandler(object sender, object param);
        public delegate bool OnHandleGetStatusFilterControl();

        /// <summary>
        /// Runs on a worker thread through Task.Factory.StartNew. File.Create truncates or creates
        /// the file and the given list replaces its contents. The method returns false, after
        /// logging, on any exception. The presetSetting argument is not read.
        /// </summary>
        public async Task<bool> SaveSettingsAsync(List<PluginInfo> settings, bool presetSetting = false)
        {
            return await Task.Factory.StartNew(() =>
            {
                var isSuccess = false;
                try
                {
                    var currentSettings = new List<PluginInfo>();
                    var xml = new XmlSerializer(currentSettings.GetType());
                    var strPath = Utilities.GetTemproraryFileDirectory() + "\\" + "Event_preset.xml";
                    // When the file is missing, an empty XML document is written first;
                    // File.Create below then replaces it.
                    if (!File.Exists(strPath))
                    {
                        var xmlDoc = new System.Xml.XmlDocument();
                        var writer = new System.Xml.XmlTextWriter(strPath, null);
                        xmlDoc.Save(writer);
                        writer.Dispose();
                    }

                    using (FileStream stream = File.Create(strPath))
                    {
                        xml.Serialize(stream, settings);
                    }
                    isSuccess = true;
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, FilePath,
                       ex.StackTrace);
                }

                if (isSuccess)
                {
                    // Runs on the worker thread and only after a successful write.
                    DraroDexFactory.SavePresetCB("Event");
                }

                return isSuccess;
            });
        }
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Removing a newly created delegate works because delegate equality compares the
                // target and the method, so the handler added in the constructor is the one
                // removed.
                CallBack.OnHandleDeletePresetEvent -= new CallBack.OnHandleDeletePresetEventHandler(DeletePreset);
            }
            _disposed = true;
            base.Dispose(disposing);
        }

        private void ClosePopupSaveFilter(object param)
        {
            isSettingSavePopupOpen = false;
            var button = (Button)param;
            button.Focus();
        }
        private void OpenPopupSaveFilter(object param)
        {
            // The event is raised first. Then the list popup closes, the save popup opens and a
            // default name is set. Both include flags are then set to true, and each of those
            // setters calls ChangeStatusSaveButton.
            OpenPopupSaveFilterEventHandler?.Invoke(this, param);
           
            isPresetPopupOpen = false;
            isSettingSavePopupOpen = true;
            PresetNameSetting = GetPresetName();

            IsIncludeDateTime = true;
            IsIncludeCameras = true;
        }

        /// <summary>
        /// The default name numbers the next preset from the count of named presets, using at least
        /// two digits. Three presets give the Preset resource text followed by 04; ninety-nine give
        /// 100, because D2 only sets a minimum width. On error the name is empty.
        /// </summary>
        protected virtual string GetPresetName()
        {
            string defaultName = string.Empty;
            try
            {
                var presetTotalCount = PresetList.Where(x => !x.IsLatestSearchCondition).Count();
                defaultName = $"{Resources.Preset} {presetTotalCount + 1:D2}";
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, FilePath,
                    ex.StackTrace);
            }
            return defaultName;
        }

        /// <summary>
        /// OnHandleGetStatusFilter is invoked directly, so having no subscriber throws
        /// NullReferenceException. The button is enabled only when the name is not blank and at
        /// least one of IsIncludeCameras, IsIncludeDateTime or the handler result is true. For
        /// example, the name Preset 01 with both flags false and a false result disables the
        /// button.
        /// </summary>
        public virtual void ChangeStatusSaveButton()
        {
            bool FlagNotUpdateFilterDataItem = OnHandleGetStatusFilter.Invoke();

            if (String.IsNullOrWhiteSpace(PresetNameSetting) || (!IsIncludeCameras && !IsIncludeDateTime && !FlagNotUpdateFilterDataItem))
            {
                IsEnableSaveButton = false;
            }
            else
                IsEnableSaveButton = true;
        }
    }
}
