using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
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
    public class VehicleWatchlistViewModel : WatchlistViewModelBase<VehicleWatchlistItem>
    {
        private VehicleWatchlistItem _VehicleItemSelected;
        private NewRegistrationViewModel _RegistrationViewModel;
        private RelationThumbnailParam _RelationThumbnailParam;
        private ImageSource _ImageVehicleThumbnail;
        private bool _HasImageVehicleThumbnail;
        private bool _IsEnableMatching;
        private bool _IsColorImageOnly;
        private bool _IsCheckedExpiredDate;
        // Set while the flags are filled from a newly selected item, so that is not taken as an edit.
        private bool _IsLoadingItem;

        public VehicleWatchlistViewModel(List<string> serverList) : base(serverList)
        {
        }

        protected override string Section => Constants.SystemType.Vehicle.ToString().ToLower();
        protected override Constants.SystemType CameraSupportedType => Constants.SystemType.Vehicle;
        protected override Constants.PluginWorkspaceType WorkspaceType => Constants.PluginWorkspaceType.VehicleWatchlistMenu;
        protected override string NamePrefix => Resources.SuspiciousVehicleWatchlistName;

        public ObservableCollection<VehicleWatchlistItem> VehicleWatchlistItems => WatchlistItems;
        public CameraSearchViewModel CameraVehicleWatchlistModel => CameraWatchlistModel;

        public VehicleWatchlistItem VehicleItemSelected
        {
            get => _VehicleItemSelected;
            set
            {
                _VehicleItemSelected = value;
                OnPropertyChanged();
                LoadSelectedItem();
            }
        }

        public NewRegistrationViewModel RegistrationViewModel
        {
            get => _RegistrationViewModel;
            set { _RegistrationViewModel = value; OnPropertyChanged(); }
        }

        public RelationThumbnailParam RelationThumbnailParam
        {
            get => _RelationThumbnailParam;
            set { _RelationThumbnailParam = value; OnPropertyChanged(); }
        }

        public ImageSource ImageVehicleThumbnail
        {
            get => _ImageVehicleThumbnail;
            set { _ImageVehicleThumbnail = value; OnPropertyChanged(); }
        }

        public bool HasImageVehicleThumbnail
        {
            get => _HasImageVehicleThumbnail;
            set { _HasImageVehicleThumbnail = value; OnPropertyChanged(); }
        }

        public bool IsEnableMatching
        {
            get => _IsEnableMatching;
            set
            {
                _IsEnableMatching = value;
                OnPropertyChanged();
                EditSelected(item => item.MatchingStatus = value ? "enable" : "disable");
            }
        }

        public bool IsColorImageOnly
        {
            get => _IsColorImageOnly;
            set
            {
                _IsColorImageOnly = value;
                OnPropertyChanged();
                EditSelected(item => item.DayNight = value ? Constants.ColorImageOnlyParameter.color.ToString() : null);
            }
        }

        public bool IsCheckedExpiredDate
        {
            get => _IsCheckedExpiredDate;
            set
            {
                _IsCheckedExpiredDate = value;
                OnPropertyChanged();
                EditSelected(item => item.IsExpiredDateItem = value);
            }
        }

        public Task GetVehicleMatchingFromServer() => LoadWatchlistFromServerAsync();

        public void AddOrCopyWatchlistItem(VehicleWatchlistItem item)
        {
            VehicleItemSelected = AddOrCopyItem(item);
        }

        public void RemoveVehicleWachlistItem(VehicleWatchlistItem item)
        {
            RemoveItem(item);
            if (ReferenceEquals(item, VehicleItemSelected))
                VehicleItemSelected = null;
        }

        /// <summary>
        /// Clears the photo and the attributes of the item and turns its matching off; with
        /// <paramref name="isDeleteItem"/> the item is removed as well.
        /// </summary>
        public void DeselectAllFeatureItem(VehicleWatchlistItem item, bool isDeleteItem)
        {
            if (item == null)
                return;
            item.VehicleType = null;
            item.VehicleColor = null;
            item.ExcludeVehicleColorSelect = null;
            item.DirectionItems = new List<string>();
            item.Base64ItemVehicleWatchlist = null;
            item.ThumbnailKey = null;
            MarkEdited(item);
            if (ReferenceEquals(item, VehicleItemSelected))
            {
                ImageVehicleThumbnail = null;
                HasImageVehicleThumbnail = false;
                RelationThumbnailParam = null;
                IsEnableMatching = false;
            }
            if (isDeleteItem)
                RemoveVehicleWachlistItem(item);
        }

        /// <summary>
        /// Puts the photo on the selected item (a new item when none is selected) and takes its
        /// vehicle type and colour from the first server that analyses it.
        /// </summary>
        public void SetAttributeThumbnailItem(VehicleRelationThumbnailItem relationThumbnailItem)
        {
            try
            {
                if (relationThumbnailItem == null)
                    return;
                var item = VehicleItemSelected ?? AddOrCopyItem(null);
                if (item == null)
                    return;
                if (VehicleItemSelected == null)
                    VehicleItemSelected = item;
                item.Base64ItemVehicleWatchlist = relationThumbnailItem.Base64RelationThumbnaiItem;
                item.ThumbnailKey = null;
                MarkEdited(item);

                var request = new ThumbnailAttributeRequest
                {
                    RequestType = "vehicle",
                    Base64Image = relationThumbnailItem.Base64RelationThumbnaiItem,
                    CoordinateX = "0",
                    CoordinateY = "0",
                    Width = relationThumbnailItem.Vehicle1Width,
                    Height = relationThumbnailItem.Vehicle1Height
                };
                foreach (var server in AIServerList)
                {
                    var response = SendRequest(API.GetVehicleAttributeThumbnail, request, server,
                        () => RequestApi.GetInstance().GetVehicleAttributeThumbnail(request, server));
                    if (IsSuccess(response?.StatusBody?.Status) && response.ResultBody != null)
                    {
                        item.VehicleType = response.ResultBody.VehicleType;
                        item.VehicleColor = response.ResultBody.VehicleColors != null && response.ResultBody.VehicleColors.Any()
                            ? string.Join(",", response.ResultBody.VehicleColors)
                            : response.ResultBody.VehicleColor;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void LoadSelectedItem()
        {
            var item = VehicleItemSelected;
            _IsLoadingItem = true;
            IsEnableMatching = item != null && "enable".Equals(item.MatchingStatus);
            IsColorImageOnly = item != null && Constants.ColorImageOnlyParameter.color.ToString().Equals(item.DayNight);
            IsCheckedExpiredDate = item != null && item.IsExpiredDateItem;
            _IsLoadingItem = false;

            ImageVehicleThumbnail = null;
            HasImageVehicleThumbnail = false;
            if (item == null)
                return;
            if (string.IsNullOrEmpty(item.Base64ItemVehicleWatchlist) && !string.IsNullOrEmpty(item.ThumbnailKey))
                item.Base64ItemVehicleWatchlist = ResponseWrapper.GetThumbnailImageToBase64(item.ThumbnailKey, item.MultiAIServerName);
            ImageVehicleThumbnail = BaseViewModel.Base64ToImage(item.Base64ItemVehicleWatchlist);
            HasImageVehicleThumbnail = ImageVehicleThumbnail != null;
        }

        private void EditSelected(Action<VehicleWatchlistItem> change)
        {
            if (_IsLoadingItem || VehicleItemSelected == null)
                return;
            change(VehicleItemSelected);
            MarkEdited(VehicleItemSelected);
        }

        private void MarkEdited(VehicleWatchlistItem item)
        {
            item.IsEdited = true;
            IsChangedData = true;
        }

        protected override List<VehicleWatchlistItem> RequestWatchlist(string serverName)
        {
            var request = CreateGetRequest();
            var response = SendRequest(API.GetVehicleWatchlist, request, serverName,
                () => RequestApi.GetInstance().GetVehicleWatchlist(request, serverName));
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
                WatchlistCameras = (a.Cameras ?? new List<CameraSectionItem>()).Select(c => new WatchlistCameraItem
                {
                    CameraId = c.CameraId,
                    ServerId = c.ServerId,
                    MultiAIServerName = serverName
                }).ToList()
            }).ToList();
        }

        protected override VehicleWatchlistItem CreateItem(VehicleWatchlistItem source, string serverName, string name)
        {
            var item = new VehicleWatchlistItem
            {
                MatchingListName = name,
                VehicleWatchlistName = name,
                MatchingStatus = "disable",
                MultiAIServerName = serverName,
                IsEdited = true
            };
            if (source != null)
            {
                item.ExpireDate = source.ExpireDate;
                item.IsExpiredDateItem = source.IsExpiredDateItem;
                item.DeleteType = source.DeleteType;
                item.MatchingStatus = source.MatchingStatus;
                item.Similarity = source.Similarity;
                item.Remarks = source.Remarks;
                item.Base64ItemVehicleWatchlist = string.IsNullOrEmpty(source.Base64ItemVehicleWatchlist) && !string.IsNullOrEmpty(source.ThumbnailKey)
                    ? ResponseWrapper.GetThumbnailImageToBase64(source.ThumbnailKey, source.MultiAIServerName)
                    : source.Base64ItemVehicleWatchlist;
                item.VehicleType = source.VehicleType;
                item.VehicleColor = source.VehicleColor;
                item.ExcludeVehicleColorSelect = source.ExcludeVehicleColorSelect;
                item.DirectionItems = new List<string>(source.DirectionItems ?? new List<string>());
                item.DayNight = source.DayNight;
                item.WatchlistCameras = new List<WatchlistCameraItem>(source.WatchlistCameras ?? new List<WatchlistCameraItem>());
            }
            return item;
        }

        protected override string GetName(VehicleWatchlistItem item) => item.MatchingListName;
        protected override string GetMatchingListId(VehicleWatchlistItem item) => item.MatchingListId;
        protected override bool IsEdited(VehicleWatchlistItem item) => item.IsEdited;

        protected override SetMatchingRequests CreateSetRequest(VehicleWatchlistItem item)
        {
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
                    Cameras = (item.WatchlistCameras ?? new List<WatchlistCameraItem>()).Select(c => new CameraSectionItem { CameraId = c.CameraId, ServerId = c.ServerId }).ToList(),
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
            item.MatchingListId = matchingListId ?? request.SectionVehicle.MatchingListId;
            item.IsEdited = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RegistrationViewModel?.Dispose();
                RegistrationViewModel = null;
                RelationThumbnailParam?.Dispose();
                RelationThumbnailParam = null;
                _VehicleItemSelected = null;
            }
            base.Dispose(disposing);
        }
    }
}
