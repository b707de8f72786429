/*
 * Chooses which alarm view model to build for one past-event search result. The license plate, OCR
 * and container name lists are checked first, against the lowered alarm name. Otherwise AlarmType
 * picks a section type, and any unrecognised type falls to the custom alarm. Each branch calls
 * that type's static factory with the matching SystemType and passes on whatever it returns,
 * including null on failure.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Linq;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class EventSearchConvertor
    {
       
        /// <summary>
        /// clientAPI is passed only to the license plate factory; the thumbnail response goes only
        /// to the license plate, OCR and container factories.
        /// </summary>
        public static AlarmItemViewModel CreateAlarmItem(AlarmItemResult alarmSearch, ThumbnailResponse thumbnailResponse, DateTime alarmDefaultDate, DefaultClientApi clientAPI = null)
        {
            // Entries are compared with the lowered alarm name by ordinal Equals, so a list entry
            // only matches if it is itself lowercase.
            if (!string.IsNullOrEmpty(alarmSearch.AlarmName)
                && AppConstant.LPRAlarmNames.Any(x => x.Equals(alarmSearch.AlarmName.ToLower())))
                return LPRAlarmViewModel.CreateAlarmForPastTab(Constants.SystemType.LPR, alarmSearch, thumbnailResponse, alarmDefaultDate, clientAPI);
            else if (!string.IsNullOrEmpty(alarmSearch.AlarmName)
                && AppConstant.OCRAlarmNames.Any(x => x.Equals(alarmSearch.AlarmName.ToLower())))
                return OCRAlarmViewModel.CreateAlarmForPastTab(Constants.SystemType.Genesis, alarmSearch, thumbnailResponse, alarmDefaultDate);
            else if (!string.IsNullOrEmpty(alarmSearch.AlarmName)
                && AppConstant.ContainerAlarmNames.Any(x => x.Equals(alarmSearch.AlarmName.ToLower())))
                return ContainerAlarmViewModel.CreateAlarmForPastTab(Constants.SystemType.Container, alarmSearch, thumbnailResponse, alarmDefaultDate);

            // Unlike the name lists above, these cases compare AlarmType and AlarmName as given,
            // so case matters. A null AlarmType reaches the default case.
            switch (alarmSearch.AlarmType)
            {
                case "listed-alarm":
                    // A listed alarm whose name is none of these three exact strings breaks out
                    // and ends with null rather than a custom alarm.
                    switch (alarmSearch.AlarmName)
                    {
                        case "Registered face detection":
                            return (AlarmItemViewModel)FaceAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Face, alarmSearch, alarmDefaultDate);
                        case "Registered people detection":
                            return (AlarmItemViewModel)PeopleAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.People, alarmSearch, alarmDefaultDate);
                        case "Registered vehicle detection":
                            return (AlarmItemViewModel)VehicleAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Vehicle, alarmSearch, alarmDefaultDate);
                        default:
                            break;
                    }
                    break;
                case "cross line detection":
                case "direction detection":
                case "intruder detection":
                case "loitering detection":
                    return (AlarmItemViewModel)AIVmdAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Aivmd, alarmSearch, alarmDefaultDate);
                case "audio detection":
                case "gunshot":
                case "yell":
                case "glass break":
                case "vehicle horn":
                    return (AlarmItemViewModel)SoundAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Sound, alarmSearch, alarmDefaultDate);
                case "anomaly":
                    return AnomalyAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Anomaly, alarmSearch, alarmDefaultDate);
                case "occupancy":
                    return OccupancyAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Occupancy, alarmSearch, alarmDefaultDate);
                case "freetext-detection":
                    return AIFreeTextAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.FreeText, alarmSearch, alarmDefaultDate);
                default:
                    // Every AlarmType not listed above, including "listed-alarm" only by way of
                    // the inner switch, is shown as a custom alarm.
                    return (AlarmItemViewModel)CustomAlarmViewModel.CreateAlarmPastEventTab(Constants.SystemType.Custom, alarmSearch, alarmDefaultDate);
            }

            return null;
        }
    }
}
