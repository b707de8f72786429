
/*
 * An empty subclass that inherits all of its behavior from FeaturePreset.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class HairItemPreset : FeaturePreset
    {
    }
}
