/*
 * Avalonia user control whose constructor loads the layout defined in its markup.
 */
using Avalonia.Controls;

namespace ControlPanelEditor.Views
{
    public partial class ListEditorView : UserControl
    {
        public ListEditorView()
        {
            InitializeComponent();
        }
    }
}
