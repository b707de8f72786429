// Stand-in for DevExpress.XtraEditors repository items and view info (the in-cell editors of the
// DevExpress grid): which editor a cell shows and the state its check box is drawn in.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Describes how a grid cell shows its value.</summary>
    public abstract class RepositoryItem
    {
    }

    /// <summary>A check box for a bool value.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
    }

    /// <summary>Plain text.</summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    /// <summary>A bar for a value from 0 to 100.</summary>
    public class RepositoryItemProgressBar : RepositoryItem
    {
        public Padding ProgressPadding { get; set; }

        /// <summary>Whether the percentage is written on the bar.</summary>
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The drawing state of one check box cell.</summary>
    public class CheckEditViewInfo
    {
        public CheckEditViewInfo(bool isChecked)
        {
            Checked = isChecked;
        }

        public bool Checked { get; }

        public bool AllowOverridedState { get; set; }

        public ObjectState OverridedState { get; set; }

        /// <summary>The state the box is drawn in, as last calculated.</summary>
        public ObjectState State { get; private set; }

        public void CalcViewInfo(Graphics graphics)
        {
            State = AllowOverridedState ? OverridedState : ObjectState.Normal;
        }
    }
}
