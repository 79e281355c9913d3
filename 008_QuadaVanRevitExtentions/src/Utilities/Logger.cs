using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Collects messages (each with the element it is about, if any) and shows them in a log window: a grid of the
    /// messages with a hidden column holding the element.
    /// </summary>
    public static class Logger
    {
        private static DataTable _entries;
        private static bool _withTime;
        private static bool _withTrace;
        private static Form _form;

        /// <summary>
        /// Name of the hidden grid column holding the element of a message.
        /// </summary>
        public static string ColumnName_ElementObject
        {
            get { return "ElementObject"; }
        }

        public static string ColumnName_Message
        {
            get { return "Message"; }
        }

        /// <summary>
        /// Starts a log: messages prefixed with the time, also written to the trace, and kept from the log before
        /// (append) or not.
        /// </summary>
        public static void Init(bool withTime, bool withTrace, bool append)
        {
            _withTime = withTime;
            _withTrace = withTrace;
            if (!append || _entries == null)
                _entries = CreateTable();
        }

        public static void WriteLine(string message)
        {
            WriteLine(message, null);
        }

        public static void WriteLine(string message, Element element)
        {
            if (_entries == null)
                _entries = CreateTable();
            if (_withTime)
                message = DateTime.Now.ToString("HH:mm:ss") + " " + message;
            if (_withTrace)
                Trace.WriteLine(message);
            _entries.Rows.Add(message, element);
        }

        public static bool HasEntries()
        {
            return _entries != null && _entries.Rows.Count > 0;
        }

        /// <summary>
        /// Shows the log window, as a dialog (modal) or not.
        /// </summary>
        public static void Show(bool modal)
        {
            _form = CreateForm(Ac.Mui.Localization.GetString("messageBoxCaptionMessage"), out _);
            if (modal)
                _form.ShowDialog();
            else
                _form.Show();
        }

        /// <summary>
        /// Shows the log window as a dialog; selecting rows calls the handler with the grid as sender.
        /// </summary>
        public static void ShowLoggerWithElementSelection(string title, EventHandler selectionChanged)
        {
            _form = CreateForm(title, out DataGridView grid);
            if (selectionChanged != null)
                grid.SelectionChanged += selectionChanged;
            _form.ShowDialog();
        }

        /// <summary>
        /// Closes the window and forgets the messages.
        /// </summary>
        public static void Dispose()
        {
            if (_form != null && !_form.IsDisposed)
            {
                _form.Close();
                _form.Dispose();
            }
            _form = null;
            _entries = null;
        }

        private static DataTable CreateTable()
        {
            var table = new DataTable("Log");
            table.Columns.Add(ColumnName_Message, typeof(string));
            table.Columns.Add(ColumnName_ElementObject, typeof(object));
            return table;
        }

        private static Form CreateForm(string title, out DataGridView grid)
        {
            var form = new Form { Text = title, Width = 700, Height = 400, StartPosition = FormStartPosition.CenterScreen };
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            DataGridView g = grid;
            grid.DataBindingComplete += (s, e) =>
            {
                if (g.Columns.Contains(ColumnName_ElementObject))
                    g.Columns[ColumnName_ElementObject].Visible = false;
            };
            grid.DataSource = _entries ?? CreateTable();
            form.Controls.Add(grid);
            return form;
        }
    }
}
