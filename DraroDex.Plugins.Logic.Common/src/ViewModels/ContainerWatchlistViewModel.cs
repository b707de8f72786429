/*
 * Manages the container watch lists of each AI server on top of the group watch-list base, filling
 * in the base's hooks for ContainerWatchListItem. RequestWatchlist turns each server entry into an
 * item and keeps the raw entry in _ServerDetails under that item. CreateItem passes that entry on
 * to copies, and CreateSetRequest reads it back, so the groups, rule and owner fields that the
 * item cannot hold go out again on a save. OnItemSaved then records the list id and clears the
 * edited mark, and Dispose empties the map. IsDetectContainerDetail is pushed to the items when it
 * is set, on a server change and into new items.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Container tab of the watch-list set-up: the container watch lists of each AI server and the
    /// container code groups of the selected server, which the code list opened from here uses.
    /// </summary>
    public class ContainerWatchlistViewModel : GroupWatchlistViewModelBase<ContainerWatchListItem, ContainerGroupViewModel>
    {
        // What the server holds for a list beyond the item's own fields (groups, rule, owner).
        private readonly ConcurrentDictionary<ContainerWatchListItem, SectionContainerResponseItem> _ServerDetails = new ConcurrentDictionary<ContainerWatchListItem, SectionContainerResponseItem>();
        /// <summary>
        /// Starts true, so the watch-list panel is shown at first.
        /// </summary>
        private bool _IsContainerWatchlistPanel = true;
        /// <summary>
        /// Starts true, so the lists show container details unless this is turned off.
        /// </summary>
        private bool _IsDetectContainerDetail = true;

        public ContainerWatchlistViewModel(List<string> serverList)
            : base(serverList, Constants.SystemType.Container, Constants.PluginWorkspaceType.ContainerWatchlistMenu)
        {
        }

        protected override string NamePrefix => Resources.SuspiciousContainerWatchlistName;

        public CameraSearchViewModel CameraContainerWatchlistModel => CameraWatchlistModel;

        /// <summary>False while the container code list covers the watch-list panel.</summary>
        public bool IsContainerWatchlistPanel
        {
            get => _IsContainerWatchlistPanel;
            set { _IsContainerWatchlistPanel = value; OnPropertyChanged(); }
        }

        /// <summary>Whether the lists show the container details; passed on to every item.</summary>
        public bool IsDetectContainerDetail
        {
            get => _IsDetectContainerDetail;
            set
            {
                _IsDetectContainerDetail = value;
                OnPropertyChanged();
                // Only items already in WatchlistItems are updated here; items made later get the
                // flag from CreateItem, and OnServerChanged applies it again.
                foreach (var item in WatchlistItems)
                    item.IsDetectContainerDetail = value;
            }
        }

        public Task GetContainerMatchingFromServer() => LoadWatchlistFromServerAsync();

        public void AddOrCopyWatchListItem(ContainerWatchListItem item) => AddOrCopyItem(item);

        public void RemoveLPRWachlistItem(ContainerWatchListItem item) => RemoveItem(item);

        protected override void OnServerChanged(string serverName)
        {
            // Applies the current flag again to each item in the list before the base handles the
            // change.
            foreach (var item in WatchlistItems)
                item.IsDetectContainerDetail = IsDetectContainerDetail;
            base.OnServerChanged(serverName);
        }

        /// <summary>The container code groups of a server.</summary>
        protected override ContainerGroupViewModel CreateGroupViewModel(string serverName)
        {
            // Passes the system type's text in lower case, while the LPR tab passes it unchanged.
            return new ContainerGroupViewModel(serverName, Constants.SystemType.Container.ToString().ToLower());
        }

        protected override List<ContainerWatchListItem> RequestWatchlist(string serverName)
        {
            // Requests the lists for this server through the shared matching-list helper with the
            // container watch-list call.
            var response = RequestMatchingLists(API.GetContainerWatchlist, serverName, (request, server) => RequestApi.GetInstance().GetContainerWatchlist(request, server));
            // The null-conditional chain returns null when the response, its body or its list is
            // missing; otherwise it gives one item per server entry.
            return response?.ResultBody?.MatchingList?.Select(a =>
            {
                // The list counts as expiring only when the server sent a date, and only the first
                // target group becomes GroupName; for example, groups [A, B] give GroupName A,
                // while both groups stay in the server entry.
                var item = new ContainerWatchListItem
                {
                    MatchingListID = a.MatchingListId,
                    MatchingListName = a.MatchingListName,
                    ExpireDate = a.ExpireDate,
                    IsExpiredDateItem = !string.IsNullOrEmpty(a.ExpireDate),
                    DeleteType = a.DeleteType,
                    Remarks = a.Remarks,
                    MatchingStatus = a.MatchingStatus,
                    MatchingType = a.MatchingType,
                    SizeCode = a.SizeCode,
                    GroupName = a.TargetGroups?.FirstOrDefault(),
                    MultiAIServerName = serverName,
                    AppType = Section,
                    GroupRuleCameras = ToWatchlistCameras(a.Cameras, serverName)
                };
                // Keeps the raw entry under the new item so CreateSetRequest can send back its
                // full group list, rule and owner fields.
                _ServerDetails[item] = a;
                return item;
            }).ToList();
        }

        protected override ContainerWatchListItem CreateItem(ContainerWatchListItem source, string serverName, string name)
        {
            // New lists start disabled and marked edited; a copy then takes the source's status
            // instead.
            var item = new ContainerWatchListItem
            {
                MatchingListName = name,
                MatchingStatus = "disable",
                MultiAIServerName = serverName,
                AppType = Section,
                IsDetectContainerDetail = IsDetectContainerDetail,
                IsEdited = true
            };
            if (source != null)
            {
                item.ExpireDate = source.ExpireDate;
                item.IsExpiredDateItem = source.IsExpiredDateItem;
                item.DeleteType = source.DeleteType;
                item.Remarks = source.Remarks;
                item.MatchingStatus = source.MatchingStatus;
                item.MatchingType = source.MatchingType;
                item.SizeCode = source.SizeCode;
                item.GroupName = source.GroupName;
                // The camera list is a new list, so adding or removing cameras on the copy leaves
                // the source's list as it was.
                item.GroupRuleCameras = new List<WatchlistCameraItem>(source.GroupRuleCameras ?? new List<WatchlistCameraItem>());
                // The copy shares the source's server entry, so its save carries the same groups,
                // rule and owner.
                if (_ServerDetails.TryGetValue(source, out var details))
                    _ServerDetails[item] = details;
            }
            return item;
        }

        protected override string GetName(ContainerWatchListItem item) => item.MatchingListName;
        protected override string GetMatchingListId(ContainerWatchListItem item) => item.MatchingListID;
        protected override bool IsEdited(ContainerWatchListItem item) => item.IsEdited;

        protected override SetMatchingRequests CreateSetRequest(ContainerWatchListItem item)
        {
            // details stays null for an item that was neither loaded nor copied from a loaded one,
            // so its rule and owner fields go out null.
            _ServerDetails.TryGetValue(item, out var details);
            // Groups come from the server entry when there is one; otherwise GroupName alone is
            // sent, so GroupName A gives [A] and an empty name gives []. The expiry date is sent
            // only while IsExpiredDateItem is set.
            return new SetMatchingRequests
            {
                SectionContainer = new SectionContainerSetRequest
                {
                    Cameras = ToSectionCameras(item.GroupRuleCameras),
                    MatchingName = item.MatchingListName,
                    MatchingStatus = item.MatchingStatus,
                    Remarks = item.Remarks,
                    ExpireDate = item.IsExpiredDateItem ? item.ExpireDate : null,
                    DeleteType = item.DeleteType,
                    MatchingType = item.MatchingType,
                    TargetGroupList = details?.TargetGroups ?? (string.IsNullOrEmpty(item.GroupName) ? new List<string>() : new List<string> { item.GroupName }),
                    MatchingRule = details?.MatchingRule,
                    SizeCode = item.SizeCode,
                    OwnerCountryCode = details?.OwnerCountryCode,
                    OwnerCity = details?.OwnerCity,
                    OwnerCompany = details?.OwnerCompany
                }
            };
        }

        protected override void OnItemSaved(ContainerWatchListItem item, SetMatchingRequests request, string matchingListId)
        {
            // Keeps the old id when the save returns none; clearing IsEdited marks the item as
            // matching what was sent.
            item.MatchingListID = matchingListId ?? item.MatchingListID;
            item.IsEdited = false;
        }

        protected override void Dispose(bool disposing)
        {
            // The map is emptied only on explicit disposal, and before the base disposes.
            if (disposing)
                _ServerDetails.Clear();
            base.Dispose(disposing);
        }
    }
}
