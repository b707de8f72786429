// Stand-in for the event arguments and hit information of the DevExpress grid views.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.XtraGrid.Views.Base
{
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRowIndex, object value, string displayText)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Value = value;
            DisplayText = displayText;
        }

        public GridColumn Column { get; }

        public int ListSourceRowIndex { get; }

        public object Value { get; }

        public string DisplayText { get; set; }
    }

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, object cell, Graphics graphics, Rectangle bounds, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Cell = cell;
            Graphics = graphics;
            Bounds = bounds;
            Appearance = appearance;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        /// <summary>A <see cref="Grid.ViewInfo.GridCellInfo"/>.</summary>
        public object Cell { get; }

        public Graphics Graphics { get; }

        public Rectangle Bounds { get; }

        public AppearanceObject Appearance { get; }

        /// <summary>Set when the handler has drawn the whole cell.</summary>
        public bool Handled { get; set; }
    }

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow)
        {
            ListSourceRow = listSourceRow;
            Visible = true;
        }

        public int ListSourceRow { get; }

        public bool Visible { get; set; }

        /// <summary>Set when <see cref="Visible"/> decides; otherwise the row is shown.</summary>
        public bool Handled { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class RowCellClickEventArgs : MouseEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }
    }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public AppearanceObject Appearance { get; }
    }

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public RepositoryItem RepositoryItem { get; set; }
    }

    public enum DrawFocusRectStyle
    {
        None = 0,
        CellFocus = 1,
        RowFocus = 2,
        RowFullFocus = 3
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;

        public GridColumn Column { get; internal set; }

        public bool InRowCell { get; internal set; }
    }

    /// <summary>One painted cell; <see cref="ViewInfo"/> is the editor's drawing state.</summary>
    public class GridCellInfo
    {
        public GridCellInfo(int rowHandle, GridColumn column, Rectangle bounds, object viewInfo)
        {
            RowHandle = rowHandle;
            Column = column;
            Bounds = bounds;
            ViewInfo = viewInfo;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public Rectangle Bounds { get; }

        public object ViewInfo { get; }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandHeaderCustomDrawEventArgs : EventArgs
    {
        public BandHeaderCustomDrawEventArgs(GridBand band, Graphics graphics, Rectangle bounds, AppearanceObject appearance)
        {
            Band = band;
            Graphics = graphics;
            Bounds = bounds;
            Appearance = appearance;
        }

        public GridBand Band { get; }

        public Graphics Graphics { get; }

        public Rectangle Bounds { get; }

        public AppearanceObject Appearance { get; }

        /// <summary>Set when the handler has drawn the whole header.</summary>
        public bool Handled { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    /// <summary>
    /// Empty in this stub, so the hit info never names a band or tells whether the point lies on
    /// the band panel, though DevExpress's BandedGridHitInfo reports both.
    /// </summary>
    public class BandedGridHitInfo : Grid.ViewInfo.GridHitInfo
    {
    }
}
