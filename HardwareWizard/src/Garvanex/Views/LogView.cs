/*
 * Keeps a log as a list of time-stamped lines, each with a severity, and shows it in a read-only
 * grid. LogViewModel stamps each line with the local time when AddLine is called and appends it to
 * a BindingList. LogView makes that list the grid's data source, so added lines appear as rows
 * without further code. At binding and after each added line the grid scrolls to its last row, and
 * cell formatting colours each row by the severity read from the same list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Utililities.Controls;

namespace Garvanex.Views
{
    /// <summary>
    /// One line of a log.
    /// </summary>
    public class LogEvent
    {
        public LogEvent(DateTime time, string text, EventSeverity severity)
        {
            Time = time;
            Text = text;
            Severity = severity;
        }

        public DateTime Time { get; private set; }

        public string Text { get; private set; }

        public EventSeverity Severity { get; private set; }
    }

    /// <summary>
    /// Log lines as they come; changes must happen on the UI thread.
    /// </summary>
    public class LogViewModel
    {
        public LogViewModel()
        {
            Events = new BindingList<LogEvent>();
        }

        public BindingList<LogEvent> Events { get; private set; }

        public void Clear()
        {
            Events.Clear();
        }

        public void AddLine(string text, EventSeverity severity)
        {
            // DateTime.Now is local time, and the Time column's format shows only the time of day
            // with milliseconds, e.g. 14:03:07.250; the date is kept but not shown.
            Events.Add(new LogEvent(DateTime.Now, text, severity));
        }
    }

    /// <summary>
    /// The lines of a <see cref="LogViewModel"/> with their time and severity, newest at the end.
    /// </summary>
    public class LogView : GarvanexXtraView
    {
        private readonly DataGridView _lines;
        private LogViewModel _model;

        public LogView()
        {
            Name = "LogView";
            Text = "LogView";
            Size = new Size(720, 420);
            ViewModelType = typeof(LogViewModel);
            // With AutoGenerateColumns off, only the three columns added below appear, each filled
            // from the LogEvent property named by its DataPropertyName.
            _lines = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                AutoGenerateColumns = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = SystemColors.Window,
                BorderStyle = BorderStyle.None,
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells
            };
            _lines.Columns.Add(new DataGridViewTextBoxColumn { Name = "Time", HeaderText = "Time", DataPropertyName = "Time", Width = 90, DefaultCellStyle = { Format = "HH:mm:ss.fff" } });
            _lines.Columns.Add(new DataGridViewTextBoxColumn { Name = "Severity", HeaderText = "Severity", DataPropertyName = "Severity", Width = 70 });
            _lines.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Text",
                HeaderText = "Text",
                DataPropertyName = "Text",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                DefaultCellStyle = { WrapMode = DataGridViewTriState.True }
            });
            // Colours rows by severity; see Lines_CellFormatting.
            _lines.CellFormatting += Lines_CellFormatting;
            Controls.Add(_lines);
        }

        protected override void BindViewModel()
        {
            _model = (LogViewModel)ViewModel;
            _lines.DataSource = _model.Events;
            // After the table's own handler, so the new row is there to scroll to.
            _model.Events.ListChanged += Events_ListChanged;
            // Scrolls once at binding so that a model which already holds lines opens at its end.
            ScrollToEnd();
        }

        protected override void UnbindViewModel()
        {
            // The handler is removed before the data source is cleared, and _model is nulled last
            // because both the handler and the cell formatting read it.
            _model.Events.ListChanged -= Events_ListChanged;
            _lines.DataSource = null;
            _model = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel = null;
            }

            base.Dispose(disposing);
        }

        private void Events_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions scroll; Clear on a BindingList raises a Reset, which is left to the
            // grid.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                ScrollToEnd();
            }
        }

        private void ScrollToEnd()
        {
            // On an empty grid, e.g. after Clear, RowCount - 1 would be -1, which the grid does
            // not take as a row index.
            if (_lines.RowCount > 0)
            {
                // With 5 rows this sets 4, so the grid scrolls as far down as it can and the
                // newest line is in view.
                _lines.FirstDisplayedScrollingRowIndex = _lines.RowCount - 1;
            }
        }

        private void Lines_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells come with RowIndex -1, and the count check keeps the lookup inside the
            // list while the grid's rows and the list differ or after unbinding has set _model to
            // null.
            if (e.RowIndex < 0 || _model == null || e.RowIndex >= _model.Events.Count)
            {
                return;
            }

            // Each cell of a row is formatted on its own, so the colour covers the whole row; any
            // severity not listed keeps the grid's default colour.
            switch (_model.Events[e.RowIndex].Severity)
            {
                case EventSeverity.Error:
                    e.CellStyle.ForeColor = Color.Firebrick;
                    break;
                case EventSeverity.Warning:
                    e.CellStyle.ForeColor = Color.DarkOrange;
                    break;
                case EventSeverity.Debug:
                    e.CellStyle.ForeColor = SystemColors.GrayText;
                    break;
            }
        }
    }
}
