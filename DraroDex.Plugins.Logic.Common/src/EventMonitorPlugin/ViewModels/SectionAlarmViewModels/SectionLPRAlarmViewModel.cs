/*
 * Rebuilds the LPR alarm section's list of watchlist entries by asking each known server for its
 * LPR watchlist, either through an MQTT message round trip or a direct API call depending on the
 * network mode. Each returned matching entry becomes an LPRAlarmEventItem whose optional vehicle
 * attributes, and the tooltip rows built by GetDetaiLPRMatching, are filled only for attribute
 * settings the user has checked. The collection is shared with
 * AIPluginViewModel.LPRAlarmEventItems, and Dispose swaps that in for an empty one only while it
 * still points at this list. The remaining methods store the checked entries' matching list ids in
 * an alarm preset, restore that selection, and build a name summary for a saved preset.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionLPRAlarmViewModel : SectionAlarmEvent
    {
        /// <summary>
        /// Per-server snapshots of the alarm list, keyed by server name; cleared at the start of
        /// every refresh and on dispose.
        /// </summary>
        private ConcurrentDictionary<string, List<AlarmEventItem>> _LPRAlarmByServer = new ConcurrentDictionary<string, List<AlarmEventItem>>();
        public SectionLPRAlarmViewModel()
        {
            SectionEventType = Constants.SystemType.LPR;
        }

        /// <summary>
        /// Must run before the preset methods, since they read AlarmEventList; the list is rebuilt
        /// from scratch on each call.
        /// </summary>
        public void CreateLPRAlarmEvent()
        {
            try
            {
                if(AlarmEventList == null) AlarmEventList = new ObservableCollection<AlarmEventItem>();
                // Both the snapshots and the visible list are emptied first, so a refresh that
                // fails part way leaves only entries added during this call.
                _LPRAlarmByServer.Clear();
                AlarmEventList.Clear();

                if (RequestApi.GetInstance().ClientAPIByServer != null)
                {
                    // Computed once before the server loop; every per-item attribute check below
                    // filters this same LPR-only subset.
                    var attributeSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == EventMonitorTypeEnum.LPR).ToList();
                    foreach (var item in RequestApi.GetInstance().ClientAPIByServer)
                    {
                        var serverName = item.Key;
                        var request = new GetMatchingRequests();
                        SectionLPRGetResponse response = null;

                        #region

                        if (Utilities.GetNetworkCommunicationMode() == (int)EventSettingEnum.NetworkCommun.MQTT)
                        {
                            //Create message id to send request
                            var messageID = Guid.NewGuid();

                            //Create request message 
                            var message = new iAGMessage()
                            {
                                MessageId = messageID,
                                Request = request,
                                ServerName = serverName,
                                ApiName = "GetLPRWatchlist"
                            };

                            //Add message to DraroDexMessage list
                            DraroDexFactory.DraroDexMessage.Add(message);

                            //Send request
                            DraroDexFactory.SendRequestTo3rdServerCB(message);

                            //Waiting respone from third server.
                            Utilities.WaitForReceiveRespone(message, 1800);

                            //Get message has progressing
                            iAGMessage messageRespone = Utilities.GetProgressingMessage(messageID);
                            // On a timeout or an empty reply the message stays in the DraroDex
                            // message list and this server adds no entries.
                            if (messageRespone != null && messageRespone.Response != null)
                            {
                                // The response payload is turned back into text and parsed as the
                                // same response type the direct API path returns, so both paths
                                // feed the same check below.
                                response = JsonConvert.DeserializeObject<SectionLPRGetResponse>(messageRespone.Response.ToString());

                                //Remove message that was responded.
                                DraroDexFactory.DraroDexMessage.Remove(message);
                            }
                        }
                        else
                        {
                            // The as-cast yields null for any other result type, which the status
                            // check below treats like a failed request.
                            response = RequestApi.GetInstance().GetLPRWatchlist(request, serverName) as SectionLPRGetResponse;
                        }

                        #endregion
                        // Status must be exactly the lowercase text "true"; any other value, or a
                        // missing result or list, skips this server's entries.
                        if (response != null && "true".Equals(response.StatusBody.Status) && response.ResultBody != null && response.ResultBody.MatchingList != null)
                        {

                            foreach (SectionLPRGetResponseItem data in response.ResultBody.MatchingList)
                            {
                                var newitem = new LPRAlarmEventItem()
                                {
                                    AlarmType = Constants.SystemType.LPR,
                                    IsCheckedEvent = false,
                                    EventItemName = data.MatchingName,
                                    MatchingListId = data.matchingListId,
                                    Cameras = data.Cameras,
                                    MatchingListName = data.MatchingName,
                                    Matchingstatus = data.MatchingStatus,
                                    Remarks = data.Remarks,
                                    MatchingType = data.MatchingType,
                                    TargetGroups = data.TargetGroups,
                                    MatchingRule = data.MatchingRule
                                };

                                // Each attribute group is copied onto the item only when its
                                // setting is checked, so unchecked attributes keep their default
                                // values.
                                if (attributeSettings.Any(x => "countrystates".Equals(x.Name) && x.IsChecked))
                                {
                                    newitem.CountryCode = data.CountryCode;
                                    newitem.StateCode = data.IssuingEntity;
                                }
                                if (attributeSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked))
                                {
                                    newitem.Diretion = data.Direction;
                                }
                                if (attributeSettings.Any(x => "vehiclespeed".Equals(x.Name) && x.IsChecked))
                                {
                                    newitem.Speed = data.Speed;
                                }

                                if (attributeSettings.Any(x => "type".Equals(x.Name) && x.IsChecked))
                                {
                                    newitem.VehicleType = data.VehicleType;
                                }

                                if (attributeSettings.Any(x => "color".Equals(x.Name) && x.IsChecked))
                                {
                                    newitem.VehicleColor = data.VehicleColor;
                                }

                                if (attributeSettings.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked))
                                {
                                    newitem.VehicleBrand = data.VehicleBrand;
                                    newitem.VehicleModel = data.VehicleModel;
                                }

                                newitem.DayNight = data.DayNight;

                                // An unparsable date makes Convert.ToDateTime throw; the outer
                                // catch then ends the whole refresh, keeping the entries already
                                // added.
                                if (!string.IsNullOrEmpty(data.ExpireDate))
                                {
                                    newitem.ExpiredDate = Convert.ToDateTime(data.ExpireDate);
                                }

                                // Returns null if building the rows throws, which the check below
                                // treats as having no tooltip.
                                newitem.ItemContentTooltips = GetDetaiLPRMatching(data, serverName, attributeSettings);

                                if ((newitem.ItemContentTooltips != null && newitem.ItemContentTooltips.Count > 0) || (newitem.BitmapWatchlistItem != null))
                                {
                                    newitem.IsShowTooltip = true;
                                }

                                AlarmEventList.Add(newitem);
                            }
                        }

                        // AlarmEventList collects across servers, so the snapshot stored here
                        // holds this server's entries plus those of every server handled before
                        // it.
                        _LPRAlarmByServer.TryAdd(serverName, AlarmEventList.ToList());
                        // Points the plugin-wide property at this same collection instance, which
                        // Dispose later compares by reference.
                        AIPluginViewModel.LPRAlarmEventItems = AlarmEventList;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            // Runs after the try block, so handlers are attached even when the refresh stopped on
            // an exception.
            this.AddHandlerForAlarmEventItem();
            return;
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
            if(disposing)
            {
                _LPRAlarmByServer.Clear();
                // Only replaces the shared property if it still refers to this list, so a list set
                // by another section is left alone.
                if(AIPluginViewModel.LPRAlarmEventItems == this.AlarmEventList)
                {
                    AIPluginViewModel.LPRAlarmEventItems = new ObservableCollection<AlarmEventItem>();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tooltip rows for one watchlist entry; the server name row is always first and
        /// the other rows follow in a fixed order, each added only when its setting is checked and
        /// its data is present.
        /// </summary>
        public ObservableCollection<DetailLPRMatchingItem> GetDetaiLPRMatching(SectionLPRGetResponseItem item, string serverName, List<AttributeSettingItem> attributeSettings)
        {
            ObservableCollection<DetailLPRMatchingItem> listTooltip = null;

            try
            {
                listTooltip = new ObservableCollection<DetailLPRMatchingItem>();
                listTooltip.Add(new DetailLPRMatchingItem()
                {
                    Title = string.Format("{0}:", Properties.Resources.ServerName),
                    Content = serverName
                });

                if (!string.IsNullOrEmpty(item.MatchingStatus))
                {
                    // Only the exact text "enable" shows the on label; any other non-empty status
                    // shows the off label.
                    listTooltip.Add(new DetailLPRMatchingItem()
                    {
                        Title = string.Format("{0}:", Properties.Resources.MatchingStatus),
                        Content = "enable".Equals(item.MatchingStatus) ? Properties.Resources.DisplayTextFaceOn : Properties.Resources.DisplayTextFaceOff,
                        Attributes = new List<string>() { "Matching_Status" }
                    });
                }

                if (attributeSettings.Any(x => "countrystates".Equals(x.Name) && x.IsChecked))
                {
                    if (!string.IsNullOrEmpty(item.CountryCode) && AIPluginViewModel.Countries != null)
                    {
                        // Country codes are compared case-insensitively against the country list's
                        // value text; with no match, no country row is added.
                        var country = AIPluginViewModel.Countries.FirstOrDefault(x => item.CountryCode.ToLower().Equals(x.ValueText.ToLower()));
                        string countryState = string.Empty;
                        if (country != null)
                        {
                            countryState = country.DisplayText;
                            // For example, code "US" matching a country whose lowercase code "us"
                            // is in CountryCodeSupport, with issuing entity "CA", gives the
                            // country's display text followed by "/ CA".
                            if (AppConstant.CountryCodeSupport.Any(x => x.Equals(item.CountryCode.ToLower())) && !string.IsNullOrEmpty(item.IssuingEntity))
                                countryState = country.DisplayText + "/ " + item.IssuingEntity;

                            listTooltip.Add(new DetailLPRMatchingItem()
                            {
                                Title = string.Format("{0}:", Properties.Resources.CountryState),
                                Content = countryState
                            });
                        }
                    }
                }

                if (attributeSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked) && !string.IsNullOrEmpty(item.Direction))
                {
                    listTooltip.Add(new DetailLPRMatchingItem()
                    {
                        Title = string.Format("{0}:", Resources.MovingDirectionText),
                        Content = Utilities.GetTranslationWord(item.Direction)
                    });
                }

                // Any matching type other than "platelist", in any letter case, counts as a match
                // type; a null MatchingType throws, so the method logs and returns null.
                bool isMatchType = "platelist".Equals(item.MatchingType.ToLower()) ? false : true;

                // The speed row needs the setting checked and a speed string that parses as an
                // integer, and it is shown only for match types.
                if (attributeSettings.Any(x => "vehiclespeed".Equals(x.Name) && x.IsChecked) && !string.IsNullOrEmpty(item.Speed) && int.TryParse(item.Speed, out int speed))
                {
                    if (isMatchType)
                    {
                        var vehicleSpeedUnit = Utilities.VIGetRegistryValue("VehicleSpeedUnit");
                        if (string.IsNullOrEmpty(vehicleSpeedUnit))
                        {
                            // With no stored unit preference, the speed is converted from m/s to
                            // mph.
                            vehicleSpeedUnit = "mph";
                        }
                        var newspeed = Utilities.ConvertVehicleSpeed(item.Speed, "m/s", vehicleSpeedUnit);
                        // The converted value is rounded to a whole number, so for example 22.37
                        // is shown as "22 mph".
                        newspeed = Convert.ToInt32(Math.Round(newspeed));
                        listTooltip.Add(new DetailLPRMatchingItem()
                        {
                            Title = string.Format("{0}:", Resources.VehicleSpeedUnitTitle),
                            Content = string.Format("{0} {1}", newspeed, vehicleSpeedUnit)
                        });
                    }
                }

                // Plate lists show only the first target group, and only when that first entry is
                // non-empty.
                if (!isMatchType && item.TargetGroups!=null && item.TargetGroups.Any() && !string.IsNullOrEmpty(item.TargetGroups[0]))
                {
                    listTooltip.Add(new DetailLPRMatchingItem()
                    {
                        Title = string.Format("{0}:", Resources.Group),
                        Content = item.TargetGroups[0] ?? ""
                    });
                }
                

                var showVehicleType = attributeSettings.Any(x => "type".Equals(x.Name) && x.IsChecked);
                var showColor = attributeSettings.Any(x => "color".Equals(x.Name) && x.IsChecked);
                if (showVehicleType || showColor)
                {
                    // Type and color share one Vehicle row; a hidden attribute leaves its part of
                    // the row empty.
                    if (!string.IsNullOrEmpty(item.VehicleType) || !string.IsNullOrEmpty(item.VehicleColor))
                    {
                        listTooltip.Add(new DetailLPRMatchingItem()
                        {
                            Title = string.Format("{0}:", Resources.Vehicle),
                            Content = showVehicleType ? Utilities.GetVehicleTypeName(item.VehicleType) : string.Empty,
                            ColorContent = showColor ? Utilities.GetColorByName(item.VehicleColor) : string.Empty
                        });
                    }

                    
                }

                if (attributeSettings.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked))
                {
                    if (!string.IsNullOrEmpty(item.VehicleBrand))
                        listTooltip.Add(new DetailLPRMatchingItem()
                        {
                            Title = string.Format("{0}:", Resources.LPRVehicleBrandTitle),
                            Content = item.VehicleBrand
                        });

                    if (!string.IsNullOrEmpty(item.VehicleModel))
                        listTooltip.Add(new DetailLPRMatchingItem()
                        {
                            Title = string.Format("{0}:", Resources.LPRVehicleModelTitle),
                            Content = item.VehicleModel
                        });
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                // On any failure the caller gets null rather than a partly filled list.
                listTooltip = null;
            }

            return listTooltip;
        }

        /// <summary>
        /// Reattaches item handlers, then decodes each watchlist image from base64 only once,
        /// skipping items that already hold a bitmap.
        /// </summary>
        public void InitLPRAlarmEventPastEventTab()
        {
            this.AddHandlerForAlarmEventItem();
            if (AlarmEventList != null)
            {
                foreach (var item in AlarmEventList)
                {
                    if (!string.IsNullOrEmpty(item.base64Watchlist) && item.BitmapWatchlistItem == null)
                    {
                        item.BitmapWatchlistItem = BaseViewModel.Base64ToImage(item.base64Watchlist);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the preset's matching list ids with those of the currently checked entries;
        /// with no entries the preset ends up with an empty list.
        /// </summary>
        public void AddNewPresetRegisteredLPRSearch(AlarmPresetData alarmPresetData)
        {
            List<string> tooltipInforList = new List<string>();
            alarmPresetData.LPRAlarmPreset.MatchingListID = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                alarmPresetData.LPRAlarmPreset.MatchingListID.Clear();
                foreach (var item in AlarmEventList.Where(a => a.IsCheckedEvent).ToList())
                {
                    tooltipInforList.Add(item.MatchingListId);
                }
            }
            alarmPresetData.LPRAlarmPreset.MatchingListID = tooltipInforList;

        }

        public void RestorePresetLPRSearch(AlarmPresetData alarmPresetData)
        {
            // Hands the saved ids to the base class so the matching entries are selected again.
            PresetFilterItemSelectionChanged(alarmPresetData.LPRAlarmPreset.MatchingListID);
        }
        /// <summary>
        /// Returns the names of entries whose matching list id is in the preset, joined with ", ",
        /// and sets the flag when a saved id is no longer in the list; the flag is only ever set,
        /// never cleared here.
        /// </summary>
        internal string SetTooltipAlarmLPRPresetSetting(LPRAlarmItemPreset lprAlarmPreset, ref bool lprAlarmConfigurationHasChanged)
        {
            List<string> tooltipInforList = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                foreach (var matchingListID in lprAlarmPreset.MatchingListID)
                {
                    // For example, saved ids "a" and "b" with only "a" present, named "Gate",
                    // return "Gate" and set the flag to true.
                    if (AlarmEventList.FirstOrDefault(x => x.MatchingListId == matchingListID) == null)
                    {
                        lprAlarmConfigurationHasChanged = true;
                    }

                    // Every entry sharing the id contributes its name, so duplicate ids add their
                    // names more than once.
                    foreach (var item in AlarmEventList)
                    {
                        if (matchingListID == item.MatchingListId)
                        {
                            tooltipInforList.Add(item.EventItemName);
                        }
                    }
                }
            }
            string carTooltipInfor = string.Join(", ", tooltipInforList);
            return carTooltipInfor;
        }
    }
}
