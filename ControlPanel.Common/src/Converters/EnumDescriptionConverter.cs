/*
 * Shows an enum value as the text of its DescriptionAttribute, or as its name when the member has
 * none; non-enum values pass through unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

using Avalonia.Data;
using Avalonia.Data.Converters;

namespace ControlPanel.Common.Converters;

public class EnumDescriptionConverter : IValueConverter
{
    public static readonly EnumDescriptionConverter Instance = new EnumDescriptionConverter();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not Enum enumValue)
            return value;

        // A combined flags value prints as "A, B", which names no single field, so GetField
        // returns null and the name text is used.
        FieldInfo? field = enumValue.GetType().GetField(enumValue.ToString());
        DescriptionAttribute? attribute = field?.GetCustomAttribute<DescriptionAttribute>();
        return attribute?.Description ?? enumValue.ToString();
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
