/*
 * Marked Serializable; holds a single WPF BitmapImage in ImageSource.
 */
using System;
using System.Windows.Media.Imaging;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable]
    public class CameraCapacityImage
    {
        public BitmapImage ImageSource { get; set; }
    }
}
