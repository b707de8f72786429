// Stand-in for DevExpress.XtraGrid.GridControl (the DevExpress WinForms grid): a control that
// shows its MainView's rows from DataSource in a Windows Forms DataGridView, with a header strip
// above it on which the view draws its bands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private object _dataSource;
        private IBindingList _bindingList;
        private BaseView _mainView;

        public GridControl()
        {
            RepositoryItems = new RepositoryItemCollection();
            ViewCollection = new ViewRepositoryCollection();
            Table = new GridTable { Dock = DockStyle.Fill };
            BandPanel = new HeaderStrip { Dock = DockStyle.Top, Height = 0 };
            // The strip is docked first, so the table fills what is left below it.
            Controls.Add(Table);
            Controls.Add(BandPanel);
        }

        public RepositoryItemCollection RepositoryItems { get; }

        public ViewRepositoryCollection ViewCollection { get; }

        public BaseView MainView
        {
            get => _mainView;
            set
            {
                if (_mainView == value)
                {
                    return;
                }
                (_mainView as GridView)?.Detach();
                _mainView = value;
                if (value != null)
                {
                    value.GridControl = this;
                    (value as GridView)?.Attach();
                }
            }
        }

        /// <summary>
        /// A list, or a list source, of row objects; an <see cref="IBindingList"/> is followed as it
        /// changes.
        /// </summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_bindingList != null)
                {
                    _bindingList.ListChanged -= BindingList_ListChanged;
                }
                _dataSource = value;
                _bindingList = List as IBindingList;
                if (_bindingList != null)
                {
                    _bindingList.ListChanged += BindingList_ListChanged;
                }
                RefreshDataSource();
            }
        }

        internal IList List => _dataSource is IListSource listSource ? listSource.GetList() : _dataSource as IList;

        internal DataGridView Table { get; }

        internal Control BandPanel { get; }

        public void RefreshDataSource()
        {
            (MainView as GridView)?.RefreshData();
        }

        /// <summary>
        /// Empty in this stub, so settings made before EndInit take effect at once, whereas
        /// DevExpress holds back layout updates until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            RefreshDataSource();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _bindingList != null)
            {
                _bindingList.ListChanged -= BindingList_ListChanged;
                _bindingList = null;
            }
            base.Dispose(disposing);
        }

        private void BindingList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => BindingList_ListChanged(sender, e)));
                return;
            }
            var view = MainView as GridView;
            if (view == null)
            {
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                view.RefreshListRow(e.NewIndex);
            }
            else
            {
                view.RefreshData();
            }
        }

        private sealed class GridTable : DataGridView
        {
            public GridTable()
            {
                DoubleBuffered = true;
            }
        }

        private sealed class HeaderStrip : Control
        {
            public HeaderStrip()
            {
                DoubleBuffered = true;
                ResizeRedraw = true;
            }
        }
    }

    public class ViewRepositoryCollection : List<BaseView>
    {
    }
}
