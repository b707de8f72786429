/*
 * Holds the result state of a recording search for the results view: grouped thumbnails,
 * per-camera timeline rows, time headers, counts, and the sort and display-mode choices. It runs
 * no search itself. A sort change, reaching the bottom of the result scroller, finishing a
 * scrollbar-thumb drag there, or pressing load-more each raise an event whose handler searches.
 * The scroll and load-more handlers return a Task, so the scroll position can be restored once the
 * page arrives. ResetValue and Dispose dispose each result item before dropping it, and the nested
 * item types dispose the thumbnails they own.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    #region Main

    public class PluginResultViewModel : ViewModelBase
    {
        #region Declare

        /// <summary>
        /// Remembered from the last scroll event so that a later thumb-drag completion can load and
        /// restore the offset; it stays null until the first scroll event.
        /// </summary>
        private ScrollViewer _scrollViewer;

        //Command
        public ICommand ResultViewerScrollChangedCommand { get; set; }
        public ICommand LoadMoreCommand { get; set; }

        /// <summary>
        /// Offset captured right after a bottom-of-list load; OnThumbDragCompletedChanged scrolls
        /// back to it.
        /// </summary>
        private double _oldVerticalOffset = 0;

        /// <summary>
        /// True only when the last scroll event reached the bottom and triggered a load; every
        /// other scroll event clears it.
        /// </summary>
        private bool _isThumbAtBottom;
        private bool _ThumbDragStarted;
        private bool _ThumbDragCompleted;
        private ObservableCollection<ThumbnailSearchItem> _ListThumbnailResult;
        private ObservableCollection<ThumbnailModel> _ListFinalThumbnailResult;
        private ObservableCollection<AICameraInfo> _ListCamera;
        private ObservableCollection<TimeHeader> _ListTimeHeader;
        private ObservableCollection<ModeDisplayItem> _ListModeDisplayItems;
        private string _ResultSearchContent;
        private string _DisplayResult;
        private string _ResultSearchTimeline;
        private bool _IsLoadingSearchData = false;
        private bool _ShowSearchButtonCenter;
        private bool _IsDisplayLoadMoreButtonBottom = false;
        private ObservableCollection<SortItem> _ListSortItems;
        private SortItem _SortItemSelected;
        private int _ZoomValue = 7;

        public event OnHandleSearchRecordingBySortItemEventHandler OnHandleSearchRecordingBySortItem;
        public event OnHandleSearchRecordingByScrollChangedEventHandler OnHandleSearchRecordingByScrollChanged;
        public event OnHandleSearchRecordingByLoadMoreButtonEventHandler OnHandleSearchRecordingByLoadMoreButton;
        public event OnHandleSearchRecordingByModeDisplayEventHandler OnHandleSearchRecordingByModeDisplayItem;

        public bool ThumbDragStarted
        {
            get => _ThumbDragStarted;
            set
            {
                _ThumbDragStarted = value;
                OnPropertyChanged("ThumbDragStarted");
            }
        }

        public bool ThumbDragCompleted
        {
            get => _ThumbDragCompleted;
            set
            {
                _ThumbDragCompleted = value;

                OnPropertyChanged("ThumbDragCompleted");


                // The drag handler runs after the notification on every set, including the reset
                // to false it performs itself; that re-entrant call finds ThumbDragCompleted false
                // and does nothing.
                OnThumbDragCompletedChanged(value);


            }
        }

        public ObservableCollection<ThumbnailSearchItem> ListThumbnailResult
        {
            get => _ListThumbnailResult;
            set
            {
                _ListThumbnailResult = value;
                OnPropertyChanged("ListThumbnailResult");
            }
        }

        public ObservableCollection<ThumbnailModel> ListFinalThumbnailResult
        {
            get
            {
                return _ListFinalThumbnailResult;
            }

            set
            {
                _ListFinalThumbnailResult = value;
                OnPropertyChanged("ListFinalThumbnailResult");
            }
        }

        public ObservableCollection<AICameraInfo> ListCamera
        {
            get
            {
                return _ListCamera;
            }

            set
            {
                _ListCamera = value;
                // Camera count and label visibility follow the assigned list: three cameras give
                // TotalCamera 3 and a visible label, while null or empty gives 0 and hidden.
                // Adding items to the existing collection does not update them; only assigning a
                // new list does.
                TotalCamera = value != null ? value.Count : 0;
                IsVisibleTimeLabel = value != null && value.Any();
                OnPropertyChanged("ListCamera");
            }
        }

        public ObservableCollection<TimeHeader> ListTimeHeader
        {
            get
            {
                return _ListTimeHeader;
            }

            set
            {
                _ListTimeHeader = value;
                OnPropertyChanged("ListTimeHeader");
            }
        }

        public ObservableCollection<ModeDisplayItem> ListModeDisplayItems
        {
            get
            {
                return _ListModeDisplayItems;
            }

            set
            {
                _ListModeDisplayItems = value;
                OnPropertyChanged("ListModeDisplayItems");
            }
        }

        public string ResultSearchContent
        {
            get => _ResultSearchContent;
            set
            {
                _ResultSearchContent = value;
                OnPropertyChanged("ResultSearchContent");
            }
        }

        public string DisplayResult
        {
            get
            {
                return _DisplayResult;
            }

            set
            {
                _DisplayResult = value;
                OnPropertyChanged("DisplayResult");
            }
        }

        public string ResultSearchTimeline
        {
            get
            {
                return _ResultSearchTimeline;
            }

            set
            {
                _ResultSearchTimeline = value;
                OnPropertyChanged("ResultSearchTimeline");
            }
        }

        public bool IsLoadingSearchData
        {
            get => _IsLoadingSearchData;
            set
            {
                _IsLoadingSearchData = value;
                OnPropertyChanged("IsLoadingSearchData");
            }
        }

        public bool ShowSearchButtonCenter
        {
            get => _ShowSearchButtonCenter;
            set
            {
                _ShowSearchButtonCenter = value;
                OnPropertyChanged("ShowSearchButtonCenter");
            }
        }

        public bool IsDisplayLoadMoreButtonBottom
        {
            get => _IsDisplayLoadMoreButtonBottom;
            set
            {
                _IsDisplayLoadMoreButtonBottom = value;
                OnPropertyChanged("IsDisplayLoadMoreButtonBottom");
            }
        }

        public ObservableCollection<SortItem> ListSortItems
        {
            get => _ListSortItems;
            set
            {
                _ListSortItems = value;
                OnPropertyChanged("ListSortItems");
            }
        }

        public SortItem SortItemSelected
        {
            get => _SortItemSelected;
            set
            {
                _SortItemSelected = value;
                OnPropertyChanged("SortItemSelected");
                // Every assignment raises the sort search event, even re-selecting the same item;
                // the constructor writes the backing field instead, so no search starts during
                // construction.
                OnHandleSearchRecordingBySortItem?.Invoke();
            }
        }

        public int ZoomValue
        {
            get => _ZoomValue;
            set
            {
                _ZoomValue = value;
                OnPropertyChanged("ZoomValue");
            }
        }

        public bool IsScrollResult { get; set; } = true;

        public double GallaryWidth { get; set; }

        public BaseThumbnail DetailThumbnailSelectedItem { get; set; }

        public PluginMenuViewModel PluginMenuModel { get; set; }

        public double ZoomImage { get; set; }

        public int AnalysisIndexSelected { get; set; }

        /// <summary>
        /// Sum of both counters, whose setters each raise its notification; 5 thumbnails and 2
        /// plate reports give 7.
        /// </summary>
        public int TotalDataResult { get => AIThumbnailResultCount + LPRReportResultCount; }

        public int ResultCount { get; set; } = 0;


        private int _LPRReportResultCount = 0;
        public int LPRReportResultCount
        {
            get => _LPRReportResultCount;
            set
            {
                _LPRReportResultCount = value;
                OnPropertyChanged("LPRReportResultCount");
                OnPropertyChanged("TotalDataResult");
            }
        }

        private int _AIThumbnailResultCount = 0;
        public int AIThumbnailResultCount
        {
            get => _AIThumbnailResultCount;
            set
            {
                _AIThumbnailResultCount = value;
                OnPropertyChanged("AIThumbnailResultCount");
                OnPropertyChanged("TotalDataResult");
            }
        }

        public int TotalExportResult { get; set; } = 0;

        private ModeDisplayItem _ModeDisplayItemSelected;
        public ModeDisplayItem ModeDisplayItemSelected
        {
            get
            {
                return _ModeDisplayItemSelected;
            }

            set
            {
                _ModeDisplayItemSelected = value;
                OnPropertyChanged("ModeDisplayItemSelected");
            }
        }

        private bool _IsVisibleComboboxSort;
        public bool IsVisibleComboboxSort
        {
            get
            {
                return _IsVisibleComboboxSort;
            }

            set
            {
                _IsVisibleComboboxSort = value;
                OnPropertyChanged("IsVisibleComboboxSort");
            }
        }

        private bool _AllowShowCameraTimeLine = false;
        public bool AllowShowCameraTimeLine
        {
            get
            {
                return _AllowShowCameraTimeLine;
            }

            set
            {
                _AllowShowCameraTimeLine = value;
                OnPropertyChanged("AllowShowCameraTimeLine");
            }
        }

        private bool _IsVisibleTimeLabel = false;
        public bool IsVisibleTimeLabel
        {
            get
            {
                return _IsVisibleTimeLabel;
            }

            set
            {
                _IsVisibleTimeLabel = value;
                OnPropertyChanged("IsVisibleTimeLabel");
            }
        }

        private int _TotalCamera;
        public int TotalCamera
        {
            get
            {
                return _TotalCamera;
            }

            set
            {
                _TotalCamera = value;
                OnPropertyChanged("TotalCamera");
            }
        }

        #endregion //Declare

        public PluginResultViewModel()
        {
            // On a new instance every backing field is still null, so each check below creates its
            // collection.
            try
            {
                //Init
                if (_ListThumbnailResult == null)
                {
                    _ListThumbnailResult = new ObservableCollection<ThumbnailSearchItem>();
                }

                if (_ListCamera == null) _ListCamera = new ObservableCollection<AICameraInfo>();
                if (_ListTimeHeader == null) _ListTimeHeader = new ObservableCollection<TimeHeader>();
                if (_ListFinalThumbnailResult == null) _ListFinalThumbnailResult = new ObservableCollection<ThumbnailModel>();

                if (_ListSortItems == null)
                {
                    _ListSortItems = new ObservableCollection<SortItem>()
                    {
                        new SortItem() { SortText = $"{Properties.Resources.DescendingDateText}", SortType = Constants.SortType.Descending},
                            new SortItem() { SortText = $"{Properties.Resources.AscendingDateText}", SortType = Constants.SortType.Ascending},
                            new SortItem() { SortText = Properties.Resources.DisplayTextRelevanceSort, SortType = Constants.SortType.Relevance}
                    };

                    // Descending date is the default sort; assigning the backing field skips the
                    // sort search event.
                    _SortItemSelected = _ListSortItems[0];
                }

                if (_ListModeDisplayItems == null)
                {
                    _ListModeDisplayItems = new ObservableCollection<ModeDisplayItem>();
                    _ListModeDisplayItems.Add(new ModeDisplayItem() { ModeDisplayText = $"{Properties.Resources.DisplayItemList}", ModeDisplayType = Constants.ModeDisplayType.List });
                    _ListModeDisplayItems.Add(new ModeDisplayItem() { ModeDisplayText = $"{Properties.Resources.DisplayItemTimeline}", ModeDisplayType = Constants.ModeDisplayType.TimeLine });

                    // List is the default display mode.
                    _ModeDisplayItemSelected = _ListModeDisplayItems[0];
                }

                // Built for the recording-search workspace, so its preference command opens the
                // recording-search preference window.
                PluginMenuModel = new PluginMenuViewModel(Constants.PluginWorkspaceType.RecordingSearch);

                //Init Command

                ResultViewerScrollChangedCommand = new RelayCommand<object>(param => true, param => OnResultViewerScrollChanged(param));
                LoadMoreCommand = new RelayCommand<object>(param => true, param => LoadMore(param));


            }
            catch (Exception ex)
            {
                // Failures are logged with the method name and swallowed, so a throw partway
                // leaves the later collections, the menu or the commands unassigned.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns the view to an empty, idle result state: counters go to zero (TotalDataResult
        /// with them), current items are disposed, and new collections are assigned so bindings
        /// receive fresh empty lists. ListCamera, the selected sort and the display mode are left
        /// as they are.
        /// </summary>
        public void ResetValue()
        {
            IsLoadingSearchData = false;
            ResultCount = 0;
            LPRReportResultCount = 0;
            AIThumbnailResultCount = 0;

            // Must run before the lists are replaced, since afterwards the old items are no longer
            // reachable from here.
            DisposeAndClearSearchResults();

            ListThumbnailResult = new ObservableCollection<ThumbnailSearchItem>();
            ListFinalThumbnailResult = new ObservableCollection<ThumbnailModel>();
            ListTimeHeader = new ObservableCollection<TimeHeader>();

        }

        /// <summary>
        /// Disposes each thumbnail group and each per-camera model, skipping null entries, then
        /// empties the same collection instances so bound views see them cleared. Time headers are
        /// only cleared, not disposed.
        /// </summary>
        public void DisposeAndClearSearchResults()
        {
            if (ListThumbnailResult != null)
            {
                foreach (ThumbnailSearchItem item in ListThumbnailResult)
                {
                    item?.Dispose();
                }
                ListThumbnailResult.Clear();
            }

            if (ListFinalThumbnailResult != null)
            {
                foreach (ThumbnailModel item in ListFinalThumbnailResult)
                {
                    item?.Dispose();
                }

                ListFinalThumbnailResult.Clear();
            }

            ListTimeHeader?.Clear();
        }

        /*
         * Scroll Event
         * */
        public async void OnResultViewerScrollChanged(object param)
        {

            // Expects an ObjectEventParameter carrying the ScrollViewer as Param and
            // ScrollChangedEventArgs as EventArgs; any other shape fails these casts.
            var objectEventParam = (ObjectEventParameter)param;
            var scrollViewer = (ScrollViewer)objectEventParam.Param;
            var evt = (ScrollChangedEventArgs)objectEventParam.EventArgs;

            if (scrollViewer == null) return;

            _scrollViewer = scrollViewer;

            // Cleared on every scroll event, so the bottom flag survives only when this event
            // itself triggers a load.
            _isThumbAtBottom = false;

            // When the content fits without scrolling, the view is pinned to the top.
            if (scrollViewer.ScrollableHeight == 0)
            {
                _scrollViewer.ScrollToTop();
            }

            // Loads only at the bottom, and only for a downward move with no shrinking viewport.
            // ScrollableHeight 1200, VerticalOffset 1200, VerticalChange 40 and
            // ViewportHeightChange 0 loads; a resize that shrinks the viewport does not.
            if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
            {

                if (evt.VerticalChange > 0 && evt.ViewportHeightChange >= 0)
                {
                    // The handler's Task is awaited and the dispatcher yielded before the offset
                    // is recorded, so the saved offset is read only after the next page has been
                    // requested.
                    await OnHandleSearchRecordingByScrollChanged?.Invoke(true);
                    await Task.Yield();
                    _oldVerticalOffset = scrollViewer.VerticalOffset;
                    _isThumbAtBottom = true;
                }
            }
        }

        private async void OnThumbDragCompletedChanged(bool value)
        {
            // Runs only when a thumb drag both started and completed, a scroll viewer is known,
            // and the last scroll event loaded at the bottom. Dragging the thumb to the bottom
            // thus loads one more page.
            if (ThumbDragCompleted && ThumbDragStarted && _scrollViewer != null && _isThumbAtBottom)
            {
                await OnHandleSearchRecordingByScrollChanged?.Invoke(true);

                // Layout is refreshed and the dispatcher yielded before restoring, so the offset
                // applies to an extent that already includes the new items.
                _scrollViewer.UpdateLayout();

                await Task.Yield();

                // Puts the view back at the offset saved after the last bottom load instead of
                // leaving it at the new bottom.
                _scrollViewer.ScrollToVerticalOffset(_oldVerticalOffset);

                // With all three flags cleared, a new drag and a new bottom load are needed before
                // this runs again.
                _isThumbAtBottom = false;
                ThumbDragCompleted = false;
                ThumbDragStarted = false;

            }
        }
        private async void LoadMore(object resultViewer)
        {
            // The load-more button always passes true to its handler.
            await OnHandleSearchRecordingByLoadMoreButton?.Invoke(true);
        }

        #region Dispose
        private bool _DisposedValue = false;

        /// <summary>
        /// Disposes the search results and every camera, then drops the menu and selected-thumbnail
        /// references. The flag limits this release to one pass, while base.Dispose runs on every
        /// call. _ListCamera is nulled through the field, so no ListCamera notification is raised
        /// and TotalCamera keeps its last value.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    DisposeAndClearSearchResults();

                    if (ListCamera != null)
                    {
                        foreach (AICameraInfo item in ListCamera)
                        {
                            item?.Dispose();
                        }
                        _ListCamera = null;
                    }

                    PluginMenuModel = null;
                    DetailThumbnailSelectedItem = null;

                }
                _DisposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion //Dispose
        #region Delegate

        public delegate void OnHandleSearchRecordingBySortItemEventHandler();
        /// <summary>
        /// The scroll and load-more handlers return a Task so callers can await the search before
        /// touching the scroll position; the sort and display-mode handlers return nothing.
        /// </summary>
        public delegate Task OnHandleSearchRecordingByScrollChangedEventHandler(bool IsScrollFlag);
        public delegate Task OnHandleSearchRecordingByLoadMoreButtonEventHandler(bool LoadMoreFlag);
        public delegate void OnHandleSearchRecordingByModeDisplayEventHandler();

        #endregion
    }

    #endregion //Main

    #region ThumbnailSearchItem

    /// <summary>
    /// One group of result thumbnails, labelled by a date-and-hour text or a relevance title; it
    /// owns its thumbnails and disposes them with itself.
    /// </summary>
    public class ThumbnailSearchItem : ViewModelBase
    {
        #region Declare

        private DateTime _DateItem;
        private string _RelevanceSortTitle;
        private ObservableCollection<BaseThumbnail> _ListThumbnail;

        #endregion //Declare
        #region Properties
        public DateTime DateItem
        {
            get => _DateItem;
            set
            {
                _DateItem = value;
                OnPropertyChanged("DateItem");
            }
        }

        public string RelevanceSortTitle
        {
            get => _RelevanceSortTitle;
            set
            {
                _RelevanceSortTitle = value;
                OnPropertyChanged("RelevanceSortTitle");
            }
        }

        public string DateItemFormat
        {
            get
            {
                // The pattern comes from the current culture, but formatting uses the invariant
                // culture, so placeholders such as the date separator resolve to invariant
                // symbols.
                string dateStringFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

                // DateTime.MinValue marks an item with no date and yields an empty label;
                // otherwise the short date is followed by an hour range.
                return _DateItem == DateTime.MinValue ? string.Empty : _DateItem.ToString(dateStringFormat, System.Globalization.CultureInfo.InvariantCulture) + FormatTime();
            }
        }


        public ObservableCollection<BaseThumbnail> ListThumbnail
        {
            get => _ListThumbnail;
            set
            {
                _ListThumbnail = value;
                OnPropertyChanged("ListThumbnail");
            }
        }
        #endregion //Properties

        public ThumbnailSearchItem()
        {
            _ListThumbnail = new ObservableCollection<BaseThumbnail>();
        }

        /// <summary>
        /// Builds a one-hour range from the hour component: 14:25 gives " 14:00-15:00", and 23:40
        /// gives " 23:00-00:00", because adding an hour rolls the TimeSpan into the next day and hh
        /// shows only the hours part. Minutes are always dropped.
        /// </summary>
        private string FormatTime()
        {
            TimeSpan dt = _DateItem.TimeOfDay;

            TimeSpan range = TimeSpan.FromHours(1);

            return " " + dt.ToString("hh") + ":00-" + dt.Add(range).ToString("hh") + ":00";

        }


        #region Dispose
        private bool _DisposedValue = false;

        /// <summary>
        /// Disposes each thumbnail, then clears and nulls the list through the property so bindings
        /// are notified; repeated calls skip the release but still reach base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    //Clear list item
                    if (ListThumbnail != null)
                    {
                        foreach (BaseThumbnail item in ListThumbnail)
                        {
                            item?.Dispose();
                        }

                        ListThumbnail.Clear();
                        ListThumbnail = null;
                    }
                }
                _DisposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion //Dispose


    }

    #endregion //ThumbnailSearchItem

    #region AISortModel
    /// <summary>
    /// One entry of the sort choice list, pairing display text with a sort type; items start
    /// enabled.
    /// </summary>
    public class SortItem : ViewModelBase
    {
        private string _SortText;
        private Constants.SortType _SortType;

        public string SortText
        {
            get => _SortText;
            set
            {
                _SortText = value;
                OnPropertyChanged("SortText");
            }
        }

        public Constants.SortType SortType
        {
            get => _SortType;
            set
            {
                _SortType = value;
                OnPropertyChanged("SortType");
            }
        }

        public bool IsEnabledSortItem
        {
            get => _IsEnabledSortItem;
            set
            {
                _IsEnabledSortItem = value;
                OnPropertyChanged("IsEnabledSortItem");
            }
        }

        private bool _IsEnabledSortItem = true;
    }
    #endregion //AISortModel

    #region TimeHeader

    /// <summary>
    /// A time label for the timeline header; the result view model clears these but does not
    /// dispose them.
    /// </summary>
    public class TimeHeader : ViewModelBase
    {
        public DateTime DateItem { get; set; }

        public string StringDate
        {
            get
            {
                // Shows the time part only, in the current culture's long time format.
                return DateItem.ToLongTimeString();
            }
        }

        /// <summary>
        /// Starts at 160 wide with a zero margin unless the caller sets them.
        /// </summary>
        public int ItemWidth { get; set; } = 160;

        public Thickness ItemMargin { get; set; } = new Thickness(0);

        public int Id { get; set; }

        public string Header { get; set; }
    }

    #endregion //TimeHeader



    #region ThumbnailModel

    /// <summary>
    /// A timeline row that pairs one camera with its thumbnails; disposing the row also disposes
    /// the camera, so the row owns the camera's lifetime.
    /// </summary>
    public class ThumbnailModel : ViewModelBase
    {
        private ObservableCollection<BaseThumbnail> _ListThumbnail;

        public AICameraInfo Camera { get; set; }

        public ObservableCollection<BaseThumbnail> ListThumbnail
        {
            get
            {
                return _ListThumbnail;
            }

            set
            {
                _ListThumbnail = value;
                OnPropertyChanged("ListThumbnail");
            }
        }

        public ThumbnailModel()
        {
            // Always true inside a constructor, so every row starts with an empty list.
            if (_ListThumbnail == null)
            {
                _ListThumbnail = new ObservableCollection<BaseThumbnail>();
            }
        }

        #region Dispose

        private bool _DisposedValue = false;

        /// <summary>
        /// Disposes each thumbnail, clears and nulls the list, then disposes and drops the camera;
        /// the flag makes this happen once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (ListThumbnail != null)
                    {
                        foreach (BaseThumbnail item in ListThumbnail)
                        {
                            item.Dispose();
                        }

                        ListThumbnail.Clear();
                        ListThumbnail = null;

                    }

                    if (Camera != null)
                    {
                        Camera.Dispose();
                        Camera = null;
                    }

                }
                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Hides the inherited Dispose rather than overriding it, so it runs only through a
        /// ThumbnailModel-typed reference, as in DisposeAndClearSearchResults; a call through a
        /// base-typed reference does not reach this method.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
        }

        #endregion //Dispose
    }



    #endregion
}
