using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    /// <summary>
    /// Stored form of an interest image, with no canvas or bitmap and no change notification.
    /// </summary>
    public class InterestImagePresetItem
    {
        /// <summary>
        /// Camera (String)
        /// </summary>
        public string CameraID { get; set; }

        /// <summary>
        /// active cell of drag Area Code
        /// </summary>
        public string DragAreaActiveCell { get; set; }

        /// <summary>
        /// Ratio type
        /// </summary>
        public ImageCaptureMode RadioType { get; set; }

        /// <summary>
        /// Interest Areas
        /// </summary>
        public List<DrawAreaPresetItem> AreaList { get; set; } = new List<DrawAreaPresetItem>();
    }
}
