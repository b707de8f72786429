using System;
using System.Drawing;
using System.Windows.Forms;
using Garvanex.Controls.Helpers.StyleControllers;

namespace Garvanex.Controls.Helpers
{
    /// <summary>
    /// How the grids look; an unset value leaves the grid's own.
    /// </summary>
    public class GridStyle
    {
        /// <summary>
        /// Null properties leave the grid's own setting.
        /// </summary>
        public Font HeaderFont { get; set; }

        public Font RowFont { get; set; }

        public Color? HeadersForeColor { get; set; }

        public Color? FocusedRowBackColor { get; set; }

        public Color? HideSelectionRowBackColor { get; set; }

        public Color? HotTrackBackColor { get; set; }

        public Color? SelectedRowBackColor { get; set; }

        public int? RowHeight { get; set; }
    }

    /// <summary>
    /// The role of a control in a view, which sets its look.
    /// </summary>
    public enum ControlStyleKind
    {
        Default,

        ButtonPanel,

        DefaultButton,

        PanelLabel,

        PanelLabelMultiline
    }

    /// <summary>
    /// The style settings of one Garvanex control; setting them restyles the control.
    /// </summary>
    public class GarvanexControlProperties
    {
        private readonly Control _owner;
        private ControlStyleKind _controlStyle;
        private Style _uiStyleConrtollerStyle;

        public GarvanexControlProperties(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Each set reapplies both the control style and the controller style.
        /// </summary>
        public ControlStyleKind ControlStyle
        {
            get => _controlStyle;
            set
            {
                _controlStyle = value;
                Apply();
            }
        }

        public Style UiStyleConrtollerStyle
        {
            get => _uiStyleConrtollerStyle;
            set
            {
                _uiStyleConrtollerStyle = value;
                Apply();
            }
        }

        private void Apply()
        {
            // Settings are only added, never undone. Going from ButtonPanel back to Default keeps
            // the padding of 8.
            switch (_controlStyle)
            {
                case ControlStyleKind.ButtonPanel:
                    _owner.Padding = new Padding(8);
                    break;
                case ControlStyleKind.DefaultButton:
                    _owner.MinimumSize = new Size(96, 30);
                    break;
                case ControlStyleKind.PanelLabel:
                    _owner.Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
                    break;
                case ControlStyleKind.PanelLabelMultiline:
                    _owner.Font = SystemFonts.DefaultFont;
                    break;
            }

            // Other controller styles leave ForeColor as it was.
            if (_uiStyleConrtollerStyle == Style.PanelLabelController || _uiStyleConrtollerStyle == Style.PanelLabelMultilineController)
            {
                _owner.ForeColor = Color.FromArgb(64, 64, 64);
            }
        }
    }
}

namespace Garvanex.Controls.Helpers.StyleControllers
{
    /// <summary>
    /// The shared style controller a control follows.
    /// </summary>
    public enum Style
    {
        None,

        DefaultButtonController,

        PanelLabelController,

        PanelLabelMultilineController
    }
}

namespace Garvanex.Controls.Helpers.Ui
{
    /// <summary>
    /// GridStyle is one shared instance, so changing it affects every grid that reads it.
    /// </summary>
    public static class ControlStyles
    {
        /// <summary>
        /// The grid look of the application.
        /// </summary>
        public static GridStyle GridStyle { get; } = new GridStyle
        {
            HeaderFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold),
            RowFont = SystemFonts.DefaultFont,
            HeadersForeColor = Color.FromArgb(80, 80, 80),
            FocusedRowBackColor = Color.FromArgb(204, 228, 247),
            HideSelectionRowBackColor = Color.FromArgb(232, 232, 232),
            HotTrackBackColor = Color.FromArgb(229, 243, 255),
            SelectedRowBackColor = Color.FromArgb(204, 228, 247),
            RowHeight = 28
        };
    }

    public static class ColorTools
    {
        /// <summary>
        /// Lighter for a positive factor, darker for a negative one (-1 to 1).
        /// </summary>
        public static Color ChangeColorBrightness(Color color, float factor)
        {
            // Alpha is kept. Factor -0.5 on 200 gives 100; 0.5 on 100 gives 177.5, shown as 178.
            // Values outside -1 to 1 are clamped into 0 to 255.
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            if (factor < 0)
            {
                factor = 1 + factor;
                red *= factor;
                green *= factor;
                blue *= factor;
            }
            else
            {
                red = (255 - red) * factor + red;
                green = (255 - green) * factor + green;
                blue = (255 - blue) * factor + blue;
            }

            return Color.FromArgb(color.A, Clamp(red), Clamp(green), Clamp(blue));
        }

        /// <summary>
        /// <paramref name="color"/> with <paramref name="amount"/> (0 to 1) of <paramref name="add"/>
        /// mixed in.
        /// </summary>
        public static Color Blend(Color color, Color add, float amount)
        {
            // Amount 0 returns color and 1 returns add; R 0 and 255 at 0.5 give 128.
            return Color.FromArgb(
                Clamp(color.A + (add.A - color.A) * amount),
                Clamp(color.R + (add.R - color.R) * amount),
                Clamp(color.G + (add.G - color.G) * amount),
                Clamp(color.B + (add.B - color.B) * amount));
        }

        public static Color RemoveAlpha(Color color)
        {
            // Fully opaque; the colour channels are kept.
            return Color.FromArgb(255, color.R, color.G, color.B);
        }

        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        private static int Clamp(float value)
        {
            return (int)Math.Max(0, Math.Min(255, Math.Round(value)));
        }
    }
}
