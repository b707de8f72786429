
/*
 * Adds nothing to FeaturePreset, so it behaves exactly like its base type.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class GenderItemPreset : FeaturePreset
    {
    }
}
