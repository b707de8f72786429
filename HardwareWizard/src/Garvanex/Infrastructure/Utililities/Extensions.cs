using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using Garvanex.Controls;

namespace Garvanex.Infrastructure.Utililities
{
    public static class Extensions
    {
        /// <summary>
        /// The text with its [Key] tags replaced from <see cref="UiGlobals.Strings"/>.
        /// </summary>
        public static string ToUi(this string text)
        {
            return UiGlobals.Expand(text, UiGlobals.Strings);
        }

        /// <summary>
        /// Index of the first item the predicate accepts; -1 when none does.
        /// </summary>
        public static int IndexOfFirst<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int index = 0; index < list.Count; index++)
            {
                if (predicate(list[index]))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// The Description of the enum member, else its name.
        /// </summary>
        public static string GetEnumDisplayName(this Enum value)
        {
            var name = Enum.GetName(value.GetType(), value);
            if (name == null)
            {
                return value.ToString();
            }

            var description = value.GetType().GetField(name).GetCustomAttribute<DescriptionAttribute>();

            return description != null ? description.Description.ToUi() : name;
        }

        public static string FormatWith(this Enum value, ICustomFormatter formatter)
        {
            return formatter.Format(null, value, null);
        }

        /// <summary>
        /// Replaces the whole content, with one reset notice instead of one per item.
        /// </summary>
        public static void Reset<T>(this BindingList<T> list, IEnumerable<T> items)
        {
            var raise = list.RaiseListChangedEvents;
            list.RaiseListChangedEvents = false;
            try
            {
                list.Clear();
                foreach (var item in items)
                {
                    list.Add(item);
                }
            }
            finally
            {
                list.RaiseListChangedEvents = raise;
            }

            list.ResetBindings();
        }

        public static Dictionary<string, object> ToDictionary(this ResourceSet resourceSet)
        {
            var result = new Dictionary<string, object>();
            foreach (DictionaryEntry entry in resourceSet)
            {
                result[(string)entry.Key] = entry.Value;
            }

            return result;
        }

        /// <summary>
        /// Adds the entries of <paramref name="source"/>; an existing key takes the new value.
        /// </summary>
        public static void AddFrom<TKey, TValue>(this IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            foreach (var entry in source)
            {
                target[entry.Key] = entry.Value;
            }
        }
    }
}

namespace Garvanex.Infrastructure.Utililities.Controls
{
    /// <summary>
    /// Severity of a log line.
    /// </summary>
    public enum EventSeverity
    {
        Default,

        Debug,

        Info,

        Warning,

        Error
    }
}
