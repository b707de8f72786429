/*
 * Public fields describing one display: three System.Drawing rectangles, device name, primary flag
 * and WPF DpiScale.
 */
using System.Drawing;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class CustomScreen
    {
        public Rectangle WorkingArea, VirtualResolution, RealResolution;
        public string DeviceName;
        public bool Primary;
        public DpiScale DpiScale;
    }
}
