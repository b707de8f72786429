using System;
using System.Drawing;
using System.Windows.Forms;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// Base of the wizard pages: a header line over the page body (<c>_panel</c>); a page adds its
    /// own footer. Binding the view model is left to the page's ViewModelBinding and
    /// ViewModelUnbinding handlers, which keep their command bindings in ControlBindings.
    /// </summary>
    public class PageView : GarvanexXtraView
    {
        protected GarvanexLabel _header;

        protected GarvanexPanel _panel;

        public PageView()
        {
            ControlBindings = new ControlBindingCollection();
            ViewModelType = typeof(HardwareWizardViewModel);

            _header = new GarvanexLabel
            {
                Dock = DockStyle.Top,
                AutoSize = false,
                Height = 44,
                Padding = new Padding(16, 0, 16, 0),
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f, FontStyle.Bold),
                BackColor = Color.White,
                Name = "_header"
            };
            _panel = new GarvanexPanel
            {
                Dock = DockStyle.Fill,
                Name = "_panel"
            };
            Controls.Add(_panel);
            Controls.Add(_header);
        }

        public event EventHandler ViewModelBinding;

        public event EventHandler ViewModelUnbinding;

        public ControlBindingCollection ControlBindings { get; private set; }

        protected override void BindViewModel()
        {
            ViewModelBinding?.Invoke(this, EventArgs.Empty);
        }

        protected override void UnbindViewModel()
        {
            ViewModelUnbinding?.Invoke(this, EventArgs.Empty);
        }
    }
}
