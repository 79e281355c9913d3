/*
 * Describes one editable setting for a grid-based parameter editor: its name, caption, value text,
 * data type and an optional list or table of choices. Values are kept as text in ValueString.
 * Doubles are also kept in API units in ValueDouble with their UnitType, so they can be converted
 * back to display units after deserialization. The SetDataSource variants turn the choices into a
 * DataGridView cell: a combo box over key/value pairs, a combo box over a shared table view, or
 * read-only text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuadaVan.ElementExtentions.StorageClasses;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Ac.Mui;
using Ac.Gui.Forms;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters
{
    public class RuleParameter
    {
        public string Name;
        
        public string Caption;
        
        public string Group;
        
        public string ValueString;
        
        public bool ManualyAdded;
        
        public string ObjectDisplayName;
        
        /// <summary>
        /// Type objects are not serialized; DataTypeString carries the type name, and SetDataType()
        /// or SetDataFromSerialization restores the type from it.
        /// </summary>
        [XmlIgnore]
        public Type DataType;
        
        public string DataTypeString;
        
        public List<KeyValue> KeyValues;
        
        public DataSourceData DataSource;
        
        [XmlIgnore]
        public string ToolTipDescription { get; set; }
        
        public bool ReadOnly;
        
        public bool Separtator;
        
        public double ValueDouble;
        
        /// <summary>
        /// Set only for unit-based doubles; when present, SetDataFromSerialization rebuilds
        /// ValueString from ValueDouble.
        /// </summary>
        public UnitType? UnitType;
        
        public string Format = "{ 0, 0 }";

        public bool Hidden;
        
        public RuleParameter()
        {
        }
        
        /// <summary>
        /// Creates the list on first use, so KeyValues stays null until a pair is added.
        /// </summary>
        public void AddKeyValue(string Key, string Value)
        {
            if (this.KeyValues == null)
            {
                this.KeyValues = new List<KeyValue>();
            }
            
            this.KeyValues.Add(new KeyValue(Key, Value));
        }
        
        public void SetDataType(Type type)
        {
            this.DataType = type;
            this.DataTypeString = type.ToString();
        }
        
        /// <summary>
        /// Type.GetType with a name that has no assembly part resolves only types in the calling
        /// assembly or mscorlib; otherwise DataType becomes null.
        /// </summary>
        public void SetDataType()
        {
            this.DataType = Type.GetType(this.DataTypeString);
        }
        
        /// <summary>
        /// Replaces the caller's cell with a new combo box bound to a fresh Key/Value table built
        /// from KeyValues, storing the key and showing the value. KeyValues must not be null here.
        /// </summary>
        public void SetDataSource(ref DataGridViewCell cell)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Key");
            dt.Columns.Add("Value");
            foreach (KeyValue kv in this.KeyValues)
            {
                dt.Rows.Add(new object[] { kv.Key, kv.Value });
            }
            
            DataGridViewComboBoxCell dc = new DataGridViewComboBoxCell();
            dc.DataSource = dt;
            dc.ValueMember = "Key";
            dc.DisplayMember = "Value";
            cell = dc;
        }

        /// <summary>
        /// Binds to the DefaultView of the shared DataSource table, so setting SortName changes the
        /// sort for every other user of that view.
        /// </summary>
        public void SetDataSource1(ref DataGridViewCell cell)
        {
            var dc = new DataGridViewComboBoxCell();
            if (this.DataSource.SortName != null)
            {
                this.DataSource.DataTable.DefaultView.Sort = this.DataSource.SortName;
            }
            
            dc.DataSource = this.DataSource.DataTable.DefaultView;
            dc.ValueMember = this.DataSource.ValueName;
            dc.DisplayMember = this.DataSource.DisplayName;
            cell = dc;
        }

        public void SetDataSource2(ref DataGridViewCell cell)
        {
            cell.Value = this.DataSource.ValueStrings_ToString();
            cell.ReadOnly = true;
        }
        
        /// <summary>
        /// Stores the raw API value in ValueDouble and a display-unit string in ValueString. With
        /// Revit rounding, the display unit comes from the document's format options; otherwise
        /// MyUnit.CovertFromAPI converts the value. If conversion throws, the raw value is shown
        /// unchanged.
        /// </summary>
        public void SetValueDouble(Document _document, UnitType unitType, double valueDouble, bool useRevitRounding = false)
        {
            this.SetDataType(typeof(double));
            double v = 0;
            if(useRevitRounding)
            {
                try
                {
                    v = MyUnit.ConvertFromApiWithRounding(valueDouble, _document.GetUnits().GetFormatOptions(unitType).DisplayUnits, unitType, _document, false, true);
                }
                catch
                {
                    v = valueDouble;
                }
            }
            else
            {
                try
                {
                    v = MyUnit.CovertFromAPI(_document, unitType, valueDouble);
                }
                catch
                {
                    v = valueDouble;
                }
            }
            this.ValueString = Convert.ToString(v);
            this.ValueDouble = valueDouble;
            this.UnitType = unitType;
        }
        
        /// <summary>
        /// Finds the DataSource row whose value column equals fieldValue and returns its object
        /// column; no match, several matches or any error give null.
        /// </summary>
        public object GetValueObject(string fieldValue)
        {
            try
            {
                if (this.DataSource != null && this.DataSource.DataTable != null)
                {
                    DataView dv = this.DataSource.DataTable.GetDataView(this.DataSource.ValueName, fieldValue);
                    if (dv.Count == 1)
                    {
                        return dv[0][this.DataSource.ObjectValueName];
                    }
                }
            }
            catch (Exception ex)
            {
            }
            
            return null;
        }
        
        /// <summary>
        /// Restores DataType and, for unit values, recomputes ValueString from ValueDouble in the
        /// current document's units, rounded to three decimals; for example, 1.23456 becomes 1.235.
        /// If the conversion fails, the raw value is rounded instead.
        /// </summary>
        public void SetDataFromSerialization(Document document)
        {
            this.DataType = Type.GetType(this.DataTypeString);
            if (this.UnitType.HasValue)
            {
                double v = ValueDouble;
                UnitType unitType = (UnitType)UnitType;
                try
                {
                    v = MyUnit.CovertFromAPI(document, unitType, ValueDouble);
                }
                catch
                {
                }
                this.ValueString = Math.Round(v, 3).ToString();
            }
        }
        
        /// <summary>
        /// Reads the value for the current display name before changing the caption and marking the
        /// type as DataSourceData.
        /// </summary>
        public void UpdateDataSource(string caption)
        {
            string sValue = this.DataSource.GetValueByDisplayName();
            
            this.Caption = caption;
            this.SetDataType(typeof(DataSourceData));
            this.ValueString = sValue;
        }
    }
}
