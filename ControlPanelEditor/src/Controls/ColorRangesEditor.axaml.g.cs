#pragma warning disable
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia;
using Avalonia.Markup.Xaml;

namespace ControlPanelEditor.Controls
{
    public class ColorRangesEditor : UserControl
    {
        public ColorRangesEditor()
        {
            InitializeComponent();
        }
        
        private void OnTableCellValueKeyDown(object sender, Avalonia.Input.KeyEventArgs e)
        {
            // Unfocus the value input when the Enter key is pressed.
            if (e.Key != Avalonia.Input.Key.Enter)
            {
                // Do nothing if a key other than Enter was pressed.
                return;
            }

            if (sender is Avalonia.Controls.Control control)
            {
                var topLevel = Avalonia.Controls.TopLevel.GetTopLevel(control);
                topLevel?.FocusManager?.ClearFocus();
            }

            // Handle the key event.
            e.Handled = true;
        }
        
        [GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.2.1.0")]
        [ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
        }
    }
}
