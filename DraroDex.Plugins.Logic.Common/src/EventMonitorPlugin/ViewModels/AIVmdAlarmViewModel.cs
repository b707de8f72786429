/*
 * Builds an AI VMD alarm row for the past-event list from one alarm search result.
 * CreateAlarmPastEventTab maps the alarm name to a localized title and fills the base view model's
 * fields. It then composes a multi-line Details text holding the object type, the detection area
 * and the score. Any exception is logged, and null is returned instead of the alarm.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using System;
using System.Reflection;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
	public class AIVmdAlarmViewModel : AlarmItemViewModel
	{
		public AIVmdAlarmViewModel()
		{
		}

		public static object CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
		{
			var alarm = new AIVmdAlarmViewModel();
			try
			{
				alarm.DateItem = alarmDefaultDate;

				// The match is exact and case-sensitive; any other name leaves EventName at its
				// default null.
				switch (alarmSearch.AlarmName)
				{
					//Intruder
					case "Intruder" :
						alarm.EventName = Properties.Resources.AIVMDIntruderDetectionTitle;
						break;
					//Loitering
					case "Loitering":
						alarm.EventName = Properties.Resources.AIVMDLoiteringDetectionTitle;
						break;
					//Cross Line
					case "Cross Line":
						alarm.EventName = Properties.Resources.AIVMDCrossLineDetecitonTitle;
						break;
					//Direction
					case "Direction":
						alarm.EventName = Properties.Resources.AIVMDDirectionDectectionTitle;
						break;
				}

				alarm.EventType = eventType;
				alarm.AlarmCategory = alarmSearch.AlarmType;

				alarm.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
				alarm.IsRegisteredImage = false;
				alarm.IsRegisteredFeature = false;
				alarm.IsRegisteredImageEmpty = true;

				alarm.ObjectType = string.Empty;

				var details = new StringBuilder();

				if (alarmSearch.AIVMD != null)
				{
					// When DetectObject is "others" in any letter case and a custom label exists,
					// the label is shown instead; otherwise DetectObject is used as it stands,
					// even when it is empty.
					if (!string.IsNullOrEmpty(alarmSearch.AIVMD.DetectObject) && "others".Equals(alarmSearch.AIVMD.DetectObject.ToLower()) && !string.IsNullOrEmpty(alarmSearch.AIVMD.OtherLabel))
					{
						alarm.ObjectType = alarmSearch.AIVMD.OtherLabel;
						details.Append(string.Format("{0}: {1}", Properties.Resources.AIVMDObjectType, alarmSearch.AIVMD.OtherLabel + Environment.NewLine));
					}
					else
					{
						alarm.ObjectType = alarmSearch.AIVMD.DetectObject;
						details.Append(string.Format("{0}: {1}", Properties.Resources.AIVMDObjectType, alarmSearch.AIVMD.DetectObject + Environment.NewLine));
					}
				}

				// The area line ends without a newline, so the score line below starts with its
				// own NewLine.
				details.Append(string.Format("{0}: {1}", Properties.Resources.AIVMDDectionAreaTitle, alarmSearch.AreaID));

				var detectedScore = 0.0;
				// Likelihood is treated as a fraction: 0.874 becomes 87.4 and is shown rounded as
				// "87%"; a zero or negative value, or a missing AIVMD block, shows the
				// not-available text.
				if (alarmSearch.AIVMD != null && alarmSearch.AIVMD.Likelihood > 0)
				{
					detectedScore = alarmSearch.AIVMD.Likelihood * 100;
				}
				if (detectedScore > 0)
				{
					details.Append(string.Format("{0}{1}: {2}", Environment.NewLine, Properties.Resources.DetectedScore, string.Format("{0}%", Math.Round(detectedScore, 0))));
				}
				else
				{
					details.Append(string.Format("{0}{1}: {2}", Environment.NewLine, Properties.Resources.DetectedScore, Properties.Resources.NotAvailable));
				}

				alarm.Details = details.ToString();

				return alarm;
			}
			catch (Exception ex)
			{
				Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
			}
			return null;
		}
	}
}
