/*
 * Manages the free-text section of the alarm event filter. It turns the sub-object types found in
 * AIFreeTextObject results into a checkable AlarmEventList, grouped under include and exclude
 * headers. It saves the checked values into a preset, passes saved values back for restoring, and
 * builds tooltip text for a saved preset. Values that contain "No-" are exclude conditions: their
 * display name drops the prefix, but EventItemValue keeps it, so presets store and match the raw
 * value. CreateAIFreeTextAlarmEvent must run before the preset and tooltip methods, because they
 * read AlarmEventList.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Response.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionAIFreeTextViewModel : SectionAlarmEvent
    {
        #region public method
        public SectionAIFreeTextViewModel()
        {
            // Tags this section as FreeText for the SectionAlarmEvent base.
            SectionEventType = Constants.SystemType.FreeText;
        }

        public void CreateAIFreeTextAlarmEvent(List<string> alarmEventTypes, List<AIFreeTextObject> freeTextObjects)
        {
            // Starts from a fresh list, so a call replaces any earlier entries rather than adding
            // to them.
            AlarmEventList = new ObservableCollection<AlarmEventItem>();

            if (freeTextObjects != null)
            {
                List<string> _subObjectTypes = new List<string>();
                List<string> _objectTypes = new List<string>();
                foreach (var _result in freeTextObjects)
                {
                    // Results with no sub-object types are skipped entirely.
                    if (_result.SubObjectType != null)
                    {
                        var allSubObjectTypes = _result.SubObjectType.SelectMany(x => x.Text).ToList();
                        _subObjectTypes.AddRange(allSubObjectTypes);
                        if (_result.ObjectTypes != null)
                            _objectTypes.AddRange(_result.ObjectTypes);
                    }
                }

                // Removes duplicates ignoring case and keeps the first spelling met, then sorts
                // with the default comparer. For example, "No-Hat", "hat", "Hat" becomes "hat",
                // "No-Hat".
                _subObjectTypes = _subObjectTypes.Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(x=>x).ToList();
                if (_subObjectTypes != null && _subObjectTypes.Any())
                {
                    foreach (string _text in _subObjectTypes)
                    {
                        // Every entry starts unchecked, with its name and value both equal to the
                        // raw text.
                        AlarmEventList.Add(new AlarmEventItem()
                        {
                            AlarmType = Constants.SystemType.SubObjectType,
                            IsCheckedEvent = false,
                            EventItemName = _text,
                            EventItemValue = _text,
                        });
                    }
                }
            }

            List<AlarmEventItem> _finalEventIncludeGroup = new List<AlarmEventItem>();
            List<AlarmEventItem> _finalEventExcludeGroup = new List<AlarmEventItem>();
            // Splits the entries on "No-" in the name. The sorted order from above carries over
            // into each group.
            foreach (AlarmEventItem _item in AlarmEventList)
            {
                if (_item.EventItemName.Contains("No-"))
                {
                    // item is the same object as _item, so the rename changes the list entry
                    // itself. The value keeps the "No-" text, so the entry ends up with name "Hat"
                    // and value "No-Hat".
                    var item = _item;
                    item.EventItemName = _item.EventItemName.Replace("No-", string.Empty);
                    item.EventItemValue = _item.EventItemValue;
                    // SetTooltipAlarmPresetSetting matches on this text to pick the include or
                    // exclude group.
                    item.IdentifierText = "Exclude";
                    _finalEventExcludeGroup.Add(item);
                }
                else
                {
                    var item = _item;
                    item.IdentifierText = "Include";
                    _finalEventIncludeGroup.Add(_item);
                }
            }

            List<AlarmEventItem> _finalGroups = new List<AlarmEventItem>();

            // A header entry is added only for a group that has members. Headers are flagged
            // IsTextGroup and have an empty value.
            if (_finalEventIncludeGroup.Any())
            {
                _finalGroups.Add(new AlarmEventItem()
                {
                    AlarmType = Constants.SystemType.Other,
                    IsCheckedEvent = false,
                    EventItemName = Properties.Resources.FreeTextIncludeTitle,
                    EventItemValue = string.Empty,
                    IsTextGroup = true
                });

                _finalGroups.AddRange(_finalEventIncludeGroup);
            }
            if (_finalEventExcludeGroup.Any())
            {
                _finalGroups.Add(new AlarmEventItem()
                {
                    AlarmType = Constants.SystemType.Other,
                    IsCheckedEvent = false,
                    EventItemName = Properties.Resources.FreeTextExcludeTitle,
                    EventItemValue = string.Empty,
                    IsTextGroup = true
                });
                _finalGroups.AddRange(_finalEventExcludeGroup);
            }
            // The final order is include header, include entries, exclude header, exclude entries.
            // With no free-text objects, the list is empty and has no headers.
            AlarmEventList = new ObservableCollection<AlarmEventItem>(_finalGroups);

            // Handlers are attached after the final list is built, so they bind to the entries
            // actually shown. The notification comes next, so views pick up the replaced list.
            AddHandlerForAlarmEventItem();
            OnPropertyChanged("AlarmEventList");
        }
        /// <summary>
        /// Only attaches handlers to the current AlarmEventList, so that list must already be
        /// filled.
        /// </summary>
        public void InitAIFreeTextAlarmEventPastEventTab()
        {
            AddHandlerForAlarmEventItem();
        }
        public void RemoveFilterDataItem(FilterDataItem filterDataItem)
        {
            // Hands the filter item to the base class's clearing logic unchanged.
            ClearFilterDataItem(filterDataItem);
        }
        /// <summary>
        /// Passes the saved AlarmType values to the base selection handler. Exclude values still
        /// carry their "No-" text.
        /// </summary>
        public void RestorePresetAIFreeTextSearch(AIFreeTextAlarmItemPreset aIFreeTextAlarmPreset)
        {
            // Event type
            PresetFilterItemSelectionChanged(aIFreeTextAlarmPreset.AlarmType);
        }

        public void AddNewPresetAlarmAIFreeTextSearch(ref AlarmPresetData alarmPresetData)
        {
            // Event type
            List<string> _eventTypes = new List<string>();
            // Collects EventItemValue, so exclude entries are stored with their "No-" text.
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                // The old list is emptied in place before it is replaced. When AlarmEventList is
                // null or empty, this step is skipped, but the preset still gets a new empty list.
                alarmPresetData.AIFreeTextAlarmPreset.AlarmType.Clear();
                foreach (AlarmEventItem alarmEventItem in AlarmEventList.Where((AlarmEventItem a) => a.IsCheckedEvent).ToList())
                {
                    _eventTypes.Add(alarmEventItem.EventItemValue);
                }
            }
            // Assign Freetext AlarmType
            alarmPresetData.AIFreeTextAlarmPreset.AlarmType = _eventTypes;
        }

        /// <summary>
        /// Returns the display names of sub-object entries whose value is in the preset and whose
        /// IdentifierText contains identifierText, one trimmed name per line with a trailing line
        /// break. For example, preset ["No-Hat"] with "Exclude" gives "Hat" followed by a newline.
        /// Returns an empty string when AlarmEventList is null or empty.
        /// </summary>
        public string SetTooltipAlarmPresetSetting(AIFreeTextAlarmItemPreset aiFreetextAlarmPreset,string identifierText)
        {
            List<string> _text = new List<string>();
            List<string> _subObjectTypes = new List<string>();
            if (AlarmEventList != null && AlarmEventList.Count > 0)
            {
                foreach (var text in aiFreetextAlarmPreset.AlarmType)
                {
                    foreach(var ate in AlarmEventList)
                    {
                        // Values are compared with ordinal equality, while the list was
                        // deduplicated ignoring case. A stored value therefore has to match the
                        // list's spelling exactly.
                        if (ate.EventItemValue == text)
                        {
                            // Only entries that are not of type FreeText are filtered by group and
                            // reach the tooltip text.
                            if (ate.AlarmType.Equals(Constants.SystemType.FreeText))
                                _text.Add(ate.EventItemName);
                            else if (ate.IdentifierText.Contains(identifierText))
                                _subObjectTypes.Add(ate.EventItemName);
                        }
                    }
                }
            }
   
            StringBuilder _tooltipText = new StringBuilder();
            if(_subObjectTypes.Count > 0)
            {
                foreach(string text in _subObjectTypes)
                {
                    // Blank names are skipped. A preset value listed twice produces its name
                    // twice.
                    if (!string.IsNullOrEmpty(text))
                        _tooltipText.AppendLine(text.Trim());
                }
            }


            return _tooltipText.ToString();
        }

        /// <summary>
        /// Adds nothing to the base reset.
        /// </summary>
        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();

        }
        #endregion

        #region Constructor/Destructor
        // To detect redundant calls

        private bool _DisposedValue = false;
        /// <summary>
        /// Only sets the flag. The list and its handlers are left as they are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {

                }
            }
            _DisposedValue = true;
        }
        public void Dispose()
        {
            this.Dispose(disposing: true);

        }


        #endregion
    }
}
