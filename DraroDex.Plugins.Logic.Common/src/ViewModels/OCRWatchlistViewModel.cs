/*
 * Manages the OCR watch lists of each AI server on top of the group watch-list base, using the
 * server's response item itself as the list item. The base is set up with the Genesis system type,
 * while the code groups are made as SmartOCR ones and are loaded again on every change of server.
 * Loaded entries are returned as they are, and CreateItem names new or copied ones.
 * CreateSetRequest copies an entry into a SectionOCR set request together with its id, and
 * OnItemSaved records the id that comes back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// OCR tab of the watch-list set-up: the OCR watch lists of each AI server and the code groups
    /// of the selected server, which the code list opened from here uses.
    /// </summary>
    public class OCRWatchlistViewModel : GroupWatchlistViewModelBase<SectionOCRGetResponseItem, OCRGroupViewModel>
    {
        /// <summary>
        /// Starts true, so the watch-list panel is shown at first.
        /// </summary>
        private bool _IsOCRWatchlistPanel = true;

        public OCRWatchlistViewModel(List<string> serverList)
            : base(serverList, Constants.SystemType.Genesis, Constants.PluginWorkspaceType.OCRWatchlistMenu)
        {
        }

        protected override string NamePrefix => Resources.SuspiciousOCRWatchlistName;

        public CameraSearchViewModel CameraOCRWatchlistModel => CameraWatchlistModel;

        /// <summary>False while the code list covers the watch-list panel.</summary>
        public bool IsOCRWatchlistPanel
        {
            get => _IsOCRWatchlistPanel;
            set { _IsOCRWatchlistPanel = value; OnPropertyChanged(); }
        }

        public Task GetOCRMatchingFromServer() => LoadWatchlistFromServerAsync();

        /// <summary>The code groups follow the selected server, loaded or not.</summary>
        protected override void OnServerChanged(string serverName)
        {
            // The base handler is not called; a server change only loads the groups of the new
            // server.
            LoadGroups(serverName);
        }

        // The group window opened from the code list manages these groups as SmartOCR ones.
        protected override OCRGroupViewModel CreateGroupViewModel(string serverName)
        {
            return new OCRGroupViewModel(serverName, Constants.SystemType.SmartOCR.ToString());
        }

        protected override List<SectionOCRGetResponseItem> RequestWatchlist(string serverName)
        {
            // Returns null when the response, its body or its list is missing; otherwise the
            // entries themselves are returned.
            return RequestMatchingLists(API.GetOCRWatchlist, serverName, (request, server) => RequestApi.GetInstance().GetOCRWatchlist(request, server))?.ResultBody?.MatchingList;
        }

        protected override SectionOCRGetResponseItem CreateItem(SectionOCRGetResponseItem source, string serverName, string name)
        {
            // With no source, the item gets an empty camera list; the given name always replaces
            // the source's name.
            var item = NewOrCopy(source);
            if (source == null)
                item.Cameras = new List<CameraSectionItem>();
            item.MatchingName = name;
            return item;
        }

        protected override string GetName(SectionOCRGetResponseItem item) => item.MatchingName;
        protected override string GetMatchingListId(SectionOCRGetResponseItem item) => item.matchingListId;

        protected override SetMatchingRequests CreateSetRequest(SectionOCRGetResponseItem item)
        {
            // Unlike the LPR request, this one carries the list id, and the name goes under
            // MatchingListName.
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
            // Keeps the old id when the save returns none.
            item.matchingListId = matchingListId ?? item.matchingListId;
        }
    }
}
