/*
 * View model for one section of alarm events in the event monitor, with a few image conversion
 * helpers. It holds the alarm items (AlarmEventList) and a list of filter entries built from them
 * (FilterDataAlarmList), and keeps the two selections in step. AddHandlerForAlarmEventItem is
 * meant to run after AlarmEventList is filled: it subscribes to each item's selection change and
 * rebuilds the filter list. Item selection changes, clearing one filter entry and applying a
 * preset all end in OnChangeFilterDataItemList. That method updates IsDisplayFilterData, which
 * raises a border refresh, and raises the filter events when the selected count moved. Dispose
 * unsubscribes from the items and disposes both lists.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionAlarmEvent : ViewModelBase, IDisposable
    {
        #region event and delegate
        /// <summary>
        /// Raised with SectionEventType each time IsDisplayFilterData is assigned, so the host can
        /// repaint this section's border.
        /// </summary>
        public event OnHandleRefreshBorderBrushEventHandler OnHandleRefreshBorderBrush;
        public delegate void OnHandleRefreshBorderBrushEventHandler(Constants.SystemType systemType);

        /// <summary>
        /// Raised when IsOnFilter changes and when the number of selected filter entries changes
        /// through AddOrRemoveFilterDataItem.
        /// </summary>
        public event OnHandleFilterControlChangedEventHandler OnHandleFilterControlChanged;
        public delegate void OnHandleFilterControlChangedEventHandler();

        /// <summary>
        /// Raised together with OnHandleFilterControlChanged, after it, in the same two cases.
        /// </summary>
        public event OnHandleDataFilterChangedEventHandler OnHandleDataFilterChanged;
        public delegate void OnHandleDataFilterChangedEventHandler();
        #endregion

        #region Properties
        private ObservableCollection<AlarmEventItem> _AlarmEventList;
        public ObservableCollection<AlarmEventItem> AlarmEventList
        {
            get => _AlarmEventList;
            set
            {
                _AlarmEventList = value;
                OnPropertyChanged(nameof(AlarmEventList));
            }
        }

        /// <summary>
        /// Filter entries derived from AlarmEventList by CreateFilterDataAlarmEvent; stays null
        /// until that runs.
        /// </summary>
        private ObservableCollection<DraroDex.Plugins.Logic.Common.Models.FilterDataItem> _FilterDataAlarmList;
        public ObservableCollection<DraroDex.Plugins.Logic.Common.Models.FilterDataItem> FilterDataAlarmList
        {
            get => _FilterDataAlarmList;
            set
            {
                _FilterDataAlarmList = value;
                OnPropertyChanged(nameof(FilterDataAlarmList));
            }
        }

        private bool _IsDisplayFilterData = false;
        /// <summary>
        /// Assigning this always calls ReDrawBorderFilterControl, even when the value is unchanged.
        /// PropertyChanged is raised only on a real change.
        /// </summary>
        public bool IsDisplayFilterData
        {
            get => _IsDisplayFilterData;
            set
            {
                if (!Equals(_IsDisplayFilterData, value))
                {
                    _IsDisplayFilterData = value;
                    OnPropertyChanged(nameof(IsDisplayFilterData));
                }
                ReDrawBorderFilterControl();
            }
        }

        private Constants.FilterBorderThicknessStyle _FilterBorderThickness = Constants.FilterBorderThicknessStyle.Bottom;
        public Constants.FilterBorderThicknessStyle FilterBorderThickness
        {
            get => _FilterBorderThickness;
            set
            {
                _FilterBorderThickness = value;
                OnPropertyChanged(nameof(FilterBorderThickness));
            }
        }

        private bool _IsOnFilter = false;
        /// <summary>
        /// On a real change this raises, in order, PropertyChanged, OnHandleFilterControlChanged,
        /// CallBack.ChangeButtonSearchBackgroundCB and OnHandleDataFilterChanged. Assigning the
        /// same value does nothing.
        /// </summary>
        public bool IsOnFilter
        {
            get => _IsOnFilter;
            set
            {

                if (!Equals(_IsOnFilter, value))
                {
                    _IsOnFilter = value;
                    OnPropertyChanged(nameof(IsOnFilter));
                    OnHandleFilterControlChanged?.Invoke();
                    CallBack.ChangeButtonSearchBackgroundCB();
                    OnHandleDataFilterChanged?.Invoke();
                }
            }
        }

        public Constants.SystemType SectionEventType { get; set; }

        /// <summary>
        /// Snapshot of how many filter entries were selected before a change.
        /// OnChangeFilterDataItemList compares it with the current count to decide whether to raise
        /// the filter events.
        /// </summary>
        public int SelectedFilterItemCount { get; set; } = 0;

        private bool _IsMouseEnter = false;
        public bool IsMouseEnter
        {
            get => _IsMouseEnter;
            set
            {
                _IsMouseEnter = value;
                OnPropertyChanged(nameof(IsMouseEnter));
            }
        }
        #endregion

        #region Constructor
        public SectionAlarmEvent()
        {
            // Sets the backing field directly, so no PropertyChanged is raised during
            // construction. FilterDataAlarmList is left null here.
            if (this._AlarmEventList == null)
            {
                this._AlarmEventList = new ObservableCollection<AlarmEventItem>();
            }
        }
        #endregion

        #region Drawing Function
        /// <summary>
        /// Render image convert from base64 string
        /// </summary>
        /// <param name="base64">Image convert to base64</param>
        /// <returns>BitmapSource</returns>
        public BitmapSource Base64ToImage(string base64)
        {
            // Any failure, such as a null or malformed base64 string or undecodable bytes, is
            // logged and turned into a null return.
            try
            {
                byte[] iconBytes = Convert.FromBase64String(base64);
                BitmapImage image = null;

                using (MemoryStream stream = new MemoryStream(iconBytes))
                {
                    image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    // OnLoad makes the decoder read the whole stream during EndInit, so the image
                    // stays valid after the using block disposes the MemoryStream.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    // Only the height is set, so the image is decoded at 100 pixels high and WPF
                    // scales the width to keep the aspect ratio.
                    image.DecodePixelHeight = 100;
                    image.EndInit();
                }
                // Freezing makes the image read-only, so it can be used from a thread other than
                // the one that created it.
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Convert bitmap to bitmapimage
        /// </summary>
        /// <param name="bitmap">bitmap to convert</param>
        /// <returns>BitmapImage</returns>
        public BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            // A null bitmap returns null without logging.
            if (bitmap == null)
            {
                return null;
            }

            try
            {
                BitmapImage bitmapimage = null;

                // Convert bitmap to bitmapimage
                using (MemoryStream memory = new MemoryStream())
                {
                    // A copy is drawn first because the caller's bitmap is disposed on the next
                    // line; callers must not use the passed bitmap after this call.
                    using (Bitmap bmpClone = new Bitmap(bitmap))
                    {
                        // Dispose object bitamp
                        bitmap.Dispose();
                        bitmap = null;

                        bmpClone.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                        // Saving leaves the stream position at the end, so it is rewound for the
                        // decoder to read the PNG from its first byte.
                        memory.Position = 0;
                        bitmapimage = new BitmapImage();
                        bitmapimage.BeginInit();
                        bitmapimage.StreamSource = memory;
                        // As in Base64ToImage, OnLoad decodes everything before the MemoryStream
                        // is disposed.
                        bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapimage.EndInit();
                    }
                }

                bitmapimage.Freeze();
                return bitmapimage;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Convert bitmap to base 64
        /// </summary>
        /// <param name="bmp">Bitmap</param>
        /// <returns>Base64 (string)</returns>
        public string ConvertBitmapToBase64(Bitmap bmp)
        {
            // Unlike the two methods above, this has no try/catch: a null bitmap or a save failure
            // throws to the caller. The output is JPEG-encoded bytes as base64.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] imageBytes = ms.ToArray();
                string base64String = Convert.ToBase64String(imageBytes);
                return base64String;
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Turn filter off and uncheck all alarm items
        /// </summary>
        public virtual void ResetValueToDefault()
        {
            // Through the IsOnFilter setter this raises the filter events only if the filter was
            // on.
            IsOnFilter = false;

            if (AlarmEventList != null)
            {
                foreach (var item in AlarmEventList)
                {
                    item.IsCheckedEvent = false;
                }
            }
        }

        /// <summary>
        /// Redraw border
        /// </summary>
        public virtual void ReDrawBorderFilterControl()
        {
            // The handler receives this section's type so one shared handler can tell sections
            // apart.
            OnHandleRefreshBorderBrush?.Invoke(SectionEventType);
        }

        /// <summary>
        /// Using event of section when: selected a FilterData, dislected a FilterData, clear a FilterData, clear all FilterData
        /// </summary>
        public virtual void AddHandlerForAlarmEventItem()
        {
            // Subscribing more than once adds duplicate handlers, and
            // RemoveHandlerForAlarmEventItem removes only one of each.
            if (this.AlarmEventList != null)
            {
                foreach (var item in this.AlarmEventList)
                    item.OnHandleSelectionChanged += FilterItemSelectionChanged;
            }
            // Runs even when AlarmEventList is null; in that case the filter list is left as it is
            // and only the display and count check runs.
            CreateFilterDataAlarmEvent();
        }

        /// <summary>
        /// Remove selection changed handler from alarm event items
        /// </summary>
        public void RemoveHandlerForAlarmEventItem()
        {
            if (this.AlarmEventList != null)
            {
                foreach (var item in this.AlarmEventList)
                {
                    item.OnHandleSelectionChanged -= FilterItemSelectionChanged;
                }
            }
        }

        /// <summary>
        /// Creatge Filter data
        /// </summary>
        private void CreateFilterDataAlarmEvent()
        {
            if (this.AlarmEventList != null)
            {
                if (FilterDataAlarmList == null)
                {
                    FilterDataAlarmList = new ObservableCollection<FilterDataItem>();
                }

                // Rebuilds from scratch, so any selection on earlier entries is lost.
                // SelectedFilterItemCount is not reset here, so the check that follows raises the
                // filter events when the old count was not zero.
                FilterDataAlarmList.Clear();

                foreach (var item in this.AlarmEventList)
                {
                    // Every named system type copies MatchingListId and leaves EventItemValue
                    // unset. Any other type copies EventItemValue instead, so each entry is
                    // matched later by exactly one of the two keys.
                    switch (item.AlarmType)
                    {
                        case Constants.SystemType.People:
                            {
                                FilterDataAlarmList.Add(new FilterDataItem()
                                {
                                    DisplayText = item.EventItemName,
                                    MatchingListId = item.MatchingListId,
                                    Selected = false
                                });
                            }
                            break;
                        case Constants.SystemType.Vehicle:
                            {
                                FilterDataAlarmList.Add(new FilterDataItem()
                                {
                                    DisplayText = item.EventItemName,
                                    MatchingListId = item.MatchingListId,
                                    Selected = false
                                });
                            }
                            break;
                        case Constants.SystemType.LPR:
                            {
                                FilterDataAlarmList.Add(new FilterDataItem()
                                {
                                    DisplayText = item.EventItemName,
                                    MatchingListId = item.MatchingListId,
                                    Selected = false
                                });
                            }
                            break;
                        case Constants.SystemType.Genesis:
                            {
                                FilterDataAlarmList.Add(new FilterDataItem()
                                {
                                    DisplayText = item.EventItemName,
                                    MatchingListId = item.MatchingListId,
                                    Selected = false
                                });
                            }
                            break;
                        case Constants.SystemType.Container:
                            {
                                FilterDataAlarmList.Add(new FilterDataItem()
                                {
                                    DisplayText = item.EventItemName,
                                    MatchingListId = item.MatchingListId,
                                    Selected = false
                                });
                            }
                            break;
                        default:
                            {
                                FilterDataAlarmList.Add(new FilterDataItem()
                                {
                                    DisplayText = item.EventItemName,
                                    EventItemValue = item.EventItemValue,
                                    Selected = false
                                });
                            }
                            break;
                    }
                }
            }

            OnChangeFilterDataItemList();
        }

        /// <summary>
        /// On alarm item selection changed
        /// </summary>
        private void FilterItemSelectionChanged()
        {
            if (FilterDataAlarmList != null)
            {
                // Count taken before the entries are updated, so it still holds the old selection
                // for the comparison in OnChangeFilterDataItemList.
                SelectedFilterItemCount = FilterDataAlarmList.Where(a => a.Selected).Count();

                foreach (var filterDataItem in FilterDataAlarmList)
                {
                    List<AlarmEventItem> listAlarm = AlarmEventList.Where(a => a.IsCheckedEvent).ToList();

                    // An entry is selected when any checked alarm shares its non-empty
                    // MatchingListId or its non-empty EventItemValue. For example, with two
                    // checked alarms whose MatchingListId values are "A" and "B", the entries for
                    // "A" and "B" become selected and all others are deselected.
                    if (listAlarm != null
                        && (listAlarm.Where(a => !string.IsNullOrEmpty(a.MatchingListId) && a.MatchingListId.Equals(filterDataItem.MatchingListId)).Any()
                        || listAlarm.Where(a => !string.IsNullOrEmpty(a.EventItemValue) && a.EventItemValue.Equals(filterDataItem.EventItemValue)).Any()))
                    {
                        filterDataItem.Selected = true;
                    }
                    else
                    {
                        filterDataItem.Selected = false;
                    }
                }
            }

            OnChangeFilterDataItemList();
        }

        /// <summary>
        /// Handle change filter item list
        /// </summary>
        private void OnChangeFilterDataItemList()
        {
            // Shows the filter area when at least one entry is selected. The setter also triggers
            // a border refresh on every call.
            IsDisplayFilterData = FilterDataAlarmList == null ? false : FilterDataAlarmList.Where(a => a.Selected).Any();

            // The filter events fire only when the number selected differs from the snapshot. For
            // example, 2 selected before and 3 after raises them; 2 and 2 does not, even if
            // different entries are selected.
            if (FilterDataAlarmList != null && SelectedFilterItemCount != FilterDataAlarmList.Where(a => a.Selected).Count())
            {
                AddOrRemoveFilterDataItem();
            }
        }

        /// <summary>
        /// Add or remove filter data item if value was changed
        /// </summary>
        public virtual void AddOrRemoveFilterDataItem()
        {
            // Virtual, so derived sections can add their own refresh; overrides that skip the base
            // call stop these two events.
            OnHandleFilterControlChanged?.Invoke();
            OnHandleDataFilterChanged?.Invoke();
        }

        /// <summary>
        /// Clear Filter data with param
        /// </summary>
        public virtual void ClearFilterDataItem(DraroDex.Plugins.Logic.Common.Models.FilterDataItem FilterDataItem)
        {
            if (this.FilterDataAlarmList != null)
            {
                // Snapshot before deselecting. If the cleared entry was selected, for example 3
                // before and 2 after, the final comparison raises the filter events.
                SelectedFilterItemCount = FilterDataAlarmList.Where(a => a.Selected).Count();

                foreach (var filter in FilterDataAlarmList)
                {
                    // An entry matches the argument on either a non-empty EventItemValue or a
                    // non-empty MatchingListId. Entries whose both keys are empty are never
                    // matched.
                    if ((!string.IsNullOrEmpty(filter.EventItemValue) && filter.EventItemValue.Equals(FilterDataItem.EventItemValue))
                        || (!string.IsNullOrEmpty(filter.MatchingListId) && filter.MatchingListId.Equals(FilterDataItem.MatchingListId)))
                    {
                        filter.Selected = false;
                    }
                }
            }

            if (this.AlarmEventList != null)
            {
                foreach (var alarmEvent in AlarmEventList)
                {
                    if ((!string.IsNullOrEmpty(alarmEvent.EventItemValue) && alarmEvent.EventItemValue.Equals(FilterDataItem.EventItemValue))
                        || (!string.IsNullOrEmpty(alarmEvent.MatchingListId) && alarmEvent.MatchingListId.Equals(FilterDataItem.MatchingListId)))
                    {
                        // The flag is raised only while the item is unchecked and is lowered right
                        // after, so AlarmEventItem can tell that this change came from clearing a
                        // filter entry.
                        alarmEvent.FlagNotUpdateFilterDataItem = true;
                        alarmEvent.IsCheckedEvent = false;
                        alarmEvent.FlagNotUpdateFilterDataItem = false;
                    }
                }
            }

            // The filter entries were already updated directly above, which is why the snapshot
            // comparison here can detect the change.
            OnChangeFilterDataItemList();
        }

        /// <summary>
        /// Filter item selection changed for preset
        /// </summary>
        public void PresetFilterItemSelectionChanged(List<string> matchingList)
        {
            // Nothing is checked or selected when the filter list is null; the count still becomes
            // 0 and the display check still runs.
            if (FilterDataAlarmList != null)
            {
                foreach (var alarmEvent in AlarmEventList)
                {
                    alarmEvent.IsCheckedEvent = false;
                    // A null matchingList leaves every alarm unchecked. Otherwise an alarm is
                    // checked when the list contains its MatchingListId or its EventItemValue.
                    if (matchingList != null
                        && (matchingList.Contains(alarmEvent.MatchingListId) || matchingList.Contains(alarmEvent.EventItemValue)))
                        alarmEvent.IsCheckedEvent = true;
                    else
                        alarmEvent.IsCheckedEvent = false;
                }

                foreach (var filterDataItem in FilterDataAlarmList)
                {
                    filterDataItem.Selected = false;

                    if (matchingList != null
                        && (matchingList.Contains(filterDataItem.MatchingListId) || matchingList.Contains(filterDataItem.EventItemValue)))
                        filterDataItem.Selected = true;
                    else
                        filterDataItem.Selected = false;
                }
            }

            // The snapshot is taken after the entries are updated, so it equals the current count.
            // The following call then only updates IsDisplayFilterData and the border and never
            // raises the filter events.
            SelectedFilterItemCount = FilterDataAlarmList == null ? 0 : FilterDataAlarmList.Where(a => a.Selected).Count();

            OnChangeFilterDataItemList();
        }
        #endregion

        #region IDisposable Support
        private bool _DisposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Handlers are removed before the items are disposed, so a selection change
                    // raised during disposal does not reach this object.
                    RemoveHandlerForAlarmEventItem();

                    if (AlarmEventList != null)
                    {
                        foreach (AlarmEventItem item in AlarmEventList)
                        {
                            item.Dispose();
                        }
                        AlarmEventList.Clear();
                        // Goes through the setter, so bindings receive PropertyChanged with a null
                        // list.
                        AlarmEventList = null;
                    }

                    if (FilterDataAlarmList != null)
                    {
                        foreach (FilterDataItem item in FilterDataAlarmList)
                        {
                            item.Dispose();
                        }
                        FilterDataAlarmList.Clear();
                        FilterDataAlarmList = null;
                    }
                }

                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Only Dispose(true) is ever called here; Dispose(false) would only set the disposed flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }

    /// <summary>
    /// Adds nothing to SectionAlarmEvent; it gives the anomaly section its own type.
    /// </summary>
    public class SectionAnomalyAlarmViewModel : SectionAlarmEvent
    {
        public SectionAnomalyAlarmViewModel()
        {
        }
    }
}
