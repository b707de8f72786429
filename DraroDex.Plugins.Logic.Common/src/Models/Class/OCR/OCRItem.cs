/*
 * Data item for an OCR entry that adds one KeyValue string to DataItem.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Models.Class.OCR
{
    public class OCRItem : DataItem
    {
        public OCRItem()
        {
        }

        public string KeyValue { get; set; }
    }
}
