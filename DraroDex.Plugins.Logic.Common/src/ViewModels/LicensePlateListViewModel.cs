/*
 * Backs a license plate list screen that searches, edits, sorts, deletes, imports and exports
 * plates held on the AI server chosen in AIServerSelectedItem. Every server call goes one of two
 * ways, picked by the network communication mode. In IAG mode an iAGMessage is queued and the call
 * blocks until a reply is read back by MessageId; otherwise RequestApi is called directly. Search
 * and re-sort run on BackgroundWorkers that take a CancellationToken. They stream items into
 * LicensePlateItems on the dispatcher in chunks of 100, updating TotalCount and LoadedCount and
 * toggling IsLoaded around the work. Choosing a server must come first: it loads the groups and
 * the camera model, and searches return early while no server is selected.
 */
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
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Common.CSVHelper;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.ViewModels;

public class LicensePlateListViewModel : IDisposable, INotifyPropertyChanged
{
    /// <summary>
    /// Runs BackgroundWorkerSearch_DoWork with a CancellationToken as its argument;
    /// GetLicensePlateFromServer starts it only when it is idle.
    /// </summary>
    private BackgroundWorker _BackgroundWorkerSearch;
    /// <summary>
    /// Runs BackgroundWorkerSort_InProgress with an argument list of the form [CancellationToken,
    /// ObservableCollection of sorted items], built by LicensePlateSortData.
    /// </summary>
    private BackgroundWorker _BackgroundWorkerSortData;
    private CancellationTokenSource _CancellationTokenSource;
    /// <summary>
    /// When set, RefreshGroupData subscribes LPRGroups_DataChanged to its LPRGroupsChanged event,
    /// so group edits made there rebuild the filter group list here.
    /// </summary>
    public LPRGroupViewModel GroupViewModel;
    private string _FilterButtonText;
    /// <summary>
    /// Holds one placeholder item added by InitData; code in this class reads and writes only index
    /// 0, whose IsEnableLinkDelete drives the delete link state.
    /// </summary>
    private ObservableCollection<LicensePlateItem> _HeaderItems;

    private ObservableCollection<LicensePlateItem> _LicensePlateItems;

    /// <summary>
    /// The row being viewed or edited. The SelectedGroup, SelectedCountry, SelectedState and
    /// PreviewImage setters write straight into it, and SaveDataChanged sends it to the server.
    /// </summary>
    private LicensePlateItem _LicensePlateItemSelected;
    /// <summary>
    /// Snapshot of a row taken before editing. After a search completes, the row with the same
    /// PlateListID is reselected. CancelDataChanged puts it back in place of the edited row.
    /// </summary>
    private LicensePlateItem _LicensePlateItemOld;
    private FilterLicensePlateViewModel _FilterLicensePlateVM;
    private CameraSearchViewModel _CameraLPRWatchlistModel;

    /// <summary>
    /// Dirty flag for the edit form; see the setter for how it marks existing rows as edited.
    /// </summary>
    private bool _IsChangedData;

    private ObservableCollection<string> _MultiAIServerList;
    private string _AIServerSelectedItem;

    /// <summary>
    /// Filter selections read by GetLicensePlateRequest; the group filter is sent by DisplayText,
    /// country and state by ValueText.
    /// </summary>
    private DataItem _SelectedGroupFilter;
    private DataItem _SelectedCountryFilter;
    private DataItem _SelectedStateFilter;


    /// <summary>
    /// Open state of two popups, raised through the usual property notifications.
    /// </summary>
    private bool _IsOpenChoicePopup = false;
    private bool _IsOpenSettingPopup = false;

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Raised at the end of a server change, after CameraLPRWatchlistModel has been rebuilt, so a
    /// subscriber can rebind to the new instance.
    /// </summary>
    public event Action OnHandleUpdateCameraSearchDataContext;

    /// <summary>
    /// Lets the host hand back a camera search model through the ref parameter; with no subscriber
    /// the model stays null and camera setup is skipped.
    /// </summary>
    public event OnHandleGetCameraSearchViewModelEventHandler OnHandleGetCameraSearchViewModel;

    /// <summary>
    /// Forwarded from LPRGroups_DataChanged on every group notification, whether or not the server
    /// matches the current selection.
    /// </summary>
    public event NotifyGetGroups EventLPRGroupChanged;

    /// <summary>
    /// Forwarded from LicensePlateItem_Checked after the header and count state have been updated.
    /// </summary>
    public event NotifyLicensePlateChecked LicensePlateItemChecked;

    public ICommand SortTypeCommand { get; set; }

    public bool IsCancelSearchRequest { get; set; }

    public string FilterButtonText
    {
        get => _FilterButtonText;
        set
        {
            _FilterButtonText = value;
            OnPropertyChanged("FilterButtonText");
        }
    }

    public ObservableCollection<LicensePlateItem> HeaderItems
    {
        get => _HeaderItems;
        set
        {
            _HeaderItems = value;
            OnPropertyChanged("HeaderItems");
        }
    }

    public ObservableCollection<LicensePlateItem> LicensePlateItems
    {
        get => _LicensePlateItems;
        set
        {
            _LicensePlateItems = value;
            OnPropertyChanged("LicensePlateItems");
        }
    }

    public LicensePlateItem LicensePlateItemSelected
    {
        get => _LicensePlateItemSelected;
        set
        {
            _LicensePlateItemSelected = value;
            OnPropertyChanged("LicensePlateItemSelected");
            // Recomputes the header delete link from the whole list each time the selection
            // changes, so the link follows the checked rows even without a check event. Nothing
            // happens while HeaderItems is empty.
            if (HeaderItems != null && HeaderItems.Any() && LicensePlateItems != null)
            {
                HeaderItems[0].IsEnableLinkDelete =
                    LicensePlateItems.Any(x => x.IsChecked);
            }
        }
    }

    public LicensePlateItem LicensePlateItemOld
    {
        get => _LicensePlateItemOld;
        set
        {
            _LicensePlateItemOld = value;
            OnPropertyChanged("LicensePlateItemOld");
        }
    }

    public FilterLicensePlateViewModel FilterLicensePlateVM
    {
        get => _FilterLicensePlateVM;
        set
        {
            _FilterLicensePlateVM = value;
            OnPropertyChanged("FilterLicensePlateVM");
        }
    }

    public CameraSearchViewModel CameraLPRWatchlistModel
    {
        get => _CameraLPRWatchlistModel;
        set
        {
            _CameraLPRWatchlistModel = value;
            OnPropertyChanged("CameraLPRWatchlistModel");
        }
    }

    public bool IsChangedData
    {
        get => _IsChangedData;
        set
        {
            _IsChangedData = value;
            // Only a row that already has a server PlateListID is switched to Edit. A new row
            // without an ID keeps its ModifiedTextType, so SaveDataChanged still takes the add
            // path for it. Setting the flag to false leaves ModifiedTextType untouched.
            if (_IsChangedData && LicensePlateItemSelected != null
                               && !string.IsNullOrEmpty(LicensePlateItemSelected.PlateListID))
            {
                LicensePlateItemSelected.ModifiedTextType = Constants.ModifiedType.Edit.ToString();
            }

            OnPropertyChanged("IsChangedData");
        }
    }

    public ObservableCollection<string> MultiAIServerList
    {
        get => _MultiAIServerList;
        set
        {
            _MultiAIServerList = value;
            OnPropertyChanged("MultiAIServerList");
        }
    }

    public string AIServerSelectedItem
    {
        get => _AIServerSelectedItem;
        set
        {
            _AIServerSelectedItem = value;
            OnPropertyChanged("AIServerSelectedItem");
            // Each assignment, even of the same value, reloads groups and the camera model for the
            // server; null or empty returns early inside OnServerItemSelectionChanged, which is
            // what happens during Dispose.
            OnServerItemSelectionChanged(_AIServerSelectedItem);
        }
    }

    public DataItem SelectedGroupFilter
    {
        get => _SelectedGroupFilter;
        set
        {
            _SelectedGroupFilter = value;
            OnPropertyChanged("SelectedGroupFilter");
        }
    }

