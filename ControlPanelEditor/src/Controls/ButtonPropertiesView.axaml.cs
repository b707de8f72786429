/*
 * Code-behind for an Avalonia user control whose constructor only builds its content from markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace ControlPanelEditor.Controls;

public partial class ButtonPropertiesView : UserControl {
	public ButtonPropertiesView() {
		// Loads the companion markup; without this call the control shows no content.
		InitializeComponent();
	}
}
