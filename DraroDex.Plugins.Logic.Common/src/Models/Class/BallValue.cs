/*
 * Plain size and position as width, height, left and top doubles.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class BallValue
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
    }
}
