/*
 * Manages saved filter presets for a search panel: a list of preset view models, two popups (one
 * to pick a preset, one to name and save the current filters), and the text rows that summarize
 * each preset's filters. Saving and deleting take one of two routes chosen by
 * DraroDexFactory.UseSharedSave: a factory callback, or a rewrite of PresetSetting.xml in the
 * temporary directory, where each user's presets sit as JSON inside one PluginInfo entry. Reading
 * the live filter controls and applying a preset to them happens outside this class, through the
 * ref-parameter events such as OnHandleSetPresetItem and OnHandleRestorePresetItem.
 * SetTooltipForPresetItem builds a preset's display rows with one builder per filter section.
 * Several builders consult the global AIPluginViewModel.AttributeSettings, so a row appears only
 * for attributes enabled there.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Models.Class.OCR;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.Models.Class;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// FilterSearchViewModel
    /// </summary>
    public class FilterSearchViewModel : ViewModelBase
    {
        #region declare var/property

        /// <summary>
        /// Cap on user-named presets. The save paths block a new preset once 12 or more entries
        /// that are not the latest-search-condition entry exist, because they test Count &gt; 11.
        /// Overwriting an existing name returns before this check, so it is still allowed at the
        /// cap.
        /// </summary>
        private const int MaxLengPresetItems = 12;

        /// <summary>
        /// PresetList
        /// </summary>
        private ObservableCollection<PresetItemViewModel> _PresetList;

        /// <summary>
        /// Starts true, so a fresh save popup includes the date/time range;
        /// InitCurrentSettingPreset sets it back to true each time the save popup opens.
        /// </summary>
        private bool _IsIncludeDateTime = true;

        /// <summary>
        /// Starts true like the date/time flag and is reset to true by InitCurrentSettingPreset;
        /// with the date/time flag and the container-filter status it decides whether saving is
        /// allowed.
        /// </summary>
        private bool _IsIncludeCameras = true;

        /// <summary>
        /// Name typed in the save popup. It is cleared after a successful shared save and replaced
        /// with a generated default whenever the save popup opens.
        /// </summary>
        private string _PresetNameSetting;

        /// <summary>
        /// Mirrors the result of ChangeStatusSaveButton; it is never set directly from the UI.
        /// </summary>
        private bool _IsEnableSaveButton = false;

        /// <summary>
        /// Bound open state of the preset list popup. The toggle flag _IsStaysOpenListPreset
        /// decides whether the next open command shows or hides it.
        /// </summary>
        private bool _IsPresetPopupOpen;

        /// <summary>
        /// Bound open state of the save popup; the PresetNameSetting setter also forces it open
        /// when a name longer than 50 characters arrives.
        /// </summary>
        private bool _IsSavePresetPopupOpen;

        /// <summary>
        /// Remembers whether the list popup was opened by the last open command, so the same
        /// command acts as a toggle. Close resets it to false so the next open shows the popup
        /// again.
        /// </summary>
        private bool _IsStaysOpenListPreset = false;

        /// <summary>
        /// Toggle memory for the save popup, used the same way as _IsStaysOpenListPreset for the
        /// list popup.
        /// </summary>
        private bool _IsStaysOpenSavePreset = false;

        /// <summary>
        /// Filled by the host through OnHandleSetPresetForResearch; the host receives this field by
        /// ref and can replace it directly.
        /// </summary>
        private PresetItemViewModel _PresetItemResearchViewModel;

        #endregion declare var/property

        #region declare ICommand

        /// <summary>
        /// OpenPresetPopupCommand
        /// </summary>
        public ICommand OpenPresetPopupCommand { get; set; }

        /// <summary>
        /// OpenSavePresetPopupCommand
        /// </summary>
        public ICommand OpenSavePresetPopupCommand { get; set; }

        /// <summary>
        /// ClosePresetPopupCommand
        /// </summary>
        public ICommand ClosePresetPopupCommand { get; set; }

        /// <summary>
        /// CloseSavePresetPopupCommand
        /// </summary>
        public ICommand CloseSavePresetPopupCommand { get; set; }

        /// <summary>
        /// SavePresetCommand
        /// </summary>
        public ICommand SavePresetCommand { get; set; }

        /// <summary>
        /// DeletePresetCommand
        /// </summary>
        public ICommand DeletePresetCommand { get; set; }

        /// <summary>
        /// ApplyPresetCommand
        /// </summary>
        public ICommand ApplyPresetCommand { get; set; }

        #endregion declare ICommand

        #region declare event

        /// <summary>
        /// The handler sets isEnable to report whether the container filter control is on;
        /// ChangeStatusSaveButton passes false in, so with no handler attached the container filter
        /// counts as off.
        /// </summary>
        public delegate void OnHandleGetStatusFilterControlEventHandler(ref bool isEnable);

        /// <summary>
        /// Raised by RestorePresetItem with the chosen preset's stored data so the host can push
        /// those values back into its filter controls.
        /// </summary>
        public event OnHandleRestorePresetItemEventHandler OnHandleRestorePresetItem;

        public event OnHandleGetStatusFilterControlEventHandler OnHandleGetStatusFilterControl;

        /// <summary>
        /// The host fills strTooltip from the preset's camera list; SetTooltipForPresetItem stores
        /// the result as the item's CameraNotFoundTooltip.
        /// </summary>
        public delegate void OnHandleGetTooltipCameraPresetItemEventHandler(List<CameraItemSelectPreset> cameras, ref string strTooltip);

        public event OnHandleGetTooltipCameraPresetItemEventHandler OnHandleGetTooltipCameraPresetItem;

        /// <summary>
        /// Receives only the stored preset data, not the view model, so the host cannot change list
        /// state through it.
        /// </summary>
        public delegate void OnHandleRestorePresetItemEventHandler(UserPresetData presetData);

        /// <summary>
        /// The host builds, updates or deletes a preset inside the given user setting, which it may
        /// replace via ref. The flags say whether this call deletes and whether it writes the
        /// latest-search-condition entry rather than a named preset.
        /// </summary>
        public delegate void OnHandleSetPresetItemEventHandler(ref UserPresetSetting userSettingPreset, string presetName, bool isDeletePreset, bool isLastestConditionSearch);
        public event OnHandleSetPresetItemEventHandler OnHandleSetPresetItem;

        /// <summary>
        /// Passes a view model by ref so the host can create or replace the research preset in
        /// place.
        /// </summary>
        public delegate void OnHandleSetPresetForResearchHandler(ref PresetItemViewModel presetItemViewModel);
        public event OnHandleSetPresetForResearchHandler OnHandleSetPresetForResearch;

        #endregion declare event

        #region property public

        /// <summary>
        /// PresetList
        /// </summary>
        public ObservableCollection<PresetItemViewModel> PresetList
        {
            get => _PresetList;

            set
            {
                // Replacing the collection raises PropertyChanged so bindings switch to the new
                // instance. Changes made inside the collection are reported by
                // ObservableCollection itself.
                _PresetList = value;
                OnPropertyChanged("PresetList");
            }
        }

        public bool IsIncludeDateTime
        {
            get => _IsIncludeDateTime;
            set
            {
                // Any change re-runs ChangeStatusSaveButton, because the save button needs at
                // least one of date/time, cameras or the container filter.
                _IsIncludeDateTime = value;
                OnPropertyChanged("IsIncludeDateTime");
                ChangeStatusSaveButton();
            }
        }

        public bool IsIncludeCameras
        {
            get => _IsIncludeCameras;
            set
            {
                // Same rule as IsIncludeDateTime: changing it re-evaluates whether the save button
                // is enabled.
                _IsIncludeCameras = value;
                OnPropertyChanged("IsIncludeCameras");
                ChangeStatusSaveButton();
            }
        }

        public string PresetNameSetting
        {
            get => _PresetNameSetting;
            set
            {
                // A null value throws on Length. Longer values are not rejected; they are stored,
                // and the save popup is forced open.
                if (value.Length > 50)
                {
                    IsSavePresetPopupOpen = true;
                }
                // The value is stored untrimmed; the name lookups trim and lowercase it later, so
                // " Preset 01 " matches "preset 01".
                _PresetNameSetting = value;
                OnPropertyChanged("PresetNameSetting");
                // Clearing the name, as SaveSettingConfig does after a successful save, disables
                // the save button here because whitespace-only names fail the check.
                ChangeStatusSaveButton();
            }
        }

        public bool IsEnableSaveButton
        {
            get => _IsEnableSaveButton;

            set
            {
                // Only raises the notification; the enabled rule itself lives in
                // ChangeStatusSaveButton.
                _IsEnableSaveButton = value;
                OnPropertyChanged("IsEnableSaveButton");
            }
        }

        public bool IsPresetPopupOpen
        {
            get => _IsPresetPopupOpen;

            set
            {
                // Set directly by the popup handlers and command methods; the toggle flag is kept
                // in a separate field.
                _IsPresetPopupOpen = value;
                OnPropertyChanged("IsPresetPopupOpen");
            }
        }

        public bool IsSavePresetPopupOpen
        {
            get => _IsSavePresetPopupOpen;

            set
            {
                // Opening one popup sets the other's open state to false, so at most one is shown
                // after a command.
                _IsSavePresetPopupOpen = value;
                OnPropertyChanged("IsSavePresetPopupOpen");
            }
        }

        public PresetItemViewModel PresetItemResearchViewModel
        {
            get => _PresetItemResearchViewModel;
            set
            {
                // Raises PropertyChanged only when assigned through this setter; a handler that
                // replaces the field by ref in SaveResearchConditionSearch raises no notification.
                _PresetItemResearchViewModel = value;
                OnPropertyChanged("PresetItemResearchViewModel");
            }
        }

        #endregion property public

        #region method public

        /// <summary>
        /// FilterSearchViewModel
        /// </summary>
        public FilterSearchViewModel()
        {
            // Sets up the collection and the commands; no presets are loaded here, so the host
            // fills PresetList afterwards.
            InitializeParams();
        }

        /// <summary>
        /// FilterSearchViewModel
        /// </summary>
        /// <param name="currentUserLogin"></param>
        /// <param name="bestShotList"></param>
        public FilterSearchViewModel(string currentUserLogin, List<BestShotType> bestShotList)
        {
            // Does the same setup as the parameterless constructor.
            InitializeParams();
        }

        /// <summary>
        /// InitializeParams
        /// </summary>
        private void InitializeParams()
        {
            // Keeps an existing list; otherwise starts empty so the Count and FirstOrDefault calls
            // elsewhere never see null.
            if (_PresetList == null)
            {
                _PresetList = new ObservableCollection<PresetItemViewModel>();
            }

            // Each command's can-execute delegate returns true, so buttons never disable
            // themselves; the handlers cast their parameter without checks and need the exact
            // argument shapes described at each handler.
            OpenPresetPopupCommand = new RelayCommand<object>((param) => true, (param) => OnOpenPresetPopup(param));
            ClosePresetPopupCommand = new RelayCommand<object>((param) => true, (param) => OnClosePresetPopup(param));
            OpenSavePresetPopupCommand = new RelayCommand<object>((param) => true, (param) => OnOpenSavePresetPopup(param));
            CloseSavePresetPopupCommand = new RelayCommand<object>((param) => true, (param) => OnCloseSavePresetPopup(param));
            // Save and delete run asynchronously; SavePreset and DeletePresetItem catch and log
            // their own exceptions, except the casts that run before their try blocks.
            SavePresetCommand = new RelayCommand<object>((param) => true, async (param) => await SavePreset(param));
            DeletePresetCommand = new RelayCommand<object>((param) => true, async (param) => await DeletePreset(param));
            ApplyPresetCommand = new RelayCommand<object>((param) => true, (param) => ApplyPreset(param));
        }

        /// <summary>
        /// SavePresetSetting
        /// </summary>
        /// <returns></returns>
        public async Task SavePresetSetting()
        {
            try
            {
                // A null name throws here and is logged by the catch below. A blank name skips the
                // duplicate check and goes straight to the cap check.
                if (PresetNameSetting.Trim().Length > 0)
                {
                    // Match is trimmed and case-insensitive: an existing "Preset 01" blocks a new
                    // " preset 01 " until the user confirms overwriting it.
                    PresetItemViewModel presetItemUpdate = PresetList.FirstOrDefault(a => a.PresetName.Trim().ToLower().Equals(PresetNameSetting.Trim().ToLower()));
                    if (presetItemUpdate != null)
                    {
                        var dialogResult = MessageBoxHub.ShowDialog(Properties.Resources.PresetNameExistMessage, string.Empty,
                                                                    Constants.MessageLayoutType.YesNoLayout, null, false);

                        // Yes overwrites through SaveSettingConfig; No or a closed dialog (null
                        // result) saves nothing.
                        if (dialogResult.GetValueOrDefault())
                        {
                            await SaveSettingConfig();
                        }
                        // Returning here whatever the answer keeps an overwrite from reaching the
                        // cap check, since replacing a name does not add an entry.
                        return;
                    }
                }

                //Check max length preset
                if (PresetList.Count(a => !a.IsLatestSearchCondition) > MaxLengPresetItems - 1)
                {
                    // The message receives the cap as text; with 12 named presets saved,
                    // Count(...) is 12 > 11 and the save stops here.
                    MessageBoxHub.ShowDialog(string.Format(Properties.Resources.MaxLengthPresetNameMessage, MaxLengPresetItems.ToString()), string.Empty,
                                             Constants.MessageLayoutType.OKLayout, null, true);
                    return;
                }

                // Reached only for a new, non-duplicate name below the cap, or for a blank name.
                await SaveSettingConfig();
            }
            catch (Exception ex)
            {
                // Failures are logged with the method name and swallowed, so the command caller
                // never sees an exception.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// SaveLastestConditionSearch
        /// </summary>
        /// <returns></returns>
        public async Task SaveLastestConditionSearch()
        {
            // save to file
            if (!DraroDexFactory.UseSharedSave)
            {
                // A fresh setting object is passed because this route does not read the XML file;
                // the host fills it and the factory callback persists it.
                UserPresetSetting userPresetSetting = new UserPresetSetting();
                // Passes the localized latest-condition name and isLastestConditionSearch = true,
                // so the host writes the automatic entry rather than a user-named one.
                OnHandleSetPresetItem?.Invoke(ref userPresetSetting, Resources.LatestSearchCondition, false, true);

                // The factory callback does the actual store on this route; null is passed as its
                // argument.
                DraroDexFactory.SavePresetCB(null);
            }
            else
            {
                // Shared route: SaveSettingConfig reads the XML file, lets the host update the
                // current user's entry, and writes it back. Its final flag keeps PresetNameSetting
                // from being cleared.
                await SaveSettingConfig(false, true);
            }
        }

        /// <summary>
        /// SaveResearchConditionSearch
        /// </summary>
        public void SaveResearchConditionSearch()
        {
            // The host fills or replaces _PresetItemResearchViewModel through the ref argument.
            // Passing the field rather than the property means no PropertyChanged is raised, and
            // any host exception is logged and swallowed.
            try
            {
                // save control filter setting
                OnHandleSetPresetForResearch?.Invoke(ref _PresetItemResearchViewModel);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// SaveSettingConfig
        /// </summary>
        /// <param name="isDeletePreset"></param>
        /// <param name="isLastestConditionSearch"></param>
        /// <returns></returns>
        private async Task SaveSettingConfig(bool isDeletePreset = false, bool isLastestConditionSearch = false)
        {
            try
            {
                // The path is fixed: PresetSetting.xml directly under the temporary file
                // directory; SaveSettingsAsync writes the same path.
                var filePath = Utilities.GetTemproraryFileDirectory() + "\\PresetSetting.xml";
                List<PluginInfo> settingFIles;
                // Three outcomes: a missing file gives null, an empty or unreadable file gives an
                // empty list, and a valid file gives its PluginInfo entries.
                if (File.Exists(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<PluginInfo>));
                    try
                    {
                        using (FileStream file = File.OpenRead(filePath))
                        {
                            // A zero-length file would make the XmlSerializer throw, so it is
                            // treated as an empty list instead.
                            if (file.Length > 0)
                            {
                                settingFIles = (List<PluginInfo>)serializer.Deserialize(file);
                                // The using block releases the file before SaveSettingsAsync
                                // recreates it at the end of this method; an open read handle
                                // would make that write fail.
                                file.Close();
                            }
                            else
                            {
                                settingFIles = new List<PluginInfo>();
                            }
                        }
                    }
                    catch (System.InvalidOperationException)
                    {
                        // XmlSerializer wraps malformed content in InvalidOperationException;
                        // treating that as empty lets a damaged file be rewritten instead of
                        // blocking saves.
                        settingFIles = new List<PluginInfo>();
                    }  
                }
                else
                {
                    // Null (rather than an empty list) skips the lookup below, and a new
                    // PresetSetting is created.
                    settingFIles = null;
                }

                // Receives the entry that SaveSettingsAsync serializes. A user entry always exists
                // by the write step, so it holds one PluginInfo, and the file is replaced by that
                // list.
                List<PluginInfo> settingConfigs = new List<PluginInfo>();
                PresetSetting presetSetting = null;
                if (settingFIles != null)
                {
                    // The preset entry is found by comparing the SettingID's string form with this
                    // fixed GUID text, the same value written back below.
                    PluginInfo preset = settingFIles.FirstOrDefault(x => x.SettingID.ToString() == "1cc1e797-9f41-44da-bbc1-e3eb95a246f2");
                    if (preset != null)
                    {
                        // The preset data is JSON inside the XML entry's CharData; JsonConvert
                        // turns it back into PresetSetting with every user's list.
                        presetSetting = JsonConvert.DeserializeObject<PresetSetting>(preset.CharData);
                    }
                }
                UserPresetSetting userPresetSetting = null;
                // The current user's name selects which user entry the host edits; other users'
                // entries in the same PresetSetting are carried through unchanged.
                string currentUserLogin = DraroDexFactory.GetCurrentUser().UserName;
                if (presetSetting == null)
                {
                    presetSetting = new PresetSetting();
                }
                else
                {
                    // Case-insensitive match that skips entries with no username; with no match
                    // userPresetSetting stays null and a new one is made below.
                    userPresetSetting = presetSetting.UserList
                                        .FirstOrDefault(x => !string.IsNullOrEmpty(x.Username) && x.Username.ToLower().Equals(currentUserLogin.ToLower()));
                }
                // Guarantees the host always receives an object to fill, whether the file, the
                // entry or the user was missing.
                if (userPresetSetting == null)
                {
                    userPresetSetting = new UserPresetSetting();
                }

                // The latest-condition entry always uses the localized fixed name; named saves and
                // deletes use the current PresetNameSetting.
                string presetName = isLastestConditionSearch ? Resources.LatestSearchCondition : PresetNameSetting;
                // The host decides what is added, replaced or removed for this name. The ref lets
                // it swap the object, which is why the null check below is needed.
                OnHandleSetPresetItem?.Invoke(ref userPresetSetting, presetName, isDeletePreset, isLastestConditionSearch);
                
                if (userPresetSetting != null)
                {
                    // Appends the user only when no entry's trimmed name equals the login exactly.
                    // A user found earlier is already in the list because userPresetSetting is
                    // that same object.
                    bool isExistUser = presetSetting.UserList.Any(x => x.Username.Trim().Equals(currentUserLogin.Trim()));
                    if (!isExistUser)
                    {
                        // New entries get the login name here, so the host does not need to set
                        // Username itself.
                        userPresetSetting.Username = currentUserLogin;
                        presetSetting.UserList.Add(userPresetSetting);
                    }
                    // The whole PresetSetting is serialized to JSON again and wrapped with the
                    // fixed SettingID and PluginID, so the next read finds it with the same
                    // lookup.
                    settingConfigs.Add(new PluginInfo()
                    {
                        SettingID = new Guid("1cc1e797-9f41-44da-bbc1-e3eb95a246f2"),
                        PluginID = new Guid("8a0bdf92-e2b0-4f55-9186-f318e1cdfb6b"),
                        CharData = JsonConvert.SerializeObject(presetSetting)
                    });
                }

                // The second argument is true; the task runs the write on the thread pool and
                // yields false on failure.
                bool result = await SaveSettingsAsync(settingConfigs, true);
                if (result)
                {
                    if (!isLastestConditionSearch)
                    {
                        // After a named save or a delete succeeds, the name box is cleared, which
                        // also disables the save button; latest-condition saves leave the typed
                        // name alone.
                        PresetNameSetting = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here go to Logger with the full exception, unlike most other methods,
                // which log only the message through Utilities.
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // nothing..
            }
        }

        /// <summary>
        /// DeletePresetItem
        /// </summary>
        /// <param name="presetItem"></param>
        /// <returns></returns>
        public async Task DeletePresetItem(PresetItemViewModel presetItem)
        {
            try
            {
                // The item leaves the bound list first, so the UI updates even if persisting
                // fails; the catch below only logs.
                PresetList.Remove(presetItem);
                // Same two routes as saving: the factory callback, or SaveSettingConfig with
                // isDeletePreset = true so the host removes the entry from the user's setting.
                if (!DraroDexFactory.UseSharedSave)
                {
                    DraroDexFactory.SavePresetCB(null);
                }
                else
                {
                    // The name passed to the host in this call is the current PresetNameSetting,
                    // not the deleted item's name; the host must identify what to remove from the
                    // flag and its own state.
                    await SaveSettingConfig(true);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// RestorePresetItem
        /// </summary>
        /// <param name="presetItem"></param>
        public void RestorePresetItem(PresetItemViewModel presetItem)
        {
            // A null presetItem throws here; ApplyPreset checks for null before calling.
            OnHandleRestorePresetItem?.Invoke(presetItem.PresetData);
        }

        /// <summary>
        /// Init current setting preset
        /// </summary>
        public void InitCurrentSettingPreset()
        {
            // Suggests the next default name, for example "<Preset> 04" when three named presets
            // exist.
            PresetNameSetting = GetPresetName();
            IsIncludeDateTime = true;
            IsIncludeCameras = true;
            // Each setter above already re-evaluated the button; this final call covers the case
            // where none of the values changed.
            ChangeStatusSaveButton();
        }

        /// <summary>
        /// Get preset name
        /// </summary>
        /// <returns></returns>
        private string GetPresetName()
        {
            // The name is the localized Preset text plus a counter at least two digits wide; the
            // latest-condition entry is not counted.
            var result = string.Empty;
            var countItemPreset = PresetList.Count(a => !a.IsLatestSearchCondition);
            // Count + 1 with D2: 0 presets gives "01", 9 gives "10", 99 gives "100". The name can
            // repeat an existing one if presets were deleted out of order; the duplicate check on
            // save catches that.
            result = string.Format("{0} {1:D2}", Resources.Preset,countItemPreset + 1);
            return result;
        }

        /// <summary>
        /// Fills the display properties of one preset item from its stored PresetData: a date/time
        /// line, a camera line, one row list per filter section, and a region-of-interest line.
        /// Sections whose preset object is null are left as they were, and a null item is ignored.
        /// A null PresetData throws, and nothing here catches it.
        /// </summary>
        public  void SetTooltipForPresetItem (PresetItemViewModel presetItem)
        {
            if (presetItem != null)
            {
                bool isQuiteNoInternalFilter;
                bool isQuiteNotValueCategoryFilter;

                #region Set main content preset item

                // The include flags are stored as the string "yes" and compared case-sensitively;
                // any other value, including null, counts as not included.
                if ("yes".Equals(presetItem.PresetData.IncludeDatetime))
                {
                    // Combines the current culture's short date pattern and long time pattern with
                    // a space, so the range follows the user's regional settings; string.Intern
                    // returns one shared instance for that text.
                    string dateTimeFormatShort = string.Intern(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
                    // Produces " <from> - <to>" with a leading space so it follows a label
                    // directly in the view.
                    presetItem.DateTimeSettingPresetItem = string.Format(" {0} - {1}",
                                                                        presetItem.PresetData.DatetimePreset.DateFrom.ToString(dateTimeFormatShort),
                                                                        presetItem.PresetData.DatetimePreset.DateTo.ToString(dateTimeFormatShort));

                    // The TimeSlotPreset boolean is shown as one of two localized on/off texts.
                    presetItem.TimeSlotSettingPresetItem = presetItem.PresetData.TimeSlotPreset ? Resources.DisplayTextFaceOn : Resources.DisplayTextFaceOff;
                }
                else
                {
                    // Both lines are blanked when the date/time was not part of the preset, so old
                    // text from a previous call does not remain.
                    presetItem.DateTimeSettingPresetItem = string.Empty;
                    presetItem.TimeSlotSettingPresetItem = string.Empty;
                }

                // With cameras included, the line shows how many cameras were saved, for example "
                // 3 <Cameras>" for three cameras; a null CameraSelectPreset throws on Count.
                if ("yes".Equals(presetItem.PresetData.IncludeCamera))
                {
                    string tooltip = string.Empty;
                    // The host receives the saved camera list and writes the tooltip text; with no
                    // handler attached the tooltip stays empty.
                    OnHandleGetTooltipCameraPresetItem?.Invoke(presetItem.PresetData.CameraSelectPreset, ref tooltip);

                    presetItem.CameraNotFoundTooltip = tooltip;
                    // Only the camera line is blanked in the else branch; CameraNotFoundTooltip
                    // keeps its earlier value.
                    presetItem.CameraSettingPresetItem = string.Format(" {0} {1}", presetItem.PresetData.CameraSelectPreset.Count, Resources.Cameras);
                }
                else
                {
                    presetItem.CameraSettingPresetItem = string.Empty;
                }

                #endregion Set main content preset item

                #region Set other content preset item

                // Set Face Preset setting
                if (presetItem.PresetData.FacePreset != null)
                {
                    // The section is shown only if its filter control was on when the preset was
                    // saved.
                    presetItem.IsShowFacePresetSetting = presetItem.PresetData.FacePreset.IsFilterControlTurnOn;
                    // Clearing first empties the collection the view is bound to; the list is then
                    // replaced by a new one built from the preset.
                    if (presetItem.FacePresetSettingList == null)
                    {
                        presetItem.FacePresetSettingList = new ObservableCollection<SettingPresetItem>();
                    }
                    else
                    {
                        presetItem.FacePresetSettingList.Clear();
                    }
                    // CreateFacePresetSetting never returns null, so the list is always replaced
                    // with the built rows.
                    var faceSettingPreset = CreateFacePresetSetting(presetItem.PresetData.FacePreset);
                    if (faceSettingPreset != null)
                    {
                        presetItem.FacePresetSettingList = new ObservableCollection<SettingPresetItem>(faceSettingPreset);
                    }

                    // Thumbnail fields are set only when the preset has an image; without one,
                    // values from an earlier call stay on the item.
                    if (!string.IsNullOrEmpty(presetItem.PresetData.FacePreset.SearchThumbnail))
                    {
                        // The thumbnail is stored as a Base64 string and decoded to an image for
                        // display.
                        presetItem.FacePresetImageThumbnail = BaseViewModel.Base64ToImage(presetItem.PresetData.FacePreset.SearchThumbnail);
                        presetItem.HasFacePresetImageThumbnail = true;
                    }
                }

                // Set People Preset setting
                if (presetItem.PresetData.PeoplePreset != null)
                {
                    // People section: visible only when its filter control was on at save time.
                    presetItem.IsShowPeoplePresetSetting = presetItem.PresetData.PeoplePreset.IsFilterControlTurnOn;
                    if (presetItem.PeoplePresetSettingList == null)
                    {
                        presetItem.PeoplePresetSettingList = new ObservableCollection<SettingPresetItem>();
                    }
                    else
                    {
                        presetItem.PeoplePresetSettingList.Clear();
                    }

                    // Thumbnail and picture flags are reset first so a preset without an image
                    // shows none, even if the item previously had one.
                    presetItem.HasPeoplePresetImageThumbnail = false;
                    presetItem.PeoplePresetImageThumbnail = null;
                    presetItem.HasPeoplePresetImagePicture = false;

                    // The whole PresetData is passed because attribute rows read gender, age, hair
                    // and other presets stored beside PeoplePreset.
                    var peoplePresetSetting = SetPeoplePresetSetting(presetItem.PresetData);
                    if (peoplePresetSetting != null)
                    {
                        presetItem.PeoplePresetSettingList = new ObservableCollection<SettingPresetItem>(peoplePresetSetting);
                    }

                    // One decoded image serves both display modes; the search type chooses which
                    // flag the view uses.
                    if (!string.IsNullOrEmpty(presetItem.PresetData.PeoplePreset.SearchThumbnail))
                    {
                        // Attribute searches show the image as a thumbnail; photo and free-text
                        // searches show it as a picture.
                        if (presetItem.PresetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.PeopleAttribute)
                        {
                            presetItem.HasPeoplePresetImageThumbnail = true;
                            presetItem.HasPeoplePresetImagePicture = false;
                        }
                        else
                        {
                            presetItem.HasPeoplePresetImageThumbnail = false;
                            presetItem.HasPeoplePresetImagePicture = true;
                        }

                        presetItem.PeoplePresetImageThumbnail = BaseViewModel.Base64ToImage(presetItem.PresetData.PeoplePreset.SearchThumbnail);
                    }
                }

                //Set Vehicle preset setting
                if (presetItem.PresetData.VehiclePreset != null)
                {
                    // Vehicle section: visible only when its filter control was on at save time.
                    presetItem.IsShowVehiclePresetSetting = presetItem.PresetData.VehiclePreset.IsFilterControlTurnOn;

                    if (presetItem.VehiclePresetSettingList == null)
                    {
                        presetItem.VehiclePresetSettingList = new ObservableCollection<SettingPresetItem>();
                    }
                    else
                    {
                        presetItem.VehiclePresetSettingList.Clear();
                    }

                    // Reset before decoding so a preset without a thumbnail leaves no earlier
                    // image behind.
                    presetItem.VehiclePresetImageThumbnail = null;
                    presetItem.HasVehiclePresetImageThumbnail = false;

                    // The vehicle builder returns an empty list on failure, so the row list is
                    // always replaced.
                    var vehiclePresetSetting = SetVehiclePresetSetting(presetItem.PresetData.VehiclePreset);
                    if (vehiclePresetSetting != null)
                    {
                        presetItem.VehiclePresetSettingList = new ObservableCollection<SettingPresetItem>(vehiclePresetSetting);
                    }

                    // The thumbnail is also added as an image row inside SetVehiclePresetSetting
                    // for attribute searches; this property holds the same image separately.
                    if (!string.IsNullOrEmpty(presetItem.PresetData.VehiclePreset.SearchThumbnail))
                    {
                        presetItem.VehiclePresetImageThumbnail = BaseViewModel.Base64ToImage(presetItem.PresetData.VehiclePreset.SearchThumbnail);
                        presetItem.HasVehiclePresetImageThumbnail = true;
                    }
                }

                //Set LPR Preset setting
                if (presetItem.PresetData.LPRPreset != null)
                {
                    // LPR rows are replaced rather than cleared; the builder returns an empty list
                    // when something fails.
                    presetItem.IsShowLPRPresetSetting = presetItem.PresetData.LPRPreset.IsFilterControlTurnOn;
                    if (presetItem.PresetData.LPRPreset != null)
                    {
                        // Builds plate, country, direction, type, colour, brand/model and
                        // image-option rows, gated by the enabled LPR attributes.
                        var lprPresetSetting = SetLPRPresetSetting(presetItem.PresetData.LPRPreset);
                        if (lprPresetSetting != null)
                        {
                            // Assigning a new collection raises the view model's change
                            // notification instead of mutating the bound list.
                            presetItem.LPRSettingPresetItems = new ObservableCollection<SettingPresetItem>(lprPresetSetting);
                        }
                    }
                }

                //Set OCR Preset setting
                if (presetItem.PresetData.OCRPreset != null)
                {
                    // OCR rows: the OCR code and the colour-image-only option.
                    presetItem.IsShowOCRPresetSetting = presetItem.PresetData.OCRPreset.IsFilterControlTurnOn;
                    if (presetItem.PresetData.OCRPreset != null)
                    {
                        var ocrPresetSetting = SetOCRPresetSetting(presetItem.PresetData.OCRPreset);
                        if (ocrPresetSetting != null)
                        {
                            presetItem.OCRSettingPresetItems = new ObservableCollection<SettingPresetItem>(ocrPresetSetting);
                        }
                    }
                }

                // Set Container preset setting
                if (presetItem.PresetData.ContainerPreset != null)
                {
                    // Container section visibility follows the saved filter-control state.
                    presetItem.IsShowContainerPresetSetting = presetItem.PresetData.ContainerPreset.IsFilterControlTurnOn;

                    // SetContainerPresetSetting adds a row for each filled code and for the
                    // colour-image option.
                    var containerPresetSetting = SetContainerPresetSetting(presetItem.PresetData.ContainerPreset);
                    if (containerPresetSetting != null)
                    {
                        presetItem.ContainerSettingPresetItems = new ObservableCollection<SettingPresetItem>(containerPresetSetting);
                    }
                }

                // Set Freetext Preset setting
                if (presetItem.PresetData.FreeTextPreset != null)
                {
                    // Free-text section; like face and people, the old list is cleared before
                    // being replaced.
                    presetItem.IsShowFreeTextPresetSetting = presetItem.PresetData.FreeTextPreset.IsFilterControlTurnOn;
                    // Clearing the previous list empties what is already bound before the new
                    // collection arrives.
                    if (presetItem.FreeTextPresetSettingList == null) presetItem.FreeTextPresetSettingList = new ObservableCollection<SettingPresetItem>();
                    else presetItem.FreeTextPresetSettingList.Clear();

                    // The builder returns an empty list on null input or failure, so the null
                    // check after it never fails.
                    var freeTextPresetSetting = SetFreeTextPresetSetting(presetItem.PresetData.FreeTextPreset);
                    if (freeTextPresetSetting != null) presetItem.FreeTextPresetSettingList = new ObservableCollection<SettingPresetItem>(freeTextPresetSetting);
                }

                #endregion Set other content preset item

                #region Set region of interest item

                //set region of interest setting
                presetItem.IsShowRegionSetting = false;
                // True when none of the six sections (face, people, vehicle, LPR, OCR, container)
                // is shown; the free-text section does not take part.
                isQuiteNoInternalFilter = ((!presetItem.IsShowFacePresetSetting) && (!presetItem.IsShowPeoplePresetSetting) && (!presetItem.IsShowVehiclePresetSetting)
                                        && (!presetItem.IsShowLPRPresetSetting) && (!presetItem.IsShowOCRPresetSetting) && (!presetItem.IsShowContainerPresetSetting));
                // True when at least one of face, people or vehicle is shown.
                isQuiteNotValueCategoryFilter = (presetItem.IsShowFacePresetSetting || presetItem.IsShowPeoplePresetSetting
                                        || presetItem.IsShowVehiclePresetSetting);

                // The region line is considered only in these two cases, for example a preset with
                // only LPR shown satisfies neither and keeps IsShowRegionSetting false.
                if (isQuiteNotValueCategoryFilter || isQuiteNoInternalFilter)
                {
                    // A region counts only if a region preset exists and covers at least one
                    // camera.
                    if (presetItem.PresetData.InterestAreaSearchPreset != null && presetItem.PresetData.InterestAreaSearchPreset.CameraSelectedCount > 0)
                    {
                        // With cameras included, the line reads like "2 <Cameras>" for two
                        // cameras; without them the region is flagged but shows no text.
                        if ("yes".Equals(presetItem.PresetData.IncludeCamera))
                        {
                            presetItem.IsShowRegionSetting = true;
                            presetItem.RegionOfInterestSettingPreset = string.Format("{0} {1}", presetItem.PresetData.InterestAreaSearchPreset.CameraSelectedCount, Resources.Cameras);
                        }
                        else
                        {
                            presetItem.IsShowRegionSetting = true;
                            presetItem.RegionOfInterestSettingPreset = string.Empty;
                        }
                    }
                    else
                    {
                        // No region cameras saved: the line is hidden and emptied.
                        presetItem.IsShowRegionSetting = false;
                        presetItem.RegionOfInterestSettingPreset = string.Empty;
                    }
                }
                #endregion Set region of interest item
            }
        }

        #endregion method public

        #region method private

        /// <summary>
        /// SetFreeTextPresetSetting
        /// </summary>
        /// <param name="freeTextPreset"></param>
        /// <returns></returns>
        private List<SettingPresetItem> SetFreeTextPresetSetting(FreeTextPreset freeTextPreset)
        {
            // The list starts empty and is returned on null input, so callers get a list, never
            // null.
            List<SettingPresetItem> settingPresetItems = new List<SettingPresetItem>();
            try
            {
                // Up to three rows in a fixed order: matching text, excluded text, then
                // similarity.
                if (freeTextPreset != null)
                {
                    SettingPresetItem settingFreetextMatch;
                    // Empty or null strings add no row; a filled value is shown as entered.
                    if (!string.IsNullOrEmpty(freeTextPreset.FreeTextMatching))
                    {
                        settingFreetextMatch = new SettingPresetItem()
                        {
                            Title = $" {Resources.FreeTextMatching}: ",
                            ContentText = freeTextPreset.FreeTextMatching,

                            HasContent = true
                        };

                        settingPresetItems.Add(settingFreetextMatch);
                    }

                    if (!string.IsNullOrEmpty(freeTextPreset.FreeTextWithout))
                    {
                        settingFreetextMatch = new SettingPresetItem()
                        {
                            Title = $" {Resources.FreeTextWithout}: ",
                            ContentText = freeTextPreset.FreeTextWithout,
                            HasContent = true
                        };

                        settingPresetItems.Add(settingFreetextMatch);
                    }

                    // The similarity string is shown with a percent sign, so "80" becomes "80%".
                    if (!(string.IsNullOrEmpty(freeTextPreset.FreeTextSimilarity)))
                    {
                        settingFreetextMatch = new SettingPresetItem()
                        {
                            Title = $"{Resources.DisplayTextSimilarity}: ",
                            ContentText = $"{freeTextPreset.FreeTextSimilarity}%",
                            HasContent = true
                        };

                        settingPresetItems.Add(settingFreetextMatch);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                // On an exception, partial rows are discarded so the section shows nothing rather
                // than a half-built list.
                settingPresetItems = new List<SettingPresetItem>();
            }

            // The list can be empty when no free-text field was filled; SetTooltipForPresetItem
            // still assigns it.
            return settingPresetItems;
        }

        #region SetFacePresetSetting

        /// <summary>
        /// CreateFacePresetSetting
        /// </summary>
        /// <param name="presetFace"></param>
        /// <returns></returns>
        public List<SettingPresetItem> CreateFacePresetSetting(FaceItemPreset presetFace)
        {
            // Face summary rows. presetFace must not be null; SetTooltipForPresetItem checks it
            // before calling.
            List<SettingPresetItem> settingPresetItems = new List<SettingPresetItem>();
            // Tab 0 is labelled as the watchlist/alarm search type and tab 1 as the photo search
            // type; other tab values add no search-type row.
            if (presetFace.FaceSearchFilterTab == 0)
            {
                settingPresetItems.Add(new SettingPresetItem()
                {
                    Title = string.Format("{0}: ", Resources.DisplayTextPeopleSearchType),
                    ContentText = Resources.DisplayTextWatchlistFaceAlarmEvent,
                    HasContent = true
                });
            }
            else if (presetFace.FaceSearchFilterTab == 1)
            {
                settingPresetItems.Add(new SettingPresetItem()
                {
                    Title = string.Format("{0}: ", Resources.DisplayTextPeopleSearchType),
                    ContentText = Resources.PhotoHeaderTabControl,
                    HasContent = true
                });
            }

            // Similarity is shown only when both an image and a similarity value were saved, for
            // example "75" with a thumbnail gives "75%"; a value without an image is hidden.
            if (!string.IsNullOrEmpty(presetFace.SearchThumbnail) && !string.IsNullOrEmpty(presetFace.ItemSimilarity))
            {
                settingPresetItems.Add(new SettingPresetItem()
                {
                    Title = string.Format("{0}: ", Resources.DisplayTextSimilarity),
                    ContentText = string.Format("{0}%", presetFace.ItemSimilarity),
                    HasContent = true
                });
            }

            return settingPresetItems;
        }
        #endregion SetFacePresetSetting

        #region SetPeoplePresetSetting

        /// <summary>
        ///SetPeoplePresetSetting
        /// </summary>
        /// <param name="presetData"></param>
        /// <returns></returns>
        public List<SettingPresetItem> SetPeoplePresetSetting(UserPresetData presetData)
        {
            // Builds people summary rows for one of three search types: attributes, photo or free
            // text. Any other type yields an empty list. presetData.PeoplePreset must not be null;
            // the caller checks it.
            SettingPresetItem settingPerson;

            var settingPersonList = new List<SettingPresetItem>();
            // Attribute search: a search-type row first, then one row per attribute that is
            // enabled in the global settings and has a value in the preset.
            if (presetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.PeopleAttribute)
            {
                settingPerson = new SettingPresetItem()
                {
                    Title = $"{Resources.DisplayTextPeopleSearchType}: ",
                    ContentText = Resources.SupportedAttribute,
                    HasContent = true
                };
                settingPersonList.Add(settingPerson);

                // Only person attributes from the shared AI plugin settings are used. An attribute
                // switched off there hides its row even if the preset stored a value for it.
                var listAttributeSetting = AIPluginViewModel.AttributeSettings
                                                                .Where(x => x.Type == (int)AI_ATTRIBUTE_TYPE.SEARCH_PERSON).ToList();

                // The hat flag is read ahead of the other checks because the hat row is gated on
                // it below, after hair.
                var hat = listAttributeSetting.Any(x => "hat".Equals(x.Name) && x.IsChecked);
                // get GenderPreset Setting
                settingPerson = GetGenderPresetSetting(presetData.GenderPreset);
                // Attribute names are compared case-sensitively with the lowercase keys, so
                // "gender" must match exactly.
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "gender".Equals(x.Name) && x.IsChecked))
                {
                    settingPerson = GetGenderPresetSetting(presetData.GenderPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get AgePreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "age".Equals(x.Name) && x.IsChecked))
                {
                    // The age row appears whenever the preset has at least one selected age; see
                    // GetAgePresetSetting for the mapping.
                    settingPerson = GetAgePresetSetting(presetData.AgePreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get HairPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "hair".Equals(x.Name) && x.IsChecked))
                {
                    // The hair row can carry text, colours or both.
                    settingPerson = GetHairPresetSetting(presetData.HairPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                //get HatPreset Setting
                if (hat)
                {
                    // Hat gets the hair preset as well, so a hair selection of "hat" can stand in
                    // when no hat value was saved.
                    settingPerson = GetHatPresetSetting(presetData.HatPreset, presetData.HairPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get UpperPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "top".Equals(x.Name) && x.IsChecked))
                {
                    // The top-clothing row is gated on the "top" attribute.
                    settingPerson = GetUpperPresetSetting(presetData.UpperPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get LowerPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "bottom".Equals(x.Name) && x.IsChecked))
                {
                    // The bottom-clothing row is gated on the "bottom" attribute.
                    settingPerson = GetLowerPresetSetting(presetData.LowerPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get GlassesPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "sunglasses".Equals(x.Name) && x.IsChecked))
                {
                    // The glasses row is gated on "sunglasses".
                    settingPerson = GetGlassesPresetSetting(presetData.GlassesPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get BeardPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "beard".Equals(x.Name) && x.IsChecked))
                {
                    // The beard row is gated on "beard".
                    settingPerson = GetBeardPresetSetting(presetData.BeardPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get FaceMaskPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "mask".Equals(x.Name) && x.IsChecked))
                {
                    // The mask row comes from FaceMaskPreset and is gated on "mask".
                    settingPerson = GetMaskPresetSetting(presetData.FaceMaskPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get DirectionPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked))
                {
                    // Directions are stored on PeoplePreset itself, not in a separate preset, and
                    // use the same eight codes as vehicles.
                    settingPerson = GetDirectionPresetSetting(presetData.PeoplePreset.SelectedDirections);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get BagPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "bag".Equals(x.Name) && x.IsChecked))
                {
                    // The bag row is gated on "bag"; it can show yes/no text and colours.
                    settingPerson = GetBagPresetSetting(presetData.BagPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get ShoesPreset Setting
                if (listAttributeSetting != null && listAttributeSetting.Any(x => "shoes".Equals(x.Name) && x.IsChecked))
                {
                    // The shoes row shows colours only.
                    settingPerson = GetShoesPresetSetting(presetData.ShoesPreset);
                    if (settingPerson != null)
                    {
                        settingPersonList.Add(settingPerson);
                    }
                }

                // get PeoplePreset Setting
                settingPerson = GetFeaturePeoplePresetSetting(presetData.PeoplePreset);
                // The additional-filter row (recognizable face, colour image only) is added
                // without any attribute gate and comes last.
                if (settingPerson != null)
                {
                    settingPersonList.Add(settingPerson);
                }
            }
            else if (presetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.PeoplePhoto)
            {
                // add title for people search search type
                settingPerson = new SettingPresetItem()
                {
                    Title = $"{Resources.DisplayTextPeopleSearchType}: ",
                    ContentText = Resources.PhotoHeaderTabControl,
                    HasContent = true
                };
                // Photo search: a search-type row, then the similarity if one was saved, for
                // example "60" shown as "60%".
                settingPersonList.Add(settingPerson);
                // get PhotoSimilarity Setting
                if (!string.IsNullOrEmpty(presetData.PeoplePreset.PhotoSimilarity))
                {
                    settingPerson = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.DisplayTextSimilarity),
                        ContentText = string.Format("{0}%", presetData.PeoplePreset.PhotoSimilarity),
                        HasContent = true
                    };
                    settingPersonList.Add(settingPerson);
                }
            }
            else if (presetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.FreeText)
            {
                // add title for people search search type
                settingPerson = new SettingPresetItem()
                {
                    Title = $"{Resources.DisplayTextPeopleSearchType}: ",
                    ContentText = Resources.DisplayTextFreeTextSearch,
                    HasContent = true
                };
                // Free-text search repeats the three rows of SetFreeTextPresetSetting but reads
                // them from PeoplePreset.
                settingPersonList.Add(settingPerson);
                // set for pthers
                if (!string.IsNullOrEmpty(presetData.PeoplePreset.FreeTextMatching))
                {
                    settingPerson = new SettingPresetItem()
                    {
                        Title = $" {Resources.FreeTextMatching}: ",
                        ContentText = presetData.PeoplePreset.FreeTextMatching,
                        HasContent = true
                    };
                    settingPersonList.Add(settingPerson);
                }

                if (!string.IsNullOrEmpty(presetData.PeoplePreset.FreeTextWithout))
                {
                    settingPerson = new SettingPresetItem()
                    {
                        Title = $" {Resources.FreeTextWithout}: ",
                        ContentText = presetData.PeoplePreset.FreeTextWithout,
                        HasContent = true
                    };
                    settingPersonList.Add(settingPerson);
                }

                if (!string.IsNullOrEmpty(presetData.PeoplePreset.FreeTextSimilarity))
                {
                    settingPerson = new SettingPresetItem()
                    {
                        Title = $"{Resources.DisplayTextSimilarity}: ",
                        ContentText = $"{presetData.PeoplePreset.FreeTextSimilarity}%",
                        HasContent = true
                    };
                    settingPersonList.Add(settingPerson);
                }
            }

            // Rows appear in the order the checks run, which fixes the order shown in the tooltip.
            return settingPersonList;
        }

        #region private setting

        /// <summary>
        /// GetHatPresetSetting
        /// </summary>
        /// <param name="hatPreset"></param>
        /// <param name="hairPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetHatPresetSetting(HatItemPreset hatPreset, HairItemPreset hairPreset)
        {
            // Hat row. Selections in the hat preset win. Only when it has none does a "hat" entry
            // among the hair selections produce the row. Null is returned when nothing maps, so
            // the caller adds no row.
            SettingPresetItem settingPresetItem = null;

            try
            {
                var lstContent = new List<string>();

                // The ?.Any() == true form treats a null list the same as an empty one and falls
                // through to the hair check.
                if (hatPreset != null && hatPreset.SelectedItems?.Any() == true)
                {
                    foreach (var item in hatPreset.SelectedItems)
                    {
                        switch (item)
                        {
                            // Hat values "yes" and "none" map to localized yes/no texts; other
                            // values are skipped.
                            case "yes":
                                lstContent.Add(Resources.YesContent);
                                break;

                            case "none":
                                lstContent.Add(Resources.NoContent);
                                break;
                        }
                    }
                }

                else if (hairPreset?.SelectedItems?.Any() == true)
                {
                    // In the fallback, each "hat" entry in the hair selections adds the same text
                    // GetHairPresetSetting shows for it.
                    foreach (var item in hairPreset.SelectedItems)
                    {
                        if (item == "hat")
                        {
                            lstContent.Add(Resources.DisplayTextNoHair);
                        }
                    }
                }

                // The row is built only when at least one value mapped, for example ["yes","none"]
                // gives "<Yes>, <No>".
                if (lstContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.Hat),
                        HasContent = true
                    };
                    settingPresetItem.ContentText = string.Join(", ", lstContent);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                // On an exception the row is dropped rather than shown partly filled.
                settingPresetItem = null;
            }

            return settingPresetItem;
        }

        /// <summary>
        /// SetDirectionPresetSetting
        /// </summary>
        /// <param name="directionPresets"></param>
        /// <returns></returns>
        private SettingPresetItem GetDirectionPresetSetting(List<string> directionPresets)
        {
            // Moving-direction row shared by people and vehicle summaries. Each of the eight
            // compass codes maps to a localized direction text and unknown codes are skipped. For
            // example ["top-middle","middle-right"] gives "<Up>, <Right>". Null is returned when
            // the list is null, empty or has no known code.
            SettingPresetItem settingPresetItem = null;

            if (directionPresets != null && directionPresets.Count > 0)
            {
                var lstContent = new List<string>();

                // The output keeps the stored order of the codes, not a fixed compass order.
                foreach (var item in directionPresets)
                {
                    switch (item)
                    {
                        case "upper-left-corner":
                            lstContent.Add(Resources.LeftUpDirectionValue);
                            break;
                        case "middle-left":
                            lstContent.Add(Resources.LeftDirectionValue);
                            break;
                        case "lower-left-corner":
                            lstContent.Add(Resources.LeftDownDirectionValue);
                            break;
                        case "top-middle":
                            lstContent.Add(Resources.UpDirectionValue);
                            break;
                        case "bottom-middle":
                            lstContent.Add(Resources.DownDirectionValue);
                            break;
                        case "upper-right-corner":
                            lstContent.Add(Resources.RightUpDirectionValue);
                            break;
                        case "middle-right":
                            lstContent.Add(Resources.RightDirectionValue);
                            break;
                        case "lower-right-corner":
                            lstContent.Add(Resources.RightDownDirectionValue);
                            break;
                    }
                }

                // A list of only unknown codes ends here with null.
                if (lstContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.MovingDirection),
                        ContentText = string.Join(", ", lstContent),
                        HasContent = true
                    };
                }
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetFeaturePeoplePresetSetting
        /// </summary>
        /// <param name="peoplePreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetFeaturePeoplePresetSetting(PeopleItemPreset peoplePreset)
        {
            // Additional-filter row for people: recognizable-face-only and colour-image-only
            // options joined in that order. Null when neither is "yes" or the preset is null.
            SettingPresetItem settingPresetItem = null;

            if (peoplePreset == null)
            {
                return settingPresetItem;
            }
            else
            {
                var lstContent = new List<string>();

                // get RecognizableFace value
                if ("yes".Equals(peoplePreset.RecognizableFace))
                {
                    lstContent.Add(Resources.DisplayTextRecognizableFaceOnly);
                }

                // get ColorOnlyImage value
                if ("yes".Equals(peoplePreset.ColorOnlyImage))
                {
                    lstContent.Add(Resources.DisplayTextWithColorImageOnly);
                }

                // Example: both flags "yes" give "<Recognizable face only>, <Colour image only>";
                // one flag gives one text.
                if (lstContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = $"{Resources.AdditionalFilterTitle}: ",
                        ContentText = string.Join(", ", lstContent),
                        HasContent = true
                    };
                }

                return settingPresetItem;
            }
        }

        /// <summary>
        /// GetGenderPresetSetting
        /// </summary>
        /// <param name="genderPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetGenderPresetSetting(GenderItemPreset genderPreset)
        {
            // Gender row. A non-null preset must have a non-null SelectedItems, since Count is
            // read without a check. Values are matched against the GenderValue enum names;
            // unmatched values are skipped, and null is returned when nothing matched.
            SettingPresetItem settingPresetItem = null;
            // get Gender Value
            if (genderPreset != null && genderPreset.SelectedItems.Count > 0)
            {
                var lstGenderContent = new List<string>();
                foreach (var item in genderPreset.SelectedItems)
                {
                    // The stored text must equal the enum name exactly, including case; for
                    // example "male" would not match if the enum member is spelled differently.
                    if (item == Constants.GenderValue.Male.ToString())
                    {
                        lstGenderContent.Add(Resources.Male);
                    }
                    else if (item == Constants.GenderValue.Female.ToString())
                    {
                        lstGenderContent.Add(Resources.Female);
                    }
                }

                if (lstGenderContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.Gender),
                        ContentText = string.Join(", ", lstGenderContent),
                        HasContent = true
                    };
                }
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetAgePresetSetting
        /// </summary>
        /// <param name="agePreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetAgePresetSetting(AgeItemPreset agePreset)
        {
            // Age row. A non-null preset needs a non-null SelectedItems. Each stored range maps to
            // one localized age group, for example ["0-10","61+"] gives "<Child>, <Senior>".
            // Unknown range texts are skipped, and the row is created whenever at least one value
            // is selected.
            SettingPresetItem settingPresetItem = null;
            // get Age
            if (agePreset != null && agePreset.SelectedItems.Count > 0)
            {
                var lstContent = new List<string>();
                foreach (var item in agePreset.SelectedItems)
                {
                    // The four range strings must match exactly; a value such as "21-59" is
                    // ignored.
                    switch (item)
                    {
                        case "0-10":
                            lstContent.Add(Resources.Child);
                            break;

                        case "11-20":
                            lstContent.Add(Resources.DisplayTextYoungAdultAge);
                            break;

                        case "21-60":
                            lstContent.Add(Resources.Adult);
                            break;

                        case "61+":
                            lstContent.Add(Resources.DisplayTextSeniorAge);
                            break;
                    }
                }

                // Unlike most other builders, the row is created once any value is selected,
                // without checking that one of them mapped.
                settingPresetItem = new SettingPresetItem()
                {
                    Title = string.Format("{0}: ", Resources.FeatureAgesTitlte),
                    ContentText = string.Join(", ", lstContent),
                    HasContent = true
                };
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetHairPresetSetting
        /// </summary>
        /// <param name="hairPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetHairPresetSetting(HairItemPreset hairPreset)
        {
            // Hair row with two parts: length/hat text and hair colours. Either part alone is
            // enough for a row; null when both are empty or an exception occurs.
            SettingPresetItem settingPresetItem = null;
            try
            {
                if (hairPreset != null)
                {
                    var lstContent = new List<string>();
                    var colorItems = new List<ColorContentItem>();

                    // get HairPreset.SelectedItems value
                    if (hairPreset.SelectedItems != null && hairPreset.SelectedItems.Count > 0)
                    {
                        // "long-hair" and "short-hair" map to length texts and "hat" to the
                        // no-hair text; other values are skipped.
                        foreach (var item in hairPreset.SelectedItems)
                        {
                            switch (item)
                            {
                                case "long-hair":
                                    lstContent.Add(Resources.LongLower);
                                    break;
                                case "short-hair":
                                    lstContent.Add(Resources.ShortLower);
                                    break;
                                case "hat":
                                    lstContent.Add(Resources.DisplayTextNoHair);
                                    break;
                            }
                        }
                    }

                    // get HairPreset.SelectedItemColors value
                    if (hairPreset.SelectedItemColors != null && hairPreset.SelectedItemColors.Count > 0)
                    {
                        // A single exclude flag applies to all hair colours, so a preset excludes
                        // every listed colour or none of them.
                        var isExcludeColor = "yes".Equals(hairPreset.ExcludeColorSelect);
                        foreach (var itemColor in hairPreset.SelectedItemColors)
                        {
                            // Colours are resolved through GetColorNameText; names it does not
                            // know return empty and are dropped.
                            var colorText = GetColorNameText(itemColor);
                            if (!string.IsNullOrEmpty(colorText))
                            {
                                colorItems.Add(new ColorContentItem() { ColorName = colorText, IsExcludeColor = isExcludeColor });
                            }
                        }
                    }

                    // The row keeps text and colours apart: ContentText holds lengths, ColorItems
                    // holds swatches.
                    if (lstContent.Count > 0 || colorItems.Count > 0)
                    {
                        settingPresetItem = new SettingPresetItem()
                        {
                            Title = string.Format("{0}: ", Resources.Hair),
                            HasContent = true
                        };

                        if (lstContent.Count > 0)
                        {
                            settingPresetItem.ContentText = string.Join(", ", lstContent);
                        }

                        if (colorItems.Count > 0)
                        {
                            settingPresetItem.ColorItems = new ObservableCollection<ColorContentItem>(colorItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                settingPresetItem = null;
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetUpperPresetSetting
        /// </summary>
        /// <param name="upperPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetUpperPresetSetting(UpperItemPreset upperPreset)
        {
            // Top-clothing row: sleeve length text plus colours. Colours come from
            // ItemColorSelectList, whose entries may carry a plus-joined second part; the rules
            // are explained below.
            SettingPresetItem settingPresetItem = null;
            
            try
            {
                if (upperPreset != null)
                {
                    var lstContent = new List<string>();
                    var colorItems = new List<ColorContentItem>();

                    // get UpperPreset.SelectedItems value
                    if (upperPreset.SelectedItems != null && upperPreset.SelectedItems.Count > 0)
                    {
                        foreach (var item in upperPreset.SelectedItems)
                        {
                            switch (item)
                            {
                                case "short-sleeves":
                                    lstContent.Add(Resources.ShortLower);
                                    break;
                                case "long-sleeves":
                                    lstContent.Add(Resources.LongLower);
                                    break;
                            }
                        }
                    }

                    // get UpperPreset.ItemColorSelectList value
                    if (upperPreset.ItemColorSelectList != null && upperPreset.ItemColorSelectList.Count > 0)
                    {
                        var isExcludeColor = "yes".Equals(upperPreset.ExcludeColorSelect);
                        var isIncludedSimilarColor = "yes".Equals(upperPreset.IncludeSimilarSelect);
                        foreach (var itemColor in upperPreset.ItemColorSelectList)
                        {
                            // An entry without '+' gives one part; one with '+' gives two or more.
                            var arrSelectColor = itemColor.Split('+');
                            // A plain colour entry is marked with the exclude flag, for example
                            // "red" becomes a red item with IsExcludeColor set as
                            // ExcludeColorSelect says.
                            if (arrSelectColor.Count() == 1)
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsExcludeColor = isExcludeColor });
                                }
                            }
                            else
                            {
                                // A plus-joined entry such as "red+black" shows only its first
                                // part, "red", and is marked with the include-similar flag instead
                                // of the exclude flag.
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsInCludedSimilarColor = isIncludedSimilarColor });
                                }
                            }
                        }
                    }

                    if (lstContent.Count > 0 || colorItems.Count > 0)
                    {
                        settingPresetItem = new SettingPresetItem()
                        {
                            Title = string.Format("{0}: ", Resources.Top),
                            HasContent = true
                        };

                        if (lstContent.Count > 0)
                        {
                            settingPresetItem.ContentText = string.Join(", ", lstContent);
                        }

                        if (colorItems.Count > 0)
                        {
                            settingPresetItem.ColorItems = new ObservableCollection<ColorContentItem>(colorItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                settingPresetItem = null;
            }
            return settingPresetItem;
        }

        /// <summary>
        /// GetLowerPresetSetting
        /// </summary>
        /// <param name="lowerPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetLowerPresetSetting(LowerItemPreset lowerPreset)
        {
            // Bottom-clothing row: length text plus colours, with the same colour rules as the top
            // row. A non-null preset must have a non-null SelectedItems, since Count is read
            // without a null check.
            SettingPresetItem settingPresetItem = null;
            try
            {
                if (lowerPreset != null)
                {
                    var lstContent = new List<string>();
                    var colorItems = new List<ColorContentItem>();

                    // get LowerPreset.SelectedItems value
                    if (lowerPreset.SelectedItems.Count > 0)
                    {
                        // Here the stored values are "long" and "short", not the "-hair" or
                        // "-sleeves" forms used by the other builders.
                        foreach (var item in lowerPreset.SelectedItems)
                        {
                            switch (item)
                            {
                                case "long":
                                    lstContent.Add(Resources.LongLower);
                                    break;
                                case "short":
                                    lstContent.Add(Resources.ShortLower);
                                    break;
                            }
                        }
                    }

                    // get LowerPreset.ItemColorSelectList value
                    if (lowerPreset.ItemColorSelectList != null && lowerPreset.ItemColorSelectList.Count > 0)
                    {
                        var isExcludeColor = "yes".Equals(lowerPreset.ExcludeColorSelect);
                        var isIncludedSimilarColor = "yes".Equals(lowerPreset.IncludeSimilarSelect);
                        foreach (var itemColor in lowerPreset.ItemColorSelectList)
                        {
                            var arrSelectColor = itemColor.Split('+');
                            if (arrSelectColor.Count() == 1)
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsExcludeColor = isExcludeColor });
                                }
                            }
                            else
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsInCludedSimilarColor = isIncludedSimilarColor });
                                }
                            }
                        }
                    }

                    if (lstContent.Count > 0 || colorItems.Count > 0)
                    {
                        settingPresetItem = new SettingPresetItem()
                        {
                            Title = string.Format("{0}: ", Resources.FeatureBottoms),
                            HasContent = true
                        };

                        if (lstContent.Count > 0)
                        {
                            settingPresetItem.ContentText = string.Join(", ", lstContent);
                        }

                        if (colorItems.Count > 0)
                        {
                            settingPresetItem.ColorItems = new ObservableCollection<ColorContentItem>(colorItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                settingPresetItem = null;
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetGlassesPresetSetting
        /// </summary>
        /// <param name="glassesPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetGlassesPresetSetting(GlassesItemPreset glassesPreset)
        {
            // Sunglasses row: "yes" and "none" map to localized yes/no texts. Unknown values and
            // an empty list give null.
            SettingPresetItem settingPresetItem = null;
            // get Glasses Value
            if (glassesPreset != null && glassesPreset.SelectedItems != null)
            {
                var lstItemsContent = new List<string>();
                // Both values may be selected; ["yes","none"] produces "<Yes>, <No>".
                foreach (var item in glassesPreset.SelectedItems)
                {
                    switch (item)
                    {
                        case "yes":
                            lstItemsContent.Add(Resources.DisplayTextYes);
                            break;

                        case "none":
                            lstItemsContent.Add(Resources.NoContent);
                            break;
                    }
                }

                if (lstItemsContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.SunGlasses),
                        ContentText = string.Join(", ", lstItemsContent),
                        HasContent = true
                    };
                }
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetBeardPresetSetting
        /// </summary>
        /// <param name="beardPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetBeardPresetSetting(BeardItemPreset beardPreset)
        {
            // Beard row with the same yes/none mapping and null result as the glasses row.
            SettingPresetItem settingPresetItem = null;
            // get Beard Value
            if (beardPreset != null && beardPreset.SelectedItems != null)
            {
                var lstItemsContent = new List<string>();
                foreach (var item in beardPreset.SelectedItems)
                {
                    switch (item)
                    {
                        case "yes":
                            lstItemsContent.Add(Resources.DisplayTextYes);
                            break;

                        case "none":
                            lstItemsContent.Add(Resources.NoContent);
                            break;
                    }
                }

                if (lstItemsContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.Beard),
                        ContentText = string.Join(", ", lstItemsContent),
                        HasContent = true
                    };
                }
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetMaskPresetSetting
        /// </summary>
        /// <param name="maskPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetMaskPresetSetting(FaceMaskItemPreset maskPreset)
        {
            // Face-mask row with the same yes/none mapping; the title comes from the Mask
            // resource.
            SettingPresetItem settingPresetItem = null;
            // get Mask Value
            if (maskPreset != null && maskPreset.SelectedItems != null)
            {
                var lstmaskContent = new List<string>();
                foreach (var item in maskPreset.SelectedItems)
                {
                    switch (item)
                    {
                        case "yes":
                            lstmaskContent.Add(Resources.DisplayTextYes);
                            break;

                        case "none":
                            lstmaskContent.Add(Resources.NoContent);
                            break;
                    }
                }

                if (lstmaskContent.Count > 0)
                {
                    settingPresetItem = new SettingPresetItem()
                    {
                        Title = string.Format("{0}: ", Resources.Mask),
                        ContentText = string.Join(", ", lstmaskContent),
                        HasContent = true
                    };
                }
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetBagPresetSetting
        /// </summary>
        /// <param name="bagPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetBagPresetSetting(BagItemPreset bagPreset)
        {
            // Bag row: yes/none text plus bag colours, with the same plain and plus-joined colour
            // rules as the clothing rows. Null when neither part produced anything.
            SettingPresetItem settingPresetItem = null;
            try
            {
                if (bagPreset != null)
                {
                    var lstContent = new List<string>();
                    var colorItems = new List<ColorContentItem>();

                    // get BagPreset.SelectedItems value
                    if (bagPreset.SelectedItems != null && bagPreset.SelectedItems.Count > 0)
                    {
                        foreach (var item in bagPreset.SelectedItems)
                        {
                            switch (item)
                            {
                                case "yes":
                                    lstContent.Add(Resources.DisplayTextYes);
                                    break;

                                case "none":
                                    lstContent.Add(Resources.NoContent);
                                    break;
                            }
                        }
                    }

                    // get BagPreset.ItemColorSelectList value
                    if (bagPreset.ItemColorSelectList != null)
                    {
                        // Here only null is checked before the loop; an empty colour list simply
                        // adds no items.
                        var isExcludeColor = "yes".Equals(bagPreset.ExcludeColorSelect);
                        var isIncludedSimilarColor = "yes".Equals(bagPreset.IncludeSimilarSelect);
                        foreach (var itemColor in bagPreset.ItemColorSelectList)
                        {
                            var arrSelectColor = itemColor.Split('+');
                            if (arrSelectColor.Count() == 1)
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsExcludeColor = isExcludeColor });
                                }
                            }
                            else
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsInCludedSimilarColor = isIncludedSimilarColor });
                                }
                            }
                        }
                    }

                    if (lstContent.Count > 0 || colorItems.Count > 0)
                    {
                        settingPresetItem = new SettingPresetItem()
                        {
                            Title = string.Format("{0}: ", Resources.Bag),
                            HasContent = true
                        };

                        if (lstContent.Count > 0)
                        {
                            settingPresetItem.ContentText = string.Join(", ", lstContent);
                        }

                        if (colorItems.Count > 0)
                        {
                            settingPresetItem.ColorItems = new ObservableCollection<ColorContentItem>(colorItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                settingPresetItem = null;
            }

            return settingPresetItem;
        }

        /// <summary>
        /// GetShoesPresetSetting
        /// </summary>
        /// <param name="shoesPreset"></param>
        /// <returns></returns>
        private SettingPresetItem GetShoesPresetSetting(ShoesItemPreset shoesPreset)
        {
            // Shoes row: colours only, using the plain and plus-joined colour rules. Null when no
            // colour resolves.
            SettingPresetItem settingPresetItem = null;
            try
            {
                if (shoesPreset != null)
                {
                    var colorItems = new List<ColorContentItem>();
                    
                    // get ShoesPreset.ItemColorSelectList value
                    if (shoesPreset.ItemColorSelectList != null)
                    {
                        var isExcludeColor = "yes".Equals(shoesPreset.ExcludeColorSelect);
                        var isIncludedSimilarColor = "yes".Equals(shoesPreset.IncludeSimilarSelect);
                        foreach (var itemColor in shoesPreset.ItemColorSelectList)
                        {
                            var arrSelectColor = itemColor.Split('+');
                            if (arrSelectColor.Count() == 1)
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsExcludeColor = isExcludeColor });
                                }
                            }
                            else
                            {
                                var colorText = GetColorNameText(arrSelectColor[0]);
                                if (!string.IsNullOrEmpty(colorText))
                                {
                                    colorItems.Add(new ColorContentItem() { ColorName = colorText, IsInCludedSimilarColor = isIncludedSimilarColor });
                                }
                            }
                        }
                    }

                    // The row exists only with at least one resolved colour, so the inner check
                    // always passes.
                    if (colorItems.Count > 0)
                    {
                        settingPresetItem = new SettingPresetItem()
                        {
                            Title = string.Format("{0}: ", Resources.Shoes),
                            HasContent = true
                        };

                        if (colorItems.Count > 0)
                        {
                            settingPresetItem.ColorItems = new ObservableCollection<ColorContentItem>(colorItems);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                settingPresetItem = null;
            }

            return settingPresetItem;
        }

        #endregion private setting

        #endregion SetPeoplePresetSetting

        #region SetVehiclePresetSetting

        /// <summary>
        /// SetVehiclePresetSetting
        /// </summary>
        /// <param name="vehiclePreset"></param>
        /// <returns></returns>
        private List<SettingPresetItem> SetVehiclePresetSetting(VehicleItemPreset vehiclePreset)
        {
            // Reads the vehicle attributes enabled in the shared AI settings. This runs outside
            // the try block, so a failure here reaches the caller instead of returning an empty
            // list.
            var lstAttributeSetting = AIPluginViewModel.AttributeSettings.Where(x => x.Type == (int)AI_ATTRIBUTE_TYPE.SEARCH_VEHICLE).ToList();
            var settingPresetList = new List<SettingPresetItem>();

            try
            {
                if (vehiclePreset != null)
                {
                    // Attribute search: a search-type row, an optional image row, then type,
                    // colour and direction rows gated by the enabled attributes, and finally the
                    // colour-image option. Free-text search shows the three free-text rows. Other
                    // types give an empty list.
                    if (vehiclePreset.SearchType == SelectedTabVehicleSearch.VehicleAttribute)
                    {
                        SettingPresetItem settingVehicleAttribute = new SettingPresetItem()
                        {
                            Title = string.Format("{0}: ", Resources.DisplayTextPeopleSearchType),
                            ContentText = Resources.SupportedAttribute,
                            HasContent = true
                        };

                        settingPresetList.Add(settingVehicleAttribute);

                        // add search thumbnail if exists
                        if (!string.IsNullOrEmpty(vehiclePreset.SearchThumbnail))
                        {
                            // The thumbnail becomes its own row with an empty title and no text,
                            // so the view shows just the image in the row list.
                            var settingThumbnail = new SettingPresetItem()
                            {
                                Title = string.Empty,
                                ImageThumbnail = BaseViewModel.Base64ToImage(vehiclePreset.SearchThumbnail),
                                ContentText = null,
                                HasContent = true
                            };

                            settingPresetList.Add(settingThumbnail);
                        }

                        // The type row is gated on the "type" attribute. Unknown type codes are
                        // skipped, for example ["suv","bus"] gives "<SUV>, <Bus>".
                        if (lstAttributeSetting.Any(x => "type".Equals(x.Name) && x.IsChecked))
                        {
                            // add Vehicle Type
                            if (vehiclePreset.SelectedItems != null)
                            {
                                // A non-null but empty or all-unknown type list adds no row.
                                var lstContentsVehType = new List<string>();
                                foreach (var item in vehiclePreset.SelectedItems)
                                {
                                    switch (item)
                                    {
                                        case "sedan":
                                            lstContentsVehType.Add(Resources.VehicleSedanName);
                                            break;

                                        case "van":
                                            lstContentsVehType.Add(Resources.VanVehicleName);
                                            break;

                                        case "suv":
                                            lstContentsVehType.Add(Resources.VehicleSUVName);
                                            break;

                                        case "truck":
                                            lstContentsVehType.Add(Resources.VehicleTruckName);
                                            break;

                                        case "bus":
                                            lstContentsVehType.Add(Resources.VehicleBusName);
                                            break;

                                        case "pickup":
                                            lstContentsVehType.Add(Resources.VehiclePickUpTruckName);
                                            break;

                                        case "two-wheels":
                                            lstContentsVehType.Add(Resources.TwoWheelsVehicleName);
                                            break;
                                    }
                                }

                                if (lstContentsVehType.Count > 0)
                                {
                                    SettingPresetItem settingVehType = new SettingPresetItem()
                                    {
                                        Title = string.Format("{0}: ", Resources.Type),
                                        ContentText = string.Join(", ", lstContentsVehType),
                                        HasContent = true
                                    };
                                    settingPresetList.Add(settingVehType);
                                }
                            }
                        }

                        if (lstAttributeSetting.Any(x => "color".Equals(x.Name) && x.IsChecked))
                        {
                            // add SelectedItemColors exclude color select
                            if (vehiclePreset.SelectedItemColors != null)
                            {
                                var lstContent = new List<ColorContentItem>();
                                // The first colour row lists SelectedItemColors with the exclude
                                // flag only; a second row can follow from ItemColorSelectList.
                                var isExcludeColor = "yes".Equals(vehiclePreset.ExcludeColorSelect);
                                foreach (var item in vehiclePreset.SelectedItemColors)
                                {
                                    string colorName = GetColorNameText(item);
                                    if (!string.IsNullOrEmpty(colorName))
                                    {
                                        lstContent.Add(new ColorContentItem() { ColorName = colorName, IsExcludeColor = isExcludeColor });
                                    }
                                }

                                if (lstContent.Count > 0)
                                {
                                    SettingPresetItem settingVehColorExclude = new SettingPresetItem()
                                    {
                                        Title = string.Format("{0}: ", Resources.Color),
                                        HasContent = true,
                                        ColorItems = new ObservableCollection<ColorContentItem>(lstContent)
                                    };
                                    settingPresetList.Add(settingVehColorExclude);
                                }
                            }

                            // add ItemColorSelectList exclude color select & include similar color
                            if (vehiclePreset.ItemColorSelectList != null)
                            {
                                // The second colour row applies the plain and plus-joined rules:
                                // plain entries carry the exclude flag, plus-joined entries keep
                                // their first part and carry the include-similar flag. Both rows
                                // share the Color title.
                                var colorItems = new List<ColorContentItem>();
                                var isExcludeColor = "yes".Equals(vehiclePreset.ExcludeColorSelect);
                                var isIncludedSimilarColor = "yes".Equals(vehiclePreset.IncludeSimilarSelect);
                                foreach (var itemColor in vehiclePreset.ItemColorSelectList)
                                {
                                    var arrSelectColor = itemColor.Split('+');
                                    if (arrSelectColor.Count() == 1)
                                    {
                                        var colorText = GetColorNameText(arrSelectColor[0]);
                                        if (!string.IsNullOrEmpty(colorText))
                                        {
                                            colorItems.Add(new ColorContentItem() { ColorName = colorText, IsExcludeColor = isExcludeColor });
                                        }
                                    }
                                    else
                                    {
                                        var colorText = GetColorNameText(arrSelectColor[0]);
                                        if (!string.IsNullOrEmpty(colorText))
                                        {
                                            colorItems.Add(new ColorContentItem() { ColorName = colorText, IsInCludedSimilarColor = isIncludedSimilarColor });
                                        }
                                    }
                                }

                                if (colorItems.Count > 0)
                                {
                                    SettingPresetItem settingVehColorExclude = new SettingPresetItem()
                                    {
                                        Title = string.Format("{0}: ", Resources.Color),
                                        HasContent = true,
                                        ColorItems = new ObservableCollection<ColorContentItem>(colorItems)
                                    };
                                    settingPresetList.Add(settingVehColorExclude);
                                }
                            }

                        }

                        if (lstAttributeSetting.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked))
                        {
                            // add SelectedDirections 
                            if (vehiclePreset.SelectedDirections != null && vehiclePreset.SelectedDirections.Count > 0)
                            {
                                // Reuses the people direction mapping; it returns null when no
                                // code is known, and then no row is added.
                                var directionSetting = GetDirectionPresetSetting(vehiclePreset.SelectedDirections);
                                if (directionSetting != null)
                                {
                                    settingPresetList.Add(directionSetting);
                                }
                            }
                        }

                        // add ColorOnlyImage 
                        if ("yes".Equals(vehiclePreset.ColorOnlyImage))
                        {
                            // The colour-image-only row is added without any attribute gate.
                            SettingPresetItem settingVehColorOnlyImage = new SettingPresetItem()
                            {
                                Title = string.Format("{0}: ", Resources.AdditionalFilterTitle),
                                ContentText = Resources.DisplayTextWithColorImageOnly,
                                HasContent = true
                            };
                            settingPresetList.Add(settingVehColorOnlyImage);
                        }
                    }
                    else if (vehiclePreset.SearchType == SelectedTabVehicleSearch.FreeText)
                    {
                        // Free-text rows mirror SetFreeTextPresetSetting but read from the vehicle
                        // preset; the header reuses the people search-type label.
                        var titlePerson = new SettingPresetItem()
                        {
                            Title = $"{Resources.DisplayTextPeopleSearchType}: ",
                            ContentText = Resources.DisplayTextFreeTextSearch,
                            HasContent = true
                        };
                        settingPresetList.Add(titlePerson);
                        // set for pthers
                        if (!string.IsNullOrEmpty(vehiclePreset.FreeTextMatching))
                        {
                            titlePerson = new SettingPresetItem()
                            {
                                Title = $" {Resources.FreeTextMatching}: ",
                                ContentText = vehiclePreset.FreeTextMatching,
                                HasContent = true
                            };
                            settingPresetList.Add(titlePerson);
                        }

                        if (!string.IsNullOrEmpty(vehiclePreset.FreeTextWithout))
                        {
                            titlePerson = new SettingPresetItem()
                            {
                                Title = $" {Resources.FreeTextWithout}: ",
                                ContentText = vehiclePreset.FreeTextWithout,
                                HasContent = true
                            };
                            settingPresetList.Add(titlePerson);
                        }

                        if (!string.IsNullOrEmpty(vehiclePreset.FreeTextSimilarity))
                        {
                            titlePerson = new SettingPresetItem()
                            {
                                Title = $"{Resources.DisplayTextSimilarity}: ",
                                ContentText = $"{vehiclePreset.FreeTextSimilarity}%",
                                HasContent = true
                            };
                            settingPresetList.Add(titlePerson);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                // Any exception empties the result so no partial vehicle summary is shown.
                settingPresetList = new List<SettingPresetItem>();
            }

            return settingPresetList;
        }
        #endregion SetVehiclePresetSetting

        /// <summary>
        /// Get color name text
        /// </summary>
        /// <param name="colorName"></param>
        /// <returns></returns>
        private string GetColorNameText(string colorName)
        {
            // Turns a stored colour key into a colour string for the swatch view. The key is
            // lowercased and parsed into the ColorValue enum. Some members return a System.Drawing
            // colour name, others a fixed hex string. An unknown key gives an empty string, and
            // callers drop empty results. A null key throws on ToLower.
            var result = string.Empty;
            // Lowercasing first lets stored keys like "Black" match the lowercase enum members.
            if (System.Enum.TryParse<Constants.ColorValue>(colorName.ToLower(), out Constants.ColorValue color))
            {
                switch (color)
                {
                    case Constants.ColorValue.black:
                        // Color.Black.Name yields the known colour name as text, which the view
                        // can convert like the hex values.
                        result = Color.Black.Name;
                        break;

                    case Constants.ColorValue.gray:
                        result = Color.Gray.Name;
                        break;

                    case Constants.ColorValue.white:
                        result = Color.White.Name;
                        break;

                    case Constants.ColorValue.brown:
                        // Here the result is a fixed "#RRGGBB" hex string rather than a named
                        // colour.
                        result = "#81481F";
                        break;

                    case Constants.ColorValue.orange:
                        result = "#EA5428";
                        break;

                    case Constants.ColorValue.yellow:
                        result = "#FEFE54";
                        break;

                    case Constants.ColorValue.green:
                        result = "#377E22";
                        break;

                    case Constants.ColorValue.blue:
                        result = "#0000F4";
                        break;

                    case Constants.ColorValue.purple:
                        result = Color.DarkViolet.Name;
                        break;

                    case Constants.ColorValue.pink:
                        result = Color.HotPink.Name;
                        break;

                    case Constants.ColorValue.red:
                        result = "#D00404";
                        break;

                    case Constants.ColorValue.gold:
                        result = "#E18C0B";
                        break;
                }
            }

            // Enum members outside the switch also end here with an empty string.
            return result;
        }

        /// <summary>
        /// Change status save button
        /// </summary>
        public void ChangeStatusSaveButton()
        {
            // Starts false so that without a handler the container filter counts as off.
            bool isEnableContainerFilter = false;
            // The host sets the flag by ref to say whether its container filter control is
            // enabled.
            OnHandleGetStatusFilterControl?.Invoke(ref isEnableContainerFilter);

            // Enabled when the name is not blank and at least one of cameras, date/time or the
            // container filter is included. For example, name "A" with both include flags false
            // and the container filter off gives false; turning cameras back on gives true.
            IsEnableSaveButton = !string.IsNullOrWhiteSpace(PresetNameSetting) && ((IsIncludeCameras || IsIncludeDateTime) || isEnableContainerFilter);
        }

        /// <summary>
        /// DisplayTooltipPresetName
        /// </summary>
        /// <param name="presetName"></param>
        public void DisplayTooltipPresetName(string presetName)
        {
            // A null or empty name leaves every item's tooltip flag unchanged.
            if (string.IsNullOrEmpty(presetName))
            {
                return;
            }
            else
            {
                if (PresetList != null)
                {
                    foreach (PresetItemViewModel presetItem in PresetList)
                    {
                        // Exactly the items whose trimmed name equals the trimmed argument,
                        // case-sensitive, get true; the rest are set to false, so one matching
                        // preset shows its tooltip at a time.
                        presetItem.IsDisplayTooltip = ((presetItem.PresetName != null) && (presetItem.PresetName.Trim().Equals(presetName.Trim())));
                    }
                }
            }
        }

        #region handle event

        /// <summary>
        /// OnOpenPresetPopup
        /// </summary>
        /// <param name="param"></param>
        private void OnOpenPresetPopup(object param)
        {
            // The parameter must be a ControlsObjectsParameter: Objects holds the layout grid, the
            // save popup and the list popup at indexes 0 to 2, and Controls holds the list view
            // first. Other shapes throw on the casts.
            ControlsObjectsParameter parameter = (ControlsObjectsParameter)param;
            // Index 2 is the preset list popup; its name tells SetPositionForPopup which popup to
            // move.
            Popup popupSavePreset = (Popup)parameter.Objects[2];

            // set Position For Popup
            SetPositionForPopup(popupSavePreset.Name, parameter);

            // Controls[0] gets keyboard focus at the end so the list can be used without the
            // mouse.
            var listPreset = (ListView)parameter.Controls[0];
            var listPresetScroll = (ScrollViewer)parameter.Controls[1];

            // The save popup is closed first so the two popups never show together after this
            // command.
            IsSavePresetPopupOpen = false;
            // Toggle: the first press opens the list and sets the flag; a second press closes it
            // and clears the flag.
            if (!_IsStaysOpenListPreset)
            {
                IsPresetPopupOpen = true;
                _IsStaysOpenListPreset = true;
            }
            else
            {
                IsPresetPopupOpen = false;
                _IsStaysOpenListPreset = false;
            }

            // Focus moves to the list even when this press closed the popup.
            listPreset.Focus();
        }

        /// <summary>
        /// OnOpenSavePresetPopup
        /// </summary>
        /// <param name="param"></param>
        private void OnOpenSavePresetPopup(object param)
        {
            ControlsObjectsParameter parameter = (ControlsObjectsParameter)param;
            // Index 1 is the save popup; Controls[0] must be the name text box.
            Popup popupSavePreset = (Popup)parameter.Objects[1];

            // set Position For Popup
            SetPositionForPopup(popupSavePreset.Name, parameter);

            var txtPresetName = (TextBox)parameter.Controls[0];

            // The list popup is closed so only the save popup can be open.
            IsPresetPopupOpen = false;
            // Same toggle as the list popup, using its own flag.
            if (!_IsStaysOpenSavePreset)
            {
                IsSavePresetPopupOpen = true;
                _IsStaysOpenSavePreset = true;
            }
            else
            {
                IsSavePresetPopupOpen = false;
                _IsStaysOpenSavePreset = false;
            }

            // Places the caret after the text currently in the box, before the default name is
            // filled in.
            txtPresetName.SelectionStart = (txtPresetName.Text.Length);

            txtPresetName.Focus();

            // Fills the suggested name and resets both include flags to true, which also
            // re-evaluates the save button.
            InitCurrentSettingPreset();
        }

        /// <summary>
        /// OnClosePresetPopup
        /// </summary>
        /// <param name="param"></param>
        private void OnClosePresetPopup(object param)
        {
            // Resetting the toggle flag makes the next open press show the popup instead of
            // treating it as a second press.
            _IsStaysOpenListPreset = false;
            IsPresetPopupOpen = false;

            // The parameter must be a Button or null; null skips the focus call, and any other
            // type throws on the cast.
            Button btnOpenPresetPopup = (Button)param;
            if (btnOpenPresetPopup != null) btnOpenPresetPopup.Focus();
        }

        private void OnCloseSavePresetPopup(object param)
        {
            // Same reset and focus handling as OnClosePresetPopup, for the save popup.
            _IsStaysOpenSavePreset = false;
            IsSavePresetPopupOpen = false;

            Button btnOpenSavePresetPopup = (Button)param;
            if (btnOpenSavePresetPopup != null) btnOpenSavePresetPopup.Focus();
        }

        /// <summary>
        /// SetPositionForPopup
        /// </summary>
        /// <param name="popupName"></param>
        /// <param name="parameter"></param>
        private void SetPositionForPopup(string popupName, ControlsObjectsParameter parameter)
        {
            // Reads the same Objects layout the open handlers use: grid at 0, save popup at 1,
            // list popup at 2.
            var grdPresetSetting = (Grid)parameter.Objects[0];
            var popupSavePreset = (Popup)parameter.Objects[1];
            var popupPreset = (Popup)parameter.Objects[2];
            // The grid's placement rectangle (from Utilities.GetAbsolutePlacement) is the anchor
            // for both popups.
            Rect rect = Utilities.GetAbsolutePlacement(grdPresetSetting, true);

            // The popup's name decides which one moves; a name matching neither popup changes
            // nothing.
            if (popupName == popupSavePreset.Name)
            {
                // Bottom-aligns the popup with the grid and puts it at the grid's right edge. For
                // example, rect Bottom 400 and Right 300 with popup Height 250 give VerticalOffset
                // 150 and HorizontalOffset 300. A popup with no explicit Height has NaN here.
                popupSavePreset.VerticalOffset = rect.Bottom - popupSavePreset.Height;
                popupSavePreset.HorizontalOffset = rect.Right;
            }
            else if (popupName == popupPreset.Name)
            {
                popupPreset.VerticalOffset = rect.Bottom - popupPreset.Height;
                popupPreset.HorizontalOffset = rect.Right;
            }
        }

        /// <summary>
        /// SavePreset
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private async Task SavePreset(object param)
        {
            // The save popup is closed before anything else, so it also closes when the save is
            // blocked or fails.
            IsSavePresetPopupOpen = false;

            // The parameter must be a Button; these lines run outside the try, so a wrong type or
            // null throws to the command caller.
            var btnSearchFilter = (Button)param;
            btnSearchFilter.Focus();

            try
            {
                // save to file
                if (!DraroDexFactory.UseSharedSave)
                {
                    // Factory-callback route: the host fills a fresh setting, and SavePresetCB
                    // stores it without touching the XML file.
                    UserPresetSetting userPresetSetting = new UserPresetSetting();
                    // A null name throws here and is caught below; a blank name skips the
                    // duplicate check.
                    if (PresetNameSetting.Trim().Length > 0)
                    {
                        // Same trimmed, case-insensitive name match as SavePresetSetting.
                        PresetItemViewModel presetItemUpdate = PresetList.FirstOrDefault(a => a.PresetName.Trim().ToLower().Equals(PresetNameSetting.Trim().ToLower()));
                        if (presetItemUpdate != null)
                        {
                            var dialogResult = MessageBoxHub.ShowDialog(Properties.Resources.PresetNameExistMessage, string.Empty,
                                                                        Constants.MessageLayoutType.YesNoLayout, null, false);

                            // Only a Yes answer lets the host overwrite the preset with that name.
                            if (dialogResult.GetValueOrDefault())
                            {
                                OnHandleSetPresetItem?.Invoke(ref userPresetSetting, PresetNameSetting, false, false);
                            }
                        // The callback runs after the duplicate dialog whatever the answer, and
                        // the method then returns without the cap check.
                        DraroDexFactory.SavePresetCB(null);

                        return;
                        }
                    }

                    //Check max length preset
                    if(PresetList.Count(a => !a.IsLatestSearchCondition) > MaxLengPresetItems - 1)
                    {
                        // The same 12-preset cap as the shared route, counted without the
                        // latest-condition entry.
                        MessageBoxHub.ShowDialog(string.Format(Properties.Resources.MaxLengthPresetNameMessage, MaxLengPresetItems.ToString()), string.Empty,
                                                 Constants.MessageLayoutType.OKLayout, null, true);
                        return; 
                    }

                    // A new name below the cap: the host adds the preset, then the factory
                    // callback stores it.
                    OnHandleSetPresetItem?.Invoke(ref userPresetSetting, PresetNameSetting, false, false);

                    DraroDexFactory.SavePresetCB(null);
                }
                else
                {
                    // Shared route: SavePresetSetting repeats the duplicate and cap checks and
                    // writes through the XML file.
                    await SavePresetSetting();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// DeletePreset
        /// </summary>
        /// <param name="presetItem"></param>
        /// <returns></returns>
        private async Task DeletePreset(object sender)
        {
            // The command comes from a context-menu item whose DataContext is the preset row it
            // belongs to.
            PresetItemViewModel presetItem = null;
            MenuItem menuItemDelete = (MenuItem)sender;
            if (menuItemDelete != null)
            {
                // A DataContext that is not a PresetItemViewModel throws on the cast, and nothing
                // here catches it.
                presetItem = (PresetItemViewModel)menuItemDelete.DataContext;
            }

            if (presetItem != null)
            {
                // The list popup closes before the confirmation dialog appears.
                IsPresetPopupOpen = false;

                var dialogResult = MessageBoxHub.ShowDialog(Properties.Resources.DeletePresetItemConfirmMessage, string.Empty,
                                                            Constants.MessageLayoutType.YesNoLayout, null, false);

                // Only an explicit Yes deletes; No or a closed dialog leaves the preset in place.
                if (dialogResult.GetValueOrDefault())
                {
                    await DeletePresetItem(presetItem);
                }
            }
        }

        /// <summary>
        /// ApplyPreset
        /// </summary>
        /// <param name="param"></param>
        private void ApplyPreset(object param)
        {
            // The parameter must be a ControlsObjectsParameter whose Controls hold the preset
            // ListView at 0 and the open button at 1.
            ControlsObjectsParameter parameter = (ControlsObjectsParameter)param;
            ListView presetList = (ListView)parameter.Controls[0];
            Button btnOpenPresetPopup = (Button)parameter.Controls[1];

            // With nothing selected, the command does nothing and the popup stays open.
            PresetItemViewModel presetItem = (PresetItemViewModel)presetList.SelectedItem;
            if (presetItem != null)
            {
                IsPresetPopupOpen = false;
                btnOpenPresetPopup.Focus();
                // The popup closes and focus returns to the open button before the host restores
                // the preset.
                RestorePresetItem(presetItem);
            }
        }

        #endregion handle event

        /// <summary>
        /// SaveSettingsAsync
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="presetSetting"></param>
        /// <returns></returns>
        public async Task<bool> SaveSettingsAsync(List<PluginInfo> settings, bool presetSetting = false)
        {
            // The file write runs on a thread-pool task, so the caller's thread is free while the
            // XML is written.
            return await Task.Factory.StartNew(() =>
            {
                bool result = false;
                try
                {
                    var pluginInfos = new List<PluginInfo>();
                    var x = new XmlSerializer(pluginInfos.GetType());
                    var filePath = Utilities.GetTemproraryFileDirectory() + "\\PresetSetting.xml";
                    // When the file is missing an empty XML document is saved first; File.Create
                    // below creates or truncates the file anyway.
                    if (!File.Exists(filePath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlTextWriter xmlWriter = new XmlTextWriter(filePath, null);
                        xmlDoc.Save(xmlWriter);
                        xmlWriter.Dispose();
                    }
                    // File.Create truncates any existing file, so the file ends up holding only
                    // the given list.
                    using (FileStream MyFileStream = File.Create(filePath))
                    {
                        x.Serialize(MyFileStream, settings);
                    }
                    // True only after serialization finished; any exception is logged and the
                    // method returns false.
                    result = true;
                }
                catch (Exception ex)
                {
                    Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
                }

                // SaveSettingConfig clears the typed name only when this returns true.
                return result;
            });
        }

        /// <summary>
        /// SetLPRPresetSetting
        /// </summary>
        /// <param name="lprPreset"></param>
        /// <returns></returns>
        private List<SettingPresetItem> SetLPRPresetSetting(LPRItemPreset lprPreset)
        {
            // LPR rows built from LPRItems (key, label, value entries) plus direction, type and
            // colour lists, each gated by the enabled LPR attributes. The plate and the two image
            // options are added without a gate. Any exception empties the result.
            var lstResults = new List<SettingPresetItem>();

            try
            {
                if (lprPreset != null)
                {
                    var listAttributeSetting = AIPluginViewModel.AttributeSettings
                                                                .Where(x => x.Type == (int)AI_ATTRIBUTE_TYPE.SEARCH_LPR).ToList();

                    // A null LPRItems is replaced with an empty list on the preset itself, so the
                    // lookups below work and the change persists on the object.
                    if (lprPreset.LPRItems == null)
                    {
                        lprPreset.LPRItems = new List<LPRItem>();
                    }
                    // display License plate
                    var itemLPRData = lprPreset.LPRItems.FirstOrDefault(x => "licenseplate".Equals(x.KeyValue));
                    // The plate row uses the item's own DisplayText as its label and its ValueText
                    // as content.
                    if (itemLPRData != null)
                    {
                        lstResults.Add(new SettingPresetItem()
                        {
                            Title = $"{itemLPRData.DisplayText}: ",
                            ContentText = itemLPRData.ValueText,
                            HasContent = true
                        });
                    }

                    //set country code
                    if (listAttributeSetting != null && listAttributeSetting.Any(x => "countrystates".Equals(x.Name) && x.IsChecked))
                    {
                        // The country row appears only with the "countrystates" attribute enabled
                        // and a country_code item present.
                        var itemCountryCode = lprPreset.LPRItems.FirstOrDefault(x => "country_code".Equals(x.KeyValue));
                        if (itemCountryCode != null)
                        {
                            lstResults.Add(new SettingPresetItem()
                            {
                                Title = $"{itemCountryCode.DisplayText}: ",
                                ContentText = itemCountryCode.ValueText,
                                HasContent = true
                            });
                            var itemIssuingEntity = lprPreset.LPRItems.FirstOrDefault(x => "issuing_entity".Equals(x.KeyValue));
                            // The issuing-entity row follows only when the lowercased country
                            // value appears in AppConstant.CountryNameSupport and such an item
                            // exists. A null country value throws and empties the result.
                            if (AppConstant.CountryNameSupport.Any(x => x.Equals(itemCountryCode.ValueText.ToLower())) && (itemIssuingEntity != null))
                            {
                                lstResults.Add(new SettingPresetItem()
                                {
                                    Title = $"{itemIssuingEntity.DisplayText}: ",
                                    ContentText = itemIssuingEntity.ValueText,
                                    HasContent = true
                                });
                            }
                        }
                    }

                    // get LPRData MovingDirectionCode
                    if (listAttributeSetting != null && listAttributeSetting.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked))
                    {
                        // add SelectedDirections 
                        if (lprPreset.SelectedDirections != null && lprPreset.SelectedDirections.Any())
                        {
                            // "towards", "away" and "stopped" map to localized direction texts;
                            // other values are skipped.
                            var lstContentsDirection = new List<string>();
                            foreach (var item in lprPreset.SelectedDirections)
                            {
                                switch (item)
                                {
                                    case "towards":
                                        lstContentsDirection.Add(Resources.LPRTowardsIn);
                                        break;

                                    case "away":
                                        lstContentsDirection.Add(Resources.LPRAwayOut);
                                        break;

                                    case "stopped":
                                        lstContentsDirection.Add(Resources.LPRStopped);
                                        break;
                                }
                            }

                            // Unlike the type row, this row is added once the direction list is
                            // non-empty, even if no value mapped.
                            lstResults.Add(new SettingPresetItem()
                            {
                                Title = $"{Resources.LPRDirectionTitle}: ",
                                ContentText = string.Join(", ", lstContentsDirection),
                                HasContent = true
                            });
                        }
                    }

                    // get LPRData type
                    if (listAttributeSetting != null && listAttributeSetting.Any(x => "type".Equals(x.Name) && x.IsChecked))
                    {
                        // add Vehicle Type
                        if (lprPreset.SelectedItems != null)
                        {
                            // LPR type codes differ from vehicle search codes, for example "car",
                            // "mini-van" and "motorcycle"; unknown codes are skipped.
                            var lstContentsVehType = new List<string>();
                            foreach (var item in lprPreset.SelectedItems)
                            {
                                switch (item)
                                {
                                    case "car":
                                        lstContentsVehType.Add(Resources.VehicleCarName);
                                        break;

                                    case "mini-van":
                                        lstContentsVehType.Add(Resources.MiniVan);
                                        break;

                                    case "van":
                                        lstContentsVehType.Add(Resources.VanVehicleName);
                                        break;

                                    case "suv":
                                        lstContentsVehType.Add(Resources.VehicleSUVName);
                                        break;

                                    case "truck":
                                        lstContentsVehType.Add(Resources.VehicleTruckName);
                                        break;

                                    case "bus":
                                        lstContentsVehType.Add(Resources.VehicleBusName);
                                        break;

                                    case "pickup":
                                        lstContentsVehType.Add(Resources.VehiclePickUpTruckName);
                                        break;

                                    case "motorcycle":
                                        lstContentsVehType.Add(Resources.MotorcycleVehicleName);
                                        break;
                                }
                            }

                            if (lstContentsVehType.Count > 0)
                            {
                                lstResults.Add(new SettingPresetItem()
                                {
                                    Title = $"{Resources.Type}: ",
                                    ContentText = string.Join(", ", lstContentsVehType),
                                    HasContent = true
                                });
                            }
                        }
                    }

                    // get LPRData.SelectedItemColors
                    if (listAttributeSetting != null && listAttributeSetting.Any(x => "color".Equals(x.Name) && x.IsChecked))
                    {
                        if (lprPreset.SelectedItemColors != null)
                        {
                            var lstContent = new List<ColorContentItem>();
                            var isExcludeColor = "yes".Equals(lprPreset.ExcludeColorSelect);
                            foreach (var item in lprPreset.SelectedItemColors)
                            {
                                // LPR colours go through Utilities.GetLPRColorText rather than
                                // GetColorNameText; empty results are dropped.
                                string colorName = Utilities.GetLPRColorText(item);
                                if (!string.IsNullOrEmpty(colorName))
                                {
                                    lstContent.Add(new ColorContentItem() { ColorName = colorName, IsExcludeColor = isExcludeColor });
                                }
                            }

                            if (lstContent.Count > 0)
                            {
                                var settingVehColorExclude = new SettingPresetItem()
                                {
                                    Title = $"{Resources.Color}: ",
                                    HasContent = true
                                };
                                settingVehColorExclude.ColorItems = new ObservableCollection<ColorContentItem>(lstContent);
                                lstResults.Add(settingVehColorExclude);
                            }
                        }
                    }

                    // get LPRData BrandModel
                    if (listAttributeSetting != null && listAttributeSetting.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked))
                    {
                        // Brand and model are separate optional rows, both gated on the
                        // "brandmodel" attribute.
                        var itemBrand = lprPreset.LPRItems.FirstOrDefault(x => "vehicle_brand".Equals(x.KeyValue));
                        if (itemBrand != null)
                        {
                            lstResults.Add(new SettingPresetItem()
                            {
                                Title = $"{itemBrand.DisplayText}: ",
                                ContentText = itemBrand.ValueText,
                                HasContent = true
                            });
                        }

                        var itemModel = lprPreset.LPRItems.FirstOrDefault(x => "vehicle_model".Equals(x.KeyValue));
                        if (itemModel != null)
                        {
                            lstResults.Add(new SettingPresetItem()
                            {
                                Title = $"{itemModel.DisplayText}: ",
                                ContentText = itemModel.ValueText,
                                HasContent = true
                            });
                        }
                    }

                    // The black-and-white-image row is shown whenever that item exists, without an
                    // attribute gate.
                    var itemBWImg = lprPreset.LPRItems.FirstOrDefault(x => "blackwhiteimageonly".Equals(x.KeyValue));
                    if (itemBWImg != null)
                    {
                        lstResults.Add(new SettingPresetItem()
                        {
                            Title = $"{itemBWImg.DisplayText}: ",
                            ContentText = itemBWImg.ValueText,
                            HasContent = true
                        });
                    }

                    // get LPRData ColorOnlyImage
                    if ("yes".Equals(lprPreset.ColorOnlyImage))
                    {
                        // The colour-image-only option adds its row when the stored flag is
                        // exactly "yes".
                        SettingPresetItem settingVehColorOnlyImage = new SettingPresetItem()
                        {
                            Title = $"{Resources.AdditionalFilterTitle}: ",
                            ContentText = Resources.DisplayTextWithColorImageOnly,
                            HasContent = true
                        };
                        lstResults.Add(settingVehColorOnlyImage);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);

                // On an exception the rows collected so far are discarded.
                lstResults = new List<SettingPresetItem>();
            }

            return lstResults;
        }

        /// <summary>
        /// SetOCRPresetSetting
        /// </summary>
        /// <param name="ocrPreset"></param>
        /// <returns></returns>
        private List<SettingPresetItem> SetOCRPresetSetting(OCRItemPreset ocrPreset)
        {
            // OCR rows. ocrPreset must not be null; SetTooltipForPresetItem checks it before
            // calling.
            var lstResults = new List<SettingPresetItem>();

            // display OCR code
            if (!string.IsNullOrEmpty(ocrPreset.OCRCode))
            {
                // The label comes from the current user's OCRCodeDisplayName, so it can differ
                // between users.
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{DraroDexFactory.CurrentUser.OCRCodeDisplayName}: ",
                    ContentText = ocrPreset.OCRCode,
                    HasContent = true
                });
            }

            // The colour-image-only row appears only when IsColorImageOnly is true.
            if (ocrPreset.IsColorImageOnly == true)
            {
                SettingPresetItem settingCOnlyImage = new SettingPresetItem()
                {
                    Title = $"{Resources.AdditionalFilterTitle}: ",
                    ContentText = Resources.DisplayTextWithColorImageOnly,
                    HasContent = true
                };
                lstResults.Add(settingCOnlyImage);
            }

            return lstResults;
        }

        /// <summary>
        /// SetContainerPresetSetting
        /// </summary>
        /// <param name="containerPreset"></param>
        /// <returns></returns>
        private List<SettingPresetItem> SetContainerPresetSetting(ContainerItemPreset containerPreset)
        {
            // Up to six container rows in a fixed order: code, size code, owner country, owner
            // city, owner company and the colour-image option. For country, city and company, the
            // code decides whether a row appears but the row shows the matching name. For example,
            // CountryCode filled and CountryName empty gives a row with an empty value.
            // containerPreset must not be null.
            var lstResults = new List<SettingPresetItem>();

            // display container code
            if (!string.IsNullOrEmpty(containerPreset.ContainerCode))
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{Resources.ContainerCodeTitle}: ",
                    ContentText = containerPreset.ContainerCode,
                    HasContent = true
                });

            // display container size code
            if (!string.IsNullOrEmpty(containerPreset.SizeCode))
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{Resources.ConainerSizeCodeTitle}: ",
                    ContentText = containerPreset.SizeCode,
                    HasContent = true
                });

            // display container owner country
            if (!string.IsNullOrEmpty(containerPreset.CountryCode))
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{Resources.ContainerOwnerCountryTitle}: ",
                    ContentText = containerPreset.CountryName,
                    HasContent = true
                });

            // display container city
            if (!string.IsNullOrEmpty(containerPreset.CityCode))
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{Resources.ContainerOwnerCityTitle}: ",
                    ContentText = containerPreset.CityName,
                    HasContent = true
                });

            // display container company
            if (!string.IsNullOrEmpty(containerPreset.CompanyCode))
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{Resources.ContainerOwnerCompanyTitle}: ",
                    ContentText = containerPreset.CompanyName,
                    HasContent = true
                });

            // display container color-only image
            if (containerPreset.IsColorImageOnly)
                lstResults.Add(new SettingPresetItem()
                {
                    Title = $"{Resources.AdditionalFilterTitle}: ",
                    ContentText = Resources.DisplayTextWithColorImageOnly,
                    HasContent = true
                });

            // The list can be empty, and SetTooltipForPresetItem still assigns it.
            return lstResults;
        }

        #endregion method private
    }
}
