/*
 * Turns the attributes reported for a chosen thumbnail into preselected filters on the people or
 * vehicle search models, and also handles several toolbar, filter-border and camera-lookup tasks
 * for ThumbnailSearchViewModel. For each incoming attribute, ParseAttributeToResearch checks
 * whether the matching entry in AttributeSettings is enabled, then uses UpdateFilterItemSearch to
 * select the option whose value matches. It can also zero some similarity sliders through
 * UpdateSimilarityToLow. The remaining methods read or write the shared PeopleSearchModel,
 * VehicleSearchModel, CameraSearchModel and ResultSearch properties. LoadFilterControlModel
 * subscribes this view model to events raised by the face and interest-area filter models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel
    {
        #region Utility functions
        /// <summary>
        /// Walks lstAttributes and marks matching filter options as selected; it only ever sets
        /// selections and never clears them. People attributes count only when an AttributeSettings
        /// entry with Type 0 and the matching Name is checked; vehicle attributes need Type 2.
        /// Several attribute keys share one setting: hair_style, hair_color and exclude_hair_color
        /// all depend on "hair". Any exception, such as one thrown when an AttributeValue is null
        /// and ToLower is called on it, stops the rest of the list and is only logged. Other
        /// objectType values change nothing.
        /// </summary>
        private void ParseAttributeToResearch(List<HighScoreAttribute> lstAttributes, Constants.SystemType objectType, bool isResetSimilarityToLow = false, string dayNight = "")
        {
            try
            {
                switch (objectType)
                {
                    case Constants.SystemType.People:
                        // Attribute keys that no case lists are skipped, but UpdateSimilarityToLow
                        // still runs for them after the switch.
                        foreach (var attributeItem in lstAttributes)
                        {

                            switch (attributeItem.AttributeItem)
                            {
                                case "gender":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "gender".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.GenderParam.GenderList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "age":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "age".Equals(x.Name)))
                                    {
                                        // Age is matched case-insensitively against DisplayStr,
                                        // while every other attribute uses ValueRequest through
                                        // UpdateFilterItemSearch; for example, "Adult" and "adult"
                                        // both select an item displayed as "ADULT".
                                        var itemFinded = PeopleSearchModel.AgeParam.AgeList.ToList().FirstOrDefault(a => a.DisplayStr.ToLower().Equals(attributeItem.AttributeValue.ToLower()));
                                        if (itemFinded != null)
                                            itemFinded.IsSelect = true;
                                    }
                                    break;
                                case "hair_style":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "hair".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.HairParam.HairTypeList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "hair_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "hair".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.HairParam.HairColorList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "hat":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "hat".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.HatParam.HatTypes.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "exclude_hair_color":
                                    // The exclude flag is written only when the lowercased value
                                    // already equals TRUE, so the assignment below can only set
                                    // IsExcluded to true and never resets an earlier true.
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "hair".Equals(x.Name)) && attributeItem.AttributeValue.ToLower() == TRUE)
                                    {
                                        PeopleSearchModel.HairParam.IsExcluded = attributeItem.AttributeValue.ToLower().Equals(TRUE);
                                    }
                                    break;

                                case "upper_garment":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked &&  "top".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.UpperParam.UpperTypeList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "upper_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "top".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.UpperParam.UpperColorList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "exclude_upper_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "top".Equals(x.Name)) && attributeItem.AttributeValue.ToLower() == TRUE)
                                    {
                                        PeopleSearchModel.UpperParam.IsExcluded = attributeItem.AttributeValue.ToLower().Equals(TRUE);
                                    }
                                    break;
                                case "lower_garment":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "bottom".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.LowerParam.LowerTypeList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "lower_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "bottom".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.LowerParam.LowerColorList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "exclude_lower_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "bottom".Equals(x.Name)) && attributeItem.AttributeValue.ToLower() == TRUE)
                                    {
                                        PeopleSearchModel.LowerParam.IsExcluded = attributeItem.AttributeValue.ToLower().Equals(TRUE);
                                    }
                                    break;

                                case "sunglasses":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "sunglasses".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.GlassesParam.GlassesList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "face_mask":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "mask".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.MaskParam.Masklist.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "bag":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "bag".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.BagParam.BagList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "bag_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "bag".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.BagParam.BagColorList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "shoes_color":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "shoes".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.ShoesParam.ShoesColorList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                                case "beard":
                                    if (AttributeSettings.Any(x => x.Type.Equals(0) && x.IsChecked && "beard".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(PeopleSearchModel.BeardParam.BeardList.ToList(), attributeItem.AttributeValue);
                                    }
                                    break;
                            }

                            // Runs for every attribute, even when its setting is unchecked, so
                            // similarity can be zeroed for a filter that received no selection.
                            UpdateSimilarityToLow(attributeItem.AttributeItem, isResetSimilarityToLow);
                        }
                        // The comparison is ordinal and case-sensitive against the enum member
                        // name, so only a dayNight of exactly "color" turns this on; the default
                        // empty string turns it off.
                        PeopleSearchModel.PeopleFeatureParam.IsColorImageOnly = dayNight.Equals(Constants.ColorImageOnlyParameter.color.ToString());
                        break;
                    case Constants.SystemType.Vehicle:

                        foreach (var add in lstAttributes)
                        {
                            switch (add.AttributeItem)
                            {
                                case "vehicle_type":
                                    // Vehicle settings are recognised by Type 2, where people
                                    // settings use Type 0; "color" controls both vehicle_color and
                                    // exclude_vehicle_color.
                                    if (AttributeSettings.Any(x => x.Type == 2 && x.IsChecked && "type".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(VehicleSearchModel.VehicleParam.VehicleTypeList.ToList(), add.AttributeValue);
                                    }
                                    break;
                                case "vehicle_color":
                                    if (AttributeSettings.Any(x => x.Type == 2 && x.IsChecked && "color".Equals(x.Name)))
                                    {
                                        UpdateFilterItemSearch(VehicleSearchModel.VehicleParam.VehicleColorList.ToList(), add.AttributeValue);
                                    }
                                    break;
                                case "exclude_vehicle_color":
                                    if (AttributeSettings.Any(x => x.Type == 2 && x.IsChecked && "color".Equals(x.Name)) && add.AttributeValue.ToLower() == TRUE)
                                    {
                                        VehicleSearchModel.VehicleParam.IsExcluded = add.AttributeValue.ToLower().Equals(TRUE);
                                    }
                                    break;
                            }

                        }
                        // Like the people branch, this overwrites IsColorImageOnly on every call,
                        // even when lstAttributes is empty.
                        VehicleSearchModel.VehicleParam.IsColorImageOnly = dayNight.Equals(Constants.ColorImageOnlyParameter.color.ToString());
                        break;
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Selects only the first item whose ValueRequest equals attributeValue, ignoring case, and
        /// leaves other items unchanged. If nothing matches, nothing changes. A null
        /// attributeValue, or an item with a null ValueRequest, throws inside the lambda.
        /// </summary>
        private void UpdateFilterItemSearch(IEnumerable<FeatureItem.FeatureItem> lstFeatureItem, string attributeValue)
        {
            var itemFinded = lstFeatureItem.FirstOrDefault(a => a.ValueRequest.ToLower().Equals(attributeValue.ToLower()));
            if (itemFinded != null)
                itemFinded.IsSelect = true;
        }

        /// <summary>
        /// When isResetSimilarity is true, sets the similarity of the matching upper, lower or
        /// beard filter to 0. Only upper_garment, upper_color, lower_garment, lower_color and beard
        /// have a similarity reset; every other key, and any call with the flag false, does
        /// nothing.
        /// </summary>
        private void UpdateSimilarityToLow(string attributeItem, bool isResetSimilarity = false)
        {
            if (isResetSimilarity)
            {
                switch (attributeItem)
                {
                    case "upper_garment":
                        PeopleSearchModel.UpperParam.UpperTypeSimilarity = 0;
                        break;
                    case "upper_color":
                        PeopleSearchModel.UpperParam.UpperColorSimilarity = 0;
                        break;
                    case "lower_garment":
                        PeopleSearchModel.LowerParam.LowerTypeSimilarity = 0;
                        break;
                    case "lower_color":
                        PeopleSearchModel.LowerParam.LowerColorSimilarity = 0;
                        break;
                    case "beard":
                        PeopleSearchModel.BeardParam.Similarity = 0;
                        break;
                }

            }

        }
        #endregion

        #region ToolBar Event

        /// <summary>
        /// Shows the centred search button only when no search is starting, nothing is loading, and
        /// the result list is null or empty. For example, with isBeginSearch false, loading false
        /// and 0 results, it is shown; any one result hides it. If ResultSearch is null, nothing is
        /// set.
        /// </summary>
        public void DisplaySearchButtonCenterScreen(bool isBeginSearch)
        {
            if (ResultSearch != null)
                ResultSearch.ShowSearchButtonCenter = !isBeginSearch && !ResultSearch.IsLoadingSearchData && (ResultSearch.ListThumbnailResult == null || ResultSearch.ListThumbnailResult.Count < 1);
        }

        #endregion

        #region Filter Border Shape Dispatcher 

        /// <summary>
        /// Sends a border-thickness style to the filter control named by filterItem. Every filter
        /// except the date-time one lives on an optional model and is skipped when that model is
        /// null. InterestSearch, DirectionSearch and None are not handled, so they are ignored.
        /// </summary>
        public void UpdateFilterBorderBrush(Constants.FilterSearchItemType filterItem, Constants.FilterBorderThicknessStyle value)
        {
            switch (filterItem)
            {
                case Constants.FilterSearchItemType.DatetimeSearch:
                    SearchTimeBorderThickness = value;
                    break;
                case Constants.FilterSearchItemType.CameraSearch:
                    if (CameraSearchModel != null)
                        CameraSearchModel.CameraBorderthickness = value;
                    break;
                case Constants.FilterSearchItemType.PeopleSearch:
                    if (PeopleSearchModel != null)
                        PeopleSearchModel.FilterBorderThickness = value;
                    break;
                case Constants.FilterSearchItemType.VehicleSearch:
                    if (VehicleSearchModel != null)
                        VehicleSearchModel.FilterBorderThickness = value;
                    break;
                case Constants.FilterSearchItemType.FaceSearch:
                    if (FaceSearchModel != null)
                        FaceSearchModel.FilterBorderThickness = value;
                    break;
                case Constants.FilterSearchItemType.LPRSearch:
                    if (LPRSearchModel != null)
                        LPRSearchModel.FilterBorderThickness = value;
                    break;
            }
        }

        /// <summary>
        /// Maps a filter to another filter, skipping any filters that are currently hidden. Camera
        /// maps to DatetimeSearch, People maps to CameraSearch, and Vehicle maps to People, or to
        /// InterestSearch when people search is hidden. Face maps to Vehicle if it is shown, and
        /// otherwise falls back the same way. LPR tries Face, then Vehicle, then that same
        /// fallback; for example, with face hidden and vehicle shown, LPRSearch returns
        /// VehicleSearch. Every other input returns None.
        /// </summary>
        public Constants.FilterSearchItemType FindFilterControlTarget(Constants.FilterSearchItemType filterItem)
        {

            // The shared fallback: PeopleSearch when people search is shown, otherwise
            // InterestSearch.
            Constants.FilterSearchItemType defaultTarget = IsShowPeopleSearch ? Constants.FilterSearchItemType.PeopleSearch : Constants.FilterSearchItemType.InterestSearch;


            switch (filterItem)
            {
                case Constants.FilterSearchItemType.CameraSearch:
                    return Constants.FilterSearchItemType.DatetimeSearch;
                case Constants.FilterSearchItemType.PeopleSearch:
                    return Constants.FilterSearchItemType.CameraSearch;
                case Constants.FilterSearchItemType.VehicleSearch:
                    return defaultTarget;
                case Constants.FilterSearchItemType.FaceSearch:
                    if (IsShowVehicleSearch)
                        return Constants.FilterSearchItemType.VehicleSearch;
                    return defaultTarget;
                case Constants.FilterSearchItemType.LPRSearch:
                    if (IsShowFaceSearch)
                        return Constants.FilterSearchItemType.FaceSearch;
                    if (IsShowVehicleSearch)
                        return Constants.FilterSearchItemType.VehicleSearch;
                    // This gives the same result as defaultTarget.
                    return (IsShowPeopleSearch) ? Constants.FilterSearchItemType.PeopleSearch : Constants.FilterSearchItemType.InterestSearch;
                case Constants.FilterSearchItemType.None:
                case Constants.FilterSearchItemType.DatetimeSearch:
                case Constants.FilterSearchItemType.DirectionSearch:
                case Constants.FilterSearchItemType.InterestSearch:
                default:
                    break;
            }

            return Constants.FilterSearchItemType.None;

        }
        #endregion

        #region -- Support VIPlaybackVideoControl --
        /// <summary>
        /// Returns null when there is no ResultSearch or no selected detail thumbnail; otherwise
        /// returns that thumbnail's VideoWorkspaceItem as an untyped object for the caller to cast.
        /// </summary>
        public object GetVIPlaybackVideoControl()
        {
            return ResultSearch?.DetailThumbnailSelectedItem?.VideoWorkspaceItem;
        }

        /// <summary>
        /// Never returns null: it returns a new list built from CameraSearchModel.Servers, or an
        /// empty list when the model or its Servers is null or when copying throws. Because the
        /// list is a separate instance, adding or removing entries does not change Servers,
        /// although its elements are the same objects.
        /// </summary>
        public List<CameraSearch.ServerViewModel> GetAllCameraItem()
        {
            var listCameraViewModels = new List<CameraSearch.ServerViewModel>();
            try
            {
                if (CameraSearchModel?.Servers != null)
                {
                    listCameraViewModels = CameraSearchModel.Servers.ToList();
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.ToString(), MethodBase.GetCurrentMethod()?.Name);
                // Clears anything that was partly gathered, so a failure is reported to the caller
                // only as an empty list.
                listCameraViewModels.Clear();
            }
            return listCameraViewModels;
        }

        /// <summary>
        /// Replaces the caller's list with a new one rather than adding to the list passed in, so a
        /// caller always gets a fresh result. The result stays empty when CameraSearchModel is
        /// null.
        /// </summary>
        public void GetMultiAIServerBySystemType(ref List<string> servers, Constants.SystemType systemType)
        {
            servers = new List<string>();
            if (CameraSearchModel != null)
                foreach (var svr in CameraSearchModel.Servers)
                {
                    // Keeps a server if any of its cameras lists the lowercased system type name
                    // in Capability; for example, SystemType.Vehicle looks for "vehicle".
                    var allowServer = svr.CameraInfo.Any(a => a.Capability.Contains(systemType.ToString().ToLower()));
                    if (allowServer)
                    {
                        // Adds one entry for each qualifying server, so two servers with the same
                        // ServerName produce two identical entries.
                        servers.Add(svr.ServerName);
                    }
                }
        }
        #endregion

        #region -- Support Load Filter Control Model --

        /// <summary>
        /// Prepares the filter models and subscribes this view model to their events, then
        /// recalculates the search layout size. The face model is set up only when face search is
        /// shown. Handlers are attached with +=, so calling this more than once attaches them again
        /// and each event then runs its handler several times.
        /// </summary>
        private void LoadFilterControlModel()
        {
            try
            {
                if (IsShowFaceSearch && FaceSearchModel != null)
                {
                    FaceSearchModel.InitFaceSearchImage();
                    // The face model calls back through these handlers, using
                    // LoadBorderBrushFilterControl for border styling and GetAIServersBySystemType
                    // for the servers that support a given system type.
                    FaceSearchModel.OnHandleLoadBorderBrush += LoadBorderBrushFilterControl;
                    FaceSearchModel.OnHandleGetAIServersByType += GetAIServersBySystemType;
                }
                if (InterestAreaSearchModel != null)
                {
                    InterestAreaSearchModel.OnHandleLoadBorderBrush += LoadBorderBrushFilterControl;
                }
                // Runs only if the earlier steps did not throw; an exception in them skips the
                // resize and is just logged.
                RecordingSearchSizeChanged();
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod()?.Name);
            }
        }
        #endregion

    }
}
