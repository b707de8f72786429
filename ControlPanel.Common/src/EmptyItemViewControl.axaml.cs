/*
 * Avalonia user control whose constructor only loads the layout declared in its paired XAML.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using System.Reactive.Subjects;

namespace ControlPanel.Common
{
    public partial class EmptyItemViewControl : UserControl
    {
        public EmptyItemViewControl()
        {
            // Builds the XAML-declared content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
