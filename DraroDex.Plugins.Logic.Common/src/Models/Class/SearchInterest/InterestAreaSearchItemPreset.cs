/*
 * Interest-area search preset that holds per-camera image area presets, camera presets, a
 * selected-camera count, active area cells as a string, and a capture mode. Both lists start
 * empty.
 */
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class InterestAreaSearchItemPreset : FeaturePreset
    {
        public List<InterestImagePresetItem> ImageAreas { get; set; }
        public List<CameraPresetItem> Cameras { get; set; }
        /// <summary>
        /// Stored apart from Cameras, and nothing here keeps it equal to Cameras.Count.
        /// </summary>
        public int CameraSelectedCount { get; set; }
        public string AreaActiveCells { get; set; }


        public InterestAreaSearchItemPreset()
        {
            this.ImageAreas = new List<InterestImagePresetItem>();
            this.Cameras = new List<CameraPresetItem>();
        }

        //Define enums to Defined what value(Grid or aspect) should be set
        public ImageCaptureMode CaptureMode { get; set; }
      
        #region IDisposable Support
        /// <summary>
        /// Only forwards to the base class, so the lists here are not cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }
}
