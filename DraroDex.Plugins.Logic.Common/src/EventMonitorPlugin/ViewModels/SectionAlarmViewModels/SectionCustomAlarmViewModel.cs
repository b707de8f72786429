/*
 * Lists the custom alarm types from AIPluginViewModel.CustomAlarmType as selectable alarm items.
 * It also handles the popup and filter-chip commands for that section. Each type string becomes
 * both the name and the value of an item. Presets store the values of the checked items, and the
 * tooltip helper maps those values back to names.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionCustomAlarmViewModel : SectionAlarmEvent
    {
        /// <summary>
        /// Raised with the command parameter as sender when the popup command runs; subscribers
        /// decide what to open.
        /// </summary>
        public event EventHandler OpenSectionCustomAlarmControlEventHandler;
        public ICommand CloseItemSelectCommand { get; private set; }
        public ICommand OpenpPopupCommand { get; private set; }
        private ConcurrentDictionary<string, List<AlarmEventItem>> _CustomAlarmByServer = new ConcurrentDictionary<string, List<AlarmEventItem>>();
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set
            {
                _IsPopupOpen = value;
                OnPropertyChanged(nameof(IsPopupOpen));
            }
        }
        private bool _IsPopupOpen = false;
        public SectionCustomAlarmViewModel()
        {
            // Marks this section as the custom type.
            SectionEventType = SystemType.Custom;
            // Both commands can always execute.
            CloseItemSelectCommand = new RelayCommand<object>((param) => true, (param) => CloseItemSelect(param));
            OpenpPopupCommand = new RelayCommand<object>((param) => true, (param) => OpenpPopup(param));
        }

        private void OpenpPopup(object param)
        {
            OpenSectionCustomAlarmControlEventHandler?.Invoke(param, EventArgs.Empty);
        }

        private void CloseItemSelect(object param)
        {

            // The parameter must be a Button whose DataContext is a FilterDataItem; any other
            // argument throws an invalid cast here.
            FilterDataItem filterDataItem = (FilterDataItem)((System.Windows.Controls.Button)param).DataContext;      
            if (FilterDataAlarmList != null && FilterDataAlarmList.Count > 0)
            {
                RemoveFilterDataItem(filterDataItem);
            }
        }

        public void CreateCustomAlarmEvent()
        {
            try
            {
                // A new collection replaces the old one on each call rather than clearing it, so
                // holders of the previous instance keep the old items.
                AlarmEventList = new ObservableCollection<AlarmEventItem>();
                if (AIPluginViewModel.CustomAlarmType != null && AIPluginViewModel.CustomAlarmType.Any())
                {
                    foreach (var item in AIPluginViewModel.CustomAlarmType)
                    {
                        AlarmEventList.Add(new AlarmEventItem
                        {
                            AlarmType = SystemType.Custom,
                            IsCheckedEvent = false,
                            EventItemName = item,
                            EventItemValue = item
                        });
                    }

                    // Handlers are attached only when at least one custom type exists.
                    AddHandlerForAlarmEventItem();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }

        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
        }

        /// <summary>
        /// Reattaches handlers and fills in a bitmap for items that have base64 watchlist data but
        /// no image yet.
        /// </summary>
        public void InitCustomAlarmEventPastEventTab()
        {
            AddHandlerForAlarmEventItem();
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

        public void RestorePresetPastEventCustomSearch(CustomAlarmItemPreset alarmPresetData)
        {
            // The preset's AlarmType entries are the item values saved by
            // AddNewPresetRegisteredCustomSearch.
            PresetFilterItemSelectionChanged(alarmPresetData.AlarmType);
        }

        /// <summary>
        /// Saves the EventItemValue of each checked item; with no items the preset's list is
        /// replaced by an empty one.
        /// </summary>
        public void AddNewPresetRegisteredCustomSearch(AlarmPresetData alarmPresetData)
        {
            List<string> listTempCustomSearch = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                alarmPresetData.CustomAlarmPreset.AlarmType.Clear();
                foreach (var item in AlarmEventList.Where(a => a.IsCheckedEvent).ToList())
                {
                    listTempCustomSearch.Add(item.EventItemValue);
                }
            }

            alarmPresetData.CustomAlarmPreset.AlarmType = listTempCustomSearch;
        }

        /// <summary>
        /// Maps stored values back to display names. For example, AlarmType ["A","B"] with only "A"
        /// loaded returns "A". Values with no match are dropped silently.
        /// </summary>
        internal string SetTooltipAlarmCustomPresetSetting(CustomAlarmItemPreset customAlarmPreset)
        {
            List<string> listTemp = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                foreach (string uniqueCustomID in customAlarmPreset.AlarmType)
                {
                    foreach (var item in AlarmEventList)
                    {
                        if (uniqueCustomID == item.EventItemValue)
                        {
                            listTemp.Add(item.EventItemName);
                        }
                    }
                }
            }
            // An empty AlarmEventList or no matches yields an empty string.
            var result = string.Join(", ", listTemp);
            return result;
        }
    }
}
