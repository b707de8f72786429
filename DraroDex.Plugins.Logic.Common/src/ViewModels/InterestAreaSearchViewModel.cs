/*
 * Backs a region-of-interest search filter. It builds a camera list from the camera search model's
 * servers, keeping only cameras whose capability and location info name a supported analytic, and
 * tracks which cameras are checked, visible and highlighted. A tri-state check-all value and a
 * Select All / Deselect All status list mirror each other, and guard flags stop those setters and
 * SelectAllCameraItem from re-entering one another. The selected camera's drawn rectangles are the
 * ones placed on a shared canvas, which popup commands obtain from the service after parsing the
 * control. Each camera's PropertyChanged feeds back into the totals, the selection, a cap on
 * checked cameras and the check-all state. Areas can be saved to presets and restored from them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class InterestAreaSearchViewModel : ParentFilterControlViewModel
    {
        #region Declare Variables
        private Point StartPoint;
        private Point LastPoint;
        private Point CurrentPoint;
        private bool _ActiveEventMouseMoveAndUp = false;
        /// <summary>
        /// Cap on checked, visible cameras, enforced in OnCameraPropertyChanged and also formatted
        /// into the warning text.
        /// </summary>
        private int MaximumCameraRegionSelected = 300;
        /// <summary>
        /// True only while SupportedItemCameraChecked loops over all cameras, so
        /// OnCameraPropertyChanged defers the cap warning instead of showing it per camera.
        /// </summary>
        private bool _IsCheckingAllCameras = false;
        /// <summary>
        /// Set when the cap is exceeded during a bulk check, so that one warning is shown after the
        /// loop ends.
        /// </summary>
        private bool _MaxCameraWarningPending = false;
        public System.Windows.Shapes.Rectangle DragRectangle = null;
        private StatusAllCameraModel _StatusItemSelected;
        private IInterestSearchAreaService _interestSearchAreaService;
        private bool _IsRegionPopupOpen = false;
        private ObservableCollection<StatusAllCameraModel> _StatusAllCameraItems;
        /// <summary>
        /// Tri-state backing value: true and false mean all or none of the visible cameras are
        /// checked, and null means a mix.
        /// </summary>
        private bool? _IsCheckedAllCamera = null;
        /// <summary>
        /// Cleared while this class itself sets StatusItemSelected or IsCheckedAll, so the
        /// StatusItemSelected setter does not call SelectionChangeStatusAllCamera back.
        /// </summary>
        private bool IsUpdateStatusAllCamera = true;
        private string _AvailableCameraText;
        /// <summary>
        /// Cleared by SelectAllCameraItem while it derives IsCheckedAll from camera states, so the
        /// setter only updates the display and does not push the value back onto every camera.
        /// </summary>
        private bool IsUpdateChkAllFlag { get; set; } = true;
        /// <summary>
        /// Starting height, also restored by ClearSnapshotAndArea; cameras overwrite it through
        /// OnGetHeighPopup.
        /// </summary>
        private double _InterestAreaPopupHeight = 700;
        private string _CurrentCameraID;
        /// <summary>
        /// Starts empty so the collection is non-null before GetCameraSupportArea replaces it.
        /// </summary>
        private ObservableCollection<InterestAreaCamera> _Cameras = new ObservableCollection<InterestAreaCamera>();
        private List<DrawIndex> _DrawIndexs;
        private List<InterestImage> _imageAreas = new List<InterestImage>();
        /// <summary>
        /// Supplied by the service after it parses the popup control; only the selected camera's
        /// rectangles are kept as its children.
        /// </summary>
        private System.Windows.Controls.Canvas _CanvasImage;
        private bool _IsVisibleClearDrawArea = false;
        private bool _IsEnableItem = true;
        private InterestAreaCamera _CameraItemSelected;
        private string _SearchCameraText;
        private bool _IsLoadingMediaPlayer = false;
        private CameraSearchViewModel _CameraSearchModel;
        /// <summary>
        /// Shown as "(n)", where n is the number of checked, visible cameras.
        /// </summary>
        private string _SectionRegionOfInterestTotal;
        #endregion Declare Variables

        #region Public Propeties
        /// <summary>
        /// Command click filter
        /// </summary>
        public ICommand InterestAreaFilterCommand { get; private set; }
        public ICommand InterestAreaMouseEnterCommand { get; private set; }
        public ICommand InterestAreaMouseLeaveCommand { get; private set; }
        public ICommand ClosePopupCommand { get; private set; }
        public ICommand ClearAllCameraCommand { get; private set; }
        public ICommand InterestAreaPopupKeyDownCommand { get; private set; }
        public ICommand SelectCameraOnRegionCommand { get; private set; }
        public StatusAllCameraModel StatusItemSelected
        {
            get
            {
                return _StatusItemSelected;
            }
            set
            {
                _StatusItemSelected = value;
                OnPropertyChanged(nameof(StatusItemSelected));
                // Skipped while SetSelectionAllCamera or SelectionChangeStatusAllCamera is the
                // writer, which keeps the two setters from calling each other in a loop.
                if (IsUpdateStatusAllCamera) { SelectionChangeStatusAllCamera(); }
            }
        }
        public ObservableCollection<StatusAllCameraModel> StatusAllCameraItems
        {
            get
            {
                return _StatusAllCameraItems;
            }
            set
            {
                _StatusAllCameraItems = value;
                OnPropertyChanged(nameof(StatusAllCameraItems));
            }
        }

        public bool IsRegionPopupOpen
        {
            get
            {
                return _IsRegionPopupOpen;
            }
            set
            {
                _IsRegionPopupOpen = value;
                OnPropertyChanged(nameof(IsRegionPopupOpen));
            }
        }
        public bool? IsCheckedAll
        {
            get
            {
                return _IsCheckedAllCamera;
            }
            set
            {
                _IsCheckedAllCamera = value;
                OnPropertyChanged(nameof(IsCheckedAll));
                // A null (mixed) value is only stored and shown. True or false is pushed to every
                // camera and mirrored into StatusItemSelected, unless SelectAllCameraItem has
                // cleared the flag.
                if (_IsCheckedAllCamera != null && IsUpdateChkAllFlag)
                {
                    SupportedItemCameraChecked(value);
                    SetSelectionAllCamera(value.Value);
                }
            }
        }
        public string AvailableCameraText
        {
            get
            {
                return _AvailableCameraText;
            }
            set
            {
                _AvailableCameraText = value;
                OnPropertyChanged(nameof(AvailableCameraText));
            }
        }
        public double InterestAreaPopupHeight
        {
            get
            {
                return _InterestAreaPopupHeight;
            }
            set
            {
                _InterestAreaPopupHeight = value;
                OnPropertyChanged(nameof(InterestAreaPopupHeight));
            }
        }

        public string CurrentCameraID
        {
            get
            {
                return _CurrentCameraID;
            }
            set
            {
                _CurrentCameraID = value;
                OnPropertyChanged(nameof(CurrentCameraID));
            }
        }
        public ObservableCollection<InterestAreaCamera> Cameras
        {
            get
            {
                return _Cameras;
            }
            set
            {
                _Cameras = value;
                // A null assignment leaves the previous count text in place; otherwise the text
                // shows the new collection's size, for example "(0)" right after
                // GetCameraSupportArea creates an empty one.
                if(_Cameras != null)
                {
                    AvailableCameraText = $"{Resources.AvailableCameras} ({_Cameras.Count})";
                }
                OnPropertyChanged(nameof(Cameras));
            }
        }

        public List<DrawIndex> DrawIndexs
        {
            get
            {
                return _DrawIndexs;
            }
            set
            {
                _DrawIndexs = value;
                OnPropertyChanged(nameof(DrawIndexs));
            }
        }
        public List<InterestImage> ImageAreas
        {
            get
            {
                return _imageAreas;
            }
            set
            {
                _imageAreas = value;
                OnPropertyChanged(nameof(ImageAreas));
            }
        }
        public System.Windows.Controls.Canvas CanvasImage
        {
            get
            {
                return _CanvasImage;
            }
            set
            {
                _CanvasImage = value;
                OnPropertyChanged(nameof(CanvasImage));
            }
        }
        public bool IsVisibleClearDrawArea
        {
            get
            {
                return _IsVisibleClearDrawArea;
            }
            set
            {
                _IsVisibleClearDrawArea = value;
                OnPropertyChanged(nameof(IsVisibleClearDrawArea));
            }
        }
        public bool IsEnableItem
        {
            get
            {
                return _IsEnableItem;
            }
            set
            {
                _IsEnableItem = value;
                OnPropertyChanged(nameof(IsEnableItem));
            }
        }
        public bool IsLoadingMediaPlayer
        {
            get
            {
                return _IsLoadingMediaPlayer;
            }
            set
            {
                _IsLoadingMediaPlayer = value;
                OnPropertyChanged(nameof(IsLoadingMediaPlayer));
            }
        }

        public InterestAreaCamera CameraItemSelected
        {
            get
            {
                return _CameraItemSelected;
            }
            set
            {
                // Swaps the rectangles on the shared canvas: the old selection's rectangles are
                // removed and the new one's are added, so only the current camera's areas are
                // drawn. Example: moving from a camera with two areas to one with one area leaves
                // one rectangle from these cameras on the canvas.
                try
                {
                    if (CanvasImage != null)
                    {
                        if (_CameraItemSelected != null && _CameraItemSelected.Areas.Count > 0)
                        {
                            foreach (var item in _CameraItemSelected.Areas)
                            {
                                if (item.RectangleArea != null && CanvasImage != null)
                                    CanvasImage.Children.Remove(item.RectangleArea);
                            }
                        }
                        if (value != null)
                        {
                            foreach (var item in value.Areas)
                            {
                                if (item.RectangleArea != null && CanvasImage != null)
                                    CanvasImage.Children.Add(item.RectangleArea);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
                }

                // Assigned even when the canvas swap threw and was logged, so the selection does
                // not stay on the old camera.
                _CameraItemSelected = value;
                OnPropertyChanged(nameof(CameraItemSelected));
            }
        }
        public string SearchCameraText
        {
            get
            {
                return _SearchCameraText;
            }
            set
            {
                _SearchCameraText = value;
                OnPropertyChanged(nameof(SearchCameraText));
                // Every text change re-runs the name filter immediately.
                ShowCameraByFilter(value);
            }
        }
        public string SectionRegionOfInterestTotal
        {
            get
            {
                return _SectionRegionOfInterestTotal;
            }
            set
            {
                _SectionRegionOfInterestTotal = value;
                OnPropertyChanged(nameof(SectionRegionOfInterestTotal));
            }
        }
        #endregion Public Propeties

        #region event
        /// <summary>
        /// Event handders open popup
        /// </summary>
        public event ReOpenPopupEventHandler ReOpenPopup;
        /// <summary>
        /// Raised by InterestAreaFilter with true and the interest-area item type when the popup
        /// opens.
        /// </summary>
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPopup, Constants.FilterSearchItemType filterControl);
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;
        /// <summary>
        /// Raised by ClearSnapshotAndArea once per camera, with that camera as the sender.
        /// </summary>
        public event EventHandler OnHandleClearSnapshotAndArea;
        /// <summary>
        /// Parameterless; the service supplies the handler that is subscribed, and ReOpenPopupCB
        /// raises it.
        /// </summary>
        public delegate void ReOpenPopupEventHandler();
        #endregion event

        /// <summary>
        /// The service field is assigned before Initial runs. The selection then starts as an empty
        /// camera whose CameraID is null, which the rest of the class reads as "no camera
        /// selected".
        /// </summary>
        public InterestAreaSearchViewModel(CameraSearchViewModel cameraSearchModel, IInterestSearchAreaService interestSearchAreaService)
        {
            // The cameras built during Initial receive this service, so it has to be set first.
            _interestSearchAreaService = interestSearchAreaService;
            Initial(cameraSearchModel);
            // Written to the field directly, so the setter's canvas swap does not run here.
            _CameraItemSelected = new InterestAreaCamera(_interestSearchAreaService);
        }

        /// <summary>
        /// Case-insensitive substring match on trimmed text. Only cameras with HasCameraSearch are
        /// touched, so cameras hidden by CameraVisibleChange stay hidden. Example: "lobby" matches
        /// " Main LOBBY ", and a blank string matches every searchable camera. Null input leaves
        /// visibility unchanged.
        /// </summary>
        private void ShowCameraByFilter(string inputText)
        {
            try
            {
                if (Cameras != null && inputText != null)
                {
                    var cameras = Cameras.Where(x => x.HasCameraSearch).ToList();
                    foreach (var item in cameras)
                    {
                        if (!item.CameraName.Trim().ToLower().Contains(inputText.Trim().ToLower()))
                            item.IsVisible = false;
                        else item.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Every command is always executable. The status list has to exist before
        /// GetCameraSupportArea fills it, and CameraVisibleChange needs the camera list that call
        /// builds.
        /// </summary>
        private void Initial(CameraSearchViewModel cameraSearchModel)
        {
            try
            {
                SectionRegionOfInterestTotal = "(0)";
                FilterType = Constants.SystemType.InterestArea;
                InterestAreaFilterCommand = new RelayCommand<object>((param) => { return true; }, (param) => InterestAreaFilter(param));
                InterestAreaMouseEnterCommand = new RelayCommand<object>((param) => { return true; }, (param) => InterestAreaMouseEnter(param));
                InterestAreaMouseLeaveCommand = new RelayCommand<object>((param) => { return true; }, (param) => InterestAreaMouseLeave(param));
                ClosePopupCommand = new RelayCommand<object>((param) => { return true; }, (param) => ClosePopup(param));
                ClearAllCameraCommand = new RelayCommand<object>((param) => { return true; }, (param) => ClearAllCamera(param));
                InterestAreaPopupKeyDownCommand = new RelayCommand<object>((param) => { return true; }, (param) => InterestAreaPopupKeyDown(param));
                SelectCameraOnRegionCommand = new RelayCommand<object>((param) => { return true; }, (param) => SelectCameraOnRegion(param));
                _CameraSearchModel = cameraSearchModel;
                _StatusAllCameraItems = new ObservableCollection<StatusAllCameraModel>();
                // Builds Cameras, the status entries and the initial check-all state.
                GetCameraSupportArea();
                // Applies the search model's camera checks to the new list.
                CameraVisibleChange();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// The button's Tag carries the camera ID. Going through the CameraItemSelected setter
        /// moves that camera's rectangles onto the canvas. If no camera matches, the selection
        /// becomes null and only the old rectangles are removed. CameraSnapshot then records and
        /// highlights the ID.
        /// </summary>
        public void SelectCameraOnRegion(object sender)
        {
            try
            {
                System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
                CameraItemSelected = Cameras.Where(x => x.CameraID == button.Tag.ToString()).FirstOrDefault();
                CameraSnapshot(button.Tag.ToString());
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps the chosen status entry onto IsCheckedAll by comparing names with the resource
        /// strings; any other name leaves the check state alone.
        /// </summary>
        private void SelectionChangeStatusAllCamera()
        {
            try
            {
                if (StatusItemSelected == null)
                {
                    return;
                }
                // Cleared so that setting IsCheckedAll, which in turn sets StatusItemSelected,
                // does not come back into this method.
                IsUpdateStatusAllCamera = false;
                if (StatusItemSelected.Name.Equals(Properties.Resources.SelectAll))
                {

                    IsCheckedAll = true;
                }
                else if (StatusItemSelected.Name.Equals(Properties.Resources.DeselectAll))
                {
                    IsCheckedAll = false;
                }
                IsUpdateStatusAllCamera = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Same wiring as the open and close commands: the service parses the control, then the
        /// canvas and the reopen handler are refreshed from it.
        /// </summary>
        private void InterestAreaPopupKeyDown(object param)
        {
            try
            {                
                _interestSearchAreaService.ParseInterestSearchAreaControl(param);
                CanvasImage = _interestSearchAreaService.GetCanvasImage();
                var reOpenHandler = _interestSearchAreaService.GetReOpenPopupEventHandler();
                // When the service returns an equal delegate each time, removing before adding
                // keeps exactly one subscription however often this runs.
                ReOpenPopup -= reOpenHandler;
                ReOpenPopup += reOpenHandler;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Rebuilds every camera's areas from a preset. The current selection's rectangles are
        /// first taken off the canvas. Each camera is reset to unchecked and not current, and if
        /// the preset has an entry for it, its capture mode, check state and rectangles are
        /// restored. The new rectangles are not put on the canvas here; the CameraItemSelected
        /// setter adds them when that camera is selected. Cameras without an entry end up unchecked
        /// and with no areas.
        /// </summary>
        public void RestoreInterestAreaSearch(InterestAreaSearchItemPreset interestAreaSearchPreset, string cameraSelected)
        {
            try
            {
                ResetDrawInterestImage();
                foreach (var camera in Cameras)
                {
                    camera.Areas.Clear();
                    // Matched by camera ID; when the preset holds duplicates, the first entry
                    // wins.
                    var cameraPresetItem = interestAreaSearchPreset.Cameras.Where(x => x.CameraID == camera.CameraID).FirstOrDefault();
                    camera.IsCurrentCamera = false;
                    camera.IsChecked = false;
                    if (cameraPresetItem != null)
                    {
                        camera.RatiosType = cameraPresetItem.CaptureMode;
                        camera.IsChecked = cameraPresetItem.IsChecked;
                        camera.IsCurrentCamera = false;
                        if (cameraPresetItem.AreaList != null)
                        {
                            foreach (var presetItem in cameraPresetItem.AreaList)
                            {
                                // Colors come from the stored area index, so a restored area gets
                                // the same colors it was drawn with. Both color calls also set
                                // camera.DrawIndex, so after the loop it reflects the last area
                                // processed.
                                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle()
                                {
                                    Stroke = GetSolidColorBorder(camera, (int)presetItem.AreaIndex),
                                    StrokeThickness = 2,
                                    Width = presetItem.RectArea.Width,
                                    Height = presetItem.RectArea.Height,
                                    Cursor = System.Windows.Input.Cursors.Cross,
                                    Fill = GetSolidColor(camera, (int)presetItem.AreaIndex),
                                    Opacity = 0.4
                                };
                                System.Windows.Controls.Canvas.SetLeft(rect, presetItem.RectArea.X);
                                System.Windows.Controls.Canvas.SetTop(rect, presetItem.RectArea.Y);

                                // The Int32Rect copy is the model value that
                                // AddNewPresetRegionOfInterest later saves; the Rectangle is only
                                // its drawn form.
                                var area = new DrawArea
                                {
                                    RectArea = new System.Windows.Int32Rect(presetItem.RectArea.X, presetItem.RectArea.Y, presetItem.RectArea.Width, presetItem.RectArea.Height),
                                    AreaIndex = presetItem.AreaIndex,
                                    RectangleArea = rect
                                };
                                camera.Areas.Add(area);

                            }
                            // Capture mode and active cell are set here only when the entry has an
                            // area list; the check state is restored above either way.
                            camera.RatiosType = cameraPresetItem.CaptureMode;
                            camera.DragAreaActiveCell = cameraPresetItem.DragAreaActiveCell;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Picks a fill brush and, as a side effect, sets camera.DrawIndex. A nonzero index maps 1,
        /// 2 and 3 to themselves and any other value to 4. With index 0 and a camera that has an ID
        /// and areas, the lowest of 1 to 3 not yet used is chosen, else 4. Example: areas with
        /// indices 1 and 3 give 2, and 1, 2, 3 give 4. Otherwise the canvas child count decides: 1
        /// to 3 map directly and anything else, 0 included, gives 4. Returns null after logging if
        /// anything throws.
        /// </summary>
        public SolidColorBrush GetSolidColor(InterestAreaCamera camera, int areaIndex = 0)
        {
            try
            {
                if (areaIndex != 0)
                {
                    switch (areaIndex)
                    {
                        case 1:
                            camera.DrawIndex = 1;
                            return new SolidColorBrush(Color.FromRgb(195, 195, 195));
                        case 2:
                            camera.DrawIndex = 2;
                            return new SolidColorBrush(Color.FromRgb(0, 127, 255));
                        case 3:
                            camera.DrawIndex = 3;
                            return new SolidColorBrush(Color.FromRgb(0, 159, 93));
                        default:
                            camera.DrawIndex = 4;
                            return new SolidColorBrush(Color.FromRgb(255, 95, 0));
                    }
                }
                // Needs at least one area; a camera with an ID but no areas falls through to the
                // canvas-count branch.
                if (camera.CameraID != null && camera.Areas.Count > 0)
                {
                    if (camera.Areas.FirstOrDefault(x => 1.Equals((int)x.AreaIndex)) == null)
                    {
                        camera.DrawIndex = 1;
                        return new SolidColorBrush(Color.FromRgb(195, 195, 195));
                    }
                    else if (camera.Areas.FirstOrDefault(x => 2.Equals((int)x.AreaIndex)) == null)
                    {
                        camera.DrawIndex = 2;
                        return new SolidColorBrush(Color.FromRgb(0, 127, 255));
                    }
                    else if (camera.Areas.FirstOrDefault(x => 3.Equals((int)x.AreaIndex)) == null)
                    {
                        camera.DrawIndex = 3;
                        return new SolidColorBrush(Color.FromRgb(0, 159, 93));
                    }
                    else
                    {
                        camera.DrawIndex = 4;
                        return new SolidColorBrush(Color.FromRgb(255, 95, 0));
                    }
                }
                else
                {
                    // Reads CanvasImage, so on this path the canvas must already be set.
                    switch (CanvasImage.Children.Count)
                    {
                        case 1:
                            camera.DrawIndex = 1;
                            return new SolidColorBrush(Color.FromRgb(195, 195, 195));
                        case 2:
                            camera.DrawIndex = 2;
                            return new SolidColorBrush(Color.FromRgb(0, 127, 255));
                        case 3:
                            camera.DrawIndex = 3;
                            return new SolidColorBrush(Color.FromRgb(0, 159, 93));
                        default:
                            camera.DrawIndex = 4;
                            return new SolidColorBrush(Color.FromRgb(255, 95, 0));
                    }
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Same index choice as GetSolidColor, but returns the border brush White, Blue, Green or
        /// Red. Its area branch only checks that Areas is non-null. Example: a camera with an ID,
        /// no areas and two canvas children gets index 1 here, while GetSolidColor gets index 2.
        /// Whichever of the two runs last decides camera.DrawIndex.
        /// </summary>
        public SolidColorBrush GetSolidColorBorder(InterestAreaCamera camera, int areaIndex = 0)
        {
            try
            {
                if (areaIndex != 0)
                {
                    switch (areaIndex)
                    {
                        case 1:
                            camera.DrawIndex = 1;
                            return new SolidColorBrush(System.Windows.Media.Colors.White);
                        case 2:
                            camera.DrawIndex = 2;
                            return new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        case 3:
                            camera.DrawIndex = 3;
                            return new SolidColorBrush(System.Windows.Media.Colors.Green);
                        default:
                            camera.DrawIndex = 4;
                            return new SolidColorBrush(System.Windows.Media.Colors.Red);
                    }
                }

                if (camera.CameraID != null && camera.Areas != null)
                {
                    if (camera.Areas.FirstOrDefault(x => 1.Equals((int)x.AreaIndex)) == null)
                    {
                        camera.DrawIndex = 1;
                        return new SolidColorBrush(System.Windows.Media.Colors.White);
                    }
                    else if (camera.Areas.FirstOrDefault(x => 2.Equals((int)x.AreaIndex)) == null)
                    {
                        camera.DrawIndex = 2;
                        return new SolidColorBrush(System.Windows.Media.Colors.Blue);
                    }
                    else if (camera.Areas.FirstOrDefault(x => 3.Equals((int)x.AreaIndex)) == null)
                    {
                        camera.DrawIndex = 3;
                        return new SolidColorBrush(System.Windows.Media.Colors.Green);
                    }
                    else
                    {
                        camera.DrawIndex = 4;
                        return new SolidColorBrush(System.Windows.Media.Colors.Red);
                    }
                }
                else
                {
                    switch (CanvasImage.Children.Count)
                    {
                        case 1:
                            camera.DrawIndex = 1;
                            return new SolidColorBrush(System.Windows.Media.Colors.White);
                        case 2:
                            camera.DrawIndex = 2;
                            return new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        case 3:
                            camera.DrawIndex = 3;
                            return new SolidColorBrush(System.Windows.Media.Colors.Green);
                        default:
                            camera.DrawIndex = 4;
                            return new SolidColorBrush(System.Windows.Media.Colors.Red);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Applies one check state to every camera, hidden ones included. When a change raises
        /// PropertyChanged, OnCameraPropertyChanged enforces the cap per camera while the flag
        /// holds back its warning. Example: with 350 visible cameras, the first 300 in collection
        /// order stay checked, the other 50 are unchecked again, and one warning is shown after the
        /// loop.
        /// </summary>
        private void SupportedItemCameraChecked(bool? state)
        {
            try
            {
                if (this.Cameras != null)
                {
                    _IsCheckingAllCameras = true;
                    foreach (var item in this.Cameras)
                    {
                        item.IsChecked = state;
                    }
                    _IsCheckingAllCameras = false;
                    if (_MaxCameraWarningPending)
                    {
                        _MaxCameraWarningPending = false;
                        MessageBoxHub.Show(string.Format(Resources.MaxCameraSelectedWarning, this.MaximumCameraRegionSelected), string.Empty, Constants.MessageLayoutType.OKLayout);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
            finally
            {
                // Both flags are reset even if the loop throws, so later single clicks warn at
                // once again.
                _IsCheckingAllCameras = false;
                _MaxCameraWarningPending = false;
            }
        }
        /// <summary>
        /// Selects the Select All or Deselect All entry by its resource name. If the entry is
        /// missing, the selection becomes null, which SelectionChangeStatusAllCamera ignores.
        /// </summary>
        private void SetSelectionAllCamera(bool isCheckedAll)
        {
            try
            {
                IsUpdateStatusAllCamera = false;
                StatusItemSelected = isCheckedAll ?
                    StatusAllCameraItems.FirstOrDefault(a => a.Name.Equals(Properties.Resources.SelectAll)) : StatusAllCameraItems.FirstOrDefault(a => a.Name.Equals(Properties.Resources.DeselectAll));
                IsUpdateStatusAllCamera = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Unchecks every camera and clears the current ID; drawn areas and highlights are left as
        /// they are.
        /// </summary>
        private void ClearAllCamera(object param)
        {
            try
            {
                if (Cameras != null)
                {
                    foreach (var item in Cameras)
                        item.IsChecked = false;
                    CurrentCameraID = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Closed filter views the popup window
        /// </summary>
        /// <param name="param"></param>
        public void ClosePopup(object param)
        {
            try
            {
                // A null parameter is ignored, so nothing is closed.
                if (param == null) return;
                _interestSearchAreaService.ParseInterestSearchAreaControl(param);
                CanvasImage = _interestSearchAreaService.GetCanvasImage();
                var reOpenHandler = _interestSearchAreaService.GetReOpenPopupEventHandler();
                ReOpenPopup -= reOpenHandler;
                ReOpenPopup += reOpenHandler;
                // Closes the popup first, then the service moves focus back to the filter button.
                IsRegionPopupOpen = false;
                _interestSearchAreaService.FocusInterestAreaFilterButton();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        
        private void InterestAreaMouseEnter(object param)
        {
            try
            {
                // Sets the flag held by the base filter view model.
                this.IsMouseEnter = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        private void InterestAreaMouseLeave(object param)
        {
            try
            {
                this.IsMouseEnter = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs in this order: the selection's rectangles and draw index are reset first, then
        /// every camera's rectangles are taken off the canvas and its areas, highlight and check
        /// are cleared. After that the highlight and current ID are cleared and an empty camera
        /// becomes the selection. Because the areas are already empty, the setter has nothing left
        /// to remove. Only IsOnFilterItem is reset when Cameras is null.
        /// </summary>
        public void ResetValueToDefault()
        {
            try
            {
                ResetDrawInterestImage();
                this.IsOnFilterItem = false;
                if (this.Cameras != null)
                {
                    foreach (var item in Cameras)
                    {
                        if (CanvasImage != null)
                        {
                            foreach (var rec in item.Areas)
                            {
                                if (rec.RectangleArea != null)
                                    CanvasImage.Children.Remove(rec.RectangleArea);
                            }
                        }
                        item.Areas.Clear();
                        item.IsCurrentCamera = false;
                        item.IsChecked = false;
                    }

                    // An empty ID matches no camera whose ID is non-empty, so this drops every
                    // highlight.
                    SetHighlineCamera(string.Empty);
                    CurrentCameraID = string.Empty;
                    IsVisibleClearDrawArea = false;
                    CameraItemSelected = new InterestAreaCamera(_interestSearchAreaService);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Marks the cameras whose ID equals the argument exactly (ordinal, case-sensitive) as
        /// current and clears the flag on all others.
        /// </summary>
        private void SetHighlineCamera(string cameraID)
        {
            try
            {
                foreach (var item in Cameras)
                {
                    if (item.CameraID.Equals(cameraID))
                    {
                        item.IsCurrentCamera = true;
                    }
                    else
                        item.IsCurrentCamera = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Records the ID and highlights that camera; it does nothing when there is no camera list.
        /// </summary>
        public void CameraSnapshot(string cameraID)
        {
            try
            {
                if (Cameras == null) return;
                CurrentCameraID = cameraID;
                SetHighlineCamera(cameraID);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Displays the popup window
        /// </summary>
        /// <param name="param"></param>
        public void InterestAreaFilter(object param)
        {
            try
            {
                // A null parameter is ignored, and the popup stays closed.
                if (param == null) return;
                _interestSearchAreaService.ParseInterestSearchAreaControl(param);
                CanvasImage = _interestSearchAreaService.GetCanvasImage();
                var reOpenHandler = _interestSearchAreaService.GetReOpenPopupEventHandler();
                ReOpenPopup -= reOpenHandler;
                ReOpenPopup += reOpenHandler;
                // Re-syncs visibility with the search model before the popup opens, since camera
                // checks there may have changed while it was closed.
                CameraVisibleChange();
                _interestSearchAreaService.DrawingRectangleBorder();
                OnHandleLoadBorderBrush?.Invoke(true, Constants.FilterSearchItemType.InterestArea);
                // Opened last, after the canvas, border and border-brush event are ready.
                IsRegionPopupOpen = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the camera list from every server. A camera qualifies when its capability names
        /// face, vehicle or people (the lowercase enum names) or it supports free text, and its
        /// location info is non-null and contains one of those names or one of the listed tokens.
        /// Example: a "face" capability plus an "aivmd-bestshot" location qualifies, while null
        /// location info never does. Nothing changes when the search model or its servers are null.
        /// </summary>
        private void GetCameraSupportArea()
        {
            try
            {
                if (_CameraSearchModel != null && _CameraSearchModel.Servers != null)
                {
                    // Going through the setter makes the count text "(0)" until the final recount
                    // below.
                    Cameras = new ObservableCollection<InterestAreaCamera>();
                    var cameras = new List<InterestAreaCamera>();
                    foreach (var severer in _CameraSearchModel.Servers)
                    {
                        var cameraInfo = severer.CameraInfo.Where(c => (c.Capability.Contains(Constants.SystemType.Face.ToString().ToLower())
                            || c.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower()) || c.Capability.Contains(Constants.SystemType.People.ToString().ToLower()) || c.HasSupportedFreeText)
                            && (c.LocationInfo != null && (c.LocationInfo.Contains(Constants.SystemType.Face.ToString().ToLower()) ||
                               c.LocationInfo.Contains(Constants.SystemType.Vehicle.ToString().ToLower()) || c.LocationInfo.Contains(Constants.SystemType.People.ToString().ToLower()) || c.LocationInfo.Contains("freetext") || c.LocationInfo.Contains("freetext-clip") || c.LocationInfo.Contains("aivmd-bestshot"))))
                            .Select(c => new InterestAreaCamera(_interestSearchAreaService)
                            {
                                CameraID = c.CameraId,
                                CameraName = c.CameraName,
                                CameraIP = c.CameraIP,
                                ServerID = c.ServerId,
                                CapabilityName = c.CapabilityName,
                                CapabilitySources = c.CapabilitySources
                            }).ToList();
                        if (cameraInfo != null || cameraInfo.Count > 0)
                        {
                            cameras.AddRange(cameraInfo);
                        }
                    }
                    if (cameras.Count > 0)
                    {
                        foreach (var item in cameras)
                        {
                            Cameras.Add(item);
                        }
                        // Handlers are attached only to the cameras just added.
                        AddHandlerToCameras(Cameras);
                    }
                    // With no cameras, SelectAllCameraItem finds zero unchecked and zero visible
                    // cameras and sets the check-all state to false.
                    AvailableCameraText = $"{Resources.AvailableCameras} ({Cameras.Count})";
                    StatusAllCameraItems.Clear();
                    this.StatusAllCameraItems.Add(new StatusAllCameraModel() { Name = Properties.Resources.SelectAll });
                    this.StatusAllCameraItems.Add(new StatusAllCameraModel() { Name = Properties.Resources.DeselectAll });
                    SelectAllCameraItem();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Routes each camera's property changes and popup-height reports to this view model.
        /// </summary>
        private void AddHandlerToCameras(ObservableCollection<InterestAreaCamera> cameras)
        {
            try
            {
                foreach (var item in cameras)
                {
                    item.PropertyChanged += OnCameraPropertyChanged;
                    item.OnHandleGetHeighPopup += OnGetHeighPopup;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        private void OnGetHeighPopup(double heighPopup)
        {
            try
            {
                // The most recent report from any camera wins.
                InterestAreaPopupHeight = heighPopup;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Central reaction to a camera change. It counts checked, visible cameras. If some are
        /// checked and there is no real selection, it takes the visible current camera or an empty
        /// one. A selection without an ID, or a hidden one, is replaced by an empty camera, and the
        /// setter takes its rectangles off the canvas. Then the totals are updated, the cap is
        /// enforced for the sender and the check-all state is recomputed.
        /// </summary>
        public void OnCameraPropertyChanged(object sender, EventArgs e)
        {
            try
            {
                // Check number of CameraChecked
                int regionOfInterestCount = Cameras.Where(x => x.IsChecked.Value && x.IsVisible).Count();
                if (regionOfInterestCount > 0 && (CameraItemSelected == null || CameraItemSelected.CameraID == null))
                {
                    CameraItemSelected = Cameras.Where(x => x.IsCurrentCamera && x.IsVisible).FirstOrDefault();
                    if (CameraItemSelected == null)
                    {
                        CameraItemSelected = new InterestAreaCamera(_interestSearchAreaService);
                    }
                }

                if (CameraItemSelected == null || CameraItemSelected.CameraID == null
                    || (CameraItemSelected.CameraID != null && CameraItemSelected.IsVisible == false))
                {
                    this.CameraItemSelected = new InterestAreaCamera(_interestSearchAreaService);
                }

                // Example: with 8 cameras, 5 visible and 3 of those checked, this gives "(3)" and
                // the next line gives the AvailableCameras text followed by "(5)". The count is
                // taken before the cap check below.
                SectionRegionOfInterestTotal = $"({regionOfInterestCount})";
                AvailableCameraText = $"{Resources.AvailableCameras} ({Cameras.Where(x => x.IsVisible).Count()})";

                // The cap is checked only when the sender itself is now checked and visible;
                // exceeding 300 means the 301st check is undone.
                if (sender is InterestAreaCamera)
                {
                    InterestAreaCamera current = (InterestAreaCamera)sender;
                    if (current.IsChecked.Value && current.IsVisible)
                    {

                        if (Cameras.Where(x => x.IsChecked.Value && x.IsVisible).Count() > this.MaximumCameraRegionSelected)
                        {
                            // During a bulk check the warning is deferred to
                            // SupportedItemCameraChecked, which shows it once.
                            if (_IsCheckingAllCameras)
                                _MaxCameraWarningPending = true;
                            else
                                MessageBoxHub.Show(string.Format(Resources.MaxCameraSelectedWarning, this.MaximumCameraRegionSelected), string.Empty, Constants.MessageLayoutType.OKLayout);
                            current.IsChecked = false;
                        }
                    }
                }
                SelectAllCameraItem();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Syncs visibility with the camera search. A camera whose model entry is checked (a null
        /// check counts as unchecked) becomes searchable and visible, and if it is highlighted its
        /// ID becomes current. Any other camera is hidden, and if it held the current ID, the ID is
        /// cleared and the selection's rectangles are taken off the canvas. Nothing changes when
        /// the search model has no camera models.
        /// </summary>
        public void CameraVisibleChange()
        {
            try
            {
                if (_CameraSearchModel != null && _CameraSearchModel.CameraModels != null)
                {
                    foreach (var camera in Cameras)
                    {
                        bool hasCamera = _CameraSearchModel.CameraModels.Any(x => x.CameraId == camera.CameraID && x.IsChecked.GetValueOrDefault());
                        if (hasCamera)
                        {
                            camera.HasCameraSearch = true;
                            camera.IsVisible = true;
                            if (camera.IsCurrentCamera)
                                CurrentCameraID = camera.CameraID;
                        }
                        else
                        {
                            camera.HasCameraSearch = false;
                            camera.IsVisible = false;
                            if(CurrentCameraID == camera.CameraID)
                            {
                                CurrentCameraID = string.Empty;
                                ResetDrawInterestImage();
                            }
                        }
                    }
                    // Runs after the loop because the loop sets IsVisible to true and would
                    // otherwise undo the name filter.
                    if (!string.IsNullOrEmpty(SearchCameraText))
                        ShowCameraByFilter(SearchCameraText);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Resets the selection's draw-index choices, then removes its rectangles from the canvas
        /// only when it has an ID and areas. The areas stay on the camera, so selecting it again
        /// redraws them.
        /// </summary>
        private void ResetDrawInterestImage()
        {
            try
            {
                ResetDrawIndex();
                if (CanvasImage != null && CameraItemSelected.CameraID != null && CameraItemSelected.Areas.Count > 0)
                {
                    foreach (var item in CameraItemSelected.Areas)
                    {
                        if (item.RectangleArea != null)
                            CanvasImage.Children.Remove(item.RectangleArea);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Restores the default popup height, resets the image size and snapshot of the camera
        /// holding the current ID, and raises the clear event for every camera, not only that one.
        /// It then re-enables pushing check-all changes to cameras.
        /// </summary>
        public void ClearSnapshotAndArea()
        {
            try
            {
                this.InterestAreaPopupHeight = 700;
                if (Cameras != null)
                {
                    foreach (var camera in Cameras)
                    {
                        if (camera.CameraID == this._CurrentCameraID)
                        {
                            camera.ImageWidth = 640;
                            camera.ImageHeight = 360;
                            camera.Snapshot = null;
                        }
                        OnHandleClearSnapshotAndArea?.Invoke(camera, EventArgs.Empty);
                    }
                }
                IsUpdateChkAllFlag = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Leaves only the entry with index 0 checked. Example: for entries 0 to 4, only 0 ends up
        /// true.
        /// </summary>
        private void ResetDrawIndex()
        {
            try
            {
                if (CameraItemSelected != null && CameraItemSelected.DrawIndexs != null)
                {
                    foreach (var item in CameraItemSelected.DrawIndexs)
                        item.IsChecked = item.Index == 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        /// <summary>
        /// Appends one entry per camera, hidden ones included, copying each area's rectangle and
        /// index. When IsIncludeCameras is false, the areas and capture mode are kept but the
        /// camera is stored as unchecked and not current. Entries are added to whatever the preset
        /// already holds, and RestoreInterestAreaSearch uses the first entry for each ID.
        /// </summary>
        public void AddNewPresetRegionOfInterest(UserPresetData userPresetData, bool IsIncludeCameras = true)
        {
            try
            {
                foreach (var camera in Cameras)
                {
                    var areaList = new List<DrawAreaPresetItem>();
                    foreach (var area in camera.Areas)
                    {
                        areaList.Add(new DrawAreaPresetItem()
                        {
                            RectArea = new System.Windows.Int32Rect(area.RectArea.X, area.RectArea.Y, area.RectArea.Width, area.RectArea.Height),                            
                            AreaIndex = area.AreaIndex
                        });
                    }
                    
                    userPresetData.InterestAreaSearchPreset.Cameras.Add(new CameraPresetItem()
                    {
                        CameraID = camera.CameraID,
                        IsChecked = IsIncludeCameras ? camera.IsChecked.Value : false,
                        IsCurrentCamera = IsIncludeCameras ? camera.IsCurrentCamera : false,
                        AreaList = areaList,
                        CaptureMode = camera.RatiosType,
                        DragAreaActiveCell = camera.DragAreaActiveCell
                    });
                }
                // Counts searchable, checked, visible cameras from live state, whatever
                // IsIncludeCameras says.
                userPresetData.InterestAreaSearchPreset.CameraSelectedCount = Cameras.Where(x => x.HasCameraSearch && x.IsChecked.Value && x.IsVisible).Count();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }

        /// <summary>
        /// Derives the tri-state check-all value from the visible cameras. It is true when all of
        /// them are checked and at least one is visible. It is false when every visible camera is
        /// explicitly unchecked, which includes having none visible. Otherwise it is null. Example:
        /// 4 visible cameras with 4 checked give true, 0 checked give false and 2 checked give
        /// null.
        /// </summary>
        private void SelectAllCameraItem()
        {
            try
            {
                // Cleared so the IsCheckedAll setter only updates the display instead of
                // re-checking every camera.
                IsUpdateChkAllFlag = false;
                if (Cameras.Count(a => a.IsChecked.HasValue && a.IsChecked.Value && a.IsVisible) == Cameras.Where(x => x.IsVisible).Count() && Cameras.Where(x => x.IsVisible).Count() > 0)
                {
                    IsCheckedAll = true;
                }
                else if (Cameras.Count(a => a.IsChecked.HasValue && !a.IsChecked.Value && a.IsVisible) == Cameras.Where(x => x.IsVisible).Count())
                {
                    IsCheckedAll = false;
                }
                else
                    IsCheckedAll = null;
                IsUpdateChkAllFlag = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name, ex.StackTrace);
            }
        }
        public void ReOpenPopupCB()
        {
            // Does nothing when no handler is subscribed.
            ReOpenPopup?.Invoke();
        }

        /// <summary>
        /// Release Memory Object
        /// </summary>
        private void ReleaseMemoryObject()
        {
            // Empties and drops the collections, disposes the selected camera and clears the
            // commands.
            if (_imageAreas != null)
            {
                _imageAreas.Clear();
                _imageAreas = null;
            }

            if (Cameras != null)
            {
                Cameras.Clear();
                // The setter skips the count text for null.
                Cameras = null;
            }

            if (CameraItemSelected != null)
            {
                CameraItemSelected.Dispose();
                CameraItemSelected = null;
            }
            if (DrawIndexs != null)
            {
                DrawIndexs.Clear();
                DrawIndexs = null;
            }
            if (StatusAllCameraItems != null)
            {
                StatusAllCameraItems.Clear();
                StatusAllCameraItems = null;
            }
            // The setter runs SelectionChangeStatusAllCamera, which returns at once for null.
            StatusItemSelected = null;
            InterestAreaFilterCommand = null;
            InterestAreaMouseEnterCommand = null;
            InterestAreaMouseLeaveCommand = null;
            ClosePopupCommand = null;
            ClearAllCameraCommand = null;
            InterestAreaPopupKeyDownCommand = null;
            SelectCameraOnRegionCommand = null;
        }

        /// <summary>
        /// Dispose Objects
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases this view model's own objects before the base class disposes.
            ReleaseMemoryObject();
            base.Dispose(disposing);
        }
    }
}
