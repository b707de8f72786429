/*
 * Sets the occupancy section's event type in its constructor; its reset, filter-clearing and
 * dispose overrides only call SectionAlarmEvent, so any list or filter behavior this section has
 * comes from the base class.
 */
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class SectionOccupancyAlarmViewModel : SectionAlarmEvent
    {
        public SectionOccupancyAlarmViewModel()
        {
            SectionEventType = Constants.SystemType.Occupancy;
        }

        public override void ResetValueToDefault()
        {
            base.ResetValueToDefault();

        }

        public override void ClearFilterDataItem(FilterDataItem filterDataItem)
        {
            base.ClearFilterDataItem(filterDataItem);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
