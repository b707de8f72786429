/*
 * Builds Avalonia vector icons from path geometry strings and exposes them as reusable data
 * templates. Each template calls BuildIcon every time it builds. BuildIcon parses the geometry
 * into a Path, places it on a fixed-size Canvas that a Viewbox scales, and wraps the result in a
 * Border. The Path fill binds to Foreground through its data context. The Border's data context is
 * bound to the nearest ancestor Control, so the icon takes its colour from whichever control hosts
 * the template.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;

namespace ControlPanel.Common.Icons;

/// <summary>
/// Vector icon templates whose fill follows the Foreground of the hosting control.
/// </summary>
public static class IconTemplates
{
    private const string ScreenPointerData = "F1 M 13.336,13.723 L 12.000,14.613 L 10.258,12.000 L 10.000,11.613 L 9.559,12.000 L 8.000,13.132 L 8.000,12.000 L 8.000,11.000 L 8.000,10.000 L 8.000,5.699 L 10.861,7.366 L 11.792,7.922 L 12.757,8.478 L 13.821,9.078 L 12.731,9.798 L 11.491,10.622 L 11.338,10.723 L 11.359,10.755 L 11.918,11.595 L 13.336,13.723 Z M 1.723,11.000 C 1.171,11.000 1.000,10.552 1.000,10.000 L 1.000,4.000 C 1.000,3.448 1.171,3.000 1.723,3.000 L 10.723,3.000 C 11.274,3.000 12.000,3.448 12.000,4.000 L 12.000,6.778 L 11.000,6.222 L 11.000,4.714 C 11.000,4.320 10.338,4.000 9.866,4.000 L 6.723,4.000 L 2.580,4.000 C 2.107,4.000 2.000,4.320 2.000,4.714 L 2.000,9.286 C 2.000,9.680 2.107,10.000 2.580,10.000 L 7.000,10.000 L 7.000,11.000 L 1.723,11.000 Z M 15.861,9.000 L 13.000,7.333 L 13.000,4.000 C 13.000,2.896 11.827,2.000 10.723,2.000 L 1.723,2.000 C 0.618,2.000 0.000,2.896 0.000,4.000 L 0.000,10.000 C 0.000,11.104 0.618,12.000 1.723,12.000 L 7.000,12.000 L 7.000,15.000 L 9.861,13.000 L 11.792,16.000 L 14.757,14.000 L 12.809,11.000 L 15.861,9.000 Z";

    private const string RefreshData = "F1 M 9.838,6.041 C 9.838,5.930 9.747,5.833 9.630,5.833 L 8.379,5.833 C 8.282,5.833 8.217,5.891 8.184,5.982 C 8.073,6.243 7.996,6.490 7.839,6.744 C 7.233,7.733 6.159,8.333 5.000,8.333 C 4.161,8.333 3.347,8.008 2.734,7.434 L 3.627,6.542 C 3.704,6.464 3.750,6.360 3.750,6.249 C 3.750,6.021 3.562,5.833 3.333,5.833 L 0.417,5.833 C 0.189,5.833 0.000,6.021 0.000,6.249 L 0.000,9.167 C 0.000,9.394 0.189,9.583 0.417,9.583 C 0.528,9.583 0.632,9.537 0.710,9.459 L 1.550,8.619 C 2.474,9.498 3.704,10.000 4.974,10.000 C 7.377,10.000 9.278,8.391 9.831,6.087 C 9.838,6.073 9.838,6.054 9.838,6.041 M 10.000,0.833 C 10.000,0.604 9.812,0.417 9.583,0.417 C 9.473,0.417 9.369,0.462 9.291,0.540 L 8.444,1.380 C 7.520,0.508 6.277,0.000 5.000,0.000 C 2.598,0.000 0.678,1.601 0.118,3.912 L 0.118,3.958 C 0.118,4.069 0.209,4.167 0.326,4.167 L 1.621,4.167 C 1.719,4.167 1.784,4.108 1.817,4.017 C 1.928,3.756 2.006,3.509 2.162,3.254 C 2.768,2.266 3.841,1.666 5.000,1.666 C 5.840,1.666 6.654,1.986 7.272,2.558 L 6.374,3.457 C 6.296,3.534 6.250,3.639 6.250,3.749 C 6.250,3.978 6.439,4.167 6.667,4.167 L 9.583,4.167 C 9.812,4.167 10.000,3.978 10.000,3.749 L 10.000,0.833 Z";

    /// <summary>
    /// Both template arguments are ignored, so the same icon is built whatever the data item. The
    /// 16 is the square canvas side that the geometry coordinates are laid out in.
    /// </summary>
    public static IDataTemplate ScreenPointerIcon { get; } = new FuncDataTemplate<object>((_, _) => BuildIcon(16d, ScreenPointerData));

    /// <summary>
    /// The geometry here is laid out in a 10 by 10 box. The Viewbox scales it to the space it is
    /// given, so this value sets the coordinate frame rather than the final on-screen size.
    /// </summary>
    public static IDataTemplate RefreshIcon { get; } = new FuncDataTemplate<object>((_, _) => BuildIcon(10d, RefreshData));

    private static Control BuildIcon(double size, string data)
    {
        var path = new Path { Data = Geometry.Parse(data) };
        // The binding has no explicit source, so it resolves against the Path's DataContext. That
        // context is inherited from the Border bound below, so Fill follows the host control's
        // Foreground and updates when it changes.
        path.Bind(Shape.FillProperty, new Binding("Foreground"));

        // Canvas does not size itself from its children, so the explicit width and height give the
        // Viewbox a fixed box to scale.
        var canvas = new Canvas { Width = size, Height = size };
        canvas.Children.Add(path);

        var border = new Border { Child = new Viewbox { Child = canvas } };
        // FindAncestor searches upward from the Border for the first Control. When the template is
        // hosted by a Button, the Button becomes the data context, and its Foreground colours the
        // icon.
        border.Bind(StyledElement.DataContextProperty, new Binding
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Control) }
        });
        return border;
    }
}
