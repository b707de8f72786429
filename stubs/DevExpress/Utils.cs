// Stand-in for DevExpress.Utils (appearance, alignment and three-state options of the DevExpress
// WinForms controls): the members the hardware wizard sets and reads.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True = 0,
        False = 1,
        Default = 2
    }

    public enum HorzAlignment
    {
        Default = 0,
        Near = 1,
        Center = 2,
        Far = 3
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }

        public bool UseFont { get; set; }

        public bool UseForeColor { get; set; }

        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    /// <summary>
    /// Colors, font and alignment of one painted element; a value counts only where its Use flag
    /// is set.
    /// </summary>
    public class AppearanceObject
    {
        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
        }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public Font Font { get; set; }

        public AppearanceOptions Options { get; }

        public TextOptions TextOptions { get; }

        /// <summary>
        /// The values of <paramref name="top"/> whose Use flag is set, laid over this one's.
        /// </summary>
        public AppearanceObject Combine(AppearanceObject top)
        {
            var result = new AppearanceObject();
            result.Assign(this);
            if (top != null)
            {
                if (top.Options.UseBackColor) { result.BackColor = top.BackColor; result.Options.UseBackColor = true; }
                if (top.Options.UseForeColor) { result.ForeColor = top.ForeColor; result.Options.UseForeColor = true; }
                if (top.Options.UseFont) { result.Font = top.Font; result.Options.UseFont = true; }
                if (top.Options.UseTextOptions) { result.TextOptions.HAlignment = top.TextOptions.HAlignment; result.Options.UseTextOptions = true; }
            }
            return result;
        }

        public void Assign(AppearanceObject source)
        {
            BackColor = source.BackColor;
            ForeColor = source.ForeColor;
            Font = source.Font;
            TextOptions.HAlignment = source.TextOptions.HAlignment;
            Options.UseBackColor = source.Options.UseBackColor;
            Options.UseForeColor = source.Options.UseForeColor;
            Options.UseFont = source.Options.UseFont;
            Options.UseTextOptions = source.Options.UseTextOptions;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Disabled = 4,
        Selected = 8
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default = 0,
        NoBorder = 1,
        Simple = 2
    }
}
