/*
 * Feature preset that holds a list of LPR items. The constructor starts both that list and the
 * inherited SelectedDirections empty instead of null.
 */
using System;
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class LPRItemPreset : FeaturePreset, IDisposable
    {
        public List<LPRItem> LPRItems { get; set; }

        public LPRItemPreset()
        {
            LPRItems = new List<LPRItem>();
            SelectedDirections = new List<string>();
        }
    }
}
