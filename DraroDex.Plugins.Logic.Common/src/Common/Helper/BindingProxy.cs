/*
 * Holds any object in its one DataContext property, registered under that name, on a Freezable,
 * which WPF lets take part in bindings even when declared as a resource outside the visual tree.
 */
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class BindingProxy : Freezable
    {
        #region Property

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(DataContext), typeof(object), typeof(BindingProxy));

        public object DataContext
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        #endregion

        /// <summary>
        /// Freezable needs this factory to make copies of the proxy; it returns a fresh, empty
        /// BindingProxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
