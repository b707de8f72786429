using System.Drawing;
using System.Drawing.Imaging;

namespace Garvanex
{
    public static class ImageHelpers
    {
        /// <summary>
        /// Returns a new bitmap of the image tinted with the colour: each pixel's brightness scales
        /// the colour's channels and its alpha scales the colour's alpha, so a white pixel takes
        /// the colour, a black one turns black and transparent parts stay transparent. The caller
        /// owns the returned image.
        /// </summary>
        public static Image GetColoredImage(Image image, Color color)
        {
            var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            // Each input channel adds its luminance weight of the colour to every output channel,
            // so the output is the pixel's brightness times the colour.
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f, a = color.A / 255f;
            var matrix = new ColorMatrix(new[]
            {
                new[] { 0.299f * r, 0.299f * g, 0.299f * b, 0f, 0f },
                new[] { 0.587f * r, 0.587f * g, 0.587f * b, 0f, 0f },
                new[] { 0.114f * r, 0.114f * g, 0.114f * b, 0f, 0f },
                new[] { 0f, 0f, 0f, a, 0f },
                new[] { 0f, 0f, 0f, 0f, 1f }
            });

            using var attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);
            using var graphics = Graphics.FromImage(result);
            graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            return result;
        }
    }
}
