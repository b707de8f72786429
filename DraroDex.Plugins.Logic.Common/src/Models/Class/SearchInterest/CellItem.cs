/*
 * Plain data holder for image size and grid cell sizes.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class CellItem
    {
        /// <summary>
        /// CaptureMode is a public field, not a property.
        /// </summary>
        public ImageCaptureMode CaptureMode;
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        /// <summary>
        /// The four cell size members are typed object, so callers must cast them back to whatever
        /// type they stored.
        /// </summary>
        public Object WidthCell { get; set; }
        public Object HeightCell { get; set; }
        public Object WidthLastCell { get; set; }
        public Object HeightLastCell { get; set; }
        public int LastColumnWidthCell { get; set; }
        public int LastColumnHeightCell { get; set; }
        public int LastRowWidthCell { get; set; }
        public int LastRowHeightCell { get; set; }
        public CellItem()
        {

        }
    }
}
