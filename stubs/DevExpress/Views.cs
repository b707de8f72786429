// Stand-in for the DevExpress grid views (BaseView, GridView, BandedGridView): the view decides
// which rows and columns its GridControl's DataGridView shows and paints every cell and band
// header itself, raising the DevExpress events on the way. A row handle is the row's index among
// the rows shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }

        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridViewAppearances
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();

        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();

        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();

        public AppearanceObject Row { get; } = new AppearanceObject();

        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;

        public bool ReadOnly { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowBandMoving { get; set; } = true;

        public bool AllowBandResizing { get; set; } = true;

        public bool AllowColumnMoving { get; set; } = true;

        public bool AllowColumnResizing { get; set; } = true;

        public bool AllowFilter { get; set; } = true;

        public bool AllowGroup { get; set; } = true;

        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class GridOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;

        public bool EnableFooterMenu { get; set; } = true;

        public bool EnableGroupPanelMenu { get; set; } = true;

        public bool ShowSplitItem { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool UseTabKey { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;

        public bool EnableAppearanceFocusedRow { get; set; } = true;

        public bool EnableAppearanceHideSelection { get; set; } = true;

        public bool MultiSelect { get; set; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;

        public bool ShowBands { get; set; } = true;

        public bool ShowColumnHeaders { get; set; } = true;

        public bool ShowGroupExpandCollapseButtons { get; set; } = true;

        public bool ShowGroupPanel { get; set; } = true;

        public DefaultBoolean ShowHorizontalLines { get; set; } = DefaultBoolean.Default;

        public bool ShowIndicator { get; set; } = true;

        public DefaultBoolean ShowVerticalLines { get; set; } = DefaultBoolean.Default;
    }

    public class GridView : BaseView
    {
        private readonly List<int> _rows = new List<int>();
        private int _updateCount;
        private GridControl _attached;

        public GridView()
        {
            Columns = new GridColumnCollection();
            Appearance = new GridViewAppearances();
            OptionsBehavior = new GridOptionsBehavior();
            OptionsCustomization = new GridOptionsCustomization();
            OptionsDetail = new GridOptionsDetail();
            OptionsFilter = new GridOptionsFilter();
            OptionsFind = new GridOptionsFind();
            OptionsMenu = new GridOptionsMenu();
            OptionsNavigation = new GridOptionsNavigation();
            OptionsSelection = new GridOptionsSelection();
            OptionsView = new GridOptionsView();
            RowHeight = -1;
        }

        public event EventHandler<RowCellClickEventArgs> RowCellClick;

        public event EventHandler<RowCellStyleEventArgs> RowCellStyle;

        public event EventHandler<RowCellCustomDrawEventArgs> CustomDrawCell;

        public event EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;

        public event EventHandler<CustomRowCellEditEventArgs> CustomRowCellEdit;

        public event EventHandler<RowFilterEventArgs> CustomRowFilter;

        public event EventHandler MouseLeave;

        public event MouseEventHandler MouseMove;

        public event MouseEventHandler MouseWheel;

        public GridColumnCollection Columns { get; }

        public GridViewAppearances Appearance { get; }

        public BorderStyles BorderStyle { get; set; }

        public DrawFocusRectStyle FocusRectStyle { get; set; }

        /// <summary>Row height in pixels; -1 leaves the table's own height.</summary>
        public int RowHeight { get; set; }

        public GridOptionsBehavior OptionsBehavior { get; }

        public GridOptionsCustomization OptionsCustomization { get; }

        public GridOptionsDetail OptionsDetail { get; }

        public GridOptionsFilter OptionsFilter { get; }

        public GridOptionsFind OptionsFind { get; }

        public GridOptionsMenu OptionsMenu { get; }

        public GridOptionsNavigation OptionsNavigation { get; }

        public GridOptionsSelection OptionsSelection { get; }

        public GridOptionsView OptionsView { get; }

        /// <summary>
        /// Only a getter here; DevExpress also lets code set the focused row.
        /// </summary>
        public int FocusedRowHandle
        {
            get
            {
                var cell = Table?.CurrentCell;
                return cell == null ? GridControl.InvalidRowHandle : cell.RowIndex;
            }
        }

        public bool IsFocusedView => Table != null && Table.ContainsFocus;

        internal DataGridView Table => _attached?.Table;

        public object GetRow(int rowHandle)
        {
            var list = _attached?.List;
            if (list == null || !IsDataRow(rowHandle) || _rows[rowHandle] >= list.Count)
            {
                return null;
            }
            return list[_rows[rowHandle]];
        }

        /// <summary>The handle of a list row; <see cref="GridControl.InvalidRowHandle"/> when hidden.</summary>
        public int GetRowHandle(int listSourceRowIndex)
        {
            var handle = _rows.IndexOf(listSourceRowIndex);
            return handle < 0 ? GridControl.InvalidRowHandle : handle;
        }

        public bool IsDataRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < _rows.Count;
        }

        public bool IsRowSelected(int rowHandle)
        {
            return IsDataRow(rowHandle) && Table != null && rowHandle < Table.RowCount && Table.Rows[rowHandle].Selected;
        }

        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo();
            FillHitInfo(info, point);
            return info;
        }

        public void RefreshRow(int rowHandle)
        {
            if (Table != null && IsDataRow(rowHandle) && rowHandle < Table.RowCount)
            {
                Table.InvalidateRow(rowHandle);
            }
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>
        /// The table's columns and the view's options are rebuilt only here, when the count reaches
        /// zero, and on Attach. A column added, hidden or recaptioned, or an option changed later
        /// without a BeginUpdate/EndUpdate pair, does not show. DevExpress updates the view as soon
        /// as such a change is made.
        /// </summary>
        public void EndUpdate()
        {
            if (_updateCount > 0)
            {
                _updateCount--;
            }
            if (_updateCount == 0)
            {
                RebuildColumns();
            }
        }

        /// <summary>
        /// Gives each shown column the share of the width its widest text needs.
        /// </summary>
        public void BestFitColumns()
        {
            var table = Table;
            if (table == null)
            {
                return;
            }
            foreach (DataGridViewColumn tableColumn in table.Columns)
            {
                var column = (GridColumn)tableColumn.Tag;
                var font = CellAppearance(column).Font ?? table.Font;
                int width = column.ColumnEdit is RepositoryItemCheckEdit ? 24 : 16;
                width = Math.Max(width, MeasureHeader(column));
                for (int rowHandle = 0; rowHandle < _rows.Count; rowHandle++)
                {
                    var text = GetDisplayText(rowHandle, column, GetRowCellValue(rowHandle, column));
                    width = Math.Max(width, TextRenderer.MeasureText(text, font).Width + 12);
                }
                tableColumn.FillWeight = Math.Max(1, width);
                if (!OptionsView.ColumnAutoWidth)
                {
                    tableColumn.Width = width;
                }
            }
            _attached.BandPanel.Invalidate();
        }

        internal void Attach()
        {
            if (_attached == GridControl)
            {
                return;
            }
            Detach();
            _attached = GridControl;
            if (_attached == null)
            {
                return;
            }
            var table = _attached.Table;
            table.CellPainting += Table_CellPainting;
            table.CellMouseClick += Table_CellMouseClick;
            table.MouseMove += Table_MouseMove;
            table.MouseLeave += Table_MouseLeave;
            table.MouseWheel += Table_MouseWheel;
            table.CurrentCellChanged += Table_Changed;
            table.Enter += Table_Changed;
            table.Leave += Table_Changed;
            table.Scroll += Table_Layout;
            table.ColumnWidthChanged += Table_Layout;
            table.SizeChanged += Table_Layout;
            _attached.BandPanel.Paint += BandPanel_Paint;
            RebuildColumns();
        }

        internal void Detach()
        {
            if (_attached == null)
            {
                return;
            }
            var table = _attached.Table;
            table.CellPainting -= Table_CellPainting;
            table.CellMouseClick -= Table_CellMouseClick;
            table.MouseMove -= Table_MouseMove;
            table.MouseLeave -= Table_MouseLeave;
            table.MouseWheel -= Table_MouseWheel;
            table.CurrentCellChanged -= Table_Changed;
            table.Enter -= Table_Changed;
            table.Leave -= Table_Changed;
            table.Scroll -= Table_Layout;
            table.ColumnWidthChanged -= Table_Layout;
            table.SizeChanged -= Table_Layout;
            _attached.BandPanel.Paint -= BandPanel_Paint;
            _attached = null;
        }

        /// <summary>Filters the list rows again and shows the result.</summary>
        internal void RefreshData()
        {
            _rows.Clear();
            var list = _attached?.List;
            if (list != null)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    var e = new RowFilterEventArgs(index);
                    CustomRowFilter?.Invoke(this, e);
                    if (!e.Handled || e.Visible)
                    {
                        _rows.Add(index);
                    }
                }
            }
            ApplyRowCount();
        }

        /// <summary>A list row's values changed; its visibility may have changed too.</summary>
        internal void RefreshListRow(int listSourceRowIndex)
        {
            var e = new RowFilterEventArgs(listSourceRowIndex);
            CustomRowFilter?.Invoke(this, e);
            bool visible = !e.Handled || e.Visible;
            int rowHandle = GetRowHandle(listSourceRowIndex);
            if (visible != IsDataRow(rowHandle))
            {
                RefreshData();
            }
            else
            {
                RefreshRow(rowHandle);
            }
        }

        /// <summary>The columns shown, left to right.</summary>
        protected virtual IEnumerable<GridColumn> GetShownColumns()
        {
            // Columns show in collection order; DevExpress orders them by VisibleIndex, which this
            // stub lacks.
            return Columns.Where(x => x.Visible);
        }

        protected virtual void FillHitInfo(GridHitInfo info, Point point)
        {
            var table = Table;
            if (table == null || !table.Bounds.Contains(point))
            {
                return;
            }
            var hit = table.HitTest(point.X - table.Left, point.Y - table.Top);
            // Only data cells are reported. A point on a header, on the indicator or on empty
            // space leaves the info at its defaults, whereas DevExpress's hit info also reports
            // those areas.
            if (hit.Type == DataGridViewHitTestType.Cell && IsDataRow(hit.RowIndex))
            {
                info.InRowCell = true;
                info.RowHandle = hit.RowIndex;
                info.Column = (GridColumn)table.Columns[hit.ColumnIndex].Tag;
            }
        }

        /// <summary>Height of the band strip above the rows; 0 for a view without bands.</summary>
        protected virtual int GetBandPanelHeight()
        {
            return 0;
        }

        protected virtual void DrawBands(Graphics graphics)
        {
        }

        protected virtual int MeasureHeader(GridColumn column)
        {
            return OptionsView.ShowColumnHeaders ? TextRenderer.MeasureText(column.Caption ?? "", Appearance.HeaderPanel.Font ?? Table.Font).Width + 12 : 0;
        }

        protected void InvalidateBands()
        {
            _attached?.BandPanel.Invalidate();
        }

        private AppearanceObject CellAppearance(GridColumn column)
        {
            return Appearance.Row.Combine(column.AppearanceCell);
        }

        private object GetRowCellValue(int rowHandle, GridColumn column)
        {
            var row = GetRow(rowHandle);
            if (row == null || string.IsNullOrEmpty(column.FieldName))
            {
                return null;
            }
            return TypeDescriptor.GetProperties(row)[column.FieldName]?.GetValue(row);
        }

        private string GetDisplayText(int rowHandle, GridColumn column, object value)
        {
            var text = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
            var e = new CustomColumnDisplayTextEventArgs(column, _rows[rowHandle], value, text);
            CustomColumnDisplayText?.Invoke(this, e);
            return e.DisplayText ?? "";
        }

        private void ApplyOptions()
        {
            var table = Table;
            table.AutoGenerateColumns = false;
            // Cells are never edited in place here, because OptionsBehavior.Editable and ReadOnly
            // and OptionsColumn.AllowEdit are not read. DevExpress opens the cell's editor
            // instead. Clicking a check box cell therefore does not toggle it; only RowCellClick
            // is raised.
            table.ReadOnly = true;
            table.AllowUserToAddRows = false;
            table.AllowUserToDeleteRows = false;
            table.AllowUserToResizeRows = false;
            // Only the options set on the table here, the grid line options and the band options
            // count. OptionsDetail, OptionsFilter, OptionsFind, OptionsMenu, ShowGroupPanel,
            // FocusRectStyle and the focused-cell appearance flags are not read. As a result, no
            // group panel, column menu or filter editor is offered, as DevExpress offers by
            // default.
            table.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            table.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
            table.RowHeadersVisible = OptionsView.ShowIndicator;
            table.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            table.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            table.MultiSelect = OptionsSelection.MultiSelect;
            table.StandardTab = !OptionsNavigation.UseTabKey;
            table.BorderStyle = BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            table.BackgroundColor = SystemColors.Window;
            table.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            // Columns that share the width never need a horizontal scroll bar.
            table.ScrollBars = OptionsView.ColumnAutoWidth ? ScrollBars.Vertical : ScrollBars.Both;
            if (RowHeight > 0)
            {
                table.RowTemplate.Height = RowHeight;
            }
            if (Appearance.Row.Options.UseFont && Appearance.Row.Font != null)
            {
                table.Font = Appearance.Row.Font;
            }
            int bandHeight = GetBandPanelHeight();
            _attached.BandPanel.Height = bandHeight;
            _attached.BandPanel.Visible = bandHeight > 0;
        }

        private void RebuildColumns()
        {
            var table = Table;
            if (table == null || _updateCount > 0)
            {
                return;
            }
            ApplyOptions();
            table.Rows.Clear();
            table.Columns.Clear();
            foreach (var column in GetShownColumns())
            {
                // Header clicks never sort here, and the per-column AllowMove is not read;
                // DevExpress sorts on a header click unless AllowSort is False.
                table.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = column.Name ?? column.FieldName,
                    HeaderText = column.Caption,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    FillWeight = Math.Max(1, column.Width),
                    Width = Math.Max(5, column.Width),
                    Resizable = column.OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False,
                    Tag = column
                });
            }
            ApplyRowCount();
        }

        private void ApplyRowCount()
        {
            var table = Table;
            if (table == null)
            {
                return;
            }
            if (table.ColumnCount > 0)
            {
                if (table.RowCount != _rows.Count)
                {
                    table.RowCount = _rows.Count;
                }
                if (RowHeight > 0)
                {
                    foreach (DataGridViewRow row in table.Rows)
                    {
                        row.Height = RowHeight;
                    }
                }
            }
            table.Invalidate();
            InvalidateBands();
        }

        private void Table_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (!IsDataRow(e.RowIndex) || e.ColumnIndex < 0)
            {
                return;
            }
            var column = (GridColumn)Table.Columns[e.ColumnIndex].Tag;
            int rowHandle = e.RowIndex;
            var bounds = e.CellBounds;
            var appearance = CellAppearance(column);
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(rowHandle, column, appearance));

            // Focus and selection never change how a cell looks, because the FocusedRow,
            // SelectedRow and HideSelectionRow appearances are not used. DevExpress paints focused
            // and selected rows with those appearances.
            var backColor = appearance.Options.UseBackColor && !appearance.BackColor.IsEmpty ? appearance.BackColor : SystemColors.Window;
            using (var brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }

            var edit = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, edit);
            var editor = edit.RepositoryItem;
            var value = GetRowCellValue(rowHandle, column);
            CheckEditViewInfo checkInfo = null;
            if (editor is RepositoryItemCheckEdit)
            {
                checkInfo = new CheckEditViewInfo(value is bool isChecked && isChecked);
                checkInfo.CalcViewInfo(e.Graphics);
            }

            var draw = new RowCellCustomDrawEventArgs(rowHandle, column, new GridCellInfo(rowHandle, column, bounds, checkInfo), e.Graphics, bounds, appearance);
            CustomDrawCell?.Invoke(this, draw);
            if (!draw.Handled)
            {
                if (checkInfo != null)
                {
                    DrawCheck(e.Graphics, bounds, checkInfo, appearance);
                }
                else if (editor is RepositoryItemProgressBar progress)
                {
                    DrawProgress(e.Graphics, bounds, progress, value);
                }
                else
                {
                    DrawText(e.Graphics, bounds, GetDisplayText(rowHandle, column, value), appearance);
                }
            }

            using (var pen = new Pen(SystemColors.ControlLight))
            {
                if (OptionsView.ShowHorizontalLines != DefaultBoolean.False)
                {
                    e.Graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
                }
                if (OptionsView.ShowVerticalLines != DefaultBoolean.False)
                {
                    e.Graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom);
                }
            }
            e.Handled = true;
        }

        private static void DrawCheck(Graphics graphics, Rectangle bounds, CheckEditViewInfo info, AppearanceObject appearance)
        {
            const int size = 14;
            int x;
            switch (appearance.TextOptions.HAlignment)
            {
                case HorzAlignment.Near:
                    x = bounds.Left + 4;
                    break;
                case HorzAlignment.Far:
                    x = bounds.Right - size - 4;
                    break;
                default:
                    x = bounds.Left + (bounds.Width - size) / 2;
                    break;
            }
            var box = new Rectangle(x, bounds.Top + (bounds.Height - size) / 2, size, size);
            var state = ButtonState.Flat | (info.Checked ? ButtonState.Checked : ButtonState.Normal);
            if (info.State == ObjectState.Disabled)
            {
                state |= ButtonState.Inactive;
            }
            ControlPaint.DrawCheckBox(graphics, box, state);
        }

        private static void DrawProgress(Graphics graphics, Rectangle bounds, RepositoryItemProgressBar editor, object value)
        {
            // The range is fixed at 0 to 100; DevExpress reads the editor's Minimum and Maximum,
            // which default to those values.
            int percent = value == null ? 0 : Math.Max(0, Math.Min(100, Convert.ToInt32(value, CultureInfo.InvariantCulture)));
            var padding = editor.ProgressPadding;
            var bar = new Rectangle(bounds.Left + 4 + padding.Left, bounds.Top + padding.Top, bounds.Width - 9 - padding.Horizontal, bounds.Height - 1 - padding.Vertical);
            if (bar.Width <= 0 || bar.Height <= 0)
            {
                return;
            }
            graphics.FillRectangle(SystemBrushes.Control, bar);
            graphics.FillRectangle(SystemBrushes.Highlight, new Rectangle(bar.Left, bar.Top, bar.Width * percent / 100, bar.Height));
            graphics.DrawRectangle(SystemPens.ControlDark, bar);
            if (editor.ShowTitle)
            {
                TextRenderer.DrawText(graphics, percent.ToString(CultureInfo.CurrentCulture) + "%", SystemFonts.DefaultFont, bar, SystemColors.ControlText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }

        internal static void DrawText(Graphics graphics, Rectangle bounds, string text, AppearanceObject appearance)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            switch (appearance.TextOptions.HAlignment)
            {
                case HorzAlignment.Center:
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
                case HorzAlignment.Far:
                    flags |= TextFormatFlags.Right;
                    break;
            }
            var font = appearance.Options.UseFont && appearance.Font != null ? appearance.Font : SystemFonts.DefaultFont;
            var color = appearance.Options.UseForeColor && !appearance.ForeColor.IsEmpty ? appearance.ForeColor : SystemColors.ControlText;
            var textBounds = Rectangle.Inflate(bounds, -4, 0);
            TextRenderer.DrawText(graphics, text, font, textBounds, color, flags);
        }

        private void Table_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (!IsDataRow(e.RowIndex) || e.ColumnIndex < 0)
            {
                return;
            }
            var column = (GridColumn)Table.Columns[e.ColumnIndex].Tag;
            RowCellClick?.Invoke(this, new RowCellClickEventArgs(e, e.RowIndex, column));
            RefreshRow(e.RowIndex);
        }

        private void Table_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMove?.Invoke(this, new MouseEventArgs(e.Button, e.Clicks, e.X + Table.Left, e.Y + Table.Top, e.Delta));
        }

        private void Table_MouseLeave(object sender, EventArgs e)
        {
            MouseLeave?.Invoke(this, e);
        }

        private void Table_MouseWheel(object sender, MouseEventArgs e)
        {
            MouseWheel?.Invoke(this, new MouseEventArgs(e.Button, e.Clicks, e.X + Table.Left, e.Y + Table.Top, e.Delta));
        }

        private void Table_Changed(object sender, EventArgs e)
        {
            Table.Invalidate();
        }

        private void Table_Layout(object sender, EventArgs e)
        {
            InvalidateBands();
        }

        private void BandPanel_Paint(object sender, PaintEventArgs e)
        {
            DrawBands(e.Graphics);
        }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    using DevExpress.XtraGrid.Views.Grid;

    /// <summary>
    /// A grid view whose columns stand under bands; the band strip has one level per band depth,
    /// and a band without child bands reaches down to the rows.
    /// </summary>
    public class BandedGridView : GridView
    {
        public BandedGridView()
        {
            Bands = new GridBandCollection(null);
        }

        public event EventHandler<BandHeaderCustomDrawEventArgs> CustomDrawBandHeader;

        public GridBandCollection Bands { get; }

        public new BandedGridHitInfo CalcHitInfo(Point point)
        {
            var info = new BandedGridHitInfo();
            FillHitInfo(info, point);
            return info;
        }

        protected override IEnumerable<GridColumn> GetShownColumns()
        {
            var shown = new List<GridColumn>();
            AddShownColumns(Bands, shown);
            return shown;
        }

        protected override int GetBandPanelHeight()
        {
            if (!OptionsView.ShowBands)
            {
                return 0;
            }
            return GetDepth(Bands) * LevelHeight;
        }

        protected override int MeasureHeader(GridColumn column)
        {
            var band = (column as BandedGridColumn)?.OwnerBand;
            int width = base.MeasureHeader(column);
            // A band over a single column needs its caption to fit that column.
            if (band != null && OptionsView.ShowBands && Columns.Count(x => x.Visible && (x as BandedGridColumn)?.OwnerBand == band) == 1)
            {
                width = Math.Max(width, TextRenderer.MeasureText(band.Caption ?? "", HeaderFont(band)).Width + 12);
            }
            return width;
        }

        /// <summary>
        /// Band headers are only drawn here: OptionsBand and the band moving and resizing options
        /// are not read, so bands cannot be dragged or resized as they can in DevExpress.
        /// </summary>
        protected override void DrawBands(Graphics graphics)
        {
            DrawBands(graphics, Bands, 0, GetBandPanelHeight());
        }

        private int LevelHeight => (Appearance.HeaderPanel.Font ?? SystemFonts.DefaultFont).Height + 10;

        private Font HeaderFont(GridBand band)
        {
            var appearance = Appearance.HeaderPanel.Combine(band.AppearanceHeader);
            return appearance.Options.UseFont && appearance.Font != null ? appearance.Font : SystemFonts.DefaultFont;
        }

        private void AddShownColumns(IEnumerable<GridBand> bands, List<GridColumn> shown)
        {
            foreach (var band in bands)
            {
                if (!band.IsShown)
                {
                    continue;
                }
                AddShownColumns(band.Children, shown);
                shown.AddRange(Columns.Where(x => x.Visible && (x as BandedGridColumn)?.OwnerBand == band));
            }
        }

        private static int GetDepth(IEnumerable<GridBand> bands)
        {
            int depth = 0;
            foreach (var band in bands)
            {
                if (band.IsShown)
                {
                    depth = Math.Max(depth, 1 + GetDepth(band.Children));
                }
            }
            return depth;
        }

        /// <summary>The span of the band's shown columns in the table, empty when none shows.</summary>
        private Rectangle GetBandSpan(GridBand band)
        {
            var table = Table;
            var span = Rectangle.Empty;
            foreach (DataGridViewColumn tableColumn in table.Columns)
            {
                var column = tableColumn.Tag as BandedGridColumn;
                if (column == null || !IsUnder(column.OwnerBand, band))
                {
                    continue;
                }
                var rectangle = table.GetColumnDisplayRectangle(tableColumn.Index, false);
                if (rectangle.Width > 0)
                {
                    span = span.IsEmpty ? rectangle : Rectangle.Union(span, rectangle);
                }
            }
            return span;
        }

        private static bool IsUnder(GridBand band, GridBand ancestor)
        {
            for (var current = band; current != null; current = current.ParentBand)
            {
                if (current == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        private void DrawBands(Graphics graphics, IEnumerable<GridBand> bands, int top, int bottom)
        {
            var table = Table;
            if (table == null)
            {
                return;
            }
            foreach (var band in bands)
            {
                if (!band.IsShown)
                {
                    continue;
                }
                var span = GetBandSpan(band);
                if (span.IsEmpty)
                {
                    continue;
                }
                bool hasChildren = band.Children.Any(x => x.IsShown);
                var bounds = new Rectangle(span.Left + table.Left, top, span.Width, hasChildren ? LevelHeight : bottom - top);
                var appearance = Appearance.HeaderPanel.Combine(band.AppearanceHeader);
                var e = new BandHeaderCustomDrawEventArgs(band, graphics, bounds, appearance);
                CustomDrawBandHeader?.Invoke(this, e);
                if (!e.Handled)
                {
                    graphics.FillRectangle(SystemBrushes.Control, bounds);
                    graphics.DrawRectangle(SystemPens.ControlDark, new Rectangle(bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1));
                    DrawText(graphics, bounds, band.Caption ?? "", appearance);
                }
                if (hasChildren)
                {
                    DrawBands(graphics, band.Children, top + LevelHeight, bottom);
                }
            }
        }
    }
}
