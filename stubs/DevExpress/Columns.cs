// Stand-in for DevExpress.XtraGrid columns and bands (DevExpress grid): a column shows one property
// of the row objects; bands group columns under two-level headers.
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public OptionsColumn()
        {
            AllowEdit = true;
            AllowFocus = true;
            AllowMove = true;
            AllowSize = true;
            AllowShowHide = true;
        }

        public bool AllowEdit { get; set; }

        public bool AllowFocus { get; set; }

        /// <summary>
        /// Starts at True (this stub's enum zero value) but at Default in DevExpress, as do
        /// AllowMerge and AllowSort.
        /// </summary>
        public DefaultBoolean AllowGroup { get; set; }

        /// <summary>
        /// Starts false here but true in DevExpress.
        /// </summary>
        public bool AllowIncrementalSearch { get; set; }

        public DefaultBoolean AllowMerge { get; set; }

        public bool AllowMove { get; set; }

        public bool AllowSize { get; set; }

        public bool AllowShowHide { get; set; }

        public DefaultBoolean AllowSort { get; set; }

        public bool ReadOnly { get; set; }
    }

    public class GridColumn
    {
        public GridColumn()
        {
            AppearanceCell = new AppearanceObject();
            AppearanceHeader = new AppearanceObject();
            OptionsColumn = new OptionsColumn();
            Width = 75;
        }

        public string Caption { get; set; }

        public RepositoryItem ColumnEdit { get; set; }

        /// <summary>The name of the row object's property shown in the column.</summary>
        public string FieldName { get; set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        public bool Visible { get; set; }

        public int Width { get; set; }

        public AppearanceObject AppearanceCell { get; }

        public AppearanceObject AppearanceHeader { get; }

        public OptionsColumn OptionsColumn { get; }
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>
    /// All four options start false here but true in DevExpress, and nothing in this stub reads
    /// them.
    /// </summary>
    public class OptionsBand
    {
        public bool AllowHotTrack { get; set; }

        public bool AllowMove { get; set; }

        public bool AllowPress { get; set; }

        public bool AllowSize { get; set; }
    }

    /// <summary>A header over its child bands or, for a band without children, its columns.</summary>
    public class GridBand
    {
        public GridBand()
        {
            AppearanceHeader = new AppearanceObject();
            OptionsBand = new OptionsBand();
            Children = new GridBandCollection(this);
            Visible = true;
            Width = 75;
        }

        public string Caption { get; set; }

        public int Width { get; set; }

        public bool Visible { get; set; }

        public AppearanceObject AppearanceHeader { get; }

        public OptionsBand OptionsBand { get; }

        public GridBandCollection Children { get; }

        public GridBand ParentBand { get; internal set; }

        /// <summary>Shown only when it and every band above it are visible.</summary>
        internal bool IsShown => Visible && (ParentBand == null || ParentBand.IsShown);
    }

    public class GridBandCollection : List<GridBand>
    {
        private readonly GridBand _owner;

        public GridBandCollection(GridBand owner)
        {
            _owner = owner;
        }

        public new void Add(GridBand band)
        {
            band.ParentBand = _owner;
            base.Add(band);
        }

        public new void AddRange(IEnumerable<GridBand> bands)
        {
            foreach (var band in bands)
            {
                Add(band);
            }
        }
    }

    public class BandedGridColumn : GridColumn
    {
        /// <summary>The band the column stands under.</summary>
        public GridBand OwnerBand { get; set; }
    }
}
