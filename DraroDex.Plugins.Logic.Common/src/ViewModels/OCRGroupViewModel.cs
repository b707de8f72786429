/*
 * Holds an editable list of OCR groups for one server and keeps it in step with that server.
 * GetOCRGroup loads the groups, either through a queued message in DraroDexFactory that is waited
 * on or through a direct RequestApi call, sorts them by name and keeps a deep-copied snapshot for
 * cancelling. AddOrCopyOCRGroup, UpdateOCRGroup and RemoveOCRGroup change only the local
 * collection, marking rows with ModifiedTextType or queueing them in DeleteOCRGroups. SaveOCRGroup
 * then sends adds, edits and deletes in that order, shows a summary of counts and reloads from the
 * server. Selecting a row fills GroupName and switches the button and hit-test flags between add
 * mode and edit mode.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest.SetMatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models.Class.OCR;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class OCRGroupViewModel : ViewModelBase, IDisposable
    {
        #region Events and delegates

        /// <summary>
        /// Handler signature for OCRGroupsChanged; it receives the live collection itself and the
        /// server name it was loaded for.
        /// </summary>
        public delegate void NotifyGetGroups(ObservableCollection<OCRGroupItem> data, string serverName);

        public event NotifyGetGroups OCRGroupsChanged;

        #endregion Events and delegates

        #region Public property

        public bool StopParentScrollMapContainer { get; set; } = true;

        public bool StopParentScrollCameraList { get; set; } = true;

        public bool StopParentScrollMapList { get; set; } = true;

        #region Data item source
        private ObservableCollection<OCRGroupItem> _OCRGroupItems;
        private List<OCRGroupItem> _DeleteOCRGroups;
        public ObservableCollection<OCRGroupItem> OCRGroupItems
        {
            get => _OCRGroupItems;
            set
            {
                _OCRGroupItems = value;
                OnPropertyChanged(nameof(OCRGroupItems));
            }
        }

        /// <summary>
        /// Assigning this property replaces the whole list and flags the form as edited; adding to
        /// or removing from the list, as RemoveOCRGroup and SaveOCRGroup do, goes around the setter
        /// and raises no notification.
        /// </summary>
        public List<OCRGroupItem> DeleteOCRGroups
        {
            get => _DeleteOCRGroups;
            set
            {
                _DeleteOCRGroups = value;
                OnPropertyChanged(nameof(DeleteOCRGroups));
                IsCheckedChangeData = true;
                IsEdited = true;
            }
        }
        #endregion Data item source

        #region Item selection change handling operationw
        private OCRGroupItem _OCRGroupItemSelected;
        private bool _IsSelectToUpdateRemove = false;
        private bool _IsHitTestVisibleAddButton = true;
        private bool _IsHitTestVisible = false;
        /// <summary>
        /// Every assignment, including null, runs SelectedChangeItem after the change notification,
        /// so setting this property also rewrites GroupName and the add/edit mode flags.
        /// </summary>
        public OCRGroupItem OCRGroupItemSelected
        {
            get => _OCRGroupItemSelected;
            set
            {
                _OCRGroupItemSelected = value;
                OnPropertyChanged(nameof(OCRGroupItemSelected));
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
            get
            {
                return _IsHitTestVisible;
            }
            set
            {
                _IsHitTestVisible = value;
                OnPropertyChanged(nameof(IsHitTestVisible));
            }
        }
        #endregion Item selection change handling operationw

        #region Information input form selection change handling operationw

        private bool _IsEdited;
        private string _GroupName;
        private string _AppType;
        private bool _IsChangedData;
        private string _SearchGroupRuleText;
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
                // Names longer than 255 characters are cut to their first 255, e.g. a
                // 300-character value is stored as characters 0 to 254. The warning goes through
                // an async call that is not awaited, so the setter stores the shortened value
                // without waiting for the user.
                if (!string.IsNullOrEmpty(value) && value.Length > 255)
                {
                    MessageBoxHub.ShowMessageBoxAsync(
                       Resources.GroupNameExceedMessage,
                       Resources.ExtensionPluginName,
                       MessageLayoutType.OKLayout);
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

        public bool IsChangedData
        {
            get => _IsChangedData;
            set
            {
                _IsChangedData = value;
                // Raising the flag while a named row is selected marks that row as Edit, so
                // SaveOCRGroup sends it as an update if it already has a GroupId. Setting the flag
                // to false changes no row.
                if (_IsChangedData && OCRGroupItemSelected != null && !string.IsNullOrEmpty(OCRGroupItemSelected.GroupName))
                {
                    OCRGroupItemSelected.ModifiedTextType = Constants.ModifiedType.Edit;
                }
                OnPropertyChanged(nameof(IsChangedData));
            }
        }

        public string SearchGroupRuleText
        {
            get
            {
                return _SearchGroupRuleText;
            }
            set
            {
                _SearchGroupRuleText = value;
                OnPropertyChanged(nameof(SearchGroupRuleText));
                // Each change of the search text re-evaluates the visibility of every row right
                // away.
                SearchGroupFilter(_SearchGroupRuleText);
            }
        }
        #endregion Information input form selection change handling operationw

        #endregion Public property

        #region Private property

        /// <summary>
        /// Server that every save, reload and cancel in this class acts on; in the shown code it is
        /// assigned only by the constructor.
        /// </summary>
        private string _CurrentServerName { get; set; }

        /// <summary>
        /// Live cache of loaded groups keyed by server name. GetOCRGroup clears it before adding,
        /// so it holds at most the last server loaded, and its list shares item instances with
        /// OCRGroupItems as loaded.
        /// </summary>
        private ConcurrentDictionary<string, List<OCRGroupItem>> _OCRGroupByServer = new ConcurrentDictionary<string, List<OCRGroupItem>>();

        /// <summary>
        /// Snapshot used to restore the list on cancel; it holds deep copies, so edits to rows in
        /// OCRGroupItems do not reach it. Like the live cache it holds at most one server.
        /// </summary>
        private ConcurrentDictionary<string, List<OCRGroupItem>> _SavedOCRGroupByServer = new ConcurrentDictionary<string, List<OCRGroupItem>>();

        private bool IsCheckedChangeData
            = true;

        #endregion Private property

        #region Constructors

        /// <summary>
        /// The app type and server fields are set directly, so no PropertyChanged is raised for
        /// them. Unless isWithoutGetGroups is true the groups are fetched synchronously here, so
        /// constructing the view model can block until the server answers or the wait ends; with it
        /// true the collection stays empty until GetOCRGroup is called.
        /// </summary>
        public OCRGroupViewModel(string serverName, string appType, bool isWithoutGetGroups = false)
        {
            if (OCRGroupItems == null)
            {
                OCRGroupItems = new ObservableCollection<OCRGroupItem>();
            }
            if (_DeleteOCRGroups == null)
            {
                _DeleteOCRGroups = new List<OCRGroupItem>();
            }
            _AppType = appType;
            _CurrentServerName = serverName;
            if (!isWithoutGetGroups)
            {
                GetOCRGroup(serverName);
            }
        }

        #endregion Constructors

        #region Public Method
        /// <summary>
        /// Get list of OCR group
        /// </summary>
        /// <param name="serverName"></param>
        public void GetOCRGroup(string serverName)
        {
            try
            {
                // A null or empty server name returns before anything is touched, so the current
                // list and both caches stay as they were.
                if (string.IsNullOrEmpty(serverName))
                    return;
                OCRGroupGetResponse OCRGroupGetResponse = null;
                var progressingMessageHandle = Guid.NewGuid();
                // In this mode the request is registered in DraroDexFactory.DraroDexMessage, sent,
                // and waited on with a limit of 1800 before the reply is read back by its Guid. If
                // no reply arrives the response stays null and the list below is built empty.
                if (Utilities.GetNetworkCommunicationMode() == NetworkCommunicationMode.IAGFactory_With_Matching)
                {
                    iAGMessage msgInfo = new iAGMessage()
                    {
                        MessageId = progressingMessageHandle,
                        ApiName = "GetOCRGroup",
                        ServerName = serverName,
                        AppType = _AppType
                    };

                    DraroDexFactory.DraroDexMessage.Add(msgInfo);
                    DraroDexFactory.SendRequestTo3rdServerCB(msgInfo);
                    Utilities.WaitForReceiveRespone(msgInfo, 1800);
                    var progressingMessage = Utilities.GetProgressingMessage(progressingMessageHandle);
                    if (progressingMessage != null && progressingMessage.Response != null)
                    {
                        OCRGroupGetResponse = JsonConvert.DeserializeObject<DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse.OCRGroupGetResponse>(progressingMessage.Response.ToString());
                        // The message is taken out of DraroDexMessage only after a reply has been
                        // read from it.
                        DraroDexFactory.DraroDexMessage.Remove(msgInfo);
                    }
                }
                else
                {
                    OCRGroupGetResponse = RequestApi.GetInstance().GetOCRGroup(_AppType, serverName);
                }

                // A null response gives an empty list, which still replaces OCRGroupItems and both
                // caches, so a failed fetch leaves no groups visible.
                List<OCRGroupItem> lstOCRGroup = new List<OCRGroupItem>();
                if (OCRGroupGetResponse != null)
                {
                    foreach (OCRGroupGetResponseItem response in OCRGroupGetResponse.ResultBody.OCRGroups)
                    {
                        // Each row takes GroupAppType from this view model's AppType in lower
                        // case, not from the response; a null AppType throws here and the
                        // exception is logged with the collection left as it was before the call.
                        var OCRGroup = new OCRGroupItem()
                        {
                            GroupName = !string.IsNullOrEmpty(response.GroupName) ? response.GroupName : string.Empty,
                            GroupId = response.GroupID,
                            GroupAppType = AppType.ToLower()
                        };
                        lstOCRGroup.Add(OCRGroup);
                    }
                    lstOCRGroup = lstOCRGroup.OrderBy(x => x.GroupName).ToList();
                }
                // The ObservableCollection copies the list's references, so the same item objects
                // sit in OCRGroupItems and in the live cache; only the snapshot built below gets
                // separate copies.
                OCRGroupItems = new ObservableCollection<OCRGroupItem>(lstOCRGroup);
                _OCRGroupByServer.Clear();
                _OCRGroupByServer.TryAdd(serverName, lstOCRGroup);
                // Make a copy server data if cancle change.
                List<OCRGroupItem> savedDataCopy = new List<OCRGroupItem>();
                foreach (var item in OCRGroupItems)
                {
                    var GroupItem = (OCRGroupItem)Utilities.DeepCopy(item);
                    savedDataCopy.Add(GroupItem);
                }
                _SavedOCRGroupByServer.Clear();
                _SavedOCRGroupByServer.TryAdd(serverName, savedDataCopy);
            }
            catch (Exception ex)
            {
                // Exceptions are logged by message only and swallowed; fields assigned before the
                // failing step keep their new values.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private OCRGroupSetRequest CreateBodyContentRequest(OCRGroupItem item)
        {
            try
            {
                // An already-saved group marked Edit is sent with its name only, and the update
                // calls pass its GroupId alongside. Every other row, including a new row renamed
                // before saving and so marked Edit with no GroupId, is sent with the name plus the
                // lower-cased app type as an add.
                if (item.GroupId != null && item.ModifiedTextType.Equals(Constants.ModifiedType.Edit))
                {
                    return new OCRGroupSetRequest()
                    {
                        GroupName = item.GroupName
                    };
                }
                return new OCRGroupSetRequest()
                {
                    GroupName = item.GroupName,
                    AppType = item.GroupAppType.ToLower()
                };
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            // A null return makes SaveOCRGroup skip the row without counting it as a success or a
            // failure.
            return null;
        }

        public bool AddOrCopyOCRGroup(string groupName = null, string appType = null)
        {
            try
            {
                // ValidationGroup trims and checks the name and shows its own dialog on failure; a
                // null name throws inside it, lands in the catch below and gives false.
                if (ValidationGroup(groupName))
                {
                    List<OCRGroupItem> lstGroup = OCRGroupItems.ToList();
                    if (lstGroup == null)
                    {
                        lstGroup = new List<OCRGroupItem>();
                    }
                    // The new row has no GroupId, which is what SaveOCRGroup uses to send it
                    // through the add pass.
                    lstGroup.Add(new OCRGroupItem()
                    {
                        GroupName = groupName.Trim(),
                        ModifiedTextType = Constants.ModifiedType.AddNew,
                        GroupAppType = _AppType
                    });
                    // Rows are ordered by the numeric value of ModifiedTextType, highest first,
                    // then by name, so where the new AddNew row appears depends on how that enum
                    // is numbered relative to None and Edit.
                    OCRGroupItems = new ObservableCollection<OCRGroupItem>(lstGroup.OrderByDescending(x => Convert.ToInt32(x.ModifiedTextType)).ThenBy(x => x.GroupName).ToList());
                    // When a row is selected, clearing it runs SelectedChangeItem(null), which
                    // empties GroupName and returns the buttons to add mode. Because this happens
                    // before IsChangedData is raised, that setter finds nothing selected and marks
                    // no existing row as Edit.
                    if (OCRGroupItemSelected != null)
                    {
                        OCRGroupItemSelected = null;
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

        public void RemoveOCRGroup()
        {
            try
            {
                if (OCRGroupItemSelected != null)
                {
                    Window OwnerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                    bool? result = MessageBoxHub.ShowDialog(
                        Resources.DeleteGroupConfirmMessage,
                        Resources.ExtensionPluginName,
                        MessageLayoutType.YesNoLayout,
                        currentWindowOwner: OwnerWindow);
                    // Only a Yes answer changes anything; any other result leaves the list as it
                    // is.
                    if (result == true)
                    {
                        // Rows without a GroupId exist only locally, so they are just dropped from
                        // the collection; rows with one are queued so SaveOCRGroup can send a
                        // delete for them.
                        if (!string.IsNullOrEmpty(OCRGroupItemSelected.GroupId))
                        {
                            DeleteOCRGroups.Add(OCRGroupItemSelected);
                        }
                        OCRGroupItems.Remove(OCRGroupItemSelected);
                        // The selection still refers to the removed row here, so the IsChangedData
                        // setter marks that row as Edit; the delete pass in SaveOCRGroup does not
                        // read that mark.
                        IsChangedData = true;
                        IsSelectToUpdateRemove = true;
                    }
                }
                else
                {
                    Window OwnerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                    MessageBoxHub.ShowDialog(
                        Resources.NoGroupSelectedMessage,
                        Resources.ExtensionPluginName,
                        MessageLayoutType.OKLayout,
                        currentWindowOwner: OwnerWindow);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        public bool UpdateOCRGroup(string groupName)
        {
            try
            {
                if (ValidationGroup(groupName))
                {
                    // The row is found by the selection's GroupId or by a case-insensitive name
                    // match; with nothing selected this throws, is logged, and false is returned.
                    var OCRGroup = OCRGroupItems.FirstOrDefault(x => (x.GroupId != null && x.GroupId.Equals(OCRGroupItemSelected.GroupId)) || x.GroupName.ToLower().Equals(OCRGroupItemSelected.GroupName.ToLower()));
                    // The rename is applied only when the trimmed text differs from the stored
                    // name by ordinal comparison, so a case-only change such as "gate" to "Gate"
                    // counts, while retyping the same name returns false with no message.
                    if (OCRGroup != null && !OCRGroup.GroupName.Equals(groupName.Trim()))
                    {
                        OCRGroup.GroupName = groupName.Trim();
                        // A new unsaved row renamed here is also marked Edit but keeps a null
                        // GroupId, so SaveOCRGroup still sends it through the add pass.
                        OCRGroup.ModifiedTextType = Constants.ModifiedType.Edit;
                        GroupName = string.Empty;
                        // Clearing the selection runs SelectedChangeItem(null), which empties
                        // GroupName again and resets the mode flags; IsChangedData is raised
                        // afterwards, so its setter marks no row.
                        OCRGroupItemSelected = null;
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

        public void CancelChanges()
        {
            // Pending deletions are dropped before the reload, so removed groups come back with
            // the server list and a later save sends no delete for them.
            DeleteOCRGroups?.Clear();
            GetOCRGroup(_CurrentServerName);
            GroupName = string.Empty;
        }

        /// <summary>
        /// Returns true whenever the three passes finish, even if some requests failed, since
        /// failures are only counted and reported in the summary dialog; false comes back only when
        /// an exception escapes.
        /// </summary>
        public bool SaveOCRGroup()
        {
            int numberOfAdd = 0;
            int numberOfAddFail = 0;
            int numberOfUpdate = 0;
            int numberOfUpdateFail = 0;
            int numberOfDelete = 0;
            int numberOfDeleteFail = 0;
            bool isExistedGroupError_update = false;
            bool isExistedGroupError_delete = false;
            try
            {
                //Send request to add data
                var newOCRGroups = OCRGroupItems.Where(x => x.GroupId == null);
                if (newOCRGroups != null && newOCRGroups.Any())
                {
                    // Every row without a GroupId is sent as an add, whatever its
                    // ModifiedTextType, using the same two transport modes as GetOCRGroup.
                    foreach (var item in newOCRGroups)
                    {
                        var bodyContent = CreateBodyContentRequest(item);
                        if (bodyContent != null)
                        {
                            OCRGroupSetResponse response = null;
                            var progressingMessageHandle = Guid.NewGuid();

                            if (Utilities.GetNetworkCommunicationMode() == NetworkCommunicationMode.IAGFactory_With_Matching)
                            {
                                iAGMessage msgInfo = new iAGMessage()
                                {
                                    MessageId = progressingMessageHandle,
                                    ApiName = "SetOCRGroup",
                                    Request = bodyContent,
                                    ServerName = _CurrentServerName
                                };

                                DraroDexFactory.DraroDexMessage.Add(msgInfo);
                                DraroDexFactory.SendRequestTo3rdServerCB(msgInfo);
                                Utilities.WaitForReceiveRespone(msgInfo, 1800);
                                var progressingMessage = Utilities.GetProgressingMessage(progressingMessageHandle);
                                if (progressingMessage != null && progressingMessage.Response != null)
                                {
                                    response = JsonConvert.DeserializeObject<OCRGroupSetResponse>(progressingMessage.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(msgInfo);
                                }
                            }
                            else
                            {
                                response = RequestApi.GetInstance().SetOCRGroup(bodyContent, _CurrentServerName);
                            }

                            // Success needs StatusBody.Status to be exactly the string "true". On
                            // success the row gets the server's GroupID and its mark is reset to
                            // None, so the edit pass that follows does not send it again; any
                            // other reply, including none, counts as one failed add.
                            if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status))
                            {
                                item.ModifiedTextType = Constants.ModifiedType.None;
                                item.GroupId = response.ResultBody.GroupID;
                                numberOfAdd++;
                            }
                            else
                            {
                                numberOfAddFail++;
                            }
                        }
                    }
                }

                //Send request to edit data
                var editOCRGroups = OCRGroupItems.Where(x => x.GroupId != null && x.ModifiedTextType.Equals(Constants.ModifiedType.Edit));
                // The edit query is lazy and first evaluated here, after the add pass, so it
                // already sees the GroupIds and None marks that pass assigned.
                if (editOCRGroups != null && editOCRGroups.Any())
                {
                    foreach (var item in editOCRGroups)
                    {
                        var bodyContent = CreateBodyContentRequest(item);
                        if (bodyContent != null)
                        {
                            BaseResponse response = null;
                            var progressingMessageHandle = Guid.NewGuid();

                            if (Utilities.GetNetworkCommunicationMode() == NetworkCommunicationMode.IAGFactory_With_Matching)
                            {
                                iAGMessage msgInfo = new iAGMessage()
                                {
                                    MessageId = progressingMessageHandle,
                                    ApiName = "UpdateOCRGroup",
                                    Request = bodyContent,
                                    GroupId = item.GroupId,
                                    ServerName = _CurrentServerName
                                };

                                DraroDexFactory.DraroDexMessage.Add(msgInfo);
                                DraroDexFactory.SendRequestTo3rdServerCB(msgInfo);
                                Utilities.WaitForReceiveRespone(msgInfo, 1800);
                                var progressingMessage = Utilities.GetProgressingMessage(progressingMessageHandle);
                                if (progressingMessage != null && progressingMessage.Response != null)
                                {
                                    response = JsonConvert.DeserializeObject<BaseResponse>(progressingMessage.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(msgInfo);
                                }
                            }
                            else
                            {
                                response = RequestApi.GetInstance().UpdateOCRGroup(bodyContent, item.GroupId, _CurrentServerName);
                            }

                            // An update with no response or no status body is counted as a
                            // failure. A delete in that case is counted as neither.
                            if (response != null && response.StatusBody != null)
                            {
                                if ("true".Equals(response.StatusBody.Status))
                                {
                                    item.ModifiedTextType = Constants.ModifiedType.None;
                                    numberOfUpdate++;
                                }
                                else
                                {
                                    numberOfUpdateFail++;
                                    // Only the first detail entry is checked; code S0016 on any
                                    // failed update makes the summary add Resources.S0016Message
                                    // once after the update failure line.
                                    if(response.StatusBody.Details != null && response.StatusBody.Details.Any() && "S0016".Equals(response.StatusBody.Details[0].Code))
                                    {
                                        isExistedGroupError_update = true;
                                    }
                                }
                            }
                            else
                            {
                                numberOfUpdateFail++;
                            }
                        }
                    }
                }

                //Send request to delete data
                var deleteOCRGroups = DeleteOCRGroups.ToList();
                // The loop walks a copy of DeleteOCRGroups because successful deletes are removed
                // from the original list inside it; removing from a List while enumerating it
                // directly throws InvalidOperationException.
                if (deleteOCRGroups != null && deleteOCRGroups.Any())
                {
                    foreach (var item in deleteOCRGroups)
                    {
                        BaseResponse response = null;
                        var progressingMessageHandle = Guid.NewGuid();

                        if (Utilities.GetNetworkCommunicationMode() == NetworkCommunicationMode.IAGFactory_With_Matching)
                        {
                            iAGMessage msgInfo = new iAGMessage()
                            {
                                MessageId = progressingMessageHandle,
                                ApiName = "DeleteLPRGroup",
                                GroupId = item.GroupId,
                                ServerName = _CurrentServerName
                            };

                            DraroDexFactory.DraroDexMessage.Add(msgInfo);
                            DraroDexFactory.SendRequestTo3rdServerCB(msgInfo);
                            Utilities.WaitForReceiveRespone(msgInfo, 1800);
                            var progressingMessage = Utilities.GetProgressingMessage(progressingMessageHandle);
                            if (progressingMessage != null && progressingMessage.Response != null)
                            {
                                response = JsonConvert.DeserializeObject<BaseResponse>(progressingMessage.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(msgInfo);
                            }
                        }
                        else
                        {
                            response = RequestApi.GetInstance().DeleteLPRGroup(item.GroupId, _CurrentServerName);
                        }

                        // A failed delete stays in DeleteOCRGroups only until the Clear after the
                        // summary, so a later save does not retry it.
                        if (response != null && response.StatusBody != null)
                        {
                            if ("true".Equals(response.StatusBody.Status))
                            {
                                numberOfDelete++;
                                DeleteOCRGroups.Remove(item);
                            }
                            else
                            {
                                numberOfDeleteFail++;
                                if (response.StatusBody.Details != null && response.StatusBody.Details.Any() && "S0016".Equals(response.StatusBody.Details[0].Code))
                                {
                                    isExistedGroupError_delete = true;
                                }
                            }
                        }
                    }
                }

                // Each non-zero count adds one formatted line in a fixed order, e.g. 2 adds and 1
                // failed update give the add success line followed by the update failure line. The
                // delete failure text comes last and gets no trailing newline when no S0016 code
                // was seen.
                string messageBox = string.Empty;
                if (numberOfAdd > 0)
                {
                    messageBox += string.Format(Resources.AddItemsSuccessMessage, numberOfAdd) + System.Environment.NewLine;
                }
                if (numberOfAddFail > 0)
                {
                    messageBox += string.Format(Resources.AddItemsFailureMessage, numberOfAddFail) + System.Environment.NewLine;
                }
                if (numberOfUpdate > 0)
                {
                    messageBox += string.Format(Resources.UpdateItemsSuccessMessage, numberOfUpdate) + System.Environment.NewLine;
                }
                if (numberOfUpdateFail > 0)
                {
                    messageBox += isExistedGroupError_update ? 
                        string.Format(Resources.UpdateItemsFailureMessage, numberOfUpdateFail) + System.Environment.NewLine + "(" + Resources.S0016Message + ")." + System.Environment.NewLine :
                        string.Format(Resources.UpdateItemsFailureMessage, numberOfUpdateFail) + System.Environment.NewLine;
                }
                if (numberOfDelete > 0)
                    messageBox += string.Format(Resources.DeleteItemsSuccessMessage, numberOfDelete) + System.Environment.NewLine;
                if (numberOfDeleteFail > 0)
                    messageBox += !isExistedGroupError_delete ? string.Format(Resources.DeleteItemsFailureMessage, numberOfDeleteFail)??"" :
                        string.Format(Resources.DeleteItemsFailureMessage, numberOfDeleteFail) + System.Environment.NewLine + "(" + Resources.S0016Message + ").";
                if (!string.IsNullOrEmpty(messageBox))
                {
                    Window OwnerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                    MessageBoxHub.ShowDialog(
                        messageBox,
                        Resources.ExtensionPluginName,
                        MessageLayoutType.OKLayout,
                        currentWindowOwner: OwnerWindow);
                }

                // The pending deletions are cleared and the list is reloaded, which replaces every
                // local row and both caches with the server's current state, dropping unsent or
                // failed local changes.
                DeleteOCRGroups.Clear();
                GetOCRGroup(_CurrentServerName);
                IsChangedData = false;
                IsSelectToUpdateRemove = false;
                return true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            // These flags are reset only on the exception path; the normal path has already
            // returned above without touching them.
            IsHitTestVisible = false;
            IsHitTestVisibleAddButton = true;
            return false;
        }

        /// <summary>
        /// Validate GroupName
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="isValid"></param>
        public void ValidationGroupName(string groupName, ref bool isValid)
        {
            // A null groupName throws NullReferenceException to the caller, since this method has
            // no catch. Length is counted untrimmed here, unlike ValidationGroup, which trims
            // first.
            isValid = true;
            if (groupName.Length > 255)
            {
                Window ownerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                MessageBoxHub.ShowDialog(
                    Resources.GroupNameExceedMessage,
                    Resources.ExtensionPluginName,
                    MessageLayoutType.OKLayout,
                    currentWindowOwner: ownerWindow);
                isValid = false;
            }
        }

        #endregion Public Method

        #region Private Method
        private bool ValidationGroup(string groupName)
        {
            // The checks run in order: blank after trimming, longer than 255 characters after
            // trimming, then a duplicate name; the first that fails shows its dialog and returns
            // false.
            if (string.IsNullOrEmpty(groupName.Trim()))
            {
                Window OwnerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                MessageBoxHub.ShowDialog(
                    Resources.GroupNameInvalidMessage,
                    Resources.ExtensionPluginName,
                    MessageLayoutType.OKLayout,
                    currentWindowOwner: OwnerWindow);
                return false;
            }
            else if (groupName.Trim().Length > 255)
            {
                Window OwnerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                MessageBoxHub.ShowDialog(
                    Resources.GroupNameExceedMessage,
                    Resources.ExtensionPluginName,
                    MessageLayoutType.OKLayout,
                    currentWindowOwner: OwnerWindow);
                return false;
            }
            else
            {
                // A row counts as a duplicate when its name matches case-insensitively and either
                // nothing is selected or the row has a GroupId different from the selected one. So
                // while a row is selected, that row and any row without a GroupId are never
                // duplicates; e.g. with saved "Gate" selected, renaming it to "GATE" passes.
                var OCRGroups = OCRGroupItems.ToList().Any(x => x.GroupName.ToLower().Equals(groupName.ToLower().Trim()) && (OCRGroupItemSelected == null || (OCRGroupItemSelected != null && x.GroupId != null && !x.GroupId.Equals(OCRGroupItemSelected.GroupId))));
                if (OCRGroups)
                {
                    Window OwnerWindow = ServiceHub.GetOCRGroupManageWindowOwner();
                    MessageBoxHub.ShowDialog(
                        string.Format(Resources.GroupNameDuplicateMessage, groupName),
                        Resources.ExtensionPluginName,
                        MessageLayoutType.OKLayout,
                        currentWindowOwner: OwnerWindow);
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Process when SelectedChanged of DataGridGroup.
        /// </summary>
        /// <param name="item"></param>
        public void SelectedChangeItem(OCRGroupItem item)
        {
            try
            {
                // A non-null item puts the form into edit mode: its name is copied into GroupName,
                // update and remove are enabled and the add button stops taking hits.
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
                    // A null item clears the form and returns to add mode, so every path that
                    // clears OCRGroupItemSelected also empties GroupName.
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

        public void DeselectAllFeatureItem(bool isDeleteItem = false)
        {
            try
            {
                // With the default false this method changes nothing.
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
        /// isCancelData picks the deep-copied snapshot, otherwise the live cache is read; a server
        /// in neither leaves the collection untouched.
        /// </summary>
        private void OnServerItemSelectionChanged(string serverName, bool isCancelData = false)
        {
            try
            {
                if (string.IsNullOrEmpty(serverName))
                {
                    return;
                }
                List<OCRGroupItem> listOCRGroups = null;
                if (isCancelData)
                {
                    if (_SavedOCRGroupByServer != null && _SavedOCRGroupByServer.ContainsKey(serverName))
                    {
                        _SavedOCRGroupByServer.TryGetValue(serverName, out listOCRGroups);
                    }
                }
                else if (_OCRGroupByServer != null && _OCRGroupByServer.ContainsKey(serverName))
                {
                    _OCRGroupByServer.TryGetValue(serverName, out listOCRGroups);
                }

                if (listOCRGroups != null)
                {
                    // The existing collection is cleared and refilled in place rather than
                    // replaced, so views bound to this instance see the change through collection
                    // notifications instead of a property change.
                    OCRGroupItems.Clear();
                    foreach (var OCRGroupItem in listOCRGroups)
                    {
                        //Use DeepCopy to ensure that no delegate will be added, because it will cause the memory to grow continuously.
                        OCRGroupItem data = (OCRGroupItem)Utilities.DeepCopy(OCRGroupItem);
                        OCRGroupItems.Add(data);
                    }
                    // IsChangedData is lowered only when a list was found and copied in.
                    IsChangedData = false;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        public void CancelDataChanged()
        {
            // IsEdited is set false here but is set true again below when a saved row is
            // reselected.
            IsChangedData = false;
            IsEdited = false;
            if (_SavedOCRGroupByServer != null && !string.IsNullOrEmpty(_CurrentServerName))
            {
                List<OCRGroupItem> savedData = new List<OCRGroupItem>();
                _SavedOCRGroupByServer.TryGetValue(_CurrentServerName, out savedData);
                if (OCRGroupItemSelected != null && savedData != null)
                {
                    // The selected row is looked up in the snapshot by exact, case-sensitive name.
                    // When found, the snapshot object itself becomes the selection, which refills
                    // GroupName with the saved name; it is not one of the copies loaded into
                    // OCRGroupItems afterwards, so UpdateOCRGroup finds the row by GroupId or
                    // name.
                    var OCRGroup = savedData.FirstOrDefault(a => a.GroupName.Equals(OCRGroupItemSelected.GroupName));
                    if (OCRGroup != null)
                    {
                        OCRGroupItemSelected = OCRGroup;
                    }
                }
                foreach (var savedDataItem in _SavedOCRGroupByServer)
                {
                    if (savedDataItem.Key.Equals(_CurrentServerName))
                    {
                        // Snapshot entries with an empty name are removed from the current
                        // server's list before the restore, so they do not come back into the
                        // collection.
                        savedDataItem.Value.RemoveAll(a => (string.IsNullOrEmpty(a.GroupName)));
                    }
                }
                // Restoring puts fresh deep copies into OCRGroupItems; pending deletions in
                // DeleteOCRGroups are left as they are, while CancelChanges is the method that
                // clears them.
                OnServerItemSelectionChanged(_CurrentServerName, true);
            }
            // These assignments override the mode flags SelectedChangeItem may have set above,
            // returning the buttons to add mode; IsEdited is not reset again.
            IsSelectToUpdateRemove = false;
            IsHitTestVisibleAddButton = true;
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Notify getting the group data.
        /// </summary>
        public void NotifyGroupChanged()
        {
            // Does nothing when no handler is attached; handlers receive the live collection, not
            // a copy.
            OCRGroupsChanged?.Invoke(OCRGroupItems, _CurrentServerName);
        }
        private void SearchGroupFilter(string inputText)
        {
            if (OCRGroupItems != null && inputText != null)
            {
                foreach (var item in OCRGroupItems)
                {
                    // Matching is a case-insensitive substring test on trimmed text, e.g. " gate "
                    // shows "North Gate 2" and hides "Door 1"; empty text matches every row, and
                    // null text leaves visibility as it was.
                    item.IsVisibled = item.GroupName.Trim().ToLower().Contains(inputText.Trim().ToLower());
                }
            }
        }
        #endregion Private Method

        #region IDisposable Support
        private bool _DisposedValue = false;

        /// <summary>
        /// Disposes and clears the selected item only when disposing is true; clearing it runs
        /// SelectedChangeItem(null) and so resets the form. _DisposedValue is set on every call, so
        /// any later call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (OCRGroupItemSelected != null)
                    {
                        OCRGroupItemSelected.Dispose();
                        OCRGroupItemSelected = null;
                    }
                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
