/*
 * Serializable holder for one camera entry on a map, with a checked state plus name and identifier
 * strings.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable]

    public class MapCameraItem
    {
        public bool IsChecked { get; set; }
        public string CameraName { get; set; }
        public string CameraId { get; set; }
        public string SrvIdCamera { get; set; }
        public string ItemID { get; set; }
    }
}
