/*
 * Shows a read-only banded grid of GPU items. Its columns are name, status, decode H.264 and
 * H.265, encode H.264, H.265 and optional AV1, and test, and which of them show follows the Mode
 * flags. Each column carries a TableMode mask in its Tag, and setting Mode reruns UpdateColumns.
 * That shows a column only when its mask holds every bit of the current mode, then hides bands
 * that would be empty. BindViewModel feeds the grid from GpuTable.ItemsSource and refreshes and
 * re-fits columns on each Refreshed event. Clicks on check-box cells toggle request flags on the
 * item and call Update, while grid events supply status text, progress bars, disabled check boxes
 * and a hot-track row color.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Garvanex.Controls.Controls;
using Garvanex.Controls.Helpers.Ui;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Wizards.Properties;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    public partial class GpuTableView : GarvanexXtraView
    {
        /// <summary>
        /// Bit flags, so one column Tag can list every mode that column appears in;
        /// SetColumnVisibility tests a column against the current mode with HasFlag.
        /// </summary>
        [Flags]
        public enum TableMode
        {
            /// <summary>
            /// HasFlag(None) is true for every mask, so in this mode all tagged columns show; it is
            /// also the starting value of _mode.
            /// </summary>
            None = 0,

            View = 1,

            Status = 2,

            Test = 4,

            /// <summary>
            /// TestProgress swaps the status text column for the progress column and draws the test
            /// check boxes disabled.
            /// </summary>
            TestProgress = 8
        }

        /// <summary>
        /// Shared editors, registered in the grid's RepositoryItems by ConfigureGrid and reused by
        /// many columns.
        /// </summary>
        private readonly RepositoryItemCheckEdit _checkEdit;

        /// <summary>
        /// Progress bar with 4-pixel top and bottom padding and a title; CustomRowCellEdit uses it
        /// in the progress column only while the item's test status is Testing.
        /// </summary>
        private readonly RepositoryItemProgressBar _progressEdit;

        private readonly RepositoryItemTextEdit _textEdit;

        private const string Av1Caption = "AV1";

        /// <summary>
        /// Designer container, disposed in Dispose when set.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Shares the status band with _statusColumn; their masks keep them apart in each single
        /// non-None mode, so only one of the two shows.
        /// </summary>
        private BandedGridColumn _progressColumn;

        private BandedGridColumn _statusColumn;

        private GridBand _decodingBand;

        private GridBand _decodingH264Band;

        private GridBand _decodingH265Band;

        private GridBand _encodingBand;

        private GridBand _encodingH264Band;

        private GridBand _encodingH265Band;

        /// <summary>
        /// Created only when AV1 encoding is enabled; stays null otherwise.
        /// </summary>
        private GridBand _encodingAv1Band;

        private GridControl _grid;

        private BandedGridView _gridView;

        /// <summary>
        /// Bound view model; null before BindViewModel and after UnbindViewModel, which is why the
        /// row filter checks it.
        /// </summary>
        private GpuTable _gpuTable;

        /// <summary>
        /// Row under the mouse, or int.MinValue when no data row is hot-tracked.
        /// </summary>
        private int _hotTrackRowHandle;

        /// <summary>
        /// Color.Empty unless the grid style supplies a hot-track color.
        /// </summary>
        private Color _hotTrackBackColor;

        /// <summary>
        /// Holds None until Mode is set.
        /// </summary>
        private TableMode _mode;

        private GridBand _statusBand;

        private GridBand _testBand;

        private BandedGridColumn _testColumn;

        public GpuTableView()
        {
            _checkEdit = new RepositoryItemCheckEdit();
            _progressEdit = new RepositoryItemProgressBar
            {
                ProgressPadding = new System.Windows.Forms.Padding(0, 4, 0, 4),
                ShowTitle = true
            };
            _textEdit = new RepositoryItemTextEdit();
            _hotTrackRowHandle = int.MinValue;
            _hotTrackBackColor = Color.Empty;
            // InitializeComponent must come before ConfigureGrid and CreateBandsAndColumns,
            // because it creates _grid and _gridView, which they use.
            InitializeComponent();
            base.ViewModelType = typeof(GpuTable);
            ConfigureGrid();
            CreateBandsAndColumns();
            _gridView.RowCellClick += _gridView_RowCellClick;
            _gridView.RowCellStyle += _gridView_RowCellStyle;
            _gridView.CustomDrawCell += _gridView_CustomDrawCell;
            _gridView.CustomColumnDisplayText += _gridView_CustomColumnDisplayText;
            _gridView.CustomRowCellEdit += _gridView_CustomRowCellEdit;
            _gridView.CustomRowFilter += _gridView_CustomRowFilter;
            _gridView.CustomDrawBandHeader += _gridView_CustomDrawBandHeader;
            _gridView.MouseLeave += _gridView_MouseLeave;
            _gridView.MouseMove += _gridView_MouseMove;
            _gridView.MouseWheel += _gridView_MouseWheel;
            // Runs last so the columns exist. With _mode still None every tagged column is
            // visible, yet the codec bands stay hidden because they need exactly View or Status.
            UpdateColumns();
        }

        public TableMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                // UpdateColumns runs only when SetField returns true.
                if (PropertyChangedNotifier.SetField(ref _mode, value))
                {
                    UpdateColumns();
                }
            }
        }

        protected override void BindViewModel()
        {
            // The cast relies on ViewModel being a GpuTable, as ViewModelType declares. Columns
            // are fitted after the data source is set, so the widths reflect the rows.
            _gpuTable = (GpuTable)base.ViewModel;
            _gpuTable.Refreshed += GpuTable_Refreshed;
            _grid.DataSource = _gpuTable.ItemsSource;
            BestFitColumns();
        }

        /// <summary>
        /// Unsubscribes before dropping the reference, so later Refreshed events on the old table
        /// no longer touch this grid; works when nothing was bound, since _gpuTable is checked for
        /// null.
        /// </summary>
        protected override void UnbindViewModel()
        {
            if (_gpuTable != null)
            {
                _gpuTable.Refreshed -= GpuTable_Refreshed;
            }
            _grid.DataSource = null;
            _gpuTable = null;
        }

        /// <summary>
        /// Passes null format and provider to the shared enum display-name formatter; a null result
        /// becomes an empty string.
        /// </summary>
        private static string FormatEnum(object value)
        {
            return ((ICustomFormatter)Garvanex.Controls.UiGlobals.FormaterCollection.EnumDisplayNameFormatter).Format(null, value, null) ?? string.Empty;
        }

        /// <summary>
        /// Example: Testing with progress 40 fills the Testing format resource with 40; any other
        /// status shows its enum display name and ignores progress.
        /// </summary>
        private static string FormatStatus(GpuStatus status, int progress)
        {
            if (status == GpuStatus.Testing)
            {
                return string.Format(Resources.HardwareWizardViewModel_Test_Testing_Format, progress);
            }
            return FormatEnum(status);
        }

        /// <summary>
        /// Matches the encoding field names used by CreateBandsAndColumns, AV1 included whether or
        /// not that column exists.
        /// </summary>
        private static bool IsEncodingColumn(string fieldName)
        {
            return fieldName == "IsEncodingH264" || fieldName == "IsEncodingH265" || fieldName == "IsEncodingAv1";
        }

        /// <summary>
        /// Returns false for any field that is not one of the three encoding fields.
        /// </summary>
        private static bool CanEncode(GpuTableItem item, string fieldName)
        {
            if (fieldName == "IsEncodingH264")
            {
                return item.CanEncodeH264;
            }
            if (fieldName == "IsEncodingH265")
            {
                return item.CanEncodeH265;
            }
            return fieldName == "IsEncodingAv1" && item.CanEncodeAv1;
        }

        /// <summary>
        /// An empty color means nothing has been layered yet, so the added color is used as is.
        /// Otherwise the two are blended at 0.3 and darkened by 0.05, so each extra layer in
        /// RowCellStyle both mixes and darkens the result.
        /// </summary>
        private static Color BlendBackColor(Color color, Color add)
        {
            if (!color.IsEmpty)
            {
                return ColorTools.ChangeColorBrightness(ColorTools.Blend(color, add, 0.3f), -0.05f);
            }
            return add;
        }

        /// <summary>
        /// Falls back to SystemColors.Window when the appearance sets no back color.
        /// </summary>
        private static Color GetBackColor(AppearanceObject appearance)
        {
            if (!appearance.BackColor.IsEmpty)
            {
                return appearance.BackColor;
            }
            return SystemColors.Window;
        }

        /// <summary>
        /// The column is added to the view first, then given its owner band.
        /// </summary>
        private void AddColumn(BandedGridColumn column, GridBand band)
        {
            _gridView.Columns.Add(column);
            column.OwnerBand = band;
        }

        private void BestFitColumns()
        {
            _gridView.BestFitColumns();
        }

        /// <summary>
        /// Band headers take the grid style font and color when present and are centered; they can
        /// be resized but not moved, pressed or hot-tracked.
        /// </summary>
        private void ConfigureBand(GridBand band)
        {
            Garvanex.Controls.Helpers.GridStyle gridStyle = ControlStyles.GridStyle;
            if (gridStyle.HeaderFont != null)
            {
                band.AppearanceHeader.Font = gridStyle.HeaderFont;
                band.AppearanceHeader.Options.UseFont = true;
            }
            if (gridStyle.HeadersForeColor.HasValue)
            {
                band.AppearanceHeader.ForeColor = gridStyle.HeadersForeColor.Value;
                band.AppearanceHeader.Options.UseForeColor = true;
            }
            band.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            band.AppearanceHeader.Options.UseTextOptions = true;
            band.OptionsBand.AllowHotTrack = false;
            band.OptionsBand.AllowMove = false;
            band.OptionsBand.AllowPress = false;
            band.OptionsBand.AllowSize = true;
        }

        /// <summary>
        /// Cells are centered and the columns are read-only and unfocusable, with no sorting,
        /// grouping, merging, moving or hiding. Item values change only through RowCellClick, never
        /// through cell editing.
        /// </summary>
        private void ConfigureColumn(BandedGridColumn column)
        {
            Garvanex.Controls.Helpers.GridStyle gridStyle = ControlStyles.GridStyle;
            column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            column.AppearanceCell.Options.UseTextOptions = true;
            if (gridStyle.HeaderFont != null)
            {
                column.AppearanceHeader.Font = gridStyle.HeaderFont;
                column.AppearanceHeader.Options.UseFont = true;
            }
            if (gridStyle.HeadersForeColor.HasValue)
            {
                column.AppearanceHeader.ForeColor = gridStyle.HeadersForeColor.Value;
                column.AppearanceHeader.Options.UseForeColor = true;
            }
            column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            column.AppearanceHeader.Options.UseTextOptions = true;
            column.OptionsColumn.AllowEdit = false;
            column.OptionsColumn.AllowFocus = false;
            column.OptionsColumn.AllowGroup = DefaultBoolean.False;
            column.OptionsColumn.AllowIncrementalSearch = false;
            column.OptionsColumn.AllowMerge = DefaultBoolean.False;
            column.OptionsColumn.AllowMove = false;
            column.OptionsColumn.AllowSize = true;
            column.OptionsColumn.AllowShowHide = false;
            column.OptionsColumn.AllowSort = DefaultBoolean.False;
            column.OptionsColumn.ReadOnly = true;
        }

        private void ConfigureGrid()
        {
            Garvanex.Controls.Helpers.GridStyle gridStyle = ControlStyles.GridStyle;
            // Registers the three shared editors with the grid so columns and CustomRowCellEdit
            // can use them; each optional style setting below is applied only when the style
            // provides it.
            _grid.RepositoryItems.AddRange(new RepositoryItem[3] { _checkEdit, _progressEdit, _textEdit });
            if (gridStyle.FocusedRowBackColor.HasValue)
            {
                _gridView.Appearance.FocusedRow.BackColor = gridStyle.FocusedRowBackColor.Value;
                _gridView.Appearance.FocusedRow.Options.UseBackColor = true;
            }
            if (gridStyle.HeaderFont != null)
            {
                _gridView.Appearance.HeaderPanel.Font = gridStyle.HeaderFont;
                _gridView.Appearance.HeaderPanel.Options.UseFont = true;
            }
            if (gridStyle.HeadersForeColor.HasValue)
            {
                _gridView.Appearance.HeaderPanel.ForeColor = gridStyle.HeadersForeColor.Value;
                _gridView.Appearance.HeaderPanel.Options.UseForeColor = true;
            }
            if (gridStyle.HideSelectionRowBackColor.HasValue)
            {
                _gridView.Appearance.HideSelectionRow.BackColor = gridStyle.HideSelectionRowBackColor.Value;
                _gridView.Appearance.HideSelectionRow.Options.UseBackColor = true;
            }
            if (gridStyle.HotTrackBackColor.HasValue)
            {
                // Stored in a field rather than set on an appearance, because RowCellStyle paints
                // the hot-track color itself.
                _hotTrackBackColor = gridStyle.HotTrackBackColor.Value;
            }
            if (gridStyle.RowFont != null)
            {
                _gridView.Appearance.Row.Font = gridStyle.RowFont;
                _gridView.Appearance.Row.Options.UseFont = true;
            }
            if (gridStyle.SelectedRowBackColor.HasValue)
            {
                _gridView.Appearance.SelectedRow.BackColor = gridStyle.SelectedRowBackColor.Value;
                _gridView.Appearance.SelectedRow.Options.UseBackColor = true;
            }
            _gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            _gridView.FocusRectStyle = DrawFocusRectStyle.None;
            if (gridStyle.RowHeight.HasValue)
            {
                _gridView.RowHeight = gridStyle.RowHeight.Value;
            }
            // Makes the view read-only with menus, find panel, filtering and grouping off; only
            // band headers show, column headers are hidden, and selection is single-row.
            _gridView.OptionsBehavior.Editable = false;
            _gridView.OptionsBehavior.ReadOnly = true;
            _gridView.OptionsCustomization.AllowBandMoving = false;
            _gridView.OptionsCustomization.AllowBandResizing = true;
            _gridView.OptionsCustomization.AllowColumnMoving = false;
            _gridView.OptionsCustomization.AllowColumnResizing = true;
            _gridView.OptionsCustomization.AllowFilter = false;
            _gridView.OptionsCustomization.AllowGroup = false;
            _gridView.OptionsCustomization.AllowQuickHideColumns = false;
            _gridView.OptionsDetail.EnableMasterViewMode = false;
            _gridView.OptionsFilter.AllowFilterEditor = false;
            _gridView.OptionsFind.AllowFindPanel = false;
            _gridView.OptionsMenu.EnableColumnMenu = false;
            _gridView.OptionsMenu.EnableFooterMenu = false;
            _gridView.OptionsMenu.EnableGroupPanelMenu = false;
            _gridView.OptionsMenu.ShowSplitItem = false;
            _gridView.OptionsNavigation.UseTabKey = false;
            _gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            _gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
            _gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            _gridView.OptionsSelection.MultiSelect = false;
            _gridView.OptionsView.ColumnAutoWidth = true;
            _gridView.OptionsView.ShowBands = true;
            _gridView.OptionsView.ShowColumnHeaders = false;
            _gridView.OptionsView.ShowGroupExpandCollapseButtons = false;
            _gridView.OptionsView.ShowGroupPanel = false;
            _gridView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
            _gridView.OptionsView.ShowIndicator = false;
            _gridView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
        }

        /// <summary>
        /// Each band gets the shared header styling from ConfigureBand.
        /// </summary>
        private GridBand CreateBand(string caption, int width)
        {
            GridBand gridBand = new GridBand
            {
                Caption = caption,
                Width = width
            };
            ConfigureBand(gridBand);
            return gridBand;
        }

        /// <summary>
        /// The mode mask goes into Tag, where SetColumnVisibility reads it back; Name is "column"
        /// plus the field name, e.g. columnIsTesting.
        /// </summary>
        private BandedGridColumn CreateColumn(string caption, int width, string fieldName, RepositoryItem editor, TableMode mode)
        {
            BandedGridColumn column = new BandedGridColumn
            {
                Caption = caption,
                ColumnEdit = editor,
                FieldName = fieldName,
                Name = "column" + fieldName,
                Tag = mode,
                Visible = true,
                Width = width
            };
            ConfigureColumn(column);
            return column;
        }

        /// <summary>
        /// Builds five top-level bands and places H.264 and H.265 sub-bands under both decode and
        /// encode, plus an AV1 sub-band under encode when that feature is on. Band captions are
        /// upper-cased resource strings.
        /// </summary>
        private void CreateBandsAndColumns()
        {
            bool av1EncodingEnabled = HardwareWizardFeatures.Av1EncodingEnabled;
            GridBand gpuBand = CreateBand(Resources.Table_GPU_Column.ToUpper(), 200);
            _statusBand = CreateBand(Resources.Table_Status_Column.ToUpper(), 100);
            _decodingBand = CreateBand(Resources.Table_Decode_Column.ToUpper(), 200);
            _decodingH264Band = CreateBand(Resources.Table_H264_Column.ToUpper(), 100);
            _decodingH265Band = CreateBand(Resources.Table_H265_Column.ToUpper(), 100);
            // Encode band width matches its children: three 100-wide sub-bands give 300, two give
            // 200.
            _encodingBand = CreateBand(Resources.Table_Encode_Column.ToUpper(), av1EncodingEnabled ? 300 : 200);
            _encodingH264Band = CreateBand(Resources.Table_H264_Column.ToUpper(), 100);
            _encodingH265Band = CreateBand(Resources.Table_H265_Column.ToUpper(), 100);
            _testBand = CreateBand(Resources.Table_Test_Column.ToUpper(), 100);
            _gridView.Bands.AddRange(new GridBand[5] { gpuBand, _statusBand, _decodingBand, _encodingBand, _testBand });
            _decodingBand.Children.AddRange(new GridBand[2] { _decodingH264Band, _decodingH265Band });
            _encodingBand.Children.AddRange(new GridBand[2] { _encodingH264Band, _encodingH265Band });
            if (av1EncodingEnabled)
            {
                _encodingAv1Band = CreateBand(Av1Caption, 100);
                _encodingBand.Children.Add(_encodingAv1Band);
            }
            // Name shows in every mode, and status text in View, Status and Test. Progress shows
            // only in TestProgress, codec check boxes in View and Status, and the test check box
            // in Test and TestProgress.
            BandedGridColumn nameColumn = CreateColumn(Resources.Table_GPU_Column, 200, "Name", _textEdit, TableMode.View | TableMode.Status | TableMode.Test | TableMode.TestProgress);
            _statusColumn = CreateColumn(Resources.Table_Status_Column, 100, "Status", _textEdit, TableMode.View | TableMode.Status | TableMode.Test);
            // Uses the same caption as the status column and, below, the same band.
            _progressColumn = CreateColumn(Resources.Table_Status_Column, 100, "TestProgress", _progressEdit, TableMode.TestProgress);
            BandedGridColumn decodingH264Column = CreateColumn(Resources.Table_H264_Column, 100, "IsDecoding", _checkEdit, TableMode.View | TableMode.Status);
            BandedGridColumn decodingH265Column = CreateColumn(Resources.Table_H265_Column, 100, "IsDecodingH265", _checkEdit, TableMode.View | TableMode.Status);
            BandedGridColumn encodingH264Column = CreateColumn(Resources.Table_H264_Column, 100, "IsEncodingH264", _checkEdit, TableMode.View | TableMode.Status);
            BandedGridColumn encodingH265Column = CreateColumn(Resources.Table_H265_Column, 100, "IsEncodingH265", _checkEdit, TableMode.View | TableMode.Status);
            _testColumn = CreateColumn(Resources.Table_Test_Column, 100, "IsTesting", _checkEdit, TableMode.Test | TableMode.TestProgress);
            // Only the name column is left-aligned; ConfigureColumn centers the others.
            nameColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            AddColumn(nameColumn, gpuBand);
            AddColumn(_statusColumn, _statusBand);
            AddColumn(_progressColumn, _statusBand);
            AddColumn(decodingH264Column, _decodingH264Band);
            AddColumn(decodingH265Column, _decodingH265Band);
            AddColumn(encodingH264Column, _encodingH264Band);
            AddColumn(encodingH265Column, _encodingH265Band);
            if (av1EncodingEnabled)
            {
                BandedGridColumn encodingAv1Column = CreateColumn(Av1Caption, 100, "IsEncodingAv1", _checkEdit, TableMode.View | TableMode.Status);
                AddColumn(encodingAv1Column, _encodingAv1Band);
            }
            AddColumn(_testColumn, _testBand);
        }

        /// <summary>
        /// Acts only on check-box cells. Forcing the Disabled state and recalculating the view info
        /// with the cell's Graphics makes the grid's normal paint of this cell, which is left
        /// unhandled, draw a greyed box.
        /// </summary>
        private void DrawDisabledCheckBox(RowCellCustomDrawEventArgs e)
        {
            if (!(e.Cell is GridCellInfo gridCellInfo) || !(gridCellInfo.ViewInfo is CheckEditViewInfo checkEditViewInfo))
            {
                return;
            }
            checkEditViewInfo.AllowOverridedState = true;
            checkEditViewInfo.OverridedState = DevExpress.Utils.Drawing.ObjectState.Disabled;
            checkEditViewInfo.CalcViewInfo(e.Graphics);
        }

        /// <summary>
        /// Null when the row at the handle is not a GpuTableItem.
        /// </summary>
        private GpuTableItem GetItem(int rowHandle)
        {
            return _gridView.GetRow(rowHandle) as GpuTableItem;
        }

        private bool IsDataRowHotTracked(int rowHandle)
        {
            return _hotTrackRowHandle == rowHandle;
        }

        /// <summary>
        /// An unchanged handle does nothing; otherwise both the old and the new row are refreshed
        /// so RowCellStyle repaints the row losing and the row gaining the hot-track color.
        /// </summary>
        private void SetHotTrackRowHandle(int rowHandle)
        {
            if (_hotTrackRowHandle == rowHandle)
            {
                return;
            }
            int hotTrackRowHandle = _hotTrackRowHandle;
            _hotTrackRowHandle = rowHandle;
            _gridView.RefreshRow(hotTrackRowHandle);
            _gridView.RefreshRow(_hotTrackRowHandle);
        }

        /// <summary>
        /// Re-reads the data source and refits columns whenever the table reports a refresh.
        /// </summary>
        private void GpuTable_Refreshed(object sender, EventArgs e)
        {
            _grid.RefreshDataSource();
            BestFitColumns();
        }

        /// <summary>
        /// Columns without a Tag keep their visibility. Example: in Test mode (4), the name mask
        /// 15, the status mask 7 and the test mask 12 contain 4 and show, while the progress mask 8
        /// and the codec masks 3 do not.
        /// </summary>
        private void SetColumnVisibility()
        {
            foreach (BandedGridColumn column in _gridView.Columns)
            {
                if (column.Tag != null)
                {
                    TableMode tableMode = (TableMode)column.Tag;
                    column.Visible = tableMode.HasFlag(_mode);
                }
            }
        }

        /// <summary>
        /// Must run after SetColumnVisibility because it reads column visibility. Codec bands show
        /// only for exactly View or Status, so None or combined modes hide them even when their
        /// columns are visible.
        /// </summary>
        private void UpdateBands()
        {
            bool showCodecBands = _mode == TableMode.Status || _mode == TableMode.View;
            _statusBand.Visible = _statusColumn.Visible || _progressColumn.Visible;
            _decodingBand.Visible = showCodecBands;
            _encodingBand.Visible = showCodecBands;
            _testBand.Visible = _testColumn.Visible;
        }

        /// <summary>
        /// Skips work until columns exist. BeginUpdate and EndUpdate batch the changes into one
        /// repaint, and finally keeps the update lock balanced if a step throws.
        /// </summary>
        private void UpdateColumns()
        {
            if (_gridView.Columns.Count == 0)
            {
                return;
            }
            _gridView.BeginUpdate();
            try
            {
                SetColumnVisibility();
                UpdateBands();
            }
            finally
            {
                _gridView.EndUpdate();
            }
        }

        /// <summary>
        /// ListSourceRowIndex is turned into a row handle to fetch the item. The status column
        /// formats Status with TestProgress, and the progress column gets text only in TestProgress
        /// mode, preferring a non-empty StatusText over the formatted TestStatus.
        /// </summary>
        private void _gridView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (!(_gridView.GetRow(_gridView.GetRowHandle(e.ListSourceRowIndex)) is GpuTableItem gpuTableItem))
            {
                return;
            }
            if (e.Column == _statusColumn)
            {
                e.DisplayText = FormatStatus(gpuTableItem.Status, gpuTableItem.TestProgress);
            }
            else if (e.Column == _progressColumn && _mode == TableMode.TestProgress)
            {
                e.DisplayText = (string.IsNullOrEmpty(gpuTableItem.StatusText) ? FormatStatus(gpuTableItem.TestStatus, gpuTableItem.TestProgress) : gpuTableItem.StatusText);
            }
        }

        /// <summary>
        /// Builds the row color in layers: selection first, then focus or hot track. Here
        /// MultiSelect is off, so the focused row counts as selected, and
        /// EnableAppearanceHideSelection is off, so that row takes SelectedRow's color.
        /// </summary>
        private void _gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (!_gridView.IsDataRow(e.RowHandle))
            {
                return;
            }
            Color color = Color.Empty;
            bool isFocusedRow = _gridView.FocusedRowHandle == e.RowHandle;
            if (_gridView.IsRowSelected(e.RowHandle) || (!_gridView.OptionsSelection.MultiSelect && isFocusedRow))
            {
                if (_gridView.IsFocusedView || !_gridView.OptionsSelection.EnableAppearanceHideSelection)
                {
                    color = BlendBackColor(color, _gridView.Appearance.SelectedRow.BackColor);
                }
                else if (_gridView.OptionsSelection.EnableAppearanceHideSelection)
                {
                    color = BlendBackColor(color, _gridView.Appearance.HideSelectionRow.BackColor);
                }
            }
            // Hot tracking applies only to rows not receiving focused-row color. Example: a
            // focused row starts with SelectedRow's color, then FocusedRow's color is blended in
            // and darkened; a plain hovered row gets the hot-track color alone.
            if (isFocusedRow && _gridView.OptionsSelection.EnableAppearanceFocusedRow)
            {
                color = BlendBackColor(color, _gridView.Appearance.FocusedRow.BackColor);
            }
            else if (IsDataRowHotTracked(e.RowHandle))
            {
                color = BlendBackColor(color, _hotTrackBackColor);
            }
            if (!color.IsEmpty)
            {
                // Alpha is stripped before the color becomes the cell background; rows that
                // received no layer keep their default look.
                e.Appearance.BackColor = ColorTools.RemoveAlpha(color);
                e.Appearance.Options.UseBackColor = true;
            }
        }

        /// <summary>
        /// Checks the live cursor position, mapped to grid client coordinates, and clears hot
        /// tracking only if the cursor is no longer over a row cell.
        /// </summary>
        private void _gridView_MouseLeave(object sender, EventArgs e)
        {
            Point pos = _grid.PointToClient(System.Windows.Forms.Control.MousePosition);
            if (!_gridView.CalcHitInfo(pos).InRowCell)
            {
                SetHotTrackRowHandle(int.MinValue);
            }
        }

        /// <summary>
        /// Hot-tracks the data row under the cursor; headers, empty space and non-data rows clear
        /// it.
        /// </summary>
        private void _gridView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            BandedGridHitInfo bandedGridHitInfo = _gridView.CalcHitInfo(new Point(e.X, e.Y));
            int hotTrackRowHandle = ((!bandedGridHitInfo.InRowCell || !_gridView.IsDataRow(bandedGridHitInfo.RowHandle)) ? int.MinValue : bandedGridHitInfo.RowHandle);
            SetHotTrackRowHandle(hotTrackRowHandle);
        }

        /// <summary>
        /// Scrolling moves rows under a still cursor, so hot tracking is cleared until the next
        /// mouse move.
        /// </summary>
        private void _gridView_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetHotTrackRowHandle(int.MinValue);
        }

        /// <summary>
        /// Greys check boxes the item cannot use. Decode and encode boxes grey when the capability
        /// is missing or the mode is View, and the test box greys in TestProgress mode, when the
        /// item cannot be tested, or when testing is forced.
        /// </summary>
        private void _gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            GpuTableItem item = GetItem(e.RowHandle);
            if (item == null)
            {
                return;
            }
            if (e.Column.FieldName == "IsDecoding")
            {
                if (!item.CanDecode || Mode == TableMode.View)
                {
                    DrawDisabledCheckBox(e);
                }
            }
            else if (e.Column.FieldName == "IsDecodingH265")
            {
                if (!item.CanDecodeH265 || Mode == TableMode.View)
                {
                    DrawDisabledCheckBox(e);
                }
            }
            else if (e.Column.FieldName == "IsTesting")
            {
                if (_mode == TableMode.TestProgress || !item.CanTest || item.IsForceTesting)
                {
                    DrawDisabledCheckBox(e);
                }
            }
            else if (IsEncodingColumn(e.Column.FieldName) && (!CanEncode(item, e.Column.FieldName) || Mode == TableMode.View))
            {
                DrawDisabledCheckBox(e);
            }
        }

        /// <summary>
        /// In the progress column, rows whose test status is Testing get the progress bar; the
        /// others get the text editor, which shows the text set in CustomColumnDisplayText.
        /// </summary>
        private void _gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (!(GetItem(e.RowHandle) is GpuTableItem))
            {
                return;
            }
            if (e.Column == _progressColumn)
            {
                e.RepositoryItem = (GetItem(e.RowHandle).TestStatus == GpuStatus.Testing ? ((RepositoryItem)_progressEdit) : ((RepositoryItem)_textEdit));
            }
        }

        /// <summary>
        /// Rows the table reports invisible are hidden and marked handled; otherwise the grid's own
        /// filtering decides.
        /// </summary>
        private void _gridView_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            if (_gpuTable != null && !_gpuTable.GetIsItemVisible(e.ListSourceRow))
            {
                e.Visible = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clicks toggle request flags on the item. View mode and non-item rows return at once, as
        /// do any toggle the mode or the item's capabilities do not allow. Codec boxes respond only
        /// in Status mode and the test box only in Test mode.
        /// </summary>
        private void _gridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (Mode == TableMode.View || !(GetItem(e.RowHandle) is GpuTableItem item))
            {
                return;
            }
            if (e.Column.FieldName == "IsDecoding")
            {
                if (Mode != TableMode.Status || !item.CanDecode)
                {
                    return;
                }
                item.IsDecodingRequested = !item.IsDecodingRequested;
            }
            else if (e.Column.FieldName == "IsDecodingH265")
            {
                if (Mode != TableMode.Status || !item.CanDecodeH265)
                {
                    return;
                }
                // Clicking H.265 while decoding is off turns on both flags; with decoding on it
                // just toggles H.265. Example: both false gives both true; decoding true and H.265
                // true gives H.265 false.
                if (item.IsDecodingRequested)
                {
                    item.IsDecodingH265Requested = !item.IsDecodingH265Requested;
                }
                else
                {
                    item.IsDecodingRequested = true;
                    item.IsDecodingH265Requested = true;
                }
            }
            else if (e.Column.FieldName == "IsTesting")
            {
                if (Mode != TableMode.Test || !item.CanTest || item.IsForceTesting)
                {
                    return;
                }
                item.IsTestRequested = !item.IsTestRequested;
            }
            else if (e.Column.FieldName == "IsEncodingH264")
            {
                if (Mode != TableMode.Status || !item.CanEncodeH264)
                {
                    return;
                }
                item.IsEncodingH264Requested = !item.IsEncodingH264Requested;
            }
            else if (e.Column.FieldName == "IsEncodingH265")
            {
                if (Mode != TableMode.Status || !item.CanEncodeH265)
                {
                    return;
                }
                item.IsEncodingH265Requested = !item.IsEncodingH265Requested;
            }
            else
            {
                // Any other column, such as Name or Status, also returns here without calling
                // Update.
                if (!(e.Column.FieldName == "IsEncodingAv1") || Mode != TableMode.Status || !item.CanEncodeAv1)
                {
                    return;
                }
                item.IsEncodingAv1Requested = !item.IsEncodingAv1Requested;
            }
            // Update runs once after each accepted toggle.
            item.Update();
        }

        /// <summary>
        /// Disposes designer components only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid fills this control and uses _gridView as its main view.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new DevExpress.XtraGrid.GridControl();
            this._gridView = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridView();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Cursor = System.Windows.Forms.Cursors.Default;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.MainView = this._gridView;
            this._grid.Margin = new System.Windows.Forms.Padding(0);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(429, 182);
            this._grid.TabIndex = 0;
            this._grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView});
            // 
            // _gridView
            // 
            this._gridView.GridControl = this._grid;
            this._gridView.Name = "_gridView";
            // 
            // GpuTableView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._grid);
            this.Name = "GpuTableView";
            this.Size = new System.Drawing.Size(429, 182);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
