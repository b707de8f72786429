using System;
using System.Globalization;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using ControlPanel.Common.Icons;

namespace ControlPanel.Common.Converters;

public class StringToTemplateConverter : IValueConverter
{
    /// <summary>
    /// Turns an icon name into the data template that draws it: first one of the IconTemplates
    /// (e.g. "RefreshIcon"), then a data template the application holds under that resource key.
    /// An empty or unknown name gives null, so no icon is drawn.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string name || string.IsNullOrEmpty(name))
        {
            return null;
        }

        var property = typeof(IconTemplates).GetProperty(name, BindingFlags.Public | BindingFlags.Static);
        if (property?.GetValue(null) is IDataTemplate iconTemplate)
        {
            return iconTemplate;
        }

        if (Application.Current != null && Application.Current.TryFindResource(name, out var resource) && resource is IDataTemplate resourceTemplate)
        {
            return resourceTemplate;
        }

        return null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return BindingOperations.DoNothing;
    }
}
