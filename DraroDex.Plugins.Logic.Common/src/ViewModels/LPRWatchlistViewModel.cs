/*
 * Manages the LPR watch lists of each AI server on top of the group watch-list base, using the
 * server's response item itself as the list item. RequestWatchlist hands back the server's entries
 * unchanged, and CreateItem names a new or copied entry. CreateSetRequest copies every field of an
 * entry into a SectionLPR set request, and OnItemSaved stores the id that the save returned.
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
    /// LPR tab of the watch-list set-up: the LPR watch lists of each AI server and the licence
    /// plate groups of the selected server, which the licence plate list opened from here uses.
    /// </summary>
    public class LPRWatchlistViewModel : GroupWatchlistViewModelBase<SectionLPRGetResponseItem, LPRGroupViewModel>
    {
        /// <summary>
        /// Starts true, so the watch-list panel is shown at first.
        /// </summary>
        private bool _IsLPRWatchlistPanel = true;
        /// <summary>
        /// Starts false; the setter only stores the value and raises the change.
        /// </summary>
        private bool _IsDetectVehicleAppearance;

        public LPRWatchlistViewModel(List<string> serverList)
            : base(serverList, Constants.SystemType.LPR, Constants.PluginWorkspaceType.LPRWatchlistMenu)
        {
        }

        protected override string NamePrefix => Resources.SuspiciousLPRWatchlistName;

        public CameraSearchViewModel CameraLPRWatchlistModel => CameraWatchlistModel;

        /// <summary>False while the licence plate list covers the watch-list panel.</summary>
        public bool IsLPRWatchlistPanel
        {
            get => _IsLPRWatchlistPanel;
            set { _IsLPRWatchlistPanel = value; OnPropertyChanged(); }
        }

        /// <summary>Whether the vehicle appearance (type, colour, brand) is part of these lists.</summary>
        public bool IsDetectVehicleAppearance
        {
            get => _IsDetectVehicleAppearance;
            set { _IsDetectVehicleAppearance = value; OnPropertyChanged(); }
        }

        public Task GetLPRMatchingFromServer() => LoadWatchlistFromServerAsync();

        /// <summary>The licence plate groups of a server.</summary>
        protected override LPRGroupViewModel CreateGroupViewModel(string serverName)
        {
            // Passes the system type's text as it is, with no change of case.
            return new LPRGroupViewModel(serverName, Constants.SystemType.LPR.ToString());
        }

        protected override List<SectionLPRGetResponseItem> RequestWatchlist(string serverName)
        {
            // Returns null when the response, its body or its list is missing; otherwise the
            // server's entries themselves become the list items.
            return RequestMatchingLists(API.GetLPRWatchlist, serverName, (request, server) => RequestApi.GetInstance().GetLPRWatchlist(request, server))?.ResultBody?.MatchingList;
        }

        protected override SectionLPRGetResponseItem CreateItem(SectionLPRGetResponseItem source, string serverName, string name)
        {
            // When there is no source, the item gets an empty camera list; in both cases the given
            // name replaces any name taken from the source.
            var item = NewOrCopy(source);
            if (source == null)
                item.Cameras = new List<CameraSectionItem>();
            item.MatchingName = name;
            return item;
        }

        protected override string GetName(SectionLPRGetResponseItem item) => item.MatchingName;
        protected override string GetMatchingListId(SectionLPRGetResponseItem item) => item.matchingListId;

        protected override SetMatchingRequests CreateSetRequest(SectionLPRGetResponseItem item)
        {
            // The item's fields go across one for one, including its own camera and group lists;
            // the expiry date is sent as the item holds it.
            return new SetMatchingRequests
            {
                SectionLPR = new SectionLPRSetRequest
                {
                    Cameras = item.Cameras,
                    MatchingName = item.MatchingName,
                    MatchingStatus = item.MatchingStatus,
                    MatchingRule = item.MatchingRule,
                    CountryCode = item.CountryCode,
                    Remarks = item.Remarks,
                    ExpireDate = item.ExpireDate,
                    DeleteType = item.DeleteType,
                    MatchingType = item.MatchingType,
                    TargetGroupList = item.TargetGroups,
                    IssuingEntity = item.IssuingEntity,
                    VehicleType = item.VehicleType,
                    VehicleColor = item.VehicleColor,
                    VehicleBrand = item.VehicleBrand,
                    VehicleModel = item.VehicleModel,
                    Direction = item.Direction,
                    DayNight = item.DayNight
                }
            };
        }

        protected override void OnItemSaved(SectionLPRGetResponseItem item, SetMatchingRequests request, string matchingListId)
        {
            // Stores the id returned by the save on the item.
            item.matchingListId = matchingListId;
        }
    }
}
