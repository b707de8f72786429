/*
 * A window that shows one search-result thumbnail in detail. It hosts a video element taken from a
 * shared queue, and its buttons either start a new search or open a registration dialog. The
 * window's DataContext is the thumbnail being shown. Search buttons read the thumbnail from the
 * button's own DataContext and call ClosePlayBackWindow, which clears the view model's
 * DetailThumbnailSelectedItem and closes the window. They then pass the thumbnail to the
 * ThumbnailSearchViewModel. Registration buttons first check the window DataContext's exact type,
 * then build an editor or watchlist dialog from the thumbnail's attributes, image and camera data.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using Utilities = DraroDex.Plugins.UI.Common.Common.Utility.Utilities;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for ThumbnailDetailView.xaml
    /// </summary>
    public partial class ThumbnailDetailView : Window, IDisposable
    {
        /// <summary>
        /// Search view model that this window shares with the result list; its
        /// ResultSearch.DetailThumbnailSelectedItem is read and cleared from here.
        /// </summary>
        private readonly ThumbnailSearchViewModel _ViewModel;

        /// <summary>
        /// Builds the window without loading its XAML and leaves _ViewModel null. Only
        /// ResearchPeopleButton_Click and GetMultiAIServerSupportLPR check _ViewModel for null
        /// before using it.
        /// </summary>
        public ThumbnailDetailView()
        {
        }

        public ThumbnailDetailView(BaseThumbnail baseThumbnail, ThumbnailSearchViewModel thumbnailSearchViewModel)
        {
            InitializeComponent();
            DataContext = baseThumbnail;
            _ViewModel = thumbnailSearchViewModel;

            // The video element is dequeued, so it leaves the shared DraroDexFactory.MediaElement
            // queue and goes into this window's grid.
            UIElement videoElement = null;
            DraroDexFactory.MediaElement.TryDequeue(out videoElement);

            VideoWorkspaceGrid.Children.Add(videoElement);
        }

        private void CloseDetailThumbnailButton_Click(object sender, RoutedEventArgs e)
        {
            // A failed cast would throw here, and no handler catches it; nothing happens when the
            // DataContext is null.
            var baseThumbnail = (BaseThumbnail)DataContext;
            if (baseThumbnail != null)
            {
                baseThumbnail.IsSelected = false;
                baseThumbnail.ClosePlaybackDetailThumbnailItem();
                SystemCommands.CloseWindow(this);
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the borderless window by pressing on the grid.
            DragMove();
        }

        private void ResearchPeopleOption2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tempSender = (Button)sender;
                // The exact-type test turns away subclasses of PeopleThumbnail. A null DataContext
                // makes GetType throw, and the catch below logs it.
                if (tempSender.DataContext.GetType() == typeof(PeopleThumbnail))
                {
                    PeopleThumbnail thumbnail = (PeopleThumbnail)((Button)sender).DataContext;

                    if (thumbnail != null)
                    {
                        // Passing false selects the similar-less-miss attribute set in
                        // ResearchPeopleByOption.
                        ResearchPeopleByOption(thumbnail, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ResearchPeopleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each link is checked for null, so the click does nothing unless an item is
                // selected in the result view.
                if (_ViewModel != null && _ViewModel.ResultSearch != null && _ViewModel.ResultSearch.DetailThumbnailSelectedItem != null)
                {
                    // The flag is set on the view model's selected item, not on this window's
                    // DataContext; ClosePlayBackWindow sets it back to false.
                    _ViewModel.ResultSearch.DetailThumbnailSelectedItem.IsOpenResearchPopup = true;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ResearchFaceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tempSender = (Button)sender;
                if (tempSender != null)
                {
                    // The thumbnail is read from the button before ClosePlayBackWindow clears the
                    // selected item, so the search still has its input after the window closes.
                    BaseThumbnail thumbnail = (BaseThumbnail)tempSender.DataContext;
                    ClosePlayBackWindow();
                    if (thumbnail != null)
                    {
                        // _ViewModel is not null-checked here; a null view model throws, and the
                        // catch logs it.
                        _ViewModel.ResearchFace(thumbnail);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void VehicleSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tempSender = (Button)sender;
                if (tempSender != null)
                {
                    ClosePlayBackWindow();
                    BaseThumbnail thumbnail = (BaseThumbnail)tempSender.DataContext;
                    if (thumbnail != null)
                    {
                        // Vehicle research uses only the thumbnail's attributes; the last argument
                        // is passed as an empty string.
                        _ViewModel.ResearchVehicle(thumbnail.Attributes, SystemType.Vehicle, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void OpenFaceRegistrationWindow(object sender, RoutedEventArgs e)
        {
            // This call sits outside the try, so an exception from it leaves the handler unlogged.
            var serverSupportFace = _ViewModel.GetMultiAIServerSupportFace();
            try
            {
                string CameraId = string.Empty;
                // CameraId stays empty when the selected item has no camera info, and the
                // registration control still opens.
                if (_ViewModel.ResultSearch.DetailThumbnailSelectedItem.CameraInfo != null)
                {
                    CameraId = _ViewModel.ResultSearch.DetailThumbnailSelectedItem.CameraInfo.CameraID;
                }

                // The dialog receives the view model's selected item rather than this window's
                // DataContext, together with the face-capable servers found above.
                var faceRegistrationControl = new FaceRegistrationControl(CameraId, _ViewModel.ResultSearch.DetailThumbnailSelectedItem, serverSupportFace)
                {
                    ShowInTaskbar = false,
                };
                Utilities.ShowDialog(faceRegistrationControl);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ResearchPeopleOption1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same exact-type gate as ResearchPeopleOption2_Click; only the boolean passed on
                // differs.
                var tempSender = (Button)sender;
                if (tempSender.DataContext.GetType() == typeof(PeopleThumbnail))
                {
                    PeopleThumbnail thumbnail = (PeopleThumbnail)((Button)sender).DataContext;

                    if (thumbnail != null)
                    {
                        ResearchPeopleByOption(thumbnail, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void ResearchFaceOption_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tempSender = (Button)sender;
                if (tempSender.DataContext.GetType() == typeof(PeopleThumbnail))
                {
                    var thumbnail = (PeopleThumbnail)((Button)sender).DataContext;

                    if (thumbnail != null)
                    {
                        ClosePlayBackWindow();

                        // The window closes even when face research is not allowed for this
                        // thumbnail, so the button only dismisses the view in that case.
                        if (thumbnail.IsAllowResearchFaceOption)
                        {
                            _ViewModel.ResearchFace(thumbnail);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void RegistrationPeopleButton_Click(object sender, RoutedEventArgs e)
        {
            // The window's DataContext must be exactly a PeopleThumbnail, but the attributes come
            // from the button's DataContext.
            if (DataContext != null && DataContext.GetType() == typeof(PeopleThumbnail))
            {
                var tempSender = (Button)sender;

                if (tempSender == null)
                {
                    return;
                }

                BaseThumbnail thumbnail = (BaseThumbnail)tempSender.DataContext;
                if (thumbnail == null)
                {
                    return;
                }

                // With no high-score attributes there is nothing to register, so an information
                // message is shown instead of the dialog.
                if (thumbnail.Attributes == null || thumbnail.Attributes.Count == 0)
                {
                    MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.NoHightScoreAttributesMessage, DraroDex.Plugins.Logic.Common.Properties.Resources.PeopleWatchlistSetupTitle, MessageLayoutType.Information);
                }
                else
                {
                    // The day/night value from the response body is passed on as the time of the
                    // image.
                    string timeOfImage = thumbnail.ThumbnailResponseData.ResultBody.Daynight;
                    RegistrationWatchlistControl workspaceControl = new RegistrationWatchlistControl(_ViewModel.GetAllCameraItem(), thumbnail.ThumbnailBase64,
                                                                                             thumbnail.Attributes, timeOfImage);

                    // The dialog is shown only when CheckWatchlistItem returns true; otherwise
                    // nothing happens here.
                    if (workspaceControl.CheckWatchlistItem())
                    {
                        workspaceControl.ShowInTaskbar = false;
                        Utilities.ShowDialog(workspaceControl);
                    }
                }
            }
        }

        /// <summary>
        /// Cast parameter to List of object change attribute and perform research.
        /// </summary>
        /// <param name="peopleThumbnail"></param>
        /// <param name="isDefaultResearch"></param>
        private void ResearchPeopleByOption(PeopleThumbnail peopleThumbnail, bool isDefaultResearch = true)
        {
            // Default research keeps the thumbnail's own attributes; otherwise ResponseWrapper
            // derives the similar-less-miss set from them.
            List<HighScoreAttribute> attributes;
            if (isDefaultResearch)
            {
                attributes = peopleThumbnail.Attributes;
            }
            else
            {
                attributes = ResponseWrapper.GetAttributesSimilarLessMissResult(peopleThumbnail.Attributes);
            }

            // The window closes before the search starts, as in the other research handlers.
            ClosePlayBackWindow();

            // The flag is the inverse of the option: Option1 gives true → false, Option2 gives
            // false → true.
            bool isSimilarLessMiss = !isDefaultResearch;
            _ViewModel.ResearchPeople(attributes, SystemType.Face, isSimilarLessMiss, string.Empty);
        }

        public void ClosePlayBackWindow()
        {
            // With no selected item this does nothing, and the window stays open while the
            // caller's search still runs.
            if (_ViewModel.ResultSearch.DetailThumbnailSelectedItem != null)
            {
                _ViewModel.ResultSearch.DetailThumbnailSelectedItem.IsSelected = false;
                _ViewModel.ResultSearch.DetailThumbnailSelectedItem.ClosePlaybackDetailThumbnailItem();
                _ViewModel.ResultSearch.DetailThumbnailSelectedItem.IsOpenResearchPopup = false;
                // The flags are reset on the item before the reference is cleared, because after
                // this line it can no longer be reached from the view model.
                _ViewModel.ResultSearch.DetailThumbnailSelectedItem = null;

                SystemCommands.CloseWindow(this);
                // Dispose here only sets _Disposing and releases nothing; Close follows it.
                Dispose(true);
                Close();

            }
        }

        private void RegistrationVehicleButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike people registration, there is no check for empty attributes here, and
            // ShowInTaskbar is left at its default.
            if (DataContext != null && DataContext.GetType() == typeof(VehicleThumbnail))
            {
                var tempSender = (Button)sender;
                if (tempSender != null)
                {
                    BaseThumbnail thumbnail = (BaseThumbnail)tempSender.DataContext;
                    if (thumbnail != null)
                    {
                        // If ThumbnailResponseData or its ResultBody is null, this line throws,
                        // and no catch surrounds it.
                        string timeOfImageVehicle = thumbnail.ThumbnailResponseData.ResultBody.Daynight;

                        RegistrationVehicleWatchlistControl registrationVehicleControl = new RegistrationVehicleWatchlistControl(_ViewModel.GetAllCameraItem(), thumbnail.ThumbnailBase64,
                                                                                                        thumbnail.Attributes, timeOfImageVehicle);
                        if (registrationVehicleControl.CheckWatchlistItem())
                        {
                            Utilities.ShowDialog(registrationVehicleControl);
                        }
                    }
                }
            }
        }

        private void LPRResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tempSender = (Button)sender;
                if (tempSender != null)
                {
                    ClosePlayBackWindow();
                    // A DataContext that is not an LPRThumbnail throws InvalidCastException after
                    // the window has already closed, and the catch logs it.
                    LPRThumbnail thumbnail = (LPRThumbnail)tempSender.DataContext;
                    if (thumbnail != null)
                    {
                        _ViewModel.ResearchLPR(thumbnail.ThumbnailResponseData);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// LPR registration event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LPRRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(LPRThumbnail))
                {
                    var tempSender = (Button)sender;

                    if (tempSender != null)
                    {
                        var thumbnail = (LPRThumbnail)((Button)sender).DataContext;
                        if (thumbnail != null)
                        {
                            // The editor's server list is the set of AI server names that have at
                            // least one LPR-capable camera.
                            LicensePlateListViewModel licensePlateListViewModel = new LicensePlateListViewModel(GetMultiAIServerSupportLPR());

                            licensePlateListViewModel.LicensePlateItemSelected = new LicensePlateItem();
                            // Opens the plate editor for a new entry (the mark the save path creates
                            // by), starting from the recognised plate number.
                            licensePlateListViewModel.LicensePlateItemSelected.ModifiedTextType = ModifiedType.AddNew.ToString();
                            // The thumbnail's PlateNumber is a fallback; it is replaced below when
                            // the response body carries a LicensePlateNumber.
                            licensePlateListViewModel.LicensePlateItemSelected.LicensePlateNumber = thumbnail.PlateNumber;
                            if (thumbnail.ThumbnailResponseData != null && thumbnail.ThumbnailResponseData.ResultBody != null
                            && thumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null)
                            {
                                var lprInfo = thumbnail.ThumbnailResponseData.ResultBody;
                                licensePlateListViewModel.LicensePlateItemSelected.LicensePlateNumber = lprInfo.LicensePlateNumber.PlateNumber;
                                // The image is copied only when the owner section is visible and
                                // the thumbnail has a non-empty base64 image.
                                if (licensePlateListViewModel.IsVisibleOwner)
                                {
                                    if (!string.IsNullOrEmpty(thumbnail.ThumbnailBase64))
                                    {
                                        licensePlateListViewModel.LicensePlateItemSelected.Image = thumbnail.ThumbnailBase64;
                                    }
                                }
                                if (licensePlateListViewModel.IsVisibleCountry)
                                {
                                    if (lprInfo.LicensePlateCountry != null && !string.IsNullOrEmpty(lprInfo.LicensePlateCountry.CountryCode))
                                    {
                                        // Both sides are lowercased, so the match ignores case;
                                        // with no match SelectedCountry becomes null.
                                        licensePlateListViewModel.SelectedCountry = licensePlateListViewModel.Countries.FirstOrDefault(x => x.ValueText.ToLower().Equals(lprInfo.LicensePlateCountry.CountryCode.ToLower()));
                                        if (lprInfo.LicensePlateState != null && !string.IsNullOrEmpty(lprInfo.LicensePlateState.State))
                                        {
                                            // The code is lowercased before the lookup, so "AB" is
                                            // compared as "ab", and only lowercase entries in
                                            // CountryCodeSupport can match.
                                            if (AppConstant.CountryCodeSupport.Any(x => x.Equals(lprInfo.LicensePlateCountry.CountryCode.ToLower())))
                                            {
                                                // The state is matched case-sensitively on
                                                // DisplayText; with no match SelectedState becomes
                                                // null.
                                                licensePlateListViewModel.SelectedState = licensePlateListViewModel.States.FirstOrDefault(x => x.DisplayText.Equals(lprInfo.LicensePlateState.State));
                                            }
                                        }
                                    }
                                }
                            }
                            // CameraInfo is not null-checked; if it is null the editor never
                            // opens, and the catch logs the exception.
                            licensePlateListViewModel.AIServerSelectedItem = thumbnail.CameraInfo.AIServerName;
                            // The editor opens in list-screen mode instead of as a popup.
                            licensePlateListViewModel.IsNotPopup = false;
                            licensePlateListViewModel.IsLicensePlateListScreen = true;
                            ServiceHub.ShowLicensePlateEditWindow(licensePlateListViewModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Get all Ai server support LPR function
        /// </summary>
        /// <returns></returns>
        private List<string> GetMultiAIServerSupportLPR()
        {
            // The result is empty when the view model or its camera items are null, or when any
            // exception occurs.
            List<string> lstServerSupportLPR = new List<string>();

            try
            {
                if (_ViewModel != null)
                {
                    var serversSupportAutoSuggest = _ViewModel.GetAllCameraItem();
                    if (serversSupportAutoSuggest != null)
                    {
                        foreach (var server in serversSupportAutoSuggest)
                        {
                            // A server is added once if any of its cameras lists the lowercased
                            // LPR type in Capability; for example, three cameras with one
                            // LPR-capable camera add the server name once.
                            var isSupportAutoSuggest = server.CameraInfo.Where(a => a.Capability.Contains(SystemType.LPR.ToString().ToLower())).Any();
                            if (isSupportAutoSuggest)
                            {
                                lstServerSupportLPR.Add(server.ServerName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // Clearing drops names added before the failure, so callers get all or nothing.
                lstServerSupportLPR.Clear();
            }
            return lstServerSupportLPR;
        }

        /// <summary>
        /// Asks the host for the camera's image of the open item, as the result view's analysis
        /// button does.
        /// </summary>
        private void AnalysisImageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null selected item or camera info throws, and the catch logs the exception, so
                // the request never reaches the host.
                CallBack.RaiseGetImageByCamera(_ViewModel.ResultSearch.DetailThumbnailSelectedItem.CameraInfo.CameraID);
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only the first call changes anything, by setting _Disposing; the argument is ignored and
        /// no resources are released.
        /// </summary>
        public void Dispose(bool dispose)
        {
            if (!this._Disposing)
            {
                this._Disposing = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Set by Dispose(bool) and never reset; nothing else in this class reads it.
        /// </summary>
        private bool _Disposing = false;
    }
}
