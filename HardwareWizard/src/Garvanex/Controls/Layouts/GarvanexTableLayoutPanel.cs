using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garvanex.Controls.Helpers;

namespace Garvanex.Controls.Layouts
{
    /// <summary>
    /// A table layout that can draw lines between its cells (LineWidth above 0).
    /// </summary>
    public class GarvanexTableLayoutPanel : TableLayoutPanel
    {
        public GarvanexTableLayoutPanel()
        {
            GarvanexControlProperties = new GarvanexControlProperties(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GarvanexControlProperties GarvanexControlProperties { get; private set; }

        public Color LineColor { get; set; }

        public float LineWidth { get; set; }

        protected override void OnCellPaint(TableLayoutCellPaintEventArgs e)
        {
            base.OnCellPaint(e);

            // LineColor defaults to Color.Empty, so a panel with nothing set draws no lines.
            if (LineWidth <= 0 || LineColor.IsEmpty)
            {
                return;
            }

            using (var pen = new Pen(LineColor, LineWidth))
            {
                var bounds = e.CellBounds;
                // Only bottom and right edges are drawn, each one pixel inside the cell. Top and
                // left edges come from the neighbour cells, so the outer top and left have none.
                e.Graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
                e.Graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom);
            }
        }
    }
}
