/*
 * Holds the display state of one saved alarm preset for data binding. That state is its name and
 * identity, summary strings for the date-time, camera and face settings, and, per alarm kind, a
 * visibility flag and usually a list of SettingAlarmPresetItem rows. Almost every property setter
 * stores the value and then raises PropertyChanged through ViewModelBase.OnPropertyChanged, so a
 * bound view refreshes on each assignment. The constructor fills the OCR title and creates four of
 * the row lists up front. Disposal only marks the object as disposed.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    /// <summary>
    /// Implements IDisposable, but disposing releases nothing; it only sets _DisposedValue, and no
    /// member here checks that flag afterwards.
    /// </summary>
    public class AlarmPresetItemViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Forwards to Dispose(true). A repeated call finds _DisposedValue already set and returns
        /// without doing anything.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Like most setters in this class, it has no equality check, so assigning the same name
        /// again still raises PropertyChanged and refreshes bound views.
        /// </summary>
        public string PresetName
        {
            get => _PresetName;
            set
            {
                _PresetName = value;
                OnPropertyChanged(nameof(PresetName));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a bound view keeps showing the value
        /// it read when the binding was made and ignores later assignments.
        /// </summary>
        public string PresetID
        {
            get;
            set;
        }

        /// <summary>
        /// Like PresetID, it raises no PropertyChanged, so replacing the AlarmPresetData object is
        /// not reported to bindings on this property.
        /// </summary>
        public AlarmPresetData PresetData
        { get; set; }

        /// <summary>
        /// Set independently of IsDisplayTooltip; nothing in this class ties the text to that flag.
        /// </summary>
        public string CameraNotFoundTooltip
        {
            get => _CameraNotFoundTooltip;
            set
            {
                _CameraNotFoundTooltip = value;
                OnPropertyChanged(nameof(CameraNotFoundTooltip));
            }
        }

        public string DateTimeAlarmSettingPresetItem
        {
            get => _DateTimeAlarmSettingPresetItem;
            set
            {
                _DateTimeAlarmSettingPresetItem = value;
                OnPropertyChanged(nameof(DateTimeAlarmSettingPresetItem));
            }
        }

        public string CameraAlarmSettingPresetItem
        {
            get => _CameraAlarmSettingPresetItem;
            set
            {
                _CameraAlarmSettingPresetItem = value;
                OnPropertyChanged(nameof(CameraAlarmSettingPresetItem));
            }
        }

        public string FaceAlarmSettingPresetItem
        {
            get => _FaceAlarmSettingPresetItem;
            set
            {
                _FaceAlarmSettingPresetItem = value;
                OnPropertyChanged(nameof(FaceAlarmSettingPresetItem));
            }
        }

        /// <summary>
        /// Assigning a new collection raises PropertyChanged for this property. Adding or removing
        /// rows in the current collection is reported by ObservableCollection's own
        /// CollectionChanged, so bound lists update either way. The same holds for every row list
        /// in this class.
        /// </summary>
        public ObservableCollection<SettingAlarmPresetItem> FaceAlarmPresetSettingList
        {
            get => _FaceAlarmPresetSettingList;
            set
            {
                _FaceAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(FaceAlarmPresetSettingList));
            }
        }

        public bool IsShowFaceAlarmPresetSetting
        {
            get => _IsShowFaceAlarmPresetSetting;
            set
            {
                _IsShowFaceAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowFaceAlarmPresetSetting));
            }
        }

        /// <summary>
        /// Only face, people, vehicle and LPR have a changed flag. Each starts false, and nothing
        /// in this class sets it, so it holds only what callers assign.
        /// </summary>
        public bool FaceAlarmConfigurationHasChanged
        {
            get => _FaceAlarmConfigurationHasChanged;
            set
            {
                _FaceAlarmConfigurationHasChanged = value;
                OnPropertyChanged(nameof(FaceAlarmConfigurationHasChanged));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> PeopleAlarmPresetSettingList
        {
            get => _PeopleAlarmPresetSettingList;
            set
            {
                _PeopleAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(PeopleAlarmPresetSettingList));
            }
        }

        public bool IsShowPeopleAlarmPresetSetting
        {
            get => _IsShowPeopleAlarmPresetSetting;
            set
            {
                _IsShowPeopleAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowPeopleAlarmPresetSetting));
            }
        }

        public bool PeopleAlarmConfigurationHasChanged
        {
            get => _PeopleAlarmConfigurationHasChanged;
            set
            {
                _PeopleAlarmConfigurationHasChanged = value;
                OnPropertyChanged(nameof(PeopleAlarmConfigurationHasChanged));
            }
        }

        /// <summary>
        /// The constructor does not create this list, nor the custom, LPR, OCR, container and AI
        /// free-text lists. Each stays null until a caller assigns one, so code that reads them
        /// must handle null.
        /// </summary>
        public ObservableCollection<SettingAlarmPresetItem> VehicleAlarmPresetSettingList
        {
            get => _VehicleAlarmPresetSettingList;
            set
            {
                _VehicleAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(VehicleAlarmPresetSettingList));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> CustomAlarmPresetSettingList
        {
            get => _CustomAlarmPresetSettingList;
            set
            {
                _CustomAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(CustomAlarmPresetSettingList));
            }
        }

        public bool IsShowVehicleAlarmPresetSetting
        {
            get => _IsShowVehicleAlarmPresetSetting;
            set
            {
                _IsShowVehicleAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowVehicleAlarmPresetSetting));
            }
        }

        public bool VehicleAlarmConfigurationHasChanged
        {
            get => _VehicleAlarmConfigurationHasChanged;
            set
            {
                _VehicleAlarmConfigurationHasChanged = value;
                OnPropertyChanged(nameof(VehicleAlarmConfigurationHasChanged));
            }
        }

        public bool LPRAlarmConfigurationHasChanged
        {
            get => _LPRAlarmConfigurationHasChanged;
            set
            {
                _LPRAlarmConfigurationHasChanged = value;
                OnPropertyChanged(nameof(LPRAlarmConfigurationHasChanged));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> AIVMDAlarmPresetSettingList
        {
            get => _AIVMDAlarmPresetSettingList;
            set
            {
                _AIVMDAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(AIVMDAlarmPresetSettingList));
            }
        }

        public bool IsShowAIVMDAlarmPresetSetting
        {
            get => _IsShowAIVMDAlarmPresetSetting;
            set
            {
                _IsShowAIVMDAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowAIVMDAlarmPresetSetting));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> SoundAlarmPresetSettingList
        {
            get => _SoundAlarmPresetSettingList;
            set
            {
                _SoundAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(SoundAlarmPresetSettingList));
            }
        }

        public bool IsShowSoundAlarmPresetSetting
        {
            get => _IsShowSoundAlarmPresetSetting;
            set
            {
                _IsShowSoundAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowSoundAlarmPresetSetting));
            }
        }

        public bool IsShowCustomAlarmPresetSetting
        {
            get => _IsShowCustomAlarmPresetSetting;
            set
            {
                _IsShowCustomAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowCustomAlarmPresetSetting));
            }
        }

        /// <summary>
        /// Anomaly and occupancy have only a visibility flag here and no row list.
        /// </summary>
        public bool IsShowAnomalyAlarmPresetSetting
        {
            get => _IsShowAnomalyAlarmPresetSetting;
            set
            {
                _IsShowAnomalyAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowAnomalyAlarmPresetSetting));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> LPRAlarmPresetSettingList
        {
            get => _LPRAlarmPresetSettingList;
            set
            {
                _LPRAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(LPRAlarmPresetSettingList));
            }
        }

        public bool IsShowLPRAlarmPresetSetting
        {
            get => _IsShowLPRAlarmPresetSetting;
            set
            {
                _IsShowLPRAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowLPRAlarmPresetSetting));
            }
        }

        public bool IsShowOccupancyAlarmPresetSetting
        {
            get => _IsShowOccupancyAlarmPresetSetting;
            set
            {
                _IsShowOccupancyAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowOccupancyAlarmPresetSetting));
            }
        }

        public bool IsDisplayTooltip
        {
            get => _IsDisplayTooltip;
            set
            {
                _IsDisplayTooltip = value;
                OnPropertyChanged(nameof(IsDisplayTooltip));
            }
        }

        public bool IsLatestSearchCondition
        {
            get => _IsLastestSearchCondition;
            set
            {
                _IsLastestSearchCondition = value;
                OnPropertyChanged(nameof(IsLatestSearchCondition));
            }
        }

        /// <summary>
        /// Starts true because of its field initializer, so a new preset item is enabled until a
        /// caller turns it off.
        /// </summary>
        public bool IsEnablePresetSettingItem
        {
            get => _IsEnablePresetSettingItem;
            set
            {
                _IsEnablePresetSettingItem = value;
                OnPropertyChanged(nameof(IsEnablePresetSettingItem));
            }
        }

        public bool IsShowOCRAlarmPresetSetting
        {
            get => _IsShowOCRAlarmPresetSetting;
            set
            {
                _IsShowOCRAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowOCRAlarmPresetSetting));
            }
        }

        /// <summary>
        /// The constructor sets it once from the current user's OCR filter display name. A later
        /// change to that name does not reach this text unless it is assigned again.
        /// </summary>
        public string OCRTitleText
        {
            get => _OCRTitleText;
            set
            {
                _OCRTitleText = value;
                OnPropertyChanged(nameof(OCRTitleText));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> OCRAlarmPresetSettingList
        {
            get => _OCRAlarmPresetSettingList;
            set
            {
                _OCRAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(OCRAlarmPresetSettingList));
            }
        }

        public bool IsShowContainerAlarmPresetSetting
        {
            get => _IsShowContainerAlarmPresetSetting;
            set
            {
                _IsShowContainerAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowContainerAlarmPresetSetting));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> ContainerAlarmPresetSettingList
        {
            get => _ContainerAlarmPresetSettingList;
            set
            {
                _ContainerAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(ContainerAlarmPresetSettingList));
            }
        }

        public bool IsShowAIFreeTextAlarmPresetSetting
        {
            get => _IsShowAIFreeTextAlarmPresetSetting;
            set
            {
                _IsShowAIFreeTextAlarmPresetSetting = value;
                OnPropertyChanged(nameof(IsShowAIFreeTextAlarmPresetSetting));
            }
        }

        public ObservableCollection<SettingAlarmPresetItem> AIFreeTextAlarmPresetSettingList
        {
            get => _AIFreeTextAlarmPresetSettingList;
            set
            {
                _AIFreeTextAlarmPresetSettingList = value;
                OnPropertyChanged(nameof(AIFreeTextAlarmPresetSettingList));
            }
        }

        /// <summary>
        /// The four change flags start false explicitly. The other bool fields start false by
        /// default, except _IsEnablePresetSettingItem, which starts true.
        /// </summary>
        private bool _FaceAlarmConfigurationHasChanged = false;
        private bool _PeopleAlarmConfigurationHasChanged = false;
        private bool _VehicleAlarmConfigurationHasChanged = false;
        private bool _LPRAlarmConfigurationHasChanged = false;
        /// <summary>
        /// Set by Dispose(bool) and never cleared; it is the only state that disposal touches.
        /// </summary>
        private bool _DisposedValue;
        private string _PresetName;
        private string _CameraNotFoundTooltip;
        private string _DateTimeAlarmSettingPresetItem;
        private string _CameraAlarmSettingPresetItem;
        private string _FaceAlarmSettingPresetItem;
        private ObservableCollection<SettingAlarmPresetItem> _FaceAlarmPresetSettingList;
        private bool _IsShowFaceAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _PeopleAlarmPresetSettingList;
        private bool _IsShowPeopleAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _VehicleAlarmPresetSettingList;
        private ObservableCollection<SettingAlarmPresetItem> _CustomAlarmPresetSettingList;
        private bool _IsShowVehicleAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _AIVMDAlarmPresetSettingList;
        private bool _IsShowAIVMDAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _SoundAlarmPresetSettingList;
        private bool _IsShowSoundAlarmPresetSetting;
        private bool _IsShowCustomAlarmPresetSetting;
        private bool _IsShowAnomalyAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _LPRAlarmPresetSettingList;
        private bool _IsShowLPRAlarmPresetSetting;
        private bool _IsShowOccupancyAlarmPresetSetting;
        private bool _IsDisplayTooltip;
        private bool _IsLastestSearchCondition;
        private bool _IsEnablePresetSettingItem = true;
        private bool _IsShowOCRAlarmPresetSetting;
        private string _OCRTitleText;
        private ObservableCollection<SettingAlarmPresetItem> _OCRAlarmPresetSettingList;
        private bool _IsShowContainerAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _ContainerAlarmPresetSettingList;
        private bool _IsShowAIFreeTextAlarmPresetSetting;
        private ObservableCollection<SettingAlarmPresetItem> _AIFreeTextAlarmPresetSettingList;

        /// <summary>
        /// Reads DraroDexFactory.CurrentUser on creation. Building this item before a user is set
        /// up would throw here.
        /// </summary>
        public AlarmPresetItemViewModel()
        {
            // Assigns through the property setter, so PropertyChanged is raised during
            // construction, before any view could have subscribed. For example, a display name of
            // "Plate" gives "Plate:".
            OCRTitleText = string.Format("{0}:", DraroDexFactory.CurrentUser.OCRFilterDisplayName);

            // No initializer sets these fields, so all four are still null here and each check is
            // true; the people, face, AI VMD and sound lists therefore always start empty. Writing
            // the fields directly, not the properties, raises no PropertyChanged.
            if (_PeopleAlarmPresetSettingList is null)
            {
                _PeopleAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
            }

            if (_FaceAlarmPresetSettingList is null)
            {
                _FaceAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
            }

            if (_AIVMDAlarmPresetSettingList is null)
            {
                _AIVMDAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
            }

            if (_SoundAlarmPresetSettingList is null)
            {
                _SoundAlarmPresetSettingList = new ObservableCollection<SettingAlarmPresetItem>();
            }
        }

        /// <summary>
        /// The first call sets _DisposedValue whatever disposing is, and later calls do nothing.
        /// The disposing branch runs no statements, so Dispose(true) and Dispose(false) have the
        /// same effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                }

                _DisposedValue = true;
            }
        }
    }
}
