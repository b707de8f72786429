using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    /// <summary>
    /// Public fields rather than properties, so binding and change notification do not apply.
    /// </summary>
    public class RatiosType
    {
        //Set Enum to indicated which icon is clicked
        /// <summary>
        /// For coloring grid
        /// </summary>
        public ImageCaptureMode CaptureMode;

        /// <summary>
        /// For display number of row
        /// </summary>
        public int RowCount;

        /// <summary>
        /// For display number of column
        /// </summary>
        public int ColCount;
    }
}
