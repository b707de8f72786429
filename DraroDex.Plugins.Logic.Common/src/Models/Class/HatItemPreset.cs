
/*
 * Declares no members and behaves exactly like FeaturePreset.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class HatItemPreset : FeaturePreset
    {
    }
}
