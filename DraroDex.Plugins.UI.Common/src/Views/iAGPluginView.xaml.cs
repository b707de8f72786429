/*
 * A WPF user control that hosts two tabs: a search workspace at index 0 and an event workspace at
 * index 1, both bound to one iAGPluginViewModel. The default constructor builds the view model and
 * shows SploadingModel. It waits for AllViewModelsReady before it sets DataContext, hands the
 * result grids to the child view models and subscribes to static CallBack and SearchHistoryService
 * events; the second constructor takes a ready view model and wires it at once. Static events
 * reach every instance, so handlers filter by visibility or by FormId. History edits go into the
 * shared SearchHistoryService.SharedHistorySource and are written to an XML file.
 */
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views;
using DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls;
using DraroDex.Plugins.UI.Common.Services;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static DraroDex.Plugins.Logic.Common.Constants;
using LogicUtilities = DraroDex.Plugins.Logic.Common.Utilities;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for iAGPluginView.xaml
    /// </summary>
    public partial class iAGPluginView : UserControl, IDisposable
    {
        /// <summary>
        /// Set at the end of Dispose(bool), so any later Dispose call returns without detaching or
        /// disposing anything again.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Per-user history cap. When an entry already holds 20 texts and a new text is inserted at
        /// the front, the count becomes 21 and the last, oldest text is removed.
        /// </summary>
        private const int SaveHistoryMaxLength = 20;
        /// <summary>
        /// HandleShowAlert raises this event, and the view subscribes its own DisplayAlertWorkspace
        /// to it, so preference alerts reach whichever workspace tab is selected.
        /// </summary>
        public delegate void OnHandleDisplayAlertWorkspaceEventHandler(bool isSuccessfully, string message);
        public event OnHandleDisplayAlertWorkspaceEventHandler OnHandleDisplayAlertWorkspace;
        /// <summary>
        /// A new Guid for each instance. ResearchThumbnail compares it with the id carried by the
        /// static callback, so only the matching view reacts; the event grid also carries it in its
        /// Tag.
        /// </summary>
        public Guid FormId { get; set; }
        /// <summary>
        /// Stays null until a constructor assigns it, and goes back to null in Dispose;
        /// SaveAllHistoryFreeTextSearch returns early while it is null.
        /// </summary>
        iAGPluginViewModel ViewModel = null;
        public iAGPluginView()
        {
            InitializeComponent();
            // Each default construction passes new service instances to the static ServiceHub and
            // MessageBoxHub.
            ServiceHub.Init(new WatchListService(), new ShowDialogService());
            MessageBoxHub.Init(new MessageBoxService());
            FormId = Guid.NewGuid();
            GridResultEvent.Tag = FormId;
            // The loading element stays visible until ViewModel_AllViewModelsReady hides it.
            SploadingModel.Visibility = Visibility.Visible;

            ViewModel = new iAGPluginViewModel(new InterestSearchAreaService());
            // DataContext is not set here; it is assigned only when the view model reports that
            // its child view models are ready.
            ViewModel.AllViewModelsReady += ViewModel_AllViewModelsReady;
            this.Loaded += IAGPluginView_Loaded;
        }

        /// <summary>
        /// Runs once the view model is ready. It binds the view, gives each existing child view
        /// model its result grid and attaches every static handler. It also selects the first tab
        /// and hides the loading element.
        /// </summary>
        private void ViewModel_AllViewModelsReady(object sender, EventArgs e)
        {
            this.DataContext = ViewModel;
            if (ViewModel.SearchViewModel != null)
            {
                ViewModel.SearchViewModel.ResultContentLayout = GridResultContent;
            }
            if (ViewModel.EventViewModel != null)
            {
                ViewModel.EventViewModel.ResultContentLayout = GridResultEvent;
            }

            // These are static events, so each subscription keeps this instance reachable until
            // Dispose removes it.
            CallBack.OnHandleResearchThumbnailEvent += ResearchThumbnail;
            CallBack.OnHandleOpenFilterAreaEvent += OpenFilterArea;
            CallBack.OnHandleCollapsedFilterAreaEvent += CollapsedpeFilterArea;
            CallBack.OnhandleOpenPreferenceWindow += OpenPreferenceWindow;
            // Both preference callbacks lead to the same window.
            CallBack.OnhandleOpenPreferenceEventMonitorWindow += OpenPreferenceWindow;
            CallBack.OnHandleOpenUpdateNewVersionWindowEvent += OpenUpdateNewVersionWindow;
            OnHandleDisplayAlertWorkspace += DisplayAlertWorkspace;

            // The handler is attached before SelectedIndex is set to 0, so a selection change
            // caused by that assignment reaches it.
            ControlTabName.SelectionChanged += ControlTabName_SelectionChanged;
            ControlTabName.SelectedIndex = 0;

            SploadingModel.Visibility = Visibility.Hidden;

            // ResetAllEvents runs on the service instance before this view attaches its history
            // handlers.
            SearchHistoryService.Instance.ResetAllEvents();
            SearchHistoryService.OnHandleUpdateAndSaveHistoryEvent += UpdateAndSaveHistory;
            CallBack.OnHandleSaveHistoryTextSearchEvent += SaveAllHistoryFreeTextSearch;
            SearchHistoryService.OnHandleValidUserAgreeFreeTextSearchEvent += ValidUserAgreeFreeTextSearch;
        }

        /// <summary>
        /// Dereferences EventViewModel and SearchViewModel directly, so both must be non-null.
        /// DataContext is set immediately, without the loading element or the hub initialisation.
        /// The tab-selection and history handlers are attached only in
        /// ViewModel_AllViewModelsReady, which this path never subscribes.
        /// </summary>
        public iAGPluginView(iAGPluginViewModel viewModel)
        {
            InitializeComponent();
            FormId = Guid.NewGuid();

            GridResultEvent.Tag = FormId;
            viewModel.EventViewModel.ResultContentLayout = GridResultEvent;
            viewModel.SearchViewModel.ResultContentLayout = GridResultContent;
            ViewModel = viewModel;
            this.DataContext = ViewModel;

            CallBack.OnHandleResearchThumbnailEvent += ResearchThumbnail;
            CallBack.OnHandleOpenFilterAreaEvent += OpenFilterArea;
            CallBack.OnHandleCollapsedFilterAreaEvent += CollapsedpeFilterArea;
            CallBack.OnhandleOpenPreferenceWindow += OpenPreferenceWindow;
            CallBack.OnHandleOpenUpdateNewVersionWindowEvent += OpenUpdateNewVersionWindow;
            OnHandleDisplayAlertWorkspace += DisplayAlertWorkspace;
            this.Loaded += IAGPluginView_Loaded;
        }

        /// <summary>
        /// Only detaches itself, so the body runs on the first Loaded event alone; an exception is
        /// logged rather than thrown.
        /// </summary>
        private void IAGPluginView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Loaded -= IAGPluginView_Loaded;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Every instance subscribes to the static preference callbacks, so only a visible view
        /// opens the window. HandleShowAlert is attached only while ShowPreferenceControl runs.
        /// Alerts raised during that call go through OnHandleDisplayAlertWorkspace to
        /// DisplayAlertWorkspace.
        /// </summary>
        public void OpenPreferenceWindow()
        {
            if (!this.IsVisible)
                return;
            var viewModel = new PreferenceViewModel();
            viewModel.IsDisplayPlaybackMode = false;
            viewModel.OnHandleShowAlert += new PreferenceViewModel.OnHandleShowAlertEventHandler(HandleShowAlert);
            ServiceHub.ShowPreferenceControl(viewModel);
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added above.
            viewModel.OnHandleShowAlert -= new PreferenceViewModel.OnHandleShowAlertEventHandler(HandleShowAlert);
        }

        /// <summary>
        /// Every view subscribes to the static update callback, so, as for the preference window,
        /// only a visible view opens the update window.
        /// </summary>
        public void OpenUpdateNewVersionWindow()
        {
            if (!this.IsVisible)
                return;
            ServiceHub.OpenUpdateNewVersionWindow(AIPluginViewModel.PluginVersionSetting);
        }

        private void HandleShowAlert(bool isSuccessfully, string message)
        {
            OnHandleDisplayAlertWorkspace?.Invoke(isSuccessfully, message);
        }

        /// <summary>
        /// Picks the target by tab index: 0 sends the alert to SearchViewModel, and any other
        /// index, such as 1, sends it to EventViewModel.
        /// </summary>
        private void DisplayAlertWorkspace(bool isSuccessfully, string message)
        {
            if (this.ControlTabName.SelectedIndex == 0)
            {
                this.ViewModel.SearchViewModel.SettingAlertWorkspace(isSuccessfully, true, message, false);
            }
            else
            {
                this.ViewModel.EventViewModel.SettingAlertWorkspace(isSuccessfully, true, message, false);
            }
        }

        /// <summary>
        /// Shows the expanded border and collapses the collapsed one; CollapsedpeFilterArea does
        /// the reverse, so exactly one of the two is visible.
        /// </summary>
        public void OpenFilterArea()
        {
            BorderExtend.Visibility = Visibility.Visible;
            BorderCollapse.Visibility = Visibility.Collapsed;
        }

        public void CollapsedpeFilterArea()
        {
            BorderExtend.Visibility = Visibility.Collapsed;
            BorderCollapse.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The click goes through the static CallBack.OpenFilterAreaCB rather than calling
        /// OpenFilterArea directly.
        /// </summary>
        private void ExpandPanelButton_Click(object sender, RoutedEventArgs e)
        {
            CallBack.OpenFilterAreaCB();
        }

        private void ControlTabName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors nested inside
            // the tabs. Only a change raised by the TabControl itself is handled.
            if (e != null && e.OriginalSource != sender)
                return;
            // An exact type check, so a DataContext of a type derived from iAGPluginViewModel is
            // ignored.
            if (DataContext != null && DataContext.GetType() == typeof(iAGPluginViewModel))
            {
                var tabControl = sender as TabControl;
                var viewModel = (iAGPluginViewModel)DataContext;
                if (tabControl != null)
                {
                    // Index 0 marks the workspace as ForensicSearch and shows the forensic view;
                    // index 1 marks it as EventMonitor and shows the event view. Both branches
                    // reassign the result grids to the child view models.
                    if (tabControl.SelectedIndex == 0)
                    {
                        LogicUtilities.PluginWorkspaceType = PluginWorkspaceType.ForensicSearch;
                        viewModel.ForensicViewVisibility = Visibility.Visible;
                        viewModel.EventViewVisibility = Visibility.Collapsed;
                        if (viewModel.EventViewModel != null)
                            viewModel.EventViewModel.ResultContentLayout = this.GridResultEvent;
                        if (viewModel.SearchViewModel != null)
                            viewModel.SearchViewModel.ResultContentLayout = this.GridResultContent;
                    }
                    else if (tabControl.SelectedIndex == 1)
                    {
                        // Sets the flag to true on the first switch to the event tab;
                        // UserControl_Loaded sets it back to false.
                        if(LogicUtilities.IsFirstTimeOpenApp == false)
                        {
                            LogicUtilities.IsFirstTimeOpenApp = true;
                        }
                        LogicUtilities.PluginWorkspaceType = PluginWorkspaceType.EventMonitor;
                        viewModel.ForensicViewVisibility = Visibility.Collapsed;
                        viewModel.EventViewVisibility = Visibility.Visible;
                        if (viewModel.EventViewModel != null)
                            viewModel.EventViewModel.ResultContentLayout = this.GridResultEvent;
                        if (viewModel.SearchViewModel != null)
                            viewModel.SearchViewModel.ResultContentLayout = this.GridResultContent;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores calls whose id is not this view's FormId. Otherwise it selects the search tab,
        /// clears the filter, resets the dates and starts a search chosen by systemType. The alarm
        /// is cast to the matching subtype, so a mismatched alarm or a null DataContext throws.
        /// That exception is caught and logged after the tab switch and filter reset have already
        /// happened.
        /// </summary>
        public void ResearchThumbnail(Guid id, AlarmItemViewModel alarm, SystemType systemType, bool optionSearch = false, bool isResearchPhoto = false)
        {
            try
            {
                if (this.FormId != id)
                {
                    return;
                }
                ControlTabName.SelectedIndex = 0;
                var view = this.DataContext as iAGPluginViewModel;
                view.SearchViewModel.ClearFilter();
                view.SearchViewModel.InitializeSelectedDates();
                switch (systemType)
                {
                    case SystemType.iAGPeopleSystem:
                        view.SearchViewModel.IsShowPeopleSearch = true;
                        var customPeopleAlarm = (PeopleAlarmViewModel)alarm;
                        // A photo re-search takes precedence and ends the case before any
                        // attribute search.
                        if (isResearchPhoto)
                        {
                            view.SearchViewModel.ReSearchPeoplePhotoByObjectID(customPeopleAlarm.Base64Detection,
                                customPeopleAlarm.ObjectID,
                                customPeopleAlarm.CameraInfo.CameraID,
                                customPeopleAlarm.DateTimeToUtc,
                                customPeopleAlarm.SimilarityPhotoSearch);
                            break;
                        }

                        // With optionSearch the people attributes pass unchanged with false.
                        // Otherwise they first go through
                        // ResponseWrapper.GetAttributesSimilarLessMissResult, and the call passes
                        // true.
                        if (optionSearch)
                        {
                            view.SearchViewModel.ResearchPeople(customPeopleAlarm.PeopleAttributes, systemType, false);
                        }
                        else
                        {
                            var attributes = ResponseWrapper
                                .GetAttributesSimilarLessMissResult(customPeopleAlarm.PeopleAttributes);
                            view.SearchViewModel.ResearchPeople(attributes, systemType, true);
                        }
                        break;
                    case SystemType.iAGFaceSystem:
                        view.SearchViewModel.IsShowFaceSearch = true;
                        var faceThumbnail = new FaceThumbnail { ThumbnailBase64 = alarm.Base64Detection };
                        view.SearchViewModel.ResearchFace(faceThumbnail);
                        break;
                    case SystemType.iAGVehicleSystem:
                        view.SearchViewModel.IsShowVehicleSearch = true;
                        var customVehicleAlarm = (VehicleAlarmViewModel)alarm;
                        view.SearchViewModel.ResearchVehicle(customVehicleAlarm.VehicleAttributes, systemType);
                        break;
                    case SystemType.iAGLprSystem:
                        view.SearchViewModel.IsShowLPRSearch = true;
                        var customLPRAlarm = (LPRAlarmViewModel)alarm;
                        // Builds a ThumbnailResponse whose only populated value is the alarm's
                        // plate number.
                        var result = new ThumbnailResponse
                        {
                            ResultBody = new DetectInfoThumbnailResponse
                            {
                                LicensePlateNumber = new LicensePlateNumberThumbnailResponse
                                {
                                    PlateNumber = alarm.PlateNumber
                                }
                            }
                        };
                        view.SearchViewModel.ResearchLPR(result);
                        break;
                    case SystemType.iAGOCRSystem:
                        // OCR and container alarms set IsShowVehicleSearch, the same flag the
                        // vehicle case sets.
                        view.SearchViewModel.IsShowVehicleSearch = true;
                        var customOCRAlarm = (OCRAlarmViewModel)alarm;
                        var result1 = new ThumbnailResponse
                        {
                            ResultBody = new DetectInfoThumbnailResponse
                            {
                                LicensePlateNumber = new LicensePlateNumberThumbnailResponse
                                {
                                    PlateNumber = customOCRAlarm.PlateNumber
                                }
                            }
                        };
                        view.SearchViewModel.ResearchOCR(result1);
                        break;
                    case SystemType.iAGContainerSystem:
                        view.SearchViewModel.IsShowVehicleSearch = true;
                        var containerAlarm = (ContainerAlarmViewModel)alarm;
                        var result2 = new ThumbnailResponse
                        {
                            ResultBody = new DetectInfoThumbnailResponse
                            {
                                LicensePlateNumber = new LicensePlateNumberThumbnailResponse
                                {
                                    PlateNumber = containerAlarm.PlateNumber
                                }
                            }
                        };
                        view.SearchViewModel.ResearchContainer(result2);
                        break;
                    // Any other system type gets only the tab switch, filter clear and date reset
                    // above.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// On each load, selects the search tab and resets the first-open flag that the event tab
        /// sets.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ControlTabName.SelectedIndex = 0;
            LogicUtilities.IsFirstTimeOpenApp = false;
        }

		/// <summary>
		/// Does nothing when SaveSearchHistory is off or the user name is empty. Otherwise it
		/// collects the matching and without texts from the people, vehicle and free-text models
		/// that exist. Each non-blank text moves to the front of the user's history, the list is
		/// trimmed to the cap, and every user's entries are written to the XML file.
		/// </summary>
		private async Task SaveAllHistoryFreeTextSearch()
        {
            if (ViewModel == null) return;
            if (DraroDexFactory.CurrentUser.SaveSearchHistory)
            {
                string currentUserID = string.Empty;

                currentUserID = DraroDexFactory.CurrentUser.UserName;
                if (string.IsNullOrEmpty(currentUserID))
                {
                    return;
                }

                var inputsToSave = new List<string>();

                if (ViewModel.SearchViewModel.PeopleSearchModel != null)
                {
                    inputsToSave.Add(ViewModel.SearchViewModel.PeopleSearchModel.FreeTextMatching);

                    inputsToSave.Add(ViewModel.SearchViewModel.PeopleSearchModel.FreeTextWithout);
                }

                if (ViewModel.SearchViewModel.VehicleSearchModel != null)
                {
                    inputsToSave.Add(ViewModel.SearchViewModel.VehicleSearchModel.FreeTextMatching);

                    inputsToSave.Add(ViewModel.SearchViewModel.VehicleSearchModel.FreeTextWithout);
                }

                if (ViewModel.SearchViewModel.FreeTextSearchModel != null)
                {
                    inputsToSave.Add(ViewModel.SearchViewModel.FreeTextSearchModel.FreeTextMatching);

                    inputsToSave.Add(ViewModel.SearchViewModel.FreeTextSearchModel.FreeTextWithout);
                }


                // The list is shared across instances and edited in place; a user seen for the
                // first time gets a new entry.
                var historyList = SearchHistoryService.SharedHistorySource;
                var userEntry = historyList.FirstOrDefault(u => u.UserID == currentUserID);

                // If no history yet, create new user entry
                if (userEntry == null)
                {
                    userEntry = new UserSearchHistory { UserID = currentUserID };
                    historyList.Add(userEntry);
                }

                // Inputs are processed in order, so a later text ends up above an earlier one.
                // With the history ["bus","x"], matching "red car" and without "bus" give ["red
                // car","bus","x"] and then ["bus","red car","x"].
                foreach (var txt in inputsToSave)
                {
                    if (string.IsNullOrWhiteSpace(txt)) continue;

                    // Remove duplicate
                    if (userEntry.Histories.Contains(txt))
                        userEntry.Histories.Remove(txt);

                    // Add newest on top
                    userEntry.Histories.Insert(0, txt);
                }

                // Cap to 20
                while (userEntry.Histories.Count > SaveHistoryMaxLength)
                    userEntry.Histories.RemoveAt(userEntry.Histories.Count - 1);
                // The file holds the entries of all users, not just the current one.
                string filePath = LogicUtilities.GetTemproraryFileDirectory() + "\\SearchHistoryDatabase.xml";
                LogicUtilities.SaveHistorySearchFreeText(filePath, historyList.ToList());
                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Returns at once on an empty uid; otherwise it creates a missing entry. The action
        /// strings are compared exactly and case-sensitively. "ADD" moves text to the front and
        /// trims to 20, and "DELETE" removes it when present. Any other action leaves the texts
        /// unchanged but still writes the file.
        /// </summary>
        private async Task UpdateAndSaveHistory(string uid, string text, string action)
        {
            if (string.IsNullOrEmpty(uid))
            {
                return;
            }

            var currentList = SearchHistoryService.SharedHistorySource;
            var userEntry = currentList.FirstOrDefault(u => u.UserID == uid);
            if (userEntry == null)
            {
                userEntry = new UserSearchHistory { UserID = uid };
                currentList.Add(userEntry);
            }

            if (action == "ADD")
            {
                if (userEntry.Histories.Contains(text)) userEntry.Histories.Remove(text);
                userEntry.Histories.Insert(0, text);
                while (userEntry.Histories.Count > SaveHistoryMaxLength) userEntry.Histories.RemoveAt(userEntry.Histories.Count - 1);
            }
            else if (action == "DELETE") userEntry.Histories.Remove(text);

            string filePath = LogicUtilities.GetTemproraryFileDirectory() + "\\SearchHistoryDatabase.xml";
            LogicUtilities.SaveHistorySearchFreeText(filePath, currentList.ToList());

            await Task.Delay(200);
        }

        /// <summary>
        /// The preview event tunnels, so the calendar callback fires before the tab control handles
        /// the click.
        /// </summary>
        private void ControlTabName_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CallBack.StartupCalendarCB();
        }

        /// <summary>
        /// Captures the user name first, then refreshes the permission through a ref call that may
        /// replace userCurrent. If the flag is anything but true, a modal confirmation is shown;
        /// declining leaves everything unchanged. Accepting sets the flag and, with shared save on,
        /// records the user in the agreement list and saves the user configuration.
        /// </summary>
        private void ValidUserAgreeFreeTextSearch()
        {
            var userCurrent = DraroDexFactory.CurrentUser;
            string userName = userCurrent?.UserName;
            LogicUtilities.GetAllowFreeTextSearchCurrentUser(ref userCurrent);
            if (userCurrent.AllowFreeTextSearch != true)
            {
                var confirmationForm = new FreeTextFormConfirm();
                confirmationForm.ShowDialog();
                if (confirmationForm.DialogResult == true)
                {
                    userCurrent.AllowFreeTextSearch = true;

                    if (DraroDexFactory.UseSharedSave)
                    {
                        var userAgrees = LogicUtilities.GetUsersAgreeSearchFreeText();
                        var agrees = new List<UserAgree>();
                        // A missing file or list gives an empty list, so the user's own entry is
                        // still saved.
                        if (userAgrees != null && userAgrees.UserAgreeItems != null)
                        {
                            agrees = userAgrees.UserAgreeItems;
                        }

                        // Matching is by exact user name, so a user appears in the agreement list
                        // only once.
                        if (!agrees.Any(x => x.UserName == userName))
                        {
                            agrees.Add(new UserAgree { UserName = userName });
                        }

                        LogicUtilities.SaveUsersAgreeSearchFreeText(new UsersAgreeSearchFreeText { UserAgreeItems = agrees });
                        DraroDexFactory.SaveUserMngConfigCB();
                    }
                }
            }
        }

        /// <summary>
        /// Only the disposing path releases anything; a false argument just sets the flag. Static
        /// handlers are detached first so callbacks stop reaching this view. Child filter views are
        /// found by searching the visual tree, and any that are missing are skipped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                Loaded -= IAGPluginView_Loaded;
                CallBack.OnHandleResearchThumbnailEvent -= ResearchThumbnail;
                CallBack.OnHandleOpenFilterAreaEvent -= OpenFilterArea;
                CallBack.OnHandleCollapsedFilterAreaEvent -= CollapsedpeFilterArea;
                CallBack.OnhandleOpenPreferenceWindow -= OpenPreferenceWindow;
                CallBack.OnHandleOpenUpdateNewVersionWindowEvent -= OpenUpdateNewVersionWindow;
                OnHandleDisplayAlertWorkspace -= DisplayAlertWorkspace;
                CallBack.OnhandleOpenPreferenceEventMonitorWindow -= OpenPreferenceWindow;
                SearchHistoryService.OnHandleUpdateAndSaveHistoryEvent -= UpdateAndSaveHistory;
                SearchHistoryService.OnHandleValidUserAgreeFreeTextSearchEvent -= ValidUserAgreeFreeTextSearch;
                CallBack.OnHandleSaveHistoryTextSearchEvent -= SaveAllHistoryFreeTextSearch;
                var forensicFilterSectionView = Utilities.FindVisualChild<ForensicFilterSectionView>(ForensicTab);
                if (forensicFilterSectionView != null)
                {
                    forensicFilterSectionView.Dispose();
                }
                var pastEventFilterSection = Utilities.FindVisualChild<PastEventFilterSectionView>(EventTab);
                pastEventFilterSection?.Dispose();
                RecordingResultConntrol?.Dispose();
                (PastEventResultControl as IDisposable)?.Dispose();
                (ViewModel as IDisposable)?.Dispose();
                // Clearing the view model and DataContext releases the bindings. Setting the event
                // to null removes every subscriber, including outside ones.
                ViewModel = null;
                DataContext = null;
                OnHandleDisplayAlertWorkspace = null;
            }
            _disposed = true;
        }

        /// <summary>
        /// The standard pattern: release everything through Dispose(true), then skip finalisation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
