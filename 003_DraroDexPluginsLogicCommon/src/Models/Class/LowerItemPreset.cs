using DraroDex.Plugins.Logic.Common.Model.FilterCriteria;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class LowerItemPreset : FeaturePreset
    {
    }
}
