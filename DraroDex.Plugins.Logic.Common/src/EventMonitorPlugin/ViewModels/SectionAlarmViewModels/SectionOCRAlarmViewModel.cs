/*
 * Builds and maintains the OCR alarm section of the event monitor, plus a minimal section for
 * other alarm types. CreateOCRAlarmEvent asks every connected server for its OCR watchlists,
 * either through the message queue or by a direct API call. It turns each returned matching list
 * into an alarm item, copying only the attributes enabled in the plugin's OtherInformation
 * settings. GetDetaiOCRMatching builds the tooltip rows for each item under the same settings. The
 * preset methods then read and write the checked items' MatchingListId values, and
 * AIPluginViewModel.OCRAlarmEventItems shares the same list instance with this section.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    #region OCR&AV
    public class SectionOCRAlarmViewModel : SectionAlarmEvent
    {
        private string _OCRNameFilter;
        public string OCRNameFilter
        {
            get { return _OCRNameFilter; }
            set
            {
                _OCRNameFilter = value;
                OnPropertyChanged(nameof(OCRNameFilter));
            }
        }

        /// <summary>
        /// Holds, per server name, a copy of AlarmEventList taken right after that server's
        /// response is processed. It is cleared at the start of every rebuild and again on dispose.
        /// </summary>
        private ConcurrentDictionary<string,List<AlarmEventItem>> _OCRAlarmByServer = new ConcurrentDictionary<string, List<AlarmEventItem>>();
        
        public SectionOCRAlarmViewModel()
        {
            SectionEventType = SystemType.Genesis;
            // The name filter starts from the current user's saved OCR filter display name, and
            // the setter raises change notification for the view.
            OCRNameFilter = DraroDexFactory.CurrentUser.OCRFilterDisplayName;
        }

        /// <summary>
        /// Rebuilds AlarmEventList from scratch by querying each server in turn, so items from all
        /// servers end up in one list in server order. Any exception aborts the rest of the loop
        /// and is only logged. AddHandlerForAlarmEventItem still runs afterwards because it sits
        /// outside the try block.
        /// </summary>
        public void CreateOCRAlarmEvent()
        {
            try
            {
                if (AlarmEventList == null)
                    AlarmEventList = new ObservableCollection<AlarmEventItem>();
                // Both collections are emptied before querying, so a rebuild never keeps stale
                // items from an earlier call.
                _OCRAlarmByServer.Clear();
                AlarmEventList.Clear();

                if (RequestApi.GetInstance().ClientAPIByServer != null)
                {
                    // The attribute settings are read once per rebuild. Each Any check below then
                    // decides whether a given attribute is copied onto the item.
                    var lstAttributesSetting = AIPluginViewModel.AttributeSettings.Where(x => x.Type == Constants.OCRAttributeType.OtherInformation).ToList();
                    GetMatchingRequests getMatchingRq = null;
                    SectionOCRGetResponse getMatchingRp = null;
                    // getMatchingRp is declared outside the loop and is reset for each server.
                    // In queue mode, if no response arrives for a server, no items are built
                    // for it below.
                    foreach (var item in RequestApi.GetInstance().ClientAPIByServer)
                    {
                        getMatchingRq = new GetMatchingRequests();
                        getMatchingRp = null;
                        string serverName = item.Key;
                        var messageId = Guid.NewGuid();
                        // Mode 2 sends the request through the message queue and waits for a
                        // reply. Any other mode calls the server's API directly and gets the
                        // response back synchronously.
                        if (Utilities.GetNetworkCommunicationMode() == 2)
                        {
                            var messageQueue = new iAGMessage()
                            {
                                MessageId = messageId,
                                ApiName = "GetOCRWatchlist",
                                Request = getMatchingRq,
                                ServerName = serverName
                            };
                            DraroDexFactory.DraroDexMessage.Add(messageQueue);
                            DraroDexFactory.SendRequestTo3rdServerCB(messageQueue);
                            // This blocks the calling thread until a response arrives or the 1800
                            // wait passes. The message is then removed from DraroDexMessage
                            // only when a response came back; otherwise it stays queued.
                            Utilities.WaitForReceiveRespone(messageQueue, 1800);
                            // The response is looked up by the message id generated above. Without
                            // a response body, getMatchingRp stays null and this server adds no
                            // items.
                            var messageProgressing = Utilities.GetProgressingMessage(messageId);
                            if (messageProgressing != null && messageProgressing.Response != null)
                            {
                                getMatchingRp = JsonConvert.DeserializeObject<SectionOCRGetResponse>(messageProgressing.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(messageQueue);
                            }
                        }
                        else
                        {
                            getMatchingRp = RequestApi.GetInstance().GetOCRWatchlist(getMatchingRq, serverName);
                        }
                        // Status must be exactly the string "true", compared case-sensitively. A
                        // response with another status, or with no result body or matching list,
                        // adds nothing for this server.
                        if (getMatchingRp != null && "true".Equals(getMatchingRp.StatusBody.Status) && getMatchingRp.ResultBody != null && getMatchingRp.ResultBody.MatchingList != null)
                        {
                            foreach (var itemList in getMatchingRp.ResultBody.MatchingList)
                            {
                                var newOCRAlarmEventItem = new OCRAlarmEventItem
                                {
                                    AlarmType = SystemType.Genesis,
                                    IsCheckedEvent = false,
                                    EventItemName = itemList.MatchingName,
                                    MatchingListId = itemList.matchingListId,
                                    Cameras = itemList.Cameras,
                                    MatchingListName = itemList.MatchingName,
                                    Matchingstatus = itemList.MatchingStatus,
                                    Remarks = itemList.Remarks,
                                    MatchingType = itemList.MatchingType,
                                    TargetGroups = itemList.TargetGroups,
                                    MatchingRule = itemList.MatchingRule
                                };
                                // Each optional attribute is copied only when its setting is
                                // checked. Unchecked attributes keep the item's default values, so
                                // the view shows nothing for them.
                                if (lstAttributesSetting.Any(x => "countrystates".Equals(x.Name) && x.IsChecked))
                                {
                                    newOCRAlarmEventItem.CountryCode = itemList.CountryCode; 
                                    newOCRAlarmEventItem.StateCode = itemList.IssuingEntity; 
                                }
                                if (lstAttributesSetting.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked))
                                {
                                    newOCRAlarmEventItem.Diretion = itemList.Direction; 
                                }
                                if (lstAttributesSetting.Any(x => "vehiclespeed".Equals(x.Name) && x.IsChecked))
                                {
                                    newOCRAlarmEventItem.Speed = itemList.Speed; 
                                }   
                                if (lstAttributesSetting.Any(x => "type".Equals(x.Name) && x.IsChecked))
                                {
                                    newOCRAlarmEventItem.VehicleType = itemList.VehicleType; 
                                }    
                                if (lstAttributesSetting.Any(x => "color".Equals(x.Name) && x.IsChecked))
                                {
                                    newOCRAlarmEventItem.VehicleColor = itemList.VehicleColor; 
                                }    
                                if (lstAttributesSetting.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked))
                                {
                                    newOCRAlarmEventItem.VehicleBrand = itemList.VehicleBrand; 
                                    newOCRAlarmEventItem.VehicleModel = itemList.VehicleModel; 
                                }
                                // DayNight is copied whether or not any attribute setting is
                                // checked.
                                newOCRAlarmEventItem.DayNight = itemList.DayNight;
                                // An empty ExpireDate leaves ExpiredDate at its default. A string
                                // that Convert.ToDateTime cannot parse throws, which ends the
                                // whole rebuild through the outer catch.
                                if (!string.IsNullOrEmpty(itemList.ExpireDate))
                                {
                                    newOCRAlarmEventItem.ExpiredDate = Convert.ToDateTime(itemList.ExpireDate);
                                }

                                // The tooltip rows are built from the same settings snapshot. A
                                // null result, from an exception inside GetDetaiOCRMatching,
                                // leaves IsShowTooltip false unless a watchlist image is already
                                // set.
                                newOCRAlarmEventItem.ItemContentTooltips = GetDetaiOCRMatching(itemList, serverName, lstAttributesSetting);
                                if ((newOCRAlarmEventItem.ItemContentTooltips != null && newOCRAlarmEventItem.ItemContentTooltips.Count > 0) || newOCRAlarmEventItem.BitmapWatchlistItem != null)
                                {
                                    newOCRAlarmEventItem.IsShowTooltip = true;
                                }
                                AlarmEventList.Add(newOCRAlarmEventItem); 
                            }
                        }
                        // The copy stored for each server is a snapshot of the whole list at this
                        // point.
                        _OCRAlarmByServer.TryAdd(serverName,AlarmEventList.ToList());
                        // The plugin view model receives the same collection instance rather than
                        // a copy, so later additions and clears show up there too.
                        AIPluginViewModel.OCRAlarmEventItems = AlarmEventList;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            AddHandlerForAlarmEventItem();
        }
        
        /// <summary>
        /// Delegates to the base class to drop the given filter entry.
        /// </summary>
        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }

        /// <summary>
        /// Reset Value of propteries in class to default value
        /// </summary>
        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
        }
        /// <summary>
        /// Clean and reset value in resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _OCRAlarmByServer.Clear();
                // The reference check replaces the shared collection only while it is still this
                // section's list. This leaves alone a list that another section has since
                // assigned.
                if (AIPluginViewModel.OCRAlarmEventItems == AlarmEventList)
                {
                    AIPluginViewModel.OCRAlarmEventItems = new ObservableCollection<AlarmEventItem>();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns one tooltip row per shown attribute, with the server name always first. Other
        /// rows appear only when their setting is checked and the value is present. On any
        /// exception it logs and returns null instead of a partial list.
        /// </summary>
        public ObservableCollection<DetailOCRMatchingItem> GetDetaiOCRMatching(SectionOCRGetResponseItem item, string serverName, List<AttributeSettingItem> attributeSettings)
        {
            ObservableCollection<DetailOCRMatchingItem> contentDetail = null;
            try
            {
                contentDetail = new ObservableCollection<DetailOCRMatchingItem>();
                contentDetail.Add(new DetailOCRMatchingItem() { Title = $@"{Resources.ServerName}:", Content = serverName });

                if (!string.IsNullOrEmpty(item.MatchingStatus))
                    contentDetail.Add(new DetailOCRMatchingItem() { Title = $@"{Resources.MatchingStatus}:", Content = "enable".Equals(item.MatchingStatus) ? Resources.DisplayTextFaceOn : Resources.DisplayTextFaceOff, Attributes = new List<string> { "Matching_Status" } });
                if (attributeSettings.Any(x => "countrystates".Equals(x.Name) && x.IsChecked))
                {
                    if (!string.IsNullOrEmpty(item.CountryCode) && AIPluginViewModel.Countries != null)
                    {
                        // Country lookup is case-insensitive because both sides are lower-cased.
                        // If no country matches, the country/state row is left out entirely.
                        Country country = AIPluginViewModel.Countries.FirstOrDefault(x => item.CountryCode.ToLower().Equals(x.ValueText.ToLower()));
                        var st = string.Empty;
                        if (country != null)
                        {
                            st = country.DisplayText;
                            // The issuing entity is appended only for codes listed in
                            // CountryCodeSupport. For example, DisplayText "X" with IssuingEntity
                            // "Y" gives "X/ Y", while an unlisted code shows just "X".
                            if (AppConstant.CountryCodeSupport.Any(x => x.Equals(item.CountryCode.ToLower())) && !string.IsNullOrEmpty(item.IssuingEntity))
                                st = country.DisplayText + @"/ " + item.IssuingEntity;

                            contentDetail.Add(new DetailOCRMatchingItem() { Title = $@"{Resources.CountryState}:", Content = st });
                        }
                    }
                }

                if (attributeSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked) && !string.IsNullOrEmpty(item.Direction))
                {
                    contentDetail.Add(new DetailOCRMatchingItem() { Title = $@"{Resources.MovingDirectionText}:", Content = Utilities.GetTranslationWord(item.Direction) });
                }

                // A null MatchingType throws here, so the method logs and returns null and the
                // item gets no tooltip rows.
                bool isPlateMatching = "platelist".Equals(item.MatchingType.ToLower()) ? true : false;

                // Speed must parse as an integer, so "12.5" or "fast" produces no speed row.
                // Plate-list matchings never show speed, even when the setting is checked.
                if (attributeSettings.Any(x => "vehiclespeed".Equals(x.Name) && x.IsChecked) && !string.IsNullOrEmpty(item.Speed) && int.TryParse(item.Speed, out var valueSpeed))
                {
                    if (!isPlateMatching)
                    {
                        // The speed is converted from m/s into the unit stored in the registry,
                        // falling back to mph when none is set.
                        var unit = Utilities.VIGetRegistryValue("VehicleSpeedUnit");
                        if (string.IsNullOrEmpty(unit))
                        {
                            unit = "mph";
                        }
                        var valSpeed = Utilities.ConvertVehicleSpeed(item.Speed, "m/s", unit);
                        // Math.Round uses banker's rounding by default. A converted 37.6 shows as
                        // 38, while 2.5 shows as 2.
                        valSpeed = Convert.ToInt32(Math.Round(valSpeed));
                        contentDetail.Add(new DetailOCRMatchingItem()
                        {
                            Title = $@"{Resources.VehicleSpeedUnitTitle}:",
                            Content = $"{valSpeed} {unit}"
                        });
                    }
                }

                // Plate-list matchings show only the first target group, and only when it is
                // non-empty.
                if (isPlateMatching)
                {
                    if (item.TargetGroups != null && item.TargetGroups.Any() && !string.IsNullOrEmpty(item.TargetGroups[0]))
                    {
                        contentDetail.Add(new DetailOCRMatchingItem()
                        {
                            Title = $@"{Resources.Group}:",
                            Content = item.TargetGroups[0] ?? ""
                        });
                    }
                }

                // Type and color share one "Vehicle" row. If only type is checked but only a color
                // is present, the row is still added, with empty content.
                bool isType = attributeSettings.Any(x => "type".Equals(x.Name) && x.IsChecked);
                bool isColor = attributeSettings.Any(x => "color".Equals(x.Name) && x.IsChecked);
                if (isType || isColor)
                {
                    if (!string.IsNullOrEmpty(item.VehicleType) || !string.IsNullOrEmpty(item.VehicleColor))
                    {
                        contentDetail.Add(new DetailOCRMatchingItem()
                        {
                            Title = $@"{Resources.Vehicle}:",
                            Content = isType ? Utilities.GetVehicleTypeName(item.VehicleType) : string.Empty,
                            ColorContent = isColor ? Utilities.GetColorByName(item.VehicleColor) : string.Empty
                        });
                    }
                }

                if (attributeSettings.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked))
                {
                    if (!string.IsNullOrEmpty(item.VehicleBrand))
                        contentDetail.Add(new DetailOCRMatchingItem() { Title = $@"{Resources.LPRVehicleBrandTitle}:", Content = item.VehicleBrand });
                    if (!string.IsNullOrEmpty(item.VehicleModel))
                        contentDetail.Add(new DetailOCRMatchingItem() { Title = $@"{Resources.LPRVehicleModelTitle}:", Content = item.VehicleModel });
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
                contentDetail = null;
            }
            return contentDetail;
        }
        /// <summary>
        /// Re-attaches item handlers and decodes each watchlist image only where the bitmap is
        /// missing. Calling it again therefore does not decode the same images twice.
        /// </summary>
        public void InitOCRAlarmEventPastEventTab()
        {
            AddHandlerForAlarmEventItem();
            if(AlarmEventList != null){
                foreach (var alarmEventItem in AlarmEventList)
                {
                    if (!string.IsNullOrEmpty(alarmEventItem.base64Watchlist) && alarmEventItem.BitmapWatchlistItem == null)
                    {
                        alarmEventItem.BitmapWatchlistItem = BaseViewModel.Base64ToImage(alarmEventItem.base64Watchlist);
                    }
                }
            }
        }

        /// <summary>
        /// Add new preset when user registered
        /// </summary>
        public void AddNewPresetRegisteredOCRSearch(AlarmPresetData alarmPresetData)
        {
            // Replaces the preset's MatchingListID with the ids of the currently checked items, in
            // list order. When the list is null or empty, the preset ends up with an empty list.
            var listId = new List<string>();
            alarmPresetData.OCRAlarmPreset.MatchingListID = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                alarmPresetData.OCRAlarmPreset.MatchingListID.Clear();
                foreach (var item in AlarmEventList.Where(a => a.IsCheckedEvent).ToList())
                {
                    listId.Add(item.MatchingListId);
                }
            }
            alarmPresetData.OCRAlarmPreset.MatchingListID = listId;
        }

        /// <summary>
        /// Restore preset for OCR search based on alarm data preset
        /// </summary>
        public void RestorePresetOCRSearch(AlarmPresetData alarmPresetData)
        {
            // Restoring only passes the saved ids to the base selection logic; no server is
            // queried.
            PresetFilterItemSelectionChanged(alarmPresetData.OCRAlarmPreset.MatchingListID);
        }
        #region Set Tooltip
        /// <summary>
        /// This method is set tooltip displays Watchlist monitoring screen alarm settings
        /// </summary>
        internal string SetTooltipAlarmOCRPresetSetting(OCRAlarmItemPreset ocrAlarmPreset, ref bool ocrAlarmConfigurationHasChanged)
        {
            // Returns the names of the preset's matching lists that still exist, joined with ", "
            // in preset order. For example, preset ids [a, b] with only a loaded gives a's name
            // and sets the flag.
            List<string> listMatchingId = new List<string>();
            //Set tooltip
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                foreach (var matchingListID in ocrAlarmPreset.MatchingListID)
                {
                    if (AlarmEventList.FirstOrDefault(x => x.MatchingListId == matchingListID) == null)
                    {
                        // The flag is only ever set to true here, never reset. The caller's value
                        // therefore carries over when every saved id is still present, and it
                        // stays untouched when the list is empty.
                        ocrAlarmConfigurationHasChanged = true;
                    }
                    foreach (var currentItem in AlarmEventList)
                    {
                        if (matchingListID == currentItem.MatchingListId)
                        {
                            listMatchingId.Add(currentItem.EventItemName);
                        }
                    }
                }
            }
            var tooltipOCRAlarm = string.Join(", ", listMatchingId);
            return tooltipOCRAlarm;
        }
        #endregion
    }
    #endregion

    #region Other

    /// <summary>
    /// Minimal alarm section for non-OCR events. It only sets its section type to Other and
    /// forwards reset and filter removal to the base class.
    /// </summary>
    public class SectionOtherAlarmViewModel : SectionAlarmEvent
    {
        public SectionOtherAlarmViewModel()
        {
            SectionEventType = SystemType.Other;
        }
        /// <summary>
        /// Reset Value of propteries in class to default value
        /// </summary>
        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
        }

        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }
    }
    #endregion
}
