/*
 * Keeps the filter state for face alarms, which can filter either by one watchlist face image (tab
 * 0) or by a set of category names (tab 1). An image chosen through the condition-search model
 * comes into SetWatchlistItem, which stores it on WatchlistItem and decodes it to a bitmap.
 * UpdateStatusButton compares that item's Base64 text with CurrentBase64String and calls the
 * inherited filter update only when the two differ, so callers change the item first, then call
 * it, then sync CurrentBase64String. Presets are read back into this state by
 * RestorePresetFaceSearch and written from it by AddNewPresetAlarmFaceSearch.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionFaceAlarmViewModel : SectionAlarmEvent
    {
        #region properties

        private AlarmEventItem _WatchlistItem;
        public AlarmEventItem WatchlistItem
        {
            get => _WatchlistItem;
            set
            {
                _WatchlistItem = value;
                OnPropertyChanged("WatchlistItem");
            }
        }

        /// <summary>
        /// 0 shows the watchlist image body and 1 shows the category list; the switches below leave
        /// the body flags unchanged for any other value.
        /// </summary>
        private int _SelectedFaceAlarmTab;
        public int SelectedFaceAlarmTab
        {
            get => _SelectedFaceAlarmTab;
            set
            {
                _SelectedFaceAlarmTab = value;
                OnPropertyChanged("SelectedFaceAlarmTab");
            }
        }

        private bool _IsBodyContentWatchlist;
        public bool IsBodyContentWatchlist
        {
            get => _IsBodyContentWatchlist;
            set
            {
                _IsBodyContentWatchlist = value;
                OnPropertyChanged("IsBodyContentWatchlist");
            }
        }

        private bool _IsBodyContentCategoryType;
        public bool IsBodyContentCategoryType
        {
            get => _IsBodyContentCategoryType;
            set
            {
                _IsBodyContentCategoryType = value;
                OnPropertyChanged("IsBodyContentCategoryType");
            }
        }

        /// <summary>
        /// Starts true because no watchlist image is chosen until SetWatchlistItem runs.
        /// </summary>
        private bool _IsWatchlistEmpty = true;
        public bool IsWatchlistEmpty
        {
            get => _IsWatchlistEmpty;
            set
            {
                _IsWatchlistEmpty = value;
                OnPropertyChanged(nameof(IsWatchlistEmpty));
            }
        }

        /// <summary>
        /// Last Base64 image text that UpdateStatusButton has seen, so an image change updates the
        /// filter once rather than on every call.
        /// </summary>
        public string CurrentBase64String { get; set; } = string.Empty;

        private ConditionSearchViewModel _ConditionSearchModel;
        public ConditionSearchViewModel ConditionSearchModel
        {
            get => _ConditionSearchModel;
            set
            {
                _ConditionSearchModel = value;
                OnPropertyChanged(nameof(ConditionSearchModel));
            }
        }

        private bool _IsLoadFaceAlarmProgress = false;
        public bool IsLoadFaceAlarmProgress
        {
            get => _IsLoadFaceAlarmProgress;
            set
            {
                _IsLoadFaceAlarmProgress = value;
                OnPropertyChanged(nameof(IsLoadFaceAlarmProgress));
            }
        }
        #endregion

        public event OnHandleFilterEventEventHandler OnHandleFilterEvent;
        public delegate void OnHandleFilterEventEventHandler();

        #region methods
        public SectionFaceAlarmViewModel()
        {
            SectionEventType = SystemType.Face;
        }

        /// <summary>
        /// Create alarm event item
        /// </summary>
        public void CreateCategoryTypeFaceAlarmEvent(List<string> alarmEventTypes)
        {
            // A null list returns at once and leaves the existing AlarmEventList untouched, not
            // cleared.
            if (alarmEventTypes == null) return;
            if (AlarmEventList == null)
                AlarmEventList = new ObservableCollection<AlarmEventItem>();
            else AlarmEventList.Clear();

            // Drops null or empty names, removes duplicates (anonymous types compare by value) and
            // sorts, so ["b", "", "a", "b"] becomes ["a", "b"].
            alarmEventTypes = alarmEventTypes.Where(x => !string.IsNullOrEmpty(x))
                .GroupBy(x => new { x })
                .Select(c => c.FirstOrDefault()).OrderBy(x => x).ToList();

            foreach (var item in alarmEventTypes)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    AlarmEventList.Add(
                        new AlarmEventItem
                        {
                            AlarmType = SystemType.Face,
                            IsCheckedEvent = false,
                            EventItemName = item,
                            EventItemValue = item,
                        });
                }
            }
            // Runs after the list is rebuilt, so the inherited handler setup sees only the new
            // items.
            AddHandlerForAlarmEventItem();
        }

        /// <summary>
        /// Create alarm face event
        /// </summary>
        public void CreateFaceImageAlarmEvent()
        {
            WatchlistItem = new AlarmEventItem();
            WatchlistItem.BitmapWatchlistItem = null;
            WatchlistItem.base64Watchlist = string.Empty;
            WatchlistItem.MatchingListId = string.Empty;
            WatchlistItem.AlarmType = SystemType.Face;
            IsWatchlistEmpty = true;
            // Syncing here makes the first UpdateStatusButton call see no change until a real
            // image arrives.
            CurrentBase64String = WatchlistItem.base64Watchlist;
            // Assigned to the backing field, so no ConditionSearchModel change notification is
            // raised here.
            _ConditionSearchModel = new ConditionSearchViewModel()
            {
                IsShowWatchlistDefault = false,
                IsEditMode = false,
                IsShowTotalWatchlist = false,
                HasWatchlistResult = false,
            };
            // A face picked in the search model reaches SetWatchlistItem through this handler;
            // ReleaseMemoryObject removes it again.
            _ConditionSearchModel.OnHandleSetWatchlistItem += SetFaceWatchingImage;
        }

        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            ClearFilterDataItem(filterDataItem);
        }

        /// <summary>
        /// Reset to default
        /// </summary>
        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();
            // The new item's Base64 is empty, so UpdateStatusButton below finds a change only if
            // an image was set before, e.g. "abc" versus "".
            WatchlistItem = new AlarmEventItem()
            {
                base64Watchlist = string.Empty,
                BitmapWatchlistItem = null,
                MatchingListId = string.Empty,
                AlarmType = SystemType.Face
            };
            IsWatchlistEmpty = true;
            UpdateStatusButton();
            CurrentBase64String = WatchlistItem.base64Watchlist;
        }

        private void SetFaceWatchingImage(FaceRegisteredItem faceRegisteredItem)
        {
            // A null selection is ignored and the current watchlist image stays.
            if (faceRegisteredItem != null)
            {
                SetWatchlistItem(faceRegisteredItem.Base64FaceImage, faceRegisteredItem.MatchingListId);
            }
        }

        /// <summary>
        /// WatchlistItem must be non-null here; it is set by CreateFaceImageAlarmEvent or
        /// ResetValueToDefault.
        /// </summary>
        public void SetWatchlistItem(string base64FaceRegisteredItem, string matchinglistId)
        {
            WatchlistItem.MatchingListId = matchinglistId;
            WatchlistItem.base64Watchlist = base64FaceRegisteredItem;
            WatchlistItem.BitmapWatchlistItem = Base64ToImage(base64FaceRegisteredItem);
            IsWatchlistEmpty = false;
            // Must come after the item's Base64 changes and before CurrentBase64String is synced:
            // with "" stored and "abc" set, the values differ and the filter is updated; syncing
            // first would skip it.
            UpdateStatusButton();
            CurrentBase64String = base64FaceRegisteredItem;
            ReDrawBorderFilterControl();
        }

        public void ClearImageWatchlist()
        {
            // Set even when WatchlistItem is null, so the view shows an empty watchlist either
            // way.
            IsWatchlistEmpty = true;
            if (WatchlistItem != null)
            {
                WatchlistItem.MatchingListId = string.Empty;
                WatchlistItem.base64Watchlist = string.Empty;
                WatchlistItem.BitmapWatchlistItem = null;
                UpdateStatusButton();
                CurrentBase64String = WatchlistItem.base64Watchlist;
            }
        }

        private void UpdateStatusButton()
        {
            // Equal strings mean the filter already reflects this image, so nothing is added or
            // removed.
            if (CurrentBase64String != WatchlistItem.base64Watchlist)
            {
                AddOrRemoveFilterDataItem();
            }
        }

        public async void GetFaceMatching(bool isSearchButtonClicked)
        {
            // Does nothing until CreateFaceImageAlarmEvent has created the search model.
            if (ConditionSearchModel == null) return;
            // Runs as async void, so callers are not made to wait for the search to finish.
            await ConditionSearchModel.SearchFaceRegistered(null);
        }

        public void CancelProcessingSearch()
        {
            if (ConditionSearchModel == null) return;
            ConditionSearchModel.ClearFaceRegistrationData();
        }

        /// <summary>
        /// Properly disposes objects & event handlers.
        /// </summary>
        private void ReleaseMemoryObject()
        {
            if (WatchlistItem != null)
            {
                WatchlistItem.Dispose();
                WatchlistItem = null;
            }
            if (ConditionSearchModel != null)
            {
                // Unsubscribes before disposing so the disposed model keeps no reference to this
                // object.
                ConditionSearchModel.OnHandleSetWatchlistItem -= SetFaceWatchingImage;
                ConditionSearchModel.Dispose();
                ConditionSearchModel = null;
            }
        }

        /// <summary>
        /// Handle the click event for face registered
        /// </summary>
        public void OpenFaceRgisteredControl()
        {
            // Turns the filter on before choosing which body to show.
            if (!IsOnFilter) IsOnFilter = true;
            switch (SelectedFaceAlarmTab)
            {
                case 0:
                    IsBodyContentWatchlist = true;
                    IsBodyContentCategoryType = false;
                    break;

                case 1:
                    IsBodyContentWatchlist = false;
                    IsBodyContentCategoryType = true;
                    break;
            }
        }

        public void ResetConditionSearchSetting()
        {
            if (ConditionSearchModel == null) return;
            ConditionSearchModel.IsLoadingDataFaceRegistered = false;
            // Clears the results only when a list with items exists, then resets the result and
            // condition state.
            if (ConditionSearchModel.FaceRegisteredList != null && ConditionSearchModel.FaceRegisteredList.Any())
                ConditionSearchModel.FaceRegisteredList.Clear();
            ConditionSearchModel.FaceRegisteredSearchResult(false);
            ConditionSearchModel.ClearConditionSearch();
        }

        #region Preset Filter
        /// <summary>
        /// Restore search condition
        /// </summary>
        /// <param name="presetData"></param>
        public void RestorePresetFaceSearch(AlarmPresetData presetData)
        {
            if (WatchlistItem != null)
            {
                // The tab is picked from the preset: any stored category selects tab 1, otherwise
                // tab 0.
                SelectedFaceAlarmTab = presetData.FaceAlarmPreset.Categories.Count > 0 ? 1 : 0;
                switch (SelectedFaceAlarmTab)
                {
                    case 0:
                        if (presetData.FaceAlarmPreset.MatchingListID != null && !string.IsNullOrEmpty(presetData.FaceAlarmPreset.MatchingListID))
                        {
                            IsBodyContentWatchlist = true;
                            IsBodyContentCategoryType = false;
                            WatchlistItem.MatchingListId = presetData.FaceAlarmPreset.MatchingListID;
                            WatchlistItem.base64Watchlist = presetData.FaceAlarmPreset.Base64Watchlist;
                            // CurrentBase64String is synced before SetWatchlistItem, so the
                            // comparison inside it finds no change;
                            // PresetFilterItemSelectionChanged below handles the filter update
                            // instead.
                            CurrentBase64String = presetData.FaceAlarmPreset.Base64Watchlist;
                            SetWatchlistItem(presetData.FaceAlarmPreset.Base64Watchlist, presetData.FaceAlarmPreset.MatchingListID);
                            PresetFilterItemSelectionChanged(null);
                        }
                        else
                        {
                            // With no matching list ID both bodies are hidden and the watchlist is
                            // emptied; CurrentBase64String keeps its value.
                            IsBodyContentWatchlist = false;
                            IsBodyContentCategoryType = false;
                            WatchlistItem.base64Watchlist = string.Empty;
                            WatchlistItem.BitmapWatchlistItem = null;
                            WatchlistItem.MatchingListId = string.Empty;
                            IsWatchlistEmpty = true;
                        } break;
                    case 1:
                        if (presetData.FaceAlarmPreset.Categories != null && presetData.FaceAlarmPreset.Categories.Count > 0)
                        {
                            IsBodyContentWatchlist = false;
                            IsBodyContentCategoryType = true;
                            // Categories are applied first, then any watchlist image is cleared,
                            // since only one filter mode is restored.
                            PresetFilterItemSelectionChanged(presetData.FaceAlarmPreset.Categories);
                            WatchlistItem.base64Watchlist = string.Empty;
                            WatchlistItem.BitmapWatchlistItem = null;
                            WatchlistItem.MatchingListId = string.Empty;
                            IsWatchlistEmpty = true;
                        } break;
                }
            }
        }

        public void AddNewPresetAlarmFaceSearch(AlarmPresetData alarmPresetData)
        {
            // Clears every face field first so data from the tab not in use is never saved;
            // Categories must be non-null here.
            alarmPresetData.FaceAlarmPreset.MatchingListID = null;
            alarmPresetData.FaceAlarmPreset.Base64Watchlist = null;
            alarmPresetData.FaceAlarmPreset.Categories.Clear();
            switch (SelectedFaceAlarmTab)
            {
                case 0:
                    alarmPresetData.FaceAlarmPreset.MatchingListID = WatchlistItem.MatchingListId;
                    alarmPresetData.FaceAlarmPreset.Base64Watchlist = WatchlistItem.base64Watchlist;
                    break;
                case 1:
                    // Only checked items are stored: with a checked, b unchecked and c checked,
                    // Categories becomes ["a", "c"].
                    List<string> tmpLst = new List<string>();
                    // With a null or empty AlarmEventList, Categories stays empty from the clear
                    // above.
                    if (AlarmEventList != null && AlarmEventList.Count() > 0)
                    {
                        alarmPresetData.FaceAlarmPreset.Categories.Clear();
                        //add each alarm event selected
                        foreach (var item in AlarmEventList.Where(a => a.IsCheckedEvent == true).ToList())
                            tmpLst.Add(item.EventItemValue);

                        // Replaces the list object instead of filling the old one.
                        alarmPresetData.FaceAlarmPreset.Categories = tmpLst;
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Dispose()
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Own objects and the search-model handler are released before the base class disposes
            // its state.
            ReleaseMemoryObject();
            base.Dispose(disposing);
        }

        #endregion
    }
}
