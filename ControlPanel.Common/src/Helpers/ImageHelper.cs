using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Avalonia.Media;

namespace ControlPanel.Common.Helpers;

public static class ImageHelper
{
    /// <summary>
    /// Converts a <see cref="System.Drawing.Bitmap"/> to an Avalonia <see cref="IImage"/>.
    /// </summary>
    /// <param name="bitmap">The bitmap to convert.</param>
    /// <returns>An Avalonia-compatible image.</returns>
    public static IImage? ConvertToAvaloniaImage(this Bitmap bitmap)
    {
        // This guards against a null bitmap despite the parameter being declared non-nullable.
        if (bitmap == null)
        {
            return null;
        }

        using var memoryStream = new MemoryStream();
        // PNG is used as a lossless intermediate that Avalonia's decoder accepts.
        bitmap.Save(memoryStream, ImageFormat.Png);

        // The stream must be rewound after Save, or the decoder would read from the end and find
        // no data.
        memoryStream.Position = 0;

        // The decoder reads the stream here, so disposing it when the method returns is fine.
        return new Avalonia.Media.Imaging.Bitmap(memoryStream);
    }
}
