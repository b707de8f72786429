/*
 * Code-behind for a WPF user control that shows analysis details for a camera, with map,
 * detected-info and camera-info tabs. It either builds its own AnalysisInformationViewModel or
 * takes one, makes it the DataContext, and re-raises the view model's mouse-wheel flag through its
 * own OnHandlePreventMouseWheel event. The public methods pass camera and thumbnail data, tab
 * settings and body height to the view model, but only when DataContext is exactly that view model
 * type. A static CallBack event marks map information as present. Loaded and Unloaded detach and
 * reattach the handlers, and a size change splits the tab control's width over the visible tabs.
 */
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Services;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    public partial class AnalysisInformationControl : UserControl
    {
        /// <summary>
        /// Set once in a constructor; the handler wiring and ShowMapTabInformation use this
        /// reference, while the public methods read DataContext instead.
        /// </summary>
        private readonly AnalysisInformationViewModel _ViewModel;
        public delegate void OnHandlePreventMouseWheelEventHandler(bool isStopSroll);
        public event OnHandlePreventMouseWheelEventHandler OnHandlePreventMouseWheel;
        public AnalysisInformationControl()
        {
            InitializeComponent();
            // The parameterless constructor builds its own view model over a new
            // MapContainerService, while the other constructor uses the one passed in.
            _ViewModel = new AnalysisInformationViewModel(new MapContainerService());
            _ViewModel.OnHandlePreventMouseWheel += HandlePreventMouseWheel;
            DataContext = _ViewModel;
            // Both constructors hook the static CallBack event, Unloaded and Loaded, so the
            // handlers are attached again whenever the control is loaded after an unload.
            CallBack.OnHandleShowMapTabEvent += ShowMapTabInformation;
            this.Unloaded += UserControl_Unloaded;
            this.Loaded += UserControl_Loaded;
        }
        public AnalysisInformationControl(AnalysisInformationViewModel vm)
        {
            InitializeComponent();
            _ViewModel = vm;
            _ViewModel.OnHandlePreventMouseWheel += HandlePreventMouseWheel;
            DataContext = _ViewModel;
            CallBack.OnHandleShowMapTabEvent += ShowMapTabInformation;
            this.Unloaded += UserControl_Unloaded;
            this.Loaded += UserControl_Loaded;
        }
        /// <summary>
        /// Relays the view model's flag to whoever listens on this control; with no subscribers the
        /// call does nothing.
        /// </summary>
        private void HandlePreventMouseWheel(bool isStopSroll)
        {
            OnHandlePreventMouseWheel?.Invoke(isStopSroll);
        }

        /// <summary>
        /// Data is loaded first, then map container info sized from MapItemControl.MinWidth and the
        /// view model's current ActualHeightBody, so SetActualHeightBody should run before this;
        /// cameraInfo must be non-null because its CameraID is read.
        /// </summary>
        public void LoadAnalysisInforamation(AICameraInfo cameraInfo, Logic.Common.Domain.Response.ThumbnailResponse.ThumbnailResponse thumbnailInfo, string sourceType)
        {
            // The exact-type comparison means a subclass of AnalysisInformationViewModel in
            // DataContext is ignored and the call does nothing.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(AnalysisInformationViewModel))
            {
                AnalysisInformationViewModel _PatternGrp = (AnalysisInformationViewModel)this.DataContext;
                _PatternGrp.LoadDataControl(cameraInfo, thumbnailInfo, sourceType);
                _PatternGrp.LoadMapContainerInfo(cameraInfo.CameraID, this.MapItemControl.MinWidth, _PatternGrp.ActualHeightBody);
            }
        }
        /// <summary>
        /// PluginScreenType is assigned before DisplayDetectedInfoTab so that call sees the new
        /// workspace type; tab and event type default to All and None.
        /// </summary>
        public void SetDisplayDetectedInfoTab(PluginWorkspaceType pluginWorkspaceType, EventMonitorTabSelected tab = EventMonitorTabSelected.All, SystemType eventType = SystemType.None)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(AnalysisInformationViewModel))
            {
                AnalysisInformationViewModel _PatternGrp = (AnalysisInformationViewModel)this.DataContext;
                _PatternGrp.PluginScreenType = pluginWorkspaceType;
                _PatternGrp.DisplayDetectedInfoTab(tab, eventType);
            }
        }
        public void SetActualHeightBody(double height)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(AnalysisInformationViewModel))
            {
                AnalysisInformationViewModel _PatternGrp = (AnalysisInformationViewModel)this.DataContext;
                _PatternGrp.ActualHeightBody = height;
            }
        }

        /// <summary>
        /// Runs when the static CallBack event fires; it only sets the flag to true and never
        /// clears it.
        /// </summary>
        private void ShowMapTabInformation()
        {
            if (_ViewModel != null)
            {
                _ViewModel.IsMapInfoExist = true;
            }
        }

        private void LinkWebAccess_Click(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(AnalysisInformationViewModel))
            {
                AnalysisInformationViewModel _PatternGrp = (AnalysisInformationViewModel)this.DataContext;
                _PatternGrp.OpenWebAccessCamera();
            }
        }

        /// <summary>
        /// Example: an ActualWidth of 900 gives three tabs of 300 when the detected-info tab is
        /// shown, otherwise map and camera tabs of 450 each, with TabDetectedInfo's width left as
        /// it was.
        /// </summary>
        private void AnalysisControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(AnalysisInformationViewModel))
            {
                double width = this.AnalysisTabControl.ActualWidth;
                double newWidth = width / 3;
                AnalysisInformationViewModel _PatternGrp = (AnalysisInformationViewModel)this.DataContext;
                if (!_PatternGrp.IsShowDetectedInfoTab)
                {
                    newWidth = width / 2;
                    this.TabMapContainer.Width = newWidth;
                    this.TabCameraInfo.Width = newWidth;
                }
                else
                {
                    this.TabMapContainer.Width = newWidth;
                    this.TabDetectedInfo.Width = newWidth;
                    this.TabCameraInfo.Width = newWidth;
                }
            }
        }
        /// <summary>
        /// Detaching from the static event stops it from holding this control and calling into it
        /// after unload.
        /// </summary>
        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            _ViewModel.OnHandlePreventMouseWheel -= HandlePreventMouseWheel;
            CallBack.OnHandleShowMapTabEvent -= ShowMapTabInformation;
        }
        /// <summary>
        /// Removing before adding keeps exactly one subscription, since the constructor already
        /// attached these handlers and the first Loaded would otherwise add a second.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            _ViewModel.OnHandlePreventMouseWheel -= HandlePreventMouseWheel;
            _ViewModel.OnHandlePreventMouseWheel += HandlePreventMouseWheel;
            CallBack.OnHandleShowMapTabEvent -= ShowMapTabInformation;
            CallBack.OnHandleShowMapTabEvent += ShowMapTabInformation;
        }
    }
}
