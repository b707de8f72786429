/*
 * Builds the past-event filter panel once a PastEventFilterSectionViewModel arrives as
 * DataContext. A task shows a loading indicator, then on the UI thread adds one section control
 * for each non-null sub-model to a grid in consecutive rows, and a continuation hides the
 * indicator when the task ends. Every section and the camera-search control report popup open or
 * close through one handler, which asks the view model which filter to deactivate and which to
 * focus. The scroll, popup-width and screen-position handlers all read that same view model.
 * Dispose detaches the two handlers the constructor attached.
 */
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DraroDex.Plugins.UI.Common.Views.UserControls;
namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls
{
    public partial class PastEventFilterSectionView : UserControl
    {
        #region Properties

        /// <summary>
        /// Replaced by each InitializeScreen call; its token goes to Task.Factory.StartNew, which
        /// only checks it before the loading delegate starts.
        /// </summary>
        CancellationTokenSource _CancelTokenSource;

        /// <summary>
        /// Every section control is created with the view and reused. LoadlFilterControlModel adds
        /// only those whose sub-model is non-null to GridPastEventFilter, while
        /// ScrollFilter_ScrollChanged reads their popups whether or not they were added.
        /// </summary>
        private SectionFaceAlarmControl FacePastEventControl = new SectionFaceAlarmControl();
        private SectionPeopleAlarmControl PeoplePastEventControl = new SectionPeopleAlarmControl();
        private SectionVehicleAlarmControl VehiclePastEventControl = new SectionVehicleAlarmControl();
        private SectionSoundAlarmControl SectionSoundAlarmControl = new SectionSoundAlarmControl();
        private SectionAIVMDAlarmControl SectionAIVMDAlarmControl = new SectionAIVMDAlarmControl();
        private SectionLPRAlarmControl SectionLPRAlarmControl = new SectionLPRAlarmControl();
        private SectionOCRAlarmControl SectionOCRAlarmControl = new SectionOCRAlarmControl();
        private SectionContainerAlarmControl ContainerAlarmControl = new SectionContainerAlarmControl();
        private SectionAnomalyAlarmControl AnomalyPastEventControl = new SectionAnomalyAlarmControl();
        private SectionCustomAlarmControl CustomPastEventControl = new SectionCustomAlarmControl();
        private SectionOccupancyAlarmControl OccupancyPastEvebtControl = new SectionOccupancyAlarmControl();
        private SectionAIFreeTextControl FreeTextPastEventControl = new SectionAIFreeTextControl();

        #endregion
        public PastEventFilterSectionView()
        {
            InitializeComponent();
            // Lets the camera-search control get the result area's screen placement as a Rect;
            // RemoveHandleElementControl removes this handler again.
            this.CameraSearchPastEventControl.OnHandleRenderPositionLayout += new CameraSearchView.OnHandleRenderPositionLayoutEventHandler(GetRenderPositionScreen);
            // The static CallBack event keeps a reference to this view until Dispose removes the
            // handler.
            CallBack.OnHandleSetPopupMessageWitdhEvent += new CallBack.OnHandleSetPopupMessageWitdhEventHandler(SetPopupMessageWitdh);

            this.SearchTimePastEvent.AddHanlerEventChangeDatetime();

            // iAGPluginView hands this view its EventViewModel only after the constructor has run,
            // so the sections are built when the DataContext arrives.
            this.DataContextChanged += PastEventFilterSectionView_DataContextChanged;
        }

        #region Methods

        /// <summary>
        /// Runs on every DataContext change, including a change to null, where
        /// LoadlFilterControlModel returns without adding anything.
        /// </summary>
        private void PastEventFilterSectionView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InitializeScreen();
        }

        /// <summary>
        /// Both steps run through Dispatcher.Invoke, which blocks the task until each finishes, so
        /// the loading indicator is visible before the sections are built. The continuation runs
        /// whatever the task's outcome, so the indicator is hidden even if the token was cancelled
        /// before the task started.
        /// </summary>
        private void InitializeScreen()
        {
            // This only catches errors raised while creating or scheduling the task;
            // LoadlFilterControlModel catches and logs its own errors.
            try
            {
                _CancelTokenSource = new CancellationTokenSource();
                Task task = Task.Factory.StartNew(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.SploadingModel.Visibility = Visibility.Visible;
                    });

                    this.Dispatcher.Invoke(() =>
                    {
                        LoadlFilterControlModel();
                    });
                }, _CancelTokenSource.Token, TaskCreationOptions.None, TaskScheduler.Current);

                task.ContinueWith((t) => {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.SploadingModel.Visibility = Visibility.Collapsed;
                    });
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Sizes PopupMessage to span this panel plus the result area. With an ActualWidth of 320
        /// here and 980 for ResultContentLayout, the popup becomes 1300 wide. It does nothing until
        /// the DataContext is the past-event view model.
        /// </summary>
        public void SetPopupMessageWitdh()
        {
            if (this.DataContext == null) return;
            if (this.DataContext is PastEventFilterSectionViewModel)
            {
                var pastEventFilterSectionModel = (PastEventFilterSectionViewModel)this.DataContext;
                PopupMessage.Width = this.ActualWidth + pastEventFilterSectionModel.ResultContentLayout.ActualWidth;
            }
        }
        /// <summary>
        /// Gives each control its sub-model and stacks the present sections in a fixed order: face,
        /// people, vehicle, free text, AIVMD, sound, occupancy, custom, anomaly, LPR, OCR,
        /// container. A DataContext of another type fails the cast, and the catch logs it with no
        /// sections added.
        /// </summary>
        private void LoadlFilterControlModel()
        {
            try
            {
                PastEventFilterSectionViewModel filterDataContext;
                filterDataContext = (PastEventFilterSectionViewModel)this.DataContext;
                // A null DataContext adds nothing and leaves IsInitializeModels unchanged.
                if (filterDataContext == null) return;

                if (filterDataContext.SearchTimePastEventModel != null)
                {
                    // The time filter is configured for the PastEvent workspace only when a time
                    // model exists.
                    this.SearchTimePastEvent.DataContext = filterDataContext.SearchTimePastEventModel;

                    this.SearchTimePastEvent.SearchTimeDisplayByWorkspace(PluginWorkspaceType.PastEvent);
                    this.SearchTimePastEvent.AddEventLoader();
                    this.SearchTimePastEvent.AddHanlerEventChangeDatetime();
                }

                if (filterDataContext.CameraSearchModel != null)
                {
                    this.CameraSearchPastEventControl.DataContext = filterDataContext.CameraSearchModel;
                }
                // The row counter advances only for sections that are added, so rows stay
                // contiguous. With only the people and LPR models set, people goes to row 0 and
                // LPR to row 1.
                int row = 0;

                if (filterDataContext.FacePastEventModel != null)
                {
                    this.FacePastEventControl.DataContext = filterDataContext.FacePastEventModel;
                    Grid.SetRow(FacePastEventControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(FacePastEventControl);
                    // A bottom margin of -1 makes each section reach one pixel into the next row,
                    // so neighbouring section borders overlap. Every section below uses the same
                    // margin.
                    FacePastEventControl.Margin = new Thickness(0, 0, 0, -1);
                    FacePastEventControl.OnHandleUpdateBorderBrushColor += new SectionFaceAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                    // Only the face section is wired to fetch AI server lists, through
                    // GetAIServersBySystemType.
                    FacePastEventControl.OnHandleGetAIServersByType += new SectionFaceAlarmControl.OnHandleGetAIServersByTypeEventHandler(GetAIServersBySystemType);
                }
                if (filterDataContext.PeoplePastEventModel != null)
                {
                    this.PeoplePastEventControl.DataContext = filterDataContext.PeoplePastEventModel;
                    Grid.SetRow(PeoplePastEventControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(PeoplePastEventControl);
                    PeoplePastEventControl.Margin = new Thickness(0, 0, 0, -1);
                    PeoplePastEventControl.OnHandleUpdateBorderBrushColor += new SectionPeopleAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.VehiclePastEventModel != null)
                {
                    this.VehiclePastEventControl.DataContext = filterDataContext.VehiclePastEventModel;
                    Grid.SetRow(VehiclePastEventControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(VehiclePastEventControl);
                    VehiclePastEventControl.Margin = new Thickness(0, 0, 0, -1);
                    VehiclePastEventControl.OnHandleUpdateBorderBrushColor += new SectionVehicleAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.FreeTextPastEventModel != null)
                {
                    this.FreeTextPastEventControl.DataContext = filterDataContext.FreeTextPastEventModel;
                    Grid.SetRow(FreeTextPastEventControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(FreeTextPastEventControl);
                    FreeTextPastEventControl.Margin = new Thickness(0, 0, 0, -1);
                    FreeTextPastEventControl.OnHandleUpdateBorderBrushColor += new SectionAIFreeTextControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.AIVMDPastEventModel != null)
                {
                    this.SectionAIVMDAlarmControl.DataContext = filterDataContext.AIVMDPastEventModel;
                    Grid.SetRow(SectionAIVMDAlarmControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(SectionAIVMDAlarmControl);
                    SectionAIVMDAlarmControl.Margin = new Thickness(0, 0, 0, -1);
                    SectionAIVMDAlarmControl.OnHandleUpdateBorderBrushColor += new SectionAIVMDAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.SoundPastEventModel != null)
                {
                    this.SectionSoundAlarmControl.DataContext = filterDataContext.SoundPastEventModel;
                    Grid.SetRow(SectionSoundAlarmControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(SectionSoundAlarmControl);
                    SectionSoundAlarmControl.Margin = new Thickness(0, 0, 0, -1);
                    SectionSoundAlarmControl.OnHandleUpdateBorderBrushColor += new SectionSoundAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.OccupancyPastEventModel != null)
                {
                    this.OccupancyPastEvebtControl.DataContext = filterDataContext.OccupancyPastEventModel;
                    Grid.SetRow(OccupancyPastEvebtControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(OccupancyPastEvebtControl);
                    OccupancyPastEvebtControl.Margin = new Thickness(0, 0, 0, -1);
                    OccupancyPastEvebtControl.OnHandleUpdateBorderBrushColor += new SectionOccupancyAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }
                if (filterDataContext.CustomPastEventModel != null)
                {
                    this.CustomPastEventControl.DataContext = filterDataContext.CustomPastEventModel;
                    Grid.SetRow(CustomPastEventControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(CustomPastEventControl);
                    CustomPastEventControl.Margin = new Thickness(0, 0, 0, -1);
                    CustomPastEventControl.OnHandleUpdateBorderBrushColor += new SectionCustomAlarmControl.HandleUpdateBorderBrushColor(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.AnomalyPastEventModel != null)
                {
                    this.AnomalyPastEventControl.DataContext = filterDataContext.AnomalyPastEventModel;
                    Grid.SetRow(AnomalyPastEventControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(AnomalyPastEventControl);
                    AnomalyPastEventControl.Margin = new Thickness(0, 0, 0, -1);
                    AnomalyPastEventControl.OnHandleUpdateBorderBrushColor += new SectionAnomalyAlarmControl.HandleUpdateBorderBrushColor(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.LPRPastEventModel != null)
                {
                    this.SectionLPRAlarmControl.DataContext = filterDataContext.LPRPastEventModel;
                    Grid.SetRow(SectionLPRAlarmControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(SectionLPRAlarmControl);
                    SectionLPRAlarmControl.Margin = new Thickness(0, 0, 0, -1);
                    SectionLPRAlarmControl.OnHandleUpdateBorderBrushColor += new SectionLPRAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.OCRPastEventModel != null)
                {
                    this.SectionOCRAlarmControl.DataContext = filterDataContext.OCRPastEventModel;
                    Grid.SetRow(SectionOCRAlarmControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(SectionOCRAlarmControl);
                    SectionOCRAlarmControl.Margin = new Thickness(0, 0, 0, -1);
                    SectionOCRAlarmControl.OnHandleUpdateBorderBrushColor += new SectionOCRAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }

                if (filterDataContext.ContainerPastEventModel != null)
                {
                    this.ContainerAlarmControl.DataContext = filterDataContext.ContainerPastEventModel;
                    Grid.SetRow(ContainerAlarmControl, row);
                    row++;
                    this.GridPastEventFilter.Children.Add(ContainerAlarmControl);
                    ContainerAlarmControl.Margin = new Thickness(0, 0, 0, -1);
                    ContainerAlarmControl.OnHandleUpdateBorderBrushColor += new SectionContainerAlarmControl.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);
                }
                // This is a second layout handler besides the constructor's
                // GetRenderPositionScreen. Both compute the same Rect from ResultContentLayout, so
                // the ref value is the same whichever runs last.
                this.CameraSearchPastEventControl.OnHandleRenderPositionLayout += new CameraSearchView.OnHandleRenderPositionLayoutEventHandler(EventMonitorControl_RenderPositionLayout);
                this.CameraSearchPastEventControl.OnHandleUpdateBorderBrushColor += new CameraSearchView.OnHandleUpdateBorderBrushColorEventHandler(FilterControl_UpdateBorderBrushColor);

                // Reassigns the object already read from DataContext, so the effective value stays
                // the same.
                this.DataContext = filterDataContext;
                // Set last, so the flag is true only when every step above completed without
                // throwing.
                filterDataContext.IsInitializeModels = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Assumes the DataContext is the past-event view model. It returns the result area's
        /// absolute placement to the camera-search control through the ref Rect.
        /// </summary>
        private void EventMonitorControl_RenderPositionLayout(ref Rect rect)
        {
            var pastEventFilterSectionModel = (PastEventFilterSectionViewModel)this.DataContext;
            rect = Utilities.GetAbsolutePlacement(pastEventFilterSectionModel.ResultContentLayout, true);
        }

        /// <summary>
        /// The view model picks, for the selected tab, the filter to deactivate; None ends the
        /// call. On open, that filter is set Inactivated and then the caller is set to Focus, so if
        /// both are the same control, Focus wins. On close, both end Inactivated.
        /// </summary>
        private void FilterControl_UpdateBorderBrushColor(bool IsOpenPopup, FilterSearchItemType filterControl)
        {
            var pastEventFilterSectionViewModel = (PastEventFilterSectionViewModel)this.DataContext;
            if (pastEventFilterSectionViewModel == null) return;

            FilterSearchItemType filterControlToClose = pastEventFilterSectionViewModel.FindFilterControlTarget(filterControl, pastEventFilterSectionViewModel.SelectedTab);
            switch (filterControlToClose)
            {
                case FilterSearchItemType.None: return;
                default: break;
            }
            if (IsOpenPopup)
            {
                pastEventFilterSectionViewModel.UpdateFilterControlBorderBrush(filterControlToClose, FilterBorderThicknessStyle.Inactivated, pastEventFilterSectionViewModel.SelectedTab);
                pastEventFilterSectionViewModel.UpdateFilterControlBorderBrush(filterControl, FilterBorderThicknessStyle.Focus, pastEventFilterSectionViewModel.SelectedTab);
            }
            else
            {
                pastEventFilterSectionViewModel.UpdateFilterControlBorderBrush(filterControlToClose, FilterBorderThicknessStyle.Inactivated, pastEventFilterSectionViewModel.SelectedTab);
                pastEventFilterSectionViewModel.UpdateFilterControlBorderBrush(filterControl, FilterBorderThicknessStyle.Inactivated, pastEventFilterSectionViewModel.SelectedTab);
            }
        }

        /// <summary>
        /// Passes the face section's request to the view model, which fills servers through the ref
        /// parameter. With a null DataContext, the list passed in is left as it was.
        /// </summary>
        private void GetAIServersBySystemType(ref List<string> servers, SystemType systemType)
        {
            if ((PastEventFilterSectionViewModel)this.DataContext != null)
            {
                ((PastEventFilterSectionViewModel)this.DataContext).GetMultiAIServerBySystemType(ref servers, systemType);
            }
        }

        /// <summary>
        /// Does the same computation as EventMonitorControl_RenderPositionLayout; this is the copy
        /// attached in the constructor and detached on Dispose.
        /// </summary>
        private void GetRenderPositionScreen(ref Rect rect)
        {
            var pastEventFilterSectionModel = (PastEventFilterSectionViewModel)this.DataContext;
            rect = Utilities.GetAbsolutePlacement(pastEventFilterSectionModel.ResultContentLayout, true);
        }

        /// <summary>
        /// Forwards to the shared CallBack; this view keeps no collapsed state of its own.
        /// </summary>
        private void ExpandPanelButton_Click(object sender, RoutedEventArgs e)
        {
            CallBack.CollapsedFilterAreaCB();
        }

        /// <summary>
        /// The exact type test excludes subclasses of the view model. Only the first open popup, in
        /// this order, has its section's border refreshed; the occupancy and anomaly sections are
        /// not checked.
        /// </summary>
        private void ScrollFilter_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventFilterSectionViewModel))
            {
                if (FacePastEventControl.FaceDetectionPopup.IsOpen)
                {
                    FacePastEventControl.RefreshFilterBorder();
                }
                else if (PeoplePastEventControl.PeopleDetectionPopup.IsOpen)
                {
                    PeoplePastEventControl.RefreshFilterBorder();
                }
                else if (VehiclePastEventControl.VehicleDetectionPopup.IsOpen)
                {
                    VehiclePastEventControl.RefreshFilterBorder();
                }
                else if (FreeTextPastEventControl.AIFreeTextPopup.IsOpen)
                {
                    FreeTextPastEventControl.RefreshFilterBorder();
                }
                else if (SectionAIVMDAlarmControl.AIVMDAlaramEventPopup.IsOpen)
                {
                    SectionAIVMDAlarmControl.RefreshFilterBorder();
                }
                else if (SectionSoundAlarmControl.SoundAlarmEventPopup.IsOpen)
                {
                    SectionSoundAlarmControl.RefreshFilterBorder();
                }
                else if (SectionLPRAlarmControl.LPRDetectionPopup.IsOpen)
                {
                    SectionLPRAlarmControl.RefreshFilterBorder();
                }
                else if (SectionOCRAlarmControl.OCRDetectionPopup.IsOpen)
                {
                    SectionOCRAlarmControl.RefreshFilterBorder();
                }
                else if (ContainerAlarmControl.ContainerDetectionPopup.IsOpen)
                {
                    ContainerAlarmControl.RefreshFilterBorder();
                }
                else if (CustomPastEventControl.CustomDetectionPopup.IsOpen)
                {
                    CustomPastEventControl.RefreshFilterBorder();
                }
            }
        }

        /// <summary>
        /// Removing with a new delegate matches the one added in the constructor, because delegates
        /// compare equal by target and method. After this, the static CallBack event no longer
        /// references the view.
        /// </summary>
        private void RemoveHandleElementControl()
        {
            try
            {
                this.CameraSearchPastEventControl.OnHandleRenderPositionLayout -= new CameraSearchView.OnHandleRenderPositionLayoutEventHandler(GetRenderPositionScreen);
                CallBack.OnHandleSetPopupMessageWitdhEvent -= new CallBack.OnHandleSetPopupMessageWitdhEventHandler(SetPopupMessageWitdh);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion
        #region IDisposable Support

        private bool _DisposedValue = false;
        /// <summary>
        /// The flag makes repeated calls do nothing. Handlers are detached only when the call comes
        /// through Dispose(), where disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    RemoveHandleElementControl();
                }
            }
            _DisposedValue = true;
        }     
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
