/*
 * Prefills one object-type search panel from a result the user picked: a face or people thumbnail,
 * a list of scored attributes, a licence-plate response, or raw people-photo fields. Each method
 * follows the same path. It sets IsResearch, clears the criteria of the other search sub-models so
 * that only one object type carries filters, and fills the target sub-model. It then rebuilds the
 * camera list for that SystemType and calls ResizeItemSearch last. All state is shared through the
 * view model's sub-models. Exceptions are logged and swallowed; ResearchFace, ResearchVehicle,
 * ResearchPeople and ResearchLPR clear IsResearch on failure, while the three ReSearchPeople
 * methods leave it set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        /// <summary>
        /// Thực hiện đẩy dữ liệu qua để tìm kiếm Face
        /// </summary>
        /// <param name="thumbnail"></param>
        public void ResearchFace(BaseThumbnail thumbnail)
        {
            try
            {
                // Set first; if any later step throws, the catch block turns it back off, so the
                // flag only stays on after a face re-search completes.
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                // Each other panel is cleared so a face re-search does not carry over people,
                // vehicle, plate, OCR or container filters from a previous search.
                if (this.PeopleSearchModel != null)
                {
                    this.PeopleSearchModel.ResetPeopleFeatureValue(false);
                }

                if (this.VehicleSearchModel != null)
                {
                    this.VehicleSearchModel.ResetVehicleValue(false);
                }

                if (this.LPRSearchModel != null)
                {
                    this.LPRSearchModel.ResetValueToDefault();
                }

                if (this.OCRSearchModel != null)
                {
                    this.OCRSearchModel.ResetValueToDefault();
                }

                if (this.ContainerSearchModel != null)
                {
                    this.ContainerSearchModel.ResetValueToDefault();
                }
                #endregion

                #region set parameter to search face
                if (this.FaceSearchModel != null)
                {
                    // Clearing face values first means that when the thumbnail is neither a
                    // FaceThumbnail nor a PeopleThumbnail, no photo or box from the previous
                    // search survives.
                    FaceSearchModel.ResetFaceFeatureValue();

                    // These stay 0 if neither branch below runs or a parse fails; the size check
                    // after the branches then clears the face box.
                    int x = 0;
                    int y = 0;
                    int width = 0;
                    int height = 0;

                    // This is an exact type comparison, so a class derived from FaceThumbnail
                    // would match neither branch and would get no photo.
                    if (thumbnail.GetType() == typeof(FaceThumbnail))
                    {
                        FaceSearchModel.PhotoUpload = BaseViewModel.Base64ToImage(thumbnail.ThumbnailBase64) as BitmapImage;

                        // With photo upload disabled, the same image is also shown as the
                        // watchlist image. IsWatchlistEmpty becomes true when the "as BitmapImage"
                        // cast above gave null.
                        if (!Utilities.GetEnableUploadphoto())
                        {
                            FaceSearchModel.WatchlistImage = FaceSearchModel.PhotoUpload;
                            FaceSearchModel.IsWatchlistEmpty = FaceSearchModel.WatchlistImage == null;
                        }

                        FaceSearchModel.PhotoBase64String = thumbnail.ThumbnailBase64;
                        FaceSearchModel.IsPhotoUploadEmpty = false;

                        FaceSearchModel.IsOnFilterItem = true;

                        // TryParse writes 0 on failure, so for example a width of "abc" becomes 0
                        // and the whole box is dropped by the size check below.
                        int.TryParse(thumbnail.FaceCoordinateXStr, out x);
                        int.TryParse(thumbnail.FaceCoordinateYStr, out y);
                        int.TryParse(thumbnail.FaceWidthStr, out width);
                        int.TryParse(thumbnail.FaceHeightStr, out height);
                    }
                    else if (thumbnail.GetType() == typeof(PeopleThumbnail))
                    {
                        // For a people thumbnail, the upper-body region is used as the face search
                        // photo instead of the whole image, when that region is known.
                        PeopleThumbnail peopleThumbnail = ((PeopleThumbnail)thumbnail);
                        string thumbnailString = peopleThumbnail.ThumbnailBase64;

                        // Both dimensions must be positive to crop; otherwise the full thumbnail
                        // string is used unchanged.
                        if (peopleThumbnail.UpperbodyWidth > 0 && peopleThumbnail.UpperbodyHeight > 0)
                        {
                            thumbnailString = Utilities.CropFaceImage(peopleThumbnail.ThumbnailBase64, peopleThumbnail.UpperbodyCoordinateX.ToString(),
                                peopleThumbnail.UpperbodyCoordinateY.ToString(), peopleThumbnail.UpperbodyWidth.ToString(), peopleThumbnail.UpperbodyHeight.ToString());
                        }

                        // PhotoUpload and PhotoBase64String both come from the same string, which
                        // is the cropped one when a crop happened.
                        FaceSearchModel.PhotoUpload = BaseViewModel.Base64ToImage(thumbnailString) as BitmapImage;
                        FaceSearchModel.PhotoBase64String = thumbnailString;
                        FaceSearchModel.IsPhotoUploadEmpty = false;

                        FaceSearchModel.IsOnFilterItem = true;

                        int.TryParse(thumbnail.FaceCoordinateXStr, out x);
                        int.TryParse(thumbnail.FaceCoordinateYStr, out y);
                        int.TryParse(thumbnail.FaceWidthStr, out width);
                        int.TryParse(thumbnail.FaceHeightStr, out height);

                        // The face box arrives in full-thumbnail coordinates; subtracting the
                        // upper-body origin makes it relative to the cropped photo. For example, a
                        // face X of 150 with an upper-body X of 100 gives 50.
                        x -= peopleThumbnail.UpperbodyCoordinateX;
                        y -= peopleThumbnail.UpperbodyCoordinateY;

                        if (!Utilities.GetEnableUploadphoto())
                        {
                            FaceSearchModel.WatchlistImage = FaceSearchModel.PhotoUpload;
                            FaceSearchModel.IsWatchlistEmpty = FaceSearchModel.WatchlistImage == null;
                        }
                    }

                    // The box is kept only when width and height are both positive. Otherwise all
                    // four values are zeroed, including X and Y, so a partial box is never stored.
                    if (width > 0 && height > 0)
                    {
                        FaceSearchModel.FaceCoordinateX = x;
                        FaceSearchModel.FaceCoordinateY = y;
                        FaceSearchModel.FaceWidth = width;
                        FaceSearchModel.FaceHeight = height;
                    }
                    else
                    {
                        FaceSearchModel.FaceCoordinateX = 0;
                        FaceSearchModel.FaceCoordinateY = 0;
                        FaceSearchModel.FaceWidth = 0;
                        FaceSearchModel.FaceHeight = 0;
                    }
                }
                #endregion

                FaceSearchModel.SelectedTab = 1;

                if (this.CameraSearchModel != null)
                {
                    // Limits the camera list to face-capable cameras for recording search; unlike
                    // the vehicle and people paths, no supported-function check follows.
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.Face);
                }

                // Called after every panel has been reset and filled, so it sees the final state.
                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                // Only the message and method name are logged, and the exception does not reach
                // the caller; resetting IsResearch undoes the flag set at the start.
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                this.IsResearch = false;
            }
        }

        /// <summary>
        /// Thực hiện đẩy dữ liệu qua để tìm kiếm Vehicle
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="objectType"></param>
        public void ResearchVehicle(List<HighScoreAttribute> attributes, SystemType objectType, string dayNight = "")
        {
            try
            {
                // Marks the research state; the catch clears it if a later step throws.
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                if (this.FaceSearchModel != null)
                {
                    FaceSearchModel.ResetFaceFeatureValue();
                }

                if (this.PeopleSearchModel != null)
                {
                    this.PeopleSearchModel.ResetPeopleFeatureValue(false);
                }

                if (this.VehicleSearchModel != null)
                {
                    // Vehicle criteria are replaced only when attributes are supplied. With null,
                    // the vehicle panel keeps its previous values but is still marked as a filter
                    // item.
                    if (attributes != null)
                    {
                        this.VehicleSearchModel.ResetVehicleValue(false);
                        // Passes false where ResearchPeople passes its isSetSimilarityToLow
                        // argument, and forwards objectType and dayNight (empty by default)
                        // unchanged.
                        ParseAttributeToResearch(attributes, objectType, false, dayNight);
                    }
                    this.VehicleSearchModel.IsOnFilterItem = true;
                }

                if (this.LPRSearchModel != null)
                {
                    this.LPRSearchModel.ResetValueToDefault();
                }

                if (this.OCRSearchModel != null)
                {
                    this.OCRSearchModel.ResetValueToDefault();
                }

                if (this.ContainerSearchModel != null)
                {
                    this.ContainerSearchModel.ResetValueToDefault();
                }
                #endregion

                if (this.CameraSearchModel != null)
                {
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.Vehicle);
                    // Cameras are then checked by the lowercased enum name ("vehicle") against the
                    // attribute capability, which narrows the list built on the previous line.
                    this.CameraSearchModel.CheckedCameraSupportedFuntion(SystemType.Vehicle.ToString().ToLower(), Properties.Resources.SupportedAttribute);
                }

                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                this.IsResearch = false;
            }
        }

        /// <summary>
        /// Các tham số search từ màn hình Phần mềm khác gửi sang
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="objectType"></param>
        public void ResearchPeople(List<HighScoreAttribute> attributes, SystemType objectType, bool isSetSimilarityToLow, string dayNight = "")
        {
            try
            {
                // Same flag handling as the other Research methods: set here and cleared in the
                // catch.
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                if (this.FaceSearchModel != null)
                {
                    FaceSearchModel.ResetFaceFeatureValue();
                }

                if (this.VehicleSearchModel != null)
                {
                    this.VehicleSearchModel.ResetVehicleValue(false);
                }

                if (this.PeopleSearchModel != null)
                {
                    // As in the vehicle path, a null attribute list leaves the current people
                    // criteria in place and only marks the panel as a filter item.
                    if (attributes != null)
                    {
                        this.PeopleSearchModel.ResetPeopleFeatureValue(false);
                        // isSetSimilarityToLow and dayNight come straight from the caller.
                        ParseAttributeToResearch(attributes, objectType, isSetSimilarityToLow, dayNight);
                    }
                    this.PeopleSearchModel.IsOnFilterItem = true;
                }

                if (this.LPRSearchModel != null)
                {
                    this.LPRSearchModel.ResetValueToDefault();
                }

                if (this.OCRSearchModel != null)
                {
                    this.OCRSearchModel.ResetValueToDefault();
                }

                if (this.ContainerSearchModel != null)
                {
                    this.ContainerSearchModel.ResetValueToDefault();
                }
                #endregion

                if (this.CameraSearchModel != null)
                {
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.People);
                    // Checks people cameras for the attribute capability, using "people" as the
                    // lowercased system name.
                    this.CameraSearchModel.CheckedCameraSupportedFuntion(SystemType.People.ToString().ToLower(), Properties.Resources.SupportedAttribute);
                }

                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                this.IsResearch = false;
            }
        }

        /// <summary>
        /// Prefills the people photo tab from a people thumbnail. Unlike the other people methods,
        /// it does not call ResetPeopleFeatureValue, and it uses PeopleSearchModel without a null
        /// check. A failure is logged but IsResearch stays true.
        /// </summary>
        public void ReSearchPeopleThumbnail(PeopleThumbnail peopleThumbnail, int similarity, bool isResearchByObjectID = false)
        {
            try
            {
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                if (this.FaceSearchModel != null)
                    FaceSearchModel.ResetFaceFeatureValue();

                if (this.VehicleSearchModel != null)
                    this.VehicleSearchModel.ResetVehicleValue(false);

                if (this.LPRSearchModel != null)
                    this.LPRSearchModel.ResetValueToDefault();

                if (this.OCRSearchModel != null)
                    OCRSearchModel.ResetValueToDefault();

                // The container reset here passes true, whereas the face, vehicle and LPR paths
                // call it without an argument.
                if (this.ContainerSearchModel != null)
                    ContainerSearchModel.ResetValueToDefault(true);
                #endregion

                #region Set các giá trị cho color face
                this.PeopleSearchModel.IsResearchByObjectID = isResearchByObjectID;
                this.PeopleSearchModel.SelectedTab = SelectedTabPeopleSearch.PeoplePhoto;
                // The tab index is the integer value of the same enum member assigned to
                // SelectedTab, so the two stay in step.
                this.PeopleSearchModel.SelectedTabIndex = Convert.ToInt32(SelectedTabPeopleSearch.PeoplePhoto);
                this.PeopleSearchModel.Base64Thumbnal = peopleThumbnail.ThumbnailBase64;
                this.PeopleSearchModel.PhotoUpload = BaseViewModel.Base64ToImage(peopleThumbnail.ThumbnailBase64) as BitmapImage;

                // Only the object-ID mode copies identity fields. CameraID becomes null when the
                // thumbnail has no CameraInfo, and similarity is stored as text, e.g. 75 becomes
                // "75". In the other mode, IsPhotoUploadEmpty is left unchanged.
                if (isResearchByObjectID)
                {
                    this.PeopleSearchModel.ObjectID = peopleThumbnail.ObjectID;
                    this.PeopleSearchModel.CameraID = peopleThumbnail.CameraInfo?.CameraID;
                    this.PeopleSearchModel.ShotDateTime = peopleThumbnail.DateToUTC;
                    this.PeopleSearchModel.PhotoSimilarity = similarity.ToString();
                    this.PeopleSearchModel.IsPhotoUploadEmpty = false;
                }

                this.PeopleSearchModel.IsOnFilterItem = true;
                #endregion

                #region Create camera
                if (this.CameraSearchModel != null)
                {
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.People);
                    // Uses the photo capability rather than the attribute capability, because this
                    // search is driven by an image.
                    this.CameraSearchModel.CheckedCameraSupportedFuntion(SystemType.People.ToString().ToLower(), Properties.Resources.SupportedPhoto);
                }
                #endregion

                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The whole-body box values are passed through as strings without parsing or range checks.
        /// </summary>
        public void ReSearchPeoplePhotoAnalytic(string base64ThumbnailSelected,
            string wholebodyCoordinateX,
            string wholebodyCoordinateY,
            string wholebodyWidth,
            string wholebodyHeight,
            int photoSimilarity)
        {
            try
            {
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                // Only the people panel is cleared before the empty-photo check; the other panels
                // are reset later, after the fill.
                if (this.PeopleSearchModel != null)
                    this.PeopleSearchModel.ResetPeopleFeatureValue(false);
                #endregion

                #region Set các giá trị cho color face
                // An empty or null photo ends the method here. IsResearch stays true, the other
                // panels keep their criteria, and the camera list is not rebuilt.
                if (string.IsNullOrEmpty(base64ThumbnailSelected))
                    return;

                // Setting this to false selects photo search by image and box rather than by a
                // stored object ID.
                this.PeopleSearchModel.IsResearchByObjectID = false;
                this.PeopleSearchModel.SelectedTab = SelectedTabPeopleSearch.PeoplePhoto;
                this.PeopleSearchModel.SelectedTabIndex = Convert.ToInt32(SelectedTabPeopleSearch.PeoplePhoto);
                this.PeopleSearchModel.Base64Thumbnal = base64ThumbnailSelected;
                this.PeopleSearchModel.WholebodyCoordinateX = wholebodyCoordinateX;
                this.PeopleSearchModel.WholebodyCoordinateY = wholebodyCoordinateY;
                this.PeopleSearchModel.WholebodyWidth = wholebodyWidth;
                this.PeopleSearchModel.WholebodyHeight = wholebodyHeight;
                // Similarity is stored as text, e.g. 80 becomes "80".
                this.PeopleSearchModel.PhotoSimilarity = photoSimilarity.ToString();
                this.PeopleSearchModel.PhotoUpload = BaseViewModel.Base64ToImage(base64ThumbnailSelected) as BitmapImage;
                this.PeopleSearchModel.IsPhotoUploadEmpty = false;

                this.PeopleSearchModel.Base64Thumbnal = base64ThumbnailSelected;
                #endregion

                #region reset any parameter search from other objects
                if (this.FaceSearchModel != null)
                    FaceSearchModel.ResetFaceFeatureValue();

                if (this.VehicleSearchModel != null)
                    this.VehicleSearchModel.ResetVehicleValue(false);

                if (this.LPRSearchModel != null)
                    this.LPRSearchModel.ResetValueToDefault();

                if (this.OCRSearchModel != null)
                    OCRSearchModel.ResetValueToDefault();

                if (this.ContainerSearchModel != null)
                    ContainerSearchModel.ResetValueToDefault(true);
                #endregion

                // Marked as a filter item only after the other panels have been cleared.
                this.PeopleSearchModel.IsOnFilterItem = true;

                #region Create camera
                if (this.CameraSearchModel != null)
                {
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.People);
                    // Photo capability, as in the other photo-based people searches.
                    this.CameraSearchModel.CheckedCameraSupportedFuntion(SystemType.People.ToString().ToLower(), Properties.Resources.SupportedPhoto);
                }
                #endregion

                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Searches by a stored detection identified by object ID, camera ID and shot time. The
        /// thumbnail string is only displayed, and it is not checked for empty the way the analytic
        /// path checks it.
        /// </summary>
        public void ReSearchPeoplePhotoByObjectID(string base64ThumbnailSelected, string objectID, string cameraID, DateTime shotDateTime, int photoSimilarity)
        {
            try
            {
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                if (this.PeopleSearchModel != null)
                    this.PeopleSearchModel.ResetPeopleFeatureValue(false);
                #endregion

                #region Set các giá trị cho color face
                // True switches the people search to object-ID mode, using the ObjectID, CameraID
                // and ShotDateTime set below.
                this.PeopleSearchModel.IsResearchByObjectID = true;
                this.PeopleSearchModel.SelectedTab = SelectedTabPeopleSearch.PeoplePhoto;
                this.PeopleSearchModel.SelectedTabIndex = Convert.ToInt32(SelectedTabPeopleSearch.PeoplePhoto);

                this.PeopleSearchModel.ObjectID = objectID;
                this.PeopleSearchModel.CameraID = cameraID;
                this.PeopleSearchModel.ShotDateTime = shotDateTime;
                this.PeopleSearchModel.PhotoSimilarity = photoSimilarity.ToString();
                this.PeopleSearchModel.IsPhotoUploadEmpty = false;

                this.PeopleSearchModel.PhotoSimilarity = photoSimilarity.ToString();
                // Base64ToImage is called even when the string is empty, because this method has
                // no guard like the analytic path.
                this.PeopleSearchModel.PhotoUpload = BaseViewModel.Base64ToImage(base64ThumbnailSelected) as BitmapImage;
                this.PeopleSearchModel.IsPhotoUploadEmpty = false;
                this.PeopleSearchModel.IsOnFilterItem = true;

                this.PeopleSearchModel.Base64Thumbnal = base64ThumbnailSelected;
                #endregion

                #region reset any parameter search from other objects
                // Other panels are cleared after the people fill, the same order as the analytic
                // path.
                if (this.FaceSearchModel != null)
                    FaceSearchModel.ResetFaceFeatureValue();

                if (this.VehicleSearchModel != null)
                    this.VehicleSearchModel.ResetVehicleValue(false);

                if (this.LPRSearchModel != null)
                    this.LPRSearchModel.ResetValueToDefault();

                if (this.OCRSearchModel != null)
                    OCRSearchModel.ResetValueToDefault();

                if (this.ContainerSearchModel != null)
                    ContainerSearchModel.ResetValueToDefault(true);
                #endregion

                this.PeopleSearchModel.IsOnFilterItem = true;

                #region Create camera
                if (this.CameraSearchModel != null)
                {
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.People);
                    // Restricts cameras to people cameras with the photo capability.
                    this.CameraSearchModel.CheckedCameraSupportedFuntion(SystemType.People.ToString().ToLower(), Properties.Resources.SupportedPhoto);
                }
                #endregion

                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Thực hiện đẩy dữ liệu qua để tìm kiếm LPR
        /// </summary>
        /// <param name="thumbnailResponse"></param>
        /// <param name="dayNight"></param>
        public void ResearchLPR(ThumbnailResponse thumbnailResponse, string dayNight = "")
        {
            try
            {
                // Set on entry and cleared by the catch if a later step fails.
                this.IsResearch = true;

                #region Reset các tham số search từ màn hình khác
                if (this.FaceSearchModel != null)
                {
                    FaceSearchModel.ResetFaceFeatureValue();
                }

                if (this.PeopleSearchModel != null)
                {
                    this.PeopleSearchModel.ResetPeopleFeatureValue(false);
                }

                if (this.VehicleSearchModel != null)
                {
                    this.VehicleSearchModel.ResetVehicleValue(false);
                }

                if (this.LPRSearchModel != null)
                {
                    // The LPR panel is reset before the new plate is applied, so fields missing
                    // from the response fall back to defaults rather than old values.
                    this.LPRSearchModel.ResetValueToDefault();

                    // Without a response body, neither the plate nor the colour flag is touched,
                    // so both keep their reset values.
                    if (thumbnailResponse != null && thumbnailResponse.ResultBody != null)
                    {
                        DetectInfoThumbnailResponse detectInfo = thumbnailResponse.ResultBody;

                        // The plate is copied only when a plate object exists and its number is
                        // non-empty; otherwise the licence plate keeps its reset value.
                        if (detectInfo.LicensePlateNumber != null && !string.IsNullOrEmpty(detectInfo.LicensePlateNumber.PlateNumber))
                        {
                            this.LPRSearchModel.LPRParam.LicensePlate = thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber;
                        }

                        // True only when dayNight exactly matches the enum name "color". The
                        // comparison is case-sensitive, so "Color" or the default empty string
                        // gives false.
                        this.LPRSearchModel.LPRParam.IsColorImageOnly = dayNight.Equals(ColorImageOnlyParameter.color.ToString());
                    }

                    this.LPRSearchModel.IsOnFilterItem = true;
                }

                if (this.CameraSearchModel != null)
                {
                    // LPR cameras are listed without a further supported-function check.
                    this.CameraSearchModel.CreateCameraSupportedList(PluginWorkspaceType.RecordingSearch, SystemType.LPR);
                }

                // The OCR and container resets come after the LPR fill and the camera step, but
                // still before the resize.
                if (this.OCRSearchModel != null)
                {
                    this.OCRSearchModel.ResetValueToDefault();
                }

                if (this.ContainerSearchModel != null)
                {
                    this.ContainerSearchModel.ResetValueToDefault();
                }
                #endregion

                ResizeItemSearch();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                // Clears the research flag on failure, matching the face, vehicle and people
                // attribute paths.
                this.IsResearch = false;
            }
        }
    }
}
