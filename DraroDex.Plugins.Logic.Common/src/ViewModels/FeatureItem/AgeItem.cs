/*
 * Subclasses FeatureItem without adding members, giving a separate empty item type.
 */
namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class AgeItem : FeatureItem
    {
        #region Constructor
        public AgeItem()
        {
        }
        #endregion
    }
}
