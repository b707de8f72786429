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
    public class PeoplewatchlistViewModel : WatchlistViewModelBase<PeopleWatchlistItem>
    {
        private PeopleWatchlistItem _PeopleItemSelected;
        private NewRegistrationViewModel _RegistrationViewModel;
        private RelationThumbnailParam _RelationThumbnailParam;
        private ImageSource _ImagePeopleThumbnail;
        private bool _HasImagePeopleThumbnail;
        private bool _IsEnableMatching;
        private bool _IsColorImageOnly;
        private bool _IsCheckedExpiredDate;
        // Set while the flags are filled from a newly selected item, so that is not taken as an edit.
        private bool _IsLoadingItem;

        public PeoplewatchlistViewModel(List<string> serverList) : base(serverList)
        {
        }

        protected override string Section => Constants.SystemType.People.ToString().ToLower();
        protected override Constants.SystemType CameraSupportedType => Constants.SystemType.People;
        protected override Constants.PluginWorkspaceType WorkspaceType => Constants.PluginWorkspaceType.PeopleWatchlistMenu;
        protected override string NamePrefix => Resources.SuspiciousPeopleWatchlistName;

        public ObservableCollection<PeopleWatchlistItem> PeopleItems => WatchlistItems;
        public ObservableCollection<string> AIServers => AIServerList;
        public CameraSearchViewModel CameraPeopleWatchlistModel => CameraWatchlistModel;

        public string AIServerSelected
        {
            get => AIServerSelectedItem;
            set => AIServerSelectedItem = value;
        }

        public PeopleWatchlistItem PeopleItemSelected
        {
            get => _PeopleItemSelected;
            set
            {
                _PeopleItemSelected = value;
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

        public ImageSource ImagePeopleThumbnail
        {
            get => _ImagePeopleThumbnail;
            set { _ImagePeopleThumbnail = value; OnPropertyChanged(); }
        }

        public bool HasImagePeopleThumbnail
        {
            get => _HasImagePeopleThumbnail;
            set { _HasImagePeopleThumbnail = value; OnPropertyChanged(); }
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

        public Task GetPeopleMatchingFromServer() => LoadWatchlistFromServerAsync();

        /// <summary>True when the selected item has any body attribute set.</summary>
        public bool HasFeatureItemSelected()
        {
            var item = PeopleItemSelected;
            if (item == null)
                return false;
            var values = new[] { item.Gender, item.Age, item.HairStyle, item.HatType, item.UpperGarment, item.LowerGarment, item.Sunglasses, item.FaceMask, item.Bag, item.BagColor, item.Beard };
            var lists = new[] { item.HairColors, item.UpperColors, item.LowerColors, item.ShoesColors };
            return values.Any(a => !string.IsNullOrEmpty(a)) || lists.Any(a => a != null && a.Any());
        }

        /// <summary>
        /// Clears the photo and the attributes of the item and turns its matching off; with
        /// <paramref name="isDeleteItem"/> the item is removed as well.
        /// </summary>
        public void DeselectAllFeatureItem(PeopleWatchlistItem item, bool isDeleteItem)
        {
            if (item == null)
                return;
            SetAttributes(item, new PeopleAttributeResponseItem());
            item.DirectionItems = new List<string>();
            item.Base64ItemPeoplewatchlist = null;
            item.ThumbnailKey = null;
            MarkEdited(item);
            if (ReferenceEquals(item, PeopleItemSelected))
            {
                ImagePeopleThumbnail = null;
                HasImagePeopleThumbnail = false;
                RelationThumbnailParam = null;
                IsEnableMatching = false;
            }
            if (isDeleteItem)
            {
                RemoveItem(item);
                if (ReferenceEquals(item, PeopleItemSelected))
                    PeopleItemSelected = null;
            }
        }

        /// <summary>
        /// Puts the photo on the selected item (a new item when none is selected) and takes its
        /// body attributes from the first server that analyses it.
        /// </summary>
        public void SetAttributeThumbnailItem(PeopleRelationThumbnailItem relationThumbnailItem)
        {
            try
            {
                if (relationThumbnailItem == null)
                    return;
                var item = PeopleItemSelected ?? AddOrCopyItem(null);
                if (item == null)
                    return;
                if (PeopleItemSelected == null)
                    PeopleItemSelected = item;
                item.Base64ItemPeoplewatchlist = relationThumbnailItem.Base64RelationThumbnaiItem;
                item.ThumbnailKey = null;
                MarkEdited(item);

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
                foreach (var server in AIServerList)
                {
                    var response = SendRequest(API.GetPeopleAttributeThumbnail, request, server,
                        () => RequestApi.GetInstance().GetPeopleAttributeThumbnail(request, server));
                    if (IsSuccess(response?.StatusBody?.Status) && response.ResultBody != null)
                    {
                        SetAttributes(item, response.ResultBody);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private static void SetAttributes(PeopleWatchlistItem item, PeopleAttributeResponseItem attributes)
        {
            item.Gender = attributes.Gender;
            item.Age = attributes.Age;
            item.HairStyle = attributes.HairStyle;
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
            if (values != null && values.Any())
                return new List<string>(values);
            return string.IsNullOrEmpty(value) ? new List<string>() : new List<string> { value };
        }

        private void LoadSelectedItem()
        {
            var item = PeopleItemSelected;
            _IsLoadingItem = true;
            IsEnableMatching = item != null && "enable".Equals(item.MatchingStatus);
            IsColorImageOnly = item != null && Constants.ColorImageOnlyParameter.color.ToString().Equals(item.DayNight);
            IsCheckedExpiredDate = item != null && item.IsExpiredDateItem;
            _IsLoadingItem = false;

            ImagePeopleThumbnail = null;
            HasImagePeopleThumbnail = false;
            if (item == null)
                return;
            if (string.IsNullOrEmpty(item.Base64ItemPeoplewatchlist) && !string.IsNullOrEmpty(item.ThumbnailKey))
                item.Base64ItemPeoplewatchlist = ResponseWrapper.GetThumbnailImageToBase64(item.ThumbnailKey, item.MultiAIServerName);
            ImagePeopleThumbnail = BaseViewModel.Base64ToImage(item.Base64ItemPeoplewatchlist);
            HasImagePeopleThumbnail = ImagePeopleThumbnail != null;
        }

        private void EditSelected(Action<PeopleWatchlistItem> change)
        {
            if (_IsLoadingItem || PeopleItemSelected == null)
                return;
            change(PeopleItemSelected);
            MarkEdited(PeopleItemSelected);
        }

        private void MarkEdited(PeopleWatchlistItem item)
        {
            item.IsEdited = true;
            IsChangedData = true;
        }

        protected override void OnServerChanged(string serverName)
        {
            OnPropertyChanged(nameof(AIServerSelected));
        }

        protected override List<PeopleWatchlistItem> RequestWatchlist(string serverName)
        {
            var request = CreateGetRequest();
            var response = SendRequest(API.GetPeopleWatchlist, request, serverName,
                () => RequestApi.GetInstance().GetPeopleWatchlist(request, serverName));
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
                WatchlistCameras = (a.Cameras ?? new List<CameraSectionItem>()).Select(c => new WatchlistCameraItem
                {
                    CameraId = c.CameraId,
                    ServerId = c.ServerId,
                    MultiAIServerName = serverName
                }).ToList()
            }).ToList();
        }

        protected override PeopleWatchlistItem CreateItem(PeopleWatchlistItem source, string serverName, string name)
        {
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
                item.Base64ItemPeoplewatchlist = string.IsNullOrEmpty(source.Base64ItemPeoplewatchlist) && !string.IsNullOrEmpty(source.ThumbnailKey)
                    ? ResponseWrapper.GetThumbnailImageToBase64(source.ThumbnailKey, source.MultiAIServerName)
                    : source.Base64ItemPeoplewatchlist;
                item.Gender = source.Gender;
                item.Age = source.Age;
                item.HairStyle = source.HairStyle;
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
                item.DirectionItems = new List<string>(source.DirectionItems ?? new List<string>());
                item.WatchlistCameras = new List<WatchlistCameraItem>(source.WatchlistCameras ?? new List<WatchlistCameraItem>());
            }
            return item;
        }

        protected override string GetName(PeopleWatchlistItem item) => item.MatchingListName;
        protected override string GetMatchingListId(PeopleWatchlistItem item) => item.MatchingListId;
        protected override bool IsEdited(PeopleWatchlistItem item) => item.IsEdited;

        protected override SetMatchingRequests CreateSetRequest(PeopleWatchlistItem item)
        {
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
                    Cameras = (item.WatchlistCameras ?? new List<WatchlistCameraItem>()).Select(c => new CameraSectionItem { CameraId = c.CameraId, ServerId = c.ServerId }).ToList(),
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
            item.MatchingListId = matchingListId ?? request.SectionPeople.MatchingListId;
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
                _PeopleItemSelected = null;
            }
            base.Dispose(disposing);
        }
    }
}
