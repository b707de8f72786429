/*
 * Holds one alarm event: its time, and a separate UTC time, the camera, the alert name, two named
 * images with their data, a category, an area and two free text fields.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models
{
    public class AlarmEvent
    {
        /// <summary>
        /// Each new instance gets a fresh GUID string as its Id, which a caller or deserializer can
        /// overwrite.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public DateTime EventTime { get; set; }
        public string CameraID { get; set; }
        public string AlertName { get; set; }
        public string Image1Name { get; set; }
        public string Image1Data { get; set; }
        public string Image2Name { get; set; }
        public string Image2Data { get; set; }
        public string Category { get; set; }
        public string Area { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public DateTime EventUTCTime { get; set; }
    }

}
