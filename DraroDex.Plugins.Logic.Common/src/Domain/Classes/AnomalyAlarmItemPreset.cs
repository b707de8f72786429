/*
 * Alarm preset for anomalies that adds nothing to the base preset.
 */
namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class AnomalyAlarmItemPreset : AlarmRequestPreset
    {
        public AnomalyAlarmItemPreset()
        {

        }        
    }
}
