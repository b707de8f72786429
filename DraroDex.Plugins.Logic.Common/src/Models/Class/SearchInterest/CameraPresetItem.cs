/*
 * Holds one camera's preset: its ID, two selection flags, capture mode, an active-cell value and
 * the drawn areas. AreaList starts as an empty list, so items can be added without a null check.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class CameraPresetItem
    {
        public String CameraID { get; set; }
        public bool IsChecked { get; set; }
        public bool IsCurrentCamera { get; set; }
        public List<DrawAreaPresetItem> AreaList { get; set; } = new List<DrawAreaPresetItem>();
        public ImageCaptureMode CaptureMode { get; set; }
        public String DragAreaActiveCell { get; set; }
        public CameraPresetItem()
        {
            
        }
    }
}
