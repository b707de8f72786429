/*
 * Draws an icon image that is rebuilt whenever its inputs change. A change to Icon, IconLoader,
 * NeedColoring or Foreground re-coerces ImageSource, and the coerce callback asks the loader for a
 * System.Drawing bitmap by key. If NeedColoring is set, a grayscale bitmap is tinted with the
 * solid Foreground colour, while a colourful one is kept as it is. Either way the result is
 * re-encoded as PNG into an Avalonia bitmap, and Render stretches that image over the control's
 * bounds.
 */
using System;
using System.Drawing;
using System.IO;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using ControlPanel.Common.Interface;
using Garvanex;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;


namespace ControlPanel.Common.Controls;

public class GarvanexIcon : TemplatedControl
{
    public static readonly StyledProperty<string?> IconProperty =
        AvaloniaProperty.Register<GarvanexIcon, string?>(nameof(Icon));

    public static readonly StyledProperty<IImage?> ImageSourceProperty =
        AvaloniaProperty.Register<GarvanexIcon, IImage?>(nameof(ImageSource), coerce: CoerceImageSource);

    public static readonly StyledProperty<IIconLoader?> IconLoaderProperty =
        AvaloniaProperty.Register<GarvanexIcon, IIconLoader?>(nameof(IconLoader));

    public static readonly StyledProperty<bool> NeedColoringProperty =
        AvaloniaProperty.Register<GarvanexIcon, bool>(nameof(NeedColoring));

    static GarvanexIcon()
    {
        // Each coerced ImageSource value invalidates the visual, so Render runs again with the new
        // image.
        AffectsRender<GarvanexIcon>(ImageSourceProperty);

        // ImageSource has no inputs of its own, so these handlers recompute it from the four
        // properties whenever any of them changes.
        IconProperty.Changed.AddClassHandler<GarvanexIcon>((ctrl, e) => ctrl.CoerceValue(ImageSourceProperty));
        IconLoaderProperty.Changed.AddClassHandler<GarvanexIcon>((ctrl, e) => ctrl.CoerceValue(ImageSourceProperty));
        NeedColoringProperty.Changed.AddClassHandler<GarvanexIcon>((ctrl, e) => ctrl.CoerceValue(ImageSourceProperty));
        ForegroundProperty.Changed.AddClassHandler<GarvanexIcon>((ctrl, e) => ctrl.CoerceValue(ImageSourceProperty));
    }

    public string? Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public IImage? ImageSource
    {
        get => GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public IIconLoader? IconLoader
    {
        get => GetValue(IconLoaderProperty);
        set => SetValue(IconLoaderProperty, value);
    }

    public bool NeedColoring
    {
        get => GetValue(NeedColoringProperty);
        set => SetValue(NeedColoringProperty, value);
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        if (ImageSource is not null)
        {
            // The image is drawn at the local origin and scaled to the full control size, whatever
            // its aspect ratio.
            var rect = new Rect(Bounds.Size);
            context.DrawImage(ImageSource, rect);
        }
    }


    private IImage? OnCoerceImageSource()
    {
        if (Icon is null || IconLoader is null)
        {
            return null;
        }

        var icon = Icon;
        if (string.IsNullOrEmpty(icon))
        {
            return null;
        }

        var bmp = IconLoader.LoadIcon(icon);
        if (bmp is null) { return null; }


        // Colourful icons keep their own colours even when NeedColoring is true; only grayscale
        // icons are tinted.
        if (!NeedColoring || IsColorfulImage(bmp))
        {
            return ConvertToAvaloniaBitmap(bmp);
        }

        // A gradient or other non-solid foreground brush has no single colour to tint with, so the
        // icon is shown without tinting.
        if (Foreground is not ISolidColorBrush solidColorBrush)
        {
            return ConvertToAvaloniaBitmap(bmp);
        }
        var clrPattern = solidColorBrush.Color;
        // The channels are copied one by one into a System.Drawing colour, alpha included. The
        // tinted copy is disposed when the method returns, after its PNG data has been handed to
        // the Avalonia bitmap.
        using var colorizedBmp = (Bitmap)ImageHelpers.GetColoredImage(bmp, Color.FromArgb(clrPattern.A, clrPattern.R, clrPattern.G, clrPattern.B));
        return ConvertToAvaloniaBitmap(colorizedBmp);
    }

    /// <summary>
    /// A pixel counts as colourful when any two of its R, G and B channels differ by 5 or more;
    /// alpha is ignored. For example, (120, 123, 121) differs by at most 3, so it is gray, while
    /// (120, 130, 120) is colourful. The scan stops at the first colourful pixel, and a bitmap with
    /// no pixels counts as gray.
    /// </summary>
    private static bool IsColorfulImage(Bitmap bitmap)
    {
        for (int y = 0; y < bitmap.Height; y++)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                Color pixel = bitmap.GetPixel(x, y);
                if (Math.Abs(pixel.R - pixel.G) >= 5 || Math.Abs(pixel.G - pixel.B) >= 5 || Math.Abs(pixel.B - pixel.R) >= 5)
                {
                    return true;
                }
            }
        }
        return false;
    }


    // Avalonia CoerceValue callback signature — both parameters are part of the fixed API.
    private static IImage? CoerceImageSource(AvaloniaObject sender, IImage? baseValue)
    {
        // baseValue is ignored, so a value assigned to ImageSource directly is replaced by one
        // built from Icon and IconLoader, or by null.
        var ctrl = (GarvanexIcon)sender;
        return ctrl.OnCoerceImageSource();
    }

    private static IImage? ConvertToAvaloniaBitmap(Bitmap bmp)
    {
        using var memoryStream = new MemoryStream();

        bmp.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        // The stream is rewound so the Avalonia decoder starts at the beginning of the PNG that
        // was just written.
        memoryStream.Position = 0;

        // Create an Avalonia Bitmap from the MemoryStream
        var avaloniaBitmap = new Avalonia.Media.Imaging.Bitmap(memoryStream);
        return avaloniaBitmap;
    }
}
