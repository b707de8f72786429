using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Shared part of the vehicle, people, LPR, OCR and container watch-list tabs: the AI servers
    /// offered, the watch lists (matching lists) each server holds, the camera selection for the
    /// chosen server, and the additions, edits and removals kept until they are saved.
    /// </summary>
    public abstract class WatchlistViewModelBase<TItem> : ViewModelBase, IDisposable where TItem : class
    {
        private readonly ConcurrentDictionary<string, List<TItem>> _WatchlistByServer = new ConcurrentDictionary<string, List<TItem>>();
        private readonly List<KeyValuePair<string, TItem>> _RemovedItems = new List<KeyValuePair<string, TItem>>();
        private ObservableCollection<string> _AIServerList;
        private readonly ObservableCollection<TItem> _WatchlistItems = new ObservableCollection<TItem>();
        private string _AIServerSelectedItem;
        private CameraSearchViewModel _CameraWatchlistModel;
        private bool _IsLoadingProgress;
        private bool _IsChangedData;
        private bool _DisposedValue;

        public event LicensePlateListViewModel.OnHandleGetCameraSearchViewModelEventHandler OnHandleGetCameraSearchViewModel;
        public event Action OnHandleUpdateCameraSearchDataContext;

        protected WatchlistViewModelBase(List<string> serverList, Constants.SystemType cameraSupportedType, Constants.PluginWorkspaceType workspaceType)
        {
            CameraSupportedType = cameraSupportedType;
            WorkspaceType = workspaceType;
            _AIServerList = new ObservableCollection<string>((serverList ?? new List<string>()).Distinct().OrderBy(a => a.Trim().ToLower()));
            SaveCommand = new RelayCommand<object>(param => IsChangedData, param => SaveDataChanged());
            CancelCommand = new RelayCommand<object>(param => true, async param => await LoadWatchlistFromServerAsync());
            NewRegistrationCommand = new RelayCommand<object>(param => !string.IsNullOrEmpty(AIServerSelectedItem), param => AddOrCopyItem(null));
        }

        #region Type specific

        /// <summary>The section name the server uses for these lists ("vehicle", "people", …): the system type in lower case.</summary>
        protected string Section => CameraSupportedType.ToString().ToLower();
        protected Constants.SystemType CameraSupportedType { get; }
        protected Constants.PluginWorkspaceType WorkspaceType { get; }
        protected abstract List<TItem> RequestWatchlist(string serverName);
        /// <summary>Prefix of the names proposed for new lists ("Suspicious vehicle 01", …).</summary>
        protected abstract string NamePrefix { get; }
        /// <summary>A new item for the server, copied from <paramref name="source"/> when it is given.</summary>
        protected abstract TItem CreateItem(TItem source, string serverName, string name);
        protected abstract string GetName(TItem item);
        protected abstract string GetMatchingListId(TItem item);
        protected virtual bool IsEdited(TItem item) => false;
        protected abstract SetMatchingRequests CreateSetRequest(TItem item);

        #endregion

        #region Properties

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand NewRegistrationCommand { get; }

        public ObservableCollection<string> AIServerList
        {
            get => _AIServerList;
            set { _AIServerList = value; OnPropertyChanged(); }
        }

        /// <summary>Choosing a server shows its watch lists and rebuilds the camera selection for it.</summary>
        public string AIServerSelectedItem
        {
            get => _AIServerSelectedItem;
            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged();
                OnServerSelectionChanged(value);
            }
        }

        /// <summary>The watch lists of the selected server.</summary>
        public ObservableCollection<TItem> WatchlistItems => _WatchlistItems;

        protected CameraSearchViewModel CameraWatchlistModel
        {
            get => _CameraWatchlistModel;
            set { _CameraWatchlistModel = value; OnPropertyChanged(); }
        }

        public bool IsLoadingProgress
        {
            get => _IsLoadingProgress;
            set { _IsLoadingProgress = value; OnPropertyChanged(); }
        }

        /// <summary>True while additions, edits or removals wait to be saved.</summary>
        public bool IsChangedData
        {
            get => _IsChangedData;
            set { _IsChangedData = value; OnPropertyChanged(); }
        }

        public bool StopParentScrollCameraList { get; set; }
        public bool StopParentScrollMapList { get; set; }
        public bool StopParentScrollMapContainer { get; set; }

        #endregion

        #region Methods

        /// <summary>Keeps the selected server if it is offered, otherwise selects the first one.</summary>
        public void OpenDefaultAIServerSelected()
        {
            if (AIServerList == null || !AIServerList.Any())
                return;
            AIServerSelectedItem = AIServerList.Contains(AIServerSelectedItem) ? AIServerSelectedItem : AIServerList.First();
        }

        /// <summary>Reads the watch lists of every offered server; pending changes are dropped.</summary>
        protected async Task LoadWatchlistFromServerAsync()
        {
            var servers = AIServerList.ToList();
            await Task.Run(() =>
            {
                foreach (var serverName in servers)
                {
                    _WatchlistByServer[serverName] = RequestWatchlist(serverName) ?? new List<TItem>();
                }
            });
            _RemovedItems.Clear();
            IsChangedData = false;
            ShowServerItems(AIServerSelectedItem);
        }

        protected TItem AddOrCopyItem(TItem source)
        {
            if (string.IsNullOrEmpty(AIServerSelectedItem))
                return null;
            var item = CreateItem(source, AIServerSelectedItem, NextWatchlistName());
            _WatchlistByServer.GetOrAdd(AIServerSelectedItem, _ => new List<TItem>()).Add(item);
            WatchlistItems.Add(item);
            IsChangedData = true;
            return item;
        }

        /// <summary>Takes the item off the list; one that exists on the server is deleted there on save.</summary>
        protected void RemoveItem(TItem item)
        {
            if (item == null || string.IsNullOrEmpty(AIServerSelectedItem))
                return;
            WatchlistItems.Remove(item);
            if (_WatchlistByServer.TryGetValue(AIServerSelectedItem, out var items))
                items.Remove(item);
            if (!string.IsNullOrEmpty(GetMatchingListId(item)))
                _RemovedItems.Add(new KeyValuePair<string, TItem>(AIServerSelectedItem, item));
            IsChangedData = true;
        }

        /// <summary>
        /// Deletes the removed lists, creates the new ones and updates the edited ones on their
        /// servers. The changes stay pending when any request fails.
        /// </summary>
        public bool SaveDataChanged()
        {
            var isSuccess = true;
            try
            {
                foreach (var removed in _RemovedItems.ToList())
                {
                    var id = GetMatchingListId(removed.Value);
                    var response = SendRequest(API.DeleteMatchingList, null, removed.Key,
                        () => RequestApi.GetInstance().DeleteMatchingList(Section, id, removed.Key), id, Section);
                    if (IsSuccess(response?.StatusBody?.Status))
                        _RemovedItems.Remove(removed);
                    else
                        isSuccess = false;
                }

                foreach (var server in _WatchlistByServer)
                {
                    foreach (var item in server.Value.Where(a => string.IsNullOrEmpty(GetMatchingListId(a)) || IsEdited(a)).ToList())
                    {
                        var request = CreateSetRequest(item);
                        var id = GetMatchingListId(item);
                        var response = string.IsNullOrEmpty(id)
                            ? SendRequest(API.SetMatchingList, request, server.Key, () => RequestApi.GetInstance().SetMatchingList(request, server.Key))
                            : SendRequest(API.UpdateMatchingList, request, server.Key, () => RequestApi.GetInstance().UpdateMatchingList(request, id, server.Key), id);
                        if (IsSuccess(response?.StatusBody?.Status))
                            OnItemSaved(item, request, response.ResultBody?.MatchingListID);
                        else
                            isSuccess = false;
                    }
                }
                IsChangedData = !isSuccess;
                // A full success re-reads the lists, so they show what the servers now hold.
                if (isSuccess)
                    _ = LoadWatchlistFromServerAsync();
            }
            catch (Exception ex)
            {
                isSuccess = false;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            MessageBoxHub.ShowDialog(isSuccess ? Resources.DisplayTextSaveSuccess : Resources.DisplayTextSaveFailure, string.Empty, Constants.MessageLayoutType.OKLayout, null, !isSuccess);
            return isSuccess;
        }

        /// <summary>Stores the id of a new list (the server's, else the one sent) and clears its edited mark.</summary>
        protected abstract void OnItemSaved(TItem item, SetMatchingRequests request, string matchingListId);

        /// <summary>The first "prefix NN" not taken on the selected server, counting on from the list size.</summary>
        protected string NextWatchlistName()
        {
            var names = new HashSet<string>(WatchlistItems.Select(GetName).Where(a => a != null));
            var index = WatchlistItems.Count;
            string name;
            do
            {
                name = $"{NamePrefix} {(++index).ToString().PadLeft(2, '0')}";
            } while (names.Contains(name));
            return name;
        }

        /// <summary>
        /// Sends a request as a message through the host relay when the setting selects it,
        /// otherwise calls the server directly. Null when no answer came.
        /// </summary>
        protected static TResponse SendRequest<TResponse>(string apiName, object request, string serverName, Func<TResponse> direct, string matchingListId = null, string appType = null) where TResponse : class
        {
            if (Utilities.GetNetworkCommunicationMode() != Constants.NetworkCommunicationMode.IAG)
                return direct();

            var message = new iAGMessage
            {
                MessageId = Guid.NewGuid(),
                ApiName = apiName,
                Request = request,
                ServerName = serverName,
                MatchingListId = matchingListId,
                AppType = appType
            };
            DraroDexFactory.DraroDexMessage.Add(message);
            DraroDexFactory.SendRequestTo3rdServerCB(message);
            Utilities.WaitForReceiveRespone(message);
            if (message.Response == null)
                return null;
            DraroDexFactory.DraroDexMessage.Remove(message);
            return JsonConvert.DeserializeObject<TResponse>(message.Response.ToString());
        }

        protected static bool IsSuccess(string status) => "true".Equals(status);

        /// <summary>Asks one server for its watch lists; null when no answer came.</summary>
        protected static TResponse RequestMatchingLists<TResponse>(string apiName, string serverName, Func<GetMatchingRequests, string, TResponse> direct) where TResponse : class
        {
            var request = new GetMatchingRequests();
            return SendRequest(apiName, request, serverName, () => direct(request, serverName));
        }

        /// <summary>The cameras of a list as the server sent them, marked with the server they came from.</summary>
        protected static List<WatchlistCameraItem> ToWatchlistCameras(List<CameraSectionItem> cameras, string serverName)
        {
            return (cameras ?? new List<CameraSectionItem>()).Select(c => new WatchlistCameraItem
            {
                CameraId = c.CameraId,
                ServerId = c.ServerId,
                MultiAIServerName = serverName
            }).ToList();
        }

        /// <summary>The cameras of a list as the server takes them.</summary>
        protected static List<CameraSectionItem> ToSectionCameras(List<WatchlistCameraItem> cameras)
        {
            return (cameras ?? new List<WatchlistCameraItem>()).Select(c => new CameraSectionItem { CameraId = c.CameraId, ServerId = c.ServerId }).ToList();
        }

        /// <summary>
        /// A new list that is not yet enabled, or a copy of <paramref name="source"/> made through
        /// JSON; either way without the server's id.
        /// </summary>
        protected static T NewOrCopy<T>(T source) where T : SectionGetResponse, new()
        {
            var item = source == null
                ? new T { MatchingStatus = "disable" }
                : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
            item.matchingListId = null;
            return item;
        }

        private void ShowServerItems(string serverName)
        {
            // The collection is refilled, not replaced, so views bound to it follow.
            WatchlistItems.Clear();
            if (!string.IsNullOrEmpty(serverName) && _WatchlistByServer.TryGetValue(serverName, out var items))
            {
                foreach (var item in items)
                    WatchlistItems.Add(item);
            }
        }

        private void OnServerSelectionChanged(string serverName)
        {
            try
            {
                if (string.IsNullOrEmpty(serverName))
                    return;
                CameraSearchViewModel cameraSearchModel = null;
                OnHandleGetCameraSearchViewModel?.Invoke(ref cameraSearchModel);
                if (cameraSearchModel != null)
                {
                    // A copy, so that cameras picked here do not change the caller's selection.
                    CameraWatchlistModel = (CameraSearchViewModel)Utilities.DeepCopy(cameraSearchModel);
                    CameraWatchlistModel.IsExpandMapContainer = false;
                    CameraWatchlistModel.CreateCameraSupportedList(WorkspaceType, CameraSupportedType, serverName);
                    CameraWatchlistModel.DisplaySelectedCamera(false);
                }
                OnHandleUpdateCameraSearchDataContext?.Invoke();
                ShowServerItems(serverName);
                OnServerChanged(serverName);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        protected virtual void OnServerChanged(string serverName) { }

        #endregion

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (_DisposedValue)
                return;
            if (disposing)
            {
                OnHandleGetCameraSearchViewModel = null;
                OnHandleUpdateCameraSearchDataContext = null;
                CameraWatchlistModel?.Dispose();
                CameraWatchlistModel = null;
                _WatchlistByServer.Clear();
                _RemovedItems.Clear();
                WatchlistItems.Clear();
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }

    /// <summary>
    /// Shared part of the LPR, OCR and container tabs: the groups of the selected server, which the
    /// code list opened from the tab uses.
    /// </summary>
    public abstract class GroupWatchlistViewModelBase<TItem, TGroup> : WatchlistViewModelBase<TItem>
        where TItem : class
        where TGroup : class, IDisposable
    {
        private TGroup _GroupViewModel;

        protected GroupWatchlistViewModelBase(List<string> serverList, Constants.SystemType cameraSupportedType, Constants.PluginWorkspaceType workspaceType)
            : base(serverList, cameraSupportedType, workspaceType)
        {
        }

        public TGroup GroupViewModel
        {
            get => _GroupViewModel;
            set { _GroupViewModel = value; OnPropertyChanged(); }
        }

        protected abstract TGroup CreateGroupViewModel(string serverName);

        /// <summary>Loads the groups of the selected server.</summary>
        public void GetGroups()
        {
            if (string.IsNullOrEmpty(AIServerSelectedItem))
                return;
            LoadGroups(AIServerSelectedItem);
        }

        protected void LoadGroups(string serverName)
        {
            GroupViewModel?.Dispose();
            GroupViewModel = CreateGroupViewModel(serverName);
        }

        /// <summary>Groups once loaded follow the selected server.</summary>
        protected override void OnServerChanged(string serverName)
        {
            if (GroupViewModel != null)
                GetGroups();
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

    /// <summary>
    /// Shared part of the people and vehicle tabs: the selected watch list with its photo, and its
    /// matching switch, colour-image-only and expiry flags, which edit the selected list.
    /// </summary>
    public abstract class ThumbnailWatchlistViewModelBase<TItem> : WatchlistViewModelBase<TItem> where TItem : class
    {
        // The names under which the derived class shows the selected item and its photo.
        private readonly string _SelectedItemName;
        private readonly string _ImageName;
        private readonly string _HasImageName;
        private TItem _SelectedItem;
        private NewRegistrationViewModel _RegistrationViewModel;
        private RelationThumbnailParam _RelationThumbnailParam;
        private ImageSource _ImageThumbnail;
        private bool _HasImageThumbnail;
        private bool _IsEnableMatching;
        private bool _IsColorImageOnly;
        private bool _IsCheckedExpiredDate;
        // Set while the flags are filled from a newly selected item, so that is not taken as an edit.
        private bool _IsLoadingItem;

        protected ThumbnailWatchlistViewModelBase(List<string> serverList, Constants.SystemType cameraSupportedType, Constants.PluginWorkspaceType workspaceType,
            string selectedItemName, string imageName, string hasImageName)
            : base(serverList, cameraSupportedType, workspaceType)
        {
            _SelectedItemName = selectedItemName;
            _ImageName = imageName;
            _HasImageName = hasImageName;
        }

        #region Item specific

        protected abstract string GetMatchingStatus(TItem item);
        protected abstract void SetMatchingStatus(TItem item, string value);
        protected abstract string GetDayNight(TItem item);
        protected abstract void SetDayNight(TItem item, string value);
        protected abstract bool GetIsExpiredDate(TItem item);
        protected abstract void SetIsExpiredDate(TItem item, bool value);
        protected abstract void SetEdited(TItem item);
        /// <summary>The photo of the item, kept on it once read from the server by its thumbnail key.</summary>
        protected abstract string LoadImage(TItem item);
        /// <summary>Puts a photo on the item in place of the server's thumbnail.</summary>
        protected abstract void SetImage(TItem item, string base64);
        /// <summary>Clears the attributes and directions of the item.</summary>
        protected abstract void ClearAttributes(TItem item);

        #endregion

        protected TItem SelectedItem
        {
            get => _SelectedItem;
            set
            {
                _SelectedItem = value;
                OnPropertyChanged(_SelectedItemName);
                LoadSelectedItem();
            }
        }

        protected ImageSource ImageThumbnail
        {
            get => _ImageThumbnail;
            set { _ImageThumbnail = value; OnPropertyChanged(_ImageName); }
        }

        protected bool HasImageThumbnail
        {
            get => _HasImageThumbnail;
            set { _HasImageThumbnail = value; OnPropertyChanged(_HasImageName); }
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

        public bool IsEnableMatching
        {
            get => _IsEnableMatching;
            set
            {
                _IsEnableMatching = value;
                OnPropertyChanged();
                EditSelected(item => SetMatchingStatus(item, value ? "enable" : "disable"));
            }
        }

        public bool IsColorImageOnly
        {
            get => _IsColorImageOnly;
            set
            {
                _IsColorImageOnly = value;
                OnPropertyChanged();
                EditSelected(item => SetDayNight(item, value ? Constants.ColorImageOnlyParameter.color.ToString() : null));
            }
        }

        public bool IsCheckedExpiredDate
        {
            get => _IsCheckedExpiredDate;
            set
            {
                _IsCheckedExpiredDate = value;
                OnPropertyChanged();
                EditSelected(item => SetIsExpiredDate(item, value));
            }
        }

        /// <summary>
        /// Clears the photo and the attributes of the item and turns its matching off; with
        /// <paramref name="isDeleteItem"/> the item is removed as well.
        /// </summary>
        public void DeselectAllFeatureItem(TItem item, bool isDeleteItem)
        {
            if (item == null)
                return;
            ClearAttributes(item);
            SetImage(item, null);
            MarkEdited(item);
            if (ReferenceEquals(item, SelectedItem))
            {
                ImageThumbnail = null;
                HasImageThumbnail = false;
                RelationThumbnailParam = null;
                IsEnableMatching = false;
            }
            if (isDeleteItem)
                RemoveAndDeselect(item);
        }

        protected void RemoveAndDeselect(TItem item)
        {
            RemoveItem(item);
            if (ReferenceEquals(item, SelectedItem))
                SelectedItem = null;
        }

        /// <summary>
        /// Puts the photo on the selected item (a new item when none is selected) and takes its
        /// attributes from the first server that analyses it.
        /// </summary>
        protected void SetThumbnailItem<TResponse, TResult>(string base64, ThumbnailAttributeRequest request, string apiName,
            Func<ThumbnailAttributeRequest, string, TResponse> direct, Action<TItem, TResult> setAttributes,
            [CallerMemberName] string caller = null) where TResponse : DefaultResponse<TResult>
        {
            try
            {
                var item = SelectedItem ?? AddOrCopyItem(null);
                if (item == null)
                    return;
                if (SelectedItem == null)
                    SelectedItem = item;
                SetImage(item, base64);
                MarkEdited(item);

                foreach (var server in AIServerList)
                {
                    var response = SendRequest(apiName, request, server, () => direct(request, server));
                    if (IsSuccess(response?.StatusBody?.Status) && response.ResultBody != null)
                    {
                        setAttributes(item, response.ResultBody);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, caller);
            }
        }

        /// <summary>The photo given, else the one read from the server by the thumbnail key.</summary>
        protected static string ImageOf(string base64, string thumbnailKey, string serverName)
        {
            return string.IsNullOrEmpty(base64) && !string.IsNullOrEmpty(thumbnailKey)
                ? ResponseWrapper.GetThumbnailImageToBase64(thumbnailKey, serverName)
                : base64;
        }

        protected void MarkEdited(TItem item)
        {
            SetEdited(item);
            IsChangedData = true;
        }

        private void LoadSelectedItem()
        {
            var item = SelectedItem;
            _IsLoadingItem = true;
            IsEnableMatching = item != null && "enable".Equals(GetMatchingStatus(item));
            IsColorImageOnly = item != null && Constants.ColorImageOnlyParameter.color.ToString().Equals(GetDayNight(item));
            IsCheckedExpiredDate = item != null && GetIsExpiredDate(item);
            _IsLoadingItem = false;

            ImageThumbnail = null;
            HasImageThumbnail = false;
            if (item == null)
                return;
            ImageThumbnail = BaseViewModel.Base64ToImage(LoadImage(item));
            HasImageThumbnail = ImageThumbnail != null;
        }

        private void EditSelected(Action<TItem> change)
        {
            if (_IsLoadingItem || SelectedItem == null)
                return;
            change(SelectedItem);
            MarkEdited(SelectedItem);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RegistrationViewModel?.Dispose();
                RegistrationViewModel = null;
                RelationThumbnailParam?.Dispose();
                RelationThumbnailParam = null;
                _SelectedItem = null;
            }
            base.Dispose(disposing);
        }
    }
}
