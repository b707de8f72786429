/*
 * Subclasses FeatureItem without new members; its Dispose override only forwards to the base, so
 * disposal works exactly as in FeatureItem.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class HatItem : FeatureItem
    {
        #region Constructor
        public HatItem()
        {
        }
        #endregion
        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }
}
