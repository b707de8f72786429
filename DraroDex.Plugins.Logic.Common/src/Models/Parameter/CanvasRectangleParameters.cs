/*
 * Bundles a WPF Canvas and a Shapes Rectangle so both pass as one argument.
 */
using System.Windows.Controls;
using System.Windows.Shapes;

namespace DraroDex.Plugins.Logic.Common.Models.Parameter
{
    public class CanvasRectangleParameters
    {
        public Canvas Canvas { get; set; }
        public Rectangle Rectangle { get; set; }
    }
}
