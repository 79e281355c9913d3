/*
 * Reads a comma-separated parameter table from a text file and hands it on as a typed
 * System.Data.DataTable, as field lists for a filter, and as tool tips. DataReaderData.ReadFile
 * first takes an optional tool-tip line and then a header line, where each cell is "name##type" or
 * "name##type##units". The headers fill a shared name-to-index map and per-column parameter info,
 * and a Guid column is appended at the end. Each data line becomes a FamilyDataRow that reads
 * cells by name. ToDataTable then converts cells to double, int, bool or string, and SaveToFile
 * writes a table back in the same layout. FileNameInfoData pulls the category, the parameter
 * counts and a calculation name out of the dot-separated file name.
 */
#region Using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Common.Controls.DataReader;
using ConfigAppDomain = QuadaVan.Utilities.AppDomainUtils.ConfigAppDomain;
using RDS = QuadaVan.Revit.Extentions.Common.Controls.DataSerializations;
using RevitUnitUtils = QuadaVan.ElementUtils.RevitUnitUtils;

#endregion Using

namespace QuadaVan.Revit.Extentions.Common.Controls {

    /// <summary>
    /// One split data line that shares the header map built by ReadFile, so a cell can be read by
    /// its position or by its normalized column name.
    /// </summary>
    public class FamilyDataRow {
        private string[] dataLine;
        /// <summary>
        /// Shares the header map of the DataReaderData that made it; every row points to that same
        /// dictionary object.
        /// </summary>
        private Dictionary<string, int> parameterIndex;
        private bool replace;

        internal FamilyDataRow(string[] dataLine, Dictionary<string, int> parameterIndex) {
            this.dataLine = dataLine;
            this.parameterIndex = parameterIndex;
            // Decided once per row from the culture in force when the row is built. GetAsDouble
            // uses it to turn the file's "." decimals into what double.Parse expects in the
            // current culture.
            replace = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".";
        }

