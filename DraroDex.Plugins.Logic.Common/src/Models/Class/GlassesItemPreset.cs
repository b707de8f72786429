
/*
 * Declares no members of its own and behaves exactly like FeaturePreset.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class GlassesItemPreset : FeaturePreset
    {
    }
}
