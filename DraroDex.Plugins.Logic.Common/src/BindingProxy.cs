/*
 * Wraps an arbitrary object in a Freezable-derived WPF object with one dependency property, so
 * other WPF bindings can read or set that object through it.
 */
using System.Windows;

namespace DraroDex.Plugins.Logic.Common
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable subclasses must supply a fresh instance of their own type for cloning and
        /// freezing.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            "DataContext", typeof(object), typeof(BindingProxy));

        public object DataContext
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
