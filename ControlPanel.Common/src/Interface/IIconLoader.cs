/*
 * Contract for turning an icon identifier string into a System.Drawing bitmap.
 */
using System.Drawing;

namespace ControlPanel.Common.Interface;

public interface IIconLoader
{
    Bitmap LoadIcon(string icon);
}
