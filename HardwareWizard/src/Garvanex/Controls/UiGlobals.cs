using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Controls
{
    /// <summary>
    /// What all views share: the UI strings (keyed by their [Key] tags), the dialog icon and the
    /// formatters.
    /// </summary>
    public static class UiGlobals
    {
        // Tags inside tags are expanded this many times at most, so a string that names itself ends.
        private const int MaxExpansionDepth = 8;

        private static readonly Regex TagPattern = new Regex(@"\[[^\[\]]+\]", RegexOptions.Compiled);

        public static IDictionary<string, string> Strings { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static Icon DefaultDialogIcon { get; set; }

        public static FormatterCollection FormaterCollection { get; set; } = new FormatterCollection();

        public static string Tag(string key)
        {
            return "[" + key + "]";
        }

        /// <summary>
        /// Expands the tags in every value of the table from the table itself.
        /// </summary>
        public static void ExpandStrings(IDictionary<string, string> strings)
        {
            foreach (var key in strings.Keys.ToList())
            {
                strings[key] = Expand(strings[key], strings);
            }
        }

        /// <summary>
        /// Replaces each tag found in <paramref name="strings"/>; unknown tags stay as they are.
        /// </summary>
        public static string Expand(string text, IDictionary<string, string> strings)
        {
            if (string.IsNullOrEmpty(text) || strings == null || strings.Count == 0)
            {
                return text;
            }

            for (int depth = 0; depth < MaxExpansionDepth; depth++)
            {
                var expanded = TagPattern.Replace(text, match => strings.TryGetValue(match.Value, out var value) && value != null ? value : match.Value);
                if (expanded == text)
                {
                    break;
                }

                text = expanded;
            }

            return text;
        }
    }

    public class FormatterCollection
    {
        public EnumDisplayNameFormatter EnumDisplayNameFormatter { get; } = new EnumDisplayNameFormatter();
    }

    /// <summary>
    /// Formats an enum value as its display name (see <see cref="Extensions.GetEnumDisplayName"/>).
    /// </summary>
    public class EnumDisplayNameFormatter : ICustomFormatter, IFormatProvider
    {
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is Enum value)
            {
                return value.GetEnumDisplayName();
            }

            return arg?.ToString();
        }

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }
    }
}
