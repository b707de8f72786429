/*
 * Builds the vehicle section's alarm choices from the vehicle watchlists of every connected server
 * and prepares tooltip rows for each entry. CreateVehicleAlarmEvent asks each server in turn for
 * its matching lists. It goes either through the message queue or through a direct API call,
 * depending on the communication mode, and turns each list into an unchecked
 * VehicleAlarmEventItem. Which vehicle attributes are copied and shown depends on the checked
 * vehicle attribute settings. Items are linked to presets by MatchingListId: the preset methods
 * save checked ids, restore them through the base selection logic, and describe them by name while
 * flagging ids that no longer exist.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Constants = DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionVehicleAlarmViewModel : SectionAlarmEvent
    {
        /// <summary>
        /// Keyed by server name. Each value is a copy of AlarmEventList taken right after that
        /// server is processed, so it also holds the items added for earlier servers.
        /// </summary>
        private ConcurrentDictionary<string, List<AlarmEventItem>> _VehicleAlarmByServer = new ConcurrentDictionary<string, List<AlarmEventItem>>();

        public SectionVehicleAlarmViewModel()
        {
            // Marks this section as the vehicle type for the base class.
            SectionEventType = Constants.SystemType.Vehicle;
        }

        public void CreateVehicleAlarmEvent()
        {
            try
            {
                if (AlarmEventList == null)
                    AlarmEventList = new System.Collections.ObjectModel.ObservableCollection<AlarmEventItem>();

                // Both the per-server copies and the list are emptied before the rebuild, so
                // nothing from an earlier call remains.
                _VehicleAlarmByServer.Clear();
                AlarmEventList.Clear();

                // With no server map, the list stays empty, but handlers are still attached below.
                if (RequestApi.GetInstance().ClientAPIByServer != null)
                {
                    //
                    // Past Event: Get All matching in the Matching List
                    //
                    var vehicleAttributeSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == (int)Constants.SystemType.Vehicle).ToList();
                    foreach (var entry in RequestApi.GetInstance().ClientAPIByServer)
                    {
                        var serverName = entry.Key;
                        var requestApi = new GetMatchingRequests();
                        SectionVehicleGetResponse result = null;
                        // In message mode, the request is queued and sent, then the response is
                        // awaited with the limit 1800 passed to the wait helper and looked up
                        // again by its id.
                        if (Utilities.GetNetworkCommunicationMode() == (int)Constants.NetworkCommunicationMode.NetworkCommunicationMessage)
                        {
                            Guid guidMessageId = Guid.NewGuid();
                            iAGMessage iAGMessage = new iAGMessage()
                            {
                                MessageId = guidMessageId,
                                Request = requestApi,
                                ServerName = serverName,
                                ApiName = "GetVehicleWatchlist"
                            };

                            DraroDexFactory.DraroDexMessage.Add(iAGMessage);

                            DraroDexFactory.SendRequestTo3rdServerCB(iAGMessage);
                            Utilities.WaitForReceiveRespone(iAGMessage, 1800);

                            iAGMessage iAGMessageReceived = Utilities.GetProgressingMessage(guidMessageId);
                            if (iAGMessageReceived != null && iAGMessageReceived.Response != null)
                            {
                                result = JsonConvert.DeserializeObject<SectionVehicleGetResponse>(iAGMessageReceived.Response.ToString());

                                // The message is taken off the shared message list only when a
                                // response was received.
                                DraroDexFactory.DraroDexMessage.Remove(iAGMessage);
                            }
                        }
                        else
                        {
                            result = RequestApi.GetInstance().GetVehicleWatchlist(requestApi, serverName);
                        }

                        // A server's entries are used only when the status text is exactly "true"
                        // and a matching list is present. Otherwise that server adds nothing but
                        // still gets its copy below.
                        if (result != null
                            && "true".Equals(result.StatusBody.Status)
                            && result.ResultBody != null
                            && result.ResultBody.MatchingList != null)
                        {
                            foreach (var item in result.ResultBody.MatchingList)
                            {
                                var eventItem = new VehicleAlarmEventItem()
                                {
                                    AlarmType = Constants.SystemType.Vehicle,
                                    IsCheckedEvent = false,
                                    EventItemName = item.MatchingListName,
                                    MatchingListId = item.matchingListId,
                                    Cameras = item.Cameras,
                                    MatchingListName = item.MatchingListName,
                                    Matchingstatus = item.MatchingStatus,
                                    Remarks = item.Remarks,
                                };

                                // Type, color and direction are copied only when the matching
                                // attribute setting named "type", "color" or "movingdirection" is
                                // checked. DayNight below is always copied.
                                if (vehicleAttributeSettings.Any(x => "type".Equals(x.Name) && x.IsChecked))
                                {
                                    eventItem.VehicleType = item.VehicleType;
                                }
                                if (vehicleAttributeSettings.Any(x => "color".Equals(x.Name) && x.IsChecked))
                                {
                                    eventItem.VehicleColor = item.VehicleColor;
                                }
                                if (vehicleAttributeSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked))
                                {
                                    eventItem.DirectionItems = item.DirectionItems;
                                }

                                eventItem.DayNight = item.DayNight;

                                if (!string.IsNullOrEmpty(item.ExpireDate))
                                {
                                    // DateTime.Parse throws on text it cannot read. The catch
                                    // below then ends the whole loop, so later servers are
                                    // skipped, while items already added stay.
                                    eventItem.ExpiredDate = DateTime.Parse(item.ExpireDate);
                                }

                                if (item.VehicleImageList != null && item.VehicleImageList.Any())
                                {
                                    // Only the first image's thumbnail key is fetched, from the
                                    // same server the list came from.
                                    var base64Watchlist = ResponseWrapper.GetThumbnailImageToBase64(item.VehicleImageList.FirstOrDefault().ThumbnailKey, serverName);
                                    if (!string.IsNullOrEmpty(base64Watchlist))
                                    {
                                        // The Base64 text is kept next to the bitmap so
                                        // InitVehicleAlarmEventPastEventTab can rebuild a missing
                                        // bitmap later.
                                        eventItem.BitmapWatchlistItem = Base64ToImage(base64Watchlist);
                                        eventItem.base64Watchlist = base64Watchlist;
                                    }
                                }

                                eventItem.ItemContentTooltips = GetDetaiVehicleMatching(item, serverName, vehicleAttributeSettings);
                                // The tooltip row list always starts with a server name row. So it
                                // is shown unless the row builder failed and returned null and
                                // there is no bitmap.
                                if ((eventItem.ItemContentTooltips != null && eventItem.ItemContentTooltips.Count > 0)
                                    || eventItem.BitmapWatchlistItem != null)
                                {
                                    eventItem.IsShowTooltip = true;
                                }

                                AlarmEventList.Add(eventItem);
                            }
                        }

                        // TryAdd cannot collide here, since the keys come from a dictionary and
                        // the map was cleared above.
                        _VehicleAlarmByServer.TryAdd(serverName, AlarmEventList.ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. Handlers are still attached after a failure, over
                // whatever items were added.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            AddHandlerForAlarmEventItem();
        }

        #region Common methods
        /// <summary>
        /// Remove FilterDataItem
        /// </summary>
        /// <param name="filterDataItem"></param>
        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }

        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
        }
        #endregion
        #region Vehicle alarm

        /// <summary>
        /// Builds the tooltip rows for one watchlist entry in a fixed order: server name, matching
        /// status, vehicle, then direction. Any exception is logged and returns null instead of a
        /// partial list, so callers must check for null.
        /// </summary>
        public ObservableCollection<DetailVehicleMatchingItem> GetDetaiVehicleMatching(SectionVehicleGetResponseItem item, string serverName, List<AttributeSettingItem> attributeSettings)
        {
            ObservableCollection<DetailVehicleMatchingItem> itemContentTooltips = null;

            try
            {
                itemContentTooltips = new ObservableCollection<DetailVehicleMatchingItem>();

                //Server name
                itemContentTooltips.Add(new DetailVehicleMatchingItem()
                {
                    Title = Resources.ServerName + ":",
                    Content = serverName,
                });

                //Matching Status
                if (!string.IsNullOrEmpty(item.MatchingStatus))
                    itemContentTooltips.Add(new DetailVehicleMatchingItem()
                    {
                        Title = string.Format("{0}:", Resources.MatchingStatus),
                        Content = "enable".Equals(item.MatchingStatus) ?
                            Resources.DisplayTextFaceOn :
                            Resources.DisplayTextFaceOff,
                        Attributes = new List<string> { "Matching_Status" }
                    });
                //
                // Vehicle : vehicle_type, vehicle_color
                //
                if (!string.IsNullOrEmpty(item.VehicleColor)
                || !string.IsNullOrEmpty(item.VehicleType))
                {
                    var vehicleDetailDetail = new DetailVehicleMatchingItem()
                    {
                        Title = string.Format("{0}:", Resources.Vehicle),
                        ColorContent = null,
                        Attributes = new List<string>()
                    };
                    // The vehicle row is added only if at least one checked and non-empty
                    // attribute set a flag. With only color set, the row has a color and no text
                    // Content.
                    var isTypeChecked = false;
                    var isColorChecked = false;
                    //
                    // Filter vehicle_type, vehicle_color
                    //
                    #region Filter Vehicle

                    //Vehicle type
                    if (attributeSettings.Any(x => "type".Equals(x.Name) && x.IsChecked)
                        && !string.IsNullOrEmpty(item.VehicleType))
                    {
                        isTypeChecked = true;
                        using (VehicleParam vehicleParam = new VehicleParam())
                        {
                            // The response's type string is looked up among the known vehicle
                            // types, and the display name comes from the matched entry.
                            var vehicleTypeList = new List<VehicleTypeItem>(vehicleParam.VehicleTypeList);
                            var result = vehicleTypeList.FirstOrDefault(a => a.VehicleType.Equals(item.VehicleType));
                            var vTypeProperty = result.VehicleType;
                            vehicleDetailDetail.Content = Utilities.GetVehicleTypeName(vTypeProperty);
                            vehicleDetailDetail.Attributes.Add("vehicle_type");
                        }
                    }

                    //Color
                    if (attributeSettings.Any(x => "color".Equals(x.Name) && x.IsChecked)
                        && !string.IsNullOrEmpty(item.VehicleColor))
                    {
                        isColorChecked = true;
                        // The color name is turned into a color value for display, not shown as
                        // text.
                        vehicleDetailDetail.ColorContent = Utilities.GetColorByName(item.VehicleColor);
                    }

                    #endregion

                    if (isTypeChecked || isColorChecked)
                    {
                        //Add row Vehicle has vehicle_type, vehicle_color
                        itemContentTooltips.Add(vehicleDetailDetail);
                    }
                }

                //
                // Moving Direction
                //
                if (item.DirectionItems != null && item.DirectionItems.Any())
                {
                    var directionString = string.Join(",", item.DirectionItems.Select(x => Utilities.GetDirectionTranslationWord(x)));
                    itemContentTooltips.Add(new DetailVehicleMatchingItem()
                    {
                        Title = string.Format("{0}:", Resources.Direction),
                        Content = directionString,
                        Attributes = item.DirectionItems
                    });
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                itemContentTooltips = null;
            }
            return itemContentTooltips;
        }
        #region Common methods
        //Init VehicleAlarmEvent PastEvent Tab
        public void InitVehicleAlarmEventPastEventTab()
        {
            // Rebuilds any bitmap that is missing but has stored Base64 text, so tooltips made
            // earlier can still show their images.
            AddHandlerForAlarmEventItem();

            //Fix : If it is not loaded ShowMoreTooltipItemClickCommand
            if (AlarmEventList != null)
            {
                foreach (var item in AlarmEventList)
                {
                    if (!string.IsNullOrEmpty(item.base64Watchlist)
                        && item.BitmapWatchlistItem == null)
                    {
                        item.BitmapWatchlistItem = Base64ToImage(item.base64Watchlist);
                    }
                }
            }
        }
        #endregion

        #region Matching Registered Vehicle

        /// <summary>
        /// AddNewPresetRegisteredVehicleSearch
        /// </summary>
        /// <param name="alarmPresetData"></param>
        public void AddNewPresetRegisteredVehicleSearch(AlarmPresetData alarmPresetData)
        {
            List<string> newMatchingListId = new List<string>();
            // A fresh list is assigned first, so the Clear below acts on that new list and not on
            // one shared elsewhere. The final assignment then replaces it with the ids of the
            // checked items, or with an empty list when there are no items.
            alarmPresetData.VehicleAlarmPreset.MatchingListID = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                alarmPresetData.VehicleAlarmPreset.MatchingListID.Clear();

                //In order to receive only the selected AlarmEventList
                var alarmEventItemList = AlarmEventList.Where(a => a.IsCheckedEvent).ToList();
                foreach (var item in alarmEventItemList)
                {
                    newMatchingListId.Add(item.MatchingListId);
                }
            }
            alarmPresetData.VehicleAlarmPreset.MatchingListID = newMatchingListId;
        }

        //RestorePresetVehicleSearch
        public void RestorePresetVehicleSearch(AlarmPresetData alarmPresetData)
        {
            // Hands the preset's stored matching list ids to the base selection logic.
            PresetFilterItemSelectionChanged(alarmPresetData.VehicleAlarmPreset.MatchingListID);
        }

        /// <summary>
        /// AlarmVehiclePreset
        /// </summary>
        /// <param name="vehicleAlarmPreset"></param>
        /// <param name="vehicleAlarmConfigurationHasChanged"></param>
        /// <returns></returns>
        internal string SetTooltipAlarmVehiclePresetSetting(VehicleAlarmItemPreset vehicleAlarmPreset, ref bool vehicleAlarmConfigurationHasChanged)
        {
            List<string> presetNameVehicle = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                foreach (var matchingListID in vehicleAlarmPreset.MatchingListID)
                {
                    // Any preset id with no matching item sets the caller's flag to true. The flag
                    // is never set back to false, so the caller's starting value carries over when
                    // every id is found. It is also left untouched when the list is empty.
                    if (AlarmEventList.FirstOrDefault(x => x.MatchingListId == matchingListID) == null)
                        //The case add new & modify a matching list
                        vehicleAlarmConfigurationHasChanged = true;
                    foreach (var iteam in AlarmEventList)
                    {
                        if (matchingListID == iteam.MatchingListId)
                        {
                            // For example, preset ids ["A","B"] where only A exists, named "Gate",
                            // return "Gate" and set the flag. Names keep the preset's id order and
                            // are joined by ", ".
                            presetNameVehicle.Add(iteam.EventItemName);
                        }
                    }
                }
            }
            var eventTypeList = string.Join(", ", presetNameVehicle);
            return eventTypeList;
        }
        #endregion
        #endregion
    }
}
