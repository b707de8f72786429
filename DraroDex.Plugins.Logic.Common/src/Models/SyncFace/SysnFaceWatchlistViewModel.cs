/*
 * Fetches face watchlist records from a source AI server, lets the user narrow them with
 * per-column filters, and copies the selected records to a target server. A fetch first probes the
 * source with a GET on system/info through CheckSeverAIComunicate. ConditionSearch then returns
 * the full result into ListFaceRegisteredFromServer, while records it raises one by one through
 * OnHandleSetWatchlistItem are added to the displayed ListFaceRegistered. FilterFaceRegistered
 * rebuilds the displayed list from the full list using SearchItem and the ItemFilter lists that
 * the Get*FilterList methods build. A copy probes the target, requires a face-capable camera on
 * it, and then CopyData turns each selected row into a SetMatchingRequests, sends it through
 * SaveMatchingDataAsync and counts the outcomes. The Get and Copy buttons also act as Cancel
 * buttons, switched by IsShowProcessGet and ButtonContent, and they share the cancellation token
 * sources held in private fields.
 */
using DraroDex.Plugins.Logic.Common.ViewModels.VXToolLib;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.Models.SyncFace
{
    /// <summary>
    /// SysnFace ViewModel
    /// </summary>
    public class SysnFaceWatchlistViewModel : ViewModels.ViewModelBase
    {
        /// <summary>
        /// Number 0
        /// </summary>
        public const int NumberZero = 0;

        /// <summary>
        /// Number 1
        /// </summary>
        public const int NumberOne = 1;

        /// <summary>
        /// Cancel Token Source
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;
        /// <summary>
        /// Cancel Get Face Token Source
        /// </summary>
        private CancellationTokenSource _CancelGetFaceTokenSource;

        /// <summary>
        /// Symbol comma with space
        /// </summary>
        public const string Comma = ", ";

        /// <summary>
        /// Get member SyncFaceCommand
        /// </summary>
        public ICommand GetSyncFaceCommand { get; set; }

        /// <summary>
        /// Get member SyncFaceCopyCommand
        /// </summary>
        public ICommand SyncFaceCopyCommand { get; set; }
        /// <summary>
        ///  command OnSettingAllItemCanCopyCommand
        /// </summary>
        public ICommand OnSettingAllItemCanCopyCommand { get; set; }

        /// <summary>
        /// Get member OpenFilterPopupCommand
        /// </summary>
        public ICommand OpenFilterPopupCommand { get; set; }

        /// <summary>
        /// Get member ClearFilterCommand
        /// </summary>
        public ICommand ClearFilterCommand { get; set; }

        /// <summary>
        /// Get member AgeFilterCommand
        /// </summary>
        public ICommand AgeFilterCommand { get; set; }

        /// <summary>
        /// ListFaceRegisteredFromServer
        /// </summary>
        public ObservableCollection<Domain.Models.FaceRegisteredItem> ListFaceRegisteredFromServer { get; set; }

        /// <summary>
        /// ListServerSource
        /// </summary>
        public ObservableCollection<ServerConnectionModel> ListServerSource { get; set; }

        /// <summary>
        /// ListServerTarget
        /// </summary>
        public ObservableCollection<ServerConnectionModel> ListServerTarget { get; set; }

        /// <summary>
        /// Get member ServerSourceSelected
        /// </summary>
        private ServerConnectionModel _ServerSourceSelected = new ServerConnectionModel();
        /// <summary>
        /// Get member ServerSourceSelected
        /// </summary>
        public ServerConnectionModel ServerSourceSelected
        {
            get
            {
                return _ServerSourceSelected;
            }
            // Only raises change notification; unlike the target setter it does not recompute
            // IsActiveCopyButton. The source server is read by GetFaceRegistered for the probe, by
            // GetMatchingFaceByServer for the client and search, and by CopyFaceRegistered, which
            // refuses to copy when it Equals the target.
            set
            {
                _ServerSourceSelected = value;
                OnPropertyChanged(nameof(ServerSourceSelected));
            }
        }

        /// <summary>
        /// Get member ServerTargetSelected
        /// </summary>
        private ServerConnectionModel _ServerTargetSelected = new ServerConnectionModel();
        /// <summary>
        /// Get member ServerTargetSelected
        /// </summary>
        public ServerConnectionModel ServerTargetSelected
        {
            get
            {
                return _ServerTargetSelected;
            }
            set
            {
                _ServerTargetSelected = value;
                OnPropertyChanged(nameof(ServerTargetSelected));
                // Copy becomes active only when a target is set and at least one row is displayed;
                // with ListFaceRegistered null or empty it is switched off. Going through the
                // IsActiveCopyButton setter also recomputes whether the row checkboxes and the
                // filters are enabled.
                if ((ServerTargetSelected != null && ServerTargetSelected != null) && (ListFaceRegistered != null && ListFaceRegistered.Count > 0))
                {
                    IsActiveCopyButton = true;
                }
                else
                {
                    IsActiveCopyButton = false;
                }
            }
        }

        /// <summary>
        /// Get member ListFaceRegistered
        /// </summary>
        private ObservableCollection<Domain.Models.FaceRegisteredItem> _ListFaceRegistered;
        /// <summary>
        /// Get member ListFaceRegistered
        /// </summary>
        public ObservableCollection<Domain.Models.FaceRegisteredItem> ListFaceRegistered
        {
            get
            {
                return _ListFaceRegistered;
            }
            set
            {
                // Holds only the rows currently shown, a subset of ListFaceRegisteredFromServer.
                // SetFaceWatchListItemExport appends to it during a fetch, FilterFaceRegistered
                // clears and refills the same instance, and CopyData reads IsSelectToCopy from its
                // rows to decide what to send.
                _ListFaceRegistered = value;
                OnPropertyChanged(nameof(ListFaceRegistered));
            }
        }

        /// <summary>
        /// Get member ListCategory
        /// </summary>
        private ObservableCollection<string> _ListCategory;
        /// <summary>
        /// Get member ListCategory
        /// </summary>
        public ObservableCollection<string> ListCategory
        {
            get
            {
                return _ListCategory;
            }
            set
            {
                _ListCategory = value;
                OnPropertyChanged(nameof(ListCategory));
            }
        }

        /// <summary>
        /// Get member ResultDisplay
        /// </summary>
        private string _ResultDisplay = string.Empty;
        /// <summary>
        /// Get member ResultDisplay
        /// </summary>
        public string ResultDisplay
        {
            get
            {
                return _ResultDisplay;
            }
            set
            {
                // Carries the fetch summary text. GetMatchingFaceByServer compares it with the
                // zero-result string built from the same resource to decide whether Copy becomes
                // active, so a change to how it is formatted must be made in both places.
                _ResultDisplay = value;
                OnPropertyChanged(nameof(ResultDisplay));
            }
        }

        /// <summary>
        /// Get member CopySuccessCount
        /// </summary>
        public int CopySuccessCount { get; set; } = 0;

        /// <summary>
        /// Get member NotCopiedCount
        /// </summary>
        public int NotCopiedCount { get; set; } = 0;

        /// <summary>
        /// Get member NotCopiedOver1000Count
        /// </summary>
        public int NotCopiedOver1000Count { get; set; } = 0;

        /// <summary>
        /// Get member CopyResultString
        /// </summary>
        private string _CopyResultString = string.Empty;
        /// <summary>
        /// Get member CopyResultString
        /// </summary>
        public string CopyResultString
        {
            get
            {
                return _CopyResultString;
            }
            set
            {
                // Shows progress such as the Copying text with "3/10" while CopyData runs, then
                // the three-part summary that CopyFaceData joins with Comma. CopyData and
                // GetFaceRegistered reset it to empty before they start.
                _CopyResultString = value;
                OnPropertyChanged(nameof(CopyResultString));
            }
        }

        /// <summary>
        /// Get member SearchItem
        /// </summary>
        private FaceWatchlistSearch _SearchItem = new FaceWatchlistSearch();
        /// <summary>
        /// Get member SearchItem
        /// </summary>
        public FaceWatchlistSearch SearchItem
        {
            get
            {
                return _SearchItem;
            }
            set
            {
                // FilterFaceRegistered reads the age bounds, the blank-age flag, AlarmThreshold
                // and Result from this object. InitItemSearch replaces it with a fresh instance at
                // the start of every fetch, so filters set before a fetch do not carry over.
                _SearchItem = value;
                OnPropertyChanged(nameof(SearchItem));
            }
        }

        /// <summary>
        /// Has exception error in request
        /// </summary>
        public bool _HasExceptionErrorRequest = false;

        /// <summary>
        /// Get member UIHasError
        /// </summary>
        private bool _UIHasError = false;
        /// <summary>
        /// Get member UIHasError
        /// </summary>
        public bool UIHasError
        {
            get
            {
                return _UIHasError;
            }
            set
            {
                // Set true by AgeFilter when the From bound is above the To bound, and set back to
                // false after each filter pass and after each completed fetch.
                _UIHasError = value;
                OnPropertyChanged(nameof(UIHasError));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupNameFilter
        /// </summary>
        private bool _IsOpenPopupNameFilter = false;
        /// <summary>
        /// Get member IsOpenPopupNameFilter
        /// </summary>
        public bool IsOpenPopupNameFilter
        {
            get
            {
                return _IsOpenPopupNameFilter;
            }
            set
            {
                // Each IsOpenPopup flag is bound to one filter popup. OpenFilterPopup toggles them
                // by the name of the clicked checkbox, OnClearFilter closes them by the name of
                // the clear button, and AgeFilter closes the age popup after a valid filter.
                _IsOpenPopupNameFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupNameFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupAgeFilter
        /// </summary>
        private bool _IsOpenPopupAgeFilter = false;
        /// <summary>
        /// Get member IsOpenPopupAgeFilter
        /// </summary>
        public bool IsOpenPopupAgeFilter
        {
            get
            {
                return _IsOpenPopupAgeFilter;
            }
            set
            {
                _IsOpenPopupAgeFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupAgeFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupGenderFilter
        /// </summary>
        private bool _IsOpenPopupGenderFilter = false;
        /// <summary>
        /// Get member IsOpenPopupGenderFilter
        /// </summary>
        public bool IsOpenPopupGenderFilter
        {
            get
            {
                return _IsOpenPopupGenderFilter;
            }
            set
            {
                _IsOpenPopupGenderFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupGenderFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupCategoryFilter
        /// </summary>
        private bool _IsOpenPopupCategoryFilter = false;
        /// <summary>
        /// Get member IsOpenPopupCategoryFilter
        /// </summary>
        public bool IsOpenPopupCategoryFilter
        {
            get
            {
                return _IsOpenPopupCategoryFilter;
            }
            set
            {
                _IsOpenPopupCategoryFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupCategoryFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupMatchingFilter
        /// </summary>
        private bool _IsOpenPopupMatchingFilter = false;
        /// <summary>
        /// Get member IsOpenPopupMatchingFilter
        /// </summary>
        public bool IsOpenPopupMatchingFilter
        {
            get
            {
                return _IsOpenPopupMatchingFilter;
            }
            set
            {
                _IsOpenPopupMatchingFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupMatchingFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupAlarmThresholdFilter
        /// </summary>
        private bool _IsOpenPopupAlarmThresholdFilter = false;
        /// <summary>
        /// Get member IsOpenPopupAlarmThresholdFilter
        /// </summary>
        public bool IsOpenPopupAlarmThresholdFilter
        {
            get
            {
                return _IsOpenPopupAlarmThresholdFilter;
            }
            set
            {
                // This popup is opened by the checkbox named CheckboxFilterTrackingId and cleared
                // by btnAlarmThresholdFilter, which empties SearchItem.AlarmThreshold.
                _IsOpenPopupAlarmThresholdFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupAlarmThresholdFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupValidityPeriodFilter
        /// </summary>
        private bool _IsOpenPopupValidityPeriodFilter = false;
        /// <summary>
        /// Get member IsOpenPopupValidityPeriodFilter
        /// </summary>
        public bool IsOpenPopupValidityPeriodFilter
        {
            get
            {
                return _IsOpenPopupValidityPeriodFilter;
            }
            set
            {
                _IsOpenPopupValidityPeriodFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupValidityPeriodFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupDeleteTypeFilter
        /// </summary>
        private bool _IsOpenPopupDeleteTypeFilter = false;
        /// <summary>
        /// Get member IsOpenPopupDeleteTypeFilter
        /// </summary>
        public bool IsOpenPopupDeleteTypeFilter
        {
            get
            {
                return _IsOpenPopupDeleteTypeFilter;
            }
            set
            {
                _IsOpenPopupDeleteTypeFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupDeleteTypeFilter));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupResultFilter
        /// </summary>
        private bool _IsOpenPopupResultFilter = false;
        /// <summary>
        /// Get member IsOpenPopupResultFilter
        /// </summary>
        public bool IsOpenPopupResultFilter
        {
            get
            {
                return _IsOpenPopupResultFilter;
            }
            set
            {
                _IsOpenPopupResultFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupResultFilter));
            }
        }

        /// <summary>
        /// Get member IsSelectAll
        /// </summary>
        private bool _IsSelectAll = false;
        /// <summary>
        /// Get member IsSelectAll
        /// </summary>
        public bool IsSelectAll
        {
            get
            {
                return _IsSelectAll;
            }
            set
            {
                // Pushes the new value onto every displayed row through SettingAllItemCanCopy.
                // Because that method is async void and queues its work on the dispatcher, the
                // rows change after this setter has returned; GetMatchingFaceByServer sets this to
                // false after a fetch so no row starts out selected.
                _IsSelectAll = value;
                OnPropertyChanged(nameof(IsSelectAll));
                SettingAllItemCanCopy();
            }
        }

        /// <summary>
        /// Get member IsShowProcessCopy
        /// </summary>
        private bool _IsShowProcessCopy = false;
        /// <summary>
        /// Get member IsShowProcessCopy
        /// </summary>
        public bool IsShowProcessCopy
        {
            get
            {
                return _IsShowProcessCopy;
            }
            set
            {
                // Set false while a copy is running and back to true when it finishes, fails or is
                // cancelled; the constructor starts it at true.
                _IsShowProcessCopy = value;
                OnPropertyChanged(nameof(IsShowProcessCopy));
            }
        }

        /// <summary>
        /// Get member IsShowProcessGet
        /// </summary>
        private bool _IsShowProcessGet = false;
        /// <summary>
        /// Get member IsShowProcessGet
        /// </summary>
        public bool IsShowProcessGet
        {
            get
            {
                return _IsShowProcessGet;
            }
            set
            {
                // True while a fetch or a filter pass is running. GetFaceRegistered uses this
                // value to choose between starting a fetch and cancelling one, so every path that
                // ends a fetch has to put it back to false or the next Get click will only cancel.
                _IsShowProcessGet = value;
                OnPropertyChanged(nameof(IsShowProcessGet));
            }
        }

        /// <summary>
        /// Get member IsChangeData
        /// </summary>
        private bool _IsChangeData = true;
        /// <summary>
        /// Get member IsChangeData
        /// </summary>
        public bool IsChangeData
        {
            get
            {
                return _IsChangeData;
            }
            set
            {
                // Set true at the start of CopyData and false at its end, including after CopyData
                // has caught an exception.
                _IsChangeData = value;
                OnPropertyChanged(nameof(IsChangeData));
            }
        }

        /// <summary>
        /// Get member IsCopiedSuccessAll
        /// </summary>
        private bool _IsCopiedSuccessAll = true;
        /// <summary>
        /// Get member IsCopiedSuccessAll
        /// </summary>
        public bool IsCopiedSuccessAll
        {
            get
            {
                return _IsCopiedSuccessAll;
            }
            set
            {
                // Written at the end of CopyData as whether the success count equals the number of
                // selected rows; for example, 5 selected with 4 successes gives false. It starts
                // true and CopyData sets it false before sending anything.
                _IsCopiedSuccessAll = value;
                OnPropertyChanged(nameof(IsCopiedSuccessAll));
            }
        }

        /// <summary>
        /// Get member ButtonContent
        /// </summary>
        private string _ButtonContent;
        /// <summary>
        /// Get member ButtonContent
        /// </summary>
        public string ButtonContent
        {
            get
            {
                return _ButtonContent;
            }
            set
            {
                // The text doubles as the Copy button's mode: CopyFaceRegistered compares it with
                // the Cancel resource to decide between starting and cancelling a copy. Every path
                // that ends a copy therefore resets it to the Copy resource.
                _ButtonContent = value;
                OnPropertyChanged(nameof(ButtonContent));
            }
        }

        /// <summary>
        /// Get member ButtonGetContent
        /// </summary>
        private string _ButtonGetContent;
        /// <summary>
        /// Get member ButtonGetContent
        /// </summary>
        public string ButtonGetContent
        {
            get
            {
                return _ButtonGetContent;
            }
            set
            {
                // Shows Cancel while a fetch runs and the Get text otherwise; unlike the Copy
                // button, the Get button's mode is decided by IsShowProcessGet, not by this text.
                _ButtonGetContent = value;
                OnPropertyChanged(nameof(ButtonGetContent));
            }
        }

        /// <summary>
        /// Get member IsActiveCheckboxSelectItems
        /// </summary>
        private bool _IsActiveCheckboxSelectItems = true;
        /// <summary>
        /// Get member IsActiveCheckboxSelectItems
        /// </summary>
        public bool IsActiveCheckboxSelectItems
        {
            get
            {
                return _IsActiveCheckboxSelectItems;
            }
            set
            {
                // Usually changed through its backing field by the IsActiveCopyButton and
                // IsActiveGetButton setters rather than through this setter.
                _IsActiveCheckboxSelectItems = value;
                OnPropertyChanged(nameof(IsActiveCheckboxSelectItems));
            }
        }

        /// <summary>
        /// Get member IsActiveCopyButton
        /// </summary>
        private bool _IsActiveCopyButton = true;
        /// <summary>
        /// Get member IsActiveCopyButton
        /// </summary>
        public bool IsActiveCopyButton
        {
            get
            {
                return _IsActiveCopyButton;
            }
            set
            {
                _IsActiveCopyButton = value;
                // Row checkboxes and filters are enabled only when both Copy and Get are active;
                // for example, Copy false with Get true gives false for both. The backing fields
                // are written directly, so this setter raises the change notifications for
                // IsEnableFilter and IsActiveCheckboxSelectItems itself.
                var bothButtonsActive = _IsActiveCopyButton && _IsActiveGetButton ? true : false;
                _IsActiveCheckboxSelectItems = bothButtonsActive;
                _IsEnableFilter = bothButtonsActive;
                OnPropertyChanged(nameof(IsActiveCopyButton));
                OnPropertyChanged(nameof(IsEnableFilter));
                OnPropertyChanged(nameof(IsActiveCheckboxSelectItems));
            }
        }

        /// <summary>
        /// Get member IsActiveGetButton
        /// </summary>
        private bool _IsActiveGetButton = true;
        /// <summary>
        /// Get member IsActiveGetButton
        /// </summary>
        public bool IsActiveGetButton
        {
            get
            {
                return _IsActiveGetButton;
            }
            set
            {
                _IsActiveGetButton = value;
                // Mirrors the IsActiveCopyButton setter, so the checkbox and filter state depends
                // only on the latest pair of button values, whichever setter ran last.
                var bothButtonsActive = _IsActiveCopyButton && _IsActiveGetButton ? true : false;
                _IsActiveCheckboxSelectItems = bothButtonsActive;
                _IsEnableFilter = bothButtonsActive;
                OnPropertyChanged(nameof(IsActiveGetButton));
                OnPropertyChanged(nameof(IsEnableFilter));
                OnPropertyChanged(nameof(IsActiveCheckboxSelectItems));
            }
        }

        /// <summary>
        /// Get member IsEnabledServerSourceSelector
        /// </summary>
        private bool _IsEnabledServerSourceSelector = true;
        /// <summary>
        /// Get member IsEnabledServerSourceSelector
        /// </summary>
        public bool IsEnabledServerSourceSelector
        {
            get
            {
                return _IsEnabledServerSourceSelector;
            }
            set
            {
                // Disabled while a fetch or a copy runs so the source cannot change under them,
                // and re-enabled by each of their exit paths.
                _IsEnabledServerSourceSelector = value;
                OnPropertyChanged(nameof(IsEnabledServerSourceSelector));
            }
        }

        /// <summary>
        /// Get member IsEnabledServerTargetSelector
        /// </summary>
        private bool _IsEnabledServerTargetSelector = true;
        /// <summary>
        /// Get member IsEnabledServerTargetSelector
        /// </summary>
        public bool IsEnabledServerTargetSelector
        {
            get
            {
                return _IsEnabledServerTargetSelector;
            }
            set
            {
                // Disabled while a fetch or a copy runs; SaveMatchingDataAsync reads
                // ServerTargetSelected for every request, so the target must stay fixed during a
                // copy.
                _IsEnabledServerTargetSelector = value;
                OnPropertyChanged(nameof(IsEnabledServerTargetSelector));
            }
        }

        /// <summary>
        /// Get member IsOpenPopupFaceFilter
        /// </summary>
        private bool _IsOpenPopupFaceFilter = false;
        /// <summary>
        /// Get member IsOpenPopupFaceFilter
        /// </summary>
        public bool IsOpenPopupFaceFilter
        {
            get
            {
                return _IsOpenPopupFaceFilter;
            }
            set
            {
                // Toggled by the checkbox named CheckboxFilterFace; OnClearFilter has no case that
                // closes it.
                _IsOpenPopupFaceFilter = value;
                OnPropertyChanged(nameof(IsOpenPopupFaceFilter));
            }
        }

        /// <summary>
        /// Get member FirstName
        /// </summary>
        private string _FirstName;
        /// <summary>
        /// Get member FirstName
        /// </summary>
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                // A value longer than 50 characters shows a message box and is cut to its first
                // 50; null and empty values are stored unchanged. The value is copied into
                // ConditionSearch only when the next fetch starts, so editing it does not
                // re-filter the shown rows.
                if (!string.IsNullOrEmpty(value) && value.Length > 50)
                {
                    MessageBoxHub.Show(string.Format(Properties.Resources.OwnerNameFilterExceedMessage, Properties.Resources.FirstName, "50"), string.Empty, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, 50);
                }
                _FirstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        /// <summary>
        /// Get member LastName
        /// </summary>
        private string _LastName;
        /// <summary>
        /// Get member LastName
        /// </summary>
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                // Applies the same 50-character cap as FirstName, naming the last-name resource in
                // the message.
                if (!string.IsNullOrEmpty(value) && value.Length > 50)
                {
                    MessageBoxHub.Show(string.Format(Properties.Resources.OwnerNameFilterExceedMessage, Properties.Resources.LastName, "50"), string.Empty, Constants.MessageLayoutType.OKLayout);
                    value = value.Substring(0, 50);
                }
                _LastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        /// <summary>
        /// Get member AgeFromList
        /// </summary>
        private ObservableCollection<string> _AgeFromList;
        /// <summary>
        /// Get member AgeFromList
        /// </summary>
        public ObservableCollection<string> AgeFromList
        {
            get
            {
                return _AgeFromList;
            }
            set
            {
                // Filled once by InitItemSearch with "-" and the starts of each decade up to
                // "100+"; later fetches keep the existing list.
                _AgeFromList = value;
                OnPropertyChanged(nameof(AgeFromList));
            }
        }

        /// <summary>
        /// Get member AgeToList
        /// </summary>
        private ObservableCollection<string> _AgeToList;
        /// <summary>
        /// Get member AgeToList
        /// </summary>
        public ObservableCollection<string> AgeToList
        {
            get
            {
                return _AgeToList;
            }
            set
            {
                // Filled once by InitItemSearch with "-" and the last year of each decade up to
                // 99; there is no entry that pairs with "100+".
                _AgeToList = value;
                OnPropertyChanged(nameof(AgeToList));
            }
        }


        /// <summary>
        /// Get MessageDataResult
        /// </summary>
        private ObservableCollection<MessageItem> _MessageDataResult;
        /// <summary>
        /// Get MessageDataResult
        /// </summary>
        public ObservableCollection<MessageItem> MessageDataResult
        {
            get
            {
                return _MessageDataResult;
            }
            set
            {
                // Recreated at the start of each CopyData call; it only gains an entry when
                // CopyData catches an exception.
                _MessageDataResult = value;
                OnPropertyChanged(nameof(MessageDataResult));
            }
        }

        /// <summary>
        /// Get member ListGenderToFilter
        /// </summary>
        private ObservableCollection<ItemFilter> _ListGenderToFilter;
        /// <summary>
        /// Get member ListGenderToFilter
        /// </summary>
        public ObservableCollection<ItemFilter> ListGenderToFilter
        {
            get
            {
                return _ListGenderToFilter;
            }
            set
            {
                // Each filter list holds one ItemFilter per distinct value of one column, rebuilt
                // from the full result by its Get*FilterList method with every entry selected.
                // FilterFaceRegistered keeps only rows whose value is among the selected names,
                // and an empty selection empties the whole result.
                _ListGenderToFilter = value;
                OnPropertyChanged(nameof(ListGenderToFilter));
            }
        }

        /// <summary>
        /// Get member ListCategoryToFilter
        /// </summary>
        private ObservableCollection<ItemFilter> _ListCategoryToFilter;
        /// <summary>
        /// Get member ListCategoryToFilter
        /// </summary>
        public ObservableCollection<ItemFilter> ListCategoryToFilter
        {
            get
            {
                return _ListCategoryToFilter;
            }
            set
            {
                _ListCategoryToFilter = value;
                OnPropertyChanged(nameof(ListCategoryToFilter));
            }
        }

        /// <summary>
        /// Get member ListMatchingToFilter
        /// </summary>
        private ObservableCollection<ItemFilter> _ListMatchingToFilter;
        /// <summary>
        /// Get member ListMatchingToFilter
        /// </summary>
        public ObservableCollection<ItemFilter> ListMatchingToFilter
        {
            get
            {
                return _ListMatchingToFilter;
            }
            set
            {
                _ListMatchingToFilter = value;
                OnPropertyChanged(nameof(ListMatchingToFilter));
            }
        }

        /// <summary>
        /// Get member ListDeleteTypeToFilter
        /// </summary>
        private ObservableCollection<ItemFilter> _ListDeleteTypeToFilter;
        /// <summary>
        /// Get member ListDeleteTypeToFilter
        /// </summary>
        public ObservableCollection<ItemFilter> ListDeleteTypeToFilter
        {
            get
            {
                return _ListDeleteTypeToFilter;
            }
            set
            {
                _ListDeleteTypeToFilter = value;
                OnPropertyChanged(nameof(ListDeleteTypeToFilter));
            }
        }

        /// <summary>
        /// Get member ListValidityPeriodToFilter
        /// </summary>
        private ObservableCollection<ItemFilter> _ListValidityPeriodToFilter;
        /// <summary>
        /// Get member ListValidityPeriodToFilter
        /// </summary>
        public ObservableCollection<ItemFilter> ListValidityPeriodToFilter
        {
            get
            {
                return _ListValidityPeriodToFilter;
            }
            set
            {
                _ListValidityPeriodToFilter = value;
                OnPropertyChanged(nameof(ListValidityPeriodToFilter));
            }
        }

        /// <summary>
        /// Get member ConditionSearch
        /// </summary>
        private ViewModels.ConditionSearchViewModel _ConditionSearch;
        /// <summary>
        /// Get member ConditionSearch
        /// </summary>
        public ViewModels.ConditionSearchViewModel ConditionSearch
        {
            get
            {
                return _ConditionSearch;
            }
            set
            {
                // Performs the server search and raises OnHandleSetWatchlistItem for streamed
                // records; the constructor subscribes SetFaceWatchListItemExport to that event and
                // Dispose unsubscribes it before disposing the instance.
                _ConditionSearch = value;
                OnPropertyChanged(nameof(ConditionSearch));
            }
        }

        /// <summary>
        /// Get member IsVisibleAge
        /// </summary>
        private bool _IsVisibleAge = true;
        /// <summary>
        /// Get member IsVisibleAge
        /// </summary>
        public bool IsVisibleAge
        {
            get
            {
                return _IsVisibleAge;
            }
            set
            {
                // Set by GetFaceAttributeSetting; when false, CreateFaceRegisteredItemRequest
                // leaves Age unset on the request sent to the target.
                _IsVisibleAge = value;
                OnPropertyChanged(nameof(IsVisibleAge));
            }
        }

        /// <summary>
        /// Get member IsVisibleGender
        /// </summary>
        private bool _IsVisibleGender = true;
        /// <summary>
        /// Get member IsVisibleGender
        /// </summary>
        public bool IsVisibleGender
        {
            get
            {
                return _IsVisibleGender;
            }
            set
            {
                // Set by GetFaceAttributeSetting; when false, copied records are sent with the
                // lower-case name of the Unknown gender value instead of the source gender.
                _IsVisibleGender = value;
                OnPropertyChanged(nameof(IsVisibleGender));
            }
        }

        /// <summary>
        /// Get member IsEnableFilter
        /// </summary>
        private bool _IsEnableFilter = true;
        /// <summary>
        /// Get member IsEnableFilter
        /// </summary>
        public bool IsEnableFilter
        {
            get { return _IsEnableFilter; }
            set
            {
                // Can be set directly, as GetFaceRegistered and FilterFaceRegistered do, which can
                // leave it different from IsActiveCheckboxSelectItems until one of the button
                // setters next runs.
                _IsEnableFilter = value;
                OnPropertyChanged(nameof(IsEnableFilter));
            }
        }

        /// <summary>
        /// Starts as CanResize; CopyFaceRegistered sets NoResize while a copy runs, and every copy
        /// exit path sets CanResize again.
        /// </summary>
        private ResizeMode _ResizeModeSyncFace { get; set; } = ResizeMode.CanResize;
        /// <summary>
        /// Get member ResizeModeSyncFace
        /// </summary>
        public ResizeMode ResizeModeSyncFace
        {
            get
            {
                return _ResizeModeSyncFace;
            }
            set
            {
                _ResizeModeSyncFace = value;
                OnPropertyChanged(nameof(ResizeModeSyncFace));
            }
        }

        /// <summary>
        /// Constructor for SysnFaceWatchlistViewModel
        /// </summary>
        public SysnFaceWatchlistViewModel()
        {
            // Runs before anything else so IsVisibleAge and IsVisibleGender already reflect the
            // attribute settings when the first copy request is built.
            GetFaceAttributeSetting();
            ListFaceRegistered = new ObservableCollection<Domain.Models.FaceRegisteredItem>();
            ListServerSource = new ObservableCollection<ServerConnectionModel>();
            ListServerTarget = new ObservableCollection<ServerConnectionModel>();
            ListCategoryToFilter = new ObservableCollection<ItemFilter>();
            ListMatchingToFilter = new ObservableCollection<ItemFilter>();
            ListGenderToFilter = new ObservableCollection<ItemFilter>();
            ListDeleteTypeToFilter = new ObservableCollection<ItemFilter>();
            ListValidityPeriodToFilter = new ObservableCollection<ItemFilter>();
            ConditionSearch = new ViewModels.ConditionSearchViewModel();
            // Hands the names of all configured AI servers to the search view model.
            ConditionSearch.InitializeMultiAIServers(AIServerHelper.AIServerConnections.Select(x => x.ServerName).ToList());

            UIHasError = false;
            IsShowProcessCopy = true;
            IsShowProcessGet = false;
            // Get starts enabled and Copy disabled. Because the Copy setter runs last, checkboxes
            // and filters start disabled (true and false gives false) until a fetch produces rows
            // and a target is set.
            IsActiveGetButton = true;
            IsActiveCopyButton = false;
            ButtonContent = Properties.Resources.Copy;
            ButtonGetContent = Properties.Resources.BtnGet;
            // Each command's CanExecute always returns true; whether a control can be used is
            // decided instead by the bound Is... flags.
            GetSyncFaceCommand = new RelayCommand<object>((param) => true, (param) => GetFaceRegistered());
            SyncFaceCopyCommand = new RelayCommand<object>((param) => true, (param) => CopyFaceRegistered());
            OpenFilterPopupCommand = new RelayCommand<object>((param) => true, (param) => OpenFilterPopup(param));
            ClearFilterCommand = new RelayCommand<object>((param) => true, (param) => OnClearFilter(param));
            AgeFilterCommand = new RelayCommand<object>((param) => true, (param) => AgeFilter());
            try
            {
                if (AIServerHelper.AIServerConnections != null)
                {
                    // Each non-null server is added to both lists as the same instance, so the
                    // source and the target can be the same object; CopyFaceRegistered refuses
                    // that case when the copy starts.
                    foreach (var server in AIServerHelper.AIServerConnections)
                    {
                        if (server is null)
                        {
                            continue;
                        }
                        ListServerSource.Add(server);
                        ListServerTarget.Add(server);
                    }
                }

                // Without this subscription records streamed during a fetch would not appear in
                // ListFaceRegistered until a filter pass copied them from the full list.
                ConditionSearch.OnHandleSetWatchlistItem += SetFaceWatchListItemExport;
            }
            catch (Exception ex)
            {
                // An exception here is only logged, so the view model is built with whatever
                // servers were added before it.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Age filter
        /// </summary>
        private void AgeFilter()
        {
            try
            {
                // The range is checked only when both bounds are set and neither is "-". From 50
                // with To 39 fails; From "100+" skips the comparison, where int.Parse could not
                // read it, and is always accepted. On failure the popup stays open and no filter
                // pass runs.
                if(SearchItem.AgeFromItem is not null && SearchItem.AgeToItem is not null)
                {
                    if (!(SearchItem.AgeFromItem.Equals("-") || SearchItem.AgeToItem.Equals("-")))
                    {
                        if(!SearchItem.AgeFromItem.Equals("100+") && int.Parse(SearchItem.AgeFromItem) > int.Parse(SearchItem.AgeToItem))
                        {
                            UIHasError = true;
                            var windowMsg = MessageBoxHub.Show(Properties.Resources.InvalidAgeRangeMessage, string.Empty, Constants.MessageLayoutType.OKLayout);
                            return;
                        }
                    }
                }
                // A valid range runs the filter and then closes the popup; an exception from
                // int.Parse on an unexpected value is logged below and leaves the popup open.
                FilterFaceRegistered();
                IsOpenPopupAgeFilter = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Clear filter
        /// </summary>
        /// <param name="param"></param>
        private void OnClearFilter(object param)
        {
            try
            {
                // The parameter must be a Button; any other type makes the cast throw, which is
                // logged below, and a null parameter does nothing.
                var obj = (Button)param;

                if (obj != null)
                {
                    // Each case clears one filter and closes its popup. For list-based filters,
                    // clearing means rebuilding the list from the full result with every entry
                    // selected, which lets every row through.
                    switch (obj.Name)
                    {
                        case "btnValidityPeriodFilter":
                            GetValidityPeriodFilterList();
                            IsOpenPopupValidityPeriodFilter = false;
                            break;
                        case "btnCategoryFilter":
                            GetCategoryFilterList();
                            IsOpenPopupCategoryFilter = false;
                            break;
                        // "-" for both bounds and the blank-age flag off mean FilterFaceRegistered
                        // applies no age restriction at all.
                        case "btnAgeClearFilter":
                            SearchItem.IsFilterByBlankAge = false;
                            SearchItem.AgeFromItem = "-";
                            SearchItem.AgeToItem = "-";
                            SearchItem.IsActiveAgeFromItem = true;
                            SearchItem.IsActiveAgeToItem = true;
                            IsOpenPopupAgeFilter = false;
                            break;
                        case "btnGenderClearFilter":
                            GetGenderFilterList();
                            IsOpenPopupGenderFilter = false;
                            break;
                        case "btnMatchingFilter":
                            GetMatchingFilterList();
                            IsOpenPopupMatchingFilter = false;
                            break;
                        case "btnAlarmThresholdFilter":
                            SearchItem.AlarmThreshold = string.Empty;
                            IsOpenPopupAlarmThresholdFilter = false;
                            break;
                        case "btnDeleteTypeFilter":
                            GetDeleteTypeFilterList();
                            IsOpenPopupDeleteTypeFilter = false;
                            break;
                        case "btnResultFilter":
                            SearchItem.Result = string.Empty;
                            IsOpenPopupResultFilter = false;
                            break;
                        default:
                            break;
                    }
                    // A filter pass runs after any matched button name and also after an unmatched
                    // one, since the default case only breaks out of the switch.
                    FilterFaceRegistered();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Open filter popup
        /// </summary>
        /// <param name="param"></param>
        private void OpenFilterPopup(object param)
        {
            try
            {
                // The parameter must be a CheckBox. Each click toggles the matching popup, so
                // clicking the same checkbox twice closes it again; an unknown name changes
                // nothing.
                var obj = (CheckBox)param;

                if (obj != null)
                {
                    switch (obj.Name)
                    {
                        case "CheckboxFilterAge":
                            IsOpenPopupAgeFilter = !IsOpenPopupAgeFilter;
                            break;
                        case "CheckboxFilterGender":
                            IsOpenPopupGenderFilter = !IsOpenPopupGenderFilter;
                            break;
                        case "CheckboxFilterCategory":
                            IsOpenPopupCategoryFilter = !IsOpenPopupCategoryFilter;
                            break;
                        case "CheckboxFilterMatching":
                            IsOpenPopupMatchingFilter = !IsOpenPopupMatchingFilter;
                            break;
                        // The checkbox named CheckboxFilterTrackingId opens the alarm threshold
                        // popup.
                        case "CheckboxFilterTrackingId":
                            IsOpenPopupAlarmThresholdFilter = !IsOpenPopupAlarmThresholdFilter;
                            break;
                        case "CheckboxFilterValidityPeriod":
                            IsOpenPopupValidityPeriodFilter = !IsOpenPopupValidityPeriodFilter;
                            break;
                        case "CheckboxFilterDeleteType":
                            IsOpenPopupDeleteTypeFilter = !IsOpenPopupDeleteTypeFilter;
                            break;
                        case "CheckboxFilterResult":
                            IsOpenPopupResultFilter = !IsOpenPopupResultFilter;
                            break;
                        case "CheckboxFilterFace":
                            IsOpenPopupFaceFilter = !IsOpenPopupFaceFilter;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Setting CanCopy all item
        /// </summary>
        private async void SettingAllItemCanCopy()
        {
            try
            {
                // An empty list needs no work. The loop runs on the dispatcher because the rows
                // are bound to the grid, and every displayed row takes the current IsSelectAll
                // value, not the value that was set when the call was queued.
                if (ListFaceRegistered.Count > 0)
                {
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        foreach (Domain.Models.FaceRegisteredItem f in ListFaceRegistered)
                        {
                            f.IsSelectToCopy = IsSelectAll;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Copies the face registered to another system
        /// </summary>
        /// <returns></returns>
        private async void CopyFaceRegistered()
        {
            try
            {
                // The Copy button's mode comes from its text: anything but the Cancel resource
                // starts a copy, the Cancel text stops one.
                if (!ButtonContent.Equals(Properties.Resources.Cancel))
                {
                    // Copying back to the same server is refused before any UI state changes, so
                    // nothing has to be restored on this path.
                    if (ServerTargetSelected.Equals(ServerSourceSelected))
                    {
                        MessageBoxHub.Show(Properties.Resources.SyncFacewatchlist_ErrorMessageSameServer, string.Empty, Constants.MessageLayoutType.OKLayout);
                        return;
                    }
                    // The selected-row check is done only when rows are shown; with an empty list
                    // the copy goes on to probe the target and then sends nothing.
                    if (ListFaceRegistered.Count > 0)
                    {
                        var selectedCount = ListFaceRegistered.Where(x => x.IsSelectToCopy).Count();
                        if (selectedCount == 0)
                        {
                            MessageBoxHub.Show(Properties.Resources.SyncFacewatchlist_ErrorMessageNotSelecteFace, string.Empty, Constants.MessageLayoutType.OKLayout);
                            return;
                        }
                    }

                    // From here the window is locked for the run: the button reads Cancel, Get and
                    // both selectors are disabled, and resizing is switched off.
                    ButtonContent = Properties.Resources.Cancel;
                    IsShowProcessCopy = false;
                    IsActiveGetButton = false;
                    ResizeModeSyncFace = ResizeMode.NoResize;
                    IsEnabledServerSourceSelector = false;
                    IsEnabledServerTargetSelector = false;

                    // The target probe reuses the token source created by the most recent fetch,
                    // not the copy token source created further down.
                    var response = await CheckSeverAIComunicate(ServerTargetSelected, _CancelGetFaceTokenSource.Token);
                    bool hasConnectServerError = false;
                    // A null response means the probe hit a WebException, which sets
                    // _HasExceptionErrorRequest instead. Otherwise the body is parsed as a
                    // BaseResponse, and any detail whose code is "S0001" counts as a connection
                    // error.
                    if (response != null && !string.IsNullOrEmpty(response.Result))
                    {
                        var resultObj = JsonConvert.DeserializeObject<Domain.Response.Common.BaseResponse>(response.Result);
                        hasConnectServerError = resultObj.StatusBody.Details.Where(a => "S0001".Equals(a.Code)).Any();
                    }

                    // On either kind of connection error the target server name is shown in the
                    // message box and the UI unlock is done here before returning; the finally
                    // block below repeats it.
                    if (hasConnectServerError || _HasExceptionErrorRequest)
                    {
                        MessageBoxHub.Show(ServerTargetSelected.ServerName, string.Empty, Constants.MessageLayoutType.OKLayout, Properties.Resources.ConnectToServerErrorMessage);
                        IsShowProcessCopy = true;
                        IsActiveGetButton = true;
                        ResizeModeSyncFace = ResizeMode.CanResize;
                        IsEnabledServerSourceSelector = true;
                        IsEnabledServerTargetSelector = true;
                        ButtonContent = Properties.Resources.Copy;
                        return;
                    }
                    // The target must report at least one camera with face capability; otherwise
                    // nothing is copied and the UI is unlocked.
                    if (!CheckServerSupportFace())
                    {
                        MessageBoxHub.Show(Properties.Resources.NoFaceCamera, string.Empty, Constants.MessageLayoutType.OKLayout);
                        IsShowProcessCopy = true;
                        IsActiveGetButton = true;
                        ResizeModeSyncFace = ResizeMode.CanResize;
                        IsEnabledServerSourceSelector = true;
                        IsEnabledServerTargetSelector = true;
                        ButtonContent = Properties.Resources.Copy;
                        return;
                    }

                    // A fresh token source for this run; CopyFaceData passes its token to Task.Run
                    // and CopyData checks it before each item.
                    _CancelTokenSource = new CancellationTokenSource();
                    await CopyFaceData();
                }
                else
                {
                    // The cancel branch unlocks the UI first and then signals the running copy, so
                    // CopyData starts no further items once it sees the request; items already
                    // started keep running. The source is then disposed and cleared.
                    IsShowProcessCopy = true;
                    IsActiveGetButton = true;
                    ResizeModeSyncFace = ResizeMode.CanResize;
                    IsEnabledServerSourceSelector = true;
                    IsEnabledServerTargetSelector = true;
                    ButtonContent = Properties.Resources.Copy;

                    if (_CancelTokenSource != null)
                    {
                        _CancelTokenSource.Cancel();
                        _CancelTokenSource.Dispose();
                        _CancelTokenSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs on every exit, including the early returns, the cancel branch and a
                // completed copy. After a cancel click, the first click's call also reaches this
                // block once its copy finishes.
                IsShowProcessCopy = true;
                IsActiveGetButton = true;
                ResizeModeSyncFace = ResizeMode.CanResize;
                IsEnabledServerSourceSelector = true;
                IsEnabledServerTargetSelector = true;
                ButtonContent = Properties.Resources.Copy;
            }
        }

        /// <summary>
        /// Copy face data
        /// </summary>
        /// <returns></returns>
        private async Task<Task> CopyFaceData()
        {
            try
            {
                // Counting, copying and the summary run on a pool thread; if the token is already
                // cancelled before the delegate starts, awaiting the task throws and the catch
                // below returns null.
                var runTask = Task.Run(async () =>
                {
                    // The count is taken at the start of the run, so it matches the rows CopyData
                    // is about to walk; for example, 3 selected rows give a progress total of 3.
                    var selectedCount = ListFaceRegistered.Where(x => x.IsSelectToCopy).Count();
                    await CopyData(selectedCount);
                    // Joins the three counters with Comma, such as success 2, not copied 1, third
                    // counter 0, into one line that replaces the last progress text.
                    CopyResultString = string.Format(Properties.Resources.SyncFacewatchlist_TotalSucceeded, CopySuccessCount) + Comma +
                                                string.Format(Properties.Resources.SyncFacewatchlist_TotalNotCopied, NotCopiedCount) + Comma +
                                                string.Format(Properties.Resources.SyncFacewatchlist_TotalError, NotCopiedOver1000Count);
                    IsShowProcessCopy = true;
                    IsActiveGetButton = true;
                    ResizeModeSyncFace = ResizeMode.CanResize;
                    ButtonContent = Properties.Resources.Copy;

                    return true;
                }, _CancelTokenSource.Token);
                await runTask;
                // Returns the already completed inner task; callers only await the outer task and
                // do not read its value.
                return runTask;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Copies the selected face data to the target server.
        /// </summary>
        /// <returns></returns>
        public async Task<MessageItem> CopyData(int itemCount)
        {
            try
            {
                // Counters, summary and message list are reset at the start of each run, so each
                // summary reflects only this run.
                IsChangeData = true;
                CopySuccessCount = 0;
                NotCopiedCount = 0;
                NotCopiedOver1000Count = 0;
                CopyResultString = string.Empty;
                IsCopiedSuccessAll = false;
                MessageDataResult = new ObservableCollection<MessageItem>();

                // Progress numbering starts at 1 and rises once per finished item, whatever its
                // outcome.
                var copiedCount = 1;
                // The target is captured for the result messages; SaveMatchingDataAsync still
                // reads ServerTargetSelected for the requests, which the disabled selectors keep
                // fixed during the run.
                var server = ServerTargetSelected;
                // The query is lazy, so rows are tested as the loop reaches them. The disabled Get
                // button also disables the filters, which keeps ListFaceRegistered from being
                // cleared and refilled while this loop walks it.
                var faceCopyData = ListFaceRegistered.Where(x => x.IsSelectToCopy);
                var taskCopy = new List<Task>();
                var timeoutTask = TimeSpan.FromMilliseconds(30000);
                if (faceCopyData != null)
                {
                    foreach (Domain.Models.FaceRegisteredItem faceRegistered in faceCopyData)
                    {
                        // Cancellation is checked once per item before its task starts; a request
                        // already sent is not interrupted.
                        if (_CancelTokenSource.IsCancellationRequested)
                        {
                            break;
                        }
                        // Each row is sent on its own pool thread, and the three counters and
                        // copiedCount are updated from these tasks.
                        Task taskRun = Task.Run(async () =>
                        {
                            var itemRequest = CreateFaceRegisteredItemRequest(faceRegistered);
                            if (itemRequest != null)
                            {
                                MessageItem message = await SaveMatchingDataAsync(server, itemRequest);
                                // Outcome classification: the not-copied code raises
                                // NotCopiedCount, the success code raises CopySuccessCount, and
                                // every other code raises NotCopiedOver1000Count. For example, one
                                // existing matching-list ID, two successes and one "S0011"
                                // response give 2 succeeded, 1 not copied and 1 in the third
                                // counter.
                                if (message.Code.Equals(Properties.Resources.SyncFacewatchlist_ErrorNotCopied))
                                {
                                    NotCopiedCount++;
                                }
                                else
                                {
                                    if (message.Code.Equals(Properties.Resources.ResponseAPIMessageSuccess))
                                    {
                                        CopySuccessCount++;
                                    }
                                    else
                                    {
                                        NotCopiedOver1000Count++;
                                    }
                                }
                                // The row keeps the outcome code for the Result filter and is
                                // deselected, so a second copy does not resend it unless the user
                                // selects it again.
                                faceRegistered.CopyResult = message.Code;
                                faceRegistered.IsSelectToCopy = false;
                            }

                            // Progress text counts finished items against the total; the second
                            // item of 5 gives "2/5".
                            string processCnt = copiedCount.ToString() + "/" + itemCount.ToString();
                            CopyResultString = string.Format(Properties.Resources.SyncFacewatchlist_Copying, processCnt);
                            copiedCount++;
                        }, _CancelTokenSource.Token);
                        // Waits for the item for at most 2000 ms before starting the next one, so
                        // a slow item keeps running alongside later ones and is waited for by
                        // WhenAll below.
                        await Task.WhenAny(taskRun, Task.Delay(2000));
                        taskCopy.Add(taskRun);
                    }
                }
                // Waits for every started item; a fault in any of them surfaces here and is
                // recorded by the catch block.
                await Task.WhenAll(taskCopy.ToArray());
            }
            catch (Exception ex)
            {
                // Any exception, including one from an item task, adds a single error entry; the
                // counters keep the values reached so far.
                MessageDataResult.Add(new MessageItem()
                {
                    ServerID = "-",
                    Code = Properties.Resources.ErrorText,
                    Message = ex.Message
                });
            }
            IsChangeData = false;
            // For example, 5 selected and 5 successes gives true; a run stopped by cancellation
            // after 3 successes gives false.
            IsCopiedSuccessAll = ((CopySuccessCount == itemCount) ? true : false);
            // Always returns null; outcomes reach the UI only through the counters, the rows and
            // CopyResultString.
            return null;
        }

        /// <summary>
        /// Gets the face registered.
        /// </summary>
        /// <returns></returns>
        public async void GetFaceRegistered()
        {
            try
            {
                // IsShowProcessGet false means this click starts a fetch; true means a fetch is
                // running and this click cancels it.
                if (!IsShowProcessGet)
                {
                    IsShowProcessGet = true;
                    IsEnableFilter = false;
                    ButtonGetContent = Properties.Resources.Cancel;
                    IsEnabledServerSourceSelector = false;
                    // Resets the age bounds, gender flags and other search fields before new data
                    // arrives, so filters from the previous fetch do not apply.
                    InitItemSearch();
                    CopyResultString = string.Empty;
                    IsActiveCopyButton = false;
                    IsEnabledServerTargetSelector = false;
                    ResultDisplay = string.Empty;
                    // Both the shown rows and the full result are cleared, so a failed fetch
                    // leaves an empty grid rather than stale rows.
                    if (ListFaceRegistered != null)
                        ListFaceRegistered.Clear();
                    ListFaceRegisteredFromServer?.Clear();

                    // The default view of the shown list is sorted by FaceName, so records
                    // streamed in during the fetch are displayed in name order.
                    var collectionViewSouce = GetFaceRegisterdCollectionView(ListFaceRegistered);
                    if (collectionViewSouce is not null)
                    {
                        collectionViewSouce.Refresh();
                        collectionViewSouce.SortDescriptions?.Clear();
                        collectionViewSouce.SortDescriptions.Add(new SortDescription("FaceName", ListSortDirection.Ascending));
                    }

                    // A new token source for each fetch; the copy probe in CopyFaceRegistered also
                    // takes its token from this field.
                    _CancelGetFaceTokenSource = new CancellationTokenSource();
                    var response = await CheckSeverAIComunicate(ServerSourceSelected, _CancelGetFaceTokenSource.Token);
                    bool hasConnectServerError = false;
                    if (response != null && !string.IsNullOrEmpty(response.Result))
                    {
                        var resultObj = JsonConvert.DeserializeObject<Domain.Response.Common.BaseResponse>(response.Result);
                        hasConnectServerError = resultObj.StatusBody.Details.Where(a => "S0001".Equals(a.Code)).Any();
                    }

                    // On a connection error the message goes to ResultDisplay instead of a message
                    // box, and the loading flag on ConditionSearch is cleared.
                    if (hasConnectServerError || _HasExceptionErrorRequest)
                    {
                        IsShowProcessGet = false;
                        IsEnableFilter = true;
                        ResultDisplay = Properties.Resources.ConnectToServerErrorMessage;
                        ButtonGetContent = Properties.Resources.BtnGet;
                        IsEnabledServerSourceSelector = true;
                        ConditionSearch.IsLoadingDataFaceExport = false;
                        return;
                    }
                    // GetMatchingFaceByServer returns null when it caught an exception; a null
                    // result caused by cancellation is not treated as an error.
                    var getFaceResult = await GetMatchingFaceByServer(_CancelGetFaceTokenSource.Token);
                    if ((getFaceResult == null && !_CancelGetFaceTokenSource.Token.IsCancellationRequested) || Utilities.HasInternalServerError)
                    {
                        IsShowProcessGet = false;
                        IsEnableFilter = true;
                        ResultDisplay = Properties.Resources.ConnectToServerErrorMessage;
                        ButtonGetContent = Properties.Resources.BtnGet;
                        IsEnabledServerSourceSelector = true;
                        ConditionSearch.IsLoadingDataFaceExport = false;
                        return;
                    }
                    // Filter lists are built from the full result with every value selected, so
                    // the first filter pass keeps every row.
                    GetGenderFilterList();
                    GetCategoryFilterList();
                    GetMatchingFilterList();
                    GetDeleteTypeFilterList();
                    GetValidityPeriodFilterList();

                    // A cancelled fetch stops here; the cancel branch has already reset the Get
                    // button and selector.
                    if (_CancelGetFaceTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    GetGenderFilterList();
                    GetCategoryFilterList();
                    GetMatchingFilterList();
                    GetDeleteTypeFilterList();
                    GetValidityPeriodFilterList();
                    

                    if (_CancelGetFaceTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }

                    // Hides the progress indicator and re-enables the filters on the dispatcher
                    // once all filter lists exist.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        Task.Delay(2000);
                        IsShowProcessGet = false;
                        IsEnableFilter = true;
                    });
                }
                else
                {
                    // Only signals cancellation; the token source is replaced, not disposed, when
                    // the next fetch starts.
                    if(_CancelGetFaceTokenSource != null )
                    _CancelGetFaceTokenSource.Cancel();
                    IsShowProcessGet = false;
                    IsEnableFilter = true;
                    ButtonGetContent = Properties.Resources.BtnGet;
                    IsEnabledServerSourceSelector = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Gets the face registerd collection view.
        /// </summary>
        /// <param name="listFaceRegistered">List of face registered.</param>
        /// <returns></returns>
        public CollectionView GetFaceRegisterdCollectionView(ObservableCollection<Domain.Models.FaceRegisteredItem> listFaceRegistered)
        {
            // Returns the WPF default view for the collection, the same view the bound grid uses,
            // so sorting applied to it shows on screen.
            return (CollectionView)CollectionViewSource.GetDefaultView(listFaceRegistered);
        }

        /// <summary>
        /// Asynchronously gets the matching face by server asynchronous.
        /// </summary>
        /// <returns></returns>
        public async Task<Task> GetMatchingFaceByServer(CancellationToken token)
        {
            try
            {
                // The HTTP client for the source server is built on the calling thread before the
                // pool work starts.
                var client = Utilities.GetClientRequest(ServerSourceSelected);
                var result = Task.Run(async () =>
                {
                    // Prepares ConditionSearch for a sync search: the name filters are copied from
                    // this view model and the export-loading flag is raised.
                    if (ConditionSearch == null)
                        ConditionSearch = new ViewModels.ConditionSearchViewModel();

                    if (ConditionSearch.CancelTokenSource == null)
                        ConditionSearch.CancelTokenSource = new CancellationTokenSource();
                    ConditionSearch.FirstName = FirstName;
                    ConditionSearch.LastName = LastName;
                    ConditionSearch.IsLoadingDataFaceExport = true;
                    ConditionSearch.ClientToSysnFace = client;
                    ConditionSearch.IsLoadingDataFaceRegistered = false;
                    List<Domain.Models.FaceRegisteredItem> faceRegistedSync = new List<Domain.Models.FaceRegisteredItem>();
                    // Returns the full result while ConditionSearch streams records to
                    // SetFaceWatchListItemExport on the side; the token lets a Get click stop the
                    // search.
                    faceRegistedSync = await ConditionSearch.SearchFaceSync(ServerSourceSelected.ServerName, token, false);
                    // A new collection replaces the previous full list, and the Get*FilterList
                    // methods and FilterFaceRegistered read from this one.
                    ListFaceRegisteredFromServer = new ObservableCollection<Domain.Models.FaceRegisteredItem>(faceRegistedSync);

                    // The summary combines the count ConditionSearch reports and the shown count
                    // written before "/1000"; for example, 250 and 250 give 250 and "250/1000"
                    // placed into the result resource.
                    ConditionSearch.TotalResult = string.Format(Properties.Resources.SyncFacewatchlist_GetResult, ConditionSearch._TotalResponseSysnFace, string.Format("{0}/1000", ListFaceRegistered.Count));
                    ResultDisplay = ConditionSearch.TotalResult;
                }, token);

                await result;
                
                ButtonGetContent = Properties.Resources.BtnGet;
                IsEnabledServerSourceSelector = true;
                IsEnabledServerTargetSelector = true;

                // Builds the zero-result text with the same resource; a summary equal to it, or an
                // empty one, leaves Copy disabled.
                var strTemp = string.Format(Properties.Resources.SyncFacewatchlist_GetResult, 0, string.Format("{0}/1000", 0));
                if (string.IsNullOrEmpty(ResultDisplay) || ResultDisplay.Equals(strTemp))
                {
                    IsActiveCopyButton = false;
                }
                else
                {
                    // Copy becomes active only when a target is chosen, and the target setter
                    // applies the same rule when a target is picked later.
                    if (ServerTargetSelected != null)
                        IsActiveCopyButton = true;
                }
                // Clears every row's selection and any UI error flag once the new data is in.
                IsSelectAll = false;
                UIHasError = false;
                // Returns the completed task; null is returned only from the catch block, which
                // GetFaceRegistered reads as an error unless the fetch was cancelled.
                return result;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Initialize search item
        /// </summary>
        public void InitItemSearch()
        {
            // A new SearchItem has both age bounds null, which FilterFaceRegistered treats as no
            // age filter until the age popup sets them.
            SearchItem = new FaceWatchlistSearch();
            SearchItem.IsActiveAgeFromItem = true;
            SearchItem.IsActiveAgeToItem = true;
            SearchItem.IsFilterByBlankAge = false;
            // The age lists are created only if missing, so their instances survive across
            // fetches.
            if (AgeFromList == null)
            {
                // From values are decade starts and To values decade ends, so 20 with 29 selects
                // exactly ages 20 to 29; "100+" has no To partner and selects ages 100 and above.
                AgeFromList = new ObservableCollection<string>()
                {
                    "-", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100+",
                };
            }
            if (AgeToList == null)
            {
                AgeToList = new ObservableCollection<string>()
                {
                    "-", "9", "19", "29", "39", "49", "59", "69", "79", "89", "99",

                };
            }

            // All three gender flags start on, so the gender filter lets every row through.
            SearchItem.IsGenderMale = true;
            SearchItem.IsGenderFemale = true;
            SearchItem.IsGenderArbitrary = true;
        }

        /// <summary>
        /// Set Face watchList Item display on screen
        /// </summary>
        /// <param name="faceRegisteredItem">Face registered item.</param>
        /// <returns></returns>
        private async void SetFaceWatchListItemExport(Domain.Models.FaceRegisteredItem faceRegisteredItem)
        {
            try
            {
                // Rows are added on the dispatcher because the list is bound to the grid; after
                // Dispose has cleared the list or ConditionSearch the record is dropped.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (ListFaceRegistered != null && ConditionSearch != null)
                    {
                        ListFaceRegistered.Add(faceRegisteredItem);
                        // The summary is rebuilt for every record, so the displayed count grows as
                        // records stream in.
                        ConditionSearch.TotalResult = string.Format(Properties.Resources.SyncFacewatchlist_GetResult, ConditionSearch._TotalResponseSysnFace, string.Format("{0}/1000", ListFaceRegistered.Count));
                        ResultDisplay = ConditionSearch.TotalResult;
                    }
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Get list gender to filter
        /// </summary>
        /// <returns></returns>
        public void GetGenderFilterList()
        {
            // The list is emptied first; with no full result it stays empty, which makes
            // FilterFaceRegistered return no rows until data arrives.
            ListGenderToFilter?.Clear();

            if (ListFaceRegisteredFromServer?.Count > 0)
            {
                // One entry per distinct GenderDisplay value, each selected by default.
                foreach (var genderName in ListFaceRegisteredFromServer.Select(x => x.GenderDisplay).Distinct().ToList())
                {
                    ListGenderToFilter.Add(new ItemFilter()
                    {
                        Name = genderName,
                        IsSelected = true
                    });
                }

                // The sorted copy is a new collection, so the binding to ListGenderToFilter is
                // refreshed through the setter.
                ListGenderToFilter = new ObservableCollection<ItemFilter>(ListGenderToFilter.OrderBy(x => x.Name));
            }
        }

        /// <summary>
        /// Get list category to filter
        /// </summary>
        /// <returns></returns>
        public void GetCategoryFilterList()
        {
            ListCategoryToFilter?.Clear();

            if (ListFaceRegisteredFromServer?.Count > 0)
            {
                // One entry per distinct Category value, selected by default and sorted by name
                // below.
                foreach (var categoryName in ListFaceRegisteredFromServer.Select(x => x.Category).Distinct().ToList())
                {
                    ListCategoryToFilter.Add(new ItemFilter()
                    {
                        Name = categoryName,
                        IsSelected = true
                    });
                }
                ListCategoryToFilter = new ObservableCollection<ItemFilter>(ListCategoryToFilter.OrderBy(x => x.Name));
            }
        }

        /// <summary>
        /// Get list matching to filter
        /// </summary>
        /// <returns></returns>
        public void GetMatchingFilterList()
        {
            ListMatchingToFilter?.Clear();

            if (ListFaceRegisteredFromServer?.Count > 0)
            {
                // One entry per distinct MatchingStatusDisplay value, selected by default and
                // sorted by name below.
                foreach (var matchingName in ListFaceRegisteredFromServer.Select(x => x.MatchingStatusDisplay).Distinct().ToList())
                {
                    ListMatchingToFilter.Add(new ItemFilter()
                    {
                        Name = matchingName,
                        IsSelected = true
                    });
                }

                ListMatchingToFilter = new ObservableCollection<ItemFilter>(ListMatchingToFilter.OrderBy(x => x.Name));
            }
        }

        /// <summary>
        /// Get delete type to filter
        /// </summary>
        /// <returns></returns>
        public void GetDeleteTypeFilterList()
        {
            ListDeleteTypeToFilter?.Clear();

            if (ListFaceRegisteredFromServer?.Count > 0)
            {
                // One entry per distinct DeleteTypeDisplay value, selected by default and sorted
                // by name below.
                foreach (var deleteTypeName in ListFaceRegisteredFromServer.Select(x => x.DeleteTypeDisplay).Distinct().ToList())
                {
                    ListDeleteTypeToFilter.Add(new ItemFilter()
                    {
                        Name = deleteTypeName,
                        IsSelected = true
                    });
                }

                ListDeleteTypeToFilter = new ObservableCollection<ItemFilter>(ListDeleteTypeToFilter.OrderBy(x => x.Name));
            }
        }

        /// <summary>
        /// Get validity period to filter
        /// </summary>
        /// <returns></returns>
        public void GetValidityPeriodFilterList()
        {
            ListValidityPeriodToFilter?.Clear();

            if (ListFaceRegisteredFromServer?.Count > 0)
            {
                // One entry per distinct ExpiredDateDisplay value, selected by default and sorted
                // by Name below.
                foreach (var dateString in ListFaceRegisteredFromServer.Select(x => x.ExpiredDateDisplay).Distinct().ToList())
                {
                    ListValidityPeriodToFilter.Add(new ItemFilter()
                    {
                        Name = dateString,
                        IsSelected = true
                    });
                }

                ListValidityPeriodToFilter = new ObservableCollection<ItemFilter>(ListValidityPeriodToFilter.OrderBy(x => x.Name));
            }
        }

        /// <summary>
        /// Filter face registered
        /// </summary>
        /// <returns></returns>
        public async void FilterFaceRegistered()
        {
            try
            {
                // The Copy state is saved before it is switched off for the pass, so the
                // continuation can restore it.
                var isActiveCopyButtonState = IsActiveCopyButton;
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    IsShowProcessGet = true;
                    IsEnableFilter = false;
                    IsActiveCopyButton = false;
                    IsActiveGetButton = false;
                });

                // The pass runs on a pool thread. An exception inside it ends the task faulted;
                // the continuation below still runs, but ListFaceRegistered keeps its old
                // contents.
                await Task.Run(() =>
                {
                    bool isFilterEven = false;
                    if (ListFaceRegisteredFromServer == null)
                        ListFaceRegisteredFromServer = new ObservableCollection<Domain.Models.FaceRegisteredItem>();

                    ObservableCollection<Domain.Models.FaceRegisteredItem> faceRegisteredList = ListFaceRegisteredFromServer;

                    List<Domain.Models.FaceRegisteredItem> filteredRecords = new List<Domain.Models.FaceRegisteredItem>();

                    if (SearchItem is not null)
                    {
                        // The blank-age flag overrides the bounds: only rows whose Age is null or
                        // empty are kept.
                        if (SearchItem.IsFilterByBlankAge == true)
                        {
                            filteredRecords = faceRegisteredList
                                .Where(x => string.IsNullOrEmpty(x.Age))
                                .ToList();
                        } else if (SearchItem.AgeFromItem is not null && SearchItem.AgeToItem is not null)
                        {
                            // These checks run one after another and a later match overwrites an
                            // earlier one. "-"/"-" keeps all; "-"/"39" keeps ages up to 39;
                            // "50"/"-" keeps 50 and up; "20"/"29" keeps 20 to 29; "100+" keeps 100
                            // and up, whatever To is. Rows with a null Age fall out of any bounded
                            // range.
                            if (SearchItem.AgeFromItem.Equals("-") && SearchItem.AgeToItem.Equals("-"))
                            {
                                filteredRecords = faceRegisteredList.ToList();
                            }
                            if (SearchItem.AgeFromItem.Equals("-") && !SearchItem.AgeToItem.Equals("-"))
                            {
                                filteredRecords = faceRegisteredList
                                    .Where(x => x.Age is not null && !(Convert.ToInt32(x.Age) > Convert.ToInt32(SearchItem.AgeToItem)))
                                    .ToList();
                            }
                            if (!SearchItem.AgeFromItem.Equals("-") && !SearchItem.AgeFromItem.Equals("100+") && SearchItem.AgeToItem.Equals("-"))
                            {
                                filteredRecords = faceRegisteredList
                                    .Where(x => x.Age is not null && !(Convert.ToInt32(x.Age) < Convert.ToInt32(SearchItem.AgeFromItem)))
                                    .ToList();
                            }
                            if (!SearchItem.AgeFromItem.Equals("-") && !SearchItem.AgeFromItem.Equals("100+") && !SearchItem.AgeToItem.Equals("-"))
                            {
                                filteredRecords = faceRegisteredList
                                    .Where(x => x.Age is not null && Convert.ToInt32(x.Age) >= Convert.ToInt32(SearchItem.AgeFromItem) && !(Convert.ToInt32(x.Age) > Convert.ToInt32(SearchItem.AgeToItem)))
                                    .ToList();
                            }

                            if (SearchItem.AgeFromItem.Equals("100+"))
                            {
                                filteredRecords = faceRegisteredList.Where(x => x.Age is not null && !(Convert.ToInt32(x.Age) < 100)).ToList();
                            }
                        }
                        else
                        {
                            // A SearchItem with a null bound, such as right after InitItemSearch,
                            // applies no age filter.
                            filteredRecords = faceRegisteredList.ToList();
                        }



                        // Keeps rows whose GenderDisplay is among the selected names; with nothing
                        // selected, isFilterEven is set and the final result is emptied instead.
                        var listGenderFilter = new ObservableCollection<ItemFilter>();
                        listGenderFilter = new ObservableCollection<ItemFilter>(ListGenderToFilter.Where(x => x.IsSelected));
                        var genderName = listGenderFilter.Select(x => x.Name).ToList();
                        if (genderName is not null && genderName.Any())
                        {
                            filteredRecords = filteredRecords
                                .Where(x => genderName.Contains(x.GenderDisplay))
                                .ToList();
                        }
                        else
                        {
                            isFilterEven = true;
                        }


                        // Same rule for Category: an empty selection empties the final result.
                        var listCategoryFilter = new ObservableCollection<ItemFilter>();
                        listCategoryFilter = new ObservableCollection<ItemFilter>(ListCategoryToFilter.Where(x => x.IsSelected));
                        var catagoryNames = listCategoryFilter.Select(x => x.Name).ToList();
                        if (catagoryNames is not null && catagoryNames.Any())
                        {
                            filteredRecords = filteredRecords
                                .Where(x => catagoryNames.Contains(x.Category))
                                .ToList();
                        }
                        else
                        {
                            isFilterEven = true;
                        }


                        // Same rule for MatchingStatusDisplay.
                        var listMatchingFilter = new ObservableCollection<ItemFilter>();
                        listMatchingFilter = new ObservableCollection<ItemFilter>(ListMatchingToFilter.Where(x => x.IsSelected));
                        var matchingNames = listMatchingFilter.Select(x => x.Name).ToList();
                        if (matchingNames is not null && matchingNames.Any())
                        {
                            filteredRecords = filteredRecords
                               .Where(x => matchingNames.Contains(x.MatchingStatusDisplay))
                               .ToList();
                        }
                        else
                        {
                            isFilterEven = true;
                        }

                        // A non-empty threshold keeps only rows whose Similarity equals it as a
                        // string, with no numeric comparison.
                        if (!string.IsNullOrEmpty(SearchItem.AlarmThreshold))
                        {
                            filteredRecords = filteredRecords
                               .Where(x => x.Similarity == SearchItem.AlarmThreshold)
                               .ToList();
                        }


                        // Same rule for ExpiredDateDisplay, using the validity period selections.
                        var listValidityPeriodFilter = new ObservableCollection<ItemFilter>();
                        listValidityPeriodFilter = new ObservableCollection<ItemFilter>(ListValidityPeriodToFilter.Where(x => x.IsSelected));
                        var dates = listValidityPeriodFilter.Select(x => x.Name).ToList();
                        if (dates is not null && dates.Any())
                        {
                            filteredRecords = filteredRecords
                               .Where(x => dates.Contains(x.ExpiredDateDisplay))
                               .ToList();
                        }
                        else
                        {
                            isFilterEven = true;
                        }


                        // Same rule for DeleteTypeDisplay.
                        var listDeleteTypeFilter = new ObservableCollection<ItemFilter>();
                        listDeleteTypeFilter = new ObservableCollection<ItemFilter>(ListDeleteTypeToFilter.Where(x => x.IsSelected));
                        var deleteTypeNames = listDeleteTypeFilter.Select(x => x.Name).ToList();
                        if (deleteTypeNames is not null && deleteTypeNames.Any())
                        {
                            filteredRecords = filteredRecords
                               .Where(x => deleteTypeNames.Contains(x.DeleteTypeDisplay))
                               .ToList();
                        }
                        else
                        {
                            isFilterEven = true;
                        }

                        // Keeps rows whose CopyResult contains the entered text, ignoring case;
                        // for example "succ" matches any code that contains it.
                        if (!string.IsNullOrEmpty(SearchItem.Result))
                        {
                            filteredRecords = filteredRecords
                              .Where(x => x.CopyResult.ToLower().Contains(SearchItem.Result.ToLower()))
                              .ToList();
                        }

                        // Any list-based filter with nothing selected yields no rows, which
                        // includes lists left empty because no data was fetched.
                        if (isFilterEven)
                            filteredRecords = new List<Domain.Models.FaceRegisteredItem>();

                        if (filteredRecords is not null)
                        {
                            // The result is sorted by FaceName and copied into the existing
                            // collection synchronously on the dispatcher, so the bound view and
                            // its sort stay attached.
                            var listSort = filteredRecords.OrderBy(x => x.FaceName).ToList();
                            Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                ListFaceRegistered?.Clear();
                                foreach (var faceRegistered in listSort)
                                {
                                    ListFaceRegistered.Add(faceRegistered);
                                }
                            });
                        }
                    }

                    // A pass that reaches this point clears any earlier UI error flag.
                    UIHasError = false;
                }).ContinueWith((a) =>
                {
                    // The continuation runs whether the pass succeeded or faulted, and it restores
                    // Get, the filters and the saved Copy state. The queued dispatcher work is not
                    // awaited, so the method can return before the controls are restored.
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        IsShowProcessGet = false;
                        IsEnableFilter = true;
                        IsActiveGetButton = true;
                        IsActiveCopyButton = isActiveCopyButtonState;
                    });
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Create list data registered request
        /// </summary>
        /// <param name="faceRegistered"></param>
        /// <returns></returns>
        public SetMatchingRequests CreateFaceRegisteredItemRequest(Domain.Models.FaceRegisteredItem faceRegistered)
        {
            // The wrapper is always returned; if any field copy throws, its SectionFace is null,
            // and SaveMatchingDataAsync then fails on that request and reports it as an error.
            SectionFaceSetRequest sectionFace = new SectionFaceSetRequest();
            SetMatchingRequests matchingIdItem = new SetMatchingRequests();
            try
            {
                foreach (Domain.Models.FaceImageIdItem faceImageIds in faceRegistered.ImageIdList)
                {
                    // Each image gets a new GUID as its ImageId, so the target receives fresh
                    // image IDs, while the thumbnail, feature and norm come from the source
                    // record.
                    ImageIDListRequest imageIDList = new ImageIDListRequest()
                    {
                        Image = faceImageIds.Base64ThumbnailResponse,
                        ImageRepresentive = faceImageIds.ImageRepresentive,
                        Feature = faceImageIds.Feature,
                        L2_norm = faceImageIds.L2_norm,
                        ImageId = System.Guid.NewGuid().ToString()
                    };
                    sectionFace.ImageIDList.Add(imageIDList);
                }
                // The source MatchingListId is kept, and SaveMatchingDataAsync uses it to detect
                // records that already exist on the target.
                sectionFace.MatchingListId = faceRegistered.MatchingListId;
                sectionFace.ExpireDate = faceRegistered.ExpiredDate;
                sectionFace.DeleteType = faceRegistered.DeleteType;
                sectionFace.FirstName = faceRegistered.FirstName;
                sectionFace.LastName = faceRegistered.LastName;

                // Attribute settings decide whether age and gender are sent at all; a hidden
                // gender is sent as the lower-case Unknown name.
                if (IsVisibleAge) sectionFace.Age = faceRegistered.Age;
                if (IsVisibleGender) sectionFace.Gender = faceRegistered.Gender; else sectionFace.Gender = Constants.GenderValue.Unknown.ToString().ToLower();

                sectionFace.MatchingStatus = faceRegistered.MatchingStatus;
                sectionFace.Similarity = faceRegistered.Similarity;
                sectionFace.Remarks = faceRegistered.Remarks;
                sectionFace.Category = faceRegistered.Category;
            }
            catch (Exception ex)
            {
                sectionFace = null;
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            matchingIdItem.SectionFace = sectionFace;
            return matchingIdItem;
        }

        /// <summary>
        /// Save and Update data to server target
        /// </summary>
        /// <param name="itemRequest"></param>
        /// <param name="server"></param>
        /// <returns></returns>
        private async Task<MessageItem> SaveMatchingDataAsync(ServerConnectionModel server, SetMatchingRequests itemRequest)
        {
            try
            {
                Domain.Response.MatchingResponse.SetMatchingResponse resultRequest;
                // A record without a MatchingListId is always created on the target; one with an
                // ID is first checked for existence.
                if (string.IsNullOrEmpty(itemRequest.SectionFace.MatchingListId))
                {
                    resultRequest = await RequestApi.GetInstance().SetMatchingListAsync(itemRequest, ServerTargetSelected.ServerName);
                }
                else
                {
                    var isMatchingIdExist = RequestApi.GetInstance().IsMatchingListIdExistAsync(ServerTargetSelected.ServerName, itemRequest.SectionFace.MatchingListId);
                    // An existing ID returns the not-copied code without sending anything, which
                    // CopyData counts as not copied rather than as an error.
                    if (isMatchingIdExist)
                    {
                        return new MessageItem()
                        {
                            ServerID = ServerTargetSelected.ServerName,
                            IPAddress = ServerTargetSelected.IPAddress,
                            Code = Properties.Resources.SyncFacewatchlist_ErrorNotCopied,
                            Message = "-",
                            MatchingListID = itemRequest.SectionFace.MatchingListId,
                            CategoryID = itemRequest.SectionFace.Category,
                        };
                    }

                    resultRequest = await RequestApi.GetInstance().SetMatchingListAsync(itemRequest, ServerTargetSelected.ServerName);
                }

                if (resultRequest != null && resultRequest.StatusBody != null)
                {
                    // Success requires the status field to be the exact string "true"; any other
                    // value is treated as a failure and its details are inspected.
                    if ("true".Equals(resultRequest.StatusBody.Status))
                    {
                        return new MessageItem()
                        {
                            ServerID = server.ServerName,
                            IPAddress = server.IPAddress,
                            Code = Properties.Resources.ResponseAPIMessageSuccess,
                            Message = "-",
                            MatchingListID = itemRequest.SectionFace.MatchingListId,
                            CategoryID = itemRequest.SectionFace.Category,
                        };
                    }
                    else
                    {
                        if (resultRequest.StatusBody.Details != null)
                        {
                            // The first detail with a recognised code decides the result; if none
                            // is recognised, control falls through to the unexpected-error message
                            // at the end.
                            foreach (Domain.Response.Common.ItemDetails itemDetail in resultRequest.StatusBody.Details)
                            {
                                switch (itemDetail.Code)
                                {
                                    // "S0011" maps to the ErrorOverX code, which CopyData counts
                                    // in its third counter.
                                    case "S0011":
                                        return new MessageItem()
                                        {
                                            ServerID = server.ServerName,
                                            IPAddress = server.IPAddress,
                                            Code = Properties.Resources.SyncFacewatchlist_ErrorOverX,
                                            Message = itemDetail.Message
                                        };
                                    // "X0001" and "00002" both produce the same two-line
                                    // invalid-record message under the error code.
                                    case "X0001":
                                        return new MessageItem()
                                        {
                                            ServerID = server.ServerName,
                                            IPAddress = server.IPAddress,
                                            Code = Properties.Resources.ErrorText,
                                            Message = Properties.Resources.FaceRegisteredInvalidMessage1 + Environment.NewLine + Properties.Resources.FaceRegisteredInvalidMessage2
                                        };
                                    case "00002":
                                        return new MessageItem()
                                        {
                                            ServerID = server.ServerName,
                                            IPAddress = server.IPAddress,
                                            Code = Properties.Resources.ErrorText,
                                            Message = Properties.Resources.FaceRegisteredInvalidMessage1 + Environment.NewLine + Properties.Resources.FaceRegisteredInvalidMessage2
                                        };
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A missing response or status body is reported as an unexpected error instead
                    // of being classified.
                    return new MessageItem()
                    {
                        ServerID = server.ServerName,
                        IPAddress = server.IPAddress,
                        Code = Properties.Resources.ErrorText,
                        Message = Properties.Resources.UnexpectedlyError
                    };
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null SectionFace from
                // CreateFaceRegisteredItemRequest, is logged and returned as an error message
                // carrying the exception text.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                return new MessageItem()
                {
                    ServerID = server.ServerName,
                    IPAddress = server.IPAddress,
                    Code = Properties.Resources.ErrorText,
                    Message = ex.Message
                };
            }
            return new MessageItem()
            {
                ServerID = server.ServerName,
                IPAddress = server.IPAddress,
                Code = Properties.Resources.ErrorText,
                Message = Properties.Resources.UnexpectedlyError
            };

        }

        /// <summary>
        /// Copies the selected face data to the target server.
        /// </summary>
        /// <returns></returns>
        public async Task<MessageItem> CopyData(int itemCount, CancellationToken token)
        {
            try
            {
                // Same steps as the single-argument CopyData, except that cancellation comes from
                // the caller's token rather than from _CancelTokenSource.
                IsChangeData = true;
                CopySuccessCount = 0;
                NotCopiedCount = 0;
                NotCopiedOver1000Count = 0;
                CopyResultString = string.Empty;
                IsCopiedSuccessAll = false;
                MessageDataResult = new ObservableCollection<MessageItem>();

                var copiedCount = 1;
                var server = ServerTargetSelected;
                var faceCopyData = ListFaceRegistered.Where(x => x.IsSelectToCopy);
                var taskCopy = new List<Task>();
                var timeoutTask = TimeSpan.FromMilliseconds(30000);
                if (faceCopyData != null)
                {
                    foreach (Domain.Models.FaceRegisteredItem faceRegistered in faceCopyData)
                    {
                        // The caller's token is checked before each item, and it is also passed to
                        // Task.Run so items not yet started are skipped once it is cancelled.
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }
                        Task taskRun = Task.Run(async () =>
                        {
                            var itemRequest = CreateFaceRegisteredItemRequest(faceRegistered);
                            if (itemRequest != null)
                            {
                                MessageItem message = await SaveMatchingDataAsync(server, itemRequest);
                                if (message.Code.Equals(Properties.Resources.SyncFacewatchlist_ErrorNotCopied))
                                {
                                    NotCopiedCount++;
                                }
                                else
                                {
                                    if (message.Code.Equals(Properties.Resources.ResponseAPIMessageSuccess))
                                    {
                                        CopySuccessCount++;
                                    }
                                    else
                                    {
                                        NotCopiedOver1000Count++;
                                    }
                                }
                                faceRegistered.CopyResult = message.Code;
                                faceRegistered.IsSelectToCopy = false;
                            }

                            string processCnt = copiedCount.ToString() + "/" + itemCount.ToString();
                            CopyResultString = string.Format(Properties.Resources.SyncFacewatchlist_Copying, processCnt);
                            copiedCount++;
                        }, token);
                        await Task.WhenAny(taskRun, Task.Delay(2000));
                        taskCopy.Add(taskRun);
                    }
                }
                // ConfigureAwait(true) resumes on the captured context, so the flags set after the
                // try block are written back on that context.
                await Task.WhenAll(taskCopy.ToArray()).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                MessageDataResult.Add(new MessageItem()
                {
                    ServerID = "-",
                    Code = Properties.Resources.ErrorText,
                    Message = ex.Message
                });
            }
            IsChangeData = false;
            // The result compares successes with the itemCount the caller passed, not with the
            // number of rows actually sent.
            IsCopiedSuccessAll = ((CopySuccessCount == itemCount) ? true : false);
            return null;
        }

        /// <summary>
        /// Set ssl protocol and certificate validation for httpsCheck setting
        /// </summary>
        private void IgnoreSSL()
        {
            // Both settings are process-wide on ServicePointManager: TLS 1.2 is forced, and the
            // callback accepts a server certificate only when SslPolicyErrors is None, for every
            // later request in the process.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback =
            delegate (object sender, X509Certificate certificate, X509Chain chain,
                System.Net.Security.SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };
        }

        /// <summary>
        /// Test Check Sever AI Communicate
        /// </summary>
        /// <returns></returns>
        public async Task<TestServerResult> CheckSeverAIComunicate(ServerConnectionModel serverItem, CancellationToken token = default)
        {
            var responseString = new TestServerResult();
            try
            {
                // Cleared at the start of every probe so callers can read it as the result of this
                // probe only.
                _HasExceptionErrorRequest = false;
                var schema = serverItem.HttpCheck ? "http" : "https";
                var port = serverItem.HttpCheck ? (serverItem.HttpPort is null ? AppConstant.DefaultPortHttp : serverItem.HttpPort) : (serverItem.HttpsPort is null ? AppConstant.DefaultPortHttps : serverItem.HttpsPort);

                responseString.Url = new StringBuilder()
                    .Append(schema)
                    .Append(":")
                    .Append("//")
                    .Append(serverItem.IPAddress)
                    .Append(":")
                    .Append(port);
                responseString.Url.Append("/ai/");

                var request = (System.Net.HttpWebRequest)WebRequest.Create($"{responseString.Url.ToString()}{"system/info"}");
                request.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
                request.KeepAlive = false;
                // Clears the default proxy for the whole process and turns off Nagle,
                // Expect100Continue and TCP keep-alive on ServicePointManager, so these settings
                // reach other requests as well.
                WebRequest.DefaultWebProxy = null;
                request.Proxy = WebRequest.DefaultWebProxy;
                ServicePointManager.UseNagleAlgorithm = false;
                ServicePointManager.Expect100Continue = false;
                ServicePointManager.SetTcpKeepAlive(false, 0, 0);
                ServicePointManager.DefaultConnectionLimit = 1000;
                request.ServicePoint.UseNagleAlgorithm = false;
                request.ServicePoint.Expect100Continue = false;
                request.ServicePoint.SetTcpKeepAlive(false, 0, 0);
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(RequestCacheLevel.BypassCache);
                request.Method = "GET";
                request.ContentType = "application/json;charset=UTF-8";
                request.Timeout = 20000;

                // HttpsCheck is read separately from HttpCheck when deciding whether to apply the
                // TLS settings.
                if (serverItem.HttpsCheck)
                    IgnoreSSL();

                // Basic credentials are sent only when both username and password are set;
                // otherwise the process's default credentials are used.
                if (!string.IsNullOrEmpty(serverItem.Username) && !string.IsNullOrEmpty(serverItem.Password))
                {
                    var password = serverItem.Password;
                    request.Credentials = new NetworkCredential(serverItem.Username, password);
                }
                else
                {
                    request.Credentials = CredentialCache.DefaultCredentials;
                }

                WebResponse response = await request.GetResponseAsync();
                using (Stream webStream = response.GetResponseStream())
                {
                    using (StreamReader responseReader = new StreamReader(webStream))
                    {
                        // The whole body is read as text for callers to parse as a BaseResponse.
                        responseString.Result = responseReader.ReadToEnd();
                    }
                }
                request.Abort();
                response.Close();
            }
            catch (WebException ex)
            {
                // Only WebException is caught: it sets the exception flag and returns null, while
                // other exceptions reach the caller's own catch block.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                _HasExceptionErrorRequest = true;
                return null;
            }
            return responseString;
        }

        /// <summary>
        /// Check Server Support Face
        /// </summary>
        /// <returns></returns>
        public bool CheckServerSupportFace()
        {
            try
            {
                var request = new Domain.Request.Models.CameraInfoRequest();
                // The camera list is fetched synchronously from the target server.
                var client = ServerTargetSelected.ServerName;
                var entity = RequestApi.GetInstance().GetCameraList(request, client);

                // Walks system types, servers and cameras, and returns true at the first camera
                // whose AICapability contains the lower-case name of the Face system type. A
                // missing body or any exception ends in false.
                if (entity != null && entity.ResultBody != null && entity.ResultBody.SystemTypes != null && entity.ResultBody.SystemTypes.Count >= 0)
                {
                    foreach (Domain.Response.Models.CameraSystemType cameraSystem in entity.ResultBody.SystemTypes)
                    {
                        foreach (Domain.Response.Models.SrvIdItem server in cameraSystem.ServerItems)
                        {
                            foreach (Domain.Response.Models.CamerasInfoItem camera in server.Cameras)
                            {
                                if (camera.AICapability.Contains(Constants.SystemType.Face.ToString().ToLower()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            return false;
        }

        /// <summary>
        /// Get Face Attribute Setting
        /// </summary>
        /// <returns></returns>
        public void GetFaceAttributeSetting()
        {
            try
            {
                // Missing or empty settings leave IsVisibleAge and IsVisibleGender at their
                // default of true.
                if (ViewModels.AIPluginViewModel.AttributeSettings == null) return;
                if (ViewModels.AIPluginViewModel.AttributeSettings != null && ViewModels.AIPluginViewModel.AttributeSettings.Count == 0) return;
                // Only entries with Type 1 are considered; each flag is true only when an entry
                // named exactly "age" or "gender" is checked.
                var faceAttribute = ViewModels.AIPluginViewModel.AttributeSettings.Where(x => x.Type == 1).ToList();
                IsVisibleAge = faceAttribute.Any(x => x.IsChecked == true && "age".Equals(x.Name));
                IsVisibleGender = faceAttribute.Any(x => x.IsChecked == true && "gender".Equals(x.Name));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Set once disposal has run, so later calls do nothing.
        /// </summary>
        private bool _Dispose;
        /// <summary>
        /// Disposes
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Dispose)
            {
                if (disposing)
                {
                    // Unsubscribes before disposing ConditionSearch, so no streamed record reaches
                    // a list that is being cleared.
                    ConditionSearch.OnHandleSetWatchlistItem -= SetFaceWatchListItemExport;
                    ConditionSearch.Dispose();
                    ConditionSearch = null;

                    if (ListFaceRegistered != null)
                    {
                        // Each row in both lists is disposed; a row held by both lists, as happens
                        // after a filter pass, receives Dispose twice.
                        foreach (var item in ListFaceRegistered)
                        {
                            item.Dispose();
                        };
                        ListFaceRegistered = null;
                    }

                    if (ListFaceRegisteredFromServer != null)
                    {
                        foreach (var item in ListFaceRegisteredFromServer)
                        {
                            item.Dispose();
                        };
                        ListFaceRegisteredFromServer = null;
                    }
                    
                    // Clearing the commands detaches the bound buttons from this instance.
                    GetSyncFaceCommand = null;
                    SyncFaceCopyCommand = null;
                    OpenFilterPopupCommand = null;
                    ClearFilterCommand = null;
                    AgeFilterCommand = null;

                    if (ListServerSource != null)
                    {
                        ListServerSource?.Clear();
                        ListServerSource = null;
                    }
                    if (ListServerTarget != null)
                    {
                        ListServerTarget?.Clear();
                        ListServerTarget = null;
                    }
                    if (ListCategoryToFilter != null)
                    {
                        ListCategoryToFilter?.Clear();
                        ListCategoryToFilter = null;
                    }
                    if (ListMatchingToFilter != null)
                    {
                        ListMatchingToFilter?.Clear();
                        ListMatchingToFilter = null;
                    }
                    if (ListGenderToFilter != null)
                    {
                        ListGenderToFilter?.Clear();
                        ListGenderToFilter = null;
                    }
                    if (ListDeleteTypeToFilter != null)
                    {
                        ListDeleteTypeToFilter?.Clear();
                        ListDeleteTypeToFilter = null;
                    }
                    if (ListValidityPeriodToFilter != null)
                    {
                        ListValidityPeriodToFilter?.Clear();
                        ListValidityPeriodToFilter = null;
                    }

                    // The token sources are disposed without being cancelled, so work still
                    // running is not signalled to stop.
                    if (_CancelTokenSource != null)
                    {
                        _CancelTokenSource.Dispose();
                        _CancelTokenSource = null;
                    }

                    if (_CancelGetFaceTokenSource != null)
                    {
                        _CancelGetFaceTokenSource?.Dispose();
                        _CancelGetFaceTokenSource = null;
                    }
                }
                // The flag is set even when disposing is false, in which case no managed cleanup
                // above has run.
                _Dispose = true;
            }
        }

        /// <summary>
        /// Disposes
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup and suppresses finalization for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
