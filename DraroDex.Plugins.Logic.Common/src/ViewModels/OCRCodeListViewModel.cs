/*
 * Maintains a watch list of license plates held on one selected AI server and drives its list
 * screen and its add/edit form. Selecting a server rebuilds the group lists and a private
 * camera-search model. Searches run on one background worker and add results to LicensePlateItems
 * in batches on the UI thread. Client-side sorting re-adds the already loaded items page by page
 * on a second worker. Deleting, saving one item and importing a CSV file each call the server
 * either through a queued message that is waited on (network mode 2) or directly through
 * RequestApi. Every screen reads the same shared state: LicensePlateItems, the single header item
 * whose IsEnableLinkDelete enables deletion, and the LoadedCount and TotalCount progress pair.
 */
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.CSVHelper;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.OCR;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// The list constructor builds every collection, both workers and both commands before InitData
    /// runs. Most members assume that setup has happened. The parameterless constructor does none
    /// of it.
    /// </summary>
    public class OCRCodeListViewModel : ViewModelBase
    {
        /// <summary>
        /// Handlers fill in the camera model through the ref argument. OnServerItemSelectionChanged
        /// passes in null and uses whatever a handler assigns; if no handler assigns one, it gets
        /// null back.
        /// </summary>
        public delegate void OnHandleGetCameraSearchViewModelEventHandler(ref CameraSearchViewModel cameraSearchModel);

        /// <summary>
        /// Signature of the group-change notification. OCRGroups_DataChanged forwards its own
        /// arguments through EventLPRGroupChanged unchanged, whether or not the server matched.
        /// </summary>
        public delegate void NotifyGetGroups(ObservableCollection<OCRGroupItem> data, string serverName);

        /// <summary>
        /// Carries the checked state of the single item whose checkbox changed. It is not the state
        /// of the whole list.
        /// </summary>
        public delegate void NotifyLicensePlateChecked(bool isChecked);

        /// <summary>
        /// Runs BackgroundWorkerSearch_DoWork with a CancellationToken as its argument.
        /// GetLicensePlateFromServer only starts it when it is idle, so a search requested while
        /// another is running is dropped rather than queued.
        /// </summary>
        private BackgroundWorker _BackgroundWorkerSearch;

        // For sort data
        private BackgroundWorker _BackgroundWorkerSortData;

        private CancellationTokenSource _CancellationTokenSource;

        /// <summary>
        /// Public field. When it is non-null, each RefreshGroupData call subscribes
        /// OCRGroups_DataChanged to its OCRGroupsChanged event.
        /// </summary>
        public OCRGroupViewModel GroupViewModel;

        private string _FilterButtonText;

        private string _OCRFilterTip;

        private string _OCRCodeTitle;

        private string _OCRAddNewButtonContent;

        private string _RegisteredOCRWatchlistTitle;

        private string _RegisteredOCRWatchlistFooter;

        /// <summary>
        /// InitData adds one blank placeholder item here. Only index 0 is read, and its
        /// IsEnableLinkDelete flag is what enables the delete link.
        /// </summary>
        private ObservableCollection<LicensePlateItem> _HeaderItems;

        private ObservableCollection<LicensePlateItem> _LicensePlateItems;

        /// <summary>
        /// The item shown in the edit form. Setting it through the property also recomputes the
        /// header's delete flag from the checked items.
        /// </summary>
        private LicensePlateItem _OCRCodeItemSelected;

        /// <summary>
        /// Copy kept for cancelling an edit. CancelDataChanged puts it back into the edited item's
        /// slot in LicensePlateItems and makes it the selection again.
        /// </summary>
        private LicensePlateItem _LicensePlateItemOld;

        private FilterLicensePlateViewModel _FilterLicensePlateVM;

        private CameraSearchViewModel _CameraOCRWatchlistModel;

        /// <summary>
        /// True while the edit form holds unsaved changes. Its setter also marks existing items as
        /// edited.
        /// </summary>
        private bool _IsChangedData;

        /// <summary>
        /// Names offered in the server picker. OpenDefaultAIServerSelected only accepts names found
        /// in this list.
        /// </summary>
        private ObservableCollection<string> _MultiAIServerList;

        /// <summary>
        /// Every request, group load and camera load targets this server. An empty value makes
        /// search and import-display return before any request is sent.
        /// </summary>
        private string _AIServerSelectedItem;

        /// <summary>
        /// The group chosen in the search filter. GetLicensePlateRequest sends its DisplayText, not
        /// its ValueText, as the group name.
        /// </summary>
        private DataItem _SelectedGroupFilter;

        private bool _IsOpenChoicePopup;

        private bool _IsOpenSettingPopup;

        private bool _IsSelectAll;

        private bool _IsDeselectAll;

        /// <summary>
        /// Groups for the edit form's picker. RefreshGroupData rebuilds it with DataItem instances
        /// separate from the filter's list, so the two lists never share objects.
        /// </summary>
        private ObservableCollection<DataItem> _Groups = new ObservableCollection<DataItem>();

        private DataItem _SelectedGroup;
        private LPRGroupViewModel _lprGroupManageVM;

        public bool IsSliderValueChanged
        {
            get;
            set;
        } = false;

        private string _OCRCodeCSVFile;

        private bool _IsImporting = false;

        /// <summary>
        /// Stays Collapsed until a search returns at least one item. DeleteLicensePlates collapses
        /// it again once the list is empty.
        /// </summary>
        private Visibility _IsActiveExportCSV = Visibility.Collapsed;

        /// <summary>
        /// Mirrors IsLoaded: 1.0 while loaded and 0.5 while a load or sort is running.
        /// </summary>
        private double _GridResultOpacity;

        // For Loaded items
        private bool _GridResultEnable;

        private bool _IsLoaded = true;

        /// <summary>
        /// Number of items added to LicensePlateItems so far in the current load. It rises batch by
        /// batch toward TotalCount.
        /// </summary>
        private int _LoadedCount = 0;

        /// <summary>
        /// Number of items the current load will add. Adds and deletes adjust it together with
        /// LoadedCount.
        /// </summary>
        private int _TotalCount;

        private bool _IsNotPopup = true;

        private string _RegistrationPlateTitle;

        private bool _IsEnableFeatureItem;

        private bool _IsNewRegistration = true;

        // For sort data
        private DataGridColumn _CurrentSortColumn;

        private bool _IsOCRCodeListScreen = true;

        /// <summary>
        /// When true, GetLicensePlateRequest leaves out every filter and resets the flag. Only the
        /// next request built is affected.
        /// </summary>
        private bool isSavingNewItem = false;

        /// <summary>
        /// When set, the end of a search reselects the list item with the same PlateListID.
        /// ClearDataAndClose deep-copies it back into the selection.
        /// </summary>
        private LicensePlateItem _OCRCodeItemOld;

        private bool IsCheckedChangeData = true;

        private bool _HasItemChecked = false;

        private int _LicensePlateItemsSelected;

        private string _FilterCategorySelected;

        /// <summary>
        /// The sort direction flag. False, its starting value, makes GetLicensePlateSortData sort
        /// descending.
        /// </summary>
        private bool _IsFilterSortAsc = false;

        private string _OCRLicensePlateFilterTip = string.Empty;

        /// <summary>
        /// Keys match the case labels in GetLicensePlateSortData and values are display labels. A
        /// missing resource becomes an empty label instead of null. The values are read from
        /// CurrentUser once, when the instance is built.
        /// </summary>
        public Dictionary<string, string> ListFilterCategory { get; set; } = new Dictionary<string, string>()
        {
            {"OCRCode", DraroDexFactory.CurrentUser.OCRCodeDisplayName},
            {"GroupName", Properties.Resources.Group ?? ""},
            {"ExpireDate", Properties.Resources.ValidityPeriod ?? ""},
        };

        /// <summary>
        /// Raised after a server change has rebuilt CameraOCRWatchlistModel, so that the host can
        /// rebind to the new object.
        /// </summary>
        public event Action OnHandleUpdateCameraSearchDataContext;

        /// <summary>
        /// Asked for the camera-search model each time the server changes. See the delegate for the
        /// ref protocol.
        /// </summary>
        public event OnHandleGetCameraSearchViewModelEventHandler OnHandleGetCameraSearchViewModel;

        /// <summary>
        /// Receives every group change seen by OCRGroups_DataChanged, including changes for servers
        /// other than the selected one.
        /// </summary>
        public event NotifyGetGroups EventLPRGroupChanged;

        /// <summary>
        /// Raised at the end of LicensePlateItem_Checked, after the header flag and the selected
        /// count have been updated.
        /// </summary>
        public event NotifyLicensePlateChecked LicensePlateItemChecked;

        public ICommand SaveCommand { get; set; }

        public ICommand CloseCodeEditCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// These titles are formatted again on every read, so a change to the user's display name
        /// shows up on the next binding refresh.
        /// </summary>
        public string OCRRegistrationTitle => string.Format(Resources.OCRRegistrationTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
        public string OCRNewLicensePlateTitle => string.Format(Resources.OCRNewLicensePlateTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName);

        public string OCRRegisteredLicensePlates => string.Format(Resources.OCRRegisteredLicensePlates, DraroDexFactory.CurrentUser.OCRCodeDisplayName);

        public string OCRNumberOfRegisteredLicensePlateTitle => string.Format(Resources.OCRNumberOfRegisteredLicensePlateTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName);

        public bool IsCancelSearchRequest { get; set; }

        public string FilterButtonText
        {
            get
            {
                return _FilterButtonText;
            }

            set
            {
                _FilterButtonText = value;
                OnPropertyChanged(nameof(FilterButtonText));
            }
        }

        public string OCRFilterTip
        {
            get
            {
                return _OCRFilterTip;
            }

            set
            {
                _OCRFilterTip = value;
                OnPropertyChanged(nameof(OCRFilterTip));
            }
        }

        public string OCRCodeTitle
        {
            get { return _OCRCodeTitle; }

            set
            {
                _OCRCodeTitle = value;
                OnPropertyChanged(nameof(OCRCodeTitle));
            }
        }

        public string OCRAddNewButtonContent
        {
            get
            {
                return _OCRAddNewButtonContent;
            }

            set
            {
                _OCRAddNewButtonContent = value;
                OnPropertyChanged(nameof(OCRAddNewButtonContent));
            }
        }

        public string RegisteredOCRWatchlistTitle
        {
            get
            {
                return _RegisteredOCRWatchlistTitle;
            }

            set
            {
                _RegisteredOCRWatchlistTitle = value;
                OnPropertyChanged(nameof(RegisteredOCRWatchlistTitle));
            }
        }

        public string RegisteredOCRWatchlistFooter
        {
            get
            {
                return _RegisteredOCRWatchlistFooter;
            }

            set
            {
                _RegisteredOCRWatchlistFooter = value;
                OnPropertyChanged(nameof(RegisteredOCRWatchlistFooter));
            }
        }

        public ObservableCollection<LicensePlateItem> HeaderItems
        {
            get { return _HeaderItems; }

            set
            {
                _HeaderItems = value;
                OnPropertyChanged(nameof(HeaderItems));
            }
        }

        public ObservableCollection<LicensePlateItem> LicensePlateItems
        {
            get { return _LicensePlateItems; }

            set
            {
                _LicensePlateItems = value;
                OnPropertyChanged(nameof(LicensePlateItems));
            }
        }

        public LicensePlateItem OCRCodeItemSelected
        {
            get
            {
                return _OCRCodeItemSelected;
            }

            set
            {
                _OCRCodeItemSelected = value;
                OnPropertyChanged(nameof(OCRCodeItemSelected));

                // The guard keeps the setter safe on an instance built with the parameterless
                // constructor or after Dispose, where these collections are null.
                if (HeaderItems != null && HeaderItems.Any() && LicensePlateItems != null)
                {
                    // Only a checked checkbox counts here. Merely selecting a row does not enable
                    // delete.
                    HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked);
                }
            }
        }

        public LicensePlateItem LicensePlateItemOld
        {
            get { return _LicensePlateItemOld; }

            set
            {
                _LicensePlateItemOld = value;
                OnPropertyChanged(nameof(LicensePlateItemOld));
            }
        }

        public FilterLicensePlateViewModel FilterLicensePlateVM
        {
            get { return _FilterLicensePlateVM; }

            set
            {
                _FilterLicensePlateVM = value;
                OnPropertyChanged(nameof(FilterLicensePlateVM));
            }
        }

        public CameraSearchViewModel CameraOCRWatchlistModel
        {
            get { return _CameraOCRWatchlistModel; }

            set
            {
                _CameraOCRWatchlistModel = value;
                OnPropertyChanged(nameof(CameraOCRWatchlistModel));
            }
        }

        public bool IsChangedData
        {
            get
            {
                return _IsChangedData;
            }

            set
            {
                _IsChangedData = value;
                // Only items that already have a server PlateListID are marked Edit. A new item
                // keeps its current ModifiedTextType, so SaveDataChanged still takes the add
                // branch for it.
                if (_IsChangedData && OCRCodeItemSelected != null &&
                    !string.IsNullOrEmpty(OCRCodeItemSelected.PlateListID))
                {
                    OCRCodeItemSelected.ModifiedTextType = Constants.ModifiedType.Edit.ToString();
                }

                OnPropertyChanged(nameof(IsChangedData));
            }
        }

        public ObservableCollection<string> MultiAIServerList
        {
            get { return _MultiAIServerList; }

            set
            {
                _MultiAIServerList = value;
                OnPropertyChanged(nameof(MultiAIServerList));
            }
        }

        public string AIServerSelectedItem
        {
            get { return _AIServerSelectedItem; }

            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged(nameof(AIServerSelectedItem));
                // Runs on every assignment, even when the value is unchanged, so setting the same
                // server again reloads groups and cameras. A null or empty value returns at once
                // inside the handler.
                OnServerItemSelectionChanged(_AIServerSelectedItem);
            }
        }

        public DataItem SelectedGroupFilter
        {
            get
            {
                return _SelectedGroupFilter;
            }

            set
            {
                _SelectedGroupFilter = value;
                OnPropertyChanged(nameof(SelectedGroupFilter));
            }
        }

        public bool IsOpenChoicePopup
        {
            get { return _IsOpenChoicePopup; }

            set
            {
                _IsOpenChoicePopup = value;
                OnPropertyChanged(nameof(IsOpenChoicePopup));
            }
        }

        public bool IsOpenSettingPopup
        {
            get { return _IsOpenSettingPopup; }

            set
            {
                _IsOpenSettingPopup = value;
                OnPropertyChanged(nameof(IsOpenSettingPopup));
            }
        }

        public bool IsSelectAll
        {

            get => _IsSelectAll;
            set
            {
                _IsSelectAll = value;
                OnPropertyChanged(nameof(IsSelectAll));
                // OnModeChanged checks or unchecks every item and keeps Select all and Deselect
                // all mutually exclusive.
                OnModeChanged(nameof(IsSelectAll), value);
            }
        }

        public bool IsDeselectAll
        {
            get => _IsDeselectAll;
            set
            {
                _IsDeselectAll = value;
                OnPropertyChanged(nameof(IsDeselectAll));
                // Setting this to true clears Select all and unchecks every item. Setting it to
                // false leaves the items as they are.
                OnModeChanged(nameof(IsDeselectAll), value);
            }
        }

        public ObservableCollection<DataItem> Groups
        {
            get { return _Groups; }

            set
            {
                _Groups = value;
                OnPropertyChanged(nameof(Groups));
            }
        }

        public DataItem SelectedGroup
        {
            get { return _SelectedGroup; }

            set
            {
                _SelectedGroup = value;
                OnPropertyChanged(nameof(SelectedGroup));
                // The chosen group is copied by display name into the edited item. A null
                // selection clears the item's GroupName, so the picker and the item always agree.
                if (OCRCodeItemSelected != null)
                {
                    if (value != null)
                    {
                        OCRCodeItemSelected.GroupName = _SelectedGroup.DisplayText;
                    }
                    else
                    {
                        OCRCodeItemSelected.GroupName = null;
                    }
                }
            }
        }

        public LPRGroupViewModel LPRGroupManageVM
        {
            get { return _lprGroupManageVM; }

            set
            {
                _lprGroupManageVM = value;
                OnPropertyChanged(nameof(LPRGroupManageVM));
            }
        }

        public bool IsImporting
        {
            get
            {
                return _IsImporting;
            }

            set
            {
                _IsImporting = value;
                OnPropertyChanged(nameof(IsImporting));
            }
        }

        public string OCRCodeCSVFile
        {
            get
            {
                return _OCRCodeCSVFile;
            }

            set
            {
                _OCRCodeCSVFile = value;
                OnPropertyChanged(nameof(OCRCodeCSVFile));
            }
        }

        public Visibility IsActiveExportCSV
        {
            get
            {
                return _IsActiveExportCSV;
            }

            set
            {
                _IsActiveExportCSV = value;
                OnPropertyChanged(nameof(IsActiveExportCSV));
            }
        }

        /// <summary>
        /// One flag drives three bound values. For example, false gives GridResultEnable false and
        /// GridResultOpacity 0.5, and true restores 1.0.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return _IsLoaded;
            }

            set
            {
                _IsLoaded = value;
                GridResultEnable = value;
                if (value)
                {
                    GridResultOpacity = 1.0d;
                }
                else
                {
                    // 50% transparent
                    GridResultOpacity = 0.50d;
                }

                OnPropertyChanged(nameof(IsLoaded));
                OnPropertyChanged(nameof(GridResultEnable));
                OnPropertyChanged(nameof(GridResultOpacity));
            }
        }

        public double GridResultOpacity
        {
            get
            {
                return _GridResultOpacity;
            }

            set
            {
                _GridResultOpacity = value;
                OnPropertyChanged(nameof(GridResultOpacity));
            }
        }

        public bool GridResultEnable
        {
            get
            {
                return _GridResultEnable;
            }

            set
            {
                _GridResultEnable = value;
                OnPropertyChanged(nameof(GridResultEnable));
            }
        }

        public int LoadedCount
        {
            get
            {
                return _LoadedCount;
            }

            set
            {
                _LoadedCount = value;
                OnPropertyChanged(nameof(LoadedCount));
            }
        }

        public int TotalCount
        {
            get
            {
                return _TotalCount;
            }

            set
            {
                _TotalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }

        public bool IsNotPopup
        {
            get
            {
                return _IsNotPopup;
            }

            set
            {
                _IsNotPopup = value;
                OnPropertyChanged(nameof(IsNotPopup));
            }
        }

        public string RegistrationPlateTitle
        {
            get
            {
                return _RegistrationPlateTitle;
            }

            set
            {
                _RegistrationPlateTitle = value;
                OnPropertyChanged(nameof(RegistrationPlateTitle));
            }
        }

        public bool IsEnableFeatureItem
        {
            get
            {
                return _IsEnableFeatureItem;
            }

            set
            {
                _IsEnableFeatureItem = value;
                OnPropertyChanged(nameof(IsEnableFeatureItem));
            }
        }

        public bool IsNewRegistration
        {
            get
            {
                return _IsNewRegistration;
            }

            set
            {
                _IsNewRegistration = value;
                OnPropertyChanged(nameof(IsNewRegistration));
            }
        }

        public DataGridColumn CurrentSortColumn
        {
            get { return _CurrentSortColumn; }

            set
            {
                _CurrentSortColumn = value;
                OnPropertyChanged(nameof(CurrentSortColumn));
            }
        }

        public bool IsOCRCodeListScreen
        {
            get { return _IsOCRCodeListScreen; }

            set
            {
                _IsOCRCodeListScreen = value;
                OnPropertyChanged(nameof(IsOCRCodeListScreen));
            }
        }

        public LicensePlateItem OCRCodeItemOld
        {
            get
            {
                return _OCRCodeItemOld;
            }

            set
            {
                _OCRCodeItemOld = value;
                OnPropertyChanged(nameof(OCRCodeItemOld));
            }
        }

        public bool HasItemChecked
        {
            get => _HasItemChecked;

            set
            {
                _HasItemChecked = value;
                OnPropertyChanged(nameof(HasItemChecked));
            }
        }

        public int LicensePlateItemsSelected
        {
            get => _LicensePlateItemsSelected;

            set
            {
                _LicensePlateItemsSelected = value;
                OnPropertyChanged(nameof(LicensePlateItemsSelected));
            }
        }

        public string FilterCategorySelected
        {
            get => _FilterCategorySelected;
            set
            {
                _FilterCategorySelected = value;
                OnPropertyChanged(nameof(FilterCategorySelected));
            }
        }

        public bool IsFilterSortAsc
        {
            get => _IsFilterSortAsc;

            set
            {
                _IsFilterSortAsc = value;
                OnPropertyChanged(nameof(IsFilterSortAsc));
            }
        }

        public string OCRLicensePlateFilterTip
        {
            get { return _OCRLicensePlateFilterTip; }
            set
            {
                _OCRLicensePlateFilterTip = value;
                OnPropertyChanged(nameof(OCRLicensePlateFilterTip));
            }
        }

        /// <summary>
        /// Builds the collections, server list, titles, workers and commands, then calls InitData.
        /// A null serverList leaves an empty server list.
        /// </summary>
        public OCRCodeListViewModel(List<string> serverList)
        {
            // The fields start null at this point, so these checks always create the collections.
            // The empty server list is replaced just below when serverList is given.
            if (_LicensePlateItems == null)
            {
                _LicensePlateItems = new ObservableCollection<LicensePlateItem>();
            }

            if (_HeaderItems == null)
            {
                _HeaderItems = new ObservableCollection<LicensePlateItem>();
            }

            if (_MultiAIServerList == null)
            {
                _MultiAIServerList = new ObservableCollection<string>();
            }

            if (serverList != null)
            {
                // Copies the incoming names into a new collection, so later changes to the
                // caller's list are not seen here.
                _MultiAIServerList = new ObservableCollection<string>(serverList);
            }

            OCRFilterTip = string.Format(Resources.OCRFilterTip, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
            OCRAddNewButtonContent = string.Format(Resources.RegistrationPlateTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName);

            FilterLicensePlateVM = new FilterLicensePlateViewModel();
            OCRCodeTitle = DraroDexFactory.CurrentUser.OCRCodeDisplayName;
            RegistrationPlateTitle = string.Format(Resources.RegistrationPlateTitle, OCRCodeTitle);
            RegisteredOCRWatchlistTitle = string.Format(Resources.RegisteredOCRWatchlistTitle, OCRCodeTitle);
            RegisteredOCRWatchlistFooter = string.Format(Resources.RegisteredOCRWatchlistFooter, OCRCodeTitle);

            // when user click to Search Button
            _BackgroundWorkerSearch = new BackgroundWorker();
            // Lets the worker accept cancellation requests. The search itself stops on the
            // CancellationToken passed as its argument.
            _BackgroundWorkerSearch.WorkerSupportsCancellation = true;
            _BackgroundWorkerSearch.DoWork += BackgroundWorkerSearch_DoWork;
            _BackgroundWorkerSearch.RunWorkerCompleted += BackgroundWorkerSearch_RunWorkerCompleted;

            // when user call to SortHeader Event
            _BackgroundWorkerSortData = new BackgroundWorker();
            // The sort worker takes a List<object>: a CancellationToken at index 0 and the
            // collection to show at index 1.
            _BackgroundWorkerSortData.WorkerSupportsCancellation = true;
            _BackgroundWorkerSortData.DoWork += BackgroundWorkerSort_InProgress;
            _BackgroundWorkerSortData.RunWorkerCompleted += BackgroundWorkerSort_WorkerCompleted;
            // The command can always run. SaveOCRCode only closes the form when SaveDataChanged
            // returns true.
            SaveCommand = new RelayCommand<object>(param => true, param => SaveOCRCode(param));

            CancelCommand = new RelayCommand<object>(param => true, param => CancelUC(param));

            // Must run after the collections exist, because InitData adds to HeaderItems and sets
            // IsDeselectAll, which walks LicensePlateItems.
            InitData();
        }

        /// <summary>
        /// Resets the form flags and the default sort category, then adds the header placeholder.
        /// Each call adds one more placeholder, but only HeaderItems[0] is ever read.
        /// </summary>
        public void InitData()
        {
            IsChangedData = false;
            IsEnableFeatureItem = false;
            IsNewRegistration = false;
            // Goes through OnModeChanged, which clears Select all, unchecks every item (none yet
            // at construction) and sets LicensePlateItemsSelected to 0.
            IsDeselectAll = true;

            // Makes sorting use LicensePlateNumber by default, matching the first key of
            // ListFilterCategory.
            FilterCategorySelected = "OCRCode";

            OCRLicensePlateFilterTip = string.Format(Resources.OCRLicensePlateFilterTip,
                DraroDexFactory.CurrentUser.OCRCodeDisplayName);

            HeaderItems.Add(new LicensePlateItem());
        }

        /// <summary>
        /// Leaves every collection, both workers and both commands unset, and does not run
        /// InitData.
        /// </summary>
        public OCRCodeListViewModel()
        {
        }

        /// <summary>
        /// Rebuilds the filter's group list only when the change belongs to the selected server and
        /// data is not null. The new list is sorted by name and the previous filter choice is kept
        /// by name.
        /// </summary>
        public void OCRGroups_DataChanged(ObservableCollection<OCRGroupItem> data, string serverName)
        {
            DataItem preGroupSelected = SelectedGroupFilter;
            if (AIServerSelectedItem != null && AIServerSelectedItem.Equals(serverName))
            {
                if (data != null)
                {
                    List<DataItem> groups = new List<DataItem>();
                    foreach (var groupItem in data)
                    {
                        groups.Add(new DataItem
                        {
                            DisplayText = groupItem.GroupName,
                            ValueText = groupItem.GroupId,
                        });
                    }

                    // Sorts by group name with the default string comparer. Groups with the same
                    // name keep their incoming order.
                    groups = groups.OrderBy(x => x.DisplayText).ToList();
                    FilterLicensePlateVM.Groups = new ObservableCollection<DataItem>(groups);
                    // The new DataItem objects never match the old reference, so the previous
                    // choice is found again by DisplayText. When no match is found,
                    // SelectedGroupFilter keeps the old object.
                    if (preGroupSelected != null)
                    {
                        var item = FilterLicensePlateVM.Groups.FirstOrDefault(x =>
                            x.DisplayText.Equals(preGroupSelected.DisplayText));
                        if (item != null)
                        {
                            SelectedGroupFilter = item;
                        }
                    }
                }
            }

            // Forwarded in every case, even when the server did not match or data was null.
            EventLPRGroupChanged?.Invoke(data, serverName);
        }

        /// <summary>
        /// Called by each item when its checkbox changes. It updates the header's delete flag,
        /// HasItemChecked and LicensePlateItemsSelected, then notifies listeners.
        /// </summary>
        public void LicensePlateItem_Checked(bool isChecked)
        {
            if (HeaderItems == null || !HeaderItems.Any())
            {
                return;
            }
            if (isChecked)
            {
                // A newly checked item is enough to enable delete, so no scan is needed.
                HeaderItems[0].IsEnableLinkDelete = true;
            }
            else
            {
                // After an uncheck, the list is scanned, because other items may still be checked.
                HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked);
            }

            HasItemChecked = HeaderItems.Any(x => x.IsEnableLinkDelete);
            // Counts all checked items again instead of adding or subtracting one. This keeps the
            // value right after select-all or after rows are removed.
            LicensePlateItemsSelected = LicensePlateItems.Where(x => x.IsChecked).ToList().Count;
            LicensePlateItemChecked?.Invoke(isChecked);
        }

        /// <summary>
        /// Selects the server only when it is in MultiAIServerList. Selecting it triggers the full
        /// group and camera reload through the AIServerSelectedItem setter.
        /// </summary>
        public void OpenDefaultAIServerSelected(string serverName)
        {
            if (MultiAIServerList != null && MultiAIServerList.Count > 0
                                          && !string.IsNullOrEmpty(serverName) &&
                                          MultiAIServerList.Contains(serverName))
            {
                AIServerSelectedItem = serverName;
            }
        }

        /// <summary>
        /// Builds a private camera-search model for the server. The copy is cut down to cameras
        /// that support this menu, its map items are filtered to those cameras, and each
        /// supported-camera change is made to mark the form as changed.
        /// </summary>
        private void InitializeCameraSearchSupportOCR(CameraSearchViewModel cameraSearchModel, string serverName)
        {
            if (cameraSearchModel == null)
            {
                return;
            }

            // Works on a deep copy, so that changes for this screen never reach the model owned by
            // the handler.
            CameraOCRWatchlistModel = (CameraSearchViewModel)Utilities.DeepCopy(cameraSearchModel);
            CameraOCRWatchlistModel.IsExpandMapContainer = false;
            CameraOCRWatchlistModel.CameraBorderthickness = Constants.FilterBorderThicknessStyle.Both;
            CameraOCRWatchlistModel.CreateCameraSupportedList(Constants.PluginWorkspaceType.OCRWatchlistMenu, Constants.SystemType.Genesis, serverName);
            // Starts from zero selected cameras, so the copy does not carry over a selection from
            // the source model.
            CameraOCRWatchlistModel.TotalCameraSelected = 0;

            List<CameraViewModel> lstCameraInfo = new List<CameraViewModel>();
            // Flattens every server's cameras into one list, which is used for the count and for
            // the map filter.
            foreach (ServerViewModel serverViewModel in CameraOCRWatchlistModel.Servers)
            {
                foreach (CameraViewModel cam in serverViewModel.CameraInfo)
                {
                    lstCameraInfo.Add(cam);
                }
            }

            // Shows the resource label followed by the camera count in parentheses. For example,
            // two servers with 5 and 7 cameras give a count of 12.
            CameraOCRWatchlistModel.AvailableCameraText = string.Format("{0} ({1})", Properties.Resources.AvailableCameras, lstCameraInfo.Count);

            // Handle event in OCR list
            foreach (var supportedCameraModel in CameraOCRWatchlistModel.SupportedCameraList)
            {
                // Any change to a supported camera marks the form as changed, which lets a
                // camera-only edit be saved.
                supportedCameraModel.OnHandleSupportedCameraChange += SupportedCameraItemChanged;
            }

            // Load map item
            LoadMapItemByCamera(lstCameraInfo);

            // Display camera search by group/camera selected
            CameraOCRWatchlistModel.DisplaySelectedCamera(true);
        }

        /// <summary>
        /// Keeps only the map items that contain at least one camera from lstCameraInfo, each at
        /// most once. For example, an item holding cameras A and B, where only B is listed, is kept
        /// once.
        /// </summary>
        private void LoadMapItemByCamera(List<CameraViewModel> lstCameraInfo)
        {
            if (CameraOCRWatchlistModel.MaplocationItemList != null)
            {
                List<MapItemViewModel> mapItemViewModels = new List<MapItemViewModel>();
                foreach (var item in CameraOCRWatchlistModel.MaplocationItemList)
                {
                    foreach (var mapCameraItem in item.CameraItems)
                    {
                        // Once a map item has been kept, its remaining cameras are skipped, so it
                        // is never added twice.
                        if (mapItemViewModels.Any(a => a.MapItemID.Equals(item.MapItemID)))
                        {
                            continue;
                        }

                        var camInMapItem = lstCameraInfo.FirstOrDefault(a => a.CameraId.Equals(mapCameraItem.CameraId));
                        if (camInMapItem != null)
                        {
                            mapItemViewModels.Add(item);
                        }
                    }
                }

                // Replaces the collection instead of editing it, so bindings see a single change.
                CameraOCRWatchlistModel.MaplocationItemList = new ObservableCollection<MapItemViewModel>(mapItemViewModels);
            }
        }

        /// <summary>
        /// Subscribed to each supported camera in InitializeCameraSearchSupportOCR.
        /// </summary>
        public void SupportedCameraItemChanged()
        {
            IsChangedData = true;
        }

        /// <summary>
        /// Hands the token to the search worker. If a search is already running, the call does
        /// nothing, and any exception from starting the worker is logged.
        /// </summary>
        public void GetLicensePlateFromServer(CancellationToken token)
        {
            try
            {
                if (!_BackgroundWorkerSearch.IsBusy)
                {
                    _BackgroundWorkerSearch.RunWorkerAsync(token);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds the search request from the filter. When isSavingNewItem is set, it sends no
        /// filters and clears the flag.
        /// </summary>
        private GetLicensePlateRequest GetLicensePlateRequest()
        {
            GetLicensePlateRequest request = new GetLicensePlateRequest();
            // The app type is sent as the lower-case enum name.
            request.AppType = Constants.SystemType.Genesis.ToString().ToLower();

            if (!isSavingNewItem)
            {
                if (!string.IsNullOrWhiteSpace(FilterLicensePlateVM.LicensePlateNumber))
                {
                    // Blank or whitespace-only text sends no plate filter. Otherwise the text is
                    // trimmed.
                    request.LicensePlateNumber = FilterLicensePlateVM.LicensePlateNumber.Trim();
                }

                if (FilterLicensePlateVM.SearchWithExpireDate)
                {
                    DateTime result = default(DateTime);

                    // The nullable date is turned into text and parsed back with the default date
                    // format. When the text does not match that format, the request is sent
                    // without ExpireDate.
                    if (FilterLicensePlateVM.ExpireDate.HasValue &&
                        DateTime.TryParseExact(FilterLicensePlateVM.ExpireDate.ToString(),
                            Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture, DateTimeStyles.None,
                            out result))
                    {
                        // The server-local date is converted to UTC and sent as "yyyy-MM-dd HH:mm"
                        // in the invariant culture.
                        request.ExpireDate =
                            Utilities.ConvertServerTimeToUTCTime(result)
                                .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    }
                }

                if (SelectedGroupFilter != null)
                {
                    request.GroupName = SelectedGroupFilter.DisplayText;
                }
            }
            else
            {
                isSavingNewItem = false;
            }


            return request;
        }

        /// <summary>
        /// Reloads the list after an import with all filters cleared and shows at most recordNumber
        /// items, capped at 1000. For example, 1500 becomes 1000, and a server reply of 1200 plates
        /// then shows 1000.
        /// </summary>
        public void DisplayOCRCodeListAfterImport(int recordNumber)
        {
            try
            {
                // clear filter data
                FilterLicensePlateVM.LicensePlateNumber = string.Empty;
                FilterLicensePlateVM.SearchWithExpireDate = false;
                // Cleared before the request is built, so GetLicensePlateRequest sends no group
                // name.
                SelectedGroupFilter = null;
                int numberItemDisplay = 0;
                // Caps the display limit. Items past the limit are read from the reply but not
                // added.
                recordNumber = recordNumber > 1000 ? 1000 : recordNumber;

                // Invoke is synchronous, so the grid is disabled before any request is sent.
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        IsLoaded = false;
                        FilterButtonText = Resources.Cancel;
                    });
                LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                // With no server selected, the method returns here. The finally below still runs.
                if (string.IsNullOrEmpty(AIServerSelectedItem))
                    return;
                GetLicensePlateResponse response = null;

                Guid newMessageId = Guid.NewGuid();
                // In network mode 2, the request becomes a message that is added to the shared
                // message list, sent, and then waited on. The reply is looked up by its message
                // id.
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage thisMessage = new iAGMessage();
                    thisMessage.MessageId = newMessageId;
                    thisMessage.ApiName = "GetLicensePlateList";
                    thisMessage.Request = GetLicensePlateRequest();
                    thisMessage.ServerName = AIServerSelectedItem;

                    DraroDexFactory.DraroDexMessage.Add(thisMessage);
                    DraroDexFactory.SendRequestTo3rdServerCB(thisMessage);

                    // The message is removed from DraroDexMessage only when a reply arrived.
                    // With no reply, response stays null and the caller treats it as empty or
                    // failed.
                    Utilities.WaitForReceiveRespone(thisMessage, 1800);
                    iAGMessage theResponseMessage = Utilities.GetProgressingMessage(newMessageId);
                    if (theResponseMessage != null && theResponseMessage.Response != null)
                    {
                        response =
                            JsonConvert.DeserializeObject<GetLicensePlateResponse>(theResponseMessage.Response
                                .ToString());
                        DraroDexFactory.DraroDexMessage.Remove(thisMessage);
                    }
                }
                else
                {
                    // The direct path. The first GetLicensePlateRequest call also clears
                    // isSavingNewItem when it was set.
                    response = RequestApi.GetInstance().GetLicensePlateList(GetLicensePlateRequest(),
                        AIServerSelectedItem, null);
                }

                if (response != null && response.ResultBody != null && response.ResultBody.LicensePlateList != null)
                {
                    var licensePlates = response.ResultBody.LicensePlateList;
                    int count = 0;
                    foreach (LicensePlateDetailResponse licensePlateResponse in licensePlates)
                    {
                        LicensePlateItem plateItem = new LicensePlateItem();
                        plateItem.PlateListID = licensePlateResponse.PlateListID;
                        plateItem.LicensePlateNumber = licensePlateResponse.LicensePlateNumber;
                        plateItem.GroupName = licensePlateResponse.GroupName;
                        plateItem.Remarks = licensePlateResponse.Remarks;

                        // The reply date is parsed in the invariant culture and shown in server
                        // time with the default format. A missing or unparsable date leaves
                        // ExpireDate null.
                        if (!string.IsNullOrEmpty(licensePlateResponse.ExpireDate) && DateTime.TryParse(
                                licensePlateResponse.ExpireDate, CultureInfo.InvariantCulture, DateTimeStyles.None,
                                out DateTime result))
                        {
                            plateItem.ExpireDate = Utilities.ConvertUTCTimeToServerTime(result).ToString(
                                Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture);
                        }

                        // True exactly when a date was parsed above.
                        plateItem.IsExpiredDateItem = plateItem.ExpireDate != null;
                        plateItem.DeleteType = licensePlateResponse.DeleteType;
                        plateItem.MultiAIServerName = AIServerSelectedItem;
                        // The checkbox handler and the Add run on the UI thread, because
                        // LicensePlateItems is bound there. Every item is subscribed, including
                        // items past the limit that are not added.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            plateItem.LicensePlateItemChecked += LicensePlateItem_Checked;
                            if (count < recordNumber)
                            {
                                numberItemDisplay++;
                                LicensePlateItems.Add(plateItem);
                            }
                        });
                        // Counts every reply item, so items past recordNumber are skipped by the
                        // check above.
                        count++;
                    }
                }

                // An empty result, whether from a null reply, no plates or no server reply, shows
                // the try-again message.
                if (LicensePlateItems.Count == 0)
                { 
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.Show(Properties.Resources.TrySearchAgainMessage, string.Empty,
                            Constants.MessageLayoutType.OKLayout, null, false, null, false);
                    });
                }

                // For example, recordNumber 500 with a reply of 300 plates gives LoadedCount 300
                // and TotalCount 500.
                LoadedCount = numberItemDisplay;
                TotalCount = recordNumber > 1000 ? 1000 : recordNumber;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // The arguments -1, -1 ask Windows to trim the process working set after the load.
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
        }

        /// <summary>
        /// Worker-thread body of a search. It resets the progress state, fetches plates the same
        /// two ways as the import reload, sets up CSV export, and streams the results in through
        /// FillDataToList. e.Result is true unless an exception escapes.
        /// </summary>
        private void BackgroundWorkerSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // The token passed by GetLicensePlateFromServer. FillDataToList checks it for each
            // item.
            CancellationToken token = (CancellationToken)e.Argument;

            try
            {
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        IsLoaded = false;
                        LoadedCount = 0;
                        TotalCount = 0;
                        FilterButtonText = Resources.Cancel;
                    });
                // Runs OnModeChanged, which unchecks every item in the old collection before it is
                // replaced just below.
                IsSelectAll = false;
                HasItemChecked = false;
                LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                if (string.IsNullOrEmpty(AIServerSelectedItem))
                    return;
                GetLicensePlateResponse response = null;

                Guid newMessageId = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage thisMessage = new iAGMessage();
                    thisMessage.MessageId = newMessageId;
                    thisMessage.ApiName = "GetLicensePlateList";
                    thisMessage.Request = GetLicensePlateRequest();
                    thisMessage.ServerName = AIServerSelectedItem;

                    DraroDexFactory.DraroDexMessage.Add(thisMessage);
                    DraroDexFactory.SendRequestTo3rdServerCB(thisMessage);

                    Utilities.WaitForReceiveRespone(thisMessage, 1800);
                    iAGMessage theResponseMessage = Utilities.GetProgressingMessage(newMessageId);
                    if (theResponseMessage != null && theResponseMessage.Response != null)
                    {
                        response =
                            JsonConvert.DeserializeObject<GetLicensePlateResponse>(theResponseMessage.Response
                                .ToString());
                        DraroDexFactory.DraroDexMessage.Remove(thisMessage);
                    }
                }
                else
                {
                    response = RequestApi.GetInstance().GetLicensePlateList(GetLicensePlateRequest(),
                        AIServerSelectedItem, null);
                }

                if (response != null && response.ResultBody != null && response.ResultBody.LicensePlateList != null)
                {

                    // Enable Export CSV if any item that filtered
                    if (response.ResultBody.LicensePlateList.Count > 0)
                    {
                        // Export is offered only when the filtered reply is not empty.
                        // CSVExportRequest.OCRRequest stores a request with the same filters for
                        // the export.
                        IsActiveExportCSV = Visibility.Visible;
                        // This second GetLicensePlateRequest call always includes the filters,
                        // because the first call has already cleared isSavingNewItem.
                        CSVExportRequest.OCRRequest = GetLicensePlateRequest();
                    }
                    else
                    {
                        IsActiveExportCSV = Visibility.Collapsed;
                        CSVExportRequest.OCRRequest = null;
                    }

                    // May stop early on cancellation, in which case it sets e.Cancel. Items pushed
                    // before that stay in the list.
                    FillDataToList(response.ResultBody.LicensePlateList, token, e);
                }

                // Also shown when a cancellation came before the first batch was added.
                if (LicensePlateItems.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.Show(Properties.Resources.TrySearchAgainMessage, Properties.Resources.PluginName,
                            Constants.MessageLayoutType.OKLayout, null, false, null, false);
                    });
                }

                e.Result = true;
            }
            catch (Exception ex)
            {
                e.Result = false;
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // memory management
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
        }

        /// <summary>
        /// Turns the reply into items and adds them to the list in batches of 100 on the UI thread,
        /// pausing briefly between batches. For example, 250 plates arrive as batches of 100, 100
        /// and 50, and LoadedCount goes 100, 200, 250.
        /// </summary>
        private void FillDataToList(List<LicensePlateDetailResponse> licensePlates,
            CancellationToken cancellationToken, DoWorkEventArgs e)
        {
            try
            {
                var total = licensePlates.Count;
                // Sets TotalCount before any item is added, so the progress display has its end
                // value from the start.
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        TotalCount = total;
                        LoadedCount = 0;
                        LicensePlateItems?.Clear();
                    });

                int batchSize = 100;

                var batch = new List<LicensePlateItem>();
                var format = Utilities.GetDefaultDateFormat();
                // The server name is read once, so every item in this load carries the same server
                // even if the selection changes part way through.
                string serverName = this.AIServerSelectedItem;

                for (int i = 0; i < total; i++)
                {
                    // Checked for each item. A cancelled load keeps every batch that was already
                    // pushed.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        e.Cancel = true;
                        return;
                    }

                    var licensePlateResponse = licensePlates[i];
                    LicensePlateItem plateItem = new LicensePlateItem()
                    {
                        PlateListID = licensePlateResponse.PlateListID,
                        LicensePlateNumber = licensePlateResponse.LicensePlateNumber,
                        GroupName = licensePlateResponse.GroupName,
                        Remarks = licensePlateResponse.Remarks,
                        DeleteType = licensePlateResponse.DeleteType,
                        MultiAIServerName = serverName
                    };
                    // The date is converted the same way as in DisplayOCRCodeListAfterImport. A
                    // missing or unparsable date leaves ExpireDate null and IsExpiredDateItem
                    // false.
                    if (!string.IsNullOrEmpty(licensePlateResponse.ExpireDate) &&
                        DateTime.TryParse(licensePlateResponse.ExpireDate, CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime result))
                    {
                        plateItem.ExpireDate = Utilities.ConvertUTCTimeToServerTime(result).ToString(format,
                            CultureInfo.InvariantCulture);
                    }

                    plateItem.IsExpiredDateItem = plateItem.ExpireDate != null;
                    plateItem.LicensePlateItemChecked += LicensePlateItem_Checked;

                    batch.Add(plateItem);

                    // Pushes when a batch is full or when the last item is reached. The second
                    // condition flushes the remainder, such as the final 50 of 250.
                    if (batch.Count >= batchSize || i == total - 1)
                    {
                        // The UI delegate gets its own list, so it does not capture batch, which
                        // is cleared and reused.
                        List<LicensePlateItem> itemsToPush = new List<LicensePlateItem>(batch);
                        batch.Clear();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            foreach (var item in itemsToPush)
                            {
                                LicensePlateItems.Add(item);
                            }

                            LoadedCount += itemsToPush.Count;
                        });
                        // If the token is cancelled during the 5 ms pause, Wait throws. The catch
                        // below logs it and ends the fill without setting e.Cancel.
                        Task.Delay(5, cancellationToken).Wait(); // Optional: tweak delay for smoother rendering
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Runs after the search worker finishes, whatever the result. It re-enables the grid,
        /// restores the button text and reselects the previously edited item.
        /// </summary>
        private void BackgroundWorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsLoaded = true;
                FilterButtonText = Resources.Search;

                // Reselects by PlateListID in the new list. When no item matches, the selection
                // becomes null. OCRCodeItemOld is cleared in both cases.
                if (OCRCodeItemOld != null)
                {
                    LicensePlateItem licensePlateItem = LicensePlateItems.FirstOrDefault(x => x.PlateListID == OCRCodeItemOld.PlateListID);
                    OCRCodeItemSelected = licensePlateItem;
                    OCRCodeItemOld = null;
                }

                // memory management
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        // For Sort data
        public void LicensePlateSortData(List<object> arguments)
        {
            try
            {
                ObservableCollection<LicensePlateItem> licensePlateSortData =
                    GetLicensePlateSortData(((ObservableCollection<LicensePlateItem>)arguments[1]).ToList());
                // When the sort returned null, this constructor throws and the catch below logs
                // it, so no worker starts.
                arguments[1] = new ObservableCollection<LicensePlateItem>(licensePlateSortData);
                if (!_BackgroundWorkerSortData.IsBusy &&
                    licensePlateSortData != null && licensePlateSortData.Any())
                {
                    _BackgroundWorkerSortData.RunWorkerAsync(arguments);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        // For Sort data
        private void BackgroundWorkerSort_InProgress(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<object> arguments = (List<object>)e.Argument;
                var token = (CancellationToken)arguments[0];

                var licensePlateItemsProgress = (ObservableCollection<LicensePlateItem>)arguments[1];
                Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        IsLoaded = false;
                        LoadedCount = 0;
                        FilterButtonText = Resources.Cancel;
                        // The sorted collection holds the same item objects as the list, so
                        // clearing the list does not lose them.
                        LicensePlateItems?.Clear();
                    });

                // With no server selected, or no items, the list stays cleared and e.Result is
                // false.
                if (string.IsNullOrEmpty(AIServerSelectedItem) || licensePlateItemsProgress == null ||
                    !licensePlateItemsProgress.Any())
                {
                    e.Result = false;
                    return;
                }

                int pageSize = 100;
                int total = licensePlateItemsProgress.Count;
                // Rounds up, so a partial last page is kept. For example, 250 items give 3 pages.
                int totalPages = (int)Math.Ceiling((double)total / pageSize);
                for (int page = 0; page < totalPages; page++)
                {
                    if (token.IsCancellationRequested)
                    {
                        e.Result = false;
                        return;
                    }

                    // For example, with 250 items, page 2 is Skip(200).Take(100), which yields the
                    // last 50.
                    var licensePage = licensePlateItemsProgress.Skip(page * pageSize).Take(pageSize).ToList();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (var item in licensePage)
                        {
                            item.LicensePlateItemChecked += LicensePlateItem_Checked;
                            LicensePlateItems.Add(item);
                        }

                        LoadedCount += licensePage.Count;
                    });

                    // WaitOne returns true when the token is cancelled during the pause, which
                    // ends the loop early. e.Result is still set to true.
                    if (token.WaitHandle.WaitOne(100)) // delay to allow UI to render
                    {
                        break;
                    }
                }

                e.Result = true;
            }
            catch (Exception ex)
            {
                e.Result = false;
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
        }

        /// <summary>
        /// Orders the items by the category in _FilterCategorySelected and the direction in
        /// _IsFilterSortAsc. An unknown category keeps the incoming order, and an exception returns
        /// null.
        /// </summary>
        private ObservableCollection<LicensePlateItem> GetLicensePlateSortData(List<LicensePlateItem> licensePlates)
        {
            try
            {
                switch (_FilterCategorySelected)
                {
                    case "ExpireDate":
                        if (_IsFilterSortAsc)
                        {
                            // Nullable dates sort with null below any value, so items without an
                            // expiry come first when ascending and last when descending.
                            licensePlates = licensePlates
                                .OrderBy(x => x.ExpireDateValue).ToList();
                        }
                        else
                        {
                            licensePlates = licensePlates
                                .OrderByDescending(x => x.ExpireDateValue).ToList();
                        }

                        break;
                    case "GroupName":
                        if (_IsFilterSortAsc)
                        {
                            // Uses the default string comparer. Null group names sort first when
                            // ascending.
                            licensePlates = licensePlates
                                .OrderBy(x => x.GroupName).ToList();
                        }
                        else
                        {
                            licensePlates = licensePlates
                                .OrderByDescending(x => x.GroupName).ToList();
                        }

                        break;
                    case "OCRCode":
                        if (_IsFilterSortAsc)
                        {
                            // The "OCRCode" key sorts by the plate number text.
                            licensePlates = licensePlates
                                .OrderBy(x => x.LicensePlateNumber).ToList();
                        }
                        else
                        {
                            licensePlates = licensePlates
                                .OrderByDescending(x => x.LicensePlateNumber).ToList();
                        }

                        break;
                }

                return new ObservableCollection<LicensePlateItem>(licensePlates);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Runs after the sort worker finishes, whatever the result. It re-enables the grid and
        /// restores the search button text.
        /// </summary>
        private void BackgroundWorkerSort_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsLoaded = true;
                FilterButtonText = Resources.Search;
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        // For select and deselect all
        private void SetAllItemsChecked(bool isChecked)
        {
            foreach (var item in LicensePlateItems)
            {
                item.IsChecked = isChecked;
            }
        }

        /// <summary>
        /// Keeps Select all and Deselect all mutually exclusive. The other box is changed through
        /// its backing field plus a change event, so its setter, and this method, do not run again.
        /// Unchecking Select all unchecks every item; unchecking Deselect all leaves the items as
        /// they are.
        /// </summary>
        private void OnModeChanged(string propertyName, bool value)
        {
            if (propertyName == nameof(IsSelectAll))
            {
                if (value)
                {
                    // Deselect Deselect all checkbox
                    _IsDeselectAll = false;
                    OnPropertyChanged(nameof(IsDeselectAll));
                    SetAllItemsChecked(true);
                }
                else
                {
                    SetAllItemsChecked(false);
                }
            }
            else if (propertyName == nameof(IsDeselectAll))
            {
                if (value)
                {
                    // Deselect Select all checkbox
                    _IsSelectAll = false;
                    OnPropertyChanged(nameof(IsSelectAll));
                    SetAllItemsChecked(false);
                }
            }

            // Recomputed after every mode change. The null check covers a disposed instance.
            if (LicensePlateItems != null)
                LicensePlateItemsSelected =
                    LicensePlateItems.Where(x => x.IsChecked).ToList().Count;
        }

        /// <summary>
        /// With a CSV file name, the request carries only the OCRCodeCSVFile property. Otherwise it
        /// copies the item's fields, and a null item gives null. Any exception is logged and
        /// returns null.
        /// </summary>
        private SetLicensePlateRequest CreateBodyContentRequest(LicensePlateItem item, string csvFile = null)
        {
            SetLicensePlateRequest updateRequest = null;
            if (!string.IsNullOrEmpty(csvFile))
            {
                updateRequest = new SetLicensePlateRequest()
                {
                    OCRCodeCSVFile = OCRCodeCSVFile
                };
            }
            else
            {
                try
                {
                    if (item != null)
                    {
                        updateRequest = new SetLicensePlateRequest()
                        {
                            LicensePlateNumber = item.LicensePlateNumber.Trim(),
                            GroupName = item.GroupName,
                            Remarks = item.Remarks,
                            AppType = item.AppType.ToLower()
                        };
                        string format = Utilities.GetDefaultDateFormat();
                        // An expiry is sent only when the item is flagged as expiring and has a
                        // value. The value is converted to UTC in "yyyy-MM-dd HH:mm".
                        if (item.IsExpiredDateItem && item.ExpireDateValue.HasValue)
                        {
                            updateRequest.ExpireDate =
                                Utilities.ConvertServerTimeToUTCTime(item.ExpireDateValue.Value)
                                    .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                        }

                        updateRequest.DeleteType = item.DeleteType;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                    updateRequest = null;
                }
            }

            return updateRequest;
        }

        /// <summary>
        /// Deletes the checked items one request at a time, counting successes and failures in the
        /// caller's ref counters. Items without a PlateListID are skipped and counted in neither. A
        /// cancellation returns at once, and the finally still refreshes the counts.
        /// </summary>
        public void DeleteLicensePlates(ref int intDeleteSuccess, ref int intDeleteFailure, CancellationToken token)
        {
            try
            {
                if (LicensePlateItems != null && LicensePlateItems.Any())
                {
                    // A snapshot list, so successful removals from LicensePlateItems inside the
                    // loop do not disturb the iteration.
                    List<LicensePlateItem> licensePlateItems = LicensePlateItems.Where(x => x.IsChecked).ToList();
                    if (licensePlateItems != null)
                    {
                        foreach (var item in licensePlateItems)
                        {
                            if (token.IsCancellationRequested)
                            {
                                return;
                            }

                            if (!string.IsNullOrEmpty(item.PlateListID))
                            {
                                BaseResponse baseResponse = null;
                                Guid newMessageId = Guid.NewGuid();
                                if (Utilities.GetNetworkCommunicationMode() == 2)
                                {
                                    iAGMessage thisMessage = new iAGMessage();
                                    thisMessage.MessageId = newMessageId;
                                    thisMessage.ApiName = "DeleteLicensePlateList";
                                    thisMessage.PlateListID = item.PlateListID;
                                    // Each delete goes to the item's own MultiAIServerName, not
                                    // necessarily the server selected now.
                                    thisMessage.ServerName = item.MultiAIServerName;

                                    DraroDexFactory.DraroDexMessage.Add(thisMessage);
                                    DraroDexFactory.SendRequestTo3rdServerCB(thisMessage);

                                    Utilities.WaitForReceiveRespone(thisMessage, 1800);
                                    iAGMessage theResponseMessage = Utilities.GetProgressingMessage(newMessageId);
                                    if (theResponseMessage != null && theResponseMessage.Response != null)
                                    {
                                        baseResponse =
                                            JsonConvert.DeserializeObject<BaseResponse>(theResponseMessage.Response
                                                .ToString());
                                        DraroDexFactory.DraroDexMessage.Remove(thisMessage);
                                    }
                                }
                                else
                                {
                                    baseResponse = RequestApi.GetInstance()
                                        .DeleteLicensePlateList(item.PlateListID, item.MultiAIServerName);
                                }

                                // Only the exact string "true" counts as success. A missing reply,
                                // such as a queued message with no answer, counts as a failure.
                                if (baseResponse != null && baseResponse.StatusBody != null &&
                                    "true".Equals(baseResponse.StatusBody.Status))
                                {
                                    intDeleteSuccess++;

                                    // Removal and count changes run on the UI thread. TotalCount
                                    // and LoadedCount each drop by one for each deleted item.
                                    Application.Current.Dispatcher.Invoke(
                                        () =>
                                        {
                                            TotalCount--;
                                            LoadedCount--;
                                            BindingOperations.EnableCollectionSynchronization(LicensePlateItems,
                                                new object());
                                            LicensePlateItems.Remove(item);
                                        });
                                }
                                else
                                {
                                    intDeleteFailure++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs even after a cancel or an exception. It recomputes the checked count and
                // delete state from what is left, and collapses export when the list is empty.
                LicensePlateItemsSelected =
                    LicensePlateItems.Where(x => x.IsChecked).ToList().Count;
                HasItemChecked = LicensePlateItems.Any(x => x.IsChecked);
                if (!LicensePlateItems.Any())
                {
                    IsActiveExportCSV = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Validates and saves OCRCodeItemSelected. The checks run in order: blank plate, length
        /// over 32, wildcard pattern, then remarks over 250. Only the first failure is shown. The
        /// method returns false for a validation or server failure or a logged exception, and true
        /// when nothing is selected.
        /// </summary>
        public bool SaveDataChanged()
        {
            try
            {
                if (OCRCodeItemSelected != null)
                {
                    // Treats null and whitespace-only input as blank. The length check below runs
                    // on the untrimmed text.
                    if (OCRCodeItemSelected.LicensePlateNumber == null ||
                        string.IsNullOrEmpty(OCRCodeItemSelected.LicensePlateNumber.Trim()))
                    {
                        MessageBoxHub.Show(
                            string.Format(Resources.OCRNumberBlankMessage,
                                DraroDexFactory.CurrentUser.OCRCodeDisplayName), string.Empty,
                            Constants.MessageLayoutType.OKLayout, null, true, null, false);
                        return false;
                    }
                    else if (OCRCodeItemSelected.LicensePlateNumber.Length > Constants.CharactorsLimitLength.Length_32)
                    {
                        MessageBoxHub.Show(Resources.LicensePlateNumberExceedMessage, string.Empty,
                            Constants.MessageLayoutType.OKLayout, null, true, null, false);
                        return false;
                    }
                    else if (!Utilities.IsValidWildcards(OCRCodeItemSelected.LicensePlateNumber))
                    {
                        MessageBoxHub.Show(String.Format(Properties.Resources.InValidWildcardsMessage, AIPluginViewModel.OCRCodeDisplayText), AIPluginViewModel.OCRCodeDisplayText,
                            Constants.MessageLayoutType.OKLayout, null, true, null, false);
                        return false;
                    }
                    else if (OCRCodeItemSelected.Remarks != null &&
                             OCRCodeItemSelected.Remarks.Length > Constants.CharactorsLimitLength.Length_250)
                    {
                        MessageBoxHub.Show(Resources.PeopleWatchlistRemarkExceedMessage, string.Empty,
                            Constants.MessageLayoutType.OKLayout, null, true, null, false);
                        return false;
                    }

                    // The disable-matching option maps to the "stop-matching" delete type. Every
                    // other item gets "physical".
                    if (OCRCodeItemSelected.IsDisableMatching)
                    {
                        OCRCodeItemSelected.DeleteType = "stop-matching";
                    }
                    else
                    {
                        OCRCodeItemSelected.DeleteType = "physical";
                    }

                    // A non-expiring item drops both its date text and its value, so
                    // CreateBodyContentRequest sends no expiry.
                    if (!OCRCodeItemSelected.IsExpiredDateItem)
                    {
                        OCRCodeItemSelected.ExpireDate = null;
                        OCRCodeItemSelected.ExpireDateValue = null;
                    }

                    // A saved item is stored against the server selected now, and later deletes
                    // use this name.
                    OCRCodeItemSelected.MultiAIServerName = AIServerSelectedItem;
                    OCRCodeItemSelected.LicensePlateNumber = OCRCodeItemSelected.LicensePlateNumber.Trim();
                    if (!string.IsNullOrEmpty(OCRCodeItemSelected.Remarks))
                        OCRCodeItemSelected.Remarks = OCRCodeItemSelected.Remarks.Trim();
                    // Stored as the enum name. CreateBodyContentRequest lowercases it for the
                    // request.
                    OCRCodeItemSelected.AppType = Constants.SystemType.Genesis.ToString();
                    var request = CreateBodyContentRequest(OCRCodeItemSelected);
                    if (request != null)
                    {
                        // Call API
                        if (OCRCodeItemSelected.ModifiedTextType == Constants.ModifiedType.AddNew.ToString())
                        {
                            // Add path, taken only when ModifiedTextType is AddNew. Success
                            // inserts the item at the top of the list.
                            LicensePlateResultResponse response = null;
                            Guid newMessageId = Guid.NewGuid();
                            if (Utilities.GetNetworkCommunicationMode() == 2)
                            {
                                iAGMessage thisMessage = new iAGMessage();
                                thisMessage.MessageId = newMessageId;
                                thisMessage.ApiName = "SetLicensePlateList";
                                thisMessage.Request = request;
                                thisMessage.ServerName = OCRCodeItemSelected.MultiAIServerName;

                                DraroDexFactory.DraroDexMessage.Add(thisMessage);
                                DraroDexFactory.SendRequestTo3rdServerCB(thisMessage);

                                Utilities.WaitForReceiveRespone(thisMessage, 1800);
                                iAGMessage theResponseMessage = Utilities.GetProgressingMessage(newMessageId);
                                if (theResponseMessage != null && theResponseMessage.Response != null)
                                {
                                    response =
                                        JsonConvert.DeserializeObject<LicensePlateResultResponse>(theResponseMessage
                                            .Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(thisMessage);
                                }
                            }
                            else
                            {
                                response = RequestApi.GetInstance().SetLicensePlateList(request,
                                    OCRCodeItemSelected.MultiAIServerName, 20_000);
                            }

                            if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
                            {
                                OCRCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                                OCRCodeItemSelected.IsEdited = false;
                                // On success the item takes the new server id, so later saves take
                                // the update path.
                                OCRCodeItemSelected.PlateListID = response.ResultBody.PlateListID;
                                Application.Current.Dispatcher.Invoke(
                                    () =>
                                    {
                                        // Inserted at index 0 whatever the current sort order, and
                                        // counted in both TotalCount and LoadedCount.
                                        LicensePlateItems.Insert(0, OCRCodeItemSelected);
                                        OCRCodeItemSelected.LicensePlateItemChecked +=
                                            LicensePlateItem_Checked;
                                        TotalCount++;
                                        LoadedCount++;
                                    });
                                IsChangedData = false;
                                // Turns the sent UTC expiry back into server time, so the item
                                // shows the same normalized text that a reload would show.
                                ResetExpireDateValue(request.ExpireDate);
                                DisplayMessageAfterSave(string.Format(Resources.AddItemsSuccessMessage, 1));
                            }
                            else
                            {
                                DisplayMessageAfterSave(string.Format(Resources.AddItemsFailureMessage, 1));
                                return false;
                            }
                        }
                        // Update
                        else
                        {
                            // Update path for any ModifiedTextType other than AddNew, including
                            // None. It sends the request with the item's PlateListID.
                            BaseResponse response = null;
                            Guid newMessageId = Guid.NewGuid();
                            if (Utilities.GetNetworkCommunicationMode() == 2)
                            {
                                iAGMessage thisMessage = new iAGMessage();
                                thisMessage.MessageId = newMessageId;
                                thisMessage.ApiName = "UpdateLicensePlateList";
                                thisMessage.PlateListID = OCRCodeItemSelected.PlateListID;
                                thisMessage.Request = request;
                                thisMessage.ServerName = OCRCodeItemSelected.MultiAIServerName;

                                DraroDexFactory.DraroDexMessage.Add(thisMessage);
                                DraroDexFactory.SendRequestTo3rdServerCB(thisMessage);

                                Utilities.WaitForReceiveRespone(thisMessage, 1800);
                                iAGMessage theResponseMessage = Utilities.GetProgressingMessage(newMessageId);
                                if (theResponseMessage != null && theResponseMessage.Response != null)
                                {
                                    response =
                                        JsonConvert.DeserializeObject<BaseResponse>(theResponseMessage.Response
                                            .ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(thisMessage);
                                }
                            }
                            else
                            {
                                response = RequestApi.GetInstance().UpdateLicensePlateList(request,
                                    OCRCodeItemSelected.PlateListID, OCRCodeItemSelected.MultiAIServerName);
                            }

                            if (response != null && response.StatusBody != null &&
                                "true".Equals(response.StatusBody.Status))
                            {
                                OCRCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                                OCRCodeItemSelected.IsEdited = false;
                                IsChangedData = false;
                                ResetExpireDateValue(request.ExpireDate);
                                DisplayMessageAfterSave(string.Format(Resources.UpdateItemsSuccessMessage, 1));
                            }
                            else
                            {
                                DisplayMessageAfterSave(string.Format(Resources.UpdateItemsFailureMessage, 1));
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }

            // Also reached when nothing is selected or when CreateBodyContentRequest returned
            // null, so both count as success.
            return true;
        }

        /// <summary>
        /// Sends the CSV file as a single request to the selected server. The method returns false
        /// when a request was sent and the status was not "true", or on an exception. A missing
        /// file name returns true.
        /// </summary>
        public bool ImportCSV()
        {
            try
            {
                SetLicensePlateRequest request = null;
                if (!string.IsNullOrEmpty(OCRCodeCSVFile))
                {
                    // Replaces the selection with a blank item bound to the current server. A
                    // successful import writes its status and PlateListID onto this item; it is
                    // not added to LicensePlateItems.
                    OCRCodeItemSelected = new LicensePlateItem
                    {
                        MultiAIServerName = AIServerSelectedItem
                    };
                    request = CreateBodyContentRequest(OCRCodeItemSelected, OCRCodeCSVFile);
                }

                // Call API
                if (request != null)
                {
                    LicensePlateResultResponse response = null;
                    Guid newMessageId = Guid.NewGuid();
                    if (Utilities.GetNetworkCommunicationMode() == 2)
                    {
                        iAGMessage thisMessage = new iAGMessage();
                        thisMessage.MessageId = newMessageId;
                        thisMessage.ApiName = "SetLicensePlateList";
                        thisMessage.Request = request;
                        thisMessage.ServerName = OCRCodeItemSelected.MultiAIServerName;

                        DraroDexFactory.DraroDexMessage.Add(thisMessage);
                        DraroDexFactory.SendRequestTo3rdServerCB(thisMessage);

                        Utilities.WaitForReceiveRespone(thisMessage, 1800);
                        iAGMessage theResponseMessage = Utilities.GetProgressingMessage(newMessageId);
                        if (theResponseMessage != null && theResponseMessage.Response != null)
                        {
                            response =
                                JsonConvert.DeserializeObject<LicensePlateResultResponse>(theResponseMessage.Response
                                    .ToString());
                            DraroDexFactory.DraroDexMessage.Remove(thisMessage);
                        }
                    }
                    else
                    {
                        // The direct path passes the import-specific timeout constant instead of
                        // the single-item value used by SaveDataChanged.
                        response = RequestApi.GetInstance().SetLicensePlateList(request,
                            OCRCodeItemSelected.MultiAIServerName, AppConstant.ImportWatchlistRequestTimeOut);
                    }

                    if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
                    {
                        OCRCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                        OCRCodeItemSelected.IsEdited = false;
                        OCRCodeItemSelected.PlateListID = response.ResultBody.PlateListID;
                        IsChangedData = false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the UTC text sent to the server and stores it back on the selected item in server
        /// time, both as formatted text and as a value. Empty or unparsable text leaves the item
        /// unchanged.
        /// </summary>
        private void ResetExpireDateValue(string expireDate)
        {
            string format = Utilities.GetDefaultDateFormat();
            if (!string.IsNullOrEmpty(expireDate) && DateTime.TryParse(expireDate, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime result))
            {
                var expireDateValue = Utilities.ConvertUTCTimeToServerTime(result);
                OCRCodeItemSelected.ExpireDate =
                    expireDateValue.ToString(format, CultureInfo.InvariantCulture);
                OCRCodeItemSelected.ExpireDateValue = expireDateValue;
            }
        }

        /// <summary>
        /// An empty message shows nothing. Otherwise the message box uses the reopen resource text
        /// as its fourth argument.
        /// </summary>
        public void DisplayMessageAfterSave(string strMessage)
        {
            if (!string.IsNullOrEmpty(strMessage))
            {
                MessageBoxHub.Show(strMessage, string.Empty, Constants.MessageLayoutType.OKLayout,
                    Properties.Resources.ReopenDraroDexMessage1, false, null, false);
            }
        }

        /// <summary>
        /// Disposes the camera, filter and group models and clears the references, raising a change
        /// event for each so that bindings drop them.
        /// </summary>
        private void ReleaseMemoryObject()
        {
            if (CameraOCRWatchlistModel != null)
            {
                CameraOCRWatchlistModel.Dispose();
                CameraOCRWatchlistModel = null;
            }

            if (FilterLicensePlateVM != null)
            {
                FilterLicensePlateVM.Dispose();
                FilterLicensePlateVM = null;
            }

            if (LPRGroupManageVM != null)
            {
                LPRGroupManageVM.Dispose();
                LPRGroupManageVM = null;
            }
        }

        /// <summary>
        /// Loads groups first, then asks the host for a camera model and rebuilds the private copy,
        /// then tells the host to rebind. Any exception is logged and the rest of the steps are
        /// skipped.
        /// </summary>
        private void OnServerItemSelectionChanged(string serverName, bool isCancelData = false)
        {
            try
            {
                if (string.IsNullOrEmpty(serverName))
                    return;
                RefreshGroupData(serverName);

                // Fetch camera
                CameraSearchViewModel cameraSearchModel = null;
                // When no handler assigns a model, cameraSearchModel stays null.
                // InitializeCameraSearchSupportOCR then returns, and the previous
                // CameraOCRWatchlistModel stays in place.
                OnHandleGetCameraSearchViewModel?.Invoke(ref cameraSearchModel);
                InitializeCameraSearchSupportOCR(cameraSearchModel, serverName);

                OnHandleUpdateCameraSearchDataContext?.Invoke();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Loads the server's groups through a new LPRGroupViewModel and fills the filter and edit
        /// lists with separate DataItem objects. It then restores the edit group and the filter
        /// choice by display name.
        /// </summary>
        public void RefreshGroupData(string serverName)
        {
            DataItem preGroupSelected = SelectedGroupFilter;
            LPRGroupManageVM =
                new LPRGroupViewModel(serverName, Constants.SystemType.Genesis.ToString(),
                    false);

            // Cleared in place, unlike OCRGroups_DataChanged, which replaces the collection.
            FilterLicensePlateVM.Groups.Clear();
            // Group
            string preGroupName = string.Empty;
            if (OCRCodeItemSelected != null)
            {
                // Read before Groups is cleared, because the SelectedGroup setter could otherwise
                // change the item's GroupName.
                preGroupName = OCRCodeItemSelected.GroupName;
            }

            Groups.Clear();
            if (LPRGroupManageVM.LPRGroupItems != null && LPRGroupManageVM.LPRGroupItems.Count > 0)
            {
                foreach (var item in LPRGroupManageVM.LPRGroupItems)
                {
                    FilterLicensePlateVM.Groups.Add(new DataItem()
                    {
                        ValueText = item.LPRGroupID,
                        DisplayText = item.LPRGroupName
                    });
                    Groups.Add(new DataItem()
                    {
                        ValueText = item.LPRGroupID,
                        DisplayText = item.LPRGroupName
                    });
                }
            }

            if (!string.IsNullOrEmpty(preGroupName))
            {
                // When the name is no longer among the groups, SelectedGroup becomes null, and its
                // setter clears the edited item's GroupName.
                SelectedGroup = Groups.FirstOrDefault(x => x.DisplayText.Equals(preGroupName));
            }

            if (GroupViewModel != null)
            {
                GroupViewModel.OCRGroupsChanged += OCRGroups_DataChanged;
            }

            if (preGroupSelected != null)
            {
                var item = FilterLicensePlateVM.Groups.FirstOrDefault(x =>
                    x.DisplayText.Equals(preGroupSelected.DisplayText));
                if (item != null)
                {
                    SelectedGroupFilter = item;
                }
            }
        }

        /// <summary>
        /// Undoes an edit by putting LicensePlateItemOld into the edited item's list slot and
        /// selecting it. When the selection is not in the list, nothing changes.
        /// </summary>
        public void CancelDataChanged()
        {
            try
            {
                // Cancel data in edit screen
                if (OCRCodeItemSelected != null && LicensePlateItems != null)
                {
                    var indexObject = LicensePlateItems.IndexOf(OCRCodeItemSelected);
                    if (indexObject < 0)
                        return;
                    LicensePlateItems[indexObject] = LicensePlateItemOld;
                    OCRCodeItemSelected = LicensePlateItemOld;
                    // The restored object gets the checkbox handler, so checking it still updates
                    // the header and counts.
                    OCRCodeItemSelected.LicensePlateItemChecked += LicensePlateItem_Checked;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Closes the edit form only after a successful save. A separate owner window is closed;
        /// otherwise the embedded control is removed and the list screen is shown again.
        /// </summary>
        private void SaveOCRCode(object sender)
        {
            if (SaveDataChanged())
            {
                var ownerWindow = ServiceHub.GetOCRCodeEditWindowOwner();
                if (ownerWindow != null)
                {
                    ClearDataAndClose();
                    ownerWindow.Close();
                } else
                {
                    if (sender != null)
                    {
                        ServiceHub.RemoveOCRCodeEditControl(sender);
                    }
                       
                    IsOCRCodeListScreen = true;
                    ClearDataAndClose();
                }

            }
        }

        /// <summary>
        /// Returns to the list screen. The selection becomes a deep copy of OCRCodeItemOld, and
        /// OCRCodeItemOld is cleared, so a later search completion does not reselect anything.
        /// </summary>
        private void ClearDataAndClose()
        {
            try
            {
                IsOCRCodeListScreen = true;
                // Clear OCRCodeItemSelected and OCRCodeItemOld
                OCRCodeItemSelected = (LicensePlateItem)Utilities.DeepCopy(OCRCodeItemOld);
                OCRCodeItemOld = null;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Reverts the edit before closing, using the same two hosting cases as SaveOCRCode. Any
        /// exception is logged.
        /// </summary>
        private void CancelUC(object sender)
        {
            try
            {
                CancelDataChanged();
                var ownerWindow = ServiceHub.GetOCRCodeEditWindowOwner();
                if (ownerWindow != null)
                {
                    ownerWindow.Close();
                } else
                {
                    if (sender != null)
                    {
                        ServiceHub.RemoveOCRCodeEditControl(sender);
                    }
                       

                    IsOCRCodeListScreen = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        #region IDisposable Support

        private bool _DisposedValue = false; // To detect redundant calls

        /// <summary>
        /// Setting these properties to null raises change events. AIServerSelectedItem = null goes
        /// through OnServerItemSelectionChanged, which returns at once for null. The flag is set
        /// after the first call, so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    #region Clear objects

                    if (LicensePlateItems != null)
                    {
                        LicensePlateItems = null;
                    }

                    if (OCRCodeItemSelected != null)
                    {
                        OCRCodeItemSelected = null;
                    }

                    AIServerSelectedItem = null;
                    SelectedGroupFilter = null;
                    FilterButtonText = null;
                    HeaderItems = null;
                    CurrentSortColumn = null;
                    ReleaseMemoryObject();

                    #endregion
                }
            }

            _DisposedValue = true;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
