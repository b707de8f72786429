using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Infrastructure.Bindings
{
    /// <summary>
    /// Base of the view models. Its properties do not report their own changes; <see cref="Update"/>
    /// reports that any of them may have changed and has every command re-read its state.
    /// </summary>
    public class CommandViewModel : INotifyPropertyChanged
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> CommandProperties = new ConcurrentDictionary<Type, PropertyInfo[]>();

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Update()
        {
            var properties = CommandProperties.GetOrAdd(GetType(), type => type
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => typeof(ICommand).IsAssignableFrom(x.PropertyType) && x.GetIndexParameters().Length == 0 && x.CanRead)
                .ToArray());

            foreach (var property in properties)
            {
                (property.GetValue(this) as ICommand)?.Update();
            }

            // An empty name tells the listeners that all properties may have changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }

    /// <summary>
    /// Tells whether a property reports its own changes (true), or is refreshed only through
    /// <see cref="CommandViewModel.Update"/> (false).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NotifyPropertyChangedAttribute : Attribute
    {
        public NotifyPropertyChangedAttribute(bool notify)
        {
            Notify = notify;
        }

        public bool Notify { get; private set; }
    }

    public static class PropertyChangedNotifier
    {
        /// <summary>
        /// Stores the value; true only when it differs from the one held.
        /// </summary>
        public static bool SetField<T>(ref T field, T value)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;

            return true;
        }
    }
}