    public DataItem SelectedCountryFilter
    {
        get => _SelectedCountryFilter;
        set
        {
            _SelectedCountryFilter = value;
            OnPropertyChanged("SelectedCountryFilter");
            // IsDisableStateFilter is derived from this selection, so its change is raised here as
            // well.
            OnPropertyChanged("IsDisableStateFilter");
            // The country code is lowercased before lookups. For example, a ValueText of "US" is
            // looked up as "us" in both Utilities.GetStates and AppConstant.CountryCodeSupport.
            string countryCode = string.Empty;
            if (_SelectedCountryFilter != null)
            {
                countryCode = _SelectedCountryFilter.ValueText.ToLower();
            }

            // The filter state list is replaced on every change, including when the country is
            // cleared; in that case GetStates receives an empty code. FilterLicensePlateVM must
            // still exist here, which is why Dispose clears this filter before ReleaseMemoryObject
            // disposes it.
            FilterLicensePlateVM.States =
                new ObservableCollection<DataItem>(Utilities.GetStates(countryCode));
            // A state filter survives only when the new country code is listed in
            // CountryCodeSupport; with no country or an unlisted one it is cleared, so
            // GetLicensePlateRequest sends no state.
            if (_SelectedCountryFilter == null
                || _SelectedCountryFilter != null
                && !AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode)))
            {
                SelectedStateFilter = null;
            }
        }
    }

    public DataItem SelectedStateFilter
    {
        get => _SelectedStateFilter;
        set
        {
            _SelectedStateFilter = value;
            OnPropertyChanged("SelectedStateFilter");
        }
    }

    /// <summary>
    /// True exactly when the lowercased code of the filter country is listed in
    /// AppConstant.CountryCodeSupport; with no country the code tested is an empty string.
    /// </summary>
    public bool IsDisableStateFilter
    {
        get
        {
            string countryCode = string.Empty;
            if (_SelectedCountryFilter != null)
            {
                countryCode = _SelectedCountryFilter.ValueText.ToLower();
            }

            return AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode));
        }
    }

    /// <summary>
    /// Same test as IsDisableStateFilter but for the country chosen in the edit form.
    /// </summary>
    public bool IsDisableState
    {
        get
        {
            string countryCode = string.Empty;
            if (_SelectedCountry != null)
            {
                countryCode = _SelectedCountry.ValueText.ToLower();
            }

            return AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode));
        }
    }

    public bool IsOpenChoicePopup
    {
        get => _IsOpenChoicePopup;
        set
        {
            _IsOpenChoicePopup = value;
            OnPropertyChanged("IsOpenChoicePopup");
        }
    }

    public bool IsOpenSettingPopup
    {
        get => _IsOpenSettingPopup;
        set
        {
            _IsOpenSettingPopup = value;
            OnPropertyChanged("IsOpenSettingPopup");
        }
    }

    public ObservableCollection<DataItem> Groups
    {
        get => _Groups;
        set
        {
            _Groups = value;
            OnPropertyChanged("Groups");
        }
    }

    /// <summary>
    /// Mirrors the chosen group's DisplayText into the selected row's GroupName, and clears
    /// GroupName when set to null, so assigning null here also changes the row.
    /// </summary>
    public DataItem SelectedGroup
    {
        get => _SelectedGroup;
        set
        {
            _SelectedGroup = value;
            OnPropertyChanged("SelectedGroup");
            if (LicensePlateItemSelected != null)
            {
                if (value != null)
                {
                    LicensePlateItemSelected.GroupName = _SelectedGroup.DisplayText;
                }
                else
                {
                    LicensePlateItemSelected.GroupName = null;
                }
            }
        }
    }

    public ObservableCollection<DataItem> Countries
    {
        get => _Countries;
        set
        {
            _Countries = value;
            OnPropertyChanged("Countries");
        }
    }

    /// <summary>
    /// Edit-form counterpart of SelectedCountryFilter, with two differences. The state list is
    /// replaced only when a country is set; clearing the country keeps the old list but still
    /// clears SelectedState. The row also gets Country (and CountryName when cleared) written into
    /// it.
    /// </summary>
    public DataItem SelectedCountry
    {
        get => _SelectedCountry;
        set
        {
            _SelectedCountry = value;
            OnPropertyChanged("SelectedCountry");
            OnPropertyChanged("IsDisableState");
            string countryCode = string.Empty;
            if (_SelectedCountry != null)
            {
                countryCode = _SelectedCountry.ValueText.ToLower();
                States = new ObservableCollection<DataItem>(Utilities.GetStates(countryCode));
            }

            if (_SelectedCountry == null || _SelectedCountry != null
                                         && !AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode)))
            {
                // Clearing SelectedState here also clears the row's IssuingEntity through that
                // setter.
                SelectedState = null;
            }

            if (LicensePlateItemSelected != null)
            {
                if (value != null)
                {
                    LicensePlateItemSelected.Country = _SelectedCountry.ValueText;
                }
                else
                {
                    LicensePlateItemSelected.Country = null;
                    LicensePlateItemSelected.CountryName = null;
                }
            }
        }
    }

    public ObservableCollection<DataItem> States
    {
        get => _States;
        set
        {
            _States = value;
            OnPropertyChanged("States");
        }
    }

    /// <summary>
    /// Writes the state's ValueText into the row's IssuingEntity, or null when the state is
    /// cleared.
    /// </summary>
    public DataItem SelectedState
    {
        get => _SelectedState;
        set
        {
            _SelectedState = value;
            OnPropertyChanged("SelectedState");
            if (LicensePlateItemSelected != null)
            {
                if (value != null)
                {
                    LicensePlateItemSelected.IssuingEntity = _SelectedState.ValueText;
                }
                else
                {
                    LicensePlateItemSelected.IssuingEntity = null;
                }
            }
        }
    }

    /// <summary>
    /// Any assignment, null included, marks the selected row as edited; SaveDataChanged copies this
    /// image into the row only when it is non-null.
    /// </summary>
    public ImageSource PreviewImage
    {
        get => _PreviewImage;
        set
        {
            _PreviewImage = value;
            if (LicensePlateItemSelected != null)
            {
                LicensePlateItemSelected.IsEdited = true;
            }

            OnPropertyChanged("PreviewImage");
        }
    }

    /// <summary>
    /// Copied into the row's Image by SaveDataChanged together with PreviewImage;
    /// CreateBodyContentRequest sends it only when the owner fields are visible.
    /// </summary>
    public string Base64Image
    {
        get => _Base64Image;
        set
        {
            _Base64Image = value;
            OnPropertyChanged("Base64Image");
        }
    }

    private DataItem _SelectedGroup;
    private DataItem _SelectedCountry;
    private DataItem _SelectedState;
    private ObservableCollection<DataItem> _Groups = new ObservableCollection<DataItem>();
    private ObservableCollection<DataItem> _Countries = new ObservableCollection<DataItem>();
    private ObservableCollection<DataItem> _States = new ObservableCollection<DataItem>();
    private ImageSource _PreviewImage;
    private string _Base64Image;
    private LPRGroupViewModel _lprGroupManageVM;

    public LPRGroupViewModel LPRGroupManageVM
    {
        get => _lprGroupManageVM;
        set
        {
            _lprGroupManageVM = value;
            OnPropertyChanged("LPRGroupManageVM");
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
    /// Starts at 7.
    /// </summary>
    private int _ZoomValue = 7;

    public int ZoomValue
    {
        get => _ZoomValue;
        set
        {
            _ZoomValue = value;
            // IsSliderValueChanged is true only while ZoomValue's change notification runs, so a
            // PropertyChanged handler can tell this change apart; it is false again as soon as the
            // setter returns.
            IsSliderValueChanged = true;
            OnPropertyChanged("ZoomValue");
            IsSliderValueChanged = false;
        }
    }

    public bool IsSliderValueChanged { get; set; } = false;
    public double ZoomImage { get; set; } = 0;

    private bool _IsNewRegistration = false;

    public bool IsNewRegistration
    {
        get => _IsNewRegistration;
        set
        {
            _IsNewRegistration = value;
            OnPropertyChanged("IsNewRegistration");
        }
    }

    private bool _IsImporting = false;

    public bool IsImporting
    {
        get => _IsImporting;
        set
        {
            _IsImporting = value;
            OnPropertyChanged("IsImporting");
        }
    }

    private string _LicensePlateCSVFile;

    public string LicensePlateCSVFile
    {
        get => _LicensePlateCSVFile;
        set
        {
            _LicensePlateCSVFile = value;
            OnPropertyChanged("LicensePlateCSVFile");
        }
    }

    private double _GridResultOpacity;

    private bool _GridResultEnable;

    private bool _IsLoaded = true;

    /// <summary>
    /// One switch for the busy state: enables the result grid and shows it at full opacity when
    /// loaded, and disables it at half opacity while work runs.
    /// </summary>
    public bool IsLoaded
    {
        get => _IsLoaded;
        set
        {
            _IsLoaded = value;
            GridResultEnable = value;
            if (value)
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

    public double GridResultOpacity
    {
        get => _GridResultOpacity;
        set
        {
            _GridResultOpacity = value;
            OnPropertyChanged("GridResultOpacity");
        }
    }

    public bool GridResultEnable
    {
        get => _GridResultEnable;
        set
        {
            _GridResultEnable = value;
            OnPropertyChanged("GridResultEnable");
        }
    }

    /// <summary>
    /// Set from the server's list size by FillDataToList, decremented per deleted row and
    /// incremented per added row.
    /// </summary>
    private int _TotalCount;

    public int TotalCount
    {
        get => _TotalCount;
        set
        {
            _TotalCount = value;
            OnPropertyChanged("TotalCount");
        }
    }

    /// <summary>
    /// Counts rows actually pushed into LicensePlateItems; it grows chunk by chunk while a search
    /// or re-sort streams in.
    /// </summary>
    private int _LoadedCount = 0;

    public int LoadedCount
    {
        get => _LoadedCount;
        set
        {
            _LoadedCount = value;
            OnPropertyChanged("LoadedCount");
        }
    }

    private bool _IsLicensePlateListScreen = true;

    public bool IsLicensePlateListScreen
    {
        get => _IsLicensePlateListScreen;
        set
        {
            _IsLicensePlateListScreen = value;
            OnPropertyChanged("IsLicensePlateListScreen");
        }
    }

    private bool _IsNotPopup = true;

    public bool IsNotPopup
    {
        get => _IsNotPopup;
        set
        {
            _IsNotPopup = value;
            OnPropertyChanged("IsNotPopup");
        }
    }

    private string _RegistrationPlateTitle;

    public string RegistrationPlateTitle
    {
        get => _RegistrationPlateTitle;
        set
        {
            _RegistrationPlateTitle = value;
            OnPropertyChanged("RegistrationPlateTitle");
        }
    }

    private bool _IsEnableFeatureItem;

    public bool IsEnableFeatureItem
    {
        get => _IsEnableFeatureItem;
        set
        {
            _IsEnableFeatureItem = value;
            OnPropertyChanged("IsEnableFeatureItem");
        }
    }

    private DataGridColumn _CurrentSortColumn;

    public DataGridColumn CurrentSortColumn
    {
        get => _CurrentSortColumn;
        set
        {
            _CurrentSortColumn = value;
            OnPropertyChanged("CurrentSortColumn");
        }
    }

    private string _LPRCodeCSVFile;

    public string LPRCodeCSVFile
    {
        get => _LPRCodeCSVFile;
        set
        {
            _LPRCodeCSVFile = value;
            OnPropertyChanged("LPRCodeCSVFile");
        }
    }

    /// <summary>
    /// Made visible only when a search returns at least one plate, at the same time as
    /// CSVExportRequest.LicensePlateRequest is stored for ExportCSV; DeleteLicensePlates hides it
    /// again once the list is empty.
    /// </summary>
    private Visibility _IsActiveExportCSV = Visibility.Collapsed;

    public Visibility IsActiveExportCSV
    {
        get => _IsActiveExportCSV;
        set
        {
            _IsActiveExportCSV = value;
            OnPropertyChanged("IsActiveExportCSV");
        }
    }

    private int _LicensePlateItemsSelected = 0;

    private bool _HasItemChecked = false;
    /// <summary>
    /// Raises a change only when the count really changes, since it is recomputed on every check
    /// event.
    /// </summary>
    public int LicensePlateItemsSelected
    {
        get => _LicensePlateItemsSelected;
        set
        {
            if (_LicensePlateItemsSelected != value)
            {
                _LicensePlateItemsSelected = value;
                OnPropertyChanged("LicensePlateItemsSelected");
            }
        }
    }

    public bool HasItemChecked
    {
        get => _HasItemChecked;
        set
        {
            _HasItemChecked = value;
            OnPropertyChanged("HasItemChecked");
        }
    }

    /// <summary>
    /// Keys match the case labels of GetLicensePlateSortData and the row property sorted by each;
    /// values are the localized labels shown to the user, with a missing resource shown as an empty
    /// string.
    /// </summary>
    public Dictionary<string, string> ListFilterCategory { get; } = new Dictionary<string, string>
    {
        {
            "LicensePlateNumber",
            Resources.LicensePlateTitle1 ?? ""
        },
        {
            "OwnerFirstName",
            Resources.FirstName ?? ""
        },
        {
            "OwnerLastName",
            Resources.LastName ?? ""
        },
        {
            "GroupName",
            Resources.Group ?? ""
        },
        {
            "CountryName",
            Resources.LPRCountryTitle ?? ""
        },
        {
            "IssuingEntity",
            Resources.StateLabel ?? ""
        },
        {
            "ExpireDate",
            Resources.ValidityPeriod ?? ""
        }
    };

    private string _FilterCategorySelected;

    public string FilterCategorySelected
    {
        get => _FilterCategorySelected;
        set
        {
            _FilterCategorySelected = value;
            OnPropertyChanged("FilterCategorySelected");
        }
    }

    /// <summary>
    /// False by default, so sorting starts in descending order.
    /// </summary>
    private bool _IsFilterSortAsc = false;

    public bool IsFilterSortAsc
    {
        get => _IsFilterSortAsc;
        set
        {
            _IsFilterSortAsc = value;
            OnPropertyChanged("IsFilterSortAsc");
        }
    }

    private bool _IsVisibleOwner = true;

    public bool IsVisibleOwner
    {
        get => _IsVisibleOwner;
        set
        {
            _IsVisibleOwner = value;
            // Picks the upload hint text: the drag-and-drop hint when owner fields are shown,
            // otherwise the formatted note with Environment.NewLine inserted at its placeholder.
            if (value)
                NoteUploadPhoto = Resources.DragAndDropImageHere;
            else
                NoteUploadPhoto = string.Format(Resources.NoteUpoadPhotoTitle, Environment.NewLine);

            OnPropertyChanged("IsVisibleOwner");
        }
    }

    private bool _IsVisibleCountry = true;

    public bool IsVisibleCountry
    {
        get => _IsVisibleCountry;
        set
        {
            _IsVisibleCountry = value;
            OnPropertyChanged("IsVisibleCountry");
        }
    }

    private string _NoteUploadPhoto = Resources.DragAndDropImageHere;

    public string NoteUploadPhoto
    {
        get => _NoteUploadPhoto;
        set
        {
            _NoteUploadPhoto = value;
            OnPropertyChanged("NoteUploadPhoto");
        }
    }

    /// <summary>
    /// Same note text as above but built once with a plain "\n" at the placeholder.
    /// </summary>
    public string UpoadPhotoWarningMessage { get; } = string.Format(
        Resources.NoteUpoadPhotoTitle, "\n");

    #region Select All And Deselect All

    private bool _IsSelectAll;

    public bool IsSelectAll
    {
        get => _IsSelectAll;
        set
        {
            _IsSelectAll = value;
            OnPropertyChanged("IsSelectAll");
            // OnModeChanged checks or unchecks every row and recomputes LicensePlateItemsSelected,
            // so setting this flag acts on the whole list.
            OnModeChanged("IsSelectAll", value);
        }
    }

    private bool _IsDeselectAll;

    public bool IsDeselectAll
    {
        get => _IsDeselectAll;
        set
        {
            _IsDeselectAll = value;
            OnPropertyChanged("IsDeselectAll");
            OnModeChanged("IsDeselectAll", value);
        }
    }

    #endregion

    private bool IsCheckedChangeData = true;
    /// <summary>
    /// When true, the next GetLicensePlateRequest builds a request with no filters and resets the
    /// flag, so it affects a single request only.
    /// </summary>
    private bool isSavingNewItem = false;

    /// <summary>
    /// LICENSE PLATE
    /// </summary>
    public LicensePlateListViewModel(List<string> serverList)
    {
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

        // A null list leaves the empty collection created above; otherwise the names are copied
        // into a new collection in the given order.
        if (serverList != null)
        {
            _MultiAIServerList = new ObservableCollection<string>(serverList);
        }

        // Must be created before InitData, which assigns its Countries and States.
        FilterLicensePlateVM = new FilterLicensePlateViewModel();

        // Both workers allow cancellation, but the loops themselves stop on the CancellationToken
        // passed in as the argument.
        _BackgroundWorkerSearch = new BackgroundWorker();
        _BackgroundWorkerSearch.WorkerSupportsCancellation = true;
        _BackgroundWorkerSearch.DoWork += BackgroundWorkerSearch_DoWork;
        _BackgroundWorkerSearch.RunWorkerCompleted += BackgroundWorkerSearch_RunWorkerCompleted;
        _BackgroundWorkerSortData = new BackgroundWorker();
        _BackgroundWorkerSortData.WorkerSupportsCancellation = true;
        _BackgroundWorkerSortData.DoWork += BackgroundWorkerSort_InProgress; 
        _BackgroundWorkerSortData.RunWorkerCompleted += BackgroundWorkerSort_WorkerCompleted;

        // The command is always executable and runs OnSortType.
        SortTypeCommand = new RelayCommand<object>((param) => true, (param) => OnSortType());

        InitData();
    }

    public void InitData()
    {
        IsChangedData = false;
        IsEnableFeatureItem = false;
        // Goes through OnModeChanged, which clears IsSelectAll and unchecks every row of the still
        // empty list.
        IsDeselectAll = true;
        // Adds the header row that other methods reach as HeaderItems[0]; calling InitData again
        // adds another header row.
        HeaderItems.Add(new LicensePlateItem());

        // Both country lists are filled from AIPluginViewModel.Countries only when it has entries,
        // each as its own collection.
        if (AIPluginViewModel.Countries != null && AIPluginViewModel.Countries.Any())
        {
            FilterLicensePlateVM.Countries = new ObservableCollection<DataItem>(AIPluginViewModel.Countries);
            Countries = new ObservableCollection<DataItem>(AIPluginViewModel.Countries);
        }

        FilterLicensePlateVM.States = new ObservableCollection<DataItem>();
        States = new ObservableCollection<DataItem>();

        // Owner and country fields stay at their true defaults when no attribute settings exist.
        // Otherwise each is shown only when an LPR-typed attribute with the exact name "owner" or
        // "countrystates" is checked. GetHashCode on the enum yields its underlying integer for
        // the comparison.
        if (AIPluginViewModel.AttributeSettings != null)
        {
            IsVisibleOwner = AIPluginViewModel.AttributeSettings.Any(x =>
                (x.Type == Constants.AttributeType.LPR.GetHashCode())
                && x.IsChecked && "owner".Equals(x.Name));
            IsVisibleCountry = AIPluginViewModel.AttributeSettings.Any(x =>
                (x.Type == Constants.AttributeType.LPR.GetHashCode())
                && x.IsChecked && "countrystates".Equals(x.Name));
        }

        // Starts sorting by plate number.
        FilterCategorySelected = "LicensePlateNumber";
    }

    public void LPRGroups_DataChanged(ObservableCollection<LPRGroupItem> data, string serverName)
    {
        // Kept so the user's group filter can be reselected after the list is rebuilt.
        DataItem preGroupSelected = SelectedGroupFilter;
        // Only notifications for the currently selected server rebuild the filter groups; data
        // from other servers, or null data, leaves them unchanged.
        if (AIServerSelectedItem != null && AIServerSelectedItem.Equals(serverName)
                                         && data != null)
        {
            List<DataItem> tempGroups = new List<DataItem>();
            foreach (LPRGroupItem item in data)
            {
                tempGroups.Add(new DataItem
                {
                    DisplayText = item.LPRGroupName,
                    ValueText = item.LPRGroupID,
                });
            }
            // Groups are sorted by display name.
            tempGroups = tempGroups.OrderBy(x => x.DisplayText).ToList();
            FilterLicensePlateVM.Groups = new ObservableCollection<DataItem>(tempGroups);
            if (preGroupSelected != null)
            {
                // The previous filter is matched by DisplayText, because the rebuilt list holds
                // new DataItem objects. When no match exists, SelectedGroupFilter keeps the old
                // object, which is no longer in the list.
                DataItem dataItem =
                    FilterLicensePlateVM.Groups.FirstOrDefault(x => x.DisplayText.Equals(preGroupSelected.DisplayText));
                if (dataItem != null)
                {
                    SelectedGroupFilter = dataItem;
                }
            }
        }

        EventLPRGroupChanged?.Invoke(data, serverName);
    }

    /// <summary>
    /// Handler subscribed to each row's LicensePlateItemChecked event.
    /// </summary>
    public void LicensePlateItem_Checked(bool isChecked)
    {
        if (HeaderItems != null && HeaderItems.Any())
        {
            // A check can turn the delete link on directly. An uncheck has to scan the list,
            // because other rows may still be checked.
            if (isChecked)
            {
                HeaderItems[0].IsEnableLinkDelete = true;
            }
            else
            {
                HeaderItems[0].IsEnableLinkDelete = LicensePlateItems.Any(x => x.IsChecked);
            }

            HasItemChecked = HeaderItems.Any(x => x.IsEnableLinkDelete);
            // Recounted by a full scan on each event, so LicensePlateItemsSelected always matches
            // the rows' IsChecked values.
            LicensePlateItemsSelected = LicensePlateItems.Where(x => x.IsChecked).Count();
        }

        LicensePlateItemChecked?.Invoke(isChecked);
    }

    public void OpenDefaultAIServerSelected(string serverName)
    {
        // Selects the server only when the name is in MultiAIServerList. Selecting it triggers the
        // group and camera reload through the AIServerSelectedItem setter.
        if (MultiAIServerList != null && MultiAIServerList.Count > 0 && !string.IsNullOrEmpty(serverName))
        {
            if (MultiAIServerList.Contains(serverName))
            {
                AIServerSelectedItem = serverName;
            }
        }
    }

    /// <summary>
    /// Builds the camera panel for the LPR watchlist from the model supplied by the host.
    /// </summary>
    private void InitializeCameraSearchSupportLPR(
        CameraSearchViewModel cameraSearchModel, string serverName)
    {
        if (cameraSearchModel == null)
        {
            return;
        }

        // Works on the result of Utilities.DeepCopy, not on the passed instance, and then
        // configures it for the LPR watchlist menu on the given server.
        CameraLPRWatchlistModel = (CameraSearchViewModel)Utilities.DeepCopy(cameraSearchModel);
        CameraLPRWatchlistModel.IsExpandMapContainer = false;
        CameraLPRWatchlistModel.CameraBorderthickness = Constants.FilterBorderThicknessStyle.Both;
        CameraLPRWatchlistModel.CreateCameraSupportedList(Constants.PluginWorkspaceType.LPRWatchlistMenu,
            Constants.SystemType.LPR, serverName);
        CameraLPRWatchlistModel.TotalCameraSelected = 0;
        List<CameraViewModel> lstCameraInfo = new List<CameraViewModel>();
        // Flattens the cameras of every server so the available count and the map filter see them
        // all. For example, two servers with 3 and 2 cameras give "(5)".
        foreach (ServerViewModel server in CameraLPRWatchlistModel.Servers)
        {
            foreach (CameraViewModel cameraInfo in server.CameraInfo)
            {
                lstCameraInfo.Add(cameraInfo);
            }
        }

        CameraLPRWatchlistModel.AvailableCameraText =
            $"{Resources.AvailableCameras} ({lstCameraInfo.Count})";
        foreach (var supportedCamera in CameraLPRWatchlistModel.SupportedCameraList)
        {
            // Any change to a supported camera marks the form dirty through
            // SupportedCameraItemChanged.
            supportedCamera.OnHandleSupportedCameraChange += SupportedCameraItemChanged;
        }

        // The map is filtered before DisplaySelectedCamera runs.
        LoadMapItemByCamera(lstCameraInfo);
        CameraLPRWatchlistModel.DisplaySelectedCamera(true);
    }

    /// <summary>
    /// Keeps only map locations that hold at least one camera from lstCameraInfo. Each location is
    /// added at most once: a location with cameras 1 and 2, where only 2 is listed, appears once.
    /// </summary>
    private void LoadMapItemByCamera(List<CameraViewModel> lstCameraInfo)
    {
        if (CameraLPRWatchlistModel.MaplocationItemList != null)
        {
            List<MapItemViewModel> mapItemViewModels = new List<MapItemViewModel>();
            foreach (MapItemViewModel item in CameraLPRWatchlistModel.MaplocationItemList)
            {
                foreach (MapCameraItem mapCameraItem in item.CameraItems)
                {
                    // Skips locations already added, so a location with several matching cameras
                    // is not duplicated.
                    if (mapItemViewModels.Any(a => a.MapItemID.Equals(item.MapItemID)))
                        continue;
                    CameraViewModel cameraViewModel = lstCameraInfo.FirstOrDefault(a =>
                        a.CameraId.Equals(mapCameraItem.CameraId));
                    if (cameraViewModel != null)
                    {
                        mapItemViewModels.Add(item);
                    }
                }
            }

            CameraLPRWatchlistModel.MaplocationItemList = new ObservableCollection<MapItemViewModel>(
                mapItemViewModels);
        }
    }

    /// <summary>
    /// Hooked to each supported camera; a camera change counts as an edit of the selected row.
    /// </summary>
    public void SupportedCameraItemChanged()
    {
        IsChangedData = true;
    }

    /// <summary>
    /// Starts a search in the background. A call made while a search is still running does nothing.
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
    /// Payload for GetLicensePlates api
    /// </summary>
    private GetLicensePlateRequest GetLicensePlateRequest()
    {
        GetLicensePlateRequest body = new GetLicensePlateRequest();
        body.AppType = Constants.AppType.lpr.ToString();
        // The isSavingNewItem branch returns a request carrying only AppType and clears the flag.
        if (!isSavingNewItem)
        {
            if (!string.IsNullOrWhiteSpace(FilterLicensePlateVM.LicensePlateNumber))
            {
                body.LicensePlateNumber = FilterLicensePlateVM.LicensePlateNumber.Trim();
            }

            if (IsVisibleOwner)
            {
                if (!string.IsNullOrWhiteSpace(FilterLicensePlateVM.OwnerFirstName))
                {
                    body.OwnerFirstName = FilterLicensePlateVM.OwnerFirstName.Trim();
                }

                if (!string.IsNullOrWhiteSpace(FilterLicensePlateVM.OwnerLastName))
                {
                    body.OwnerLastName = FilterLicensePlateVM.OwnerLastName.Trim();
                }
            }

            if (IsVisibleCountry)
            {
                if (SelectedCountryFilter != null)
                {
                    body.Country = SelectedCountryFilter.ValueText;
                }

                if (SelectedStateFilter != null)
                {
                    body.IssuingEntity = SelectedStateFilter.ValueText;
                }
            }

            if (FilterLicensePlateVM.SearchWithExpireDate)
            {
                DateTime exportDate = default;
                string exportFormatDate = "yyyy-MM-dd HH:mm";
                // ExpireDate is turned to text and parsed back with the app's default date format;
                // when that text does not match the format, no date filter is sent.
                if (FilterLicensePlateVM.ExpireDate.HasValue && DateTime.TryParseExact(
                        FilterLicensePlateVM.ExpireDate.ToString(),
                        Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out exportDate))
                {
                    // Server time is converted to UTC and sent to the minute as "yyyy-MM-dd
                    // HH:mm".
                    body.ExpireDate =
                        Utilities.ConvertServerTimeToUTCTime(exportDate).ToString(exportFormatDate,
                            CultureInfo.InvariantCulture);
                }
            }

            if (SelectedGroupFilter != null)
            {
                // The group filter is sent by its display name, not by its ID.
                body.GroupName = SelectedGroupFilter.DisplayText;
            }
        }
        else
        {
            isSavingNewItem = false;
        }

        return body;
    }

    /// <summary>
    /// Worker body of a search: resets the screen, fetches the list over the active transport and
    /// streams it into LicensePlateItems.
    /// </summary>
    private void BackgroundWorkerSearch_DoWork(object sender, DoWorkEventArgs e)
    {
        CancellationToken cancellationToken = (CancellationToken)e.Argument;
        try
        {
            // Busy state and counters are reset on the UI thread, and Invoke blocks until they are
            // applied.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsLoaded = false;
                LoadedCount = 0;
                TotalCount = 0;
                FilterButtonText = Resources.Cancel;
            });

            // Runs before the list is replaced, so OnModeChanged unchecks the rows of the previous
            // result.
            IsSelectAll = false;
            HasItemChecked = false;
            // A fresh collection replaces the old one, so bindings receive a new list.
            LicensePlateItems = new ObservableCollection<LicensePlateItem>();
            // With no server selected the worker ends with Result unset; the completed handler
            // still restores the busy state.
            if (string.IsNullOrEmpty(AIServerSelectedItem))
            {
                return;
            }

            GetLicensePlateResponse body = null;
            // Identifies this request so its reply can be read back with GetProgressingMessage.
            Guid messageId = Guid.NewGuid();

            if ((Utilities.GetNetworkCommunicationMode() ==
                 Constants.NetworkCommunicationMode.IAG.GetHashCode()))
            {
                iAGMessage prm = new iAGMessage
                {
                    MessageId = messageId,
                    ApiName = "GetLicensePlateList",
                    Request = GetLicensePlateRequest(),
                    ServerName = AIServerSelectedItem
                };
                // The message is registered before it is sent so the reply can be matched to it.
                DraroDexFactory.DraroDexMessage.Add(prm);
                DraroDexFactory.SendRequestTo3rdServerCB(prm);
                // In relay mode the request is queued and the call blocks for up to 1800 units of
                // the wait helper. A message whose reply never arrives stays in
                // DraroDexMessage, because Remove only runs when a response was read.
                Utilities.WaitForReceiveRespone(prm, 1800);
                var result = Utilities.GetProgressingMessage(messageId);
                if ((result != null) && (result.Response != null))
                {
                    body = JsonConvert.DeserializeObject<GetLicensePlateResponse>(
                        result.Response.ToString());
                    DraroDexFactory.DraroDexMessage.Remove(prm);
                }
            }
            else
            {
                // Direct mode passes null as the last argument.
                body = RequestApi.GetInstance().GetLicensePlateList(GetLicensePlateRequest(), AIServerSelectedItem, null);
            }

            if (body != null && body.ResultBody != null && body.ResultBody.LicensePlateList != null)
            {
                if (body != null
                    && body.ResultBody != null
                    && body.ResultBody.LicensePlateList != null)
                {
                    if (body.ResultBody.LicensePlateList.Count > 0)
                    {
                        IsActiveExportCSV = Visibility.Visible;
                        // The request is rebuilt from the current filters and stored so that
                        // ExportCSV exports the same query.
                        CSVExportRequest.LicensePlateRequest = GetLicensePlateRequest();
                    }
                    else
                    {
                        IsActiveExportCSV = Visibility.Collapsed;
                        CSVExportRequest.LicensePlateRequest = null;
                    }

                    // Rows are built and pushed in chunks; cancellation stops the fill part way.
                    FillDataToList(body.ResultBody.LicensePlateList, cancellationToken, e);
                }
            }

            // Shows the try-again message whenever nothing ended up in the list, including a
            // failed request or a search cancelled before the first chunk.
            if (LicensePlateItems.Count == 0)
            {
                Application.Current.Dispatcher.Invoke(() => { MessageBoxHub.Show(Resources.TrySearchAgainMessage,
                        Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, false, null, false); });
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
            // Runs on every exit path, including the early return, and trims the process working
            // set after the search.
            GC.Collect();
            GC.SuppressFinalize(this);
            Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
        }
    }

    /// <summary>
    /// Converts server rows into LicensePlateItems and adds them to the bound list in chunks of 100
    /// on the dispatcher. For example, 250 rows are pushed as 100, 100 and 50, and LoadedCount
    /// reads 100, 200 and then 250.
    /// </summary>
    private void FillDataToList(List<LicensePlateDetailResponse> licensePlates, CancellationToken cancellationToken, DoWorkEventArgs e)
    {
        try
        {
            int total = licensePlates.Count;
            // TotalCount shows the full size before any row is added, so the screen can show
            // progress as LoadedCount grows.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TotalCount = total;
                IsLoaded = false;
                LicensePlateItems?.Clear();
                LoadedCount = 0;
            });

            List<LicensePlateItem> tempChunk = new List<LicensePlateItem>();

            int chuckSize = 100;

            foreach (LicensePlateDetailResponse licensePlate in licensePlates)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Marks the worker as cancelled and leaves the loop; rows already pushed stay
                    // in the list.
                    e.Cancel = true;
                    break;
                }

                LicensePlateItem plateItem = new LicensePlateItem
                {
                    PlateListID = licensePlate.PlateListID,
                    LicensePlateNumber = licensePlate.LicensePlateNumber,
                    GroupName = licensePlate.GroupName,
                    Remarks = licensePlate.Remarks,
                    MultiAIServerName = AIServerSelectedItem,
                    DeleteType = licensePlate.DeleteType
                };

                // Owner fields and the photo are copied only when owner fields are visible, so
                // hidden fields stay null on the row and are not sent back on save.
                if (IsVisibleOwner)
                {
                    plateItem.OwnerFirstName = licensePlate.OwnerFirstName;
                    plateItem.OwnerLastName = licensePlate.OwnerLastName;
                    plateItem.Image = licensePlate.Image;
                    if (!string.IsNullOrEmpty(licensePlate.Image))
                    {
                        plateItem.BitmapOwnerPhoto = BaseViewModel.Base64ToImage(licensePlate.Image);
                    }
                }

                if (IsVisibleCountry)
                {
                    plateItem.Country = licensePlate.Country;
                    plateItem.IssuingEntity = licensePlate.IssuingEntity;
                }

                // The server's UTC expiry is shown in server time using the app's default format.
                // A missing or unparsable value leaves ExpireDate null, so IsExpiredDateItem is
                // false.
                if (!string.IsNullOrEmpty(licensePlate.ExpireDate)
                    && DateTime.TryParse(licensePlate.ExpireDate,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out DateTime expriedDateObj))
                {
                    plateItem.ExpireDate =
                        Utilities.ConvertUTCTimeToServerTime(expriedDateObj).ToString(
                            Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture);
                }

                plateItem.IsExpiredDateItem = plateItem.ExpireDate != null;
                plateItem.LicensePlateItemChecked += LicensePlateItem_Checked;

                tempChunk.Add(plateItem);

                // UI PUSH
                if (tempChunk.Count >= chuckSize || cancellationToken.IsCancellationRequested)
                {
                    // A copy is needed because tempChunk is cleared before the dispatcher runs the
                    // push.
                    var itemsToPush = new List<LicensePlateItem>(tempChunk);
                    tempChunk.Clear();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (var obj in itemsToPush)
                        {
                            LicensePlateItems.Add(obj);
                        }

                        LoadedCount += itemsToPush.Count;
                    });
                    // A short pause between chunks gives the UI thread time to render.
                    Task.Delay(5, cancellationToken).Wait();
                }
            }

            // UI PUSH
            if (tempChunk.Count > 0 && !cancellationToken.IsCancellationRequested)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var obj in tempChunk)
                    {
                        LicensePlateItems.Add(obj);
                    }

                    LoadedCount += tempChunk.Count;
                });
            }
        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
    }

    private void BackgroundWorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        try
        {
            // Queued at ContextIdle so the UI reset runs after pending dispatcher work, whatever
            // the worker's result was.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() =>
            {
                try
                {
                    IsLoaded = true;
                    FilterButtonText = Resources.Search;
                    // Reselects the row the user had before the search, matched by PlateListID,
                    // then clears the snapshot so it is used only once.
                    if (LicensePlateItemOld != null)
                    {
                        if (LicensePlateItems != null)
                        {
                            LicensePlateItem licensePlateItemOld = LicensePlateItems.FirstOrDefault(
                                x => x.PlateListID == LicensePlateItemOld.PlateListID);
                            if (licensePlateItemOld != null)
                            {
                                LicensePlateItemSelected = licensePlateItemOld;
                            }
                        }

                        LicensePlateItemOld = null;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.ToString(), "RunWorkerCompleted_UIUpdate");
                }
                finally
                {
                    GC.Collect();
                    GC.SuppressFinalize(this);
                    Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                }
            }));
        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
    }


    /// <summary>
    /// Writes IsChecked only where it differs, so rows already in the target state raise no change.
    /// </summary>
    private void SetAllItemsChecked(bool isChecked)
    {
        foreach (LicensePlateItem item in LicensePlateItems)
        {
            if (item.IsChecked != isChecked)
            {
                item.IsChecked = isChecked;
            }
        }
    }

    /// <summary>
    /// Keeps IsSelectAll and IsDeselectAll mutually exclusive. The other flag is cleared through
    /// its backing field, so its setter and this method are not entered again.
    /// </summary>
    private void OnModeChanged(string propertyName, bool value)
    {
        if (propertyName == "IsSelectAll")
        {
            if (value)
            {
                _IsDeselectAll = false;
                OnPropertyChanged("IsDeselectAll");
                // Select all items
                SetAllItemsChecked(true);
            }
            else
            {
                // Deselect all items
                SetAllItemsChecked(false);
            }
        }
        else if (propertyName == "IsDeselectAll")
        {
            if (value)
            {
                _IsSelectAll = false;
                OnPropertyChanged("IsSelectAll");
                // Deselect all items
                SetAllItemsChecked(false);
            }
        }

        // The checked count is recomputed after any mode change.
        if (LicensePlateItems != null)
        {
            LicensePlateItemsSelected = LicensePlateItems.Where(x => x.IsChecked).Count();
        }
    }

    /// <summary>
    /// Sorts on the calling thread, then lets the sort worker refill the visible list. arguments[0]
    /// must be the CancellationToken and arguments[1] the current ObservableCollection, which is
    /// replaced in the caller's list by the sorted copy. A call made while the worker is busy
    /// changes arguments but starts nothing.
    /// </summary>
    public void LicensePlateSortData(List<object> arguments)
    {
        try
        {
            // When arguments[1] is not an ObservableCollection of rows, the cast yields null and
            // the exception is caught and logged below.
            List<LicensePlateItem> licensePlates = (arguments[1] as ObservableCollection<LicensePlateItem>).ToList();
            if (licensePlates == null || licensePlates.Count == 0)
                return;
            ObservableCollection<LicensePlateItem> tmpLicensePlates = GetLicensePlateSortData(licensePlates);
            arguments[1] = tmpLicensePlates;
            if ((!_BackgroundWorkerSortData.IsBusy) && tmpLicensePlates != null && tmpLicensePlates.Any())
            {
                _BackgroundWorkerSortData.RunWorkerAsync(arguments);
            }
        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
    }

    private void BackgroundWorkerSort_InProgress(object sender, DoWorkEventArgs e)
    {
        try
        {
            // The argument list comes from LicensePlateSortData with the sorted collection already
            // in place.
            List<object> arguments = (List<object>)e.Argument;
            CancellationToken cancellationToken = (CancellationToken)arguments[0];
            ObservableCollection<LicensePlateItem> licensePlates = (ObservableCollection<LicensePlateItem>)arguments[1];
            // The visible list is cleared before the checks below, so an early return leaves it
            // empty.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsLoaded = false;
                LoadedCount = 0;
                FilterButtonText = Resources.Cancel;
                LicensePlateItems?.Clear();
            });

            if (string.IsNullOrEmpty(AIServerSelectedItem)
                || licensePlates == null
                || !licensePlates.Any())
            {
                e.Result = false;
                return;
            }

            int chunkSize = 100;
            int totalItems = licensePlates.Count;
            // Number of 100-row pages, rounded up: 250 rows give 3 pages of 100, 100 and 50.
            int totalPages = (int)Math.Ceiling((double)totalItems / chunkSize);
            for (int page = 0; page < totalPages; page++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    e.Result = false;
                    return;
                }

                var licensePage = licensePlates.Skip(page * chunkSize).Take(chunkSize).ToList();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var item in licensePage)
                    {
                        item.LicensePlateItemChecked += LicensePlateItem_Checked;
                        LicensePlateItems.Add(item);
                    }

                    LoadedCount += licensePage.Count;
                });

                // Waits 100 ms between pages; WaitOne returns true as soon as the token is
                // cancelled, ending the refill with the rows added so far.
                if (cancellationToken.WaitHandle.WaitOne(100))
                {
                    e.Result = false;
                    return;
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
    /// Orders the rows by the property named in _FilterCategorySelected, ascending when
    /// _IsFilterSortAsc is set and descending otherwise. An unknown category keeps the incoming
    /// order. OrderBy is stable, so equal keys keep their relative order, and with the default
    /// comparer null keys sort first in ascending order.
    /// </summary>
    private ObservableCollection<LicensePlateItem> GetLicensePlateSortData(List<LicensePlateItem> licensePlates)
    {
        ObservableCollection<LicensePlateItem> tmpLicensePlates;
        try
        {
            switch (_FilterCategorySelected)
            {
                case "ExpireDate":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.ExpireDateValue).ToList()
                        : licensePlates.OrderByDescending(x => x.ExpireDateValue).ToList();
                    break;
                case "IssuingEntity":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.IssuingEntity).ToList()
                        : licensePlates.OrderByDescending(x => x.IssuingEntity).ToList();
                    break;
                case "CountryName":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.CountryName).ToList()
                        : licensePlates.OrderByDescending(x => x.CountryName).ToList();
                    break;
                case "GroupName":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.GroupName).ToList()
                        : licensePlates.OrderByDescending(x => x.GroupName).ToList();
                    break;
                case "OwnerLastName":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.OwnerLastName).ToList()
                        : licensePlates.OrderByDescending(x => x.OwnerLastName).ToList();
                    break;
                case "OwnerFirstName":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.OwnerFirstName).ToList()
                        : licensePlates.OrderByDescending(x => x.OwnerFirstName).ToList();
                    break;
                case "LicensePlateNumber":
                    licensePlates = _IsFilterSortAsc
                        ? licensePlates.OrderBy(x => x.LicensePlateNumber).ToList()
                        : licensePlates.OrderByDescending(x => x.LicensePlateNumber).ToList();
                    break;
            }

            tmpLicensePlates = new ObservableCollection<LicensePlateItem>(licensePlates);
        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            // A failure returns null, which LicensePlateSortData treats as nothing to sort.
            tmpLicensePlates = null;
        }

        return tmpLicensePlates;
    }

    //Run when BackgroundWorkerSort_InProgress completed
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

    /// <summary>
    /// Builds one of three request shapes. With a non-empty csvFile the payload carries
    /// LPRCodeCSVFile; the argument only picks this branch. With an item it carries that row's
    /// fields. With neither it carries LicensePlateCSVFile.
    /// </summary>
    private SetLicensePlateRequest CreateBodyContentRequest(LicensePlateItem item = null, string csvFile = null)
    {
        SetLicensePlateRequest body = null;
        if (!string.IsNullOrEmpty(csvFile))
        {
            body = new SetLicensePlateRequest
            {
                LicensePlateCSVFile = LPRCodeCSVFile
            };
        }
        else
        {
            try
            {
                if (item != null)
                {
                    // A null plate number makes Trim throw; the catch below logs it and the method
                    // returns null.
                    body = new SetLicensePlateRequest
                    {
                        LicensePlateNumber = item.LicensePlateNumber.Trim(),
                        GroupName = item.GroupName,
                        Remarks = item.Remarks
                    };
                    if (IsVisibleOwner)
                    {
                        if (!string.IsNullOrEmpty(item.OwnerFirstName))
                        {
                            body.OwnerFirstName = item.OwnerFirstName.Trim();
                        }

                        if (!string.IsNullOrEmpty(item.OwnerLastName))
                        {
                            body.OwnerLastName = item.OwnerLastName.Trim();
                        }

                        if (!string.IsNullOrEmpty(item.Image))
                        {
                            body.Image = item.Image;
                        }
                    }

                    // Country and state are sent as they are on the row, null included, whenever
                    // country fields are visible.
                    if (IsVisibleCountry)
                    {
                        body.Country = item.Country;
                        body.IssuingEntity = item.IssuingEntity;
                    }

                    string formatDateTimeString = Utilities.GetDefaultDateFormat();
                    // An expiry is sent only when the row's expiry checkbox is on and a value
                    // exists, converted to UTC and cut to the minute.
                    if (item.IsExpiredDateItem && item.ExpireDateValue != null)
                    {
                        body.ExpireDate =
                            Utilities.ConvertServerTimeToUTCTime((DateTime)item.ExpireDateValue).ToString(
                                "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    }

                    body.DeleteType = item.DeleteType;
                }
                else
                {
                    body = new SetLicensePlateRequest
                    {
                        LicensePlateCSVFile = LicensePlateCSVFile
                    };
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                body = null;
            }
        }

        return body;
    }

    /// <summary>
    /// Deletes checked rows one at a time and counts outcomes through the ref counters. Rows
    /// without a PlateListID are skipped and not counted.
    /// </summary>
    public void DeleteLicensePlates(ref int intDeleteSuccess, ref int intDeleteFailure, CancellationToken token)
    {
        try
        {
            if (LicensePlateItems != null && LicensePlateItems.Any())
            {
                List<LicensePlateItem> selectedFaceWatchlist = LicensePlateItems.Where(x => x.IsChecked).ToList();
                if (selectedFaceWatchlist != null)
                {
                    foreach (var item in selectedFaceWatchlist)
                    {
                        // Cancellation is checked between rows; rows already deleted stay deleted,
                        // and the finally block still restores the screen.
                        if (token.IsCancellationRequested)
                        {
                            return;
                        }

                        if (!string.IsNullOrEmpty(item.PlateListID))
                        {
                            BaseResponse body = null;
                            Guid messageId = Guid.NewGuid();

                            if ((Utilities.GetNetworkCommunicationMode() ==
                                 Constants.NetworkCommunicationMode.IAG.GetHashCode()))
                            {
                                iAGMessage prm = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "DeleteLicensePlateList",
                                    PlateListID = item.PlateListID,
                                    ServerName = item.MultiAIServerName
                                };
                                DraroDexFactory.DraroDexMessage.Add(prm);
                                DraroDexFactory.SendRequestTo3rdServerCB(prm);
                                Utilities.WaitForReceiveRespone(prm, 1800);
                                var result = Utilities.GetProgressingMessage(messageId);
                                if ((result != null) && (result.Response != null))
                                {
                                    body = JsonConvert.DeserializeObject<BaseResponse>(
                                        result.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(prm);
                                }
                            }
                            else
                            {
                                body = RequestApi.GetInstance().DeleteLicensePlateList(item.PlateListID,
                                    item.MultiAIServerName);
                            }

                            // Only a status string exactly equal to "true" counts as success; a
                            // missing reply or any other status is a failure.
                            if ((body != null) && (body.StatusBody != null) && "true".Equals(body.StatusBody.Status))
                            {
                                intDeleteSuccess++;
                                // Counters and the list are updated on the UI thread once per
                                // deleted row.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    TotalCount--;
                                    LoadedCount--;
                                    BindingOperations.EnableCollectionSynchronization(LicensePlateItems, new object());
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
            // Restores the search button and busy state on every exit path and recomputes the
            // checked state from what remains.
            FilterButtonText = Resources.Search;
            IsLoaded = true;
            LicensePlateItemsSelected = LicensePlateItems.Where(x => x.IsChecked).ToList().Count;
            HasItemChecked = LicensePlateItems.Any(x => x.IsChecked);
            if (!LicensePlateItems.Any())
            {
                IsActiveExportCSV = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Validates the selected item, then calls add or update depending on ModifiedTextType. It
    /// returns false for a validation failure or a rejected server call. A thrown exception is
    /// logged and reported as false.
    /// </summary>
    public bool SaveDataChanged()
    {
        try
        {
            if (LicensePlateItemSelected != null)
            {
                // Validation runs in order and stops at the first failure, showing its message.
                if (LicensePlateItemSelected.LicensePlateNumber == null ||
                    string.IsNullOrEmpty(LicensePlateItemSelected.LicensePlateNumber.Trim()))
                {
                    MessageBoxHub.Show(Resources.LicensePlateNumberBlankMessage,
                        Resources.LicensePlateTitle,
                        Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                // The raw length is checked here, before trimming.
                if (LicensePlateItemSelected.LicensePlateNumber.Length > Constants.CharactorsLimitLength.Length_32)
                {
                    MessageBoxHub.Show(Resources.LicensePlateNumberExceedMessage,
                        Resources.LicensePlateTitle,
                        Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                if (!Utilities.IsValidWildcards(LicensePlateItemSelected.LicensePlateNumber))
                {
                    MessageBoxHub.Show(
                        string.Format(Resources.InValidWildcardsMessage, Resources.LicensePlateTitle),
                        Resources.LicensePlateTitle,
                        Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                // Owner names are limited to 512 characters each.
                if (LicensePlateItemSelected.OwnerFirstName != null &&
                    LicensePlateItemSelected.OwnerFirstName.Length > 512)
                {
                    MessageBoxHub.Show(
                        string.Format(Resources.OwnerNameExceedMessage, Resources.OwnerFirstName),
                        Resources.LicensePlateTitle,
                        Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                if (LicensePlateItemSelected.OwnerLastName != null &&
                    LicensePlateItemSelected.OwnerLastName.Length > 512)
                {
                    MessageBoxHub.Show(
                        string.Format(Resources.OwnerNameExceedMessage, Resources.OwnerLastName),
                        Resources.LicensePlateTitle,
                        Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                if (LicensePlateItemSelected.Remarks != null && LicensePlateItemSelected.Remarks.Length > Constants.CharactorsLimitLength.Length_250)
                {
                    MessageBoxHub.Show(Resources.PeopleWatchlistRemarkExceedMessage,
                        Resources.LicensePlateTitle,
                        Constants.MessageLayoutType.OKLayout, null, true, null, false);
                    return false;
                }

                // Maps the checkbox to the server's delete type: "stop-matching" when matching is
                // disabled, "physical" otherwise.
                if (LicensePlateItemSelected.IsDisableMatching)
                {
                    LicensePlateItemSelected.DeleteType = "stop-matching";
                }
                else
                {
                    LicensePlateItemSelected.DeleteType = "physical";
                }

                // Clearing the expiry here means CreateBodyContentRequest sends no date.
                if (!LicensePlateItemSelected.IsExpiredDateItem)
                {
                    LicensePlateItemSelected.ExpireDate = null;
                    LicensePlateItemSelected.ExpireDateValue = null;
                }

                // The row's photo and Base64 text are replaced only when a preview image is set.
                if (PreviewImage != null)
                {
                    LicensePlateItemSelected.BitmapOwnerPhoto = PreviewImage;
                    LicensePlateItemSelected.Image = Base64Image;
                }

                // The row is saved to the currently selected server.
                LicensePlateItemSelected.MultiAIServerName = AIServerSelectedItem;
                // Trim white spaces
                LicensePlateItemSelected.LicensePlateNumber = LicensePlateItemSelected.LicensePlateNumber.Trim();
                if (!string.IsNullOrEmpty(LicensePlateItemSelected.OwnerFirstName))
                    LicensePlateItemSelected.OwnerFirstName = LicensePlateItemSelected.OwnerFirstName.Trim();

                if (!string.IsNullOrEmpty(LicensePlateItemSelected.OwnerLastName))
                    LicensePlateItemSelected.OwnerLastName = LicensePlateItemSelected.OwnerLastName.Trim();

                if (!string.IsNullOrEmpty(LicensePlateItemSelected.Remarks))
                    LicensePlateItemSelected.Remarks = LicensePlateItemSelected.Remarks.Trim();

                SetLicensePlateRequest body = CreateBodyContentRequest(LicensePlateItemSelected);
                if (body != null)
                {
                    // Rows marked AddNew are created on the server; every other type is sent as an
                    // update of the row's PlateListID.
                    if (LicensePlateItemSelected.ModifiedTextType == Constants.ModifiedType.AddNew.ToString())
                    {
                        LicensePlateResultResponse response = null;
                        Guid messageId = Guid.NewGuid();

                        if ((Utilities.GetNetworkCommunicationMode() ==
                                Constants.NetworkCommunicationMode.IAG.GetHashCode()))
                        {
                            iAGMessage prm = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "SetLicensePlateList",
                                Request = body,
                                ServerName = LicensePlateItemSelected.MultiAIServerName
                            };
                            DraroDexFactory.DraroDexMessage.Add(prm);
                            DraroDexFactory.SendRequestTo3rdServerCB(prm);
                            Utilities.WaitForReceiveRespone(prm, 1800);
                            var result = Utilities.GetProgressingMessage(messageId);
                            if ((result != null) && (result.Response != null))
                            {
                                response = JsonConvert.DeserializeObject<LicensePlateResultResponse>(
                                    result.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(prm);
                            }
                        }
                        else
                        {
                            // The direct add call passes 20000 as its last argument.
                            response = RequestApi.GetInstance().SetLicensePlateList(body,
                                LicensePlateItemSelected.MultiAIServerName, 20000);
                        }

                        if (response != null && response.StatusBody != null &&
                            "true".Equals(response.StatusBody.Status))
                        {
                            LicensePlateItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                            LicensePlateItemSelected.IsEdited = false;
                            // The new row receives the ID the server assigned, which later updates
                            // use.
                            LicensePlateItemSelected.PlateListID = response.ResultBody.PlateListID;
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // The saved row goes to the top of the list and is hooked to check
                                // events, and both counters grow by one.
                                LicensePlateItems.Insert(0, LicensePlateItemSelected);
                                LicensePlateItemSelected.LicensePlateItemChecked += LicensePlateItem_Checked;
                                TotalCount++;
                                LoadedCount++;
                            });
                            IsChangedData = false;

                            // Re-derives the shown expiry from the UTC text actually sent, so the
                            // row matches the stored value.
                            ResetExpireDateValue(body.ExpireDate);
                            DisplayMessageAfterSave(string.Format(Resources.AddItemsSuccessMessage, 1));
                        }
                        else
                        {
                            DisplayMessageAfterSave(string.Format(Resources.AddItemsFailureMessage, 1));
                            return false;
                        }
                    }
                    else
                    {
                        BaseResponse updateResponse = null;
                        Guid messageId = Guid.NewGuid();

                        if ((Utilities.GetNetworkCommunicationMode() ==
                                Constants.NetworkCommunicationMode.IAG.GetHashCode()))
                        {
                            iAGMessage prm = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "UpdateLicensePlateList",
                                PlateListID = LicensePlateItemSelected.PlateListID,
                                Request = body,
                                ServerName = LicensePlateItemSelected.MultiAIServerName
                            };
                            DraroDexFactory.DraroDexMessage.Add(prm);
                            DraroDexFactory.SendRequestTo3rdServerCB(prm);
                            Utilities.WaitForReceiveRespone(prm, 1800);
                            var result = Utilities.GetProgressingMessage(messageId);
                            if ((result != null) && (result.Response != null))
                            {
                                updateResponse = JsonConvert.DeserializeObject<BaseResponse>(result.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(prm);
                            }
                        }
                        else
                        {
                            updateResponse = RequestApi.GetInstance().UpdateLicensePlateList(body,
                                LicensePlateItemSelected.PlateListID, LicensePlateItemSelected.MultiAIServerName);
                        }

                        if ((updateResponse != null) && (updateResponse.StatusBody != null) && "true".Equals(updateResponse.StatusBody.Status))
                        {
                            LicensePlateItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                            LicensePlateItemSelected.IsEdited = false;
                            IsChangedData = false;
                            ResetExpireDateValue(body.ExpireDate);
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

        return true;
    }

    /// <summary>
    /// Turns the sent UTC expiry back into server time and writes both the display string and the
    /// value. Because the sent text is cut to the minute, a value with seconds comes back with the
    /// seconds at zero.
    /// </summary>
    private void ResetExpireDateValue(string expireDate)
    {
        string formatString = Utilities.GetDefaultDateFormat();
        if (!string.IsNullOrEmpty(expireDate)
            && DateTime.TryParse(expireDate,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTime expriedDateObj))
        {
            DateTime localResultConverted = Utilities.ConvertUTCTimeToServerTime(expriedDateObj);
            LicensePlateItemSelected.ExpireDate = localResultConverted.ToString(formatString,
                CultureInfo.InvariantCulture);
            LicensePlateItemSelected.ExpireDateValue = localResultConverted;
        }
    }

    /// <summary>
    /// Sends LicensePlateCSVFile as an import to the selected server and reports the outcome in a
    /// message box on the UI thread.
    /// </summary>
    public void ImportLicensePlateListFromCSV()
    {
        // Called with no item and no file, so the body carries LicensePlateCSVFile.
        SetLicensePlateRequest body = CreateBodyContentRequest();
        if (body != null)
        {
            BaseResponse response = null;
            Guid messageId = Guid.NewGuid();

            if ((Utilities.GetNetworkCommunicationMode() ==
                    Constants.NetworkCommunicationMode.IAG.GetHashCode()))
            {
                iAGMessage prm = new iAGMessage
                {
                    MessageId = messageId,
                    ApiName = "SetLicensePlateList",
                    Request = body,
                    ServerName = AIServerSelectedItem
                };
                DraroDexFactory.DraroDexMessage.Add(prm);
                DraroDexFactory.SendRequestTo3rdServerCB(prm);
                Utilities.WaitForReceiveRespone(prm, 1800);
                var result = Utilities.GetProgressingMessage(messageId);
                if ((result != null) && (result.Response != null))
                {
                    response = JsonConvert.DeserializeObject<BaseResponse>(result.Response.ToString());
                    DraroDexFactory.DraroDexMessage.Remove(prm);
                }
            }
            else
            {
                response = RequestApi.GetInstance().SetLicensePlateList(body, AIServerSelectedItem, AppConstant.ImportWatchlistRequestTimeOut);
            }

            if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
            {
                // On success the selected row, if any, is marked unchanged and the dirty flag is
                // cleared.
                if (LicensePlateItemSelected != null)
                {
                    LicensePlateItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                    LicensePlateItemSelected.IsEdited = false;
                    IsChangedData = false;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    DisplayMessageAfterSave(
                        string.Format(Resources.FileImportSuccessful, Resources.LicensePlate));
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DisplayMessageAfterSave(string.Format(Resources.FileImportFailed, Resources.LicensePlate));
                });
            }
        }
    }

    public void DisplayMessageAfterSave(string strMessage)
    {
        // A null or empty message shows nothing.
        if (!string.IsNullOrEmpty(strMessage))
        {
            MessageBoxHub.Show(strMessage, Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout,
                Resources.ReopenDraroDexMessage1, false, null, false);
        }
    }

    /// <summary>
    /// Disposes the camera, filter and group view models and drops the references; Dispose calls it
    /// after the bound selections have been cleared.
    /// </summary>
    private void ReleaseMemoryObject()
    {
        if (CameraLPRWatchlistModel != null)
        {
            CameraLPRWatchlistModel.Dispose();
            CameraLPRWatchlistModel = null;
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

    public delegate void NotifyGetGroups(ObservableCollection<LPRGroupItem> data, string serverName);

    public delegate void NotifyLicensePlateChecked(bool isChecked);

    /// <summary>
    /// The ref parameter lets a handler hand a model back to the caller, which starts with null.
    /// </summary>
    public delegate void OnHandleGetCameraSearchViewModelEventHandler(ref CameraSearchViewModel cameraSearchModel);

    private void OnServerItemSelectionChanged(string serverName, bool isCancelData = false)
    {
        try
        {
            // Empty names are ignored, so clearing the server, as Dispose does, triggers no
            // reload.
            if (string.IsNullOrEmpty(serverName))
                return;
            // Groups are loaded first, then the camera model is fetched from the host, configured,
            // and announced.
            RefreshGroupData(serverName);
            CameraSearchViewModel cameraSearchModel = null;
            OnHandleGetCameraSearchViewModel?.Invoke(ref cameraSearchModel);
            InitializeCameraSearchSupportLPR(cameraSearchModel, serverName);
            OnHandleUpdateCameraSearchDataContext?.Invoke();
        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// Loads the group list for a server into both the filter panel and the edit form, in the order
    /// the group view model returns them.
    /// </summary>
    public void RefreshGroupData(string serverName)
    {
        LPRGroupManageVM = new LPRGroupViewModel(serverName, Constants.SystemType.LPR.ToString(), false);

        FilterLicensePlateVM.Groups.Clear();

        string preGroupName = string.Empty;
        // Captured so the edited row's group can be reselected by name in the rebuilt list.
        if (LicensePlateItemSelected != null) preGroupName = LicensePlateItemSelected.GroupName;

        Groups.Clear();
        if (LPRGroupManageVM.LPRGroupItems != null && LPRGroupManageVM.LPRGroupItems.Count > 0)
        {
            foreach (LPRGroupItem item in LPRGroupManageVM.LPRGroupItems)
            {
                FilterLicensePlateVM.Groups.Add(new DataItem
                    {ValueText = item.LPRGroupID, DisplayText = item.LPRGroupName});
                Groups.Add(new DataItem {ValueText = item.LPRGroupID, DisplayText = item.LPRGroupName});
            }
        }

        if (!string.IsNullOrEmpty(preGroupName))
        {
            // When the name is not found, SelectedGroup becomes null, and its setter then clears
            // the row's GroupName.
            SelectedGroup = Groups.FirstOrDefault(x => x.DisplayText.Equals(preGroupName));
        }

        if (GroupViewModel != null)
        {
            GroupViewModel.LPRGroupsChanged += LPRGroups_DataChanged;
        }
    }

    /// <summary>
    /// Discards edits by putting the LicensePlateItemOld snapshot back at the edited row's index
    /// and selecting it. It relies on the snapshot having been taken, and does nothing when the
    /// edited row is not in the list.
    /// </summary>
    public void CancelDataChanged() 
    {
        try
        {
            if (LicensePlateItemSelected != null && LicensePlateItems != null)
            {
                int index = LicensePlateItems.IndexOf(LicensePlateItemSelected);
                if (index >= 0)
                {
                    LicensePlateItems[index] = LicensePlateItemOld;
                    LicensePlateItemSelected = LicensePlateItemOld;
                    LicensePlateItemSelected.LicensePlateItemChecked += LicensePlateItem_Checked;
                }
            }
        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// Imports LPRCodeCSVFile as a new row on the current server. When no file is set, no request
    /// is made and the method returns true.
    /// </summary>
    public bool ImportCSV()
    {
        try
        {
            SetLicensePlateRequest body = null;
            if (!string.IsNullOrEmpty(LPRCodeCSVFile))
            {
                // A fresh row replaces the selection, so the server's ID and result attach to it.
                LicensePlateItemSelected = new LicensePlateItem {MultiAIServerName = AIServerSelectedItem};
                body = CreateBodyContentRequest(LicensePlateItemSelected, LPRCodeCSVFile);
            }

            if (body != null)
            {
                LicensePlateResultResponse response = null;
                Guid messageId = Guid.NewGuid();

                if ((Utilities.GetNetworkCommunicationMode() ==
                        Constants.NetworkCommunicationMode.IAG.GetHashCode()))
                {
                    iAGMessage prm = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "SetLicensePlateList",
                        Request = body,
                        ServerName = LicensePlateItemSelected.MultiAIServerName
                    };
                    DraroDexFactory.DraroDexMessage.Add(prm);
                    DraroDexFactory.SendRequestTo3rdServerCB(prm);
                    Utilities.WaitForReceiveRespone(prm, 1800);
                    var result = Utilities.GetProgressingMessage(messageId);
                    if ((result != null) && (result.Response != null))
                    {
                        response = JsonConvert.DeserializeObject<LicensePlateResultResponse>(
                            result.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(prm);
                    }
                }
                else
                {
                    response = RequestApi.GetInstance().SetLicensePlateList(body, LicensePlateItemSelected.MultiAIServerName, AppConstant.ImportWatchlistRequestTimeOut);
                }

                if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
                {
                    LicensePlateItemSelected.ModifiedTextType = Constants.ModifiedType.None.ToString();
                    LicensePlateItemSelected.IsEdited = false;
                    LicensePlateItemSelected.PlateListID = response.ResultBody.PlateListID;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The row is appended at the end of the list, and the counters are left
                        // unchanged.
                        LicensePlateItems.Add(LicensePlateItemSelected);
                    });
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
    /// Clears the filters and reloads the list synchronously on the calling thread, showing at most
    /// recordNumber rows, capped at 1000. For example, recordNumber 1500 becomes 1000; if the
    /// server returns 1200 rows, the first 1000 are added and both counters read 1000. With
    /// recordNumber 500 and 300 rows returned, LoadedCount is 300 and TotalCount 500.
    /// </summary>
    public void DisplayLicensePlateListAfterImport(int recordNumber)
    {
        try
        {
            FilterLicensePlateVM.LicensePlateNumber = string.Empty;
            FilterLicensePlateVM.OwnerLastName = string.Empty;
            FilterLicensePlateVM.OwnerFirstName = string.Empty;
            FilterLicensePlateVM.SearchWithExpireDate = false;
            SelectedGroupFilter = null;
            // Clearing the country also clears the state filter through its setter, so
            // GetLicensePlateRequest below sends no filters apart from the app type.
            SelectedCountryFilter = null;
            recordNumber = recordNumber > 1000 ? 1000 : recordNumber;
            int numberItemDisplay = 0;
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsLoaded = false;
                FilterButtonText = Resources.Cancel;
            });

            LicensePlateItems = new ObservableCollection<LicensePlateItem>();
            if (string.IsNullOrEmpty(AIServerSelectedItem))
            {
                return;
            }

            GetLicensePlateResponse body = null;
            Guid messageId = Guid.NewGuid();

            if ((Utilities.GetNetworkCommunicationMode() ==
                    Constants.NetworkCommunicationMode.IAG.GetHashCode()))
            {
                iAGMessage prm = new iAGMessage
                {
                    MessageId = messageId,
                    ApiName = "GetLicensePlateList",
                    Request = GetLicensePlateRequest(),
                    ServerName = AIServerSelectedItem
                };
                DraroDexFactory.DraroDexMessage.Add(prm);
                DraroDexFactory.SendRequestTo3rdServerCB(prm);
                Utilities.WaitForReceiveRespone(prm, 1800);
                var result = Utilities.GetProgressingMessage(messageId);
                if ((result != null) && (result.Response != null))
                {
                    body = JsonConvert.DeserializeObject<GetLicensePlateResponse>(
                        result.Response.ToString());
                    DraroDexFactory.DraroDexMessage.Remove(prm);
                }
            }
            else
            {
                body = RequestApi.GetInstance().GetLicensePlateList(GetLicensePlateRequest(), AIServerSelectedItem, null);
            }

            if (body != null && body.ResultBody != null && body.ResultBody.LicensePlateList != null)
            {
                List<LicensePlateDetailResponse> licensePlates = body.ResultBody.LicensePlateList;
                int count = 0;
                foreach (LicensePlateDetailResponse licensePlate in licensePlates)
                {
                    LicensePlateItem plateItem = new LicensePlateItem();
                    plateItem.PlateListID = licensePlate.PlateListID;
                    plateItem.LicensePlateNumber = licensePlate.LicensePlateNumber;
                    plateItem.GroupName = licensePlate.GroupName;
                    plateItem.Remarks = licensePlate.Remarks;
                    if (IsVisibleOwner)
                    {
                        plateItem.OwnerFirstName = licensePlate.OwnerFirstName;
                        plateItem.OwnerLastName = licensePlate.OwnerLastName;
                        plateItem.Image = licensePlate.Image;
                        if (!string.IsNullOrEmpty(licensePlate.Image))
                        {
                            plateItem.BitmapOwnerPhoto = BaseViewModel.Base64ToImage(licensePlate.Image);
                        }
                    }

                    if (IsVisibleCountry)
                    {
                        plateItem.Country = licensePlate.Country;
                        plateItem.IssuingEntity = licensePlate.IssuingEntity;
                    }

                    if (!string.IsNullOrEmpty(licensePlate.ExpireDate)
                        && DateTime.TryParse(licensePlate.ExpireDate,
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime expriedDateObj))
                    {
                        plateItem.ExpireDate =
                            Utilities.ConvertUTCTimeToServerTime(expriedDateObj).ToString(
                                Utilities.GetDefaultDateFormat(), CultureInfo.InvariantCulture);
                    }

                    plateItem.IsExpiredDateItem = plateItem.ExpireDate != null;
                    plateItem.DeleteType = licensePlate.DeleteType;
                    plateItem.MultiAIServerName = AIServerSelectedItem;
                    // Each row is handled in its own dispatcher call. Every row is converted and
                    // hooked, but only rows below the cap are added.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        plateItem.LicensePlateItemChecked += LicensePlateItem_Checked;
                        if (count < recordNumber)
                        {
                            numberItemDisplay++;
                            LicensePlateItems.Add(plateItem);
                        }
                    });
                    count++;
                }
            }

            if (LicensePlateItems.Count == 0)
            {
                Application.Current.Dispatcher.Invoke(() => { MessageBoxHub.Show(Resources.TrySearchAgainMessage,
                        Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, false, null, false); });
            }

            LoadedCount = numberItemDisplay;
            TotalCount = recordNumber > 1000 ? 1000 : recordNumber;

        }
        catch (Exception ex)
        {
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
        finally { Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1); }
    }

    /// <summary>
    /// Fetches the CSV for the last stored search request straight from RequestApi in every network
    /// mode and writes it with a fixed five-column header.
    /// </summary>
    public async Task ExportCSV(string fileName)
    {
        try
        {
            await Task.Run(() =>
            {
                List<string>
                    headerCSV = new List<string>() {
                        Resources.LicensePlateTitle,
                        Resources.LPRCountryTitle,
                        Resources.StateLabel,
                        Resources.FirstName,
                        Resources.LastName
                };
                // The request stored by the last non-empty search is reused. With none stored, the
                // exception reports an export failure in the catch below. GetCSVFile is set on
                // that stored object itself.
                GetLicensePlateRequest body = CSVExportRequest.LicensePlateRequest;
                body.GetCSVFile = "on";
                var licensePlateResponse = RequestApi.GetInstance().GetLicensePlateList(body, AIServerSelectedItem, null);

                string data = licensePlateResponse?.ResultBody?.LicensePlateCSVFile;
                if (data != null)
                {
                    // The server returns the CSV as Base64 text, decoded as UTF-8 without a byte
                    // order mark.
                    byte[] csvBytes = Convert.FromBase64String(data);
                    UTF8Encoding utf8Encoding = new UTF8Encoding(false); 
                    string csvString = utf8Encoding.GetString(csvBytes);
                    if (!string.IsNullOrEmpty(csvString))
                    {
                        var rows = new List<List<string>>();
                        // Rows are split on both CRLF and LF, and empty lines are dropped.
                        string[] rowArr = csvString.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var row in rowArr)
                        {
                            // Fields are split on every comma, with no handling of quoted values.
                            List<string> item = row.Split(',').ToList();
                            rows.Add(item);
                        }

                        ReportUtils.WriteCSV(fileName, headerCSV, rows);
                    }
                }
                // The message depends only on the reply status, not on whether a file was written.
                if (licensePlateResponse != null && licensePlateResponse.StatusBody != null 
                && "true".Equals(licensePlateResponse.StatusBody.Status))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.ShowMessageBoxAsync(Resources.FileExportSuccessful, Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout);
                    });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.ShowMessageBoxAsync(Resources.FileExportFailed, Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, true);
                    });
                }
            });
        }
        catch (Exception ex)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                MessageBoxHub.ShowMessageBoxAsync(Resources.FileExportFailed, Resources.LicensePlateTitle, Constants.MessageLayoutType.OKLayout, null, true);
            });
            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
        }
    }

    private void OnSortType()
    {
    }

    #region IDisposable Support

    private bool _DisposedValue = false;

    /// <summary>
    /// Clears bound state and then releases child view models. The order matters:
    /// SelectedCountryFilter's setter still uses FilterLicensePlateVM, which ReleaseMemoryObject
    /// disposes afterwards.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_DisposedValue)
        {
            if (disposing)
            {
                // LicensePlateItemSelected is cleared before PreviewImage, so clearing the image
                // marks no row as edited.
                if (LicensePlateItems != null)
                    LicensePlateItems = null;
                if (LicensePlateItemSelected != null)
                    LicensePlateItemSelected = null;
                // Triggers OnServerItemSelectionChanged, which returns at once for a null name.
                AIServerSelectedItem = null;
                SelectedGroupFilter = null;
                SelectedCountryFilter = null;
                SelectedStateFilter = null;
                FilterButtonText = null;
                HeaderItems = null;
                PreviewImage = null;
                CurrentSortColumn = null;
                ReleaseMemoryObject();
            }
        }

        // The flag is set even when disposing is false, so later calls do nothing.
        _DisposedValue = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
