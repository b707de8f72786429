/*
 * Two types for saved search presets. PresetItemViewModel is the bindable row for one preset. It
 * holds the name, the ID, summary strings per condition (date, camera, region, face, direction,
 * time slot), visibility flags per condition group, thumbnails and SettingPresetItem lists per
 * category, and every hand-written setter raises PropertyChanged. Its PresetData links it to a
 * UserPresetData. UserPresetData holds the conditions themselves and creates every preset object
 * in its constructor, so none starts null. Its Dispose(true) releases the face, people, vehicle,
 * attribute, date-time and camera presets and nulls them, so a second pass skips them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DraroDex.Plugins.Logic.Common.Models.Class;


namespace DraroDex.Plugins.Logic.Common.Models
{
    /// <summary>
    /// Every hand-written setter stores the value and raises PropertyChanged without comparing, so
    /// an unchanged assignment still refreshes bindings. Summary strings, flags, thumbnails and
    /// lists are all set from outside; nothing here derives them from PresetData.
    /// </summary>
    public class PresetItemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A new instance's fields start null, so each check passes and six category lists (people,
        /// vehicle, face, LPR, OCR, container) start empty. FreeTextPresetSettingList is not
        /// created and stays null until assigned, so code reading it must test for null before
        /// enumerating.
        /// </summary>
        public PresetItemViewModel()
        {
            if (_PeoplePresetSettingList == null)
            {
                // Only this list goes through its setter; the notification reaches no one, because
                // no handler can be attached while the constructor runs. The other lists are
                // written to their fields directly.
                PeoplePresetSettingList = new ObservableCollection<SettingPresetItem>();
            }
            if (_VehiclePresetSettingList == null)
            {
                _VehiclePresetSettingList = new ObservableCollection<SettingPresetItem>();
            }
            if (_FacePresetSettingList == null)
            {
                _FacePresetSettingList = new ObservableCollection<SettingPresetItem>();
            }
            if (_LPRSettingPresetItems == null)
            {
                _LPRSettingPresetItems = new ObservableCollection<SettingPresetItem>();
            }
            if (_OCRSettingPresetItems == null)
            {
                _OCRSettingPresetItems = new ObservableCollection<SettingPresetItem>();
            }
            if (_ContainerSettingPresetItems == null)
            {
                _ContainerSettingPresetItems = new ObservableCollection<SettingPresetItem>();
            }
        }

        #region [ Event ]

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion

        #region [ Properties ]

        private string _PresetName;

        /// <summary>
        /// Separate from PresetData.PresetName: assigning either one leaves the other unchanged, so
        /// both must be set for a rename to show in the view and in the stored preset data.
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

        private bool _IsShowRegionSetting;
        public bool IsShowRegionSetting
        {
            get { return _IsShowRegionSetting; }
            set { 
                _IsShowRegionSetting = value; 
                OnPropertyChanged(nameof(IsShowRegionSetting)); 
            }
        }

        /// <summary>
        /// プリセットID
        /// </summary>
        public string PresetId { get; set; }

        /// <summary>
        /// Plain auto-property: replacing it raises no PropertyChanged. The summary strings, flags
        /// and lists keep describing the old data until they are assigned again.
        /// </summary>
        public UserPresetData PresetData { get; set; }

        private string _CameraNotFoundTooltip;

        public string CameraNotFoundTooltip
        {
            get => _CameraNotFoundTooltip;
            set { _CameraNotFoundTooltip = value; OnPropertyChanged(nameof(CameraNotFoundTooltip)); }
        }

        private string _DateTimeSettingPresetItem;
        /// <summary>
        /// Summary strings like this one are stored exactly as assigned; the row does not format
        /// them, so the caller builds the text for date-time, camera, region, face, direction and
        /// time slot.
        /// </summary>
        public string DateTimeSettingPresetItem
        {
            get => _DateTimeSettingPresetItem;
            set
            {
                _DateTimeSettingPresetItem = value;
                OnPropertyChanged("DateTimeSettingPresetItem");
            }
        }

        private string _CameraSettingPresetItem;

        public string CameraSettingPresetItem
        {
            get => _CameraSettingPresetItem;
            set { _CameraSettingPresetItem = value; OnPropertyChanged("CameraSettingPresetItem"); }
        }

        private string _RegionOfInterestSettingPreset;
        /// <summary>
        /// 関心領域を選択してください
        /// </summary>
        public string RegionOfInterestSettingPreset
        {
            get { return _RegionOfInterestSettingPreset; }
            set { _RegionOfInterestSettingPreset = value; OnPropertyChanged(nameof(RegionOfInterestSettingPreset)); }
        }

        private string _FaceSettingPresetItem;

        public string FaceSettingPresetItem
        {
            get => _FaceSettingPresetItem;
            set { _FaceSettingPresetItem = value; OnPropertyChanged("FaceSettingPresetItem"); }
        }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for this property; adding or
        /// removing items raises only the collection's own CollectionChanged, which a bound WPF
        /// items control also observes.
        /// </summary>
        private ObservableCollection<SettingPresetItem> _FacePresetSettingList;
        public ObservableCollection<SettingPresetItem> FacePresetSettingList
        {
            get => _FacePresetSettingList;
            set { _FacePresetSettingList = value; OnPropertyChanged(nameof(FacePresetSettingList)); }
        }

        private bool _IsShowFacePresetSetting;
        /// <summary>
        /// The IsShow flags are independent of the lists; emptying a list leaves its flag as it
        /// was, so the caller sets both.
        /// </summary>
        public bool IsShowFacePresetSetting
        {
            get => _IsShowFacePresetSetting;
            set { _IsShowFacePresetSetting = value; OnPropertyChanged(nameof(IsShowFacePresetSetting)); }
        }

        private ObservableCollection<SettingPresetItem> _PeoplePresetSettingList;
        public ObservableCollection<SettingPresetItem> PeoplePresetSettingList
        {
            get => _PeoplePresetSettingList;
            set { _PeoplePresetSettingList = value; OnPropertyChanged(nameof(PeoplePresetSettingList)); }
        }

        private bool _IsShowPeoplePresetSetting;
        public bool IsShowPeoplePresetSetting
        {
            get => _IsShowPeoplePresetSetting;
            set { _IsShowPeoplePresetSetting = value; OnPropertyChanged(nameof(IsShowPeoplePresetSetting)); }
        }

        private ObservableCollection<SettingPresetItem> _VehiclePresetSettingList;
        public ObservableCollection<SettingPresetItem> VehiclePresetSettingList
        {
            get => _VehiclePresetSettingList;
            set { _VehiclePresetSettingList = value; OnPropertyChanged(nameof(VehiclePresetSettingList)); }
        }

        private bool _IsShowVehiclePresetSetting;
        public bool IsShowVehiclePresetSetting
        {
            get => _IsShowVehiclePresetSetting;
            set { _IsShowVehiclePresetSetting = value; OnPropertyChanged(nameof(IsShowVehiclePresetSetting)); }
        }

        private string _DirectionPresetSetting;
        public string DirectionPresetSetting
        {
            get => _DirectionPresetSetting;
            set { _DirectionPresetSetting = value; OnPropertyChanged(nameof(DirectionPresetSetting)); }
        }

        private bool _IsDisplayTooltip;
        public bool IsDisplayTooltip
        {
            get => _IsDisplayTooltip;
            set { _IsDisplayTooltip = value; OnPropertyChanged(nameof(IsDisplayTooltip)); }
        }

        private bool _IsLastestSearchCondition;
        /// <summary>
        /// The backing field is spelled _IsLastestSearchCondition; the notification uses
        /// nameof(IsLatestSearchCondition), so it follows the property name, not the field. This
        /// flag is not linked to PresetData.LatestSearchCondition, and the caller must keep the two
        /// in step.
        /// </summary>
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
        /// Starts true, so a new row is enabled until something sets it false; every other flag in
        /// this class starts false.
        /// </summary>
        private bool _IsEnablePresetSettingItem = true;

        public bool IsEnablePresetSettingItem
        {
            get => _IsEnablePresetSettingItem;
            set
            {
                _IsEnablePresetSettingItem = value;
                OnPropertyChanged(nameof(IsEnablePresetSettingItem));
            }
        }

        private bool _HasVehiclePresetImageThumbnail;
        /// <summary>
        /// Each Has flag is separate from its thumbnail: assigning VehiclePresetImageThumbnail does
        /// not set HasVehiclePresetImageThumbnail, and setting the thumbnail to null leaves the
        /// flag true if it was true.
        /// </summary>
        public bool HasVehiclePresetImageThumbnail
        {
            get => _HasVehiclePresetImageThumbnail;
            set { _HasVehiclePresetImageThumbnail = value; OnPropertyChanged(nameof(HasVehiclePresetImageThumbnail)); }
        }

        private System.Windows.Media.ImageSource _VehiclePresetImageThumbnail;
        public System.Windows.Media.ImageSource VehiclePresetImageThumbnail
        {
            get => _VehiclePresetImageThumbnail;
            set { _VehiclePresetImageThumbnail = value; OnPropertyChanged(nameof(VehiclePresetImageThumbnail)); }
        }

        private bool _HasPeoplePresetImageThumbnail;
        public bool HasPeoplePresetImageThumbnail
        {
            get => _HasPeoplePresetImageThumbnail;
            set { _HasPeoplePresetImageThumbnail = value; OnPropertyChanged(nameof(HasPeoplePresetImageThumbnail)); }
        }

        private System.Windows.Media.ImageSource _PeoplePresetImageThumbnail;
        public System.Windows.Media.ImageSource PeoplePresetImageThumbnail
        {
            get => _PeoplePresetImageThumbnail;
            set { _PeoplePresetImageThumbnail = value; OnPropertyChanged(nameof(PeoplePresetImageThumbnail)); }
        }

        private bool _HasFacePresetImageThumbnail;
        public bool HasFacePresetImageThumbnail
        {
            get => _HasFacePresetImageThumbnail;
            set { _HasFacePresetImageThumbnail = value; OnPropertyChanged(nameof(HasFacePresetImageThumbnail)); }
        }

        private System.Windows.Media.ImageSource _FacePresetImageThumbnail;
        public System.Windows.Media.ImageSource FacePresetImageThumbnail
        {
            get => _FacePresetImageThumbnail;
            set { _FacePresetImageThumbnail = value; OnPropertyChanged(nameof(FacePresetImageThumbnail)); }
        }

        private bool _IsShowLPRPresetSetting;
        public bool IsShowLPRPresetSetting
        {
            get { return _IsShowLPRPresetSetting; }
            set { _IsShowLPRPresetSetting = value; OnPropertyChanged(nameof(IsShowLPRPresetSetting)); }
        }
       
            
        private bool _IsShowOCRPresetSetting;
        public bool IsShowOCRPresetSetting
        {
            get { return _IsShowOCRPresetSetting; }
            set { _IsShowOCRPresetSetting = value; OnPropertyChanged(nameof(IsShowOCRPresetSetting)); }
        }

        private bool _IsShowContainerPresetSetting;
        public bool IsShowContainerPresetSetting
        {
            get => _IsShowContainerPresetSetting;
            set { _IsShowContainerPresetSetting = value; OnPropertyChanged(nameof(IsShowContainerPresetSetting)); }
        }

        private string _TimeSlotSettingPresetItem;
        /// <summary>
        /// The setter is written before the getter; accessor order has no effect.
        /// </summary>
        public string TimeSlotSettingPresetItem
        {
            set
            {
                _TimeSlotSettingPresetItem = value;
                OnPropertyChanged("TimeSlotSettingPresetItem");
            }
            get => _TimeSlotSettingPresetItem;
        }

        private ObservableCollection<SettingPresetItem> _LPRSettingPresetItems;
        /// <summary>
        /// Notifies with a string literal rather than nameof, as do several setters below; renaming
        /// the property without changing the literal leaves bindings to the new name unrefreshed.
        /// </summary>
        public ObservableCollection<SettingPresetItem> LPRSettingPresetItems
        {
            get
            {
                return _LPRSettingPresetItems;
            }
            set
            {
                _LPRSettingPresetItems = value;
                OnPropertyChanged("LPRSettingPresetItems");
            }
        }

        private ObservableCollection<SettingPresetItem> _OCRSettingPresetItems;
        public ObservableCollection<SettingPresetItem> OCRSettingPresetItems
        {
            get
            {
                return _OCRSettingPresetItems;
            }
            set
            {
                _OCRSettingPresetItems = value;
                OnPropertyChanged("OCRSettingPresetItems");
            }
        }

        private ObservableCollection<SettingPresetItem> _ContainerSettingPresetItems;
        public ObservableCollection<SettingPresetItem> ContainerSettingPresetItems
        {
            get
            {
                return _ContainerSettingPresetItems;
            }
            set
            {
                _ContainerSettingPresetItems = value;
                OnPropertyChanged("ContainerSettingPresetItems");
            }
        }

        private bool _HasPeoplePresetImagePicture;
        /// <summary>
        /// Distinct from HasPeoplePresetImageThumbnail; each raises only its own name, so setting
        /// one does not refresh bindings to the other.
        /// </summary>
        public bool HasPeoplePresetImagePicture
        {
            get { return _HasPeoplePresetImagePicture; }
            set { _HasPeoplePresetImagePicture = value; OnPropertyChanged("HasPeoplePresetImagePicture"); }
        }

        private ObservableCollection<SettingPresetItem> _FreeTextPresetSettingList;
        /// <summary>
        /// The only list the constructor does not create; it is null until a caller assigns one.
        /// </summary>
        public ObservableCollection<SettingPresetItem> FreeTextPresetSettingList
        {
            get
            {
                return _FreeTextPresetSettingList;
            }
            set
            {
                _FreeTextPresetSettingList = value;
                OnPropertyChanged("FreeTextPresetSettingList");
            }
        }

        private bool _IsShowFreeTextPresetSetting;
        public bool IsShowFreeTextPresetSetting
        {
            get { return _IsShowFreeTextPresetSetting; }
            set { _IsShowFreeTextPresetSetting = value; OnPropertyChanged("IsShowFreeTextPresetSetting"); }
        }

        #endregion
    }

    /// <summary>
    /// Stored search conditions of one preset: ID, name, whether these are the latest conditions,
    /// one object per condition group, selected cameras, include strings and a time-slot flag.
    /// Dispose releases some of these groups and nulls them.
    /// </summary>
    public class UserPresetData : IDisposable
    {
        /// <summary>
        /// Creates every preset object, including an empty camera list, so a new instance has no
        /// null group; the ID, name and include strings start null and the flags false.
        /// </summary>
        public UserPresetData()
        {
            FacePreset = new FaceItemPreset();
            PeoplePreset = new PeopleItemPreset();
            VehiclePreset = new VehicleItemPreset();
            GenderPreset = new GenderItemPreset();
            AgePreset = new AgeItemPreset();
            HairPreset = new HairItemPreset();
            HatPreset = new HatItemPreset();
            UpperPreset = new UpperItemPreset();
            LowerPreset = new LowerItemPreset();
            GlassesPreset = new GlassesItemPreset();
            BeardPreset = new BeardItemPreset();
            FaceMaskPreset = new FaceMaskItemPreset();
            DatetimePreset = new DatetimeItemPreset();
            CameraSelectPreset = new List<CameraItemSelectPreset>();
            BagPreset = new BagItemPreset();
            ShoesPreset = new ShoesItemPreset();
            LPRPreset = new LPRItemPreset();
            OCRPreset = new Class.OCR.OCRItemPreset();
            ContainerPreset = new Class.Container.ContainerItemPreset();
            FreeTextPreset = new ThumbnailSearchPlugin.Models.Class.FreeTextPreset();
            InterestAreaSearchPreset = new Class.SearchInterest.InterestAreaSearchItemPreset();
        }

        /// <summary>
        /// プリセットID
        /// </summary>
        public string PresetID { get; set; }

        /// <summary>
        /// プリセット名
        /// </summary>
        public string PresetName { get; set; }

        /// <summary>
        /// 最新の選択条件かどうか。
        /// true:最新の選択条件、false:プリセット
        /// </summary>
        public bool LatestSearchCondition { get; set; }

        /// <summary>
        /// 顔属性
        /// </summary>
        public FaceItemPreset FacePreset { get; set; }

        /// <summary>
        /// 人物属性
        /// </summary>
        public PeopleItemPreset PeoplePreset { get; set; }

        /// <summary>
        /// 車両属性
        /// </summary>
        public VehicleItemPreset VehiclePreset { get; set; }

        /// <summary>
        /// 性別属性
        /// </summary>
        public GenderItemPreset GenderPreset { get; set; }

        /// <summary>
        /// 年齢属性
        /// </summary>
        public AgeItemPreset AgePreset { get; set; }

        /// <summary>
        /// 髪型属性
        /// </summary>
        public HairItemPreset HairPreset { get; set; }

        /// <summary>
        /// 帽子属性
        /// </summary>
        public HatItemPreset HatPreset { get; set; }

        /// <summary>
        /// 上半身属性
        /// </summary>
        public UpperItemPreset UpperPreset { get; set; }

        /// <summary>
        /// 下半身属性
        /// </summary>
        public LowerItemPreset LowerPreset { get; set; }

        /// <summary>
        /// メガネ属性
        /// </summary>
        public GlassesItemPreset GlassesPreset { get; set; }

        /// <summary>
        /// ひげ属性
        /// </summary>
        public BeardItemPreset BeardPreset { get; set; }

        /// <summary>
        /// マスク属性
        /// </summary>
        public FaceMaskItemPreset FaceMaskPreset { get; set; }

        /// <summary>
        /// 日時プリセット
        /// </summary>
        public DatetimeItemPreset DatetimePreset { get; set; }

        /// <summary>
        /// カメラ選択プリセット
        /// </summary>
        public List<CameraItemSelectPreset> CameraSelectPreset { get; set; }

        /// <summary>
        /// 選択した時刻情報
        /// </summary>
        public string IncludeDatetime { get; set; }

        /// <summary>
        /// 選択したカメラ情報
        /// </summary>
        public string IncludeCamera { get; set; }

        /// <summary>
        /// バック設定情報
        /// </summary>
        public BagItemPreset BagPreset { get; set; }

        /// <summary>
        /// 靴設定
        /// </summary>
        public ShoesItemPreset ShoesPreset { get; set; }

        /// <summary>
        /// ナンバープレート設定
        /// </summary>
        public LPRItemPreset LPRPreset { get; set; }

        /// <summary>
        /// 文字認識設定
        /// </summary>
        public Class.OCR.OCRItemPreset OCRPreset { get; set; }

        /// <summary>
        /// コンテナ設定
        /// </summary>
        public Class.Container.ContainerItemPreset ContainerPreset { get; set; }

        /// <summary>
        /// 関心領域設定
        /// </summary>
        public Class.SearchInterest.InterestAreaSearchItemPreset InterestAreaSearchPreset { get; set; }

        /// <summary>
        /// 自由検索（文章）
        /// </summary>
        public ThumbnailSearchPlugin.Models.Class.FreeTextPreset FreeTextPreset { get; set; }

        /// <summary>
        /// 時間帯
        /// </summary>
        public bool TimeSlotPreset { get; set; }

        /// <summary>
        /// 解放処理管理変数
        /// </summary>
        private bool _DisposedValue;

        /// <summary>
        /// ユーザブルな属性を解放する。(GenderPreset,AgePreset, HairPreset, HatPreset, UpperPreset, LowerPreset, GlassesPreset, BeardPreset, FaceMaskPreset)
        /// </summary>
        protected void DisposeAttributes()
        {
            // Releases the nine person-attribute presets in a fixed order: each non-null member is
            // disposed and then nulled, so a second call finds them null and skips them. It does
            // not set _DisposedValue, so a subclass that calls it alone can still run the full
            // Dispose later.
            if (GenderPreset != null)
            {
                GenderPreset.Dispose();
                GenderPreset = null;
            }

            if (AgePreset != null)
            {
                AgePreset.Dispose();
                AgePreset = null;
            }

            if (HairPreset != null)
            {
                HairPreset.Dispose();
                HairPreset = null;
            }

            if (HatPreset != null)
            {
                HatPreset.Dispose();
                HatPreset = null;
            }

            if (UpperPreset != null)
            {
                UpperPreset.Dispose();
                UpperPreset = null;
            }

            if (LowerPreset != null)
            {
                LowerPreset.Dispose();
                LowerPreset = null;
            }

            if (GlassesPreset != null)
            {
                GlassesPreset.Dispose();
                GlassesPreset = null;
            }

            if (BeardPreset != null)
            {
                BeardPreset.Dispose();
                BeardPreset = null;
            }

            if (FaceMaskPreset != null)
            {
                FaceMaskPreset.Dispose();
                FaceMaskPreset = null;
            }
        }

        /// <summary>
        /// リソースを解放する
        /// </summary>
        /// <param name="disposing">マネージド オブジェクトを解放かどうか。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Once the flag is set, a repeat call does nothing; with disposing false, it clears
            // nothing either.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    PresetID = null;
                    PresetName = null;

                    //属性
                    if (FacePreset != null)
                    {
                        // Disposed before being nulled; nulling afterwards drops the reference and
                        // lets the null checks skip it on any repeat.
                        FacePreset.Dispose();
                        FacePreset = null;
                    }

                    if (PeoplePreset != null)
                    {
                        PeoplePreset.Dispose();
                        PeoplePreset = null;
                    }

                    if (VehiclePreset != null)
                    {
                        VehiclePreset.Dispose();
                        VehiclePreset = null;
                    }

                    //ユーザブルな属性を解放する。
                    DisposeAttributes();

                    if (DatetimePreset != null)
                    {
                        DatetimePreset.Dispose();
                        DatetimePreset = null;
                    }

                    if (CameraSelectPreset != null)
                    {
                        // Each camera entry is disposed in list order; a null entry throws
                        // NullReferenceException, which leaves later entries undisposed and the
                        // flag unset.
                        foreach (CameraItemSelectPreset o in CameraSelectPreset)
                        {
                            o.Dispose();
                        }
                        // Clear empties the list object itself, so any other reference to this
                        // same list also sees it empty; then this reference is dropped.
                        CameraSelectPreset.Clear();
                        CameraSelectPreset = null;
                    }

                    // Only the members above are cleared; the bag, shoes, LPR, OCR, container,
                    // free-text and interest-area presets and TimeSlotPreset keep their values.
                    IncludeCamera = null;
                    IncludeDatetime = null;
                }
            }

            // Set outside the check, so Dispose(false) also marks the object disposed, and a later
            // Dispose(true) then releases nothing.
            _DisposedValue = true;
        }

        /// <summary>
        /// 利用するリソースを解放する。
        /// </summary>
        public void Dispose()
        {
            // Always passes true, so the first call releases the groups above.
            Dispose(true);
        }
    }
}
