/*
 * Holds the vehicle watch lists read from each AI server and turns them into, and back from, the
 * vehicle section of the save request. The shared base asks it to read lists, create or copy
 * items, build requests and note saved ids; the thumbnail base edits the selected item through its
 * accessors. A photo given for the selected item is sent to the servers in turn, and the first
 * usable answer fills its vehicle type and colour.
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
    /// Vehicle tab of the watch-list set-up: the vehicle watch lists of each AI server, and for
    /// the selected one its photo, vehicle type and colour, matching switch, colour-image-only and
    /// expiry flags.
    /// </summary>
    public class VehicleWatchlistViewModel : ThumbnailWatchlistViewModelBase<VehicleWatchlistItem>
    {
        /// <summary>
        /// The three property names are passed so that the base raises change notices under the
        /// names the view binds to.
        /// </summary>
        public VehicleWatchlistViewModel(List<string> serverList)
            : base(serverList, Constants.SystemType.Vehicle, Constants.PluginWorkspaceType.VehicleWatchlistMenu,
                nameof(VehicleItemSelected), nameof(ImageVehicleThumbnail), nameof(HasImageVehicleThumbnail))
        {
        }

        protected override string NamePrefix => Resources.SuspiciousVehicleWatchlistName;

        public ObservableCollection<VehicleWatchlistItem> VehicleWatchlistItems => WatchlistItems;
        public CameraSearchViewModel CameraVehicleWatchlistModel => CameraWatchlistModel;

        public VehicleWatchlistItem VehicleItemSelected { get => SelectedItem; set => SelectedItem = value; }
        public ImageSource ImageVehicleThumbnail { get => ImageThumbnail; set => ImageThumbnail = value; }
        public bool HasImageVehicleThumbnail { get => HasImageThumbnail; set => HasImageThumbnail = value; }

        /// <summary>
        /// Re-reads every offered server and drops pending additions, edits and removals.
        /// </summary>
        public Task GetVehicleMatchingFromServer() => LoadWatchlistFromServerAsync();

        public void AddOrCopyWatchlistItem(VehicleWatchlistItem item)
        {
            // Assigning the result also fills the flags and photo from it without marking an edit;
            // with no server selected the result is null, which clears the selection.
            VehicleItemSelected = AddOrCopyItem(item);
        }

        /// <summary>
        /// An item that has a matching list id is deleted on its server at the next save; a
        /// selected item is deselected.
        /// </summary>
        public void RemoveVehicleWachlistItem(VehicleWatchlistItem item) => RemoveAndDeselect(item);

        /// <summary>
        /// Puts the photo on the selected item (a new item when none is selected) and takes its
        /// vehicle type and colour from the first server that analyses it.
        /// </summary>
        public void SetAttributeThumbnailItem(VehicleRelationThumbnailItem relationThumbnailItem)
        {
            if (relationThumbnailItem == null)
                return;
            // The region starts at 0,0 and takes the width and height given with the photo.
            var request = new ThumbnailAttributeRequest
            {
                RequestType = "vehicle",
                Base64Image = relationThumbnailItem.Base64RelationThumbnaiItem,
                CoordinateX = "0",
                CoordinateY = "0",
                Width = relationThumbnailItem.Vehicle1Width,
                Height = relationThumbnailItem.Vehicle1Height
            };
            // Servers are tried in the order of the server list, and the loop stops at the first
            // answer with status "true" and a body.
            SetThumbnailItem<VehicleAttributeFromResponse, VehicleAttributeResponseItem>(relationThumbnailItem.Base64RelationThumbnaiItem, request,
                API.GetVehicleAttributeThumbnail, (attributeRequest, server) => RequestApi.GetInstance().GetVehicleAttributeThumbnail(attributeRequest, server),
                (item, attributes) =>
                {
                    item.VehicleType = attributes.VehicleType;
                    // Several colours become one comma-joined text, e.g. ["red","white"] gives
                    // "red,white"; otherwise the single colour is kept.
                    item.VehicleColor = attributes.VehicleColors != null && attributes.VehicleColors.Any()
                        ? string.Join(",", attributes.VehicleColors)
                        : attributes.VehicleColor;
                });
        }

        protected override string GetMatchingStatus(VehicleWatchlistItem item) => item.MatchingStatus;
        protected override void SetMatchingStatus(VehicleWatchlistItem item, string value) => item.MatchingStatus = value;
        /// <summary>
        /// Holds the colour-image-only value when that flag is on and null when it is off.
        /// </summary>
        protected override string GetDayNight(VehicleWatchlistItem item) => item.DayNight;
        protected override void SetDayNight(VehicleWatchlistItem item, string value) => item.DayNight = value;
        protected override bool GetIsExpiredDate(VehicleWatchlistItem item) => item.IsExpiredDateItem;
        protected override void SetIsExpiredDate(VehicleWatchlistItem item, bool value) => item.IsExpiredDateItem = value;
        /// <summary>
        /// An edited item is sent as an update at the next save.
        /// </summary>
        protected override void SetEdited(VehicleWatchlistItem item) => item.IsEdited = true;

        protected override string LoadImage(VehicleWatchlistItem item)
        {
            // The image read by thumbnail key is stored on the item, so the server is asked only
            // once per item.
            return item.Base64ItemVehicleWatchlist = ImageOf(item.Base64ItemVehicleWatchlist, item.ThumbnailKey, item.MultiAIServerName);
        }

        protected override void SetImage(VehicleWatchlistItem item, string base64)
        {
            item.Base64ItemVehicleWatchlist = base64;
            // With the key cleared, the save request carries the new image instead of the key.
            item.ThumbnailKey = null;
        }

        protected override void ClearAttributes(VehicleWatchlistItem item)
        {
            item.VehicleType = null;
            item.VehicleColor = null;
            item.ExcludeVehicleColorSelect = null;
            // An empty list rather than null, so the request sends no directions.
            item.DirectionItems = new List<string>();
        }

        protected override List<VehicleWatchlistItem> RequestWatchlist(string serverName)
        {
            // Null when no answer came; the base stores an empty list for that server instead.
            var response = RequestMatchingLists(API.GetVehicleWatchlist, serverName, (request, server) => RequestApi.GetInstance().GetVehicleWatchlist(request, server));
            // The expiry flag starts on whenever the server sent an expiry date.
            return response?.ResultBody?.MatchingList?.Select(a => new VehicleWatchlistItem
            {
                MatchingListId = a.matchingListId,
                MatchingListName = a.MatchingListName,
                VehicleWatchlistName = a.MatchingListName,
                ExpireDate = a.ExpireDate,
                IsExpiredDateItem = !string.IsNullOrEmpty(a.ExpireDate),
                DeleteType = a.DeleteType,
                MatchingStatus = a.MatchingStatus,
                Similarity = a.Similarity,
                Remarks = a.Remarks,
                ThumbnailKey = a.ThumbnailKey,
                VehicleType = a.VehicleType,
                VehicleColor = a.VehicleColor,
                ExcludeVehicleColorSelect = a.ExcludeVehicleColorSelect,
                DirectionItems = a.DirectionItems ?? new List<string>(),
                DayNight = a.DayNight,
                MultiAIServerName = serverName,
                WatchlistCameras = ToWatchlistCameras(a.Cameras, serverName)
            }).ToList();
        }

        protected override VehicleWatchlistItem CreateItem(VehicleWatchlistItem source, string serverName, string name)
        {
            // A new list starts disabled and marked edited; having no id, it is created rather
            // than updated on save.
            var item = new VehicleWatchlistItem
            {
                MatchingListName = name,
                VehicleWatchlistName = name,
                MatchingStatus = "disable",
                MultiAIServerName = serverName,
                IsEdited = true
            };
            // Without a source only the name, server and disabled status are set.
            if (source != null)
            {
                item.ExpireDate = source.ExpireDate;
                item.IsExpiredDateItem = source.IsExpiredDateItem;
                item.DeleteType = source.DeleteType;
                item.MatchingStatus = source.MatchingStatus;
                item.Similarity = source.Similarity;
                item.Remarks = source.Remarks;
                // The image is copied as data and no thumbnail key is taken, so the copy's request
                // sends the image itself.
                item.Base64ItemVehicleWatchlist = ImageOf(source.Base64ItemVehicleWatchlist, source.ThumbnailKey, source.MultiAIServerName);
                item.VehicleType = source.VehicleType;
                item.VehicleColor = source.VehicleColor;
                item.ExcludeVehicleColorSelect = source.ExcludeVehicleColorSelect;
                // A new list, so directions added or removed on the copy leave the source's list
                // as it is.
                item.DirectionItems = new List<string>(source.DirectionItems ?? new List<string>());
                item.DayNight = source.DayNight;
                // Likewise a new camera list, so changing the copy's camera selection does not
                // change the source.
                item.WatchlistCameras = new List<WatchlistCameraItem>(source.WatchlistCameras ?? new List<WatchlistCameraItem>());
            }
            return item;
        }

        protected override string GetName(VehicleWatchlistItem item) => item.MatchingListName;
        protected override string GetMatchingListId(VehicleWatchlistItem item) => item.MatchingListId;
        protected override bool IsEdited(VehicleWatchlistItem item) => item.IsEdited;

        protected override SetMatchingRequests CreateSetRequest(VehicleWatchlistItem item)
        {
            // A list without an id gets a new GUID here, which OnItemSaved keeps when the server
            // returns no id of its own; the expiry date is sent only while its flag is on.
            return new SetMatchingRequests
            {
                SectionVehicle = new SectionVehicleSetRequest
                {
                    MatchingListId = string.IsNullOrEmpty(item.MatchingListId) ? Guid.NewGuid().ToString() : item.MatchingListId,
                    MatchingListName = item.MatchingListName,
                    ExpireDate = item.IsExpiredDateItem ? item.ExpireDate : null,
                    DeleteType = item.DeleteType,
                    MatchingStatus = item.MatchingStatus,
                    Similarity = item.Similarity,
                    Remarks = item.Remarks,
                    Cameras = ToSectionCameras(item.WatchlistCameras),
                    ThumbnailKey = item.ThumbnailKey,
                    Image = string.IsNullOrEmpty(item.ThumbnailKey) ? item.Base64ItemVehicleWatchlist : null,
                    VehicleType = item.VehicleType,
                    VehicleColor = item.VehicleColor,
                    ExcludeVehicleColorSelect = item.ExcludeVehicleColorSelect,
                    DirectionItems = item.DirectionItems,
                    DayNight = item.DayNight
                }
            };
        }

        protected override void OnItemSaved(VehicleWatchlistItem item, SetMatchingRequests request, string matchingListId)
        {
            // The server's id when it returned one, else the GUID or id that was sent.
            item.MatchingListId = matchingListId ?? request.SectionVehicle.MatchingListId;
            // Clearing the mark keeps the next save from sending the item again unless it is
            // edited once more.
            item.IsEdited = false;
        }
    }
}
