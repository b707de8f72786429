/*
 * Manages the people watch lists of each AI server on top of the thumbnail watch-list base,
 * filling in its hooks for PeopleWatchlistItem. RequestWatchlist maps each server entry into an
 * item and turns single colour values into lists through ListOf; CreateItem makes new or copied
 * items that are marked edited. An item's photo is held as base64 plus a ThumbnailKey: LoadImage
 * fills the base64 through ImageOf, SetImage drops the key, and CreateSetRequest sends the photo
 * only while no key is set. Body attributes come from a photo through SetAttributeThumbnailItem
 * and SetAttributes, and ClearAttributes blanks them the same way.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// People tab of the watch-list set-up: the people watch lists of each AI server, and for the
    /// selected one its photo, body attributes, matching switch, colour-image-only and expiry flags.
    /// </summary>
    public class PeoplewatchlistViewModel : ThumbnailWatchlistViewModelBase<PeopleWatchlistItem>
    {
        /// <summary>
        /// The three names handed to the base are those of the wrapper properties below, which read
        /// and write the base's selected item and thumbnail.
        /// </summary>
        public PeoplewatchlistViewModel(List<string> serverList)
            : base(serverList, Constants.SystemType.People, Constants.PluginWorkspaceType.PeopleWatchlistMenu,
                nameof(PeopleItemSelected), nameof(ImagePeopleThumbnail), nameof(HasImagePeopleThumbnail))
        {
        }

        protected override string NamePrefix => Resources.SuspiciousPeopleWatchlistName;

        /// <summary>
        /// These properties only rename base members, so reading them under the people names gives
        /// the base's collections and camera view model.
        /// </summary>
        public ObservableCollection<PeopleWatchlistItem> PeopleItems => WatchlistItems;
        public ObservableCollection<string> AIServers => AIServerList;
        public CameraSearchViewModel CameraPeopleWatchlistModel => CameraWatchlistModel;

        public string AIServerSelected
        {
            get => AIServerSelectedItem;
            set => AIServerSelectedItem = value;
        }

        public PeopleWatchlistItem PeopleItemSelected { get => SelectedItem; set => SelectedItem = value; }
        public ImageSource ImagePeopleThumbnail { get => ImageThumbnail; set => ImageThumbnail = value; }
        public bool HasImagePeopleThumbnail { get => HasImageThumbnail; set => HasImageThumbnail = value; }

        public Task GetPeopleMatchingFromServer() => LoadWatchlistFromServerAsync();

        /// <summary>True when the selected item has any body attribute set.</summary>
        public bool HasFeatureItemSelected()
        {
            // When nothing is selected, the answer is that no attributes are set.
            var item = PeopleItemSelected;
            if (item == null)
                return false;
            // Exclude flags, DayNight and directions are not part of this check.
            var values = new[] { item.Gender, item.Age, item.HairStyle, item.HatType, item.UpperGarment, item.LowerGarment, item.Sunglasses, item.FaceMask, item.Bag, item.BagColor, item.Beard };
            var lists = new[] { item.HairColors, item.UpperColors, item.LowerColors, item.ShoesColors };
            // A string attribute counts when it is non-empty, and a colour list counts when it has
            // an entry; for example, Gender "" with UpperColors [red] gives true, while empty
            // strings with null or empty lists give false.
            return values.Any(a => !string.IsNullOrEmpty(a)) || lists.Any(a => a != null && a.Any());
        }

        /// <summary>
        /// Puts the photo on the selected item (a new item when none is selected) and takes its
        /// body attributes from the first server that analyses it.
        /// </summary>
        public void SetAttributeThumbnailItem(PeopleRelationThumbnailItem relationThumbnailItem)
        {
            // A null photo leaves the selection unchanged.
            if (relationThumbnailItem == null)
                return;
            // The request names the people analysis and carries the whole-body box as the main
            // coordinates, plus the upper-body box.
            var request = new ThumbnailAttributeRequest
            {
                RequestType = "people",
                Base64Image = relationThumbnailItem.Base64RelationThumbnaiItem,
                CoordinateX = relationThumbnailItem.Wholebody1CoordinateX,
                CoordinateY = relationThumbnailItem.Wholebody1CoordinateY,
                Width = relationThumbnailItem.Wholebody1Width,
                Height = relationThumbnailItem.Wholebody1Height,
                Upperbody1CoordinateX = relationThumbnailItem.Upperbody1CoordinateX,
                Upperbody1CoordinateY = relationThumbnailItem.Upperbody1CoordinateY,
                Upperbody1Width = relationThumbnailItem.Upperbody1Width,
                Upperbody1Height = relationThumbnailItem.Upperbody1Height
            };
            // SetAttributes is the callback that copies the returned attributes onto the item.
            SetThumbnailItem<PeopleAttributeFromResponse, PeopleAttributeResponseItem>(relationThumbnailItem.Base64RelationThumbnaiItem, request,
                API.GetPeopleAttributeThumbnail, (attributeRequest, server) => RequestApi.GetInstance().GetPeopleAttributeThumbnail(attributeRequest, server), SetAttributes);
        }

        private static void SetAttributes(PeopleWatchlistItem item, PeopleAttributeResponseItem attributes)
        {
            // Every attribute is overwritten, empty values included; Exclude flags, DayNight and
            // directions are left as they are.
            item.Gender = attributes.Gender;
            item.Age = attributes.Age;
            item.HairStyle = attributes.HairStyle;
            // Each colour prefers the server's list and falls back to its single value.
            item.HairColors = ListOf(attributes.HairColors, attributes.HairColor);
            item.HatType = attributes.HatType;
            item.UpperGarment = attributes.UpperGarment;
            item.UpperColors = ListOf(attributes.UpperColors, attributes.UpperColor);
            item.LowerGarment = attributes.LowerGarment;
            item.LowerColors = ListOf(attributes.LowerColors, attributes.LowerColor);
            item.Bag = attributes.Bag;
            item.BagColor = attributes.BagColor;
            item.ShoesColors = ListOf(attributes.ShoesColors, attributes.ShoesColor);
            item.Sunglasses = attributes.Sunglasses;
            item.FaceMask = attributes.FaceMask;
            item.Beard = attributes.Beard;
        }

        /// <summary>The list when the server sent one, else the single value, else empty.</summary>
        private static List<string> ListOf(List<string> values, string value)
        {
            // A non-empty list is copied, so the item does not share the caller's list.
            if (values != null && values.Any())
                return new List<string>(values);
            // For example, values null with value black give [black]; values [red, blue] give a
            // copy [red, blue]; both empty give [].
            return string.IsNullOrEmpty(value) ? new List<string>() : new List<string> { value };
        }

        /// <summary>
        /// These accessors let the base read and set the per-item status, day/night, expiry and
        /// edited fields.
        /// </summary>
        protected override string GetMatchingStatus(PeopleWatchlistItem item) => item.MatchingStatus;
        protected override void SetMatchingStatus(PeopleWatchlistItem item, string value) => item.MatchingStatus = value;
        protected override string GetDayNight(PeopleWatchlistItem item) => item.DayNight;
        protected override void SetDayNight(PeopleWatchlistItem item, string value) => item.DayNight = value;
        protected override bool GetIsExpiredDate(PeopleWatchlistItem item) => item.IsExpiredDateItem;
        protected override void SetIsExpiredDate(PeopleWatchlistItem item, bool value) => item.IsExpiredDateItem = value;
        protected override void SetEdited(PeopleWatchlistItem item) => item.IsEdited = true;

        protected override string LoadImage(PeopleWatchlistItem item)
        {
            // The result of ImageOf is written back to the item, so the base64 stays on it after
            // the first load.
            return item.Base64ItemPeoplewatchlist = ImageOf(item.Base64ItemPeoplewatchlist, item.ThumbnailKey, item.MultiAIServerName);
        }

        protected override void SetImage(PeopleWatchlistItem item, string base64)
        {
            item.Base64ItemPeoplewatchlist = base64;
            // Dropping the key makes CreateSetRequest send this new base64 as the image.
            item.ThumbnailKey = null;
        }

        protected override void ClearAttributes(PeopleWatchlistItem item)
        {
            // Runs SetAttributes with a blank response, so the attributes take the blank's values;
            // directions are reset to an empty list.
            SetAttributes(item, new PeopleAttributeResponseItem());
            item.DirectionItems = new List<string>();
        }

        protected override void OnServerChanged(string serverName)
        {
            // The base handler is not called; only the change for AIServerSelected is raised so
            // that its wrapper refreshes.
            OnPropertyChanged(nameof(AIServerSelected));
        }

        protected override List<PeopleWatchlistItem> RequestWatchlist(string serverName)
        {
            // Returns null when the response, its body or its list is missing.
            var response = RequestMatchingLists(API.GetPeopleWatchlist, serverName, (request, server) => RequestApi.GetInstance().GetPeopleWatchlist(request, server));
            // Both name fields take the server's name, an expiry counts only when a date came, and
            // DirectionItems falls back to an empty list.
            return response?.ResultBody?.MatchingList?.Select(a => new PeopleWatchlistItem
            {
                MatchingListId = a.matchingListId,
                MatchingListName = a.MatchingListName,
                PeopleWatchlistName = a.MatchingListName,
                ExpireDate = a.ExpireDate,
                IsExpiredDateItem = !string.IsNullOrEmpty(a.ExpireDate),
                DeleteType = a.DeleteType,
                MatchingStatus = a.MatchingStatus,
                Similarity = a.Similarity,
                Remarks = a.Remarks,
                ThumbnailKey = a.ThumbnailKey,
                Gender = a.Gender,
                Age = a.Age,
                HairStyle = a.HairStyle,
                HairColors = ListOf(a.HairColors, a.HairColor),
                ExcludeHairColorSelect = a.ExcludeHairColorSelect,
                HatType = a.HatType,
                UpperGarment = a.UpperGarment,
                UpperColors = ListOf(a.UpperColors, a.UpperColor),
                ExcludeUpperColorSelect = a.ExcludeUpperColorSelect,
                LowerGarment = a.LowerGarment,
                LowerColors = ListOf(a.LowerColors, a.LowerColor),
                ExcludeLowerColorSelect = a.ExcludeLowerColorSelect,
                Bag = a.Bag,
                BagColor = a.BagColor,
                ExcludeBagColorSelect = a.ExcludeBagColorSelect,
                ShoesColors = ListOf(a.ShoesColors, a.ShoesColor),
                ExcludeShoesColorSelect = a.ExcludeShoesColorSelect,
                Sunglasses = a.Sunglasses,
                FaceMask = a.FaceMask,
                Beard = a.Beard,
                DayNight = a.DayNight,
                DirectionItems = a.DirectionItems ?? new List<string>(),
                MultiAIServerName = serverName,
                WatchlistCameras = ToWatchlistCameras(a.Cameras, serverName)
            }).ToList();
        }

        protected override PeopleWatchlistItem CreateItem(PeopleWatchlistItem source, string serverName, string name)
        {
            // New items start disabled, edited and with no cameras; a copy overwrites the status
            // and cameras with the source's values.
            var item = new PeopleWatchlistItem
            {
                MatchingListName = name,
                PeopleWatchlistName = name,
                MatchingStatus = "disable",
                MultiAIServerName = serverName,
                IsEdited = true,
                WatchlistCameras = new List<WatchlistCameraItem>()
            };
            if (source != null)
            {
                item.ExpireDate = source.ExpireDate;
                item.IsExpiredDateItem = source.IsExpiredDateItem;
                item.DeleteType = source.DeleteType;
                item.MatchingStatus = source.MatchingStatus;
                item.Similarity = source.Similarity;
                item.Remarks = source.Remarks;
                // The copy gets the source's image as base64 but no ThumbnailKey, so its save
                // sends the image itself.
                item.Base64ItemPeoplewatchlist = ImageOf(source.Base64ItemPeoplewatchlist, source.ThumbnailKey, source.MultiAIServerName);
                item.Gender = source.Gender;
                item.Age = source.Age;
                item.HairStyle = source.HairStyle;
                // Passing null makes ListOf only copy the list, or give [] when the source has
                // none.
                item.HairColors = ListOf(source.HairColors, null);
                item.ExcludeHairColorSelect = source.ExcludeHairColorSelect;
                item.HatType = source.HatType;
                item.UpperGarment = source.UpperGarment;
                item.UpperColors = ListOf(source.UpperColors, null);
                item.ExcludeUpperColorSelect = source.ExcludeUpperColorSelect;
                item.LowerGarment = source.LowerGarment;
                item.LowerColors = ListOf(source.LowerColors, null);
                item.ExcludeLowerColorSelect = source.ExcludeLowerColorSelect;
                item.Bag = source.Bag;
                item.BagColor = source.BagColor;
                item.ExcludeBagColorSelect = source.ExcludeBagColorSelect;
                item.ShoesColors = ListOf(source.ShoesColors, null);
                item.ExcludeShoesColorSelect = source.ExcludeShoesColorSelect;
                item.Sunglasses = source.Sunglasses;
                item.FaceMask = source.FaceMask;
                item.Beard = source.Beard;
                item.DayNight = source.DayNight;
                // Directions and cameras go into new lists, so edits to the copy leave the
                // source's lists as they were.
                item.DirectionItems = new List<string>(source.DirectionItems ?? new List<string>());
                item.WatchlistCameras = new List<WatchlistCameraItem>(source.WatchlistCameras ?? new List<WatchlistCameraItem>());
            }
            return item;
        }

        /// <summary>
        /// Name, id and edited state are read here for the base's use.
        /// </summary>
        protected override string GetName(PeopleWatchlistItem item) => item.MatchingListName;
        protected override string GetMatchingListId(PeopleWatchlistItem item) => item.MatchingListId;
        protected override bool IsEdited(PeopleWatchlistItem item) => item.IsEdited;

        protected override SetMatchingRequests CreateSetRequest(PeopleWatchlistItem item)
        {
            // An item with no id gets a new GUID here, and each call makes a different one while
            // the item still has no id. The image is sent only when there is no ThumbnailKey, and
            // the expiry date only while IsExpiredDateItem is set.
            return new SetMatchingRequests
            {
                SectionPeople = new SectionPeopleSetRequest
                {
                    MatchingListId = string.IsNullOrEmpty(item.MatchingListId) ? Guid.NewGuid().ToString() : item.MatchingListId,
                    MatchingListName = item.MatchingListName,
                    ExpireDate = item.IsExpiredDateItem ? item.ExpireDate : null,
                    DeleteType = item.DeleteType,
                    MatchingStatus = item.MatchingStatus,
                    Similarity = item.Similarity,
                    Remarks = item.Remarks,
                    Cameras = ToSectionCameras(item.WatchlistCameras),
                    Image = string.IsNullOrEmpty(item.ThumbnailKey) ? item.Base64ItemPeoplewatchlist : null,
                    Gender = item.Gender,
                    Age = item.Age,
                    HairStyle = item.HairStyle,
                    HairColors = item.HairColors,
                    ExcludeHairColorSelect = item.ExcludeHairColorSelect,
                    HatType = item.HatType,
                    UpperGarment = item.UpperGarment,
                    UpperColors = item.UpperColors,
                    ExcludeUpperColorSelect = item.ExcludeUpperColorSelect,
                    LowerGarment = item.LowerGarment,
                    LowerColors = item.LowerColors,
                    ExcludeLowerColorSelect = item.ExcludeLowerColorSelect,
                    Bag = item.Bag,
                    BagColor = item.BagColor,
                    ExcludeBagColorSelect = item.ExcludeBagColorSelect,
                    ShoesColors = item.ShoesColors,
                    ExcludeShoesColorSelect = item.ExcludeShoesColorSelect,
                    Sunglasses = item.Sunglasses,
                    FaceMask = item.FaceMask,
                    Beard = item.Beard,
                    DayNight = item.DayNight,
                    DirectionItems = item.DirectionItems
                }
            };
        }

        protected override void OnItemSaved(PeopleWatchlistItem item, SetMatchingRequests request, string matchingListId)
        {
            // Takes the id the save returned, or else the one sent in the request, which for a new
            // item is the GUID made in CreateSetRequest; for example, a save that returns null
            // keeps that GUID.
            item.MatchingListId = matchingListId ?? request.SectionPeople.MatchingListId;
            // Clearing IsEdited marks the item as matching what was just sent.
            item.IsEdited = false;
        }
    }
}
