/*
 * Inherits all members from FeaturePreset and adds none of its own.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class ShoesItemPreset : FeaturePreset
    {
        public ShoesItemPreset()
        {
        }
    }
}
