/*
 * Manages the LPR groups of one server. It loads them from the server, lets the user add, rename
 * and mark groups for removal locally, and sends those changes back in SaveLPRGroup. When the
 * network communication mode is 2, each server call is a queued message followed by a wait;
 * otherwise it goes straight through RequestApi. LPRGroupItems is the working list and
 * DeleteLPRGroups holds removals waiting for save. Two per-server dictionaries keep the last
 * loaded list and a snapshot that is used for cancelling. Selecting an item sets GroupName and the
 * button flags through SelectedChangeItem, and setting IsChangedData to true tags the selected
 * item as edited.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class LPRGroupViewModel : ViewModelBase, IDisposable
    {
        #region Properties

        /// <summary>
        /// Signature of LPRGroupsChanged. In this class the event is raised only by
        /// NotifyGroupChanged, which passes the live LPRGroupItems collection together with the
        /// current server name.
        /// </summary>
        public delegate void NotifyGetGroups(ObservableCollection<LPRGroupItem> data, string serverName);
        public event NotifyGetGroups LPRGroupsChanged;
        /// <summary>
        /// Working list shown to the user. AddOrCopyLPRGroup and GetLPRGroup replace the whole
        /// collection through the setter, while RemoveLPRGroup and OnServerItemSelectionChanged
        /// change it in place, so bound views receive both property changes and collection changes.
        /// </summary>
        private ObservableCollection<LPRGroupItem> _LPRGroupItems = null;
        public ObservableCollection<LPRGroupItem> LPRGroupItems
        {
            get
            {
                return _LPRGroupItems;
            }
            set
            {
                _LPRGroupItems = value;
                OnPropertyChanged("LPRGroupItems");
            }
        }

        /// <summary>
        /// Groups queued for deletion on the next save. Only items that already have a server ID
        /// are queued. RemoveLPRGroup calls Add on this list directly, so the setter's side effects
        /// run only when a whole new list is assigned.
        /// </summary>
        private List<LPRGroupItem> _DeleteLPRGroups = null;
        public List<LPRGroupItem> DeleteLPRGroups
        {
            get
            {
                return _DeleteLPRGroups;
            }
            set
            {
                _DeleteLPRGroups = value;
                OnPropertyChanged("DeleteLPRGroups");
                IsCheckedChangeData = true;
                IsEdited = true;
            }
        }

        private LPRGroupItem _LPRGroupItemSelected;
        /// <summary>
        /// Every assignment runs SelectedChangeItem afterwards. Assigning null therefore also
        /// empties GroupName and switches the buttons back to add mode, and several methods rely on
        /// this to reset the form.
        /// </summary>
        public LPRGroupItem LPRGroupItemSelected
        {
            get
            {
                return _LPRGroupItemSelected;
            }
            set
            {
                _LPRGroupItemSelected = value;
                OnPropertyChanged("LPRGroupItemSelected");
                SelectedChangeItem(value);
            }
        }

        private bool _IsHitTestVisibleAddButton = true;
        public bool IsHitTestVisibleAddButton
        {
            get { return _IsHitTestVisibleAddButton; }
            set
            {
                _IsHitTestVisibleAddButton = value;
                OnPropertyChanged("IsHitTestVisibleAddButton");
            }
        }

        private bool _IsSelectToUpdateRemove = false;
        public bool IsSelectToUpdateRemove
        {
            get { return _IsSelectToUpdateRemove; }
            set
            {
                _IsSelectToUpdateRemove = value;
                OnPropertyChanged("IsSelectToUpdateRemove");
            }
        }

        private bool _IsHitTestVisible = false;
        public bool IsHitTestVisible
        {
            get { return _IsHitTestVisible; }
            set
            {
                _IsHitTestVisible = value;
                OnPropertyChanged("IsHitTestVisible");
            }
        }

        private bool _IsEdited;
        public bool IsEdited
        {
            get { return _IsEdited; }
            set
            {
                _IsEdited = value;
                OnPropertyChanged("IsEdited");
            }
        }

        private string _GroupName;
        public string GroupName
        {
            get
            {
                return _GroupName;
            }
            set
            {
                _GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        private string _AppType;
        public string AppType
        {
            get
            {
                return _AppType;
            }
            set
            {
                _AppType = value;
                OnPropertyChanged("AppType");
            }
        }

        private bool _IsChangedData;
        private bool IsCheckedChangeData = true;
        /// <summary>
        /// Setting this to true while an item with a non-empty name is selected tags that item as
        /// Edit. AddOrCopyLPRGroup and UpdateLPRGroup clear the selection before they set this, so
        /// in those paths no item is tagged here.
        /// </summary>
        public bool IsChangedData
        {
            get
            {
                return _IsChangedData;
            }
            set
            {
                _IsChangedData = value;

                if (_IsChangedData)
                {
                    if (LPRGroupItemSelected != null
                        && !string.IsNullOrEmpty(LPRGroupItemSelected.LPRGroupName))
                    {
                        LPRGroupItemSelected.ModifiedTextType = Constants.ModifiedType.Edit;
                    }
                }
                OnPropertyChanged("IsChangedData");
            }
        }

        /// <summary>
        /// Server this instance works on. Only the constructor sets it, and save, cancel and reload
        /// all read it.
        /// </summary>
        private string _CurrentServerName { get; set; }
        /// <summary>
        /// Holds, under the server name, the same LPRGroupItem objects that LPRGroupItems was built
        /// from, so property edits on displayed items also show here. GetLPRGroup clears it before
        /// adding, so it never holds more than one server.
        /// </summary>
        private ConcurrentDictionary<string, List<LPRGroupItem>> _LPRGroupByServer =
           new ConcurrentDictionary<string, List<LPRGroupItem>>();
        /// <summary>
        /// Snapshot of the loaded groups under the server name, built from Utilities.DeepCopy of
        /// each item. CancelDataChanged restores the working list from it. It also holds at most
        /// one server, because GetLPRGroup clears it before adding.
        /// </summary>
        private ConcurrentDictionary<string, List<LPRGroupItem>> _SavedLPRGroupByServer = new ConcurrentDictionary<string, List<LPRGroupItem>>();


        private string _SearchGroupRuleText;
        /// <summary>
        /// Each assignment reapplies the filter to the current items, so the visible list narrows
        /// as the text changes.
        /// </summary>
        public string SearchGroupRuleText
        {
            get { return _SearchGroupRuleText; }
            set
            {
                _SearchGroupRuleText = value;
                OnPropertyChanged("SearchGroupRuleText");
                SearchGroupFilter(_SearchGroupRuleText);
            }
        }

        public bool StopParentScrollMapContainer { get; set; } = true;
        public bool StopParentScrollCameraList { get; set; } = true;
        public bool StopParentScrollMapList { get; set; } = true;

        #endregion
        #region init
        /// <summary>
        /// When isWithoutGetGroups is false, the groups are loaded synchronously here; in mode 2
        /// that includes the call to WaitForReceiveRespone before the constructor returns. The app
        /// type and the deletion list are written through their fields, so no property notification
        /// and no IsEdited change happen during construction.
        /// </summary>
        public LPRGroupViewModel(string serverName, string appType, bool isWithoutGetGroups = false)
        {
            if (LPRGroupItems == null)
            {
                LPRGroupItems = new ObservableCollection<LPRGroupItem>();
            }

            if (_DeleteLPRGroups == null)
            {
                _DeleteLPRGroups = new List<LPRGroupItem>();
            }

            _AppType = appType;

            _CurrentServerName = serverName;
            if (!isWithoutGetGroups)
            {
                GetLPRGroup(serverName);
            }
        }
        #endregion


        #region function

        /// <summary>
        /// Reloads the working list for serverName and resets both per-server dictionaries to that
        /// server only. A null response gives an empty list. If ResultBody is null, the loop throws
        /// and the exception is logged, leaving the previous list and dictionaries as they were.
        /// </summary>
        public void GetLPRGroup(string serverName)
        {
            try
            {
                LPRGroupGetResponse lprGroupResponse = null;
                var messageId = Guid.NewGuid();
                // When the communication mode is 2, the request is queued in DraroDexMessage,
                // sent, and awaited with a value of 1800. It is removed from the queue only when a
                // response arrives, so an unanswered request stays queued.
                if (Utilities.GetNetworkCommunicationMode() == 2)
                {
                    iAGMessage messageRequestGetLPRGroup = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "GetLPRGroup",
                        ServerName = serverName,
                        AppType = _AppType
                    };

                    DraroDexFactory.DraroDexMessage.Add(messageRequestGetLPRGroup);
                    DraroDexFactory.SendRequestTo3rdServerCB(messageRequestGetLPRGroup);
                    Utilities.WaitForReceiveRespone(messageRequestGetLPRGroup, 1800);
                    var lprGroupMsgProgressing = Utilities.GetProgressingMessage(messageId);
                    if (lprGroupMsgProgressing != null && lprGroupMsgProgressing.Response != null)
                    {
                        lprGroupResponse = JsonConvert.DeserializeObject<LPRGroupGetResponse>(lprGroupMsgProgressing.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(messageRequestGetLPRGroup);
                    }
                }
                else
                {
                    lprGroupResponse = RequestApi.GetInstance().GetLPRGroup(_AppType, serverName);
                }

                List<LPRGroupItem> listLPRGroups = new List<LPRGroupItem>();
                if (lprGroupResponse != null)
                {
                    foreach (var item in lprGroupResponse.ResultBody.LPRGroups)
                    {
                        // A missing name becomes an empty string, so the later sort, filter and
                        // lowercase comparisons never meet a null name. The app type is taken from
                        // this view model, not from the response.
                        var lprGroupItem = new LPRGroupItem
                        {
                            LPRGroupName = !string.IsNullOrEmpty(item.GroupName) ? item.GroupName : string.Empty,
                            LPRGroupID = item.GroupID,
                            LPRGroupAppType = AppType.ToLower()
                        };
                        listLPRGroups.Add(lprGroupItem);
                    }

                    // Sorted by name here with the default string comparer. AddOrCopyLPRGroup
                    // applies its own ordering when it rebuilds the list.
                    listLPRGroups = listLPRGroups.OrderBy(x => x.LPRGroupName).ToList();
                }

                // The ObservableCollection constructor copies the list's elements into a new
                // collection. Later Add or Remove calls on LPRGroupItems therefore do not change
                // the list stored in _LPRGroupByServer, although both hold the same item objects.
                LPRGroupItems = new ObservableCollection<LPRGroupItem>(listLPRGroups);

                _LPRGroupByServer.Clear();
                _LPRGroupByServer.TryAdd(serverName, listLPRGroups);

                List<LPRGroupItem> listCloneData = new List<LPRGroupItem>();
                foreach (var item in LPRGroupItems)
                {
                    // The result of Utilities.DeepCopy is cast to LPRGroupItem. If the cast
                    // throws, the catch logs it after LPRGroupItems and _LPRGroupByServer have
                    // already been replaced, while the old snapshot stays in
                    // _SavedLPRGroupByServer because its Clear has not yet run.
                    var itemClone = (LPRGroupItem)Utilities.DeepCopy(item);
                    listCloneData.Add(itemClone);
                }
                _SavedLPRGroupByServer.Clear();

                _SavedLPRGroupByServer.TryAdd(serverName, listCloneData);

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds the set request body. An Edit of an item that already has a server ID sends only
        /// the name. Any other item sends the name and its lowercased app type; this includes a new
        /// item renamed before saving, whose ID is still null and whose type is Edit. If
        /// LPRGroupAppType is null, ToLower throws, null is returned, and SaveLPRGroup skips the
        /// item without counting it as a success or a failure.
        /// </summary>
        private LPRGroupSetRequest CreateBodyContentRequest(LPRGroupItem item)
        {
            try
            {

                if (item.ModifiedTextType == Constants.ModifiedType.Edit && item.LPRGroupID != null)
                {
                    return new LPRGroupSetRequest
                    {
                        GroupName = item.LPRGroupName
                    };
                }
                else
                {
                    return new LPRGroupSetRequest
                    {
                        GroupName = item.LPRGroupName,
                        AppType = item.LPRGroupAppType.ToLower()
                    };
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Only clears GroupName, and only when isDeleteItem is true. With the default argument
        /// nothing changes.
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
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns true only for a name that is not blank after trimming, is at most 255 characters
        /// after trimming, and is not a duplicate; each failure shows its own message. A null
        /// groupName throws at the first Trim, and both public callers catch that and return false.
        /// </summary>
        private bool ValidationGroup(string groupName)
        {
            if (string.IsNullOrEmpty(groupName.Trim()))
            {
                MessageBoxHub.ShowDialog(Resources.GroupNameInvalidMessage, Resources.ExtensionPluginName, Constants.MessageLayoutType.OKLayout, null, true, null, false, ServiceHub.GetLPRGroupManageWindowOwner());
                return false;
            }
            else if (groupName.Trim().Length > 255)
            {
                MessageBoxHub.ShowDialog(Resources.GroupNameExceedMessage, Resources.ExtensionPluginName, Constants.MessageLayoutType.OKLayout, null, true, null, false, ServiceHub.GetLPRGroupManageWindowOwner());
                return false;
            }
            else
            {
                List<LPRGroupItem> items = LPRGroupItems.ToList();
                // Compares the trimmed input with the stored names, ignoring case. With nothing
                // selected, any match is a duplicate. With a selection, a match counts only if it
                // has a server ID that differs from the selected item's ID. For example, renaming
                // the selected "Gate" (ID "7") to "gate" matches only itself and passes. A match
                // against an unsaved item, whose ID is null, is never counted while something is
                // selected.
                bool isExist = items.Any(x => x.LPRGroupName.ToLower().Equals(groupName.ToLower().TrimStart().TrimEnd()) && (LPRGroupItemSelected == null || ((LPRGroupItemSelected != null) && ((x.LPRGroupID != null) && !x.LPRGroupID.Equals(LPRGroupItemSelected.LPRGroupID)))));

                if (isExist)
                {
                    string msgDuplicated = string.Format(Resources.GroupNameDuplicateMessage, groupName);
                    MessageBoxHub.ShowDialog(msgDuplicated, Resources.ExtensionPluginName, Constants.MessageLayoutType.OKLayout, null, true, null, false, ServiceHub.GetLPRGroupManageWindowOwner());
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Adds a new unsaved group once the name passes validation. The appType argument is not
        /// used; the item takes this view model's app type. Returns true when the item is added,
        /// and false after a failed validation or a logged exception.
        /// </summary>
        public bool AddOrCopyLPRGroup(string groupName = null, string appType = null)
        {
            try
            {
                if (ValidationGroup(groupName))
                {
                    List<LPRGroupItem> items = LPRGroupItems.ToList();
                    if (items == null)
                    {
                        items = new List<LPRGroupItem>();
                    }

                    items.Add(new LPRGroupItem()
                    {
                        LPRGroupName = groupName.TrimStart().Trim(),
                        ModifiedTextType = ModifiedType.AddNew,
                        LPRGroupAppType = _AppType
                    });

                    // Replaces the list, ordered first by the numeric value of ModifiedTextType
                    // from high to low and then by name, so items with the same modification type
                    // stay together.
                    LPRGroupItems = new ObservableCollection<LPRGroupItem>(items.OrderByDescending(x => Convert.ToInt32(x.ModifiedTextType)).ThenBy(x => x.LPRGroupName).ToList());

                    // Clearing the selection runs SelectedChangeItem(null), which empties
                    // GroupName and restores add mode. It happens before IsChangedData is set, so
                    // no existing item is tagged as Edit.
                    if (LPRGroupItemSelected != null)
                    {
                        LPRGroupItemSelected = null;
                    }

                    IsChangedData = true;
                    IsSelectToUpdateRemove = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }

        /// <summary>
        /// Asks for confirmation, then removes the selected item from the working list and, if the
        /// item has a server ID, queues it in DeleteLPRGroups for SaveLPRGroup. Nothing is sent to
        /// the server here, and the selection is not cleared.
        /// </summary>
        public void RemoveLPRGroup()
        {
            try
            {
                if (LPRGroupItemSelected != null)
                {
                    // ShowDialog returns a nullable bool. A null result, for example when the
                    // dialog closes without an answer, is treated as No.
                    var resultMessageBox = MessageBoxHub.ShowDialog(Resources.DeleteGroupConfirmMessage, Resources.ExtensionPluginName, Constants.MessageLayoutType.YesNoLayout, null, false, null, false, ServiceHub.GetLPRGroupManageWindowOwner()) ?? default(bool);
                    if (resultMessageBox)
                    {
                        if (!string.IsNullOrEmpty(LPRGroupItemSelected.LPRGroupID))
                        {
                            DeleteLPRGroups.Add(LPRGroupItemSelected);
                        }
                        LPRGroupItems.Remove(LPRGroupItemSelected);

                        IsChangedData = true;
                        IsSelectToUpdateRemove = true;
                    }
                }
                else
                {
                    MessageBoxHub.ShowDialog(Resources.NoGroupSelectedMessage, Resources.ExtensionPluginName, Constants.MessageLayoutType.OKLayout, null, true, null, false, ServiceHub.GetLPRGroupManageWindowOwner());
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Renames the selected group in the working list after validation. It needs
        /// LPRGroupItemSelected to be set: with no selection the lookup throws, the exception is
        /// logged and false is returned. It also returns false when the trimmed new name exactly
        /// equals the current name, case included.
        /// </summary>
        public bool UpdateLPRGroup(string groupName)
        {
            try
            {
                if (ValidationGroup(groupName))
                {
                    List<LPRGroupItem> items = LPRGroupItems.ToList();

                    // The list holds the same references as the collection, so changing the found
                    // item changes the displayed item. The fallback match on name, ignoring case,
                    // is what finds an unsaved item whose ID is null.
                    LPRGroupItem itemSelected = items.FirstOrDefault(x => (((x.LPRGroupID != null) && (x.LPRGroupID.Equals(LPRGroupItemSelected.LPRGroupID))) || (x.LPRGroupName.ToLower().Equals(LPRGroupItemSelected.LPRGroupName.ToLower()))));

                    if ((itemSelected != null) && (!itemSelected.LPRGroupName.Equals(groupName.TrimStart().TrimEnd())))
                    {
                        itemSelected.LPRGroupName = groupName.TrimStart().TrimEnd();
                        // An unsaved item renamed here is tagged Edit but keeps a null ID, so
                        // SaveLPRGroup still sends it as an addition.
                        itemSelected.ModifiedTextType = ModifiedType.Edit;

                        GroupName = string.Empty;
                        LPRGroupItemSelected = null;

                        IsChangedData = true;
                        IsSelectToUpdateRemove = true;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return false;
        }


        /// <summary>
        /// Discards all local work by dropping the queued deletions and reloading from the server.
        /// CancelDataChanged, by contrast, restores from the stored snapshot without a server call.
        /// </summary>
        public void CancelChanges()
        {
            if (DeleteLPRGroups != null)
            {
                DeleteLPRGroups.Clear();
            }
            GetLPRGroup(_CurrentServerName);
            GroupName = string.Empty;
        }


        /// <summary>
        /// Sends pending changes in three passes: additions (items with no ID), then edits (items
        /// with an ID and tagged Edit), then queued deletions. Requests go one at a time; in mode 2
        /// each one calls WaitForReceiveRespone before the next is sent. Returns true whenever it
        /// reaches the end, even if some requests failed. It returns false only after a logged
        /// exception, and that path also resets the two hit-test flags.
        /// </summary>
        public bool SaveLPRGroup()
        {
            try
            {
                int countAdded = 0;
                int countAddFail = 0;
                int countEdited = 0;
                int countEditFail = 0;
                int countDeleted = 0;
                int countDeleteFail = 0;

                bool isDeleteError = false;
                bool isEditedError = false;

                var addedItems = LPRGroupItems.Where(x => x.LPRGroupID == null);
                if (addedItems != null && addedItems.Any())
                {
                    foreach (var item in addedItems)
                    {
                        var requestBody = CreateBodyContentRequest(item);

                        if (requestBody != null)
                        {
                            LPRGroupSetResponse lprGroupSetResponse = null;
                            var messageId = Guid.NewGuid();
                            if (Utilities.GetNetworkCommunicationMode() == 2)
                            {
                                iAGMessage messageRequestSetLPRGroup = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "SetLPRGroup",
                                    Request = requestBody,
                                    ServerName = _CurrentServerName
                                };

                                DraroDexFactory.DraroDexMessage.Add(messageRequestSetLPRGroup);
                                DraroDexFactory.SendRequestTo3rdServerCB(messageRequestSetLPRGroup);
                                Utilities.WaitForReceiveRespone(messageRequestSetLPRGroup, 1800);
                                var lprGroupSetMsgProgressing = Utilities.GetProgressingMessage(messageId);
                                if (lprGroupSetMsgProgressing != null && lprGroupSetMsgProgressing.Response != null)
                                {
                                    lprGroupSetResponse = JsonConvert.DeserializeObject<LPRGroupSetResponse>(lprGroupSetMsgProgressing.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(messageRequestSetLPRGroup);
                                }
                            }
                            else
                            {
                                lprGroupSetResponse = RequestApi.GetInstance().SetLPRGroup(requestBody, _CurrentServerName);
                            }

                            // Success requires the status string to be exactly "true". Any other
                            // value, or a missing response or status body, counts as a failed
                            // addition. A missing ResultBody with a "true" status throws on the
                            // next step, and the catch ends the whole save.
                            if (lprGroupSetResponse != null &&
                                 lprGroupSetResponse.StatusBody != null &&
                                 "true".Equals(lprGroupSetResponse.StatusBody.Status))
                            {
                                // A successful add stores the new server ID and resets the type to
                                // None. editedItems is evaluated lazily after this pass, so a new
                                // item that was renamed before saving no longer matches the edit
                                // filter and is not sent a second time.
                                item.ModifiedTextType = Constants.ModifiedType.None;
                                item.LPRGroupID = lprGroupSetResponse.ResultBody.GroupID;

                                countAdded += 1;
                            }
                            else
                            {
                                countAddFail += 1;
                            }
                        }
                    }
                }

                var editedItems = LPRGroupItems.Where(x => x.LPRGroupID != null && x.ModifiedTextType.Equals(Constants.ModifiedType.Edit));
                if (editedItems != null && editedItems.Any())
                {
                    foreach (var item in editedItems)
                    {
                        var requestBody = CreateBodyContentRequest(item);

                        if (requestBody != null)
                        {
                            BaseResponse updateGroupResponse = null;
                            var messageId = Guid.NewGuid();

                            if (Utilities.GetNetworkCommunicationMode() == 2)
                            {
                                iAGMessage messageRequestUpdateLPRGroup = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "UpdateLPRGroup",
                                    Request = requestBody,
                                    GroupId = item.LPRGroupID,
                                    ServerName = _CurrentServerName
                                };

                                DraroDexFactory.DraroDexMessage.Add(messageRequestUpdateLPRGroup);
                                DraroDexFactory.SendRequestTo3rdServerCB(messageRequestUpdateLPRGroup);
                                Utilities.WaitForReceiveRespone(messageRequestUpdateLPRGroup, 1800);
                                var lprGroupUpdateMsgProgressing = Utilities.GetProgressingMessage(messageId);
                                if (lprGroupUpdateMsgProgressing != null && lprGroupUpdateMsgProgressing.Response != null)
                                {
                                    updateGroupResponse = JsonConvert.DeserializeObject<BaseResponse>(lprGroupUpdateMsgProgressing.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(messageRequestUpdateLPRGroup);
                                }
                            }
                            else
                            {
                                updateGroupResponse = RequestApi.GetInstance().UpdateLPRGroup(requestBody, item.LPRGroupID, _CurrentServerName);
                            }

                            // With a missing response or status body, an edit is counted as a
                            // failure. A delete in that case is counted as neither.
                            if (updateGroupResponse != null &&
                                updateGroupResponse.StatusBody != null)
                            {
                                if ("true".Equals(updateGroupResponse.StatusBody.Status))
                                {
                                    item.ModifiedTextType = Constants.ModifiedType.None;
                                    countEdited += 1;
                                }
                                else
                                {
                                    countEditFail += 1;
                                    // Only the first detail's code is checked. When it is S0016,
                                    // an explanatory line is added to the edit failure message.
                                    if (updateGroupResponse.StatusBody.Details != null && updateGroupResponse.StatusBody.Details.Any() && "S0016".Equals(updateGroupResponse.StatusBody.Details[0].Code))
                                    {
                                        isEditedError = true;
                                    }
                                }
                            }
                            else
                            {
                                countEditFail += 1;
                            }
                        }
                    }

                }

                // The loop removes successful entries from DeleteLPRGroups, so it iterates over a
                // ToList copy rather than the list being changed.
                var deleteItems = DeleteLPRGroups.ToList<LPRGroupItem>();
                if (deleteItems != null && deleteItems.Any())
                {
                    foreach (var del in deleteItems)
                    {
                        BaseResponse deleteGroupResponse = null;
                        var messageId = Guid.NewGuid();
                        if (Utilities.GetNetworkCommunicationMode() == 2)
                        {
                            iAGMessage messageRequestDeleteLPRGroup = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "DeleteLPRGroup",
                                GroupId = del.LPRGroupID,
                                ServerName = _CurrentServerName
                            };

                            DraroDexFactory.DraroDexMessage.Add(messageRequestDeleteLPRGroup);
                            DraroDexFactory.SendRequestTo3rdServerCB(messageRequestDeleteLPRGroup);
                            Utilities.WaitForReceiveRespone(messageRequestDeleteLPRGroup, 1800);
                            var lprGroupDeleteMsgProgressing = Utilities.GetProgressingMessage(messageId);
                            if (lprGroupDeleteMsgProgressing != null && lprGroupDeleteMsgProgressing.Response != null)
                            {
                                deleteGroupResponse = JsonConvert.DeserializeObject<BaseResponse>(lprGroupDeleteMsgProgressing.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(messageRequestDeleteLPRGroup);
                            }
                        }
                        else
                        {
                            deleteGroupResponse = RequestApi.GetInstance().DeleteLPRGroup(del.LPRGroupID, _CurrentServerName);
                        }

                        if (deleteGroupResponse != null &&
                            deleteGroupResponse.StatusBody != null)
                        {
                            if ("true".Equals(deleteGroupResponse.StatusBody.Status))
                            {
                                countDeleted += 1;
                                DeleteLPRGroups.Remove(del);
                            }
                            else
                            {
                                countDeleteFail += 1;
                                if (deleteGroupResponse.StatusBody.Details != null && deleteGroupResponse.StatusBody.Details.Any() && "S0016".Equals(deleteGroupResponse.StatusBody.Details[0].Code))
                                {
                                    isDeleteError = true;
                                }
                            }
                        }
                    }
                }

                // Builds one summary with a line for each nonzero count, in this order: added, add
                // failed, edited, edit failed, deleted, delete failed. For example, two successful
                // additions and one edit failing with S0016 give the add success line, then the
                // edit failure line, then the S0016 text in parentheses on its own line.
                string messageNotify = string.Empty;

                if (countAdded > 0)
                {
                    messageNotify += string.Format(Resources.AddItemsSuccessMessage, countAdded) + (Environment.NewLine);
                }
                if (countAddFail > 0)
                {
                    messageNotify = messageNotify + string.Format(Resources.AddItemsFailureMessage, countAddFail) + Environment.NewLine;
                }

                if (countEdited > 0)
                {
                    messageNotify = messageNotify + string.Format(Resources.UpdateItemsSuccessMessage, countEdited) + Environment.NewLine;
                }
                if (countEditFail > 0)
                {
                    if (isEditedError)
                    {
                        messageNotify += string.Format(Resources.UpdateItemsFailureMessage, countEditFail) + Environment.NewLine + "(" + Resources.S0016Message + ").";
                        messageNotify += Environment.NewLine;
                    }
                    else
                    {
                        messageNotify += string.Format(Resources.UpdateItemsFailureMessage, countEditFail) + Environment.NewLine;
                    }
                }

                if (countDeleted > 0)
                    messageNotify = messageNotify + string.Format(Resources.DeleteItemsSuccessMessage, countDeleted) + Environment.NewLine;
                if (countDeleteFail > 0)
                    messageNotify = messageNotify + (!isDeleteError ? string.Format(Resources.DeleteItemsFailureMessage, countDeleteFail) : string.Format(Resources.DeleteItemsFailureMessage, countDeleteFail)
                        + Environment.NewLine + "(" + Resources.S0016Message + ").");

                if (!string.IsNullOrEmpty(messageNotify))
                {
                    MessageBoxHub.ShowDialog(messageNotify, Resources.ExtensionPluginName, Constants.MessageLayoutType.OKLayout, null, false, null, false, ServiceHub.GetLPRGroupManageWindowOwner());
                }

                // All queued deletions are dropped, including failed ones, and the list is
                // reloaded from the server. Failed additions and edits therefore also disappear
                // from the working list.
                DeleteLPRGroups.Clear();
                GetLPRGroup(_CurrentServerName);

                IsChangedData = false;
                IsSelectToUpdateRemove = false;
                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            IsHitTestVisible = false;
            IsHitTestVisibleAddButton = true;
            return false;
        }

        /// <summary>
        /// Checks only the untrimmed length against 255 and reports the result through isValid.
        /// Unlike ValidationGroup, it does not check for blanks or duplicates, and a null groupName
        /// throws to the caller.
        /// </summary>
        public void ValidationGroupName(string groupName, ref bool isValid)
        {
            isValid = true;
            if (groupName.Length > 255)
            {
                MessageBoxHub.ShowDialog(Resources.GroupNameExceedMessage, Resources.ExtensionPluginName, Constants.MessageLayoutType.OKLayout, null, true, null, false, ServiceHub.GetLPRGroupManageWindowOwner());
                isValid = false;
            }
        }

        /// <summary>
        /// Switches the form between edit mode, when item is non-null, and add mode, when it is
        /// null. In edit mode GroupName takes the item's name and the add button is blocked; in add
        /// mode GroupName is emptied and adding is enabled again.
        /// </summary>
        public void SelectedChangeItem(LPRGroupItem item)
        {
            try
            {
                if (item != null)
                {
                    IsCheckedChangeData = false;
                    GroupName = item.LPRGroupName;
                    IsCheckedChangeData = true;

                    IsEdited = true;
                    IsHitTestVisible = true;
                    IsSelectToUpdateRemove = true;
                    IsHitTestVisibleAddButton = false;
                }
                else
                {
                    DeselectAllFeatureItem(isDeleteItem: true);

                    IsEdited = false;
                    IsHitTestVisible = false;
                    IsSelectToUpdateRemove = false;
                    IsHitTestVisibleAddButton = true;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rebuilds LPRGroupItems in place from the snapshot when isCancelData is true, or from the
        /// loaded list otherwise, adding the result of Utilities.DeepCopy for each entry. An empty
        /// server name, or a server missing from the dictionary, leaves the list unchanged.
        /// </summary>
        private void OnServerItemSelectionChanged(string serverName, bool isCancelData = false)
        {
            try
            {
                if (string.IsNullOrEmpty(serverName))
                {
                    return;
                }

                List<LPRGroupItem> listGroupItem = null;
                if (isCancelData)
                {
                    if (_SavedLPRGroupByServer != null && _SavedLPRGroupByServer.ContainsKey(serverName))
                    {
                        _SavedLPRGroupByServer.TryGetValue(serverName, out listGroupItem);
                    }
                }
                else
                {
                    if (_LPRGroupByServer != null && _LPRGroupByServer.ContainsKey(serverName))
                    {
                        _LPRGroupByServer.TryGetValue(serverName, out listGroupItem);
                    }
                }
                if (listGroupItem != null)
                {
                    // Clearing and refilling keeps the same collection object, so bindings see
                    // collection changes rather than a new LPRGroupItems value.
                    LPRGroupItems.Clear();
                    foreach (var item in listGroupItem)
                    {
                        var itemClone = (LPRGroupItem)Utilities.DeepCopy(item);
                        LPRGroupItems.Add(itemClone);
                    }
                    IsChangedData = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Restores the working list from the current server's saved snapshot without contacting
        /// the server. Pending deletions in DeleteLPRGroups are left as they are, unlike in
        /// CancelChanges.
        /// </summary>
        public void CancelDataChanged()
        {
            IsChangedData = false;
            IsEdited = false;
            if (_SavedLPRGroupByServer != null && !string.IsNullOrEmpty(_CurrentServerName))
            {
                List<LPRGroupItem> listGroupItem = new List<LPRGroupItem>();
                // TryGetValue writes null when the key is missing, for example before GetLPRGroup
                // has stored the current server. The selection is then left as it is.
                _SavedLPRGroupByServer.TryGetValue(_CurrentServerName, out listGroupItem);
                if (LPRGroupItemSelected != null && listGroupItem != null)
                {
                    // Reselects by exact, case-sensitive name. Assigning the selection runs
                    // SelectedChangeItem, which fills GroupName from the snapshot entry.
                    var selectedItem = listGroupItem.FirstOrDefault(a => a.LPRGroupName.Equals(LPRGroupItemSelected.LPRGroupName));
                    if (selectedItem != null)
                    {
                        LPRGroupItemSelected = selectedItem;
                    }

                }

                // Entries with empty names are removed from the stored snapshot list itself, so
                // they are also gone for any later cancel, not only for this rebuild.
                foreach (var serverGroupItem in _SavedLPRGroupByServer)
                {
                    if (serverGroupItem.Key.Equals(_CurrentServerName))
                    {
                        serverGroupItem.Value.RemoveAll(a => string.IsNullOrEmpty(a.LPRGroupName));
                    }
                }

                OnServerItemSelectionChanged(_CurrentServerName, isCancelData: true);
            }

            // These lines run after any reselection above, so they set the button flags for add
            // mode even when a selection was restored.
            IsSelectToUpdateRemove = false;
            IsHitTestVisibleAddButton = true;
            IsHitTestVisible = false;
        }

        public void NotifyGroupChanged()
        {
            LPRGroupsChanged?.Invoke(LPRGroupItems, _CurrentServerName);
        }

        /// <summary>
        /// Matches trimmed text as a substring, ignoring case. An empty or all-space input matches
        /// every name and shows all items. A null input changes nothing, leaving the previous
        /// visibility.
        /// </summary>
        private void SearchGroupFilter(string inputText)
        {
            if (LPRGroupItems != null && inputText != null)
            {
                foreach (var item in LPRGroupItems)
                {
                    item.IsVisibled = item.LPRGroupName.Trim().ToLower().Contains(inputText.Trim().ToLower());
                }
            }
        }
        #endregion

        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// Disposes the selected item and clears the selection; through the setter this also
        /// empties GroupName and resets the button flags. _DisposedValue is set at the end, so a
        /// second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (LPRGroupItemSelected != null)
                    {
                        LPRGroupItemSelected.Dispose();
                        LPRGroupItemSelected = null;
                    }
                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
