/*
 * Loads container watchlists from every connected server into the shared alarm list and builds the
 * detail rows shown as each item's tooltip. CreateContainerAlarmEvent asks each server, either
 * through the MQTT callback message path or through a direct API call. It turns each returned
 * matching list into a ContainerAlarmEventItem and publishes the collection to AIPluginViewModel.
 * Preset helpers then read and write the checked matching-list ids against that same
 * AlarmEventList. Dispose detaches the published collection only if it is still this instance's
 * list.
 */
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;


namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionContainerAlarmViewModel : SectionAlarmEvent
    {
        /// <summary>
        /// Snapshots of the alarm list keyed by server name; it is rebuilt on every load and
        /// cleared on dispose.
        /// </summary>
        private ConcurrentDictionary<string, List<AlarmEventItem>> _ContainerAlarmByServer = new ConcurrentDictionary<string, List<AlarmEventItem>>();

        public SectionContainerAlarmViewModel()
        {
            if (AlarmEventList  == null)
            {
                AlarmEventList = new ObservableCollection<AlarmEventItem>();
            }
        }

        public void CreateContainerAlarmEvent()
		{
			try
			{
				if (AlarmEventList == null)
					AlarmEventList = new ObservableCollection<AlarmEventItem>();

				// Both collections are cleared before reloading, so calling this again replaces
				// the items instead of appending duplicates.
				_ContainerAlarmByServer.Clear();
				AlarmEventList.Clear();
                if (RequestApi.GetInstance().ClientAPIByServer != null)
				{
					foreach (var server in RequestApi.GetInstance().ClientAPIByServer)
					{
						var serverName = server.Key;
						var request = new GetMatchingRequests();
                        SectionContainerGetResponse response = null;
                        var messageId = Guid.NewGuid();
                        // In MQTT callback mode the request is queued as a message and the reply
                        // is collected later by message id; any other mode calls the server API
                        // synchronously.
                        if (Utilities.GetNetworkCommunicationMode() == (int)Constants.NetworkCommmunicationMode._3RD_MQTT_CALLBACK)
                        {
                            var RequestMessage = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "GetContainerWatchlist",
                                Request = request,
                                ServerName = serverName
                            };
                            // The message is registered in the pending collection before sending,
                            // so the reply can be matched to it by MessageId.
                            DraroDexFactory.DraroDexMessage.Add(RequestMessage);
                            DraroDexFactory.SendRequestTo3rdServerCB(RequestMessage);
                            Utilities.WaitForReceiveRespone(RequestMessage, 30 * 60); // 30 minute
                            // The message is looked up again by id after the wait. It is removed
                            // from the pending collection only when a response arrived; otherwise
                            // response stays null and the server adds no items.
                            var RequestMessageResult = Utilities.GetProgressingMessage(messageId);
                            if (RequestMessageResult != null && RequestMessageResult.Response != null)
                            {
                                response = JsonConvert.DeserializeObject<SectionContainerGetResponse>(RequestMessageResult.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(RequestMessage);
                            }
                        }
                        else
                        {
                             response = RequestApi.GetInstance().GetContainerWatchlist(request, serverName);
                        }

						// Status is compared with the exact lowercase string "true", so any other
						// casing or value skips this server's items.
						if (response != null && "true".Equals(response.StatusBody.Status) && response.ResultBody != null && response.ResultBody.MatchingList != null)
						{
							foreach (var item in response.ResultBody.MatchingList)
							{
								var containerAlarmEventItem = new ContainerAlarmEventItem
								{
									AlarmType = SystemType.Container,
									IsCheckedEvent = false,
									EventItemName = item.MatchingListName,
									MatchingListId = item.MatchingListId,
									Cameras = item.Cameras,
									MatchingListName = item.MatchingListName,
									Matchingstatus = item.MatchingStatus,
									Remarks = item.Remarks,
									MatchingType = item.MatchingType,
									TargetGroups = item.TargetGroups,
									MatchingRule = item.MatchingRule,
									DayNight = null,
									BitmapWatchlistItem = null,
									SizeCode = item.SizeCode
								};


								// Convert.ToDateTime parses with the current culture. A malformed
								// date throws into the outer catch, which stops loading for the
								// remaining items and servers.
								if (!string.IsNullOrEmpty(item.ExpireDate))
								{
									containerAlarmEventItem.ExpiredDate = Convert.ToDateTime(item.ExpireDate);
								}

								containerAlarmEventItem.ItemContentTooltips = GetDetaiContainerMatching(item, serverName);

								// The tooltip flag depends on the detail rows built just above.
								if ((containerAlarmEventItem.ItemContentTooltips != null && containerAlarmEventItem.ItemContentTooltips.Count > 0)
									|| containerAlarmEventItem.BitmapWatchlistItem != null)
								{
									containerAlarmEventItem.IsShowTooltip = true;
								}


								AlarmEventList.Add(containerAlarmEventItem);
							}

						}

						// ToList stores a separate copy of AlarmEventList as it stands after this
						// server. TryAdd keeps the first entry if a server name repeats.
						_ContainerAlarmByServer.TryAdd(serverName, AlarmEventList.ToList());

						// The plugin view model receives this same collection instance, not a
						// copy, so later changes to AlarmEventList are visible there.
						AIPluginViewModel.ContainerAlarmEventItems = AlarmEventList;
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, leaving whatever items were added before the
				// failure.
				Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
			}

			// This runs outside the try, so handlers are attached to the items that did load even
			// after an exception.
			AddHandlerForAlarmEventItem();
		}

        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }

        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ContainerAlarmByServer.Clear();
                // The reset happens only when the shared property still points at this list, so a
                // collection set by someone else is left alone.
                if (AIPluginViewModel.ContainerAlarmEventItems == AlarmEventList)
                {
                    AIPluginViewModel.ContainerAlarmEventItems = new ObservableCollection<AlarmEventItem>();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tooltip rows for one matching list. A server-name row always comes first,
        /// then a status row and either a group row or the container detail rows.
        /// </summary>
        public ObservableCollection<DetailContainerMatchingItem> GetDetaiContainerMatching(SectionContainerResponseItem item, string serverName)
        {
            var detailMatchingItems = new List<DetailContainerMatchingItem>()
            {
                new DetailContainerMatchingItem()
                {
                    Title = $"{Resources.ServerName}:",
                    Content = serverName
                }
            };

            if (!string.IsNullOrEmpty(item.MatchingStatus))
            {
                detailMatchingItems.Add(new DetailContainerMatchingItem()
                {
                    Title = $"{Resources.MatchingStatus}:",
                    Content = "enable".Equals(item.MatchingStatus) ? Resources.DisplayTextFaceOn : Resources.DisplayTextFaceOff,
                    Attributes = new List<string>() { "Matching_Status" }
                });
            }

            // For example, MatchingType "PlateList" lowercases to "platelist", giving false.
            // Together with a non-empty first target group, this takes the group branch; every
            // other type takes the size and owner branch.
            var hasTargetGroup = !("platelist".Equals(item.MatchingType.ToLower()));
            if (!hasTargetGroup && item.TargetGroups != null && item.TargetGroups.Any() && !string.IsNullOrEmpty(item.TargetGroups[0]))
            {
                detailMatchingItems.Add(new DetailContainerMatchingItem()
                {
                    Title = $"{Resources.Group}:",
                    Content = item.TargetGroups[0] ?? "",
                });
            }
            else
            {
                // Each owner field gets a row only when it is non-null, so an empty string still
                // produces a row with empty content.
                if (item.SizeCode != null)
                {
                    detailMatchingItems.Add(new DetailContainerMatchingItem()
                    {
                        Title = $"{Resources.ConainerSizeCodeTitle}:",
                        Content = item.SizeCode ?? "",
                    });
                }

                if (item.OwnerCountryCode != null)
                {
                    // The owner country code is mapped to a display name through
                    // AIPluginViewModel.Countries; an unknown code shows an empty string.
                    var countryOwner = AIPluginViewModel.Countries.Where(x => x.ValueText == item.OwnerCountryCode).FirstOrDefault();
                    var countryDisplayText = countryOwner == null ? string.Empty : countryOwner.DisplayText;
                    detailMatchingItems.Add(new DetailContainerMatchingItem()
                    {
                        Title = $"{Resources.ContainerOwnerCountryTitle}:",
                        Content = countryDisplayText ?? "",
                    });
                }

                if (item.OwnerCity != null)
                {
                    detailMatchingItems.Add(new DetailContainerMatchingItem()
                    {
                        Title = $"{Resources.ContainerOwnerCityTitle}:",
                        Content = item.OwnerCity ?? "",
                    });
                }

                if (item.OwnerCompany != null)
                {
                    detailMatchingItems.Add(new DetailContainerMatchingItem()
                    {
                        Title = $"{Resources.ContainerOwnerCompanyTitle}:",
                        Content = item.OwnerCompany ?? "",
                    });
                }
            }

            return new ObservableCollection<DetailContainerMatchingItem>(detailMatchingItems);
        }

        /// <summary>
        /// Reattaches handlers and decodes any base64 watchlist image that has not yet been turned
        /// into a bitmap, so repeated calls do not decode again.
        /// </summary>
        public void InitContainerAlarmEventPastEventTab()
        {
            AddHandlerForAlarmEventItem();
            if (AlarmEventList != null)
            {
                foreach(var item in AlarmEventList)
                {
                    if (!string.IsNullOrEmpty(item.base64Watchlist) && item.BitmapWatchlistItem == null) item.BitmapWatchlistItem = BaseViewModel.Base64ToImage(item.base64Watchlist);
                }
            }
        }

        /// <summary>
        /// Replaces the preset's id list with the MatchingListId of every checked item. When
        /// AlarmEventList is null or empty the preset ends with an empty list.
        /// </summary>
        public void AddNewPresetRegisteredContainerSearch(AlarmPresetData alarmPresetData)
        {
            List<string> listTemp = new List<string>();
            alarmPresetData.ContainerAlarmPreset.MatchingListID = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                alarmPresetData.ContainerAlarmPreset.MatchingListID.Clear();
                foreach (var item in AlarmEventList.Where(a => a.IsCheckedEvent).ToList())
                {
                    
                    listTemp.Add(item.MatchingListId);
                }

            }
            alarmPresetData.ContainerAlarmPreset.MatchingListID = listTemp;
        }

        public void RestorePresetContainerSearch(AlarmPresetData alarmPresetData)
        {
            PresetFilterItemSelectionChanged(alarmPresetData.ContainerAlarmPreset.MatchingListID);
        }


        /// <summary>
        /// Turns a preset's matching-list ids into a comma-separated list of item names. For
        /// example, ids ["1","2"] with only "1" loaded as "Port" return "Port" and set the flag to
        /// true.
        /// </summary>
        internal string SetTooltipAlarmContainerPresetSetting(ContainerAlarmItemPreset ContainerAlarmPreset, ref bool ContainerAlarmConfigurationHasChanged)
        {
            List<string> containerFilterList = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {

                foreach (string matchingListID in ContainerAlarmPreset.MatchingListID)
                {
                    var find = AlarmEventList.Where(x => x.MatchingListId == matchingListID).FirstOrDefault();
                    if(find == null)
                    {
                        // The flag is only ever set to true here, never reset. It stays untouched
                        // when AlarmEventList is null or empty.
                        ContainerAlarmConfigurationHasChanged = true;
                    }
                    foreach (var item in AlarmEventList)
                    {
                        // Every item whose id matches contributes its name, so duplicate ids in
                        // the list repeat the name.
                        if (matchingListID == item.MatchingListId)
                        {
                            containerFilterList.Add(item.EventItemName);
                        }
                    }
                }


            }
            var result = string.Join(", ", containerFilterList);
            return result;
        }
        


    }
}