        public string this[int key] {
            get {
                return dataLine[key];
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is not a header; names are stored trimmed,
        /// with inner whitespace runs collapsed to single spaces.
        /// </summary>
        public string this[string key] {
            get {
                return dataLine[parameterIndex[key]];
            }
        }

        /// <summary>
        /// Files always carry "." decimals. In a culture using ",", "2.5" becomes "2,5" before
        /// parsing. A value that still fails, such as "abc", shows a warning box and yields 0, so
        /// callers never see a parse exception.
        /// </summary>
        public double GetAsDouble(string key) {
            string val = dataLine[parameterIndex[key]];
            try {
                if (replace) {
                    val = val.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }
                return double.Parse(val);
            } catch {
                System.Windows.Forms.MessageBox.Show(string.Format("Unable to convert '{0}' string to double value", val), Ac.Mui.Localization.GetString("messageBoxCaptionMessage"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return 0;
            }
        }

        /// <summary>
        /// A value is true only if it parses above zero. So "1" and "0.5" are true, while "0", "-1"
        /// and unparsable text are false; unparsable text also shows GetAsDouble's warning.
        /// </summary>
        public bool GetAsBool(string key) {
            if (GetAsDouble(key) > 0) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Holds one parsed data file: its headers, its rows and per-column parameter info. goodFormat
    /// reports whether construction read the file without a structural error.
    /// </summary>
    public class DataReaderData {
        private Dictionary<string, int> parameterIndex;
        private Dictionary<string, FamilyDataRow> rowIndex;
        private List<FamilyDataRow> rows;
        private List<ColumnInfo> columns;
        private List<string> columnToolTips;
        /// <summary>
        /// Filled by SetColumnsToolTipsDictionary. It stays null when the file has no tool-tip
        /// line.
        /// </summary>
        public Dictionary<string, string> columnsToolTipsDictionary;
        private string firstLine;
        private string toolTipLine;
        public bool goodFormat;
        /// <summary>
        /// Parsed from the file name. It is null when the single-argument constructor is used, or
        /// when the check is turned off.
        /// </summary>
        public FileNameInfoData FileNameInfo;
        /// <summary>
        /// Column names in file order, without the Guid column. The list is rebuilt on each
        /// ToDataTable call and is empty before the first one.
        /// </summary>
        public List<string> ControlerFields { get { return _controlerFields; } }
        public Dictionary<string, DataReaderParameterInfo> DataReaderParameterInfo { get { return _dataReaderParameterInfo; } }

        private Dictionary<string, DataReaderParameterInfo> _dataReaderParameterInfo = new Dictionary<string, DataReaderParameterInfo>();
        private List<string> _controlerFields = new List<string>();
        /// <summary>
        /// Set only by the document constructor. Rows are filtered by project-information values
        /// only when this is non-null.
        /// </summary>
        private Document _document;

        public DataReaderData(string txtFileName) {
            goodFormat = ReadFile(txtFileName);
        }

        /// <summary>
        /// When checkFileNameInfo is true and the file name cannot be parsed, the file is never
        /// opened and goodFormat is false.
        /// </summary>
        public DataReaderData(string txtFileName, bool checkFileNameInfo) {
            if (checkFileNameInfo) {
                FileNameInfo = FileNameInfoData.Init(txtFileName);
                if (FileNameInfo == null) {
                    goodFormat = false;
                    return;
                }
            }
            goodFormat = ReadFile(txtFileName);
        }

        /// <summary>
        /// Always parses the file name and keeps the document. This lets ReadFile skip rows whose
        /// leading sort cells differ from the project's values.
        /// </summary>
        public DataReaderData(Document document, string txtFileName) {
            FileNameInfo = FileNameInfoData.Init(txtFileName);
            if (FileNameInfo == null) {
                goodFormat = false;
                return;
            }
            _document = document;
            goodFormat = ReadFile(txtFileName);
        }

        /// <summary>
        /// Returns false after showing a message on any structural error: a missing header, a
        /// header cell without "##", a duplicate name, a bad tool-tip count, or a row with the
        /// wrong number of cells. Rows that throw for other reasons are skipped silently, and a
        /// file with no data rows still returns true.
        /// </summary>
        private bool ReadFile(string fileName) {
            parameterIndex = new Dictionary<string, int>();
            rowIndex = new Dictionary<string, FamilyDataRow>();
            rows = new List<FamilyDataRow>(100);

            using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.Default)) {
                bool fileHasToolTipLine = false;
                // The first line serves as the header itself when it contains "##" or the file is
                // empty. In that case fileHasToolTipLine is set and no tool tips are collected;
                // otherwise its comma-separated cells are the column tool tips.
                toolTipLine = sr.ReadLine();
                if (toolTipLine == null || toolTipLine.Contains("##")) {
                    fileHasToolTipLine = true;
                } else {
                    string[] toolTips = toolTipLine.Split(',');
                    columnToolTips = new List<string>();
                    for (int i = 0; i < toolTips.Length; i++) {
                        columnToolTips.Add(toolTips[i]);
                    }
                }

                if (!fileHasToolTipLine) {
                    firstLine = sr.ReadLine();
                } else {
                    firstLine = toolTipLine;
                }
                // Reached for an empty file, or for a file holding only a tool-tip line.
                if (firstLine == null) {
                    System.Windows.Forms.MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageWrongFileStructure"), fileName), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return false;
                }
                string[] headers = firstLine.Split(',');
                columns = new List<ColumnInfo>(headers.Length);
                bool needHeaders = true;
                for (int i = 0; i < headers.Length; i++) {
                    string colHeader = headers[i];
                    // Each header cell must contain the "##" separator, so "Width##Length" is
                    // accepted and a plain "Width" rejects the whole file.
                    if (colHeader.IndexOf("##") < 0) {
                        System.Windows.Forms.MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageWrongHeader"), fileName, colHeader), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;
                    }
                }
                if (needHeaders) {
                    for (int i = 0; i < headers.Length; i++) {
                        // "Width##Length##Millimeters" splits into name, unit-type name and
                        // display-unit name. "Flag##" splits into "Flag" and an empty type name.
                        string[] parts = headers[i].Split(new string[] { "##" }, StringSplitOptions.None);
                        if (i == 0 && parts.Length == 1) {
                            parts[0] = DataReaderGlobalParameters.columnName_Type;
                        } else {
                            // Normalizing here is why lookups by name must use the collapsed form;
                            // for example, "  Pipe   size " is stored as "Pipe size".
                            parts[0] = RemoveDubliacateSpacesFromString(parts[0]);
                        }
                        // The header index is recorded before the column list is extended, so
                        // parameterIndex positions match positions in each split data line.
                        if (!parameterIndex.ContainsKey(parts[0])) {
                            parameterIndex.Add(parts[0], i);
                        } else {
                            System.Windows.Forms.MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageDataFileContainsDublicatedNames"), parts[0]), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            return false;
                        }
                        if (i == 0 && parts.Length == 1) {

                            columns.Add(new ColumnInfo(parts[0], string.Empty, string.Empty));
                            if (!_dataReaderParameterInfo.ContainsKey(parts[0])) {
                                _dataReaderParameterInfo.Add(parts[0], new DataReaderParameterInfo(ParameterType.Text, null, null));
                            }
                        }
                        // A type name matching GlobalParametersDataReader.parameterTypeOther, in
                        // any letter case, maps to Text. Any other name goes through
                        // RevitUnitUtils, and only the first occurrence of a name fills the info.
                        if (parts.Length == 2) {
                            if (!_dataReaderParameterInfo.ContainsKey(parts[0]) && parts[1].ToLower().Equals(GlobalParametersDataReader.parameterTypeOther.ToLower())) {
                                _dataReaderParameterInfo.Add(parts[0], new DataReaderParameterInfo(ParameterType.Text, null, null));
                            } else if (!_dataReaderParameterInfo.ContainsKey(parts[0])) {
                                _dataReaderParameterInfo.Add(parts[0], new DataReaderParameterInfo(RevitUnitUtils.UnitTypeEnumerator.GetParameterType(parts[1]), null, null));
                            }

                            columns.Add(new ColumnInfo(parts[0], parts[1], string.Empty));
                        } else if (parts.Length == 3) {
                            // Three-part headers also resolve a unit type and a display unit type.
                            // ToDataTable later uses these to convert values between file and
                            // project units.
                            if (!_dataReaderParameterInfo.ContainsKey(parts[0]) && parts[1].ToLower().Equals(GlobalParametersDataReader.parameterTypeOther.ToLower())) {
                                _dataReaderParameterInfo.Add(parts[0], new DataReaderParameterInfo(ParameterType.Text, null, null));
                            } else if (!_dataReaderParameterInfo.ContainsKey(parts[0])) {
                                _dataReaderParameterInfo.Add(parts[0], new DataReaderParameterInfo(RevitUnitUtils.UnitTypeEnumerator.GetParameterType(parts[1]), RevitUnitUtils.UnitTypeEnumerator.GetUnitTypeFromFormatOptionsName(parts[1]), RevitUnitUtils.UnitTypeEnumerator.GetDisplayUnitType(parts[2])));
                            }
                            columns.Add(new ColumnInfo(parts[0], parts[1], parts[2]));
                        }
                    }
                    // The extra Guid column makes columns.Count one larger than the header count.
                    // The tool-tip and row-length checks below rely on that "+1".
                    columns.Add(new ColumnInfo(DataReaderGlobalParameters.columnName_Guid, "", ""));
                } else {
                    System.Windows.Forms.MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageWrongFileStructure"), fileName), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return false;
                }

                // Values the leading cells of each row must match. When the list is left empty, no
                // row is filtered out.
                List<string> sortHader = new List<string>();

                if (FileNameInfo != null) {
                    if (_document == null) {
                        sortHader = new List<string>();
                    } else {
                        // Takes the first SortParameterCount columns. A column with units, or a
                        // missing or empty project-information value, clears the list and turns
                        // filtering off entirely. For example, with SortParameterCount 2 and
                        // project values "A" and "B", only rows starting "A,B," are kept.
                        if (FileNameInfo.SortParameterCount > 0) {
                            for (int i = 0; i < FileNameInfo.SortParameterCount; i++) {
                                ColumnInfo column = columns[i];

                                if (!string.IsNullOrEmpty(column.Units)) {
                                    sortHader = new List<string>();
                                    break;
                                }

                                string parValue = ParameterUtils.GetParameterValueString(_document.ProjectInformation, column.ColumnName);
                                if (string.IsNullOrEmpty(parValue)) {
                                    sortHader = new List<string>();
                                    break;
                                }
                                sortHader.Add(parValue);
                            }
                        }
                    }
                }

                if (columnToolTips != null && columnToolTips.Count > 0) {
                    // One tool tip per header cell is required. With 5 headers, columns holds 6
                    // entries, so exactly 5 tool tips are expected.
                    if (columns.Count != (columnToolTips.Count + 1)) {
                        System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageBadToolTipsLine"), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return false;
                    }
                }
                string csvline;
                while ((csvline = sr.ReadLine()) != null) {
                    if (!string.IsNullOrEmpty(csvline)) {
                        try {
                            // The line is split on plain commas with no quoting, so a comma inside
                            // a value adds a cell and fails the length check below.
                            string[] data = csvline.Split(',');
                            bool good = true;
                            // Cells are compared after trimming both sides. A row shorter than the
                            // sort list throws on data[i] and is skipped by the catch.
                            for (int i = 0; i < sortHader.Count; i++) {
                                if (data[i].Trim() != sortHader[i].Trim()) {
                                    good = false;
                                    break;
                                }
                            }
                            if (!good) {
                                continue;
                            }
                            // A row with the wrong cell count aborts the whole read with false,
                            // not just that row. The reader is still disposed by the using block.
                            if ((data.Count() + 1) != columns.Count) {
                                System.Windows.Forms.MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageFileDataCountNotSameAsHeaders"), csvline, fileName), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                return false;
                            }

                            FamilyDataRow csvdata = new FamilyDataRow(data, parameterIndex);
                            // Rows are keyed by their raw text. A repeated identical line throws
                            // here before rows.Add, so only its first occurrence is kept.
                            rowIndex.Add(csvline, csvdata);
                            rows.Add(csvdata);
                        } catch {
                            continue;
                        }
                    }
                }
                sr.Close();

            }
            return true;
        }

        /// <summary>
        /// Trims the text and collapses each run of whitespace to one space, so "a \t b" becomes "a
        /// b".
        /// </summary>
        public string RemoveDubliacateSpacesFromString(string phrase) {
            phrase = phrase.Trim();
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\s+");
            phrase = regex.Replace(phrase, " ");
            return phrase;
        }

        /// <summary>
        /// Writes the layout ReadFile expects: the optional tool-tip line, the original header
        /// line, then one comma-joined line per table row. Only UnauthorizedAccessException is
        /// caught and reported; other I/O errors reach the caller.
        /// </summary>
        public void SaveToFile(System.Data.DataTable dataTable, string fileName) {
            StreamWriter sw = null;
            try {
                using (sw = new StreamWriter(fileName, false, System.Text.Encoding.UTF8)) {
                    // When the file had no tool-tip line, toolTipLine holds the header text, so
                    // this comparison stops the header from being written twice.
                    if (!string.IsNullOrEmpty(toolTipLine) && !toolTipLine.ToLower().Equals(firstLine.ToLower())) {
                        sw.WriteLine(toolTipLine);
                    }
                    sw.WriteLine(firstLine);
                    foreach (System.Data.DataRow row in dataTable.Rows) {
                        string csvLine = "";
                        foreach (System.Data.DataColumn column in dataTable.Columns) {
                            // Skips the generated Guid column, so each written line has as many
                            // cells as the header.
                            if (!column.ColumnName.ToLower().Equals(DataReaderGlobalParameters.columnName_Guid)) {
                                if (csvLine != "") {
                                    csvLine += ",";
                                }
                                // Booleans are written as 1 and 0, which GetAsBool reads back as
                                // above or not above zero.
                                if (column.DataType.Equals(typeof(bool))) {
                                    if ((bool)row[column]) {
                                        csvLine += "1";
                                    } else {
                                        csvLine += "0";
                                    }
                                } else {
                                    // Invariant culture keeps "." as the decimal separator,
                                    // matching what GetAsDouble expects when reading.
                                    csvLine += Convert.ToString(row[column], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                        }
                        sw.WriteLine(csvLine);
                    }
                }
            } catch (UnauthorizedAccessException ex) {
                // Disposing again after the using block is harmless; the error is then shown to
                // the user.
                if (sw != null) {
                    sw.Dispose();
                }
                System.Windows.Forms.MessageBox.Show(ex.Message, Ac.Mui.Localization.GetString("messageBoxCaptionError"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Keeps the last FileNameInfo.ParameterCount tool tips, in the dictionary's enumeration
        /// order. On an exception it returns whatever was built up to that point, which can be null
        /// or an empty dictionary, for example when the file had no tool-tip line or FileNameInfo
        /// is null.
        /// </summary>
        public Dictionary<string, string> GetParametersToolTipsDictionary() {
            Dictionary<string, string> outDictionary = null;
            try {
                SetColumnsToolTipsDictionary();
                outDictionary = new Dictionary<string, string>();
                // With 7 tool tips and ParameterCount 3, num is 4, so the entries at positions 4,
                // 5 and 6 are returned. A ParameterCount of -1 makes num larger than the count, so
                // nothing is returned.
                int num = columnsToolTipsDictionary.Count - FileNameInfo.ParameterCount;

                int counter = -1;
                foreach (KeyValuePair<string, string> item in columnsToolTipsDictionary) {
                    counter++;
                    if (counter >= num) {
                        outDictionary.Add(item.Key, item.Value);
                    }
                }
            } catch (Exception) {
            }
            return outDictionary;
        }

        /// <summary>
        /// Pairs the tool tip at position i with the column at position i. The Guid column is left
        /// out because there is one fewer tool tip than column. The method does nothing when no
        /// tool-tip line was read.
        /// </summary>
        public void SetColumnsToolTipsDictionary() {
            if (columnToolTips != null && columnToolTips.Count > 0) {
                columnsToolTipsDictionary = new Dictionary<string, string>();
                for (int i = 0; i < columnToolTips.Count; i++) {
                    columnsToolTipsDictionary.Add(columns[i].ColumnName, columnToolTips[i]);
                }
            }
        }

        /// <summary>
        /// Builds a typed table in two passes. The first picks each column's type from its units
        /// and parameter info; the second copies every row, converting values into the document's
        /// units. A row that throws is dropped from the result without a message.
        /// </summary>
        public System.Data.DataTable ToDataTable(Document doc) {
            System.Data.DataTable outDataTable = new System.Data.DataTable();
            // Refills the field list that DataReaderFormControler receives.
            _controlerFields = new List<string>();
            SetColumnsToolTipsDictionary();
            foreach (ColumnInfo info in columns) {
                if (!info.ColumnName.ToLower().Equals(DataReaderGlobalParameters.columnName_Guid.ToLower())) {
                    _controlerFields.Add(info.ColumnName);
                }
                // A column becomes double when it has resolvable display units or a Number type,
                // int for Integer, bool for YesNo, and string otherwise.
                if ((!string.IsNullOrEmpty(info.Units) && RevitUnitUtils.UnitTypeEnumerator.GetDisplayUnitType(info.Units) != null) || (_dataReaderParameterInfo.ContainsKey(info.ColumnName) && _dataReaderParameterInfo[info.ColumnName].parameterType != null && (ParameterType)_dataReaderParameterInfo[info.ColumnName].parameterType == ParameterType.Number)) {
                    outDataTable.Columns.Add(info.ColumnName, typeof(double));
                } else if (_dataReaderParameterInfo.ContainsKey(info.ColumnName) && _dataReaderParameterInfo[info.ColumnName].parameterType != null && (ParameterType)_dataReaderParameterInfo[info.ColumnName].parameterType == ParameterType.Integer) {
                    outDataTable.Columns.Add(info.ColumnName, typeof(int));
                } else if (_dataReaderParameterInfo.ContainsKey(info.ColumnName) && _dataReaderParameterInfo[info.ColumnName].parameterType != null && (ParameterType)_dataReaderParameterInfo[info.ColumnName].parameterType == ParameterType.YesNo) {
                    outDataTable.Columns.Add(info.ColumnName, typeof(bool));
                } else {
                    outDataTable.Columns.Add(info.ColumnName, typeof(string));
                }
            }
            // Limits the unit-conversion warning to a single box per call, however many cells
            // fail.
            bool showErrorMessage = true;
            foreach (FamilyDataRow row in rows) {
                try {
                    System.Data.DataRow dr = outDataTable.NewRow();
                    object unitTypeObject = null;
                    foreach (ColumnInfo info in columns) {
                        unitTypeObject = null;
                        // Each row gets a fresh Guid, so every table row is unique even when the
                        // data lines match.
                        if (info.ColumnName.ToLower().Equals(DataReaderGlobalParameters.columnName_Guid)) {
                            dr[info.ColumnName] = Guid.NewGuid();
                        } else {
                            // Only double columns with a display unit take the conversion path.
                            // Other double columns are parsed as plain numbers further down.
                            if (dr.Table.Columns[info.ColumnName].DataType.Equals(typeof(double)) && _dataReaderParameterInfo.ContainsKey(info.ColumnName) && _dataReaderParameterInfo[info.ColumnName].displayUnitType != null) {
                                try {
                                    double value = row.GetAsDouble(info.ColumnName);
                                    object displayUnitTypeObject = RevitUnitUtils.UnitTypeEnumerator.GetDisplayUnitType(info.Units);
                                    unitTypeObject = RevitUnitUtils.UnitTypeEnumerator.GetUnitTypeFromFormatOptionsName(info.UnitTypeName);
                                    if (displayUnitTypeObject != null && unitTypeObject != null) {
                                        // First converts from the file's display unit into Revit's
                                        // internal units. The result is kept in
                                        // extBackToReferenceValue for the fallback.
                                        value = UnitUtilities.MyUnit.CovertToAPI(value, (DisplayUnitType)displayUnitTypeObject);

                                        double extBackToReferenceValue = value;

                                        try {
                                            // Then formats the value for the document's own unit
                                            // settings of that unit type. If this throws, the
                                            // value is converted back into the file's display unit
                                            // and rounded to four decimals.
                                            value = UnitUtilities.MyUnit.CovertFromAPI(doc, (UnitType)unitTypeObject, value, 4);
                                        } catch {
                                            value = System.Math.Round(UnitUtilities.MyUnit.CovertFromAPI((DisplayUnitType)displayUnitTypeObject, extBackToReferenceValue), 4);
                                        }
                                    }
                                    dr[info.ColumnName] = value;
                                    continue;
                                } catch (Exception ex) {
                                    // The first failure shows a message, which names the unit type
                                    // when it was resolved; later failures are silent. The cell
                                    // then gets 0.
                                    if (showErrorMessage) {
                                        if (unitTypeObject != null) {
                                            var unitType = (UnitType)unitTypeObject;
                                            System.Windows.Forms.MessageBox.Show(string.Format(Ac.Mui.Localization.GetString("messageApplicationDoesNotSupprotParameter"), unitType.ToString(), ex.Message), Ac.Mui.Localization.GetString("messageBoxCaptionMessage"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                            showErrorMessage = false;
                                        } else {
                                            System.Windows.Forms.MessageBox.Show(ex.Message, Ac.Mui.Localization.GetString("messageBoxCaptionMessage"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                            showErrorMessage = false;
                                        }
                                    }
                                    dr[info.ColumnName] = 0;
                                    continue;
                                }
                            }
                            if (dr.Table.Columns[info.ColumnName].DataType.Equals(typeof(double))) {

                                dr[info.ColumnName] = row.GetAsDouble(info.ColumnName);

                            } else if (dr.Table.Columns[info.ColumnName].DataType.Equals(typeof(bool))) {
                                dr[info.ColumnName] = row.GetAsBool(info.ColumnName);
                            } else if (dr.Table.Columns[info.ColumnName].DataType.Equals(typeof(int))) {
                                // A cast truncates toward zero, so "2.9" becomes 2 and "-2.9"
                                // becomes -2.
                                dr[info.ColumnName] = (int)row.GetAsDouble(info.ColumnName);
                            } else {

                                // String columns take the raw cell text unchanged, without
                                // trimming.
                                dr[info.ColumnName] = row[info.ColumnName];
                            }
                        }
                    }
                    outDataTable.Rows.Add(dr);
                } catch { }
            }
            return outDataTable;
        }

        /// <summary>
        /// Only "1" is true. "0", any other text, and the empty string are false, and a null value
        /// throws.
        /// </summary>
        public bool GetAsBool(string value) {
            if (value.ToLower().Equals("0")) {
                return false;
            }
            if (value.ToLower().Equals("1")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the info recorded from the header for an exact, case-sensitive name, or null
        /// when no header had that name.
        /// </summary>
        public DataReaderParameterInfo GetParameterInfo(string name) {
            try {
                foreach (var item in _dataReaderParameterInfo) {
                    if (item.Key == name) {
                        return item.Value;
                    }

                }
            } catch (Exception) { }
            return null;
        }



        /// <summary>
        /// Settings decoded from the dot-separated parts of a data file name. The counts stay at -1
        /// when their part is absent.
        /// </summary>
        public class FileNameInfoData {
            public BuiltInCategory Category;
            public BuiltInParameterGroup ParameterGroup;
            public int ParameterCount = -1;
            public int SortParameterCount = -1;
            public string CalculationParameterName;
            public string FileExtention;

            public FileNameInfoData() { }

            /// <summary>
            /// Reads the parts from the last one backwards: extension, category, parameter group,
            /// "PN_n", "SN_n", then the calculation name. For example,
            /// "Lib.Calc.SN_2.PN_5.Group.Cat.txt" gives ParameterCount 5, SortParameterCount 2 and
            /// the name "Calc", and "Lib" is ignored. Any exception, such as a part shorter than
            /// three characters or a non-numeric count, returns null.
            /// </summary>
            public static FileNameInfoData Init(string fileName) {
                try {
                    FileNameInfoData obj = new FileNameInfoData();
                    var parts = fileName.Split('.');
                    for (int i = (parts.Length - 1); i >= 0; i--) {
                        if (obj.FileExtention == null) {
                            obj.FileExtention = parts[i];
                        } else if (obj.Category == 0) {
                            obj.Category = (BuiltInCategory)RevitUnitUtils.UnitTypeEnumerator.GetCategoryId(parts[i]);
                        } else if (obj.ParameterGroup == 0) {
                            obj.ParameterGroup = (BuiltInParameterGroup)RevitUnitUtils.UnitTypeEnumerator.GetParameterGroup(parts[i]);
                        } else if (obj.ParameterCount < 0) {
                            // A part without the expected prefix stops the scan but still returns
                            // the object, with the remaining values left unset.
                            string t = parts[i].Substring(0, 3);
                            if (t != "PN_") {
                                break;
                            }
                            obj.ParameterCount = Convert.ToInt32(parts[i].Split('_')[1]);

                        } else if (obj.SortParameterCount < 0) {
                            string t = parts[i].Substring(0, 3);
                            if (t != "SN_") {
                                break;
                            }
                            obj.SortParameterCount = Convert.ToInt32(parts[i].Split('_')[1]);

                        } else {
                            // Only the part just before "SN_n" is kept; any earlier parts are
                            // ignored.
                            if (obj.CalculationParameterName == null) {
                                obj.CalculationParameterName = parts[i];
                            }
                        }
                    }
                    return obj;
                } catch (Exception) { }
                return null;
            }

            /// <summary>
            /// Returns the full path of the first file in the folder that matches the pattern,
            /// starts with the exact prefix and has a file name parsing to the requested
            /// calculation name. It returns null when nothing matches or the folder cannot be
            /// listed. Files that fail to parse are skipped.
            /// </summary>
            public static string GetFileNameByCalculationParameterName(string libraryLocation, string searchPattern, string fileGroupPrefix, string calculationParameterName) {
                try {
                    string outValue = null;
                    var dirItems = Directory.GetFiles(libraryLocation, searchPattern);
                    int length = fileGroupPrefix.Length;
                    foreach (var item in dirItems) {
                        try {


                            var f = Path.GetFileName(item);
                            // A file name shorter than the prefix cannot match, and Substring
                            // would throw on it.
                            if (length > f.Length) {
                                continue;
                            }
                            var st = f.Substring(0, length);
                            if (st == fileGroupPrefix) {
                                var info = Init(f);
                                if (info != null) {
                                    // A name containing "θ" also matches a file spelled with
                                    // "Teta" in its place, so "θ1" finds a file named with
                                    // "Teta1".
                                    if (calculationParameterName.Contains("θ")) {
                                        var s1 = calculationParameterName.Replace("θ", "Teta");
                                        if (info.CalculationParameterName == calculationParameterName) {
                                            outValue = item;
                                            break;
                                        } else if (info.CalculationParameterName == s1) {
                                            outValue = item;
                                            break;
                                        }
                                    } else {
                                        if (info.CalculationParameterName == calculationParameterName) {
                                            outValue = item;
                                            break;
                                        }

                                    }
                                }
                            }
                        } catch { }
                    }
                    return outValue;
                } catch (Exception) { }
                return null;
            }
        }
    }

    /// <summary>
    /// Supplies the field list and the default selection for the data-file filter. The fields are
    /// passed in at construction, typically taken from DataReaderData.ControlerFields.
    /// </summary>
    internal class DataReaderFormControler : BidBrowserControler {
        private List<string> _controlerFields;
        /// <summary>
        /// The number of trailing fields that can be left out of the list and of the default
        /// selection; zero or negative means none are left out.
        /// </summary>
        private int _fieldsNumberNotInGroup;

        public bool InsertToConfigureOnlyYellowFields
        {
            get;
            set;
        }

        public DataReaderFormControler() { }
        public DataReaderFormControler(List<string> controlerFields) {
            _controlerFields = controlerFields;
        }

        public DataReaderFormControler(List<string> controlerFields, int fieldsNumberNotInGroup) {
            _controlerFields = controlerFields;
            _fieldsNumberNotInGroup = fieldsNumberNotInGroup;
        }

        /// <summary>
        /// Outputs stay null if building the filter throws before assignment. Exceptions are
        /// swallowed, so filter may be set while filterSelected is still null.
        /// </summary>
        public override void GetFilter(out RDS.ElementFilter filter, out RDS.ElementFilterSelected filterSelected) {
            filter = null;
            filterSelected = null;

            if (_controlerFields != null && _controlerFields.Count > 0) {
                try {
                    RDS.ElementFilter filterData = new RDS.ElementFilter();
                    filterData.Fields = new List<RDS.Field>();
                    filterData.Groups = new List<RDS.Group>();
                    filterData.SerializationName = GlobalParametersDataReader.XML_ReadDataConfigureFilter_DataFile;
                    RDS.Field field;
                    // With 8 fields and _fieldsNumberNotInGroup 3, only the first 5 fields are
                    // offered, but only when InsertToConfigureOnlyYellowFields is set; otherwise
                    // all 8 are.
                    if (InsertToConfigureOnlyYellowFields) {
                        if (_fieldsNumberNotInGroup == 0 || _fieldsNumberNotInGroup < 0) {
                            foreach (string f in _controlerFields) {
                                field = new RDS.Field();
                                field.Name = f;
                                field.mlCode = f;
                                filterData.Fields.Add(field);
                            }
                        } else {
                            for (int i = 0; i < _controlerFields.Count - _fieldsNumberNotInGroup; i++) {
                                field = new RDS.Field();
                                field.Name = _controlerFields[i];
                                field.mlCode = _controlerFields[i];
                                filterData.Fields.Add(field);
                            }
                        }
                    } else {
                        foreach (string f in _controlerFields) {
                            field = new RDS.Field();
                            field.Name = f;
                            field.mlCode = f;
                            filterData.Fields.Add(field);
                        }
                    }
                    filter = filterData;
                    try {
                        // A saved selection is preferred. A failed or empty load falls through to
                        // building and saving a default.
                        filterSelected = filter.DeserializeSelected();
                    } catch {
                        filterSelected = null;
                    }
                    if (filterSelected == null) {
                        filterSelected = new RDS.ElementFilterSelected();
                        filterSelected.Fields = new List<string>();
                        filterSelected.Groups = new List<string>();
                        // The default selects only the first field when nothing is left out;
                        // otherwise it selects every field except the trailing ones, whatever the
                        // InsertToConfigureOnlyYellowFields setting is.
                        if (_fieldsNumberNotInGroup == 0 || _fieldsNumberNotInGroup < 0) {
                            filterSelected.Fields.Add(_controlerFields[0]);
                        } else {
                            for (int i = 0; i < _controlerFields.Count - _fieldsNumberNotInGroup; i++) {
                                filterSelected.Fields.Add(_controlerFields[i]);
                            }
                        }
                        // The default is stored so the next call finds it through
                        // DeserializeSelected.
                        filter.SerializeSelected(filterSelected);
                    }
                } catch { }
            } else {
                // With no fields, the filter falls back to the single Type column, using the same
                // SerializationName as the branch above.
                try {
                    RDS.ElementFilter filterData = new RDS.ElementFilter();
                    filterData.Fields = new List<RDS.Field>();
                    filterData.Groups = new List<RDS.Group>();
                    filterData.SerializationName = GlobalParametersDataReader.XML_ReadDataConfigureFilter_DataFile;
                    RDS.Field field_1 = new RDS.Field();
                    field_1.Name = DataReaderGlobalParameters.columnName_Type;
                    // Unlike the fields above, whose mlCode equals their name, this field uses a
                    // fixed caption code.
                    field_1.mlCode = "globalCaptionType";

                    filterData.Fields.Add(field_1);

                    filter = filterData;
                    try {
                        filterSelected = filter.DeserializeSelected();
                    } catch {
                        filterSelected = null;
                    }
                    if (filterSelected == null) {
                        filterSelected = new RDS.ElementFilterSelected();
                        filterSelected.Fields = new List<string>();
                        filterSelected.Groups = new List<string>();
                        filterSelected.Fields.Add(DataReaderGlobalParameters.columnName_Type);
                        filter.SerializeSelected(filterSelected);
                    }
                } catch {

                }
            }
        }
    }
}
