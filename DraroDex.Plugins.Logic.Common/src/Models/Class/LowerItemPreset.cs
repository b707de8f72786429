
/*
 * Declares no members, so it behaves exactly like its FeaturePreset base.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class LowerItemPreset : FeaturePreset
    {
    }
}
