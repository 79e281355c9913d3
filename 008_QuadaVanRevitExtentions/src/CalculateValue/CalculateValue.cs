/*
 * A dialog that puts the elements' parameter values into a DataTable, one column per parameter and
 * one row per element, and evaluates the typed expression as a computed DataColumn over it. Each
 * change of the text recalculates, showing the result column in the grid or the error message.
 * Closing with OK calculates once more and keeps the dialog open if that fails, so
 * SelectedCalculatedValues is set whenever the dialog ends with OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.CalculateValue
{
    /// <summary>
    /// Calculates a value for each element from an expression over its parameters ([name] in the expression, the
    /// operators of DataColumn expressions), with a preview; SelectedCalculatedValues holds the results after OK.
    /// </summary>
    public class CalculateValue : Form
    {
        /// <summary>
        /// Name of the computed column; it is removed and added again on every calculation.
        /// </summary>
        private const string ResultColumn = "=";
        private readonly DataTable _table = new DataTable();
        /// <summary>
        /// Chooses the computed column's type and how ToResult converts each value.
        /// </summary>
        private readonly StorageType _resultType;
        /// <summary>
        /// Protected so that derived dialogs can set the expression; any change of its text
        /// recalculates.
        /// </summary>
        protected readonly TextBox _textBoxExpression;
        private readonly Label _labelError;

        /// <summary>
        /// parameters: the parameters offered (name, parameter); values: for each of them, its value on each element.
        /// </summary>
        public CalculateValue(List<KeyValuePair<string, object>> parameters, List<List<object>> values, StorageType resultType)
        {
            _resultType = resultType;
            Text = Ac.Mui.Localization.GetString("menuItemCalculateValue");
            Width = 600;
            Height = 450;
            StartPosition = FormStartPosition.CenterScreen;

            // Rows are as many as the longest value list. Example: lists of 3 and 5 values give 5
            // rows, the first column holding DBNull in rows 4 and 5.
            int elementCount = values.Count == 0 ? 0 : values.Max(x => x.Count);
            for (int i = 0; i < parameters.Count; i++)
            {
                // A parameter without a value list still gets a column, typed double since it
                // holds no values.
                List<object> column = i < values.Count ? values[i] : new List<object>();
                // A column is double unless some non-null value is neither double nor int.
                // Example: values 2.5, 3 and "A" make a string column, so 2.5 is stored as "2.5"
                // in invariant culture.
                Type type = column.Any(x => x != null && x != DBNull.Value && !(x is double || x is int)) ? typeof(string) : typeof(double);
                _table.Columns.Add(parameters[i].Key, type);
            }
            for (int row = 0; row < elementCount; row++)
            {
                DataRow dataRow = _table.NewRow();
                for (int i = 0; i < parameters.Count && i < values.Count; i++)
                {
                    object value = row < values[i].Count ? values[i][row] : null;
                    dataRow[i] = value == null || value == DBNull.Value ? DBNull.Value : (_table.Columns[i].DataType == typeof(string) ? (object)System.Convert.ToString(value, CultureInfo.InvariantCulture) : System.Convert.ToDouble(value));
                }
                _table.Rows.Add(dataRow);
            }

            var listParameters = new ListBox { Dock = DockStyle.Left, Width = 180 };
            listParameters.Items.AddRange(parameters.Select(x => (object)x.Key).ToArray());
            _textBoxExpression = new TextBox { Dock = DockStyle.Top };
            _labelError = new Label { Dock = DockStyle.Top, ForeColor = System.Drawing.Color.Red };
            var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = _table };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            var right = new Panel { Dock = DockStyle.Fill };
            right.Controls.Add(grid);
            right.Controls.Add(_labelError);
            right.Controls.Add(_textBoxExpression);
            Controls.Add(right);
            Controls.Add(listParameters);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            listParameters.DoubleClick += (s, e) =>
            {
                if (listParameters.SelectedItem is string name)
                    _textBoxExpression.SelectedText = "[" + name.Replace("]", "\\]") + "]";
            };
            _textBoxExpression.TextChanged += (s, e) => Calculate(_textBoxExpression.Text);
        }

        /// <summary>
        /// One value an element, of the storage type asked, after OK.
        /// </summary>
        public List<object> SelectedCalculatedValues { get; private set; }

        /// <summary>
        /// Computes the expression for every element into the preview; false (with the reason shown) when it cannot.
        /// </summary>
        public bool Calculate(string expression)
        {
            // The previous result column is dropped first, so a blank or failing expression leaves
            // no old results in the grid.
            if (_table.Columns.Contains(ResultColumn))
                _table.Columns.Remove(ResultColumn);
            _labelError.Text = string.Empty;
            if (string.IsNullOrWhiteSpace(expression))
                return false;
            try
            {
                // Adding a column with an expression evaluates it for every row, and a syntax or
                // type error throws here. Integer results are computed as double and rounded in
                // ToResult.
                _table.Columns.Add(ResultColumn, _resultType == StorageType.String ? typeof(string) : typeof(double), expression);
                SelectedCalculatedValues = _table.Rows.Cast<DataRow>().Select(x => ToResult(x[ResultColumn])).ToList();
                return true;
            }
            catch (Exception ex)
            {
                // Removed again if it was added before the failure, so the grid shows no partial
                // result.
                if (_table.Columns.Contains(ResultColumn))
                    _table.Columns.Remove(ResultColumn);
                _labelError.Text = ex.Message;
                SelectedCalculatedValues = null;
                return false;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // An OK close whose expression cannot be calculated is cancelled, leaving the error
            // message shown.
            if (DialogResult == DialogResult.OK && !Calculate(_textBoxExpression.Text))
                e.Cancel = true;
        }

        private object ToResult(object value)
        {
            // Empty results become null in SelectedCalculatedValues.
            if (value == null || value == DBNull.Value)
                return null;
            switch (_resultType)
            {
                case StorageType.Integer:
                    // Math.Round rounds halves to the even integer by default: 2.5 gives 2, 3.5
                    // gives 4.
                    return (int)Math.Round(System.Convert.ToDouble(value));
                case StorageType.Double:
                    return System.Convert.ToDouble(value);
                default:
                    // String and every other storage type get text in the current culture, unlike
                    // the invariant culture used when filling string columns.
                    return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }
    }
}
