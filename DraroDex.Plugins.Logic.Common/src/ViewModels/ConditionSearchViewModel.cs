/*
 * Drives a WPF search panel for registered face watchlist entries: it turns the filter fields into
 * a list query, sends it to one or more AI servers, and fills FaceRegisteredList with items that
 * carry a decoded thumbnail. Results are split twice, first into pages that are shown one at a
 * time as the user scrolls, then each page into groups whose thumbnails are fetched in parallel on
 * thread-pool work items. The first page is built on a task started by SearchActionAsync, while a
 * dedicated thread preloads the next page into _LocalCacheFaceRegistered so LoadMoreFaceRegistered
 * only has to copy it in. _TotalResponse, _SeparateIndex, the page and cache lists and the run
 * flags are shared by all these threads, and ClearFaceRegistrationData runs before each new search
 * so they start from zero. Selection, matching on/off, delete and single-entry refresh act on the
 * loaded list, and SearchFaceSync reuses the same pipeline for one server with image features
 * requested.
 */
namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DraroDex.Plugins.Logic.Common.Common.Logs;
    using DraroDex.Plugins.Logic.Common.Common.Utitlity;
    using Domain.Models;
    using Domain.Request.Common;
    using Domain.Request.MatchingRequest;
    using Domain.Request.ThumbnailRequest;
    using Domain.Response.MatchingResponse;
    using Domain.Response.ThumbnailResponse;
    using DraroDex.Plugins.Logic.Common.Models.Class;
    using Models;
    using Properties;
    using Newtonsoft.Json;

    /// <summary>
    ///     Class Condition Search
    /// </summary>
    public class ConditionSearchViewModel : ViewModelBase, IDisposable
    {
        #region delegate

        /// <summary>
        ///     Delegate UpdateButtonClearCommand
        /// </summary>
        public delegate void OnHandleUpdateStatusButtonEventHandler();

        /// <summary>
        ///     Delegate DisableButtonSearchFaceRegistered
        /// </summary>
        public delegate void OnHandleDisableButtonEventHandler();

        /// <summary>
        ///     FaceRegistered
        /// </summary>
        /// <param name="faceRegisteredItem">faceRegisteredItem</param>
        public delegate void OnHandleSetWatchlistItemEventHandler(FaceRegisteredItem faceRegisteredItem);

        /// <summary>
        /// Handlers take no arguments; the event of this type is raised from the HasWatchlistResult
        /// setter.
        /// </summary>
        public delegate void OnHandleLoadBorderTitleEventHandler();

        #endregion

        #region handle event
        /// <summary>
        ///     Control for function UpdateStatusForControlsReadFace
        /// </summary>
        public event OnHandleUpdateStatusButtonEventHandler OnHandleUpdateStatusButton;

        /// <summary>
        ///     Control for function DisableButtonSearchFaceRegistered
        /// </summary>
        public event OnHandleDisableButtonEventHandler OnHandleDisableButton;

        /// <summary>
        ///     Control for function SetWatchlistItemToListView
        /// </summary>
        public event OnHandleSetWatchlistItemEventHandler OnHandleSetWatchlistItem;

        /// <summary>
        /// Raised with no arguments whenever HasWatchlistResult is assigned true, even if it was
        /// already true, since that setter does not compare the old and new values.
        /// </summary>
        public event OnHandleLoadBorderTitleEventHandler OnHandleLoadBorderTitle;
        #endregion

        #region Fields

        /// <summary>
        ///     Cancel search watchlist
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;

        /// <summary>
        ///     First Name
        /// </summary>
        private string _FirstName;

        /// <summary>
        ///     Last Name
        /// </summary>
        private string _LastName;

        /// <summary>
        ///     Age From List
        /// </summary>
        private ObservableCollection<string> _AgeFromList;

        /// <summary>
        ///     Age From
        /// </summary>
        private string _AgeFromItem;

        /// <summary>
        ///     Age To List
        /// </summary>
        private ObservableCollection<string> _AgeToList;

        /// <summary>
        ///     Age To
        /// </summary>
        private string _AgeToItem;

        /// <summary>
        ///     Gender Condition List
        /// </summary>
        private ObservableCollection<FaceMatchingGenderItem> _GenderConditionList;

        /// <summary>
        ///     Comments
        /// </summary>
        private string _Comments;

        /// <summary>
        ///     Matching Status List
        /// </summary>
        private ObservableCollection<FaceMatchingMatchingStatusItem> _MatchingStatusList;

        /// <summary>
        ///     Category Name Selected
        /// </summary>
        private string _CategoryName;

        /// <summary>
        ///     Category Name List
        /// </summary>
        private ObservableCollection<string> _CategoryList;

        /// <summary>
        ///     Category Index
        /// </summary>
        private int _CategoryItemSelected;

        /// <summary>
        ///     Button Search Name
        /// </summary>
        private string _SearchButtonName;

        /// <summary>
        ///     Total watchlist response
        /// </summary>
        private int _TotalResponse = 0;

        /// <summary>
        ///     Face Registered List
        /// </summary>
        private ObservableCollection<FaceRegisteredItem> _FaceRegisteredlist;

        /// <summary>
        ///     Check status Search Request
        /// </summary>
        private bool _IsLoadingDataFaceRegistered;

        /// <summary>
        ///     Number Registration Face
        /// </summary>
        private string _NumberRegistrationFace;

        /// <summary>
        ///     Display Watchlist Label
        /// </summary>
        private bool _IsShowWatchlistDefault = true;

        /// <summary>
        /// Is edit mode
        /// </summary>
        private bool _IsEditMode = true;

        /// <summary>
        ///     Display Watchlist Label Total Result
        /// </summary>
        private bool _IsShowTotalWatchlist = true;

        /// <summary>
        ///     Display Threshold Label
        /// </summary>
        private bool _IsShowThreshold = false;

        /// <summary>
        ///     Display Watchlist Label Result
        /// </summary>
        private bool _HasWatchlistResult = true;

        /// <summary>
        ///     Multi AI Server List
        /// </summary>
        private ObservableCollection<string> _MultiAIServerList;

        /// <summary>
        ///     AI Server selected item
        /// </summary>
        private string _AIServerSelectedItem;

        /// <summary>
        ///     Is Refresh FaceCategories
        /// </summary>
        private bool IsRefreshFaceCategories { get; set; } = true;

        /// <summary>
        ///     Is Face Search Filter
        /// </summary>
        private bool IsFaceSearchFilter = false;

        /// <summary>
        ///     Zoom Value
        /// </summary>
        private int _ZoomValue = 7;
        #endregion

        #region Properties
        /// <summary>
        ///     Command for Search Face Registered
        /// </summary>
        public ICommand SearchFaceRegisteredCommand { get; set; }

        /// <summary>
        ///     Command for Clear
        /// </summary>
        public ICommand ClearCommand { get; set; }

        /// <summary>
        ///     Command for FaceImage_PreviewMouseLeftButtonUp
        /// </summary>
        public ICommand FaceImagePreviewMouseLeftButtonUpCommand { get; set; }

        /// <summary>
        ///     Command for Enable Matching
        /// </summary>
        public ICommand EnableMatchingCommand { get; set; }

        /// <summary>
        ///     Command for Delete Face Registered
        /// </summary>
        public ICommand DeleteFaceRegisteredCommand { get; set; }

        /// <summary>
        ///     Command for Disable Matching
        /// </summary>
        public ICommand DisableMatchingCommand { get; set; }

        /// <summary>
        /// Cancel search token source to property
        /// </summary>
        public CancellationTokenSource CancelTokenSource
        {
            // SearchFaceRegistered replaces the source with a fresh one for every new search;
            // LoadMoreFaceRegistered and OpenThreadGetThumbnail read whichever source is current,
            // so cancelling it stops both the foreground page and the thumbnail work of the
            // preload.
            get => _CancelTokenSource;
            set => _CancelTokenSource = value;
        }

        /// <summary>
        ///     First Name
        /// </summary>
        public string FirstName
        {
            get => _FirstName;

            set
            {
                _FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        /// <summary>
        ///     Last Name
        /// </summary>
        public string LastName
        {
            get => _LastName;

            set
            {
                _LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        /// <summary>
        ///     Age From List
        /// </summary>
        public ObservableCollection<string> AgeFromList
        {
            get => _AgeFromList;

            set
            {
                _AgeFromList = value;
                OnPropertyChanged("AgeFromList");
            }
        }

        /// <summary>
        ///     Age From
        /// </summary>
        public string AgeFromItem
        {
            get => _AgeFromItem;

            set
            {
                _AgeFromItem = value;
                OnPropertyChanged("AgeFromItem");
            }
        }

        /// <summary>
        ///     Age To List
        /// </summary>
        public ObservableCollection<string> AgeToList
        {
            get => _AgeToList;

            set
            {
                _AgeToList = value;
                OnPropertyChanged("AgeToList");
            }
        }

        /// <summary>
        ///     Age To
        /// </summary>
        public string AgeToItem
        {
            get => _AgeToItem;

            set
            {
                _AgeToItem = value;
                OnPropertyChanged("AgeToItem");
            }
        }

        /// <summary>
        ///     Gender Condition List
        /// </summary>
        public ObservableCollection<FaceMatchingGenderItem> GenderConditionList
        {
            get => _GenderConditionList;

            set
            {
                _GenderConditionList = value;
                OnPropertyChanged("GenderConditionList");
            }
        }

        /// <summary>
        ///     Comments
        /// </summary>
        public string Comments
        {
            get => _Comments;

            set
            {
                _Comments = value;
                OnPropertyChanged("Comments");
            }
        }

        /// <summary>
        ///     Matching Status List
        /// </summary>
        public ObservableCollection<FaceMatchingMatchingStatusItem> MatchingStatusList
        {
            get => _MatchingStatusList;

            set
            {
                _MatchingStatusList = value;
                OnPropertyChanged("MatchingStatusList");
            }
        }

        /// <summary>
        ///     Category Name Selected
        /// </summary>
        public string CategoryName
        {
            get => _CategoryName;

            set
            {
                _CategoryName = value;
                OnPropertyChanged("CategoryName");
                // A typed category and a picked category exclude each other: setting a name resets
                // the picked index to -1. ChangedSelectionCategory writes the backing field
                // directly, so this does not run the CategoryItemSelected setter and clear the
                // name again.
                ChangedSelectionCategory();
            }
        }

        /// <summary>
        ///     Category Name List
        /// </summary>
        public ObservableCollection<string> CategoryList
        {
            get => _CategoryList;

            set
            {
                _CategoryList = value;
                OnPropertyChanged("CategoryList");
            }
        }

        /// <summary>
        ///     Category Index
        /// </summary>
        public int CategoryItemSelected
        {
            get => _CategoryItemSelected;

            set
            {
                _CategoryItemSelected = value;
                OnPropertyChanged("CategoryItemSelected");
                // Picking an index clears any typed category name through the backing field for
                // the same reason; SetParameterSearchRequest then sends the picked entry with an
                // equal comparison instead of the typed name with like.
                ChangedNameCategory();
            }
        }

        /// <summary>
        ///     Button Search Name
        /// </summary>
        public string SearchButtonName
        {
            get => _SearchButtonName;

            set
            {
                _SearchButtonName = value;
                OnPropertyChanged("SearchButtonName");
            }
        }

        /// <summary>
        ///     Face Registered List
        /// </summary>
        public ObservableCollection<FaceRegisteredItem> FaceRegisteredList
        {
            get => _FaceRegisteredlist;

            set
            {
                _FaceRegisteredlist = value;
                OnPropertyChanged("FaceRegisteredList");
            }
        }

        /// <summary>
        ///     Check status Search Request return
        /// </summary>
        public bool IsLoadingDataFaceRegistered
        {
            get => _IsLoadingDataFaceRegistered;
            set
            {
                _IsLoadingDataFaceRegistered = value;
                OnPropertyChanged("IsLoadingDataFaceRegistered");
                // False means a search or page load has finished, so the view re-evaluates its
                // buttons; true lets it disable them while the request runs. SearchActionAsync
                // assigns true from inside its worker task, so handlers are also called from that
                // worker thread.
                if (!_IsLoadingDataFaceRegistered)
                {
                    OnHandleUpdateStatusButton?.Invoke();
                }
                else
                {
                    OnHandleDisableButton?.Invoke();
                }
            }
        }

        /// <summary>
        ///     Number Registration Face
        /// </summary>
        public string NumberRegistrationFace
        {
            get => _NumberRegistrationFace;

            set
            {
                _NumberRegistrationFace = value;
                OnPropertyChanged("NumberRegistrationFace");
            }
        }

        /// <summary>
        ///     Display Watchlist Label Result
        /// </summary>
        public bool IsShowWatchlistDefault
        {
            get => _IsShowWatchlistDefault;
            set
            {
                _IsShowWatchlistDefault = value;
                OnPropertyChanged("IsShowWatchlistDefault");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is edit mode
        /// </summary>
        public bool IsEditMode
        {
            get => _IsEditMode;
            set
            {
                _IsEditMode = value;
                OnPropertyChanged("IsEditMode");
            }
        }
        /// <summary>
        ///     Display Watchlist Label Total Result
        /// </summary>
        public bool IsShowTotalWatchlist
        {
            get => _IsShowTotalWatchlist;
            set
            {
                _IsShowTotalWatchlist = value;
                OnPropertyChanged("IsShowTotalWatchlist");
            }
        }

        /// <summary>
        ///     Display Threshold Label
        /// </summary>
        public bool IsShowThreshold
        {
            get => _IsShowThreshold;
            set
            {
                _IsShowThreshold = value;
                OnPropertyChanged("IsShowThreshold");
            }
        }

        /// <summary>
        ///     Display Watchlist Label Result
        /// </summary>
        public bool HasWatchlistResult
        {
            get => _HasWatchlistResult;
            set
            {
                _HasWatchlistResult = value;
                OnPropertyChanged("HasWatchlistResult");
                // Only a true value notifies the title border; assigning false updates the binding
                // but raises no event.
                if (value)
                {
                    OnHandleLoadBorderTitle?.Invoke();
                }
            }
        }

        /// <summary>
        ///     SysnFace Retry Count
        /// </summary>
        private int _GetSyncFaceRetryCount = 0;

        /// <summary>
        ///     Count number of request
        /// </summary>
        public int _TotalResponseSysnFace = 0;


        /// <summary>
        ///     Multi AI Server List
        /// </summary>
        public ObservableCollection<string> MultiAIServerList
        {
            get => _MultiAIServerList;

            set
            {
                _MultiAIServerList = value;
                OnPropertyChanged("MultiAIServerList");
            }
        }

        /// <summary>
        ///     AI Server selected item
        /// </summary>
        public string AIServerSelectedItem
        {
            get => _AIServerSelectedItem;

            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged("AIServerSelectedItem");

                // ClearConditionSearch turns IsRefreshFaceCategories off around its own
                // assignment, so resetting the filters to the first server does not reload the
                // categories from that server.
                if (this.IsRefreshFaceCategories)
                {
                    this.RefreshFaceCategories();
                }
            }
        }

        /// <summary>
        ///     Zoom Value Face Watchlist
        /// </summary>
        public int ZoomValue
        {
            get => _ZoomValue;
            set
            {
                // Only stores the slider step; thumbnail sizes change when AutoResponsiveListView
                // runs, which maps a step v to a zoom of (v - 2) / 10, so the default 7 gives 0.5.
                _ZoomValue = value;
                OnPropertyChanged("ZoomValue");
            }
        }

        /// <summary>
        /// Client To SysnFace
        /// </summary>
        public DefaultClientApi ClientToSysnFace { get; set; } = null;
        /// <summary>
        /// IsLoadingDataFaceExport
        /// </summary>
        public bool IsLoadingDataFaceExport { get; set; } = false;

        /// <summary>
        /// TotalResult
        /// </summary>
        public string TotalResult = string.Format(Resources.SyncFacewatchlist_GetResult, 0, string.Format("{0}/1000", 0));

        #endregion

        #region LocalCache

        /// <summary>
        /// Local MultiThread Logs
        /// </summary>
        private ConcurrentDictionary<string, StringBuilder> _LocalMultiThreadLogs = new ConcurrentDictionary<string, StringBuilder>();

        /// <summary>
        /// Local Face Registered MultiThread
        /// </summary>
        private readonly ConcurrentDictionary<string, FaceRegisteredItem> _LocalFaceRegisteredMultiThread =
            new ConcurrentDictionary<string, FaceRegisteredItem>();

        /// <summary>
        /// Local cache of face registered lists
        /// </summary>
        private List<List<FaceRegisteredItem>> _LocalCacheFaceRegistered = new List<List<FaceRegisteredItem>>();

        /// <summary>
        /// Local Face Response List
        /// </summary>
        private List<List<SectionFaceGetResponseItem>> _LocalFaceResponseList = new List<List<SectionFaceGetResponseItem>>();

        /// <summary>
        /// Separate Index
        /// </summary>
        private int _SeparateIndex = 0;
        #endregion

        /// <summary>
        ///     Constructor Condition Search
        /// </summary>
        public ConditionSearchViewModel()
        {
            // Fills the backing fields directly, so no change notifications and no category
            // refresh fire while the object is being built.
            InitializeDefault();
            // Reads the shared attribute settings once; the resulting age and gender visibility
            // controls both the view and whether those fields go into the query.
            GetFaceAttributeSetting();

            // Command
            SearchFaceRegisteredCommand = new RelayCommand<object>(param => true, async param => await SearchFaceRegistered(param));
            // Every command's can-execute predicate returns true; button enabling is handled
            // through the OnHandleUpdateStatusButton and OnHandleDisableButton events instead.
            ClearCommand = new RelayCommand<object>(param => true, param => ClearConditionSearch());
            FaceImagePreviewMouseLeftButtonUpCommand = new RelayCommand<object>(param => true, param => FaceImagePreviewMouseLeftButtonUp(param));
            // The enable and disable commands share MatchingStatusChanged and differ only in the
            // flag, which is applied to every selected entry.
            EnableMatchingCommand = new RelayCommand<object>(param => true, param => MatchingStatusChanged(true));
            DisableMatchingCommand = new RelayCommand<object>(param => true, param => MatchingStatusChanged(false));
            // Deletion goes through a confirmation dialog first; the command parameter is not
            // used.
            DeleteFaceRegisteredCommand = new RelayCommand<object>(param => true, param => DeleteFaceRegisteredItem());
        }

        #region Method
        /// <summary>
        ///     Initialize for AI Servers
        /// </summary>
        /// <param name="multiAIServers">Selection AI Servers</param>
        public void InitializeMultiAIServers(List<string> multiAIServers)
        {
            // A null list leaves the current server list as it is. Names are ordered by their
            // trimmed, lower-cased form, so " b" and "A" end up as "A" then " b", while the stored
            // names keep their original spelling and spaces.
            if (multiAIServers != null)
            {
                multiAIServers = multiAIServers.OrderBy(a => a.ToString().Trim().ToLower()).ToList();
                MultiAIServerList = new ObservableCollection<string>(multiAIServers);
                if (MultiAIServerList != null && MultiAIServerList.Any())
                {
                    // Selecting the first server goes through the AIServerSelectedItem setter, so
                    // unless refresh is suppressed it also reloads CategoryList for that server.
                    AIServerSelectedItem = MultiAIServerList[0];
                }
            }
        }

        /// <summary>
        ///     Initialise default
        /// </summary>
        private void InitializeDefault()
        {
            // Each list is created only while its field is still null; the first entry of both age
            // lists is "-", meaning no bound on that side of the range.
            if (_AgeFromList == null)
            {
                _AgeFromList = new ObservableCollection<string>
                {
                    "-", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100+"
                };

                // Starting both ends on "-" means a fresh panel sends no age condition.
                _AgeFromItem = _AgeFromList[0];
            }

            if (_AgeToList == null)
            {
                // The upper bounds end in 9 so that a from value and the matching to value cover a
                // whole decade, for example 20 to 29.
                _AgeToList = new ObservableCollection<string>
                {
                    "-", "9", "19", "29", "39", "49", "59", "69", "79", "89", "99"
                };

                _AgeToItem = _AgeToList[0];
            }

            if (_GenderConditionList == null)
            {
                // Exactly one entry starts checked, the Arbitrary one, which
                // SetParameterSearchRequest treats as no gender filter; GenderValueRequest holds
                // the enum name that is lower-cased into the query.
                _GenderConditionList = new ObservableCollection<FaceMatchingGenderItem>
                {
                    new FaceMatchingGenderItem
                    {
                        IsChecked = false,
                        GenderName = Resources.Male,
                        GenderValueRequest = Constants.GenderValue.Male.ToString()
                    },
                    new FaceMatchingGenderItem
                    {
                        IsChecked = false,
                        GenderName = Resources.Female,
                        GenderValueRequest = Constants.GenderValue.Female.ToString()
                    },
                    new FaceMatchingGenderItem
                    {
                        IsChecked = true,
                        GenderName = Resources.Arbitrary,
                        GenderValueRequest = Constants.GenderValue.Arbitrary.ToString()
                    }
                };
            }

            if (_CategoryList == null)
            {
                _CategoryList = new ObservableCollection<string>();
                // The shared FaceCategories list may still be null when the panel is built; the
                // category list then starts empty until RefreshFaceCategories fills it.
                if (AIPluginViewModel.FaceCategories != null)
                {
                    foreach (var item in AIPluginViewModel.FaceCategories)
                    {
                        _CategoryList.Add(item);
                    }
                }

                // -1 means nothing picked from the list; SetParameterSearchRequest only indexes
                // CategoryList when the value is not -1.
                _CategoryItemSelected = -1;
            }

            if (_MatchingStatusList == null)
            {
                // As with gender, Arbitrary starts checked so no matching-status condition is
                // sent; SetParameterSearchRequest picks the checked entry with First and relies on
                // one being checked.
                _MatchingStatusList = new ObservableCollection<FaceMatchingMatchingStatusItem>
                {
                    new FaceMatchingMatchingStatusItem
                    {
                        IsChecked = false,
                        MatchingName = Resources.DisplayTextFaceOn
                    },
                    new FaceMatchingMatchingStatusItem
                    {
                        IsChecked = false,
                        MatchingName = Resources.DisplayTextFaceOff
                    },
                    new FaceMatchingMatchingStatusItem
                    {
                        IsChecked = true,
                        MatchingName = Resources.Arbitrary
                    }
                };
            }

            // default button search cancel
            _SearchButtonName = Resources.SearchWatchlist;

            // The result collection is created once here; the search methods afterwards clear and
            // refill the same instance.
            if (_FaceRegisteredlist == null)
            {
                _FaceRegisteredlist = new ObservableCollection<FaceRegisteredItem>();
            }

            // Shows 0/0 after the read title until a search runs.
            SetNumberDisplayText(0, 0);

            if (_MultiAIServerList == null)
            {
                // Until InitializeMultiAIServers or InitDefaultConditionalSearch supplies names,
                // the list holds one empty entry, which GetMultiAIServerForInformationWindow
                // filters out.
                _MultiAIServerList = new ObservableCollection<string> { string.Empty };
            }
        }

        /// <summary>
        /// Insert new category at the top of the category list
        /// </summary>
        /// <param name="newCategory">new category</param>
        public void InsertNewCategory(string newCategory)
        {
            // Blank or whitespace-only names are ignored.
            if (string.IsNullOrWhiteSpace(newCategory))
            {
                return;
            }

            if (CategoryList != null)
            {
                // The duplicate check ignores case and surrounding spaces, so " Staff " is
                // rejected when "staff" exists; a name that passes is inserted untrimmed.
                var isExisted = CategoryList.Any(a => a.Trim().ToLower().Equals(newCategory.Trim().ToLower()));
                if (isExisted)
                {
                    return;
                }

                // Index 0 puts the newest category at the top of the list.
                CategoryList.Insert(0, newCategory);
            }
        }

        /// <summary>
        /// 検索機能に使うリストを全て削除する
        /// </summary>
        public void ClearFaceRegistrationData()
        {
            // Resets everything a previous search left behind: the shown entries, the page index
            // and the running total, before a new search begins.
            FaceRegisteredList.Clear();
            _SeparateIndex = 0;
            _TotalResponse = 0;
            SearchButtonName = Resources.SearchWatchlist;

            // The preload thread is stopped first, then the page cache, the per-group results and
            // the collected logs it works with are emptied.
            StopThreadGetFaceRegistered();
            _LocalCacheFaceRegistered.Clear();
            _LocalFaceRegisteredMultiThread.Clear();
            _LocalMultiThreadLogs.Clear();
            SetNumberDisplayText(0, 0);
        }

        /// <summary>
        /// Load more Face registered list
        /// </summary>
        public async Task LoadMoreFaceRegistered()
        {
            // Called when the list scrolls to its end; nothing happens while a load is running,
            // after the user cancelled, or once every result counted in _TotalResponse is shown.
            if (!ValidFaceRegisteredListLoadMore())
            {
                return;
            }

            // scrollFlag true makes the request copy the preloaded page from the cache instead of
            // querying the servers again.
            await SearchActionAsync(_CancelTokenSource.Token, true);
        }

        /// <summary>
        /// Valid FaceRegistereListLoadMore
        /// </summary>
        /// <returns>true/false</returns>
        private bool ValidFaceRegisteredListLoadMore()
        {
            // Example: 50 entries shown of 120, no load running and no cancel gives true; 120 of
            // 120 gives false.
            return !IsLoadingDataFaceRegistered && !IsCancelSearchRequest && FaceRegisteredList.Count < _TotalResponse;
        }

        /// <summary>
        ///     Search Face Registered
        /// </summary>
        public async Task SearchFaceRegistered(object param = null)
        {
            try
            {
                if (param != null)
                {
                    Button searchButton = (Button)param;
                    searchButton.Margin = new Thickness(5, 0, 0, 0);
                }

                // validate input from and to in case input textbox
                if (IsVisibleAge)
                {
                    // The range is only checked when both ends are set; "-" on either side leaves
                    // that side open and needs no comparison.
                    if (!string.IsNullOrEmpty(AgeFromItem) && !AgeFromItem.Equals("-") && !string.IsNullOrEmpty(AgeToItem) && !AgeToItem.Equals("-"))
                    {
                        // A from value that is not a plain number also fails here: "100+" with a
                        // to value of "99" shows the invalid range message, as does "30" with
                        // "29".
                        if (!int.TryParse(AgeFromItem, out var fromAge) || Convert.ToInt32(AgeFromItem) > Convert.ToInt32(AgeToItem))
                        {
                            MessageBoxHub.ShowDialog(Resources.InvalidAgeRangeMessage);
                            return;
                        }
                    }
                }

                // Only changes HasWatchlistResult when the default label is hidden; with
                // IsShowWatchlistDefault at its initial true this call has no effect.
                FaceRegisteredSearchResult(true);

                // The same command starts and cancels: while a load is running the button reads
                // Cancel and a click ends up in this branch.
                if (IsLoadingDataFaceRegistered)
                {
                    // Cancelling the token stops the page worker between groups and the queued
                    // thumbnail work items; the preload thread is then stopped directly.
                    _CancelTokenSource.Cancel();

                    StopThreadGetFaceRegistered();
                    IsLoadingDataFaceRegistered = false;
                    SearchButtonName = Resources.SearchWatchlist;

                    // IsCancelSearchRequest blocks LoadMoreFaceRegistered and any new background
                    // preload until the next fresh search clears it.
                    IsCancelSearchRequest = true;
                }
                else
                {
                    // A fresh search starts from an empty list and a new token source, so a token
                    // cancelled by an earlier click does not stop this one.
                    ClearFaceRegistrationData();
                    _CancelTokenSource = new CancellationTokenSource();
                    IsCancelSearchRequest = false;
                    // Returns once the first page is shown; later pages arrive through
                    // LoadMoreFaceRegistered.
                    await SearchActionAsync(_CancelTokenSource.Token);

                    // responsive face watchlist
                    AutoResponsiveListView();

                    // The flag is reset inside the search task before the request, so it reports
                    // failures from this search's own server calls.
                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        MessageBoxHub.ShowDialog(Resources.ConnectToServerErrorMessage);
                    }
                    else
                    {
                        // result to display message dialog
                        if (!IsCancelSearchRequest && (FaceRegisteredList == null || FaceRegisteredList.Count == 0))
                        {
                            // The no-results dialog is skipped after a cancel, because an empty
                            // list is then expected.
                            MessageBoxHub.ShowDialog(Resources.NoResultMatchingSearchMessage, string.Empty, Constants.MessageLayoutType.OKLayout, null, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown inside the search task and rethrown by its
                // await, are logged and not shown to the user.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        ///     Seearch action
        /// </summary>
        /// <param name="token">token</param>
        /// <returns>Task</returns>
        private async Task<Task> SearchActionAsync(CancellationToken token, bool scrollFlag = false)
        {
            // change button name from 'search' to 'cancel'
            SearchButtonName = Resources.Cancel;

            // The server calls block, so the search runs on a thread-pool task and the awaiting UI
            // code stays responsive.
            Task result = Task.Factory.StartNew(() =>
            {
                // If the user cancelled before the task started, nothing is requested and the
                // method only resets the button text and loading flag.
                if (!IsCancelSearchRequest)
                {
                    BaseClientApi.HasExceptionErrorRequest = false;
                    // Setting the flag here raises OnHandleDisableButton from the worker thread.
                    IsLoadingDataFaceRegistered = true;
                    SearchFaceRegisteredRequest(token, scrollFlag); // request server 
                }
            });
            await result;
            // Once the task ends the button reads Search again, and setting loading to false
            // raises OnHandleUpdateStatusButton.
            SearchButtonName = Resources.SearchWatchlist;
            IsLoadingDataFaceRegistered = false;
            // Returns the finished inner task itself, so a caller that awaits this method receives
            // that task as its result.
            return result;
        }

        /// <summary>
        ///     Search face incharge watchlist
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="scrollFlag">scroll Flag</param>
        private void SearchFaceRegisteredRequest(CancellationToken token, bool scrollFlag = false)
        {
            // A token already cancelled skips both the query and the background preload.
            if (token.IsCancellationRequested)
            {
                return;
            }

            // search from the first time
            if (!scrollFlag)
            {
                // The first page is always index 0; _SeparateIndex is reset to match because
                // GetFaceRegisteredFromSearchResult reads the page at _SeparateIndex.
                const int indexRequest = 0;
                _SeparateIndex = 0;

                //  Define the parameter conditions for the search request
                GetMatchingRequests request = SetParameterSearchRequest();

                // API request search face registered to another servers
                if (RequestApi.GetInstance().ClientAPIByServer != null)
                {
                    // Return result when agregate all element response items
                    var faceResponseItems = new List<SectionFaceGetResponseItem>();

                    // Each server task adds its own list under its own name, so results are
                    // collected without a lock and a server that returns no list simply has no
                    // entry.
                    ConcurrentDictionary<string, List<SectionFaceGetResponseItem>> faceResponseItemsByAIServer =
                        new ConcurrentDictionary<string, List<SectionFaceGetResponseItem>>();
                    var tasks = new List<Task>();

                    // List DefaultClientApi by server name
                    foreach (var serverName in RequestApi.GetInstance().ClientAPIByServer.Select(x => x.Key))
                    {
                        // favorite plugin (console: only select server source at right panel)
                        if (!string.IsNullOrEmpty(_AIServerSelectedItem) && serverName != _AIServerSelectedItem)
                        {
                            // When a server is picked in the panel every other server is skipped;
                            // an empty selection lets every known server through to the next
                            // check.
                            continue;
                        }

                        // A server must also appear in MultiAIServerList, compared trimmed and
                        // case-insensitively, so clients the panel does not list are never
                        // queried.
                        if (!MultiAIServerList.Any(a => a.Trim().ToLower().Equals(serverName.Trim().ToLower())))
                        {
                            continue;
                        }

                        // Create tasks for each calling Faceregisterted for each server
                        tasks.Add(Task.Factory.StartNew(() =>
                        {
                            // Check watchlist await from elements AI Server 
                            var response = ResponseWrapper.GetFaceRegisteredFromServer(request, serverName);
                            // A missing response, body or list leaves this server out of the
                            // merge.
                            if (response != null && response.ResultBody != null && response.ResultBody.MatchingList != null)
                            {
                                // Setting AI Server from pass to child element
                                foreach (var item in response.ResultBody.MatchingList)
                                {
                                    // Entries are stamped with their server so thumbnail, update
                                    // and delete calls later go to the server that owns each
                                    // entry.
                                    item.MultiAIServerName = serverName;
                                }

                                faceResponseItemsByAIServer.TryAdd(serverName, response.ResultBody.MatchingList);
                            }
                        }));
                    }

                    // wait for all task are completed
                    Task.WaitAll(tasks.ToArray());

                    // The merge order follows the dictionary, not the server order;
                    // SeparateFaceRegisteredList sorts by NoNumber afterwards.
                    foreach (var faceResponseItem in faceResponseItemsByAIServer.Values)
                    {
                        faceResponseItems.AddRange(faceResponseItem);
                        // _TotalResponse is the number of entries the servers returned, for
                        // example 80 from one and 40 from another give 120;
                        // ClearFaceRegistrationData zeroed it before the search.
                        _TotalResponse += faceResponseItem.Count;
                    }

                    // Splits the merged results into pages of GetSeparateFaceMatchingConfig
                    // entries, for example 120 results with a page size of 50 give pages of 50, 50
                    // and 20.
                    _LocalFaceResponseList = SeparateFaceRegisteredList(faceResponseItems);
                    // Must be true before building the page, since OpenThreadGetThumbnail and
                    // ProcesOneItem skip their work while it is false.
                    _IsGettingFaceItemThreadRunning = true;
                    List<List<FaceRegisteredItem>> results = GetFaceRegisteredFromSearchResult(token, indexRequest);
                    if (results != null)
                    {
                        foreach (var resultItems in results)
                        {
                            // Each group is read out of a concurrent dictionary whose order is not
                            // defined, so it is sorted by NoNumber before being shown.
                            var items = resultItems.OrderBy(item => item.NoNumber).ToList();

                            if (token.IsCancellationRequested)
                            {
                                // Both run flags are cleared so pending thumbnail work stops, and
                                // the method returns without starting a preload.
                                _IsGettingFaceItemThreadRunning = false;
                                _IsGettingThumbnail = false;
                                return;
                            }

                            // All groups of the first page have already been built; they are
                            // appended one group at a time on the UI thread.
                            UpdateFaceRegisteredList(token, items);
                        }
                    }

                    _IsGettingFaceItemThreadRunning = false;
                }
            }
            else // Scroll down until down end the listview
            {
                // A scroll load only uses the page the preload thread prepared, waiting for that
                // thread if it is still running.
                FillFaceRegisteredFromCache(token);
            }

            // Runs after both the first search and each scroll load, so while more results remain
            // the page after the one just shown is prepared in the background.
            StartBackgroundProcess(token);
        }

        /// <summary>
        /// start Background task
        /// </summary>
        private void StartBackgroundProcess(CancellationToken token)
        {
            var isOpenThreadGetFaceRegistered = false;
            // More results than shown and no cancel means another page exists; for example 50 of
            // 120 shown starts the thread that builds the second page.
            if (FaceRegisteredList.Count < _TotalResponse && !IsCancelSearchRequest)
            {
                StartThreadGetFaceRegistered(token);
                isOpenThreadGetFaceRegistered = true;
            }

            // With nothing left to load, the page lists and caches are dropped so their entries
            // and images are no longer held here.
            if (!isOpenThreadGetFaceRegistered)
            {
                _LocalFaceResponseList.Clear();
                _LocalCacheFaceRegistered.Clear();
                _LocalFaceRegisteredMultiThread.Clear();
            }
        }

        /// <summary>
        /// Create Face Registered Item
        /// </summary>
        /// <param name="item">item</param>
        /// <param name="thumbnailResponse">thumbnailResponse</param>
        /// <param name="imageIDThumbnail">imageIDThumbnail</param>
        /// <returns>FaceRegisteredItem</returns>
        private FaceRegisteredItem CreateFaceRegistered(SectionFaceGetResponseItem item, ThumbnailResponse thumbnailResponse, string imageIDThumbnail)
        {
            try
            {
                // An entry without a representative thumbnail produces no item; ProcesOneItem then
                // leaves it out of the page, while _TotalResponse still counts it.
                if (thumbnailResponse == null || thumbnailResponse.ResultBody == null || string.IsNullOrEmpty(thumbnailResponse.ResultBody.ThumbnailImage))
                {
                    return null;
                }

                // FaceName is the first name, a space and the last name, EnableMatching is true
                // only for the exact status "enable", and the image list reuses the thumbnail
                // already fetched for the representative image.
                var faceRegistered = new FaceRegisteredItem()
                {
                    MultiAIServerName = item.MultiAIServerName,
                    MatchingListId = item.matchingListId,
                    FaceName = $"{item.FirstName} {item.LastName}",
                    LastName = item.LastName,
                    FirstName = item.FirstName,
                    Age = item.Age,
                    Remarks = item.Remarks,
                    Category = item.Category,
                    MatchingStatus = item.MatchingStatus,
                    Gender = item.Gender,
                    Similarity = item.Similarity,
                    IsSelected = false,
                    ExpiredDate = item.ExpireDate,
                    DeleteType = item.DeleteType,
                    EnableMatching = "enable".Equals(item.MatchingStatus),
                    IsEditMode = IsEditMode,
                    NoNumber = item.NoNumber,
                    ImageIdList = this.CreateImageIdList(item.ImageIDList, item.MultiAIServerName, thumbnailResponse.ResultBody.ThumbnailImage, imageIDThumbnail),
                    FaceImage = BaseViewModel.Base64ToImage(thumbnailResponse.ResultBody.ThumbnailImage),
                    Base64FaceImage = thumbnailResponse.ResultBody.ThumbnailImage,
                    FontSize = 12
                };

                return faceRegistered;
            }
            catch (Exception ex)
            {
                // Any exception while building is logged and yields null, which drops the entry
                // the same way as a missing thumbnail.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Update face registered
        /// </summary>
        /// <param name="item">Face item</param>
        private void UpdateFaceRegistered(SectionFaceGetResponseItem item)
        {
            // Update info to current watchlist after action edit x save watchlist result to local
            if (FaceRegisteredList != null)
            {
                // Only the first loaded entry with this MatchingListId is updated; its selection,
                // size and edit mode are left as they are.
                var faceRegister = FaceRegisteredList.FirstOrDefault(x =>
                    x.MatchingListId.Equals(item.matchingListId));

                if (faceRegister != null)
                {
                    faceRegister.MatchingListId = item.matchingListId;
                    faceRegister.FaceName = $"{item.FirstName} {item.LastName}";
                    faceRegister.LastName = item.LastName;
                    faceRegister.FirstName = item.FirstName;
                    faceRegister.Age = item.Age;
                    faceRegister.Remarks = item.Remarks;
                    faceRegister.Category = item.Category;
                    faceRegister.MatchingStatus = item.MatchingStatus;
                    faceRegister.Gender = item.Gender;
                    faceRegister.Similarity = item.Similarity;
                    faceRegister.ExpiredDate = item.ExpireDate;
                    faceRegister.DeleteType = item.DeleteType;
                    faceRegister.EnableMatching = "enable".Equals(item.MatchingStatus);

                    // updated image list
                    faceRegister.ImageIdList.Clear();
                    // Every image's thumbnail is fetched again from the entry's server, unlike the
                    // first load, which reuses the representative thumbnail.
                    faceRegister.ImageIdList = this.CreateImageIdListUpdate(item.ImageIDList, item.MultiAIServerName);
                    // The representative image is the one whose ImageRepresentive equals the
                    // lower-cased Yes enum name; if no image is marked, the previous face image is
                    // kept.
                    var imageIdItem = faceRegister.ImageIdList.FirstOrDefault(a => Constants.YesNo.Yes.ToString().ToLower().Equals(a.ImageRepresentive));
                    if (imageIdItem != null)
                    {
                        faceRegister.FaceImage = BaseViewModel.Base64ToImage(imageIdItem.Base64ThumbnailResponse);
                        faceRegister.Base64FaceImage = imageIdItem.Base64ThumbnailResponse;
                    }
                }
            }
        }

        /// <summary>
        /// Create Image Id List
        /// </summary>
        /// <param name="imageIdListResult">imageIdListResult</param>
        /// <param name="serverName">serverName</param>
        /// <param name="thumbnailBase64">thumbnailBase64</param>
        /// <param name="imageIDThumbnail">imageIDThumbnail</param>
        /// <returns>List FaceImageIdItem</returns>
        private List<FaceImageIdItem> CreateImageIdList(List<ImageIDListResponse> imageIdListResult, string serverName, string thumbnailBase64, string imageIDThumbnail)
        {
            List<FaceImageIdItem> imageIdList = new List<FaceImageIdItem>();

            try
            {
                // A null list gives an empty list rather than null, so callers can enumerate the
                // result directly.
                if (imageIdListResult == null)
                {
                    return imageIdList;
                }

                // One FaceImageIdItem per image in response order, with its face box, keys,
                // feature and norm copied across.
                foreach (var item in imageIdListResult)
                {
                    var imageInfo = new FaceImageIdItem
                    {
                        FaceCoordinateX = item.FaceCoordinateX,
                        FaceCoordinateY = item.FaceCoordinateY,
                        FaceWidth = item.FaceWidth,
                        FaceHeight = item.FaceHeight,
                        ImageId = item.ImageID,
                        ImageRepresentive = item.ImageRepresentive,
                        ThumbnailKey = item.ThumbnailKey,
                        Feature = item.Feature,
                        L2_norm = item.L2Norm
                    };

                    // active only when watchlist change name/remark/status.
                    if (imageIDThumbnail == item.ImageID
                        && !string.IsNullOrEmpty(thumbnailBase64)
                        && Utilities.ValidBase64String(thumbnailBase64))
                    {
                        // The representative image was already fetched by ProcesOneItem, so its
                        // base64 text is reused instead of a second request.
                        imageInfo.Base64ThumbnailResponse = thumbnailBase64;
                    }
                    else if (!string.IsNullOrEmpty(item.ThumbnailKey)) // active load all watchlist
                    {
                        // Every other image with a thumbnail key costs one blocking request to the
                        // entry's server; an empty reply leaves Base64ThumbnailResponse unset.
                        GetThumbnailRequest requestThumbnail = new GetThumbnailRequest
                        {
                            ThumbnailKey =
                                       ResponseWrapper.SetThumbnailKeyRequest(item.ThumbnailKey)
                        };

                        string thumbnailString = ResponseWrapper.GetThumbnailImageToBase64(requestThumbnail, serverName, Constants.SystemType.Vehicle);

                        if (!string.IsNullOrEmpty(thumbnailString))
                        {
                            imageInfo.Base64ThumbnailResponse = thumbnailString;
                        }
                    }

                    imageIdList.Add(imageInfo);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                // On an exception the partly built list is discarded, so callers get either every
                // image or none.
                imageIdList.Clear();
            }

            return imageIdList;
        }

        /// <summary>
        /// Update Image Id List
        /// </summary>
        /// <param name="imageIdListResult">imageIdListResult</param>
        /// <param name="mutiAIServerName">mutiAIServerName</param>
        /// <returns>List FaceImageIdItem</returns>
        private List<FaceImageIdItem> CreateImageIdListUpdate(List<ImageIDListResponse> imageIdListResult
            , string mutiAIServerName)
        {
            List<FaceImageIdItem> imageIdList = new List<FaceImageIdItem>();

            try
            {
                if (imageIdListResult == null)
                {
                    return imageIdList;
                }

                foreach (var item in imageIdListResult)
                {
                    var imageInfo = new FaceImageIdItem()
                    {
                        FaceCoordinateX = item.FaceCoordinateX,
                        FaceCoordinateY = item.FaceCoordinateY,
                        FaceWidth = item.FaceWidth,
                        FaceHeight = item.FaceHeight,
                        ImageId = item.ImageID,
                        ImageRepresentive = item.ImageRepresentive,
                        ThumbnailKey = item.ThumbnailKey,
                        Feature = item.Feature,
                        L2_norm = item.L2Norm
                    };

                    // Used when refreshing one entry: every image with a key is fetched, and only
                    // strings that pass ValidBase64String are kept.
                    if (!string.IsNullOrEmpty(item.ThumbnailKey))
                    {
                        GetThumbnailRequest requestThumbnail = new GetThumbnailRequest
                        {
                            ThumbnailKey =
                                       ResponseWrapper.SetThumbnailKeyRequest(item.ThumbnailKey)
                        };

                        string thumbnailString = ResponseWrapper.GetThumbnailImageToBase64(requestThumbnail, mutiAIServerName, Constants.SystemType.Vehicle);

                        if (!string.IsNullOrEmpty(thumbnailString) && Utilities.ValidBase64String(thumbnailString))
                        {
                            imageInfo.Base64ThumbnailResponse = thumbnailString;
                        }
                    }

                    imageIdList.Add(imageInfo);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                // As in CreateImageIdList, an exception returns an empty list rather than a
                // partial one.
                imageIdList.Clear();
            }

            return imageIdList;
        }
        #region #Local Method

        /// <summary>
        /// Set the condition search parameters to the GetMatchingRequests object
        /// </summary>
        /// <param name="matchingListId">MatchingListId detail</param>
        /// <returns>GetMatchingRequests</returns>
        private GetMatchingRequests SetParameterSearchRequest(string matchingListId = null, bool isSyncFace = false)
        {
            // Set parameter to list object SectionFaceItemGetRequest
            GetMatchingRequests request = new GetMatchingRequests
            {
                SectionFace = new SectionFaceGetRequest
                {
                    SearchType = "list",
                    Cond = new List<SectionFaceItemGetRequest>()
                }
            };

            // Only SearchFaceRegisteredSync passes isSyncFace, so only that path asks the server
            // to include image features.
            if (isSyncFace)
            {
                // request feature image
                request.SectionFace.ImageFeature = "on";
            }

            // con't identified
            SectionFaceItemGetRequest cond = null;

            // condition search with matching_list_id to details
            if (!string.IsNullOrEmpty(matchingListId))
            {
                // A detail lookup sends just this one condition; every filter field in the panel
                // is ignored.
                cond = new SectionFaceItemGetRequest
                {
                    ColumnSearch = "matching_list_id",
                    Comp = "equal",
                    OptionSearch = "and",
                    Value = matchingListId
                };

                request.SectionFace.Cond.Add(cond);
            }
            else // condition search with many options
            {
                // FirstName
                if (!string.IsNullOrWhiteSpace(FirstName))
                {
                    // All conditions are joined with "and", so each filled field narrows the
                    // result; names, remarks and a typed category use "like" with the trimmed
                    // text.
                    cond = new SectionFaceItemGetRequest
                    {
                        ColumnSearch = "first_name",
                        Comp = "like",
                        OptionSearch = "and",
                        Value = FirstName.Trim()
                    };

                    request.SectionFace.Cond.Add(cond);
                }

                // LastName
                if (!string.IsNullOrWhiteSpace(LastName))
                {
                    cond = new SectionFaceItemGetRequest
                    {
                        ColumnSearch = "last_name",
                        Comp = "like",
                        OptionSearch = "and",
                        Value = LastName.Trim()
                    };

                    request.SectionFace.Cond.Add(cond);
                }

                // AgeRange
                if (IsVisibleAge)
                {
                    // An age condition is added when either end is set; both ends on "-" means no
                    // age filter at all.
                    if (!string.Equals(AgeFromItem, "-") || !string.Equals(AgeToItem, "-"))
                    {
                        cond = new SectionFaceItemGetRequest
                        {
                            ColumnSearch = "age",
                            Comp = "range",
                            OptionSearch = "and"
                        };

                        if (!string.Equals(AgeFromItem, "-"))
                        {
                            string fromAge = AgeFromItem;
                            // "100+" is the only non-numeric lower bound and is sent as 100.
                            // Example: from "30" and to "-" sends a range with Min 30 and no Max.
                            if ("100+".Equals(AgeFromItem)) // check min_age = 100+ -> query default: 100
                            {
                                fromAge = "100";
                            }

                            cond.Min = fromAge;
                        }

                        if (!string.Equals(AgeToItem, "-"))
                        {
                            // Max is sent as picked; the to list holds only numbers and "-".
                            cond.Max = AgeToItem;
                        }

                        request.SectionFace.Cond.Add(cond);
                    }
                }

                // gender
                if (IsVisibleGender)
                {
                    // The checked entry is compared by its display name; Arbitrary means no gender
                    // condition, while male or female sends the lower-cased GenderValueRequest.
                    var genderItem = GenderConditionList.FirstOrDefault(a => a.IsChecked);
                    if (genderItem != null && genderItem.GenderName != null && !Resources.Arbitrary.ToLower().Equals(genderItem.GenderName.ToLower()))
                    {
                        cond = new SectionFaceItemGetRequest
                        {
                            ColumnSearch = "gender",
                            Comp = "equal",
                            OptionSearch = "and",
                            Value = genderItem.GenderValueRequest.ToLower()
                        };

                        request.SectionFace.Cond.Add(cond);
                    }
                }

                // Comments
                if (!string.IsNullOrWhiteSpace(Comments))
                {
                    cond = new SectionFaceItemGetRequest
                    {
                        ColumnSearch = "remarks",
                        Comp = "like",
                        OptionSearch = "and",
                        Value = Comments.Trim()
                    };

                    request.SectionFace.Cond.Add(cond);
                }

                // MatchingStatus
                FaceMatchingMatchingStatusItem matchingStatusItemFromUi = MatchingStatusList.First(a => a.IsChecked);

                // skip check checkbox face watchlist contain Arbitrary
                if (matchingStatusItemFromUi != null && !matchingStatusItemFromUi.MatchingName.Equals(Resources.Arbitrary))
                {
                    // convert matchingStatus value to API
                    string @value = "enable";

                    // disable checkbox face watchlist contain Arbitrary
                    if (matchingStatusItemFromUi.MatchingName.Equals(Resources.DisplayTextFaceOff))
                    {
                        // Off maps to "disable" and On keeps "enable"; Arbitrary was already
                        // excluded, so it adds no condition.
                        @value = "disable";
                    }

                    cond = new SectionFaceItemGetRequest()
                    {
                        ColumnSearch = "matching_status",
                        Comp = "equal",
                        OptionSearch = "and",
                        Value = @value
                    };

                    request.SectionFace.Cond.Add(cond);
                }

                // Category
                if (!string.IsNullOrWhiteSpace(CategoryName))
                {
                    // A typed category wins over a picked one; in practice only one is set because
                    // each setter clears the other.
                    cond = new SectionFaceItemGetRequest()
                    {
                        ColumnSearch = "category",
                        Comp = "like",
                        OptionSearch = "and",
                        Value = CategoryName.Trim()
                    };

                    request.SectionFace.Cond.Add(cond);
                }
                else if (CategoryItemSelected != -1)
                {
                    // The picked index is looked up in the current CategoryList and matched
                    // exactly with "equal".
                    string categoryValue = CategoryList[CategoryItemSelected];
                    cond = new SectionFaceItemGetRequest()
                    {
                        ColumnSearch = "category",
                        Comp = "equal",
                        OptionSearch = "and",
                        Value = categoryValue
                    };

                    request.SectionFace.Cond.Add(cond);
                }
            }

            return request;
        }

        /// <summary>
        /// Get face registered by matching id
        /// </summary>
        /// <param name="matchingListId">Matching Id</param>
        public void GetFaceRegisteredByMatchingId(string matchingListId)
        {
            // SetParameterSearchRequest matching_list_id to condition search
            GetMatchingRequests request = this.SetParameterSearchRequest(matchingListId);
            string serverName = string.Empty;
            // The server comes from the loaded entry with that id; an id not in the list, or an
            // entry without a server name, leads to no request.
            var faceItem = FaceRegisteredList.FirstOrDefault(a => a.MatchingListId.Equals(matchingListId));
            if (faceItem != null)
            {
                serverName = faceItem.MultiAIServerName;
            }

            if (string.IsNullOrEmpty(serverName))
            {
                return;
            }

            // Get SectionFaceGetResponse from matchingListId
            SectionFaceGetResponse response = ResponseWrapper.GetFaceRegisteredFromServer(request, serverName);
            // The reply must report a true status before anything changes; the matching response
            // entry is then stamped with its server and copied into the list entry.
            if (response != null && response.StatusBody != null && Constants.ResultStatus.True.ToString().ToLower().Equals(response.StatusBody.Status))
            {
                if (response.ResultBody != null && response.ResultBody.MatchingList != null)
                {
                    var responseItem = response.ResultBody.MatchingList.FirstOrDefault(a => a.matchingListId.Equals(matchingListId));

                    if (responseItem != null)
                    {
                        responseItem.MultiAIServerName = serverName;

                        // UI display
                        UpdateFaceRegistered(responseItem);
                    }
                }
            }
        }

        /// <summary>
        ///     ClearConditionSearch
        /// </summary>
        public void ClearConditionSearch()
        {
            FirstName = string.Empty;
            LastName = string.Empty;
            // Both age ends go back to "-", which removes the age condition.
            AgeFromItem = AgeFromList[0];
            AgeToItem = AgeToList[0];

            foreach (var genderItem in GenderConditionList)
            {
                // Only Arbitrary stays checked, as in InitializeDefault, so the next query has no
                // gender filter.
                genderItem.IsChecked = genderItem.GenderValueRequest.Equals(Constants.GenderValue.Arbitrary.ToString());
            }

            Comments = string.Empty;
            foreach (var matchingStatusItem in MatchingStatusList)
            {
                // Same reset for matching status; exactly one entry ends checked, which the First
                // call in SetParameterSearchRequest needs.
                matchingStatusItem.IsChecked = matchingStatusItem.MatchingName.Equals(Resources.Arbitrary);
            }

            if (MultiAIServerList != null && MultiAIServerList.Any())
            {
                // Refresh is suppressed so moving back to the first server resets the selection
                // without reloading categories; InitDefaultConditionalSearch reloads them itself
                // afterwards.
                this.IsRefreshFaceCategories = false;
                AIServerSelectedItem = MultiAIServerList[0];
                this.IsRefreshFaceCategories = true;
            }

            // Clearing the name sets the index to -1 and setting the index clears the name again,
            // so both end cleared.
            CategoryName = string.Empty;
            CategoryItemSelected = -1;
        }

        /// <summary>
        /// Date validation when input
        /// </summary>
        /// <param name="propertyNameChange">Property name change</param>
        /// <param name="value">value</param>
        /// <returns>True/False</returns>
        public bool ValidateConditionInput(Constants.PeopleWatchlistProperties propertyNameChange, string value)
        {
            var validationMsg = string.Empty;
            // Limits are 50 characters for a name or category and 100 for remarks; other
            // properties always pass. Example: a 51-character name shows the name message and
            // returns false.
            switch (propertyNameChange)
            {
                case Constants.PeopleWatchlistProperties.WatchlistName:
                    if (!string.IsNullOrEmpty(value) && value.Length > 50)
                    {
                        validationMsg = Resources.NameConditonSearchInvalidMessage;
                    }

                    break;
                case Constants.PeopleWatchlistProperties.Remarks:
                    if (!string.IsNullOrEmpty(value) && value.Length > 100)
                    {
                        validationMsg = Resources.RemarkConditionSearchInvalidMsg;
                    }

                    break;
                case Constants.PeopleWatchlistProperties.Category:
                    if (!string.IsNullOrEmpty(value) && value.Length > 50)
                    {
                        validationMsg = Resources.CategoryConditionSearchInvalidMsg;
                    }

                    break;
            }

            if (!string.IsNullOrEmpty(validationMsg))
            {
                // The message box is started without being awaited, so the caller gets false at
                // once.
                MessageBoxHub.ShowMessageBoxAsync(validationMsg, string.Empty, Constants.MessageLayoutType.OKLayout);
                return false;
            }

            // Reached only when no message was set, so this returns true.
            return string.IsNullOrEmpty(validationMsg);
        }

        /// <summary>
        /// Matching status changed
        /// </summary>
        /// <param name="isEnableMatching">is Enable Matching</param>
        public void MatchingStatusChanged(bool isEnableMatching)
        {
            // Works on a snapshot of the selected entries, so changes to the list during the loop
            // do not alter which entries are sent.
            var resultList = FaceRegisteredList.Where(a => a.IsSelected).ToList();
            if (resultList != null)
            {
                foreach (var item in resultList)
                {
                    // The update request is built from the whole entry, then only its matching
                    // status is switched.
                    SetMatchingRequests request = new SetMatchingRequests
                    {
                        SectionFace = ResponseWrapper.CreateParameterSearchFaceRegisteredRequest(item)
                    };

                    request.SectionFace.MatchingStatus = isEnableMatching ? "enable" : "disable";
                    SetMatchingResponse response = null;
                    // hardcode for Desktop Console
                    var wRequestId = Guid.NewGuid();
                    // In the messaging mode the request is queued as a message, sent, and waited
                    // on through WaitForReceiveRespone with a limit of 1800 before the reply is
                    // read; otherwise the server API is called directly.
                    if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.MessagingByClean4Model)
                    {
                        iAGMessage message = new iAGMessage
                        {
                            MessageId = wRequestId,
                            ApiName = "UpdateMatchingList",
                            MatchingListId = request.SectionFace.MatchingListId,
                            Request = request,
                            ServerName = item.MultiAIServerName,
                        };
                        DraroDexFactory.DraroDexMessage.Add(message);
                        DraroDexFactory.SendRequestTo3rdServerCB(message);

                        Utilities.WaitForReceiveRespone(message, 1800);
                        var messageResponse = Utilities.GetProgressingMessage(wRequestId);
                        if (messageResponse != null && messageResponse.Response != null)
                        {
                            // The reply arrives as JSON text and is deserialized into the same
                            // response type the direct call returns; the message leaves the shared
                            // list only when a reply was received.
                            response = JsonConvert.DeserializeObject<SetMatchingResponse>(messageResponse.Response.ToString());

                            DraroDexFactory.DraroDexMessage.Remove(message);
                        }
                    }
                    else
                    {
                        response = RequestApi.GetInstance()
                            .UpdateMatchingList(request, request.SectionFace.MatchingListId, item.MultiAIServerName);
                    }

                    if (response != null && response.StatusBody != null && Constants.ResultStatus.True.ToString().ToLower().Equals(response.StatusBody.Status))
                    {
                        // On a true status every loaded entry with the same id is updated, keeping
                        // duplicates in step.
                        var faceItems = FaceRegisteredList.Where(faceItem => faceItem.MatchingListId.Equals(item.MatchingListId));
                        foreach (var face in faceItems)
                        {
                            face.MatchingStatus = isEnableMatching ? "enable" : "disable";
                            face.EnableMatching = !string.IsNullOrEmpty(face.MatchingStatus) && face.MatchingStatus.Equals("enable");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Action: Delete face registered
        /// </summary>
        public void DeleteFaceRegistered()
        {
            // Each selected entry is deleted on its own server, one after another; an entry whose
            // delete does not return a true status stays in the list and selected.
            var resultList = FaceRegisteredList.Where(a => a.IsSelected).ToList();
            if (resultList != null)
            {
                foreach (var item in resultList)
                {
                    // remove face item from selected
                    DeleteMatchingResponse response = null;
                    // hardcode for Desktop Console
                    if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.MessagingByClean4Model)
                    {
                        // As in MatchingStatusChanged, messaging mode sends a DeleteMatchingList
                        // message, with the lower-cased face system type as session, and waits for
                        // the reply.
                        var wRequestId = Guid.NewGuid();
                        iAGMessage message = new iAGMessage
                        {
                            MessageId = wRequestId,
                            ApiName = "DeleteMatchingList",
                            SessionId = Constants.SystemType.Face.ToString().ToLower(),
                            MatchingListId = item.MatchingListId,
                            ServerName = item.MultiAIServerName,
                        };
                        DraroDexFactory.DraroDexMessage.Add(message);
                        DraroDexFactory.SendRequestTo3rdServerCB(message);

                        Utilities.WaitForReceiveRespone(message, 1800);
                        var messageResponse = Utilities.GetProgressingMessage(wRequestId);
                        if (messageResponse != null && messageResponse.Response != null)
                        {
                            response = JsonConvert.DeserializeObject<DeleteMatchingResponse>(messageResponse.Response.ToString());

                            DraroDexFactory.DraroDexMessage.Remove(message);
                        }
                    }
                    else
                    {
                        response = RequestApi.GetInstance().DeleteMatchingList(Constants.SystemType.Face.ToString().ToLower(), item.MatchingListId, item.MultiAIServerName);
                    }

                    if (response != null && response.StatusBody != null && Constants.ResultStatus.True.ToString().ToLower().Equals(response.StatusBody.Status))
                    {
                        // Example: with 50 of 120 shown, one successful delete leaves 49 shown of
                        // 119.
                        FaceRegisteredList.Remove(item);
                        _TotalResponse--;

                        // Update  NumberRegistrationFace
                        SetNumberDisplayText(FaceRegisteredList.Count, _TotalResponse);
                        OnHandleUpdateStatusButton?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Select face registered item to target
        /// </summary>
        /// <param name="itemSelected">Item Selected</param>
        public void SelectFaceRegisteredByTarget(FaceRegisteredItem itemSelected)
        {
            // Set target for UI
            if (FaceRegisteredList != null)
            {
                // Outside edit mode a click selects only the clicked entry, clearing all others,
                // and hands it to the view; in edit mode it toggles the entry so several can be
                // picked for delete or matching changes.
                if (!IsEditMode)
                {
                    foreach (var item in FaceRegisteredList)
                    {
                        item.IsSelected = item.MatchingListId.Equals(itemSelected.MatchingListId);
                    }

                    OnHandleSetWatchlistItem?.Invoke(itemSelected);
                }
                else
                {
                    var faceItem = FaceRegisteredList.FirstOrDefault(a => a.MatchingListId.Equals(itemSelected.MatchingListId));
                    if (faceItem != null)
                    {
                        faceItem.IsSelected = !faceItem.IsSelected;
                    }

                    // The selection changed, so the view re-evaluates its buttons.
                    OnHandleUpdateStatusButton?.Invoke();
                }
            }
        }

        /// <summary>
        ///     Changed CategoryName
        /// </summary>
        private void ChangedNameCategory()
        {
            // Writes the field rather than the property so the CategoryName setter does not run
            // and reset the index that was just set.
            _CategoryName = string.Empty;
            OnPropertyChanged("CategoryName");
        }

        /// <summary>
        ///     Changed Category Selection
        /// </summary>
        private void ChangedSelectionCategory()
        {
            // Writes the field rather than the property so the CategoryItemSelected setter does
            // not run and clear the name that was just set.
            _CategoryItemSelected = -1;
            OnPropertyChanged("CategoryItemSelected");
        }

        /// <summary>
        ///     Select check Box item face watchlist
        /// </summary>
        /// <param name="itemSelected">Item Selected</param>
        public void SelectFaceRegistered(FaceRegisteredItem itemSelected)
        {
            // Unlike a target click this only selects, never deselects, and does nothing outside
            // edit mode; every entry sharing the id is marked.
            if (itemSelected != null && IsEditMode)
            {
                foreach (var item in FaceRegisteredList.Where(item => item.MatchingListId.Equals(itemSelected.MatchingListId)))
                {
                    item.IsSelected = true;
                }

                OnHandleUpdateStatusButton?.Invoke();
            }
        }

        /// <summary>
        ///     Reponsive Face Watchlist
        /// </summary>
        public void AutoResponsiveListView()
        {
            if (FaceRegisteredList == null || FaceRegisteredList.Count <= 0)
            {
                return;
            }

            // Each thumbnail gets a height of 100 at zoom 0.5 and keeps its aspect ratio. Example:
            // ZoomValue 9 gives zoom 0.7 and a factor of 1.4, so a 200 by 100 image becomes 280 by
            // 140.
            var defaultValue = 0.5;
            var value = ZoomValue - 2;
            var zoom = value / 10.0;
            foreach (var item in FaceRegisteredList)
            {
                const int fixedValue = 100;
                double width;
                var imageWidth = item.Width;
                double imageHeight = item.Height;

                // Zoom 0, from ZoomValue 2, uses the same height of 100 as the default instead of
                // shrinking the images to nothing.
                if (zoom == 0 || zoom == defaultValue)
                {
                    // Width is scaled from the current size, so running this again at the same
                    // zoom leaves sizes unchanged: a 200 by 100 image stays 200 by 100.
                    width = fixedValue * imageWidth / imageHeight;
                    item.Width = width;
                    item.Height = fixedValue;
                }
                else
                {
                    width = (fixedValue * imageWidth) / imageHeight * (zoom / defaultValue);
                    var height = fixedValue * (zoom / defaultValue);
                    item.Width = width;
                    item.Height = height;
                }
            }

            // ZoomImage is a plain property and raises no change notification.
            ZoomImage = zoom;
        }

        /// <summary>
        ///     Reset Zoom
        /// </summary>
        public void ResetZoom()
        {
            // Restores step 7, which AutoResponsiveListView maps to zoom 0.5, matching ZoomImage
            // here; item sizes change only on the next AutoResponsiveListView call.
            ZoomValue = 7;
            ZoomImage = 0.5;
        }

        /// <summary>
        ///     Face registered search result
        /// </summary>
        /// <param name="isDisplayWatchlistLabelResult">Display Watchlist Label Result</param>
        public void FaceRegisteredSearchResult(bool isDisplayWatchlistLabelResult = false)
        {
            // show Display Watchlist Label Result
            if (!IsShowWatchlistDefault)
            {
                // With the default label hidden the result label follows the argument; otherwise
                // the call has no effect.
                HasWatchlistResult = isDisplayWatchlistLabelResult;
            }
        }

        /// <summary>
        /// Return list of Multi AI Server
        /// </summary>
        /// <returns>List AIServers</returns>
        public List<string> GetMultiAIServerForInformationWindow()
        {
            var results = new List<string>();
            try
            {
                if (MultiAIServerList != null)
                {
                    foreach (var item in MultiAIServerList)
                    {
                        // Empty names, such as the single empty entry InitializeDefault adds, are
                        // left out.
                        if (!string.IsNullOrEmpty(item))
                        {
                            results.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // On an exception an empty list is returned rather than a partial one.
                results.Clear();
            }

            return results;
        }

        /// <summary>
        /// Start thread get face registered
        /// </summary>
        /// <param name="token">token</param>
        private void StartThreadGetFaceRegistered(CancellationToken token)
        {
            // A new dedicated thread is created each time, replacing the reference to the previous
            // one; it builds one page and then ends.
            _ThreadGetFaceRegistered = new Thread(() => GetFaceRegisteredFromAnotherThread(token));
            _ThreadGetFaceRegistered.Start();
        }

        /// <summary>
        /// Stop thread get face registered
        /// </summary>
        private void StopThreadGetFaceRegistered()
        {
            // Clearing both flags first makes queued thumbnail work and OpenThreadGetThumbnail
            // return early; then the preload thread itself is aborted and the reference dropped.
            _IsGettingFaceItemThreadRunning = false;
            _IsGettingThumbnail = false;
            if (_ThreadGetFaceRegistered != null)
            {
                _ThreadGetFaceRegistered.Abort();
                _ThreadGetFaceRegistered = null;
            }
        }

        /// <summary>
        /// Get face registered from another thread
        /// </summary>
        /// <param name="token">token</param>
        private void GetFaceRegisteredFromAnotherThread(CancellationToken token)
        {
            _IsGettingFaceItemThreadRunning = true;
            // Moves to the next page: after the first search shows page 0 this builds page 1, and
            // each scroll load advances one page further.
            _SeparateIndex++;
            // The cache is emptied before it is rebuilt, so FillFaceRegisteredFromCache does not
            // append an old page a second time.
            _LocalCacheFaceRegistered.Clear();
            // Example: with three pages, indexes 1 and 2 are built here; reaching 3 takes the else
            // branch, which resets the page state.
            if (_SeparateIndex < _LocalFaceResponseList.Count)
            {
                _LocalCacheFaceRegistered = GetFaceRegisteredFromSearchResult(token, _SeparateIndex);
            }
            else
            {
                StopThreadGetFaceRegistered();
                _LocalFaceResponseList.Clear();
                _LocalCacheFaceRegistered.Clear();
                _LocalFaceRegisteredMultiThread.Clear();
                _SeparateIndex = 0;
            }

            // FillFaceRegisteredFromCache polls this flag, so it has to end false once the cache
            // is ready.
            _IsGettingFaceItemThreadRunning = false;
        }

        /// <summary>
        /// Get initial face list
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <param name="indexRequest">indexRequest</param>
        /// <param name="isGetSyncFace">true: search to SyncFace, false: serach to Console</param>
        /// <returns>FaceRegisteredItems</returns>
        public List<List<FaceRegisteredItem>> GetFaceRegisteredFromSearchResult(CancellationToken token, int indexRequest, bool isGetSyncFace = false)
        {
            List<List<FaceRegisteredItem>> resultList = new List<List<FaceRegisteredItem>>();
            try
            {
                // indexRequest is checked against the page count while the page read is the one at
                // _SeparateIndex; every caller sets the two to the same value.
                if (_LocalFaceResponseList != null && indexRequest < _LocalFaceResponseList.Count)
                {
                    List<SectionFaceGetResponseItem> responseItems = _LocalFaceResponseList[_SeparateIndex];
                    // The page is split again into groups of GetMaxDegreeOfParallelThread entries;
                    // for example a page of 50 with a limit of 10 gives five groups, each fetched
                    // in parallel and finished before the next starts.
                    var responseItemsWithGroup = SeparateFaceRegisteredList(responseItems, true);
                    foreach (var respoonseItem in responseItemsWithGroup)
                    {
                        // Cancellation stops between groups and returns the groups already built.
                        if (token.IsCancellationRequested)
                        {
                            _IsGettingFaceItemThreadRunning = false;
                            break;
                        }

                        List<FaceRegisteredItem> itemList = GetFaceRegisteredMultiThread(respoonseItem);
                        resultList.Add(itemList);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the groups built so far are returned.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return resultList;
        }
        /// <summary>
        /// Fill face registered list from cache which was got from another thread
        /// </summary>
        /// <param name="token">Cancelation token</param>
        public void FillFaceRegisteredFromCache(CancellationToken token)
        {
            // Polls every 500 ms until the preload thread has finished its page, blocking the
            // calling search task meanwhile.
            while (_IsGettingFaceItemThreadRunning)
            {
                Thread.Sleep(500);
            }

            if (_LocalCacheFaceRegistered != null)
            {
                foreach (var resultItems in _LocalCacheFaceRegistered)
                {
                    if (token.IsCancellationRequested) break;
                    UpdateFaceRegisteredList(token, resultItems);
                }
                // Resizes every shown thumbnail to the current zoom, including the ones just
                // added.
                AutoResponsiveListView();
            }
        }

        /// <summary>
        /// Update face registered list
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="resultItems">resultItems</param>
        private void UpdateFaceRegisteredList(CancellationToken token, List<FaceRegisteredItem> resultItems)
        {
            if (resultItems == null)
            {
                return;
            }

            // The bound collection is changed on the dispatcher thread; Invoke waits for it, so
            // the caller continues only after the entries are in the list.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (FaceRegisteredList != null)
                {
                    foreach (var item in resultItems)
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        FaceRegisteredList.Add(item);
                    }

                    // set number to display
                    SetNumberDisplayText(FaceRegisteredList.Count, _TotalResponse);
                }
            }));
        }

        /// <summary>
        /// set number to display
        /// </summary>
        /// <param name="resultCount">resultCount</param>
        /// <param name="total">total</param>
        private void SetNumberDisplayText(int resultCount, int total)
        {
            // Example: 50 shown of 120 gives the read title followed by " 50/120".
            NumberRegistrationFace = $"{Resources.ReadTitle} {resultCount}/{total}";
        }

        /// <summary>
        /// Separate face registered list
        /// </summary>
        /// <param name="inputList">inputList</param>
        /// <param name="isSeparateResponseList">isSeparateResponseList</param>
        /// <returns>face registered list</returns>
        private List<List<SectionFaceGetResponseItem>> SeparateFaceRegisteredList(List<SectionFaceGetResponseItem> inputList, bool isSeparateResponseList = false)
        {
            var resultList = new List<List<SectionFaceGetResponseItem>>();
            if (inputList == null)
            {
                return resultList;
            }

            // Sorting by NoNumber first makes pages and groups follow that order, whatever order
            // the server lists were merged in.
            inputList = inputList.OrderBy(item => item.NoNumber).ToList();
            // Page size for the first split; the parallel group size when isSeparateResponseList
            // is set.
            int maxItemInList = Utilities.GetSeparateFaceMatchingConfig();

            if (isSeparateResponseList)
            {
                maxItemInList = Utilities.GetMaxDegreeOfParallelThread();
            }
            // Input that fits in one chunk, including an empty one, returns a single chunk, so an
            // empty search still yields one empty page.
            if (inputList.Count <= maxItemInList)
            {
                resultList.Add(inputList);
                return resultList;
            }
            int i = 0;
            List<SectionFaceGetResponseItem> subList = new List<SectionFaceGetResponseItem>();
            foreach (var item in inputList)
            {
                // Fills the current chunk up to the limit; the entry that overflows starts the
                // next one. Example: seven entries with a limit of 3 give chunks of 3, 3 and 1.
                if (i < maxItemInList)
                {
                    subList.Add(item);
                    i++;
                    continue;
                }

                resultList.Add(subList);
                subList = new List<SectionFaceGetResponseItem>
                {
                    item
                };

                i = 1;
            }

            // Adds the last, partly filled chunk.
            if (subList.Count > 0)
            {
                resultList.Add(subList);
            }

            return resultList;
        }

        /// <summary>
        /// Get one or multiple face registered item from api
        /// </summary>
        /// <param name="responseItems">responseItem</param>
        /// <returns>face registered</returns>
        private List<FaceRegisteredItem> GetFaceRegisteredMultiThread(List<SectionFaceGetResponseItem> responseItems)
        {
            List<FaceRegisteredItem> result = new List<FaceRegisteredItem>();
            // The shared dictionary holds only the current group, so groups have to be processed
            // one at a time.
            _LocalFaceRegisteredMultiThread.Clear();

            this.OpenThreadGetThumbnail(responseItems);
            // Waits in 500 ms steps for the thumbnail flag to be false; OpenThreadGetThumbnail
            // clears it before returning, so this loop normally falls through at once.
            while (_IsGettingThumbnail)
            {
                Thread.Sleep(500);
            }

            // Values come out in dictionary order, not response order; SearchFaceRegisteredRequest
            // sorts each group by NoNumber afterwards.
            result.AddRange(_LocalFaceRegisteredMultiThread.Values);
            if (_LocalMultiThreadLogs != null)
            {
                // Log text gathered during this group's thumbnail requests is written once here,
                // then cleared for the next group.
                foreach (var value in _LocalMultiThreadLogs.Values)
                {
                    WriteLogFile.LogInfo(value.ToString());
                }

                _LocalMultiThreadLogs.Clear();
            }

            return result;
        }

        /// <summary>
        ///  Creates workers to parallel issuing asynchronous web requests
        /// </summary>
        /// <param name="responseItems">responseItems</param>
        private void OpenThreadGetThumbnail(List<SectionFaceGetResponseItem> responseItems)
        {
            // List value is increased by several asynchronous threads
            int toProcess = responseItems.Count;
            // An empty group finishes at once without queuing work.
            if (toProcess <= 0)
            {
                _IsGettingThumbnail = false;
                return;
            }

            // The flag is set before queuing so GetFaceRegisteredMultiThread keeps waiting until
            // the last work item clears it.
            _IsGettingThumbnail = true;
            using (ManualResetEvent resetEvent = new ManualResetEvent(false))
            {
                for (int i = 0; i <= toProcess - 1; i++)
                {
                    // A cancel or a stopped preload ends queuing; work items already queued check
                    // the same conditions themselves when they start.
                    if (_CancelTokenSource.IsCancellationRequested
                        || !_IsGettingFaceItemThreadRunning)
                    {
                        _IsGettingThumbnail = false;
                        return;
                    }

                    // The group index becomes the key under which ProcesOneItem stores the result,
                    // so each entry gets its own slot.
                    var input = new DictionaryEntry
                    {
                        Key = i,
                        Value = responseItems[i]
                    };

                    // The current token is passed as the work item state and checked again when
                    // the item starts, so items queued before a cancel skip the thumbnail request.
                    ThreadPool.QueueUserWorkItem(a =>
                    {
                        if (!((CancellationToken)a).IsCancellationRequested
                                && _IsGettingFaceItemThreadRunning)
                        {
                            ProcesOneItem(input);
                        }

                        // Reduce the value of each thread completes
                        if (Interlocked.Decrement(ref toProcess) == 0)
                        {
                            // Only the work item that brings the counter to zero clears the flag
                            // and signals; with 10 entries, the tenth to finish does it.
                            _IsGettingThumbnail = false;
                            // A work item that finishes after the using block has disposed the
                            // event returns without touching it.
                            if (resetEvent.SafeWaitHandle.IsClosed)
                            {
                                return;
                            }

                            resetEvent.Set();
                        }
                    }, _CancelTokenSource.Token);
                }

                // Blocks the calling thread until the last work item signals.
                resetEvent.WaitOne();
            }
        }

        /// <summary>
        /// Process one item in thread
        /// </summary>
        /// <param name="dictionaryEntry">dictionaryEntry</param>
        private void ProcesOneItem(DictionaryEntry dictionaryEntry)
        {
            // Returns without work when the preload was stopped after this item was queued.
            if (!_IsGettingFaceItemThreadRunning)
            {
                return;
            }

            try
            {
                var item = (SectionFaceGetResponseItem)dictionaryEntry.Value;

                // Create thumbnail requests
                ThumbnailResponse responseThumb = null;
                string imageIDThumbnail = null;
                if (item.ImageIDList != null)
                {
                    // Only the representative image, marked with the lower-cased Yes enum name, is
                    // fetched here; an entry with no such image gets no thumbnail and
                    // CreateFaceRegistered drops it.
                    ImageIDListResponse thumbItem = item.ImageIDList.FirstOrDefault(a => Constants.YesNo.Yes.ToString().ToLower().Equals(a.ImageRepresentive));
                    if (thumbItem != null)
                    {
                        imageIDThumbnail = thumbItem.ImageID;

                        // The received image respone into utf-8
                        string removeSlash = thumbItem.ThumbnailKey;
                        // A key with no pair of adjacent backslashes has each backslash doubled,
                        // so a\b is sent as a\\b; a key that already holds a pair is sent
                        // unchanged.
                        if (!thumbItem.ThumbnailKey.Contains("\\\\"))
                        {
                            removeSlash = thumbItem.ThumbnailKey.Replace("\\", "\\\\");
                        }

                        GetThumbnailRequest requestThumbnail = new GetThumbnailRequest
                        {
                            ThumbnailKey =
                                       removeSlash
                        };
                        // Receives the shared log dictionary by reference; its entries are written
                        // out by GetFaceRegisteredMultiThread after the group ends.
                        responseThumb = RequestApi.GetInstance().GetThumbnailMultiThread(requestThumbnail, ref _LocalMultiThreadLogs, item.MultiAIServerName, Constants.SystemType.Face);
                    }
                }

                FaceRegisteredItem faceRegistered = CreateFaceRegistered(item, responseThumb, imageIDThumbnail);
                if (faceRegistered != null)
                {
                    // Keyed by the entry's index within the group, so each work item writes its
                    // own slot.
                    _LocalFaceRegisteredMultiThread.TryAdd(dictionaryEntry.Key.ToString(), faceRegistered);
                    // In export mode each finished entry is also passed to
                    // OnHandleSetWatchlistItem directly from the thread-pool thread.
                    if (IsLoadingDataFaceExport)
                        OnHandleSetWatchlistItem?.Invoke(faceRegistered);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        ///     FaceImage_PreviewMouseLeftButtonUp
        /// </summary>
        /// <param name="param">object param</param>
        private void FaceImagePreviewMouseLeftButtonUp(object param)
        {
            var e = (MouseButtonEventArgs)param;
            FaceRegisteredItem itemSelected = null;

            // Only a click whose original source is exactly an Image counts, since the exact type
            // is compared; that image's DataContext is the list entry.
            if (e.OriginalSource.GetType() == typeof(Image))
            {
                var faceImage = (Image)e.OriginalSource;
                if (faceImage != null)
                {
                    itemSelected = (FaceRegisteredItem)faceImage.DataContext;
                }
            }

            if (itemSelected != null)
            {
                SelectFaceRegisteredByTarget(itemSelected);
            }
        }

        /// <summary>
        ///     Information msg delete face registered
        /// </summary>
        private void DeleteFaceRegisteredItem()
        {
            var isYes = MessageBoxHub.ShowDialog(Resources.DeletePresetItemConfirmMessage, string.Empty, Constants.MessageLayoutType.YesNoLayout, null, false);
            // Only a true answer deletes and then refreshes the shared categories for the selected
            // server.
            if (isYes == true)
            {
                DeleteFaceRegistered();

                // Refresh face categories
                AIPluginViewModel.RefreshFaceCategories(AIServerSelectedItem);
            }
        }

        /// <summary>
        /// Refresh categories display
        /// </summary>
        private void RefreshFaceCategories()
        {
            // With no server selected nothing is refreshed; otherwise the shared category list is
            // reloaded for that server and copied into a new CategoryList, which replaces the
            // bound collection.
            if (!string.IsNullOrEmpty(this.AIServerSelectedItem))
            {
                AIPluginViewModel.RefreshFaceCategories(this.AIServerSelectedItem);
                this.CategoryList = new ObservableCollection<string>(AIPluginViewModel.FaceCategories);
            }
        }

        /// <summary>
        /// Getting Settings from Face attribute
        /// </summary>
        public void GetFaceAttributeSetting()
        {
            try
            {
                // With no settings at all, both filters keep their initial visible state.
                if (AIPluginViewModel.AttributeSettings == null || (AIPluginViewModel.AttributeSettings != null && AIPluginViewModel.AttributeSettings.Count == 0))
                {
                    return;
                }

                // Only Person-type settings count; age and gender are shown only when their entry
                // is checked, so a missing entry hides that filter.
                var faceAttributeSetting = AIPluginViewModel.AttributeSettings.Where(x => x.Type == (int)Constants.AISettingCategory.Person).ToList();
                IsVisibleAge = faceAttributeSetting.Any(x => x.IsChecked && "age".Equals(x.Name));
                IsVisibleGender = faceAttributeSetting.Any(x => x.IsChecked && "gender".Equals(x.Name));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Search face registered from SyncFace
        /// </summary>
        /// <param name="token">the token cancel search</param>
        /// <param name="scrollFlag">scroll Flag</param>
        /// <returns>list face found</returns>
        public async Task<List<FaceRegisteredItem>> SearchFaceSync(string serverName, CancellationToken token, bool scrollFlag = false)
        {
            // Same button and loading flag handling as SearchActionAsync, but the request runs on
            // the caller's context, and after a cancel an empty list is returned without a query.
            SearchButtonName = Resources.Cancel;
            var faceRegistedSync = new List<FaceRegisteredItem>();
            if (!IsCancelSearchRequest)
            {
                BaseClientApi.HasExceptionErrorRequest = false;
                IsLoadingDataFaceRegistered = true;
                // May return null when the token is already cancelled or scrollFlag is set.
                faceRegistedSync = await SearchFaceRegisteredSync(serverName, token, scrollFlag); // request server 
            }
            SearchButtonName = Resources.SearchWatchlist;
            IsLoadingDataFaceRegistered = false;
            return faceRegistedSync;
        }

        /// <summary>
        /// Search face incharge watchlist
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="scrollFlag">scroll Flag</param>
        private async Task<List<FaceRegisteredItem>> SearchFaceRegisteredSync(string serverName, CancellationToken token, bool scrollFlag = false)
        {
            if (token.IsCancellationRequested)
            {
                // Returns null here, and also for scrollFlag true, since this path only handles
                // the first, unpaged request.
                return null;
            }

            // search from the first time
            if (!scrollFlag)
            {
                const int indexRequest = 0;
                // Reset so GetFaceRegisteredFromSearchResult reads page 0, the only page.
                _SeparateIndex = 0;

                //  Define the parameter conditions for the search request
                GetMatchingRequests request = SetParameterSearchRequest(null, true);

                // Return result when agregate all element response items
                var sectionFaceResponseItems = new List<SectionFaceGetResponseItem>();

                ConcurrentDictionary<string, List<SectionFaceGetResponseItem>> faceResponseItemsByAIServer =
                    new ConcurrentDictionary<string, List<SectionFaceGetResponseItem>>();

                // Check watchlist await from elements AI Server 
                var response = ResponseWrapper.GetFaceRegisteredFromServer(request, serverName);

                // Only the one named server is queried; a missing response, body or list leaves
                // the batch empty.
                if (response != null && response.ResultBody != null && response.ResultBody.MatchingList != null)
                {
                    // Setting AI Server from pass to child element
                    int sequential = 0;
                    foreach (var item in response.ResultBody.MatchingList)
                    {
                        item.MultiAIServerName = serverName;
                        // Sequential numbers follow the server's order, 0, 1, 2 and so on,
                        // independent of NoNumber.
                        item.Sequential = sequential;
                        sequential++;
                    }

                    faceResponseItemsByAIServer.TryAdd(serverName, response.ResultBody.MatchingList);
                    // The server's own ResultCount is stored rather than the length of this list,
                    // and int.Parse throws if it is not a whole number.
                    _TotalResponseSysnFace = int.Parse(response.ResultBody.ResultCount);
                }

                foreach (List<SectionFaceGetResponseItem> sectionFaceResponseItem in faceResponseItemsByAIServer.Values)
                {
                    sectionFaceResponseItems.AddRange(sectionFaceResponseItem);
                }

                _LocalFaceResponseList = new List<List<SectionFaceGetResponseItem>>();
                // The merged items form the single batch. It is empty when the server returned
                // nothing.
                _LocalFaceResponseList.Add(sectionFaceResponseItems);
                // Set for the same reason as in the first-page search: thumbnail work is skipped
                // while the flag is false.
                _IsGettingFaceItemThreadRunning = true;
                var faceRegistedSync = new List<FaceRegisteredItem>();
                // All groups are flattened into one list and returned; nothing is added to
                // FaceRegisteredList.
                List<List<FaceRegisteredItem>> results = GetFaceRegisteredFromSearchResult(token, indexRequest, true);
                if (results != null)
                {
                    foreach (var faceItems in results)
                    {
                        faceRegistedSync.AddRange(faceItems);
                    }
                }

                _IsGettingFaceItemThreadRunning = false;

                // Delay for send request SyncFace
                await Task.Delay(500);
                return faceRegistedSync;
            }

            return null;
        }

        /// <summary>
        /// Init Default condition search
        /// </summary>
        /// <param name="servers">AI servers</param>
        public async Task InitDefaultConditionalSearch(List<string> servers)
        {
            try
            {
                // No servers means no change and no progress indicator.
                if (servers == null || servers.Count == 0)
                {
                    return;
                }

                // Shown while the filters reset and categories load, and cleared in finally even
                // when loading throws.
                this.IsLoadCategoryProgress = true;
                // Servers are sorted with the default string comparer, unlike
                // InitializeMultiAIServers, which orders by trimmed lower-case names.
                this.MultiAIServerList = new ObservableCollection<string>(servers.OrderBy(a => a).ToList());
                await Task.Run(async () =>
                {
                    // Runs off the UI thread; the filters reset with category refresh suppressed,
                    // then RefreshFaceCategories reloads categories once for the first server.
                    this.ClearConditionSearch();

                    this.RefreshFaceCategories();

                    // The final list is built on the dispatcher with duplicates removed and
                    // sorted, replacing the one RefreshFaceCategories just set.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        if (AIPluginViewModel.FaceCategories != null)
                        {
                            var categorys = AIPluginViewModel.FaceCategories.Distinct().OrderBy(x => x).ToList();
                            this.CategoryList = new ObservableCollection<string>(categorys);
                        }
                    });
                });
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                this.IsLoadCategoryProgress = false;
            }
        }
        #endregion





        #endregion

        #region Properties Multi AI Server layout

        /// <summary>
        ///     Is Load Category Progress
        /// </summary>
        private bool _IsLoadCategoryProgress = false;

        /// <summary>
        ///     Is Load Category Progress
        /// </summary>
        public bool IsLoadCategoryProgress
        {
            get => this._IsLoadCategoryProgress;

            set
            {
                this._IsLoadCategoryProgress = value;
                this.OnPropertyChanged("IsLoadCategoryProgress");
            }
        }

        #endregion

        #region Offer Sync Face function

        /// <summary>
        ///     Check User have Authorized SyncFace 
        /// </summary>
        private bool _IsFaceSearchAvailable = false;

        /// <summary>
        ///     Check User have Authorized SyncFace 
        /// </summary>
        public bool IsFaceSearchAvailable
        {
            get => this._IsFaceSearchAvailable;

            set
            {
                this._IsFaceSearchAvailable = value;
                this.OnPropertyChanged("IsFaceSearchAvailable");
            }
        }

        #endregion

        #region Fields private Display Face Setting
        /// <summary>
        ///     Zoom Face
        /// </summary>
        public double ZoomImage { get; set; }

        /// <summary>
        ///     Visible Face Age
        /// </summary>
        private bool _IsVisibleAge = true;

        /// <summary>
        ///     Visible Face Gender
        /// </summary>
        private bool _IsVisibleGender = true;

        /// <summary>
        ///     Visible Face Age
        /// </summary>
        public bool IsVisibleAge
        {
            get => _IsVisibleAge;
            set
            {
                // Also gates age validation in SearchFaceRegistered and the age condition in the
                // query.
                _IsVisibleAge = value;
                OnPropertyChanged("IsVisibleAge");
            }
        }

        /// <summary>
        ///     Visible Face Gender
        /// </summary>
        public bool IsVisibleGender
        {
            get => _IsVisibleGender;
            set
            {
                // When false, the gender selection is left out of the query.
                _IsVisibleGender = value;
                OnPropertyChanged("IsVisibleGender");
            }
        }

        /// <summary>
        ///     IsCancelSearchRequest
        /// </summary>
        private bool IsCancelSearchRequest { get; set; }

        /// <summary>
        /// THread get all face registered from cache
        /// </summary>
        private Thread _ThreadGetFaceRegistered;

        /// <summary>
        /// Is getting face registered runnning
        /// </summary>
        private bool _IsGettingFaceItemThreadRunning;

        /// <summary>
        /// Is getting thumbnails through thread
        /// </summary>
        private bool _IsGettingThumbnail;
        #endregion


        #region Disposing Pattern

        /// <summary>
        ///     Detects redundant calls
        /// </summary>
        private bool _DisposedValue;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guarded by _DisposedValue, so any later call does nothing.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (_CancelTokenSource != null)
                    {
                        // Cancelling first lets the search task and queued thumbnail work that
                        // check the token stop before the collections are released.
                        _CancelTokenSource.Cancel();
                    }

                    if (this.AgeFromList != null)
                    {
                        this.AgeFromList.Clear();
                        this.AgeFromList = null;
                    }

                    if (this.AgeToList != null)
                    {
                        this.AgeToList.Clear();
                        this.AgeToList = null;
                    }

                    if (this.GenderConditionList != null)
                    {
                        foreach (var item in this.GenderConditionList)
                        {
                            // Each entry is disposed before its collection is cleared and the
                            // property set to null, which also notifies bindings.
                            item.Dispose();
                        }

                        this.GenderConditionList.Clear();
                        this.GenderConditionList = null;
                    }

                    if (this.MatchingStatusList != null)
                    {
                        foreach (var item in this.MatchingStatusList)
                        {
                            item.Dispose();
                        }

                        this.MatchingStatusList.Clear();
                        this.MatchingStatusList = null;
                    }

                    if (this.CategoryList != null)
                    {
                        this.CategoryList.Clear();
                        this.CategoryList = null;
                    }

                    // Setting the index also clears CategoryName through ChangedNameCategory.
                    this.CategoryItemSelected = 0;
                    this.SearchButtonName = null;

                    if (this.FaceRegisteredList != null)
                    {
                        foreach (var item in this.FaceRegisteredList)
                        {
                            item.Dispose();
                        }

                        this.FaceRegisteredList.Clear();
                        this.FaceRegisteredList = null;
                    }
                }
            }

            // Set after either branch, so a second call returns at once.
            _DisposedValue = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // The class has no finalizer, so this is the only path that releases the collections.
            Dispose(true);
        }

        #endregion
    }
}
