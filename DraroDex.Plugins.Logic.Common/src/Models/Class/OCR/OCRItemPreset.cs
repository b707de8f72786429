/*
 * OCR search preset with a list of OCR items, a code and a colour-image-only flag. The constructor
 * starts OCRItems and SelectedDirections as empty lists.
 */
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.OCR
{
    public class OCRItemPreset : FeaturePreset, IDisposable
    {
        public OCRItemPreset()
        {
            this.OCRItems = new List<OCRItem>();
            this.SelectedDirections = new List<string>();
        }

        public List<OCRItem> OCRItems { get; set; }
        public string OCRCode { get; set; }
        public bool IsColorImageOnly { get; set; }
    }
}
