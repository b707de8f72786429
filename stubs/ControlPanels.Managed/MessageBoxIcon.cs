// Stand-in for System.Windows.Forms.MessageBoxIcon, the one Windows Forms type the editor's host
// interface names (the icon a confirmation dialog shows). There is no Windows Forms here; only the
// member the callers use is defined.
namespace System.Windows.Forms
{
    public enum MessageBoxIcon
    {
        Question = 1
    }
}
