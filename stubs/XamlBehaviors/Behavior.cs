// Stand-in for Microsoft.Xaml.Behaviors.Behavior<T> (package Microsoft.Xaml.Behaviors.Wpf, not served
// here). Only what DraroDex.Plugins.Logic.Common's MaxLengthWithMessageBehavior uses: attach to one
// object, AssociatedObject, and the OnAttached/OnDetaching hooks.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> where T : DependencyObject
    {
        /// <summary>The object this behaviour is attached to, or null while detached.</summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>Attaches to <paramref name="dependencyObject"/>; a behaviour serves one object at a time.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject) return;
            if (AssociatedObject != null) throw new InvalidOperationException("The behavior is already attached to another object.");
            AssociatedObject = dependencyObject as T ?? throw new InvalidOperationException($"The behavior can only be attached to {typeof(T).Name}.");
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null) return;
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}
