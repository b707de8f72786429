using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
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
    public class ContainerWatchlistViewModel : WatchlistViewModelBase<ContainerWatchListItem>
    {
        // What the server holds for a list beyond the item's own fields (groups, rule, owner).
        private readonly ConcurrentDictionary<ContainerWatchListItem, SectionContainerResponseItem> _ServerDetails = new ConcurrentDictionary<ContainerWatchListItem, SectionContainerResponseItem>();
        private ContainerGroupViewModel _GroupViewModel;
        private bool _IsContainerWatchlistPanel = true;
        private bool _IsDetectContainerDetail = true;

        public ContainerWatchlistViewModel(List<string> serverList) : base(serverList)
        {
        }

        protected override string Section => Constants.SystemType.Container.ToString().ToLower();
        protected override Constants.SystemType CameraSupportedType => Constants.SystemType.Container;
        protected override Constants.PluginWorkspaceType WorkspaceType => Constants.PluginWorkspaceType.ContainerWatchlistMenu;
        protected override string NamePrefix => Resources.SuspiciousContainerWatchlistName;

        public CameraSearchViewModel CameraContainerWatchlistModel => CameraWatchlistModel;

        public ContainerGroupViewModel GroupViewModel
        {
            get => _GroupViewModel;
            set { _GroupViewModel = value; OnPropertyChanged(); }
        }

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
                foreach (var item in WatchlistItems)
                    item.IsDetectContainerDetail = value;
            }
        }

        public Task GetContainerMatchingFromServer() => LoadWatchlistFromServerAsync();

        /// <summary>Loads the container code groups of the selected server.</summary>
        public void GetGroups()
        {
            if (string.IsNullOrEmpty(AIServerSelectedItem))
                return;
            GroupViewModel?.Dispose();
            GroupViewModel = new ContainerGroupViewModel(AIServerSelectedItem, Constants.SystemType.Container.ToString().ToLower());
        }

        public void AddOrCopyWatchListItem(ContainerWatchListItem item) => AddOrCopyItem(item);

        public void RemoveLPRWachlistItem(ContainerWatchListItem item) => RemoveItem(item);

        protected override void OnServerChanged(string serverName)
        {
            foreach (var item in WatchlistItems)
                item.IsDetectContainerDetail = IsDetectContainerDetail;
            if (GroupViewModel != null)
                GetGroups();
        }

        protected override List<ContainerWatchListItem> RequestWatchlist(string serverName)
        {
            var request = CreateGetRequest();
            var response = SendRequest(API.GetContainerWatchlist, request, serverName,
                () => RequestApi.GetInstance().GetContainerWatchlist(request, serverName));
            return response?.ResultBody?.MatchingList?.Select(a =>
            {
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
                    GroupRuleCameras = (a.Cameras ?? new List<CameraSectionItem>()).Select(c => new WatchlistCameraItem
                    {
                        CameraId = c.CameraId,
                        ServerId = c.ServerId,
                        MultiAIServerName = serverName
                    }).ToList()
                };
                _ServerDetails[item] = a;
                return item;
            }).ToList();
        }

        protected override ContainerWatchListItem CreateItem(ContainerWatchListItem source, string serverName, string name)
        {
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
                item.GroupRuleCameras = new List<WatchlistCameraItem>(source.GroupRuleCameras ?? new List<WatchlistCameraItem>());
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
            _ServerDetails.TryGetValue(item, out var details);
            return new SetMatchingRequests
            {
                SectionContainer = new SectionContainerSetRequest
                {
                    Cameras = (item.GroupRuleCameras ?? new List<WatchlistCameraItem>()).Select(c => new CameraSectionItem { CameraId = c.CameraId, ServerId = c.ServerId }).ToList(),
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
            item.MatchingListID = matchingListId ?? item.MatchingListID;
            item.IsEdited = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GroupViewModel?.Dispose();
                GroupViewModel = null;
                _ServerDetails.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
