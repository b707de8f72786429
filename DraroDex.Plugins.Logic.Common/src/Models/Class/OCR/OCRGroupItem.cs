using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.OCR
{
    /// <summary>
    /// Adds nothing to the base; kept as its own type for the plate search.
    /// </summary>
    public class OCRGroupItem : GroupItemBase
    {
    }
}
