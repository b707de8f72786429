using System.Collections.Generic;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// OCR tab of the watch-list set-up: the OCR watch lists of each AI server and the code groups
    /// of the selected server, which the code list opened from here uses.
    /// </summary>
    public class OCRWatchlistViewModel : WatchlistViewModelBase<SectionOCRGetResponseItem>
    {
        private OCRGroupViewModel _GroupViewModel;
        private bool _IsOCRWatchlistPanel = true;

        public OCRWatchlistViewModel(List<string> serverList) : base(serverList)
        {
        }

        protected override string Section => Constants.SystemType.Genesis.ToString().ToLower();
        protected override Constants.SystemType CameraSupportedType => Constants.SystemType.Genesis;
        protected override Constants.PluginWorkspaceType WorkspaceType => Constants.PluginWorkspaceType.OCRWatchlistMenu;
        protected override string NamePrefix => Resources.SuspiciousOCRWatchlistName;

        public CameraSearchViewModel CameraOCRWatchlistModel => CameraWatchlistModel;

        public OCRGroupViewModel GroupViewModel
        {
            get => _GroupViewModel;
            set { _GroupViewModel = value; OnPropertyChanged(); }
        }

        /// <summary>False while the code list covers the watch-list panel.</summary>
        public bool IsOCRWatchlistPanel
        {
            get => _IsOCRWatchlistPanel;
            set { _IsOCRWatchlistPanel = value; OnPropertyChanged(); }
        }

        public Task GetOCRMatchingFromServer() => LoadWatchlistFromServerAsync();

        /// <summary>The code groups follow the selected server.</summary>
        protected override void OnServerChanged(string serverName)
        {
            GroupViewModel?.Dispose();
            // The group window opened from the code list manages these groups as SmartOCR ones.
            GroupViewModel = new OCRGroupViewModel(serverName, Constants.SystemType.SmartOCR.ToString());
        }

        protected override List<SectionOCRGetResponseItem> RequestWatchlist(string serverName)
        {
            var request = CreateGetRequest();
            var response = SendRequest(API.GetOCRWatchlist, request, serverName,
                () => RequestApi.GetInstance().GetOCRWatchlist(request, serverName));
            return response?.ResultBody?.MatchingList;
        }

        protected override SectionOCRGetResponseItem CreateItem(SectionOCRGetResponseItem source, string serverName, string name)
        {
            var item = source == null
                ? new SectionOCRGetResponseItem { MatchingStatus = "disable", Cameras = new List<CameraSectionItem>() }
                : JsonConvert.DeserializeObject<SectionOCRGetResponseItem>(JsonConvert.SerializeObject(source));
            item.matchingListId = null;
            item.MatchingName = name;
            return item;
        }

        protected override string GetName(SectionOCRGetResponseItem item) => item.MatchingName;
        protected override string GetMatchingListId(SectionOCRGetResponseItem item) => item.matchingListId;

        protected override SetMatchingRequests CreateSetRequest(SectionOCRGetResponseItem item)
        {
            return new SetMatchingRequests
            {
                SectionOCR = new SectionOCRSetRequest
                {
                    Cameras = item.Cameras,
                    MatchingListId = item.matchingListId,
                    MatchingListName = item.MatchingName,
                    ExpireDate = item.ExpireDate,
                    DeleteType = item.DeleteType,
                    Remarks = item.Remarks,
                    MatchingStatus = item.MatchingStatus,
                    MatchingType = item.MatchingType,
                    TargetGroupList = item.TargetGroups,
                    MatchingRule = item.MatchingRule
                }
            };
        }

        protected override void OnItemSaved(SectionOCRGetResponseItem item, SetMatchingRequests request, string matchingListId)
        {
            item.matchingListId = matchingListId ?? item.matchingListId;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GroupViewModel?.Dispose();
                GroupViewModel = null;
            }
            base.Dispose(disposing);
        }
    }
}
