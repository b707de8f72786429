/*
 * Builds the view model for one free-text detection alarm shown in the past-event tab, using an
 * AlarmItemResult. The static factory fills the base AlarmItemViewModel fields and marks the alarm
 * as having no registered image or feature. It then composes a multi-line Details text from the
 * free-text result: the detection condition, the area and the similarity. Any exception is logged
 * with the method name and the factory returns null, so callers must check the result.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.SectionAlarmViewModels
{
    public class AIFreeTextAlarmViewModel :
        AlarmItemViewModel
    {
        #region Create
        /// <summary>
        /// The passed date is used as the alarm date as is, rather than being read from
        /// alarmSearch.
        /// </summary>
        public static AIFreeTextAlarmViewModel CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            try
            {
                AIFreeTextAlarmViewModel _llAIFreeTextAlarm = new AIFreeTextAlarmViewModel();
                _llAIFreeTextAlarm.DateItem = alarmDefaultDate;
                _llAIFreeTextAlarm.EventName = Properties.Resources.FreeTextDetectionEvent;
                _llAIFreeTextAlarm.EventType = eventType;
                _llAIFreeTextAlarm.AlarmCategory = alarmSearch.AlarmType;
                _llAIFreeTextAlarm.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
                // These three flags are fixed for every free-text alarm.
                _llAIFreeTextAlarm.IsRegisteredImage = false;
                _llAIFreeTextAlarm.IsRegisteredFeature = false;
                _llAIFreeTextAlarm.IsRegisteredImageEmpty = true;

                _llAIFreeTextAlarm.ObjectType = alarmSearch.FreeTextResult.DetectObject;

                StringBuilder sbDetails = new StringBuilder();
                // Details are only built when a sub-object type is present. Otherwise Details ends
                // up as an empty string and Sublikelihood keeps its default.
                if (alarmSearch?.FreeTextResult != null && !string.IsNullOrEmpty(alarmSearch.FreeTextResult.SubObjectType))
                {
                    string _detectionCondition = string.Empty;
                    // A "No-" anywhere in the value marks an exclude condition, and Replace strips
                    // every occurrence. For example, "No-Helmet" is shown as the exclude title
                    // followed by "Helmet".
                    if (!alarmSearch.FreeTextResult.SubObjectType.Contains("No-"))
                    {
                        _detectionCondition = $"({Properties.Resources.FreeTextIncludeTitle}) " + alarmSearch.FreeTextResult.SubObjectType;
                    }
                    else
                    {
                        string _detectionConditionRemoveNo = alarmSearch.FreeTextResult.SubObjectType.Replace("No-", "");
                        _detectionCondition = $"({Properties.Resources.FreeTextExcludeTitle}) " + _detectionConditionRemoveNo;
                    }
                    sbDetails.Append($"{Properties.Resources.DetectionConditionTitle}: {_detectionCondition}" + Environment.NewLine);
                    sbDetails.Append($"{Properties.Resources.AIVMDDectionAreaTitle}: {alarmSearch.AreaID}");

                    // Sublikelihood is a fraction, parsed with the invariant culture and turned
                    // into a whole percent. For example, "0.873" gives 87.3, which rounds to 87
                    // and is shown as "87%". Math.Round rounds halves to even by default, so
                    // "0.125" gives 12.
                    double _similarity = 0;
                    string _sublikelihood = alarmSearch.FreeTextResult.Sublikelihood;
                    if (!string.IsNullOrEmpty(_sublikelihood))
                    {
                        if (double.TryParse(_sublikelihood, System.Globalization.NumberStyles.Any,
                           System.Globalization.CultureInfo.InvariantCulture, out double _result))
                        {
                            _similarity = Math.Round(_result * 100, 0);
                        }
                    }
                    // An unparsable, empty, zero or negative value leaves 0 here, and the
                    // not-available text is shown instead.
                    if (_similarity > 0)
                    {
                        string _simi = _similarity.ToString("F0", System.Globalization.CultureInfo.InvariantCulture);
                        string _simiResult = $"{_simi}%";
                        sbDetails.Append(Environment.NewLine + $"{Properties.Resources.DisplayTextSimilarity}: {_simiResult}");
                    }
                    else
                    {
                        sbDetails.Append(Environment.NewLine + $"{Properties.Resources.DisplayTextSimilarity}: {Properties.Resources.NotAvailable}");
                    }

                    // Stores the rounded percent, not the raw fraction.
                    _llAIFreeTextAlarm.Sublikelihood = _similarity;
                }              
                _llAIFreeTextAlarm.Details = sbDetails.ToString();

                return _llAIFreeTextAlarm;
            }
            catch (Exception ex)
            {
                // Only the stack trace and the method name are logged, not the exception message.
                Utilities.WriteLogException(ex.StackTrace, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }
        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        /// <summary>
        /// Only sets the flag. No members are released.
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
