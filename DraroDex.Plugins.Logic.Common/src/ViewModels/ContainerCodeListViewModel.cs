/*
 * Backs a WPF view of container-code watchlist records held on a chosen AI server, covering
 * search, sort, checking, delete, add, edit, CSV import and CSV export. Setting
 * AIServerSelectedItem reloads the group lists and the camera settings for that server. A search
 * runs on a BackgroundWorker that builds a request from the filter properties and adds rows to
 * LicensePlateItems in pages of 100 through the dispatcher. Each server call either queues a
 * message in DraroDexFactory.DraroDexMessage and blocks for its reply under CloudBridge, or calls
 * RequestApi directly. LicensePlateItemOld holds the pre-edit row that cancel, close and reload
 * use.
 */
using DraroDex.Plugins.Logic.Common.Common.CSVHelper;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Every property setter raises PropertyChanged by name so XAML bindings refresh. Dispose nulls
    /// the collections and selections through those setters and then disposes the child view
    /// models.
    /// </summary>
    public class ContainerCodeListViewModel : IDisposable, INotifyPropertyChanged
    {
        // Keep a dedicated background worker for licence plate searching so it can be cancelled.
        private BackgroundWorker _BackgroundWorkerSearch;
        // Background worker used to sort (reorder and repopulate) the currently loaded records.
        private BackgroundWorker _BackgroundWorkerSortData;
        // Cancellation token source used to stop the current search/sort operation.
        private CancellationTokenSource _CancellationTokenSource;
        /// <summary>
        /// A public field, not a property, so assigning it raises no change notice.
        /// RefreshGroupData routes its ContainerGroupsChanged event to ContainerGroups_DataChanged
        /// only when this field is non-null at that moment.
        /// </summary>
        public ContainerGroupViewModel GroupViewModel;
        public ICommand ClosePopupCommand { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass their names as string literals, so renaming a property means updating
        /// the matching string as well, or the binding stops refreshing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raised after CameraContainerWatchlistModel has been rebuilt for a newly selected server,
        /// so the subscriber can rebind to the new object.
        /// </summary>
        public event Action OnHandleUpdateCameraSearchDataContext;
        /// <summary>
        /// The handler writes the camera search model into the ref argument.
        /// OnServerItemSelectionChanged starts it as null, and if no handler sets it, the camera
        /// rebuild is skipped.
        /// </summary>
        public delegate void OnHandleGetCameraSearchViewModelEventHandler(ref CameraSearchViewModel cameraSearchModel);
        public event OnHandleGetCameraSearchViewModelEventHandler OnHandleGetCameraSearchViewModel;

        public ICommand SaveCommand { get; set; }
        public ICommand CloseCodeEditCommand { get; set; }

        private string _FilterButtonText;
        public string FilterButtonText
        {
            get { return _FilterButtonText; }
            set { _FilterButtonText = value; OnPropertyChanged("FilterButtonText"); }
        }

        /// <summary>
        /// Flag indicating that a search request has been cancelled by the user.
        /// </summary>
        public bool IsCancelSearchRequest { get; set; }

        /// <summary>
        /// Raised by ContainerGroups_DataChanged on every call, whether or not the server name
        /// matched the selected one, with the data and server name passed on unchanged.
        /// </summary>
        public delegate void NotifyGetGroups(ObservableCollection<ContainerGroupItem> data, string serverName);
        public event NotifyGetGroups EventContainerGroupChanged;

        /// <summary>
        /// Raised by both row check handlers with the new checked state, after the header delete
        /// link and SelectedMode have been brought up to date.
        /// </summary>
        public delegate void NotifyLicensePlateChecked(bool isChecked);
        public event NotifyLicensePlateChecked LicensePlateItemChecked;

        /// <summary>
        /// When true, GetLicensePlateRequest builds a request with no filters and then clears this
        /// flag. The bypass therefore covers exactly one request.
        /// </summary>
        private bool isSavingNewItem = false;
        /// <summary>
        /// Shared lock passed to BindingOperations.EnableCollectionSynchronization, so WPF and the
        /// worker threads take the same lock when they touch LicensePlateItems.
        /// </summary>
        private readonly object _CollectionLock = new object();
        private List<string> _Cities;
        public List<string> Cities
        {
            get { return _Cities; }
            set { _Cities = value; OnPropertyChanged("Cities"); }
        }

        private ObservableCollection<LicensePlateItem> _HeaderItems;
        public ObservableCollection<LicensePlateItem> HeaderItems
        {
            get { return _HeaderItems; }
            set { _HeaderItems = value; OnPropertyChanged("HeaderItems"); }
        }

        private ObservableCollection<LicensePlateItem> _LicensePlateItems;
        public ObservableCollection<LicensePlateItem> LicensePlateItems
        {
            get { return _LicensePlateItems; }
            set
            {
                // Synchronization is registered per collection instance. Each replacement
                // collection is therefore registered with _CollectionLock before bindings are told
                // about it. Null, as set by Dispose, is stored without registration.
                _LicensePlateItems = value;
                if (_LicensePlateItems != null)
                {
                    BindingOperations.EnableCollectionSynchronization(_LicensePlateItems, _CollectionLock);
                }
                OnPropertyChanged("LicensePlateItems");
            }
        }

        /// <summary>
        /// Count of checked rows. Only the SelectedMode setter recomputes it, so checking single
        /// rows does not change it.
        /// </summary>
        private int _LicensePlateItemsSelected;
        public int LicensePlateItemsSelected
        {
            get { return _LicensePlateItemsSelected; }
            set { _LicensePlateItemsSelected = value; OnPropertyChanged("LicensePlateItemsSelected"); }
        }


        /// <summary>
        /// Cleared at the start of each search from the worker thread.
        /// </summary>
        private bool _hasItemChecked;
        public bool HasItemChecked
        {
            get { return _hasItemChecked; }
            set
            {
                _hasItemChecked = value;
                OnPropertyChanged("HasItemChecked");
            }
        }
        private LicensePlateItem _ContainerCodeItemSelected;
        public LicensePlateItem ContainerCodeItemSelected
        {
            get { return _ContainerCodeItemSelected; }
            set
            {
                _ContainerCodeItemSelected = value;
                OnPropertyChanged("ContainerCodeItemSelected");

                // HeaderItems[0] is the single placeholder row added by InitData. Its delete link
                // stays enabled while at least one listed row is checked, whichever row is
                // selected.
                if (HeaderItems != null && HeaderItems.Any() && LicensePlateItems != null)
                {
                    HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked == true);
                }
            }
        }

        /// <summary>
        /// The row as it was before editing. CancelDataChanged puts it back into the list,
        /// ClearDataAndClose copies it into the selection, and the search completion reselects the
        /// row with the same PlateListID before clearing it.
        /// </summary>
        private LicensePlateItem _LicensePlateItemOld;
        public LicensePlateItem LicensePlateItemOld
        {
            get { return _LicensePlateItemOld; }
            set { _LicensePlateItemOld = value; OnPropertyChanged("LicensePlateItemOld"); }
        }

        private FilterConainerCodeViewModel _FilterLicensePlateVM;
        public FilterConainerCodeViewModel FilterLicensePlateVM
        {
            get { return _FilterLicensePlateVM; }
            set { _FilterLicensePlateVM = value; OnPropertyChanged("FilterLicensePlateVM"); }
        }

        private CameraSearchViewModel _CameraContainerWatchlistModel;
        public CameraSearchViewModel CameraContainerWatchlistModel
        {
            get { return _CameraContainerWatchlistModel; }
            set { _CameraContainerWatchlistModel = value; OnPropertyChanged("CameraContainerWatchlistModel"); }
        }

        private bool _IsChangedData = false;
        private bool IsCheckedChangeData = true;

        public bool IsChangedData
        {
            get { return _IsChangedData; }
            set
            {
                _IsChangedData = value;
                // Marks the selected row as an edit only when the row already has a PlateListID,
                // which the server assigns on add. A new row without one keeps its
                // ModifiedTextType, so SaveDataChanged still treats an AddNew row as an add.
                if (_IsChangedData && ContainerCodeItemSelected != null &&
                    !string.IsNullOrEmpty(ContainerCodeItemSelected.PlateListID))
                {
                    ContainerCodeItemSelected.ModifiedTextType = Constants.ModifiedType.Edit.ToString();
                }

                OnPropertyChanged("IsChangedData");
            }
        }

        private ObservableCollection<string> _MultiAIServerList;
        public ObservableCollection<string> MultiAIServerList
        {
            get { return _MultiAIServerList; }
            set { _MultiAIServerList = value; OnPropertyChanged("MultiAIServerList"); }
        }
        private string _AIServerSelectedItem;
        public string AIServerSelectedItem
        {
            get { return _AIServerSelectedItem; }
            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged("AIServerSelectedItem");

                // Every assignment, even of the same server name, reloads the groups and the
                // camera settings. A null or empty name stops inside OnServerItemSelectionChanged,
                // which is what Dispose relies on when it clears this property.
                OnServerItemSelectionChanged(_AIServerSelectedItem);
            }
        }

        /// <summary>
        /// 検索条件：所属グループのドロップダウンリスト選択値
        /// </summary>
        private DataItem _SelectedGroupFilter;
        /// <summary>
        /// GetLicensePlateRequest sends the DisplayText of this item, not its ValueText, as the
        /// GroupName of the search.
        /// </summary>
        public DataItem SelectedGroupFilter
        {
            get { return _SelectedGroupFilter; }
            set
            {
                _SelectedGroupFilter = value;
                OnPropertyChanged("SelectedGroupFilter");
            }
        }

        /// <summary>
        /// 検索条件：登録国のドロップダウンリスト選択値
        /// </summary>
        private DataItem _SelectedOwnerCountryFilter;
        /// <summary>
        /// GetLicensePlateRequest sends the ValueText of this item as the Country of the search.
        /// </summary>
        public DataItem SelectedOwnerCountryFilter
        {
            get { return _SelectedOwnerCountryFilter; }
            set
            {
                _SelectedOwnerCountryFilter = value;
                OnPropertyChanged("SelectedOwnerCountryFilter");
            }
        }

        /// <summary>
        /// 検索条件：登録都市のドロップダウンリスト選択値
        /// </summary>
        private DataItem _SelectedOwnerCityFilter;

        /// <summary>
        /// GetLicensePlateRequest sends the ValueText of this item as the OwnerCity of the search.
        /// </summary>
        public DataItem SelectedOwnerCityFilter
        {
            get { return _SelectedOwnerCityFilter; }
            set
            {
                _SelectedOwnerCityFilter = value;
                OnPropertyChanged("SelectedOwnerCityFilter");
            }
        }

        /// <summary>
        /// 検索条件：登録会社のドロップダウンリスト選択値
        /// </summary>
        private DataItem _SelectedOwnerCompanyFilter;
        /// <summary>
        /// GetLicensePlateRequest sends the DisplayText of this item, not its ValueText, as the
        /// OwnerCompany of the search.
        /// </summary>
        public DataItem SelectedOwnerCompanyFilter
        {
            get { return _SelectedOwnerCompanyFilter; }
            set
            {
                _SelectedOwnerCompanyFilter = value;
                OnPropertyChanged("SelectedOwnerCompanyFilter");
            }
        }

        /// <summary>
        /// Every SelectedMode assignment closes this popup, whichever mode was chosen.
        /// </summary>
        private bool _IsOpenChoicePopup;
        public bool IsOpenChoicePopup
        {
            get { return _IsOpenChoicePopup; }
            set
            {
                _IsOpenChoicePopup = value;
                OnPropertyChanged("IsOpenChoicePopup");
            }
        }

        private bool _IsOpenSettingPopup;
        public bool IsOpenSettingPopup
        {
            get { return _IsOpenSettingPopup; }
            set
            {
                _IsOpenSettingPopup = value;
                OnPropertyChanged("IsOpenSettingPopup");
            }
        }

        /// <summary>
        /// While this is true, SelectedMode changes only relabel the choice control and leave the
        /// rows untouched. The row check handlers rely on this when they set SelectedMode to mirror
        /// the rows, so setting the mode cannot loop back into the rows.
        /// </summary>
        private bool _IsNotSingleCheck = false;
        public bool IsNotSingleCheck
        {
            get { return _IsNotSingleCheck; }
            set
            {
                _IsNotSingleCheck = value;
                OnPropertyChanged("IsNotSingleCheck");
            }
        }

        /// <summary>
        /// Starts as DeselectAll. Null is also used, and it marks a mix of checked and unchecked
        /// rows.
        /// </summary>
        private string _SelectedMode = Properties.Resources.DeselectAll;
        public string SelectedMode
        {
            get { return _SelectedMode; }
            set
            {
                _SelectedMode = value;
                OnPropertyChanged("SelectedMode");
                // With IsNotSingleCheck false, SelectAll checks every row and DeselectAll unchecks
                // every row, while null or any other text leaves the rows alone. For example, with
                // 3 rows and SelectAll, all three become checked.
                if (IsNotSingleCheck == false)
                {
                    if (LicensePlateItems != null && LicensePlateItems.Any() && value != null)
                    {
                        foreach (var item in LicensePlateItems)
                        {
                            if (_SelectedMode == Properties.Resources.SelectAll)
                            {
                                item.IsChecked = true;
                            }
                            else if (_SelectedMode == Properties.Resources.DeselectAll)
                            {
                                item.IsChecked = false;
                            }
                        }
                    }
                }
                // The choice popup closes after every pick, including a null mode.
                IsOpenChoicePopup = false;

                // Recomputed after the loop, so the header link and the count reflect the rows
                // even when the loop did not run. For example, 3 checked rows enable the link and
                // set LicensePlateItemsSelected to 3.
                if (HeaderItems != null && HeaderItems.Any() && LicensePlateItems != null)
                {
                    HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked);
                    LicensePlateItemsSelected = LicensePlateItems.Count(x => x.IsChecked);
                }
            }
        }

        /// <summary>
        /// Group choices for the edit form. RefreshGroupData fills it alongside the filter's
        /// Groups, and the two lists hold separate DataItem objects built from the same group
        /// items.
        /// </summary>
        private ObservableCollection<DataItem> _Groups = new ObservableCollection<DataItem>();
        public ObservableCollection<DataItem> Groups
        {
            get { return _Groups; }
            set { _Groups = value; OnPropertyChanged("Groups"); }
        }

        private DataItem _SelectedGroup;
        public DataItem SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                _SelectedGroup = value;
                OnPropertyChanged("SelectedGroup");
            }
        }


        private ObservableCollection<Country> _OwnerCountries = new ObservableCollection<Country>();
        public ObservableCollection<Country> OwnerCountries
        {
            get { return _OwnerCountries; }
            set
            {
                _OwnerCountries = value;
                OnPropertyChanged("OwnerCountries");
            }
        }

        private DataItem _SelectedOwnerCountry;
        public DataItem SelectedOwnerCountry
        {
            get { return _SelectedOwnerCountry; }
            set
            {
                _SelectedOwnerCountry = value;
                OnPropertyChanged("SelectedOwnerCountry");

                // Only a non-null choice marks the selected row as edited. ClosePopupView later
                // checks that mark before it lets the window close.
                if (value != null)
                {
                    if (_ContainerCodeItemSelected != null)
                    {
                        _ContainerCodeItemSelected.IsEdited = true;
                    }
                }
            }
        }

        private ObservableCollection<City> _OwnerCities = new ObservableCollection<City>();
        public ObservableCollection<City> OwnerCities
        {
            get { return _OwnerCities; }
            set
            {
                _OwnerCities = value;
                OnPropertyChanged("OwnerCities");
            }
        }

        private City _SelectedOwnerCity;
        public City SelectedOwnerCity
        {
            get { return _SelectedOwnerCity; }
            set
            {
                _SelectedOwnerCity = value;
                OnPropertyChanged("SelectedOwnerCity");
                // As with country, only a non-null city marks the selected row as edited.
                if (value != null)
                {
                    if (_ContainerCodeItemSelected != null)
                    {
                        _ContainerCodeItemSelected.IsEdited = true;
                    }
                }

            }
        }

        private ObservableCollection<Company> _OwnerCompanies = new ObservableCollection<Company>();
        public ObservableCollection<Company> OwnerCompanies
        {
            get { return _OwnerCompanies; }
            set
            {
                _OwnerCompanies = value;
                OnPropertyChanged("OwnerCompanies");
            }
        }

        private DataItem _SelectedOwnerCompany;
        public DataItem SelectedOwnerCompany
        {
            get { return _SelectedOwnerCompany; }
            set
            {
                _SelectedOwnerCompany = value;
                OnPropertyChanged("SelectedOwnerCompany");
                // Unlike country and city, this marks the selected row as edited even when the new
                // value is null.
                if (_ContainerCodeItemSelected != null)
                {
                    _ContainerCodeItemSelected.IsEdited = true;
                }
            }
        }
        private ContainerGroupViewModel _containerGroupManageVM;
        public ContainerGroupViewModel ContainerGroupManageVM
        {
            get => _containerGroupManageVM;
            set
            {
                _containerGroupManageVM = value;
                OnPropertyChanged("ContainerGroupManageVM");
            }
        }

        private bool _IsLoadingPhoto;
        public bool IsLoadingPhoto
        {
            get => _IsLoadingPhoto;
            set
            {
                _IsLoadingPhoto = value;
                OnPropertyChanged("IsLoadingPhoto");
            }
        }

        /// <summary>
        /// Defaults to 7. Every assignment, including the same value, also sets
        /// IsSliderValueChanged to true.
        /// </summary>
        private int _ZoomValue = 7;
        public int ZoomValue
        {
            get { return _ZoomValue; }
            set
            {
                _ZoomValue = value;
                IsSliderValueChanged = true;
                OnPropertyChanged("ZoomValue");
            }
        }

        public bool IsSliderValueChanged { get; set; } = false;
        public double ZoomImage { get; set; }
        private bool _IsNewRegistration = false;
        public bool IsNewRegistration
        {
            get { return _IsNewRegistration; }
            set
            {
                _IsNewRegistration = value;
                OnPropertyChanged("IsNewRegistration");
            }
        }

        private bool _IsImporting = false;

        public bool IsImporting
        {
            get { return _IsImporting; }
            set { _IsImporting = value; OnPropertyChanged("IsImporting"); }
        }

        private string _ContainerCodeCSVFile;
        public string ContainerCodeCSVFile
        {
            get { return _ContainerCodeCSVFile; }
            set { _ContainerCodeCSVFile = value; OnPropertyChanged("ContainerCodeCSVFile"); }
        }

        /// <summary>
        /// Drives the result grid. False disables the grid and dims it to half opacity while a
        /// search, sort or reload runs, and true enables it at full opacity. The grid backing
        /// fields start at 0 and false until IsLoaded is first assigned, even though IsLoaded
        /// itself defaults to true.
        /// </summary>
        private bool _IsLoaded = true;
        public bool IsLoaded
        {
            get { return _IsLoaded; }
            set
            {
                _IsLoaded = value;
                GridResultEnable = value;
                if (value == true)
                {
                    GridResultOpacity = 1;
                }
                else
                {
                    GridResultOpacity = 0.5;
                }
                OnPropertyChanged("IsLoaded");
                OnPropertyChanged("GridResultEnable");
                OnPropertyChanged("GridResultOpacity");
            }
        }

        private double _GridResultOpacity;
        public double GridResultOpacity
        {
            get { return _GridResultOpacity; }
            set
            {
                _GridResultOpacity = value;
                OnPropertyChanged("GridResultOpacity");
            }
        }

        private bool _GridResultEnable;
        public bool GridResultEnable
        {
            get { return _GridResultEnable; }
            set
            {
                _GridResultEnable = value;
                OnPropertyChanged("GridResultEnable");
            }
        }

        /// <summary>
        /// Number of rows added to LicensePlateItems so far. It grows page by page during a fill,
        /// rises by one on each add and drops by one on each delete.
        /// </summary>
        private int _LoadedCount = 0;
        public int LoadedCount
        {
            get
            {
                return _LoadedCount;
            }
            set
            {
                _LoadedCount = value;
                OnPropertyChanged("LoadedCount");
            }
        }

        /// <summary>
        /// Number of rows the server returned for the last search. It is adjusted by one on each
        /// single add or delete, so it can differ from LoadedCount while pages are still loading.
        /// </summary>
        private int _TotalCount = 0;
        public int TotalCount
        {
            get
            {
                return _TotalCount;
            }
            set
            {
                _TotalCount = value;
                OnPropertyChanged("TotalCount");
            }
        }

        private Visibility _IsLicensePlateListScreen;
        public Visibility IsLicensePlateListScreen
        {
            get { return _IsLicensePlateListScreen; }
            set
            {
                _IsLicensePlateListScreen = value;
                OnPropertyChanged("IsLicensePlateListScreen");
            }
        }

        private bool _IsNotPopup = true;
        public bool IsNotPopup
        {
            get { return _IsNotPopup; }
            set
            {
                _IsNotPopup = value;
                OnPropertyChanged("IsNotPopup");
            }
        }

        private string _RegistrationContainTitle;
        public string RegistrationContainTitle
        {
            get { return _RegistrationContainTitle; }
            set
            {
                _RegistrationContainTitle = value;
                OnPropertyChanged("RegistrationContainTitle");
            }
        }

        private bool _IsEnableFeatureItem;
        public bool IsEnableFeatureItem
        {
            get { return _IsEnableFeatureItem; }
            set
            {
                _IsEnableFeatureItem = value;
                OnPropertyChanged("IsEnableFeatureItem");

            }
        }

        private DataGridColumn _CurrentSortColumn;

        /// <summary>
        /// 現在ソート中の DataGridColumn を保持するプロパティ
        /// </summary>
        public DataGridColumn CurrentSortColumn
        {
            get => _CurrentSortColumn;
            set
            {
                _CurrentSortColumn = value;
                OnPropertyChanged("CurrentSortColumn");
            }
        }

        private bool _IsVisibleOwner = true;
        public bool IsVisibleOwner
        {
            get { return _IsVisibleOwner; }
            set
            {
                _IsVisibleOwner = value;
                OnPropertyChanged("IsVisibleOwner");
            }
        }
        private bool _IsVisibleOwnerCountry = true;
        public bool IsVisibleOwnerCountry
        {
            get { return _IsVisibleOwnerCountry; }
            set
            {
                _IsVisibleOwnerCountry = value;
                OnPropertyChanged("IsVisibleOwnerCountry");
            }
        }
        private bool _IsVisibleOwnerCompany = true;
        public bool IsVisibleOwnerCompany
        {
            get { return _IsVisibleOwnerCompany; }
            set
            {
                _IsVisibleOwnerCompany = value;
                OnPropertyChanged("IsVisibleOwnerCompany");
            }
        }
        private bool _IsVisibleOwnerCity = true;
        public bool IsVisibleOwnerCity
        {
            get { return _IsVisibleOwnerCity; }
            set
            {
                _IsVisibleOwnerCity = value;
                OnPropertyChanged("IsVisibleOwnerCity");
            }
        }

        /// <summary>
        /// The keys are the category names matched by the switch in GetLicensePlateSortData, and
        /// the values are the display labels, with a null resource shown as empty text. InitData
        /// selects Keys.First() as the starting category.
        /// </summary>
        public Dictionary<string, string> ListFilterCategory { get; set; } = new Dictionary<string, string>()
        {
            {"ContainerCodeName", Properties.Resources.ContainerCodeTitle ?? ""},
            {"SizeCode", Properties.Resources.SizeCodeTitle ?? ""},
            {"CountryName", Properties.Resources.ContainerOwnerCountryTitle ?? ""},
            {"CityName", Properties.Resources.ContainerOwnerCityTitle ?? ""},
            {"CompanyName", Properties.Resources.ContainerOwnerCompanyTitle ?? ""},
            {"GroupName", Properties.Resources.Group ?? ""},
            {"ExpireDate", Properties.Resources.ValidityPeriod ?? ""}
        };

        private Visibility _IsContainerListScreen = Visibility.Visible;
        public Visibility IsContainerListScreen
        {
            get { return _IsContainerListScreen; }
            set
            {
                _IsContainerListScreen = value;
                OnPropertyChanged("IsContainerListScreen");
            }
        }

        private bool _IsVisibleSizeCode = true;
        public bool IsVisibleSizeCode
        {
            get { return _IsVisibleSizeCode; }
            set
            {
                _IsVisibleSizeCode = value;
                OnPropertyChanged("IsVisibleSizeCode");
            }
        }

        /// <summary>
        /// Collapsed until a search returns at least one row, and collapsed again when a search
        /// returns none.
        /// </summary>
        private Visibility _IsActiveExportCSV = Visibility.Collapsed;

        public Visibility IsActiveExportCSV
        {
            get { return _IsActiveExportCSV; }
            set
            {
                _IsActiveExportCSV = value;
                OnPropertyChanged("IsActiveExportCSV");
            }
        }
        /// <summary>
        /// False by default, so sorts run descending until this is set. GetLicensePlateSortData
        /// reads the backing field directly.
        /// </summary>
        private bool _IsFilterSortAsc;

        public bool IsFilterSortAsc
        {
            get { return _IsFilterSortAsc; }
            set
            {
                _IsFilterSortAsc = value;
                OnPropertyChanged("IsFilterSortAsc");
            }
        }
        /// <summary>
        /// Must hold one of the ListFilterCategory keys for sorting to reorder anything. Any other
        /// value leaves the order unchanged.
        /// </summary>
        private string _filterCategorySelected;
        public string FilterCategorySelected
        {
            get { return _filterCategorySelected; }
            set
            {
                _filterCategorySelected = value;
                OnPropertyChanged("FilterCategorySelected");
            }
        }


        /// <summary>
        /// Builds the collections, the filter view model, both workers and the commands, and then
        /// calls InitData, which depends on all of them.
        /// </summary>
        public ContainerCodeListViewModel(List<string> serverList)
        {
            // The fields are always null at this point, so both collections are always created
            // here.
            if (_LicensePlateItems == null)
            {
                _LicensePlateItems = new ObservableCollection<LicensePlateItem>();
            }
            if (_HeaderItems == null) { _HeaderItems = new ObservableCollection<LicensePlateItem>(); }

            if (_MultiAIServerList == null)
            {
                _MultiAIServerList = new ObservableCollection<string>();
            }
            // If serverList is not null, use it to populate the MultiAIServerList.
            if (serverList != null)
            {
                // A non-null serverList replaces the empty list with a new collection built from
                // its entries. A null serverList leaves the server list empty, and then
                // OpenDefaultAIServerSelected never selects a server.
                _MultiAIServerList = new ObservableCollection<string>(serverList);
            }

            IsLicensePlateListScreen = Visibility.Visible;
            // The first collection was assigned to the backing field, bypassing the setter, so it
            // is registered with _CollectionLock here instead.
            BindingOperations.EnableCollectionSynchronization(_LicensePlateItems, _CollectionLock);
            FilterLicensePlateVM = new FilterConainerCodeViewModel();

            // WorkerSupportsCancellation only allows CancelAsync. The page loops themselves stop
            // on the CancellationToken passed as the worker argument.
            _BackgroundWorkerSearch = new BackgroundWorker();
            _BackgroundWorkerSearch.WorkerSupportsCancellation = true;
            _BackgroundWorkerSearch.DoWork += new DoWorkEventHandler(BackgroundWorkerSearch_DoWork);
            _BackgroundWorkerSearch.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerSearch_RunWorkerCompleted);

            // Initialize the sort worker.
            _BackgroundWorkerSortData = new BackgroundWorker();
            _BackgroundWorkerSortData.WorkerSupportsCancellation = true;
            _BackgroundWorkerSortData.DoWork += new DoWorkEventHandler(BackgroundWorkerSort_InProgress);
            _BackgroundWorkerSortData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerSort_WorkerCompleted);

            // All three commands can always execute, and their handlers do their own checks.
            // SaveCommand closes the editor only after a successful save.
            SaveCommand = new RelayCommand<object>(param => true, param => SaveContainerCode(param));
            CloseCodeEditCommand = new RelayCommand<object>(param => true, param => CloseEditCodeView(param));
            ClosePopupCommand = new RelayCommand<object>(param => true, param => ClosePopupView(param)); // Initialize the ClosePopupCommand.
            // Runs last because InitData writes into FilterLicensePlateVM and HeaderItems, which
            // must already exist.
            InitData();
        }

        /// <summary>
        /// Resets the change flags, adds the header row and loads the owner lookups from
        /// ContainerMapHelper into both the filter and the edit form.
        /// </summary>
        public void InitData()
        {
            IsChangedData = false;
            IsEnableFeatureItem = false;
            // Adds the single placeholder row whose IsEnableLinkDelete drives the delete link. The
            // rest of the code reads only HeaderItems[0].
            HeaderItems.Add(new LicensePlateItem());
            // Countries are loaded only when ContainerMapHelper already holds some. The filter and
            // the edit form each receive the list returned by GetCountriesExceptADR.
            if (ContainerMapHelper.Countries != null && ContainerMapHelper.Countries.Any())
            {
                FilterLicensePlateVM.OwnerCountries = ContainerMapHelper.GetCountriesExceptADR();
                OwnerCountries = new ObservableCollection<Country>(ContainerMapHelper.GetCountriesExceptADR());
            }

            FilterLicensePlateVM.OwnerCities = new ObservableCollection<City>(ContainerMapHelper.Cities);
            FilterLicensePlateVM.OwnerCompanies = new ObservableCollection<Company>(ContainerMapHelper.Companies);
            // The edit form drops cities whose DisplayText is empty or whitespace, while the
            // filter keeps all of them. Each DisplayText must be non-null here because Trim is
            // called on it.
            OwnerCities = new ObservableCollection<City>(ContainerMapHelper.Cities.Where(x => !string.IsNullOrEmpty(x.DisplayText.Trim())));
            OwnerCompanies = new ObservableCollection<Company>(ContainerMapHelper.Companies);
            // Sets the default sort category to the first dictionary key.
            FilterCategorySelected = ListFilterCategory.Keys.First();
        }

        /// <summary>
        /// Container group data changed and display changed data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="serverName"></param>
        public void ContainerGroups_DataChanged(ObservableCollection<ContainerGroupItem> data, string serverName)
        {
            // The current filter choice is kept before the list is replaced, so the same group can
            // be selected again afterwards.
            var preGroupSelected = SelectedGroupFilter;
            // Only an update for the server currently selected rebuilds the filter groups. Updates
            // for other servers are just forwarded through EventContainerGroupChanged.
            if (AIServerSelectedItem != null && AIServerSelectedItem.Equals(serverName) && data != null)
            {
                var listGroups = new List<DataItem>();
                foreach (var item in data)
                {
                    listGroups.Add(new DataItem { DisplayText = item.GroupName, ValueText = item.GroupId });
                }

                // Groups are ordered by display name, so names C, A, B appear as A, B, C.
                listGroups = listGroups.OrderBy(x => x.DisplayText).ToList();
                FilterLicensePlateVM.Groups = new ObservableCollection<DataItem>(listGroups);

                if (preGroupSelected != null)
                {
                    // The match uses DisplayText because the old DataItem belonged to the replaced
                    // list. If no group of that name remains, SelectedGroupFilter keeps the old
                    // object, which is no longer in the list.
                    var seledtedGroup = FilterLicensePlateVM.Groups.FirstOrDefault(x => x.DisplayText.Equals(preGroupSelected.DisplayText));
                    if (seledtedGroup != null)
                    {
                        SelectedGroupFilter = seledtedGroup;
                    }
                }
            }

            // Notify the UI that groups have changed, so that any controls bound to this data can be refreshed. 
            EventContainerGroupChanged?.Invoke(data, serverName);
        }

        public void ContainerCodeItem_Checked(bool isChecked)
        {
            // A check always enables the delete link, and an uncheck leaves it enabled only while
            // another row is still checked. With IsNotSingleCheck true, the mode becomes SelectAll
            // when every row is checked, DeselectAll when none is, and null for a mix, so 2 of 5
            // checked gives null.
            if (HeaderItems != null && HeaderItems.Any())
            {
                if (isChecked == true)
                {
                    HeaderItems[0].IsEnableLinkDelete = true;
                    // IsNotSingleCheck true makes the SelectedMode setter skip the rows, so
                    // setting the mode here only relabels the control and does not recheck rows.
                    if (IsNotSingleCheck == true)
                    {
                        if (LicensePlateItems.Any(x => x.IsChecked == false))
                        {
                            SelectedMode = null;
                        }
                        else
                        {
                            SelectedMode = Properties.Resources.SelectAll;
                        }
                    }
                }
                else
                {
                    HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked == true);
                    if (IsNotSingleCheck == true)
                    {
                        if (LicensePlateItems.Any(x => x.IsChecked == true))
                        {
                            SelectedMode = null;
                        }
                        else
                        {
                            SelectedMode = Properties.Resources.DeselectAll;
                        }
                    }
                }
            }
            // Listeners are notified even when HeaderItems is empty and nothing above ran.
            LicensePlateItemChecked?.Invoke(isChecked);
        }

        /// <summary>
        /// Open default AI server
        /// </summary>
        /// <param name="serverName"></param>
        public void OpenDefaultAIServerSelected(string serverName)
        {
            // An empty name, or one not in MultiAIServerList, leaves the current server unchanged.
            // A known name triggers the full reload in the AIServerSelectedItem setter.
            if (MultiAIServerList != null && MultiAIServerList.Count > 0 && !string.IsNullOrEmpty(serverName) && MultiAIServerList.Contains(serverName))
            {
                AIServerSelectedItem = serverName;
            }
        }

        /// <summary>
        /// The initialize camera search support container.
        /// </summary>
        /// <param name="cameraSearchModel">
        /// The camera search model.
        /// </param>
        private void InitializeCameraSearchSupportContainer(CameraSearchViewModel cameraSearchModel, string serverName)
        {
            // Does nothing when no handler supplied a model, so CameraContainerWatchlistModel
            // keeps its previous value.
            if (cameraSearchModel == null)
            {
                return;
            }

            // Works on the object returned by Utilities.DeepCopy, and every setting below is
            // applied to that object rather than to the supplied model.
            CameraContainerWatchlistModel =
                (CameraSearchViewModel)Utilities.DeepCopy(cameraSearchModel);

            CameraContainerWatchlistModel.IsExpandMapContainer = false;

            CameraContainerWatchlistModel.CameraBorderthickness =
            Constants.FilterBorderThicknessStyle.Both;

            // Builds the supported camera list for the container watchlist workspace on this
            // server, then resets the selected camera count to zero.
            CameraContainerWatchlistModel.CreateCameraSupportedList(
                Constants.PluginWorkspaceType.ContainerWatchlistMenu,
                Constants.SystemType.Container,
                serverName);

            CameraContainerWatchlistModel.TotalCameraSelected = 0;

            // Flattens every server's cameras into one list. For example, two servers with 3 and 4
            // cameras give 7, shown in AvailableCameraText as the available count.
            List<CameraViewModel> lstCameraInfo = new List<CameraViewModel>();
            foreach (var serverViewModel in CameraContainerWatchlistModel.Servers)
            {
                foreach (var cameraInfo in serverViewModel.CameraInfo)
                {
                    lstCameraInfo.Add(cameraInfo);
                }
            }

            CameraContainerWatchlistModel.AvailableCameraText = string.Format("{0} ({1})", Properties.Resources.AvailableCameras, lstCameraInfo.Count);

            // A change in any supported camera group marks the data as changed through
            // SupportedCameraItemChanged.
            foreach (var cameraGroup in CameraContainerWatchlistModel.SupportedCameraList)
            {
                cameraGroup.OnHandleSupportedCameraChange +=
                        new SupportedCameraModel.OnHandleSupportedCameraChangeEventHandler(SupportedCameraItemChanged);
            }

            // Reload MapitemList based on current Cameralist
            LoadMapItemByCamera(lstCameraInfo);
            CameraContainerWatchlistModel.DisplaySelectedCamera(true);
        }

        private void LoadMapItemByCamera(List<CameraViewModel> lstCameraInfo)
        {
            // Keeps only the map locations that hold at least one camera present in lstCameraInfo,
            // each location once. For a location with cameras X and Y where only Y is known, X is
            // passed over, Y adds the location, and any later cameras of that location are skipped
            // by the MapItemID check.
            if (CameraContainerWatchlistModel.MaplocationItemList != null)
            {
                List<MapItemViewModel> lstMapItemViewModel = new List<MapItemViewModel>();

                foreach (var mapItem in CameraContainerWatchlistModel.MaplocationItemList)
                {
                    foreach (var mapCameraItem in mapItem.CameraItems)
                    {
                        if (lstMapItemViewModel.Any(a => a.MapItemID.Equals(mapItem.MapItemID)))
                        {
                            continue;
                        }

                        var existCameraItem = lstCameraInfo.FirstOrDefault(a => a.CameraId.Equals(mapCameraItem.CameraId));
                        if (existCameraItem != null)
                        {
                            lstMapItemViewModel.Add(mapItem);
                        }
                    }
                }

                // Replaces the collection as a whole, so bound views receive a single change and
                // not one per item. When MaplocationItemList is null, nothing is filtered.
                CameraContainerWatchlistModel.MaplocationItemList = new ObservableCollection<MapItemViewModel>(lstMapItemViewModel);
            }
        }

        /// <summary>
        /// Setting IsChangedData marks the selected row as an edit when it has a PlateListID, so a
        /// camera change counts as an unsaved change.
        /// </summary>
        public void SupportedCameraItemChanged()
        {
            IsChangedData = true;
        }


        public void GetLicensePlateFromServer(CancellationToken token)
        {
            try
            {
                // RunWorkerAsync throws while the worker is running, so a second request during a
                // search is dropped rather than queued. The token becomes DoWork's argument.
                if (_BackgroundWorkerSearch.IsBusy != true)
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
        /// Builds a new search request on each call. The search path calls it twice on success,
        /// once to send and once to store the filters for CSV export.
        /// </summary>
        private GetLicensePlateRequest GetLicensePlateRequest()
        {
            GetLicensePlateRequest licensePlateRequest = new GetLicensePlateRequest();
            // The app type is the lowercase name of the Container system type, and it is the only
            // field set when filters are bypassed.
            licensePlateRequest.AppType = Constants.SystemType.Container.ToString().ToLower();

            // Filters are added only when set. Text that is empty or whitespace counts as unset,
            // and other text is trimmed, so " AB12 " is sent as "AB12".
            if (isSavingNewItem == false)
            {
                if (!string.IsNullOrWhiteSpace(FilterLicensePlateVM.SizeCodeNumber))
                {
                    licensePlateRequest.SizeCode = FilterLicensePlateVM.SizeCodeNumber.Trim();
                }

                if (!string.IsNullOrWhiteSpace(FilterLicensePlateVM.ContainerCodeNumber))
                {
                    licensePlateRequest.LicensePlateNumber = FilterLicensePlateVM.ContainerCodeNumber.Trim();
                }

                if (SelectedOwnerCountryFilter != null)
                {
                    licensePlateRequest.Country = SelectedOwnerCountryFilter.ValueText;
                }

                if (SelectedOwnerCityFilter != null)
                {
                    licensePlateRequest.OwnerCity = SelectedOwnerCityFilter.ValueText;
                }

                if (SelectedOwnerCompanyFilter != null)
                {
                    licensePlateRequest.OwnerCompany = SelectedOwnerCompanyFilter.DisplayText;
                }

                if (FilterLicensePlateVM.SearchWithExpireDate)
                {
                    // The date filter is sent only when the text form of ExpireDate parses with
                    // Utilities.GetDefaultDateFormat. Otherwise the request carries no ExpireDate,
                    // even with SearchWithExpireDate on.
                    DateTime expireDateItem = new DateTime();
                    // Parse the expire date in the default date format, then convert it to UTC "yyyy-MM-dd HH:mm"
                    if (FilterLicensePlateVM.ExpireDate != null && DateTime.TryParseExact(FilterLicensePlateVM.ExpireDate.ToString(), Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture, DateTimeStyles.None, out expireDateItem))
                    {
                        licensePlateRequest.ExpireDate = Utilities.ConvertServerTimeToUTCTime(expireDateItem).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    }
                }

                if (SelectedGroupFilter != null)
                {
                    licensePlateRequest.GroupName = SelectedGroupFilter.DisplayText;
                }
            }
            else
            {
                // The one-request bypass ends here, so the next request applies the filters again.
                isSavingNewItem = false;
            }

            return licensePlateRequest;
        }

        private void BackgroundWorkerSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the CancellationToken given to RunWorkerAsync. The worker's own
            // CancelAsync flag is not read at this point.
            var token = (CancellationToken)e.Argument;
            try
            {
                // Runs on a worker thread, so UI-bound state is set through the dispatcher. Invoke
                // waits until the UI applies it, so the grid is disabled before loading starts.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    IsLoaded = false;
                    LoadedCount = 0;
                    TotalCount = 0;
                    FilterButtonText = Properties.Resources.Cancel;
                });
                // These are set from the worker thread directly. The replacement collection is
                // registered with _CollectionLock by the LicensePlateItems setter.
                HasItemChecked = false;
                LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                // With no server selected, the method returns early with e.Result unset. The
                // finally block still runs, and so does the completion handler.
                if (string.IsNullOrEmpty(AIServerSelectedItem))
                    return;

                GetLicensePlateResponse getLicensePlateResponse = null;

                // The id ties the queued message to its reply when GetProgressingMessage reads it
                // back after the wait.
                Guid messageID = Guid.NewGuid();

                // Under CloudBridge the request is queued in DraroDexMessage and sent through
                // the bridge, and the thread then blocks until the reply arrives. The message is
                // removed from the queue only when a response came back.
                if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                {
                    // The CloudBridge message carries the same request that direct mode sends,
                    // along with the API name and the target server.
                    iAGMessage ctrlMsg = new iAGMessage()
                    {
                        MessageId = messageID,
                        ApiName = "GetLicensePlateList",
                        Request = GetLicensePlateRequest(),
                        ServerName = AIServerSelectedItem
                    };

                    //Add into list
                    DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                    //Send a license plate request to 3rd application server for CB
                    DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                    //Waiting for response message
                    Utilities.WaitForReceiveRespone(ctrlMsg);

                    // A null reply, or one without a Response, leaves getLicensePlateResponse
                    // null, so the code falls through to the empty-list message.
                    iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                    if (progressingMessage != null && progressingMessage.Response != null)
                    {
                        getLicensePlateResponse = JsonConvert.DeserializeObject<GetLicensePlateResponse>(progressingMessage.Response.ToString());
                        //Remove from list message
                        DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                    }
                }
                else
                {
                    //Normal request
                    getLicensePlateResponse = RequestApi.GetInstance().GetLicensePlateList(GetLicensePlateRequest(), AIServerSelectedItem, null);
                }

                // Success
                if (getLicensePlateResponse != null && getLicensePlateResponse.ResultBody != null && getLicensePlateResponse.ResultBody.LicensePlateList != null)
                {
                    // Any rows show the export button and save the current filters for export.
                    // Zero rows hide it and clear the saved export request.
                    if (getLicensePlateResponse.ResultBody.LicensePlateList.Count > 0)
                    {
                        IsActiveExportCSV = Visibility.Visible;
                        // The first GetLicensePlateRequest call already cleared isSavingNewItem,
                        // so this second call always includes the filters.
                        CSVExportRequest.ContainerRequest = GetLicensePlateRequest();
                    }
                    else
                    {
                        IsActiveExportCSV = Visibility.Collapsed;
                        CSVExportRequest.ContainerRequest = null;
                    }

                    // e is passed so the pager can set e.Cancel when the token fires between
                    // pages.
                    FillDataToList(getLicensePlateResponse.ResultBody.LicensePlateList, token, e);
                }

                // An empty list after filling shows the try-again message, whether the cause was
                // no response, zero rows or a cancel before the first page.
                if (LicensePlateItems.Count == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.Show(Properties.Resources.TrySearchAgainMessage, Properties.Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, false, null, false);
                    });
                }
                // Success is reported even for an empty or cancelled fill. Only an exception in
                // this block sets false.
                e.Result = true;
            }
            catch (Exception ex)
            {
                e.Result = false;
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs after every search, whether it succeeded, failed or returned early, to
                // force a collection and trim the process working set.
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
        }

        private void FillDataToList(List<LicensePlateDetailResponse> licensePlates, CancellationToken cancellationToken, DoWorkEventArgs e)
        {
            try
            {
                // licensePlates must be non-null, and the only caller checks this first.
                int total = licensePlates.Count;
                // Update total immediately
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // TotalCount comes from the full server list before any row is shown, so the
                    // view can read 0 of 250 while pages load.
                    TotalCount = total;
                    LicensePlateItems = new ObservableCollection<LicensePlateItem>();
                });

                // Pages of 100 rows: 250 rows give Math.Ceiling(2.5) = 3 pages, holding 100, 100
                // and 50 rows. Zero rows give zero pages and no loop.
                int pageSize = 100;
                int totalPages = (int)Math.Ceiling(total / (double)pageSize);

                string dateFormat = Utilities.GetDefaultDateFormat();
                // The server name is read once, so every row of this fill carries the same name
                // even if the selection changes while loading.
                string aiServerName = AIServerSelectedItem;

                for (int page = 1; page <= totalPages; page++)
                {
                    // Check for cancellation requests
                    if (cancellationToken.IsCancellationRequested || (e != null && e.Cancel))
                    {
                        // Cancellation is checked only before each page. Rows already added stay
                        // in the list, and e.Cancel is set so the worker reports the cancel.
                        if (e != null) e.Cancel = true;
                        break;
                    }

                    // For page 3 of 250 rows, startIndex is 200 and countInPage is Math.Min(100,
                    // 50) = 50.
                    int startIndex = (page - 1) * pageSize;
                    int countInPage = Math.Min(pageSize, total - startIndex);

                    // Get a fixed-length page view from the source list (no full-list snapshot)
                    var pageItems = licensePlates.GetRange(startIndex, countInPage);

                    // Transform the page items off the UI thread
                    var processedPageItems = new List<LicensePlateItem>(countInPage);
                    // Rows are built here on the worker thread, and only the finished page is
                    // handed to the dispatcher.
                    foreach (var item in pageItems)
                    {
                        var plateItem = new LicensePlateItem
                        {
                            PlateListID = item.PlateListID,
                            SizeCode = item.SizeCode,
                            GroupName = item.GroupName,
                            Remarks = item.Remarks,
                            LicensePlateNumber = item.LicensePlateNumber,
                            DeleteType = item.DeleteType,
                            MultiAIServerName = aiServerName
                        };

                        // Owner country, city and company are copied only while IsVisibleOwner is
                        // true. Otherwise they stay unset on the row.
                        if (IsVisibleOwner)
                        {
                            plateItem.Country = item.Country;
                            plateItem.OwnerCity = item.OwnerCity;
                            plateItem.OwnerCompany = item.OwnerCompany;
                            plateItem.SizeCode = item.SizeCode;
                        }

                        // Server dates are parsed with the invariant culture as UTC and converted
                        // to server time in the default date format. A missing or unparseable date
                        // leaves ExpireDate null.
                        if (!string.IsNullOrEmpty(item.ExpireDate) &&
                            DateTime.TryParse(item.ExpireDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime expireDateItem))
                        {
                            plateItem.ExpireDate = Utilities.ConvertUTCTimeToServerTime(expireDateItem).ToString(dateFormat, CultureInfo.InvariantCulture);
                        }

                        // The expiry checkbox is ticked exactly when a date was parsed above.
                        plateItem.IsExpiredDateItem = plateItem.ExpireDate != null;
                        // Each new row reports its check changes to ContainerCodeItem_Checked,
                        // which keeps the header link and the choice control in step.
                        plateItem.LicensePlateItemChecked += ContainerCodeItem_Checked;

                        processedPageItems.Add(plateItem);
                    }

                    // Add the processed page to the UI in one dispatched batch
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // One dispatcher call per page, not one per row. LoadedCount grows by
                            // the page size, for example 100, 200, then 250.
                            foreach (var item in processedPageItems)
                            {
                                LicensePlateItems.Add(item);
                            }

                            LoadedCount += processedPageItems.Count;
                        });

                }

            }
            catch (Exception ex)
            {
                // An exception ends the fill and is logged, and the rows already added stay in the
                // list.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private void BackgroundWorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {

                // BackgroundWorker raises this on the context that started it. The grid is
                // re-enabled and the button goes back to Search after every search, including a
                // cancelled or failed one.
                IsLoaded = true;
                FilterButtonText = Properties.Resources.Search;
                // After a reload, the row being edited is reselected by PlateListID, or the
                // selection becomes null if that row is gone. The saved copy is then cleared.
                if (LicensePlateItemOld != null)
                {
                    LicensePlateItem firstCol = LicensePlateItems.FirstOrDefault(x => x.PlateListID == LicensePlateItemOld.PlateListID);
                    ContainerCodeItemSelected = firstCol;
                    LicensePlateItemOld = null;
                }
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public void LicensePlateSortData(List<object> arguments)
        {
            try
            {
                // arguments holds the CancellationToken at index 0 and the collection to sort at
                // index 1. The sorted copy replaces index 1 before the list is handed to the sort
                // worker.
                var licensePlateSortData = GetLicensePlateSortData(((ObservableCollection<LicensePlateItem>)arguments[1]).ToList());
                arguments[1] = new ObservableCollection<LicensePlateItem>(licensePlateSortData);

                // The sort worker starts only when it is idle and the sorted list has rows. When
                // sorting fails, GetLicensePlateSortData returns null, and building the collection
                // above throws, so control goes straight to the catch.
                if (_BackgroundWorkerSortData.IsBusy != true && licensePlateSortData != null && licensePlateSortData.Any())
                {
                    _BackgroundWorkerSortData.RunWorkerAsync(arguments);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// 選択されたカテゴリ（コンテナコード / サイズコード / 国 / 都市 / 会社 / グループ / 有効期限）
        /// と昇順・降順の指定に基づき、リストのソートを行う。
        /// </summary>
        private ObservableCollection<LicensePlateItem> GetLicensePlateSortData(List<LicensePlateItem> licensePlates)
        {
            try
            {
                // FilterCategorySelected --- ComboBoxで選択されているソート対象カテゴリ
                switch (FilterCategorySelected)
                {
                    // Each case orders by one row property with the default comparer, which is
                    // stable and puts nulls first when ascending. For example, LicensePlateNumber
                    // values B2, A1, null become null, A1, B2 ascending and B2, A1, null
                    // descending. An unknown category keeps the input order.
                    case "CityName":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.OwnerCityName).ToList()
                            : licensePlates.OrderByDescending(x => x.OwnerCityName).ToList();
                        break;
                    // ExpireDateValue is nullable, so rows without a date come first in ascending
                    // order and last in descending order.
                    case "ExpireDate":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.ExpireDateValue).ToList()
                            : licensePlates.OrderByDescending(x => x.ExpireDateValue).ToList();
                        break;
                    case "GroupName":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.GroupName).ToList()
                            : licensePlates.OrderByDescending(x => x.GroupName).ToList();
                        break;
                    case "ContainerCodeName":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.LicensePlateNumber).ToList()
                            : licensePlates.OrderByDescending(x => x.LicensePlateNumber).ToList();
                        break;
                    case "CountryName":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.CountryName).ToList()
                            : licensePlates.OrderByDescending(x => x.CountryName).ToList();
                        break;
                    case "SizeCode":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.SizeCode).ToList()
                            : licensePlates.OrderByDescending(x => x.SizeCode).ToList();
                        break;
                    case "CompanyName":
                        licensePlates = _IsFilterSortAsc
                            ? licensePlates.OrderBy(x => x.OwnerCompany).ToList()
                            : licensePlates.OrderByDescending(x => x.OwnerCompany).ToList();
                        break;
                }

                // Returns a new collection, and the list passed in keeps its order.
                return new ObservableCollection<LicensePlateItem>(licensePlates);
            }
            catch (Exception ex)
            {
                // Any exception is logged and null is returned, which the caller then meets in its
                // own catch.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }


        private void BackgroundWorkerSort_InProgress(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Same layout that LicensePlateSortData built, with the token at index 0 and the
                // sorted collection at index 1.
                List<object> arguments = (List<object>)e.Argument;
                CancellationToken cancellationToken = (CancellationToken)arguments[0];
                ObservableCollection<LicensePlateItem> containers = (ObservableCollection<LicensePlateItem>)arguments[1];

                List<LicensePlateItem> containersSnapshot = null;

                // The visible list is cleared and the sorted items are copied in a single
                // UI-thread call, before any page is added back.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    IsLoaded = false;
                    LoadedCount = 0;
                    FilterButtonText = Properties.Resources.Cancel;
                    LicensePlateItems?.Clear();

                    // Take a snapshot of the sorted data on the UI thread before background processing
                    if (containers != null)
                    {
                        containersSnapshot = containers.ToList();
                    }
                });

                // The page count comes from containers, but the pages are read from the snapshot,
                // and both hold the same items.
                if (containers != null && containers.Count > 0)
                {
                    int totalItems = containers.Count;
                    int pageSize = 100;
                    // For example, 230 rows give 3 pages holding 100, 100 and 30 rows.
                    int totalPages = (int)Math.Ceiling(totalItems / (double)pageSize);

                    for (int page = 1; page <= totalPages; page++)
                    {
                        // Check for cancellation requests
                        if (cancellationToken.IsCancellationRequested || (e != null && e.Cancel))
                        {
                            // A cancel stops between pages and leaves a partly filled list. The
                            // completion handler still re-enables the grid.
                            if (e != null) e.Cancel = true;
                            break;
                        }

                        int startIndex = (page - 1) * pageSize;
                        int countInPage = Math.Min(pageSize, totalItems - startIndex);

                        // Get a fixed-length page view from the snapshot (no full-list O(n) copy)
                        var licensePage = containersSnapshot.GetRange(startIndex, countInPage);

                        // Each page is added in one dispatcher call, so LoadedCount rises 100,
                        // 200, 230 for 230 rows.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                       {
                                           // Process in smaller chunks to keep UI responsive
                                           foreach (var item in licensePage)
                                           {
                                               LicensePlateItems.Add(item);
                                           }
                                           LoadedCount += licensePage.Count;
                                       });
                    }
                }

                // Set only when the loop finishes or breaks normally. An exception leaves e.Result
                // unset.
                e.Result = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Forces a collection and trims the working set after every sort, including one
                // that failed.
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
        }

        private void BackgroundWorkerSort_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Re-enables the grid and restores the Search caption whether the sort finished,
                // was cancelled or threw.
                IsLoaded = true;
                FilterButtonText = Properties.Resources.Search;
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private SetLicensePlateRequest CreateBodyContentRequest(LicensePlateItem item = null, string csvFile = null)
        {
            SetLicensePlateRequest setLicensePlateRequest = null;
            // A non-empty csvFile only chooses this branch. The request is filled from the
            // ContainerCodeCSVFile property, not from the argument.
            if (!string.IsNullOrEmpty(csvFile))
            {
                setLicensePlateRequest = new SetLicensePlateRequest() { ContainerCodeCSVFile = ContainerCodeCSVFile };
            }
            else
            {
                try
                {
                    // A row becomes a request with a trimmed LicensePlateNumber. A null
                    // LicensePlateNumber throws, the exception is logged, and the method returns
                    // null.
                    if (item != null)
                    {
                        setLicensePlateRequest = new SetLicensePlateRequest()
                        {
                            LicensePlateNumber = item.LicensePlateNumber.Trim(),
                            GroupName = item.GroupName,
                            Remarks = item.Remarks,
                            AppType = item.AppType
                        };
                        setLicensePlateRequest.SizeCode = item.SizeCode;
                        setLicensePlateRequest.Country = item.Country;
                        setLicensePlateRequest.OwnerCity = item.OwnerCity;
                        setLicensePlateRequest.OwnerCompany = item.OwnerCompany;

                        string dateFormat = Utilities.GetDefaultDateFormat();
                        // ExpireDate is sent only when the expiry checkbox is ticked and a value
                        // exists, converted to UTC and formatted as yyyy-MM-dd HH:mm.
                        if (item.IsExpiredDateItem && item.ExpireDateValue != null)
                        {
                            // Convert to UTC time before sending to AI server
                            setLicensePlateRequest.ExpireDate = Utilities.ConvertServerTimeToUTCTime(item.ExpireDateValue.Value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                        }

                        // DeleteType is copied as SaveDataChanged set it from the stop-matching
                        // checkbox.
                        setLicensePlateRequest.DeleteType = item.DeleteType;
                    }
                    else
                    {
                        // With neither a path nor a row, the request again carries only
                        // ContainerCodeCSVFile. ImportoContainerCodeListFromCSV calls the method
                        // this way with no arguments.
                        setLicensePlateRequest = new SetLicensePlateRequest() { ContainerCodeCSVFile = ContainerCodeCSVFile };
                    }
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                    setLicensePlateRequest = null;
                }
            }

            return setLicensePlateRequest;
        }

        public void DeleteLicensePlates(ref int intDeleteSuccess, ref int intDeleteFailure, CancellationToken token)
        {
            if (LicensePlateItems != null && LicensePlateItems.Any())
            {
                // Deletes the checked rows one at a time and adds to the two ref counters, which
                // are never reset here. The mode is captured first so that a cancel can restore
                // it.
                string selectedMode = SelectedMode;

                // The checked rows are copied to a list first, because each successful delete
                // removes a row from LicensePlateItems during the loop.
                List<LicensePlateItem> licensePlateDelete = LicensePlateItems.Where(x => x.IsChecked).ToList();
                if (licensePlateDelete != null)
                {
                    foreach (var item in licensePlateDelete)
                    {
                        // On cancel, rows already deleted stay deleted. After SelectAll, the mode
                        // is applied again with IsNotSingleCheck false so every remaining row is
                        // checked. Otherwise the originally checked rows still listed are checked
                        // again by PlateListID.
                        if (token.IsCancellationRequested)
                        {
                            if (Properties.Resources.SelectAll.Equals(selectedMode))
                            {
                                IsNotSingleCheck = false;
                                SelectedMode = Properties.Resources.SelectAll;
                            }
                            else
                            {
                                var itemList = LicensePlateItems.Where(x => licensePlateDelete.Any(c => c.PlateListID.Equals(x.PlateListID))).ToList();

                                foreach (var itemChecked in itemList)
                                {
                                    itemChecked.IsChecked = true;
                                }
                            }
                            return;
                        }

                        // A row without a PlateListID was never saved on the server. It is skipped
                        // and counts as neither a success nor a failure.
                        if (string.IsNullOrEmpty(item.PlateListID))
                        {
                            continue;
                        }

                        BaseResponse baseResponse = null;
                        Guid messageID = Guid.NewGuid();

                        // Each row goes to its own MultiAIServerName, not necessarily the server
                        // currently selected.
                        if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                        {
                            iAGMessage ctrlMsg = new iAGMessage()
                            {
                                MessageId = messageID,
                                ApiName = "DeleteLicensePlateList",
                                PlateListID = item.PlateListID,
                                ServerName = item.MultiAIServerName
                            };

                            //Add into list
                            DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                            //Send a license plate request to 3rd application server for CB
                            DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                            //Waiting for response message
                            Utilities.WaitForReceiveRespone(ctrlMsg);

                            iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                            if (progressingMessage != null && progressingMessage.Response != null)
                            {
                                baseResponse = JsonConvert.DeserializeObject<BaseResponse>(progressingMessage.Response.ToString());
                                //Remove from list message
                                DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                            }
                        }
                        else
                        {
                            //Normal request
                            baseResponse = RequestApi.GetInstance().DeleteLicensePlateList(item.PlateListID, item.MultiAIServerName);
                        }

                        // Success means StatusBody.Status is exactly the string "true". Anything
                        // else, including no reply, counts as a failure and leaves the row in the
                        // list.
                        if (baseResponse != null && baseResponse.StatusBody != null && "true".Equals(baseResponse.StatusBody.Status))
                        {
                            intDeleteSuccess += 1;

                            // The row removal and both count updates run on the UI thread, so the
                            // view sees them together.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                TotalCount -= 1;
                                LoadedCount -= 1;
                                BindingOperations.EnableCollectionSynchronization(LicensePlateItems, new object());
                                LicensePlateItems.Remove(item);
                            });
                        }
                        else
                        {
                            intDeleteFailure += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the selected item and then adds it or updates it on the server. It returns
        /// false on a validation or server failure. An exception is logged, and the method
        /// then returns false.
        /// </summary>
        public bool SaveDataChanged()
        {
            try
            {
                // With no selected row, nothing is validated or sent, and the method returns true.
                if (ContainerCodeItemSelected != null)
                {
                    // Checks run in this order, and the first failure shows its message and
                    // returns false: empty code, code over 11 characters, invalid wildcards in the
                    // code, invalid wildcards in a non-empty size code, remarks over Length_250,
                    // size code over 4 characters.
                    if (string.IsNullOrEmpty(ContainerCodeItemSelected.LicensePlateNumber))
                    {
                        MessageBoxHub.ShowDialogAsyncV2(Properties.Resources.ContainerCodeCanNotBeEmpty, Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, null, true);
                        return false;
                    }

                    // The length is measured before trimming, so a 10-character code with two
                    // trailing spaces counts as 12 and is rejected.
                    if (ContainerCodeItemSelected.LicensePlateNumber.Length > 11)
                    {
                        MessageBoxHub.ShowDialogAsyncV2(Properties.Resources.LicensePlateNumberExceedMessage, Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, null, true);
                        return false;
                    }

                    if (!Utilities.IsValidWildcards(ContainerCodeItemSelected.LicensePlateNumber))
                    {
                        MessageBoxHub.Show(string.Format(Properties.Resources.InValidWildcardsMessage, Properties.Resources.ContainerCodeTitle), Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, null, true);
                        return false;
                    }

                    if (!string.IsNullOrEmpty(ContainerCodeItemSelected.SizeCode) &&
                       !Utilities.IsValidWildcards(ContainerCodeItemSelected.SizeCode))
                    {
                        MessageBoxHub.Show(string.Format(Properties.Resources.InValidWildcardsMessage, Properties.Resources.SizeCodeTitle), Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, null, true);
                        return false;
                    }

                    if (ContainerCodeItemSelected.Remarks != null && ContainerCodeItemSelected.Remarks.Length > Constants.CharactorsLimitLength.Length_250)
                    {
                        MessageBoxHub.ShowDialogAsyncV2(Properties.Resources.PeopleWatchlistRemarkExceedMessage, Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, null, true);
                        return false;
                    }

                    if (ContainerCodeItemSelected.SizeCode != null && ContainerCodeItemSelected.SizeCode.Length > 4)
                    {
                        MessageBoxHub.ShowDialogAsyncV2(Properties.Resources.CotnainerWatchlistSizeCodeExceedMessage, Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, null, true);
                        return false;
                    }

                    // 停止マッチングを有効に設定されているかどうか
                    if (ContainerCodeItemSelected.IsDisableMatching)
                    {
                        // Every save rewrites DeleteType from the stop-matching checkbox,
                        // replacing whatever the row held before.
                        ContainerCodeItemSelected.DeleteType = "stop-matching";
                    }
                    else // 物理削除
                    {
                        ContainerCodeItemSelected.DeleteType = "physical";
                    }

                    // Reset expire date value if is not used
                    if (!ContainerCodeItemSelected.IsExpiredDateItem)
                    {
                        // Clearing both the text and the value means CreateBodyContentRequest
                        // sends no expiry date.
                        ContainerCodeItemSelected.ExpireDate = null;
                        ContainerCodeItemSelected.ExpireDateValue = null;
                    }

                    // The row is tied to the server currently selected, so the add or update goes
                    // to that server.
                    ContainerCodeItemSelected.MultiAIServerName = AIServerSelectedItem;
                    ContainerCodeItemSelected.AppType = Constants.SystemType.Container.ToString().ToLower();
                    ContainerCodeItemSelected.LicensePlateNumber = ContainerCodeItemSelected.LicensePlateNumber.Trim();
                    if (!string.IsNullOrEmpty(ContainerCodeItemSelected.Remarks))
                    {
                        ContainerCodeItemSelected.Remarks = ContainerCodeItemSelected.Remarks.Trim();
                    }
                    // The owner fields come from the form's choices, not from the row. Country
                    // uses ValueText, while city, company and group use DisplayText, and an empty
                    // choice is sent as null.
                    ContainerCodeItemSelected.Country = this.SelectedOwnerCountry != null ? this.SelectedOwnerCountry.ValueText : null;
                    ContainerCodeItemSelected.OwnerCity = this.SelectedOwnerCity != null ? this.SelectedOwnerCity.DisplayText : null;
                    ContainerCodeItemSelected.OwnerCompany = this.SelectedOwnerCompany != null ? this.SelectedOwnerCompany.DisplayText : null;
                    ContainerCodeItemSelected.GroupName = this.SelectedGroup != null ? SelectedGroup.DisplayText : null;

                    // If building the request fails, it comes back null and no server call is
                    // made. The method then returns true.
                    SetLicensePlateRequest setLicensePlateRequest = CreateBodyContentRequest(ContainerCodeItemSelected, null);
                    if (setLicensePlateRequest != null)
                    {
                        // ModifiedTextType AddNew chooses an add. Any other type, including Edit
                        // set through IsChangedData, updates the record by its PlateListID.
                        if (ContainerCodeItemSelected.ModifiedTextType == Constants.ModifiedType.AddNew.ToString())
                        {
                            LicensePlateResultResponse licensePlateResultResponse = null;
                            Guid messageID = Guid.NewGuid();

                            // The add uses the same two transport paths as the search. Direct mode
                            // passes 20000 as the last argument.
                            if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                            {
                                iAGMessage ctrlMsg = new iAGMessage()
                                {
                                    MessageId = messageID,
                                    ApiName = "SetLicensePlateList",
                                    Request = setLicensePlateRequest,
                                    ServerName = ContainerCodeItemSelected.MultiAIServerName
                                };

                                //Add into list
                                DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                                //Send a license plate request to 3rd application server for CB
                                DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                                //Waiting for response message
                                Utilities.WaitForReceiveRespone(ctrlMsg);

                                iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                                if (progressingMessage != null && progressingMessage.Response != null)
                                {
                                    licensePlateResultResponse = JsonConvert.DeserializeObject<LicensePlateResultResponse>(progressingMessage.Response.ToString());
                                    //Remove from list message
                                    DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                                }
                            }
                            else
                            {
                                //Normal request
                                licensePlateResultResponse = RequestApi.GetInstance().SetLicensePlateList(setLicensePlateRequest, ContainerCodeItemSelected.MultiAIServerName, 20000);
                            }

                            // Success needs StatusBody.Status to be exactly "true". ResultBody is
                            // then read for the new id.
                            if (licensePlateResultResponse != null && licensePlateResultResponse.StatusBody != null &&
                                "true".Equals(licensePlateResultResponse.StatusBody.Status))
                            {
                                // On success, the row becomes unmodified and takes the id the
                                // server assigned, so later saves update it instead of adding
                                // again.
                                ContainerCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                                ContainerCodeItemSelected.IsEdited = false;
                                ContainerCodeItemSelected.PlateListID = licensePlateResultResponse.ResultBody.PlateListID;
                                // update list
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    // The new row goes to the top of the list and is wired to the
                                    // check handler, and both counts rise by one.
                                    LicensePlateItems.Insert(0, ContainerCodeItemSelected);
                                    ContainerCodeItemSelected.LicensePlateItemChecked += new LicensePlateItem.NotifyLicensePlateChecked(ContainerCodeItem_Checked);
                                    TotalCount += 1;
                                    LoadedCount += 1;
                                });

                                // The UTC expiry string that was sent is then turned back into
                                // server time on the row, so the row shows its date in the same
                                // format as rows loaded by a search.
                                IsChangedData = false;
                                // Reset expireDate value
                                ResetExpireDateValue(setLicensePlateRequest.ExpireDate);

                                DisplayMessageAfterSave(string.Format(Properties.Resources.AddItemsSuccessMessage, 1));
                            }
                            else
                            {
                                // On failure, the row keeps its AddNew type, so the next save
                                // tries to add it again.
                                DisplayMessageAfterSave(string.Format(Properties.Resources.AddItemsFailureMessage, 1));
                                return false;
                            }
                        }
                        else
                        {
                            // The update sends the request together with the row's PlateListID,
                            // through the same two transport paths.
                            BaseResponse baseResponse = null;
                            Guid messageID = Guid.NewGuid();

                            if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                            {
                                iAGMessage ctrlMsg = new iAGMessage()
                                {
                                    MessageId = messageID,
                                    ApiName = "UpdateLicensePlateList",
                                    Request = setLicensePlateRequest,
                                    PlateListID = ContainerCodeItemSelected.PlateListID,
                                    ServerName = ContainerCodeItemSelected.MultiAIServerName
                                };

                                //Add into list
                                DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                                //Send a license plate request to 3rd application server for CB
                                DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                                //Waiting for response message
                                Utilities.WaitForReceiveRespone(ctrlMsg);

                                iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                                if (progressingMessage != null && progressingMessage.Response != null)
                                {
                                    baseResponse = JsonConvert.DeserializeObject<BaseResponse>(progressingMessage.Response.ToString());
                                    //Remove from list message
                                    DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                                }
                            }
                            else
                            {
                                //Normal request
                                baseResponse = RequestApi.GetInstance().UpdateLicensePlateList(setLicensePlateRequest, ContainerCodeItemSelected.PlateListID, ContainerCodeItemSelected.MultiAIServerName);
                            }

                            // On success, the row and the screen are marked unchanged. On failure
                            // they stay marked, so the editor remains open with its edits.
                            if (baseResponse != null && baseResponse.StatusBody != null && "true".Equals(baseResponse.StatusBody.Status))
                            {
                                ContainerCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                                ContainerCodeItemSelected.IsEdited = false;
                                IsChangedData = false;

                                // Reset expireDate value
                                ResetExpireDateValue(setLicensePlateRequest.ExpireDate);

                                DisplayMessageAfterSave(string.Format(Properties.Resources.UpdateItemsSuccessMessage, 1));

                            }
                            else
                            {
                                DisplayMessageAfterSave(string.Format(Properties.Resources.UpdateItemsFailureMessage, 1));
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, without the stack, and the save reports
                // failure.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return true;
        }

        private void ResetExpireDateValue(string expireDate)
        {
            string dateFormat = Utilities.GetDefaultDateFormat();
            // A null, empty or unparseable string, as when no date was sent, leaves the row's date
            // as it is.
            if (!string.IsNullOrEmpty(expireDate) && DateTime.TryParse(expireDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime expireDateItem))
            {
                DateTime serverExpireDateValue = Utilities.ConvertUTCTimeToServerTime(expireDateItem);

                ContainerCodeItemSelected.ExpireDate = serverExpireDateValue.ToString(dateFormat, CultureInfo.InvariantCulture);
                ContainerCodeItemSelected.ExpireDateValue = serverExpireDateValue;
            }
        }

        public void ImportoContainerCodeListFromCSV()
        {
            // Called with no arguments, so the request carries only the ContainerCodeCSVFile
            // contents.
            SetLicensePlateRequest setLicensePlateRequest = CreateBodyContentRequest();
            if (setLicensePlateRequest != null)
            {
                BaseResponse baseResponse = null;
                Guid messageID = Guid.NewGuid();

                // The import uses AppConstant.ImportWatchlistRequestTimeOut in direct mode, and
                // always targets the server currently selected.
                if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                {
                    iAGMessage ctrlMsg = new iAGMessage()
                    {
                        MessageId = messageID,
                        ApiName = "SetLicensePlateList",
                        Request = setLicensePlateRequest,
                        ServerName = AIServerSelectedItem
                    };

                    //Add into list
                    DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                    //Send a license plate request to 3rd application server for CB
                    DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                    //Waiting for response message
                    Utilities.WaitForReceiveRespone(ctrlMsg);

                    iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                    if (progressingMessage != null && progressingMessage.Response != null)
                    {
                        baseResponse = JsonConvert.DeserializeObject<BaseResponse>(progressingMessage.Response.ToString());
                        //Remove from list message
                        DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                    }
                }
                else
                {
                    //Normal request
                    baseResponse = RequestApi.GetInstance().SetLicensePlateList(setLicensePlateRequest, AIServerSelectedItem, AppConstant.ImportWatchlistRequestTimeOut);
                }

                // On success, the selected row, if any, is marked unchanged. The list itself is
                // not reloaded here.
                if (baseResponse != null && baseResponse.StatusBody != null && "true".Equals(baseResponse.StatusBody.Status))
                {
                    if (ContainerCodeItemSelected != null)
                    {
                        ContainerCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                        ContainerCodeItemSelected.IsEdited = false;
                        IsChangedData = false;
                    }

                    // Messages go through the dispatcher because this method may run off the UI
                    // thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        DisplayMessageAfterSave(string.Format(Properties.Resources.FileImportSuccessful, Properties.Resources.LicensePlate));
                    });
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        DisplayMessageAfterSave(string.Format(Properties.Resources.FileImportFailed, Properties.Resources.LicensePlate));
                    });
                }
            }

        }

        public void DisplayMessageAfterSave(string strMessage)
        {
            // Empty or null text shows no message.
            if (!String.IsNullOrEmpty(strMessage))
            {
                MessageBoxHub.Show(strMessage, Properties.Resources.Container, Constants.MessageLayoutType.OKLayout, Properties.Resources.ReopenDraroDexMessage, false);
            }
        }

        private void ReleaseMemoryObject()
        {
            // Disposes each of the three child view models and nulls its property, which also
            // notifies bindings.
            if (CameraContainerWatchlistModel != null)
            {
                CameraContainerWatchlistModel.Dispose();
                CameraContainerWatchlistModel = null;
            }

            if (FilterLicensePlateVM != null)
            {
                FilterLicensePlateVM.Dispose();
                FilterLicensePlateVM = null;
            }

            if (ContainerGroupManageVM != null)
            {
                ContainerGroupManageVM.Dispose();
                ContainerGroupManageVM = null;
            }
        }

        private void OnServerItemSelectionChanged(string serverName, bool isCancelData = false)
        {
            try
            {
                // An empty server name does nothing, which covers the null set by Dispose.
                if (string.IsNullOrEmpty(serverName))
                    return;

                // Groups are refreshed first. The camera model is then fetched through the ref
                // handler, rebuilt for this server, and the subscriber is told to rebind.
                RefreshGroupData(serverName);

                // Update camera setting list by ServerName
                CameraSearchViewModel camSearchVM = null;
                OnHandleGetCameraSearchViewModel?.Invoke(ref camSearchVM);
                InitializeCameraSearchSupportContainer(camSearchVM, serverName);
                OnHandleUpdateCameraSearchDataContext?.Invoke();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public void RefreshGroupData(string serverName)
        {
            // A new group view model is built for the server on each call, and its
            // ContainerGroupItems feed both group lists below.
            ContainerGroupManageVM = new ContainerGroupViewModel(serverName, Constants.SystemType.Container.ToString().ToLower(), false);

            // Both lists are cleared even when the server has no groups, so a server without
            // groups shows empty choices.
            FilterLicensePlateVM.Groups.Clear();

            // Store the currently selected group name before refreshing
            string preGroupName = string.Empty;
            // The edited row's group name is kept so the form can select the same group in the new
            // list. With no match, SelectedGroup becomes null.
            if (ContainerCodeItemSelected != null)
            {
                preGroupName = ContainerCodeItemSelected.GroupName;
            }

            Groups.Clear();
            if (ContainerGroupManageVM.ContainerGroupItems != null &&
               ContainerGroupManageVM.ContainerGroupItems.Count > 0)
            {
                // Each group gets two separate DataItem objects, one for the filter and one for
                // the edit form, with the id as ValueText and the name as DisplayText.
                foreach (var item in ContainerGroupManageVM.ContainerGroupItems)
                {
                    FilterLicensePlateVM.Groups.Add(new DataItem() { ValueText = item.GroupId, DisplayText = item.GroupName });
                    Groups.Add(new DataItem() { ValueText = item.GroupId, DisplayText = item.GroupName });
                }
            }

            //  Restore the previously selected group if one was selected
            if (!string.IsNullOrEmpty(preGroupName))
            {
                SelectedGroup = Groups.FirstOrDefault(x => x.DisplayText.Equals(preGroupName));
            }

            // When GroupViewModel is set, its group changes are routed to
            // ContainerGroups_DataChanged.
            if (GroupViewModel != null)
            {
                GroupViewModel.ContainerGroupsChanged += new ContainerGroupViewModel.NotifyGetGroups(ContainerGroups_DataChanged);
            }
        }

        public void CancelDataChanged()
        {
            try
            {
                // Puts the saved copy back into the edited row's slot, selects it and wires its
                // check handler again. A selection that is no longer in the list leaves nothing to
                // restore.
                if (ContainerCodeItemSelected != null && LicensePlateItems != null)
                {
                    int licensePlateSelectedIndex = LicensePlateItems.IndexOf(ContainerCodeItemSelected);
                    if (licensePlateSelectedIndex < 0)
                    {
                        return;
                    }

                    // Replacing by index keeps the row's position. LicensePlateItemOld must hold
                    // the pre-edit row when this runs.
                    LicensePlateItems[licensePlateSelectedIndex] = LicensePlateItemOld;
                    ContainerCodeItemSelected = LicensePlateItemOld;
                    ContainerCodeItemSelected.LicensePlateItemChecked += new LicensePlateItem.NotifyLicensePlateChecked(ContainerCodeItem_Checked);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

        }

        public void SaveContainerCode(object sender)
        {
            // The editor closes only after a successful save. A failed save leaves it open with
            // its message shown.
            if (SaveDataChanged())
            {

                // With a popup owner window, that window is closed. Otherwise the inline editor is
                // closed and the list screen is shown.
                var owner = ServiceHub.GetContainerCodeEditWindowOwner();
                if (owner != null)
                {
                    // ClearDataAndClose resets the selection from the pre-edit row and clears that
                    // row before the window closes.
                    ClearDataAndClose();
                    owner.Close();
                }
                else
                {
                    // The change flag is cleared first, so the list screen opens with no pending
                    // change.
                    IsChangedData = false;
                    ClearDataAndClose();
                    CloseEditCodeView(sender);
                    IsLicensePlateListScreen = Visibility.Visible;
                }
            }
        }

        private void ClearDataAndClose()
        {
            try
            {
                // The selection is set to the object Utilities.DeepCopy returns for the pre-edit
                // row. The pre-edit row is then cleared, so later cancels or reloads do not use
                // it.
                ContainerCodeItemSelected = (LicensePlateItem)Utilities.DeepCopy(LicensePlateItemOld);
                LicensePlateItemOld = null;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public bool ImportCSV()
        {
            try
            {
                SetLicensePlateRequest setLicensePlateRequest = null;

                // Without a CSV path, no request is made and the method returns true.
                if (!string.IsNullOrEmpty(ContainerCodeCSVFile))
                {
                    // A new selected row carries the current server name. Because the path is not
                    // empty, CreateBodyContentRequest takes its CSV branch.
                    ContainerCodeItemSelected = new LicensePlateItem() { MultiAIServerName = AIServerSelectedItem };
                    setLicensePlateRequest = CreateBodyContentRequest(ContainerCodeItemSelected, ContainerCodeCSVFile);
                }

                if (setLicensePlateRequest != null)
                {
                    LicensePlateResultResponse licensePlateResultResponse = null;

                    Guid messageID = Guid.NewGuid();

                    // Uses the same two transport paths as a single add, with the longer import
                    // timeout in direct mode.
                    if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                    {
                        iAGMessage ctrlMsg = new iAGMessage()
                        {
                            MessageId = messageID,
                            ApiName = "SetLicensePlateList",
                            Request = setLicensePlateRequest,
                            ServerName = ContainerCodeItemSelected.MultiAIServerName
                        };

                        //Add into list
                        DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                        //Send a license plate request to 3rd application server for CB
                        DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                        //Waiting for response message
                        Utilities.WaitForReceiveRespone(ctrlMsg);

                        iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                        if (progressingMessage != null && progressingMessage.Response != null)
                        {
                            licensePlateResultResponse = JsonConvert.DeserializeObject<LicensePlateResultResponse>(progressingMessage.Response.ToString());
                            //Remove from list message
                            DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                        }
                    }
                    else
                    {
                        //Normal request
                        licensePlateResultResponse = RequestApi.GetInstance().SetLicensePlateList(setLicensePlateRequest, ContainerCodeItemSelected.MultiAIServerName, AppConstant.ImportWatchlistRequestTimeOut);
                    }

                    // On success, the placeholder row, now holding the id from the server, is
                    // appended to the list.
                    if (licensePlateResultResponse != null && licensePlateResultResponse.StatusBody != null && "true".Equals(licensePlateResultResponse.StatusBody.Status))
                    {
                        ContainerCodeItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                        ContainerCodeItemSelected.IsEdited = false;
                        ContainerCodeItemSelected.PlateListID = licensePlateResultResponse.ResultBody.PlateListID;
                        // update list
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            LicensePlateItems.Add(ContainerCodeItemSelected);
                        });

                        IsChangedData = false;
                    }
                    else
                    {
                        // A failed import returns false without showing a message here.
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

        public void DisplayContainerCodeListAfterImport(int recordNumber)
        {
            try
            {
                // All search filters are cleared first, so the request built below fetches the
                // list without filters.
                FilterLicensePlateVM.ContainerCodeNumber = string.Empty;
                FilterLicensePlateVM.SizeCodeNumber = string.Empty;
                FilterLicensePlateVM.SearchWithExpireDate = false;
                SelectedGroupFilter = null;
                SelectedOwnerCountryFilter = null;
                SelectedOwnerCityFilter = null;
                SelectedOwnerCompanyFilter = null;
                int numberItemDisplay = 0;
                // At most 1000 rows are shown, so 1500 becomes 1000 and 40 stays 40.
                recordNumber = recordNumber > 1000 ? 1000 : recordNumber;

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    IsLoaded = false;
                    FilterButtonText = Properties.Resources.Cancel;
                });

                // The list is replaced from the calling thread, and the setter registers the new
                // collection for synchronization.
                LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                // With no server selected, the method returns with the grid still disabled.
                if (string.IsNullOrEmpty(AIServerSelectedItem))
                    return;

                GetLicensePlateResponse getLicensePlateResponse = null;

                Guid messageID = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                {
                    iAGMessage ctrlMsg = new iAGMessage()
                    {
                        MessageId = messageID,
                        ApiName = "GetLicensePlateList",
                        Request = GetLicensePlateRequest(),
                        ServerName = AIServerSelectedItem
                    };

                    //Add into list
                    DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                    //Send a license plate request to 3rd application server for CB
                    DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                    //Waiting for response message
                    Utilities.WaitForReceiveRespone(ctrlMsg);

                    iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                    if (progressingMessage != null && progressingMessage.Response != null)
                    {
                        getLicensePlateResponse = JsonConvert.DeserializeObject<GetLicensePlateResponse>(progressingMessage.Response.ToString());
                        //Remove from list message
                        DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                    }

                }
                else
                {
                    //Normal request
                    getLicensePlateResponse = RequestApi.GetInstance().GetLicensePlateList(GetLicensePlateRequest(), AIServerSelectedItem, null);
                }

                if (getLicensePlateResponse != null && getLicensePlateResponse.ResultBody != null && getLicensePlateResponse.ResultBody.LicensePlateList != null)
                {
                    List<LicensePlateDetailResponse> licensePlateList = getLicensePlateResponse.ResultBody.LicensePlateList;
                    // Counts every row the server returned, including rows past recordNumber that
                    // are not added.
                    int count = 0;
                    foreach (var item in licensePlateList)
                    {
                        LicensePlateItem plateItem = new LicensePlateItem();
                        plateItem.PlateListID = item.PlateListID;
                        plateItem.LicensePlateNumber = item.LicensePlateNumber;
                        plateItem.GroupName = item.GroupName;
                        plateItem.Remarks = item.Remarks;
                        plateItem.SizeCode = item.SizeCode;
                        // Unlike the search fill, this path sets CountryName through
                        // ContainerMapHelper and copies the owner fields whatever IsVisibleOwner
                        // holds. Empty text becomes null.
                        plateItem.CountryName = !string.IsNullOrEmpty(item.Country) ? ContainerMapHelper.GetCountryByCode(item.Country).DisplayText : null;
                        plateItem.OwnerCity = !string.IsNullOrEmpty(item.OwnerCity) ? item.OwnerCity : null;
                        plateItem.OwnerCompany = !string.IsNullOrEmpty(item.OwnerCompany) ? item.OwnerCompany : null;

                        // The date is converted the same way as in the search fill: parsed as UTC
                        // and shown in server time in the default format.
                        if (!string.IsNullOrEmpty(item.ExpireDate) && DateTime.TryParse(item.ExpireDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime expireDateItem))
                        {
                            plateItem.ExpireDate = Utilities.ConvertUTCTimeToServerTime(expireDateItem).ToString(Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture);
                        }

                        plateItem.IsExpiredDateItem = plateItem.ExpireDate != null;
                        plateItem.DeleteType = item.DeleteType;
                        plateItem.MultiAIServerName = AIServerSelectedItem;
                        // Each row takes its own dispatcher call. Rows past recordNumber are built
                        // and wired but not added, so 1200 rows with recordNumber 1000 add the
                        // first 1000.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            plateItem.LicensePlateItemChecked += new LicensePlateItem.NotifyLicensePlateChecked(LicensePlateItem_Checked);
                            if (count < recordNumber)
                            {
                                numberItemDisplay++;
                                LicensePlateItems.Add(plateItem);
                            }
                        });
                        count++;
                    }
                }

                // An empty list shows the try-again message, as after a search.
                if (LicensePlateItems.Count == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.Show(Properties.Resources.TrySearchAgainMessage, Properties.Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, false, null, false);
                    });
                }

                // LoadedCount is the number of rows actually added.
                LoadedCount = numberItemDisplay;

                // TotalCount is the requested count, already capped at 1000, and not the server's
                // total.
                TotalCount = recordNumber > 1000 ? 1000 : recordNumber;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Only trims the working set. This method does not set IsLoaded back or restore
                // the Search caption.
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
        }

        public void LicensePlateItem_Checked(bool isChecked)
        {
            // Returns before notifying listeners when there is no header row, unlike
            // ContainerCodeItem_Checked. Rows loaded after an import use this handler.
            if (HeaderItems == null || !HeaderItems.Any())
            {
                return;
            }

            // A check always enables the delete link, and an uncheck leaves it enabled only while
            // another row is still checked.
            if (isChecked == true)
            {
                HeaderItems[0].IsEnableLinkDelete = true;

                if (IsNotSingleCheck == true)
                {
                    // With IsNotSingleCheck true, all 4 of 4 rows checked gives SelectAll, while 3
                    // of 4 gives null.
                    SelectedMode = LicensePlateItems.Any(x => x.IsChecked == false) ? null : Properties.Resources.SelectAll;
                }
            }
            else
            {
                HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked == true);

                if (IsNotSingleCheck == true)
                {
                    SelectedMode = LicensePlateItems.Any(x => x.IsChecked == true)
                        ? null
                        : Properties.Resources.DeselectAll;
                }
            }

            LicensePlateItemChecked?.Invoke(isChecked);
        }

        public void CloseEditCodeView(object sender)
        {
            try
            {
                // With a popup owner, the selection is reset and the window closed. Otherwise the
                // edit is undone through CancelDataChanged, the editor control is removed when one
                // is given, and the list screen is shown.
                var owner = ServiceHub.GetContainerCodeEditWindowOwner();

                // Close popup window
                if (owner != null)
                {
                    ClearDataAndClose();
                    owner.Close();
                    return;
                }

                // Undoing through CancelDataChanged restores the pre-edit row into the list before
                // the editor goes away.
                CancelDataChanged();
                if (sender != null)
                {
                    ServiceHub.RemoveContainerCodeEditControl(sender);
                }

                IsLicensePlateListScreen = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ClosePopupView(object param)
        {
            try
            {
                var owner = ServiceHub.GetContainerCodeEditWindowOwner();

                // Close popup window
                if (owner != null)
                {
                    ClearDataAndClose();
                    owner.Close();
                    return;
                }

                // Without an owner window, an edited row blocks closing and shows the
                // unsaved-changes dialog. Otherwise param must be the Window to close.
                if (ContainerCodeItemSelected.IsEdited)
                {

                    MessageBoxHub.ShowBasicDialog(Properties.Resources.LicensePlateUnsavedChanges,
                        string.Empty, Constants.MessageLayoutType.OKLayout, null);

                }
                else
                    ((Window)param).Close();

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public string GetCSVColumnHeader(string appType)
        {
            string result = string.Empty;
            GetLicensePlateResponse getLicensePlateResponse = null;
            string typeExport = string.Empty;
            // Maps the app type, case-insensitive, to a header-only export mode for lpr, genesis
            // or container. Any other type leaves the mode empty, and a null type throws before
            // the try.
            switch (appType.ToLower())
            {
                case "lpr":
                    typeExport = "column-only";
                    break;
                case "genesis":
                    typeExport = "genesis_column-only";
                    break;
                case "container":
                    typeExport = "container_column-only";
                    break;
            }
            // The request carries only the export mode, with no filters.
            GetLicensePlateRequest request = new GetLicensePlateRequest() { GetCSVFile = typeExport };
            try
            {
                Guid messageID = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                {
                    iAGMessage ctrlMsg = new iAGMessage()
                    {
                        MessageId = messageID,
                        ApiName = "ExportCSVWatchlistFile",
                        Request = request,
                        ServerName = AIServerSelectedItem
                    };

                    //Add into list
                    DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                    //Send a license plate request to 3rd application server for CB
                    DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                    //Waiting for response message
                    Utilities.WaitForReceiveRespone(ctrlMsg);

                    iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                    if (progressingMessage != null && progressingMessage.Response != null)
                    {
                        getLicensePlateResponse = JsonConvert.DeserializeObject<GetLicensePlateResponse>(progressingMessage.Response.ToString());
                        //Remove from list message
                        DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                    }
                }
                else
                {
                    //Normal request
                    getLicensePlateResponse = RequestApi.GetInstance().ExportCSVWatchlistFile(request, AIServerSelectedItem);
                }
                // The CSV comes Base64-encoded in OCRCSVFile and is decoded as UTF-8. On any
                // failure the result stays empty and the error is logged.
                if (getLicensePlateResponse != null && getLicensePlateResponse.ResultBody != null)
                {
                    var pByte = Convert.FromBase64String(getLicensePlateResponse.ResultBody.OCRCSVFile);
                    result += Encoding.UTF8.GetString(pByte);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            return result;
        }
        /// <summary>
        /// Returns the header text, a newline, and then the decoded CSV for requestParam, fetched
        /// with two separate server calls to the selected server.
        /// </summary>
        public string ExportCSVFie(String appType, string requestParam)
        {
            GetLicensePlateResponse getLicensePlateResponse = null;
            GetLicensePlateRequest request = new GetLicensePlateRequest()
            {
                GetCSVFile = requestParam
            };
            // The header call runs first. If the row call fails, the result is just the header and
            // a newline, for example "A,B" followed by a newline.
            string util = GetCSVColumnHeader(appType);
            string result = util + Environment.NewLine;
            try
            {
                Guid messageID = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunication.CloudBridge)
                {
                    iAGMessage ctrlMsg = new iAGMessage()
                    {
                        MessageId = messageID,
                        ApiName = "ExportCSVWatchlistFile",
                        Request = request,
                        ServerName = AIServerSelectedItem
                    };

                    //Add into list
                    DraroDexFactory.DraroDexMessage.Add(ctrlMsg);

                    //Send a license plate request to 3rd application server for CB
                    DraroDexFactory.SendRequestTo3rdServerCB(ctrlMsg);

                    //Waiting for response message
                    Utilities.WaitForReceiveRespone(ctrlMsg);

                    iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageID);

                    if (progressingMessage != null && progressingMessage.Response != null)
                    {
                        getLicensePlateResponse = JsonConvert.DeserializeObject<GetLicensePlateResponse>(progressingMessage.Response.ToString());
                        //Remove from list message
                        DraroDexFactory.DraroDexMessage.Remove(ctrlMsg);
                    }
                }
                else
                {
                    //Normal request
                    getLicensePlateResponse = RequestApi.GetInstance().ExportCSVWatchlistFile(request, AIServerSelectedItem);
                }

                // The decoded rows are appended after the header line, for example "A,B", a
                // newline, then "1,2".
                if (getLicensePlateResponse != null && getLicensePlateResponse.ResultBody != null)
                {
                    var pByte = Convert.FromBase64String(getLicensePlateResponse.ResultBody.OCRCSVFile);
                    result += Encoding.UTF8.GetString(pByte);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                GC.Collect();
                GC.SuppressFinalize(this);
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            return result;
        }
        #region Destructor

        /// <summary>
        /// Clears the state through the property setters so bindings see null, then disposes the
        /// child view models.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Runs only once, and later calls do nothing.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // The setters run in this order. LicensePlateItems is nulled first, so the
                    // SelectedMode and selection setters below find no rows to touch, and clearing
                    // AIServerSelectedItem stops without a reload.
                    if (LicensePlateItems != null) LicensePlateItems = null;
                    if (ContainerCodeItemSelected != null) ContainerCodeItemSelected = null;
                    AIServerSelectedItem = null;
                    SelectedMode = null;
                    SelectedGroupFilter = null;
                    SelectedOwnerCountryFilter = null;
                    SelectedOwnerCityFilter = null;
                    FilterButtonText = null;
                    HeaderItems = null;
                    CurrentSortColumn = null;

                    // The child view models are disposed last, after the bound state has been
                    // cleared.
                    ReleaseMemoryObject();
                }

                _DisposedValue = true;
            }
        }

        #region IDisposable Support

        // To detect redundant calls.
        private bool _DisposedValue = false;

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion

        #endregion
    }
}
