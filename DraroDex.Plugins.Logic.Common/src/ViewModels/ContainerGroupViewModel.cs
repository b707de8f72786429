/*
 * Keeps an editable list of container groups for one server and application type. It loads the
 * groups from that server, lets the user add, rename and remove entries locally, and then pushes
 * the changes back in a single save pass. GetContainerGroup loads data either as a queued agent
 * message that it waits on or as a direct RequestApi call. It fills ContainerGroupItems and two
 * per-server caches; one cache holds deep copies that CancelDataChanged uses to restore the list.
 * Edits only mark items through ModifiedTextType, a null GroupId or DeleteContainerGroups, and
 * SaveContainerGroup reads those marks to pick its add, update and delete calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using Newtonsoft.Json;
using System.Windows;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class ContainerGroupViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Current groups per server name. GetContainerGroup clears this before adding, so it holds
        /// at most one server at a time. It stores the same item objects that ContainerGroupItems
        /// shows, so edits in the view change these entries too.
        /// </summary>
        private ConcurrentDictionary<string, List<ContainerGroupItem>> _ContainerGroupByServer =
           new ConcurrentDictionary<string, List<ContainerGroupItem>>();

        /// <summary>
        /// Deep copies of the groups as they were last loaded, keyed by server name. Because they
        /// are copies, renames and ModifiedTextType changes made on the shown items never reach
        /// them, which lets CancelDataChanged rebuild the list as it was loaded.
        /// </summary>
        private ConcurrentDictionary<string, List<ContainerGroupItem>> _SavedContainerGroupByServer =
            new ConcurrentDictionary<string, List<ContainerGroupItem>>();

        /// <summary>
        /// The list bound to the view. A null GroupId on an item means it is not yet on the server,
        /// and ModifiedTextType records a local rename; SaveContainerGroup reads both.
        /// </summary>
        private ObservableCollection<ContainerGroupItem> _ContainerGroupItems;
        /// <summary>
        /// Groups the user removed that already had a server GroupId. SaveContainerGroup sends one
        /// delete per entry and empties the list when it finishes.
        /// </summary>
        private List<ContainerGroupItem> _DeleteContainerGroups;
        public bool StopParentScrollMapContainer { get; set; } = true;

        public bool StopParentScrollCameraList { get; set; } = true;

        public bool StopParentScrollMapList { get; set; } = true;

        private ContainerGroupItem _ContainerGroupItemSelected;

        private bool _IsSelectToUpdateRemove;

        private bool _IsEdited;

        private string _GroupName;

        private string _AppType;

        private bool IsCheckedChangeData = true;

        private bool _IsChangedData;

        private bool _IsHitTestVisibleAddButton = true;

        private bool _IsHitTestVisible = false;

        private string _SearchGroupRuleText;
        private bool _DisposedValue;

        /// <summary>
        /// Signature of ContainerGroupsChanged, which NotifyGroupChanged raises with the live
        /// collection and the current server name.
        /// </summary>
        public delegate void NotifyGetGroups(ObservableCollection<ContainerGroupItem> data, string serverName);
        public event NotifyGetGroups ContainerGroupsChanged;

        public ObservableCollection<ContainerGroupItem> ContainerGroupItems
        {
            get => _ContainerGroupItems;
            set
            {
                _ContainerGroupItems = value;
                OnPropertyChanged(nameof(ContainerGroupItems));
            }
        }

        /// <summary>
        /// Assigning a whole new list also sets IsEdited to true. Calling Add or Remove on the
        /// existing list, as RemoveContainerGroup does, raises no notification and leaves IsEdited
        /// as it is.
        /// </summary>
        public List<ContainerGroupItem> DeleteContainerGroups
        {
            get => _DeleteContainerGroups;
            set
            {
                _DeleteContainerGroups = value;
                OnPropertyChanged(nameof(DeleteContainerGroups));
                IsCheckedChangeData = true;
                IsEdited = true;
            }
        }

        /// <summary>
        /// Every assignment runs SelectedChangeItem, so assigning null also clears the edit box and
        /// switches the view flags back to add mode.
        /// </summary>
        public ContainerGroupItem ContainerGroupItemSelected
        {
            get => _ContainerGroupItemSelected;
            set
            {
                _ContainerGroupItemSelected = value;
                OnPropertyChanged(nameof(ContainerGroupItemSelected));
                SelectedChangeItem(value);
            }
        }

        public bool IsHitTestVisibleAddButton
        {
            get => _IsHitTestVisibleAddButton;
            set
            {
                _IsHitTestVisibleAddButton = value;
                OnPropertyChanged(nameof(IsHitTestVisibleAddButton));
            }
        }

        public bool IsSelectToUpdateRemove
        {
            get => _IsSelectToUpdateRemove;
            set
            {
                _IsSelectToUpdateRemove = value;
                OnPropertyChanged(nameof(IsSelectToUpdateRemove));
            }
        }

        public bool IsHitTestVisible
        {
            get => _IsHitTestVisible;
            set
            {
                _IsHitTestVisible = value;
                OnPropertyChanged(nameof(IsHitTestVisible));
            }
        }

        public bool IsEdited
        {
            get => _IsEdited;
            set
            {
                _IsEdited = value;
                OnPropertyChanged(nameof(IsEdited));
            }
        }

        public string GroupName
        {
            get => _GroupName;
            set
            {
                //AG-62522: Notification window required for super long watchlist name
                if(value.Length > 255)
                {
                    // A name over 255 characters triggers a non-blocking notice, and the stored
                    // text is cut to its first 255 characters. For example, a pasted 300-character
                    // name keeps only characters 0 to 254.
                    var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                    MessageBoxHub.ShowMessageBoxAsync(Resources.WatchlistGroupNameExceedMessage,
                        Resources.ExtensionPluginName, MessageLayoutType.OKLayout, null, true, null, false, _Owner);
                    value = value.Substring(0, 255);
                }
                _GroupName = value;
                OnPropertyChanged(nameof(GroupName));
            }
        }

        public string AppType
        {
            get => _AppType;
            set
            {
                _AppType = value;
                OnPropertyChanged(nameof(AppType));
            }
        }

        /// <summary>
        /// Setting this to true also tags the current selection as Edit when the selection has a
        /// name. That tag later makes SaveContainerGroup send an update if the item has a GroupId.
        /// This is why the add and update paths clear the selection before they set this flag.
        /// </summary>
        public bool IsChangedData
        {
            get => _IsChangedData;
            set
            {
                _IsChangedData = value;

                //mark the selected group as edited
                if (_IsChangedData && ContainerGroupItemSelected != null &&
                    !string.IsNullOrEmpty(ContainerGroupItemSelected.GroupName))
                {
                    ContainerGroupItemSelected.ModifiedTextType = ModifiedType.Edit;
                }

                OnPropertyChanged(nameof(IsChangedData));
            }
        }

        /// <summary>
        /// Each change re-runs the filter immediately, toggling IsVisibled on every item. Items
        /// added afterwards are not filtered until the text changes again.
        /// </summary>
        public string SearchGroupRuleText
        {
            get { return _SearchGroupRuleText; }
            set 
            { 
                _SearchGroupRuleText = value; 
                OnPropertyChanged(nameof(SearchGroupRuleText));
                SearchGroupFilter(_SearchGroupRuleText);
            }
        }

        /// <summary>
        /// Server name used by reload, save and cancel. In this file it is set only by the
        /// constructor.
        /// </summary>
        private string _CurrentServerName { get; set; }

        /// <summary>
        /// When isWithoutGetGroups is true, the initial load is skipped and the list stays empty
        /// until GetContainerGroup is called.
        /// </summary>
        public ContainerGroupViewModel(string serverName, string appType, bool isWithoutGetGroups = false)
        {
            if (ContainerGroupItems == null)
            {
                ContainerGroupItems = new ObservableCollection<ContainerGroupItem>();
            }

            if (_DeleteContainerGroups == null)
            {
                _DeleteContainerGroups = new List<ContainerGroupItem>();
            }

            _AppType = appType;
            _CurrentServerName = serverName;
            if (!isWithoutGetGroups)
            {
                GetContainerGroup(serverName);
            }
        }

        /// <summary>
        /// An empty server name returns without touching the list. In agent-client mode, the
        /// request is added to the shared DraroDexMessage collection, sent, and waited on with
        /// secondWait 1800, and the reply is then fetched by its MessageId. If no response arrives,
        /// searchResponse stays null, so the list and both caches for this server become empty.
        /// Exceptions are only logged.
        /// </summary>
        public void GetContainerGroup(string serverName)
        {
            try
            {
                if (string.IsNullOrEmpty(serverName)) return;
                ContainerGroupGetResponse searchResponse = null;

                var messageId = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == ServerMode.AgentClient)
                {
                    var message = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "GetContainerGroup",
                        AppType = _AppType,
                        ServerName = serverName,
                    };
                    //add message to queue 
                    DraroDexFactory.DraroDexMessage.Add(message);

                    DraroDexFactory.SendRequestTo3rdServerCB(message);
                    Utilities.WaitForReceiveRespone(message, secondWait: 1800);

                    // [Agent client] get response message from message dictionary
                    var responseMessage = Utilities.GetProgressingMessage(messageId);
                    if (responseMessage != null && responseMessage.Response != null)
                    {
                        searchResponse = JsonConvert.DeserializeObject<ContainerGroupGetResponse>(responseMessage.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(message);
                    }
                }
                else
                {
                    searchResponse = RequestApi.GetInstance().GetContainerGroup(_AppType, serverName);
                }

                var responseList = new List<ContainerGroupItem>();
                if (searchResponse != null)
                {
                    // Each server group becomes a fresh item. A null or empty name is stored as an
                    // empty string, and the app type comes from the AppType property in lower
                    // case.
                    foreach (var item in searchResponse.ResultBody.ContainerGroups)
                    {
                        var data = new ContainerGroupItem()
                        {
                            GroupName = !string.IsNullOrEmpty(item.GroupName) ? item.GroupName : string.Empty,
                            GroupId = item.GroupID,
                            GroupAppType = AppType.ToLower()
                        };

                        responseList.Add(data);
                    }

                    // The loaded list is sorted by name before display, so a fresh load does not
                    // keep the server's order.
                    responseList = responseList.OrderBy(x => x.GroupName).ToList();
                }

                // A new collection is created rather than refilled, so the view gets a property
                // change for ContainerGroupItems. The cache below receives the same item
                // instances.
                ContainerGroupItems = new ObservableCollection<ContainerGroupItem>(responseList);
                _ContainerGroupByServer.Clear();
                _ContainerGroupByServer.TryAdd(serverName, responseList);

                //keep a saved copy of the loaded groups
                var copiedMatchingList = new List<ContainerGroupItem>();
                foreach (var item in ContainerGroupItems)
                {
                    // Deep copies keep the saved snapshot independent of later edits to the
                    // displayed items.
                    var matchingItemTemp = (ContainerGroupItem) Utilities.DeepCopy(item);
                    copiedMatchingList.Add(matchingItemTemp);
                }

                _SavedContainerGroupByServer.Clear();
                _SavedContainerGroupByServer.TryAdd(serverName, copiedMatchingList);
            }
            catch (Exception e)
            {
                //log error
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// An item tagged Edit that already has a GroupId gets a body with only the name, which is
        /// the shape used for updates. Any other item also gets the lower-cased app type, as used
        /// for adds. If anything throws, for example because GroupAppType is null, the exception is
        /// logged and null is returned; both save loops skip a null body.
        /// </summary>
        private ContainerGroupSetRequest CreateBodyContentRequest(ContainerGroupItem item)
        {
            try
            {
                if (item.ModifiedTextType == ModifiedType.Edit && item.GroupId != null)
                {
                    return new ContainerGroupSetRequest
                    {
                        GroupName = item.GroupName
                    };
                }

                return new ContainerGroupSetRequest
                {
                    GroupName = item.GroupName,
                    AppType = item.GroupAppType.ToLower()
                };
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Clears the edit box only when isDeleteItem is true; with false it does nothing.
        /// </summary>
        public void DeselectAllFeatureItem(bool isDeleteItem = false)
        {
            try
            {
                if (isDeleteItem)
                {
                    GroupName = string.Empty;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// A blank or whitespace-only name shows a dialog and fails. Otherwise a duplicate is any
        /// item whose lower-cased name equals the trimmed, lower-cased input. When an item is
        /// selected, a match only counts if it has a GroupId that differs from the selection's.
        /// Example: with "Gate" listed and nothing selected, adding "gate " is rejected. Renaming
        /// the selected "Gate" to "GATE" passes, because the only match shares the selection's
        /// GroupId.
        /// </summary>
        private bool ValidationGroup(string groupName)
        {
            var isDuplicate = false;

            if (string.IsNullOrEmpty(groupName.Trim()))
            {
                var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                MessageBoxHub.ShowDialog(Resources.GroupNameInvalidMessage, Resources.ExtensionPluginName,
                    MessageLayoutType.OKLayout, null, true, null, false, _Owner);
                return false;
            }
            else
            {
                isDuplicate = ContainerGroupItems.ToList().Any(x =>
                    x.GroupName.ToLower().Equals(groupName.ToLower().Trim()) &&
                    (ContainerGroupItemSelected == null || (ContainerGroupItemSelected != null &&
                                                            x.GroupId != null && !x.GroupId.Equals(
                                                                ContainerGroupItemSelected.GroupId))));

                
                if (isDuplicate)
                {
                    var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                    MessageBoxHub.ShowDialog(string.Format(Resources.GroupNameDuplicateMessage, groupName),
                        Resources.ExtensionPluginName, MessageLayoutType.OKLayout, null, true, null, false, _Owner);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns true only when validation passes and the item is added. The new item has no
        /// GroupId, which is what makes SaveContainerGroup send it as an add.
        /// </summary>
        public bool AddOrCopyContainerGroup(string groupName = null, string appType = null)
        {
            try
            {
                if (ValidationGroup(groupName))
                {
                    var tempMatchingItems = ContainerGroupItems.ToList();
                    if (tempMatchingItems == null)
                    {
                        tempMatchingItems = new List<ContainerGroupItem>();
                    }

                    tempMatchingItems.Add(new ContainerGroupItem
                    {
                        GroupName = groupName.Trim(),
                        ModifiedTextType = ModifiedType.AddNew,
                        GroupAppType = _AppType
                    });
                    // The list is rebuilt sorted by the numeric value of ModifiedTextType in
                    // descending order, then by name. Items of the same modification kind stay
                    // together, ordered by name.
                    ContainerGroupItems = new ObservableCollection<ContainerGroupItem>(tempMatchingItems.OrderByDescending(x => Convert.ToInt32(x.ModifiedTextType)).ThenBy(x => x.GroupName).ToList());

                    // The selection is cleared before IsChangedData is set, so the setter does not
                    // tag the previously selected group as Edit.
                    if (ContainerGroupItemSelected != null)
                        ContainerGroupItemSelected = null;

                    IsChangedData = true;
                    IsSelectToUpdateRemove = true;

                    return true;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }

            return false;
        }

        /// <summary>
        /// Asks for confirmation first. Only items that already have a GroupId are queued for a
        /// server delete; an unsaved new item is simply dropped from the list. With nothing
        /// selected, a notice is shown instead.
        /// </summary>
        public void RemoveContainerGroup()
        {
            try
            {
                if (ContainerGroupItemSelected != null)
                {
                   var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                   if (MessageBoxHub.ShowDialog(Resources.DeleteGroupConfirmMessage, Resources.ExtensionPluginName,
                       MessageLayoutType.YesNoLayout, null, false, null, false, _Owner) == true)
                   {
                        if (!string.IsNullOrEmpty(ContainerGroupItemSelected.GroupId))
                        {
                            DeleteContainerGroups.Add(ContainerGroupItemSelected);
                        }

                        ContainerGroupItems.Remove(ContainerGroupItemSelected);
                        IsChangedData = true;
                        IsSelectToUpdateRemove = true;
                    }
                }
                else
                {
                    var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                    MessageBoxHub.ShowDialog(Resources.NoGroupSelectedMessage, Resources.ExtensionPluginName,
                        MessageLayoutType.OKLayout, null, true, null, false, _Owner);
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// This method needs a selection, because the lookup reads ContainerGroupItemSelected;
        /// without one the exception is logged and false is returned. The target is found by
        /// GroupId or by case-insensitive name. It returns false when the trimmed new name equals
        /// the current name exactly. So "Gate" to "Gate " changes nothing, but "Gate" to "gate" is
        /// a rename.
        /// </summary>
        public bool UpdateContainerGroup(string groupName)
        {
            try
            {
                if (ValidationGroup(groupName))
                {
                    ContainerGroupItem matchItInEditMode = ContainerGroupItems.FirstOrDefault(x =>
                        (x.GroupId != null && x.GroupId.Equals(ContainerGroupItemSelected.GroupId)) ||
                        (x.GroupName.ToLower().Equals(ContainerGroupItemSelected.GroupName.ToLower())));
                    if (matchItInEditMode != null)
                    {
                        if (!matchItInEditMode.GroupName.Equals(groupName.Trim()))
                        {
                            matchItInEditMode.GroupName = groupName.Trim();
                            // For an unsaved item with no GroupId, this Edit tag does not make it
                            // an update. SaveContainerGroup still sends it as an add, and
                            // CreateBodyContentRequest builds the add body because GroupId is
                            // null.
                            matchItInEditMode.ModifiedTextType = ModifiedType.Edit;

                            GroupName = string.Empty;

                            // Clearing the selection runs SelectedChangeItem(null), which resets
                            // the view to add mode. IsChangedData is set afterwards, so no other
                            // item gets tagged.
                            ContainerGroupItemSelected = null;

                            IsChangedData = true;
                            IsSelectToUpdateRemove = true;

                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }

            return false;
        }

        /// <summary>
        /// Drops pending deletes and reloads from the server, discarding every local add and
        /// rename.
        /// </summary>
        public void CancelChanges()
        {
            DeleteContainerGroups?.Clear();
            GetContainerGroup(_CurrentServerName);
            GroupName = string.Empty;
        }

        /// <summary>
        /// Sends the changes in three passes, in order: adds, updates, deletes. Each item is one
        /// request, and in agent-client mode each request is waited on before the next one starts.
        /// Afterwards it shows a summary, clears pending deletes and reloads from the server. It
        /// returns true whenever no exception escapes, even if individual requests failed.
        /// </summary>
        public bool SaveContainerGroup()
        {
            try
            {
                int addSuccessItemsCount = 0;
                int addFailureItemsCount = 0;
                int updateSuccessItemsCount = 0;
                int updateFailureItemsCount = 0;
                int deleteSuccessItemsCount = 0;
                int deleteFailureItemsCount = 0;

                bool hasDetailUpdateFailureCode = false;
                bool hasDetailDeleteFailureCode = false;

                // Add new Groups
                var addItems = ContainerGroupItems.Where(x => x.GroupId is null);

                if (addItems != null && addItems.Any())
                {
                    foreach (var item in addItems)
                    {
                        var bodyContentRequest = CreateBodyContentRequest(item);
                        if (bodyContentRequest != null)
                        {
                            ContainerGroupSetResponse response = null;
                            var messageId = Guid.NewGuid();
                            if (Utilities.GetNetworkCommunicationMode() == ServerMode.AgentClient)
                            {
                                var message = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "SetContainerGroup",
                                    Request = bodyContentRequest,
                                    ServerName = _CurrentServerName,
                                };
                                //add message to queue 
                                DraroDexFactory.DraroDexMessage.Add(message);

                                DraroDexFactory.SendRequestTo3rdServerCB(message);
                                Utilities.WaitForReceiveRespone(message, secondWait: 1800);

                                // [Agent client] get response message from message dictionary
                                var responseMessage = Utilities.GetProgressingMessage(messageId);
                                if (responseMessage != null && responseMessage.Response != null)
                                {
                                    response = JsonConvert.DeserializeObject<ContainerGroupSetResponse>(
                                        responseMessage.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(message);
                                }
                            }
                            else
                            {
                                response = RequestApi.GetInstance().SetContainerGroup(bodyContentRequest, _CurrentServerName);
                            }

                            //handle response
                            if (response != null && response.StatusBody != null &&
                                "true".Equals(response.StatusBody.Status))
                            {
                                // Resetting the tag to None keeps a just-added item out of the
                                // update pass that follows.
                                item.ModifiedTextType = ModifiedType.None;
                                item.GroupId = response.ResultBody.GroupID;
                                addSuccessItemsCount++;
                            }
                            else
                            {
                                addFailureItemsCount++;
                            }
                        }
                    }
                }

                // Update Groups
                var updateItems =
                    ContainerGroupItems.Where(x => x.GroupId != null && x.ModifiedTextType.Equals(ModifiedType.Edit));
                if (updateItems != null && updateItems.Any())
                {
                    foreach (var item in updateItems)
                    {
                        var bodyRequest = CreateBodyContentRequest(item);
                        if (bodyRequest != null)
                        {
                            BaseResponse response = null;
                            var messageId = Guid.NewGuid();
                            if (Utilities.GetNetworkCommunicationMode() == ServerMode.AgentClient)
                            {
                                var message = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "UpdateContainerGroup",
                                    Request = bodyRequest,
                                    GroupId = item.GroupId,
                                    ServerName = _CurrentServerName,
                                };
                                //add message to queue 
                                DraroDexFactory.DraroDexMessage.Add(message);

                                DraroDexFactory.SendRequestTo3rdServerCB(message);
                                Utilities.WaitForReceiveRespone(message, secondWait: 1800);

                                // [Agent client] get response message from message dictionary
                                var responseMessage = Utilities.GetProgressingMessage(messageId);
                                if (responseMessage != null && responseMessage.Response != null)
                                {
                                    response = JsonConvert.DeserializeObject<BaseResponse>(responseMessage.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(message);
                                }
                            }
                            else
                            {
                                response = RequestApi.GetInstance().UpdateContainerGroup(bodyRequest,
                                    item.GroupId, _CurrentServerName);
                            }

                            //handle response
                            if (response != null && response.StatusBody != null)
                            {
                                if ("true".Equals(response.StatusBody.Status))
                                {
                                    item.ModifiedTextType = ModifiedType.None;
                                    updateSuccessItemsCount++;
                                }
                                else
                                {
                                    updateFailureItemsCount++;
                                    // Only the first detail code is checked. When it equals
                                    // "S0016", the summary appends Resources.S0016Message in
                                    // parentheses after the update failure line.
                                    if (response.StatusBody.Details != null && response.StatusBody.Details.Any() &&
                                        "S0016".Equals(response.StatusBody.Details[0].Code))
                                    {
                                        hasDetailUpdateFailureCode = true;
                                    }
                                }
                            }
                            else
                            {
                                updateFailureItemsCount++;
                            }
                        }
                    }
                }

                // Delete Groups
                var deleteItemsTemp = DeleteContainerGroups.ToList();
                if (deleteItemsTemp != null && deleteItemsTemp.Any())
                {
                    foreach (var item in deleteItemsTemp)
                    {
                        BaseResponse response = null;
                        var messageId = Guid.NewGuid();
                        if (Utilities.GetNetworkCommunicationMode() == ServerMode.AgentClient)
                        {
                            var message = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "DeleteLPRGroup",
                                GroupId = item.GroupId,
                                ServerName = _CurrentServerName,
                            };
                            //add message to queue 
                            DraroDexFactory.DraroDexMessage.Add(message);

                            DraroDexFactory.SendRequestTo3rdServerCB(message);
                            Utilities.WaitForReceiveRespone(message, secondWait: 1800);

                            // [Agent client] get response message from message dictionary
                            var responseMessage = Utilities.GetProgressingMessage(messageId);
                            if (responseMessage != null && responseMessage.Response != null)
                            {
                                response = JsonConvert.DeserializeObject<BaseResponse>(responseMessage.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(message);
                            }
                        }
                        else
                        {
                            response = RequestApi.GetInstance().DeleteLPRGroup(item.GroupId, _CurrentServerName);
                        }

                        //handle response
                        if (response != null && response.StatusBody != null)
                        {
                            if ("true".Equals(response.StatusBody.Status))
                            {
                                deleteSuccessItemsCount++;
                                // Removing a successful entry here means a failed delete stays
                                // queued until the Clear after the summary.
                                DeleteContainerGroups.Remove(item);
                            }
                            else
                            {
                                deleteFailureItemsCount++;
                                if (response.StatusBody.Details != null && response.StatusBody.Details.Any() &&
                                    "S0016".Equals(response.StatusBody.Details[0].Code))
                                {
                                    hasDetailDeleteFailureCode = true;
                                }
                            }
                        }
                    }
                }

                // The summary adds one line for each non-zero counter, in the order adds, updates,
                // deletes. Example: two successful adds and one update rejected with S0016 produce
                // the add-success line, the update-failure line, and then the S0016 line.
                var content = string.Empty;
                
                if (addSuccessItemsCount > 0)
                    content = content + string.Format(Resources.AddItemsSuccessMessage, addSuccessItemsCount) +
                              Environment.NewLine;

                if (addFailureItemsCount > 0)
                    content = content + string.Format(Resources.AddItemsFailureMessage, addFailureItemsCount) +
                              Environment.NewLine;

                if (updateSuccessItemsCount > 0)
                    content = content + string.Format(Resources.UpdateItemsSuccessMessage, updateSuccessItemsCount) +
                              Environment.NewLine;

                if (updateFailureItemsCount > 0)
                    content = content + (hasDetailUpdateFailureCode ?
                        string.Format(Resources.UpdateItemsFailureMessage, updateFailureItemsCount) + Environment.NewLine + "(" + Resources.S0016Message + ")." + Environment.NewLine :
                        string.Format(Resources.UpdateItemsFailureMessage, updateFailureItemsCount) + Environment.NewLine);

                if (deleteSuccessItemsCount > 0)
                    content = content + string.Format(Resources.DeleteItemsSuccessMessage, deleteSuccessItemsCount) +
                              Environment.NewLine;

                if (deleteFailureItemsCount > 0)
                    content = content + (!hasDetailDeleteFailureCode ?
                        string.Format(Resources.DeleteItemsFailureMessage, deleteFailureItemsCount) ?? "":
                        string.Format(Resources.DeleteItemsFailureMessage, deleteFailureItemsCount) + Environment.NewLine + "(" + Resources.S0016Message + ").");


                // No dialog is shown when no counter moved, for example when there was nothing to
                // save.
                if (!string.IsNullOrEmpty(content))
                {
                    var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                    MessageBoxHub.ShowDialog(content,
                        Resources.ExtensionPluginName, MessageLayoutType.OKLayout, null, false, null, false, _Owner);
                }

                // Pending deletes are dropped and the list is reloaded, so what is shown matches
                // the server, including server ids for new groups. The two flags then return the
                // view to its unchanged state.
                DeleteContainerGroups.Clear();
                GetContainerGroup(_CurrentServerName);

                IsChangedData = false;
                IsSelectToUpdateRemove = false;

                return true;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }

            // Reached only when an exception escapes the save. It disables the edit controls,
            // re-enables the add button and reports failure.
            IsHitTestVisible = false;
            IsHitTestVisibleAddButton = true;
            return false;
        }

        /// <summary>
        /// Reports the result through isValid, which starts as true. A name over 255 characters
        /// shows a dialog and sets it to false.
        /// </summary>
        public void ValidationGroupName(string groupName, ref bool isValid)
        {
            isValid = true;
            if (groupName.Length > 255)
            {
                var _Owner = ServiceHub.GetContainerGroupManageWindowOwner();
                MessageBoxHub.ShowDialog(Resources.GroupNameExceedMessage, Resources.ExtensionPluginName,
                    MessageLayoutType.OKLayout, null, true, null, false, _Owner);
                isValid = false;
            }
        }

        /// <summary>
        /// A non-null item copies its name into the edit box and switches to edit mode: update and
        /// remove are enabled and add is blocked. Null clears the edit box and switches back to add
        /// mode.
        /// </summary>
        public void SelectedChangeItem(ContainerGroupItem item)
        {
            try
            {
                if (item != null)
                {
                    IsCheckedChangeData = false;
                    GroupName = item.GroupName;
                    IsCheckedChangeData = true;
                    IsEdited = true;
                    IsHitTestVisible = true;
                    IsSelectToUpdateRemove = true;
                    IsHitTestVisibleAddButton = false;
                }
                else
                {
                    DeselectAllFeatureItem(true);
                    IsEdited = false;
                    IsHitTestVisible = false;
                    IsSelectToUpdateRemove = false;
                    IsHitTestVisibleAddButton = true;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Restores the list from a cache: the saved deep copies when isCancelData is true,
        /// otherwise the current cache. Items are deep-copied again so the cache entries are not
        /// changed by later edits. The existing collection is cleared and refilled in place. An
        /// unknown or empty server name leaves the list untouched.
        /// </summary>
        private void OnServerItemSelectionChanged(string serverName, bool isCancelData = false)
        {
            try
            {
                if (string.IsNullOrEmpty(serverName))
                {
                    return;
                }

                List<ContainerGroupItem> loadedItems = null;
                if (isCancelData)
                {
                    if (_SavedContainerGroupByServer != null && _SavedContainerGroupByServer.ContainsKey(serverName))
                    {
                        _SavedContainerGroupByServer.TryGetValue(serverName, out loadedItems);
                    }
                }
                else
                {
                    if (_ContainerGroupByServer != null && _ContainerGroupByServer.ContainsKey(serverName))
                    {
                        _ContainerGroupByServer.TryGetValue(serverName, out loadedItems);
                    }
                }


                if (loadedItems != null)
                {
                    ContainerGroupItems.Clear();
                    foreach (var item in loadedItems)
                    {
                        var containerItemTemp =
                            (ContainerGroupItem)Utilities.DeepCopy(item);
                        ContainerGroupItems.Add(containerItemTemp);
                    }

                    // The restored list counts as unchanged, and the selection is not tagged
                    // because IsChangedData is false.
                    IsChangedData = false;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rolls the shown list back to the last loaded snapshot for the current server. Because
        /// the selection is reassigned to the saved entry with the same exact name,
        /// SelectedChangeItem runs before the list is rebuilt.
        /// </summary>
        public void CancelDataChanged()
        {
            IsChangedData = false;
            IsEdited = false;
            if (_SavedContainerGroupByServer != null && !string.IsNullOrEmpty(_CurrentServerName))
            {
                var loadedItems = new List<ContainerGroupItem>();
                // TryGetValue sets the list to null when the server is missing from the cache. The
                // selection is then left as it is.
                _SavedContainerGroupByServer.TryGetValue(_CurrentServerName, out loadedItems);
                if (ContainerGroupItemSelected != null && loadedItems != null)
                {
                    var existItem = loadedItems.FirstOrDefault(a => a.GroupName.Equals(ContainerGroupItemSelected.GroupName));
                    if (existItem != null)
                    {
                        ContainerGroupItemSelected = existItem;
                    }
                }
                
                // Only the current server's entry is cleaned: entries with empty names are removed
                // from the saved copy so they do not reappear in the restored list.
                foreach (var item in _SavedContainerGroupByServer)
                {
                    if (item.Key.Equals(_CurrentServerName))
                    {
                        item.Value.RemoveAll(a => string.IsNullOrEmpty(a.GroupName));
                    }
                }

                OnServerItemSelectionChanged(_CurrentServerName, true);

            }
            // These flags are reset after the restore, so add mode wins over the edit mode that
            // SelectedChangeItem may have switched on when the selection was reassigned.
            IsSelectToUpdateRemove = false;
            IsHitTestVisibleAddButton = true;
            IsHitTestVisible = false;

        }

        /// <summary>
        /// Subscribers receive the live collection, so changes they make to it show up in this view
        /// model.
        /// </summary>
        public void NotifyGroupChanged()
        {
            ContainerGroupsChanged?.Invoke(ContainerGroupItems, _CurrentServerName);
        }

        /// <summary>
        /// Matching is a case-insensitive substring test after both sides are trimmed. Example:
        /// "ga" shows "Gate A" and hides "North". Empty text matches every name, so everything
        /// becomes visible. Null text leaves the flags as they were.
        /// </summary>
        private void SearchGroupFilter(string inputText)
        {
            if(ContainerGroupItems != null && inputText != null)
            {
                foreach (var data in ContainerGroupItems)
                {
                    data.IsVisibled = data.GroupName.Trim().ToLower().Contains(inputText.Trim().ToLower());
                }
            }
        }

        /// <summary>
        /// Disposing only releases the selected item and clears the selection, which also runs
        /// SelectedChangeItem(null) and resets the edit box. The guard stops a second call from
        /// disposing again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (ContainerGroupItemSelected != null)
                    {
                        ContainerGroupItemSelected.Dispose();
                        ContainerGroupItemSelected = null;
                    } 
                }
            }

            _DisposedValue = true;
        }

        /// <summary>
        /// Public entry point that runs the managed cleanup path.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
