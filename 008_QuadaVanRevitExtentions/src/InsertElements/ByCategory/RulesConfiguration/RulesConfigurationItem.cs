/*
 * Holds the list of element-insertion rules and the helpers that load them from XML, show them in
 * a DataGridView and turn them into DataTables. RulesConfigurationItem is a plain record of public
 * fields, one per rule. Because ToDataTable reflects over those fields, each public field also
 * becomes a DataTable column. init and Deserialize produce an instance whose Items list GetRules
 * filters by category and hosting behavior. The row builders bind combo cells to lookup DataTables
 * held in private fields; each lookup table has an int Id column matching the enum value and a
 * Name column, in the shape that GetRelatedCategories produces.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QuadaVan.Revit.Extentions.Common.Serializations.RuleParameters;
using QuadaVan.Revit.Extentions.InsertElements.InsertElements;
using QuadaVan.Revit.UnitUtilities;
using QuadaVan.Utilities;
using QuadaVan.CollectionExtensions;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;
using SerializationUtils = QuadaVan.Utilities.SerializationUtils;



namespace QuadaVan.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration
{

  #region RulesConfigurationItem

  /// <summary>
  /// Each public field is mirrored as a column by the reflection in ToDataTable, so adding or
  /// renaming a field changes that table's columns.
  /// </summary>
  public class RulesConfigurationItem
  {
    public Guid                      RuleUID;
    public string                    RuleName;
    /// <summary>
    /// Compared as an integer with a Revit category id in GetRules, so only built-in categories can
    /// match.
    /// </summary>
    public BuiltInCategory           RelatedCategory;
    public FamilyHostingBehavior     HostingBehavior;
    public ElementInserRulesType     Rule;
    public double                    Elevation;
    public double                    Offset;
    public double                    SEExtension;
    public DistributionBy            DistributionBy;
    public DistributionOn            DistributionOn;
    public LayoutDirection           LayoutDirection;
    public LayoutRule                LayoutRule;
    /// <summary>
    /// How this value is read depends on LayoutRule: AddRow treats it as a length for FixedDistance
    /// and as a plain number for Undefined and FixedNumber.
    /// </summary>
    public double                    LayoutRuleValue;
    public Justification             Justification;
    public bool                      Group;
    /// <summary>
    /// Free-form parameters of the rule; the under-window radiator rule reads its layout mode from
    /// these by name ("LayoutRuleValue") instead of from the LayoutRuleValue field.
    /// </summary>
    public RuleParameterSet          RuleParameters;

    public SEExtensionOption SEExtensionOption;
    public HostType          InsertFamilyType;
  }
  #endregion // class RulesConfigurationItem

  #region RulesConfiguration

  public class RulesConfiguration
  {
    #region initialization

    public RulesConfiguration()
    {
    }

    /// <summary>
    /// Without a file name, a missing or unreadable default file still yields a fresh empty
    /// configuration. With an explicit file name, a failed read returns null instead. Any exception
    /// returns null, and a returned instance always has the UI application set.
    /// </summary>
    internal static RulesConfiguration init(UIApplication uiApp, string fileName = null)
    {
      try
      {
        RulesConfiguration ri = null;
        if(fileName == null)
        {
          ri  = Deserialize();
        }
        else
        {
          ri  = SerializationUtils.Serializer.DeserializeXml(typeof(RulesConfiguration), fileName, false, false) as RulesConfiguration;
          if(ri == null)
          {
            return null;
          }
        }
        if(ri == null)
        {
          ri            = new RulesConfiguration();
        }
        ri.SetuiApp(uiApp);
        return ri;
      }
      catch(Exception)
      {
      }
      return null;
    }
    internal void SetuiApp(UIApplication uiApp)
    {
      _uiApp = uiApp;
    }
    #endregion // initialization


    #region DataGridView Functions

    /// <summary>
    /// Cells are added in a fixed order that has to match the grid's column order, because the row
    /// is filled by position. For a LayoutRule value outside the switch cases no value cell is
    /// added, so Justification and Group shift one position left. Returns the new row index, or -1
    /// when anything throws.
    /// </summary>
    private int AddRow(DataGridView dataGridView, RulesConfigurationItem item)
    {
      try
      {
        DataGridViewRow row = new DataGridViewRow();
        SetDataGridViewTextBoxCell(ref row, item.RuleUID);
        SetDataGridViewTextBoxCell(ref row, item.RuleName);
        SetDataGridViewComboBoxCell(ref row, item.RelatedCategory, dtRelatedCategories);
        SetDataGridViewTextBoxCell(ref row, item.Elevation, UnitType.UT_Length);
        SetDataGridViewTextBoxCell(ref row, item.Offset, UnitType.UT_Length);
        SetDataGridViewTextBoxCell(ref row, item.SEExtension, UnitType.UT_Length);
        SetDataGridViewComboBoxCell(ref row, item.DistributionBy, dtDistributionBys);
        SetDataGridViewComboBoxCell(ref row, item.DistributionOn, dtDistributionOns);
        SetDataGridViewComboBoxCell(ref row, item.LayoutDirection, dtLayoutDirections);
        SetDataGridViewComboBoxCell(ref row, item.LayoutRule, dtLayoutRules);
        switch(item.LayoutRule)
        {
          case LayoutRule.FixedDistance:
            SetDataGridViewTextBoxCell(ref row, item.LayoutRuleValue, UnitType.UT_Length);
            break;
          case LayoutRule.Undefined:
          case LayoutRule.FixedNumber:
            SetDataGridViewTextBoxCell(ref row, item.LayoutRuleValue);
            break;
        }
        SetDataGridViewComboBoxCell(ref row, item.Justification, dtJustifications);
        SetDataGridViewCheckBoxCell(ref row, Convert.ToBoolean(item.Group));
        return dataGridView.Rows.Add(row);
      }
      catch(Exception)
      {
      }
      return -1;
    }

    /// <summary>
    /// The cell gets its own DataView over the source table, sorted by Name and showing current
    /// rows. The enum value is stored as an int so that it matches the Id column used as
    /// ValueMember.
    /// </summary>
    private void SetDataGridViewComboBoxCell(ref DataGridViewRow row, object value, DataTable source)
    {
      DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
      cell.DataSource   = new DataView(source, "", "Name", DataViewRowState.CurrentRows);
      cell.DisplayMember = "Name";
      cell.ValueMember  = "Id";
      cell.Value        = Convert.ToInt32(value);
      row.Cells.Add(cell);
    }
    private void SetDataGridViewTextBoxCell(ref DataGridViewRow row, object value, UnitType unitType)
    {
      DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
      row.Cells.Add(cell);
    }
    private void SetDataGridViewTextBoxCell(ref DataGridViewRow row, object value)
    {
      DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
      cell.Value = value;
      row.Cells.Add(cell);
    }
    /// <summary>
    /// The check box cell receives the bool directly.
    /// </summary>
    private void SetDataGridViewCheckBoxCell(ref DataGridViewRow row, bool value)
    {
      DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
      cell.Value = value;
      row.Cells.Add(cell);
    }

    #region legacy

    /// <summary>
    /// Saves the current value, clears the value and data source, rebinds to the new view and then
    /// restores the value. If the cell is not a combo cell, the cast gives null and the resulting
    /// exception is swallowed, leaving the cell unchanged.
    /// </summary>
    private void SetCellDataSource(ref DataGridViewCell cell, DataView dv)
    {
      try
      {
        DataGridViewComboBoxCell cbo  = cell as DataGridViewComboBoxCell;
        object                   val  = cell.Value;
        cbo.Value                     = null;
        cbo.DataSource                = null;
        cbo.DataSource                = dv;
        cbo.DisplayMember             = "Name";
        cbo.ValueMember               = "Id";
        cbo.Value                     = val;
      }
      catch(Exception)
      {
      }
    }
    /// <summary>
    /// The width defaults to a negative number and is applied only when positive; otherwise the
    /// column keeps its default width. The same rule holds for the two column helpers below.
    /// </summary>
    private void AddCheckBoxColumn(ref DataGridView dataGridView, string name, string headerText, int width = -10)
    {
      DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
      column.Name                       = name;
      column.HeaderText                 = headerText;
      if(width > 0)
      {
        column.Width                    = width;
      }
      dataGridView.Columns.Add(column);
    }
    private void AddTextBoxColumn(ref DataGridView dataGridView, string name, string headerText, Type valueType, int width = -10)
    {
      DataGridViewTextBoxColumn column  = new DataGridViewTextBoxColumn();
      column.Name                       = name;
      column.HeaderText                 = headerText;
      column.ValueType                  = valueType;
      if(width > 0)
      {
        column.Width                    = width;
      }
      dataGridView.Columns.Add(column);
    }
    private void AddComboBoxColumn(ref DataGridView dataGridView, string name, string headerText, Type valueType, int width = -10)
    {
      DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
      column.Name                       = name;
      column.HeaderText                 = headerText;
      column.ValueType                  = valueType;
      if(width > 0)
      {
        column.Width                    = width;
      }
      dataGridView.Columns.Add(column);
    }
    #endregion // legacy

    #endregion // DataGridView Functions


    /// <summary>
    /// Reads the rules file from the application data folder; a missing file or a failed XML read
    /// gives null, which init turns into an empty configuration.
    /// </summary>
    public static RulesConfiguration Deserialize()
    {
      try
      {
        int nCount              = 0;

        RulesConfiguration rici = null;
        string cansFileName     = AppDomainUtils.ApplicationData.GetFileName(FamilySymbolController.RulesConfigurationFileName, false);
        var ok                  = File.Exists(cansFileName);
        try
        {
          rici          = SerializationUtils.Serializer.DeserializeXml(typeof(RulesConfiguration), cansFileName, false, false) as RulesConfiguration;
        }
        catch(Exception)
        {
        }
        return rici;
      }
      catch(Exception)
      {
      }
      return null;
    }

    /// <summary>
    /// Fills only cells whose value is null: doubles become 0.0, bools false and Guids a new Guid.
    /// Combo cells are bound to the lookup table chosen by their column name. The ValueType checks
    /// come first, so a combo cell whose ValueType is double, bool or Guid gets a default value
    /// instead of a data source. A combo column name not listed gets no data source but still has
    /// its Id and Name members set.
    /// </summary>
    public void SetDefaultValues(ref DataGridViewRow row)
    {
      foreach(DataGridViewCell cell in row.Cells)
      {
        if(cell.Value == null)
        {
          if(cell.ValueType == typeof(double))
          {
            cell.Value      = 0.0;
          }
          else if(cell.ValueType == typeof(bool))
          {
            cell.Value      = false;
          }
          else if(cell.ValueType == typeof(Guid))
          {
            cell.Value      = Guid.NewGuid();
          }
          else if(cell is DataGridViewComboBoxCell)
          {
            DataGridViewComboBoxCell c  = cell as DataGridViewComboBoxCell;
            switch(row.DataGridView.Columns[cell.ColumnIndex].Name)
            {
              case "RelatedCategory":
                c.DataSource              = dtRelatedCategories.DefaultView;
                break;
              case "DistributionBy":
                c.DataSource              = dtDistributionBys.DefaultView;
                break;
              case "DistributionOn":
                c.DataSource              = dtDistributionOns.DefaultView;
                break;
              case "InsertFamilyType":
                c.DataSource              = dtInsertFamilyType.DefaultView;
                break;
              case "Justification":
                c.DataSource              = dtJustifications.DefaultView;
                break;
              case "LayoutDirection":
                c.DataSource              = dtLayoutDirections.DefaultView;
                break;
              case "LayoutRule":
                c.DataSource              = dtLayoutRules.DefaultView;
                break;
              case "Rule":
                c.DataSource              = dtRules.DefaultView;
                break;
            }
            c.ValueMember             = "Id";
            c.DisplayMember           = "Name";
          }
        }
      }
    }
    /// <summary>
    /// Builds the category lookup table with an int Id taken from the enum and the enum name as
    /// Name. Only the DefaultView is sorted by Name; the rows themselves stay in insertion order.
    /// </summary>
    public static DataTable GetRelatedCategories()
    {
      DataTable ret             = new DataTable("RelatedCategories");
      ret.Columns.Add("Id", typeof(int));
      ret.Columns.Add("Name");
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Areas);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_AreaSchemes);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_CableTray);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_CableTrayFitting);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Casework);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Ceilings);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Columns);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Conduit);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_ConduitFitting);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_CommunicationDevices);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_CurtainWallPanels);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_CurtainWallMullions);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_DataDevices);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Doors);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_DuctAccessory);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_DuctFitting);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_DuctCurves);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_DuctTerminal);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_ElectricalEquipment);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_ElectricalFixtures);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Entourage);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_FireAlarmDevices);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_FlexDuctCurves);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_FlexPipeCurves);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Floors);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Furniture);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_FurnitureSystems);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_GenericModel);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_HVAC_Zones);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_LightingDevices);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_LightingFixtures);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Lines);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_MechanicalEquipment);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_PipeAccessory);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_PipeFitting);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_PipeCurves);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_PlumbingFixtures);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Roofs);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Rooms);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_MEPSpaces);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_SecurityDevices);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_MEPSpaces);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_SpecialityEquipment);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Sprinklers);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructuralFramingSystem);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructuralColumns);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructConnections);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructuralFoundation);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructuralFraming);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructuralStiffener);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_StructuralTruss);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_TelephoneDevices);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Walls);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Windows);
      AddRelatedCategory(ref ret, BuiltInCategory.OST_Wire);
      ret.DefaultView.Sort    = "Name";
      return ret;
    }

    private static void AddRelatedCategory(ref DataTable dt, BuiltInCategory cat)
    {
      // The enum value goes into the int Id column, and its ToString text becomes the Name.
      dt.Rows.Add(new object[] { cat, cat.ToString() });
    }

    /// <summary>
    /// Copies the grid into a table of string columns, one per grid column, each holding the cell's
    /// EditedFormattedValue text so that uncommitted edits are included. __RowIndex keeps each
    /// row's grid index so the rows can be traced back after sorting.
    /// </summary>
    internal DataTable ToDataTable(DataGridView dgData)
    {
      DataTable dt                = new DataTable("RulesConfiguration");
      dt.Columns.Add("__RowIndex", typeof(int));
      foreach(DataGridViewColumn col in dgData.Columns)
      {
        DataColumn c            = new DataColumn();
        c.ColumnName            = col.Name;
        dt.Columns.Add(c);
      }
      foreach(DataGridViewRow dr in dgData.Rows)
      {
        DataRow nr              = dt.NewRow();
        nr["__RowIndex"]        = dr.Index;
        foreach(DataGridViewColumn col in dgData.Columns)
        {
          nr[col.Name]          = dr.Cells[col.Name].EditedFormattedValue.ToString();
        }
        dt.Rows.Add(nr);
      }
      return dt;
    }
    /// <summary>
    /// ElementObject keeps a reference to each item next to its field values, so a row found in the
    /// table leads back to the item. The optional RelatedCategorySort column holds the category's
    /// display name so the table can be sorted by name rather than by numeric id.
    /// </summary>
    private DataTable ToDataTable(bool addSortingData = false)
    {
      // Create DataTable
      DataTable dt                = new DataTable("RulesConfiguration");
      dt.Columns.Add("ElementObject", typeof(RulesConfigurationItem));

      // Create Columns for each Item's field
      foreach(var fi in typeof(RulesConfigurationItem).GetFields())
      {
        if(fi.IsPublic)
        {
          DataColumn column     = new DataColumn();
          column.ColumnName     = fi.Name;
          column.DataType       = fi.FieldType;
          dt.Columns.Add(column);
        }
      }

      // Add Items to the DataTable
      foreach(RulesConfigurationItem item in this.Items)
      {
        DataRow dr              = dt.NewRow();
        dr["ElementObject"]     = item;

        // Create values for each Item's field
        foreach(var fi in typeof(RulesConfigurationItem).GetFields())
        {
          if(fi.IsPublic)
          {
            dr[fi.Name]         = fi.GetValue(item);
          }
        }
        dt.Rows.Add(dr);
      }

      // If requested add additional helper columns
      if(addSortingData)
      {
        dt.Columns.Add("RelatedCategorySort");
        foreach(DataRow dr in dt.Rows)
        {
          // RelatedCategory is stored as the enum, and Convert.ToInt32 turns it into the Id used
          // for the lookup.
          dr["RelatedCategorySort"]   = GetRelatedCategoryName(Convert.ToInt32(dr["RelatedCategory"]));
        }
      }

      return dt;
    }

    private string GetRelatedCategoryName(int id)
    {
      // Builds a row filter such as "Id=5" over the related-category table. A name is returned
      // only when exactly one row matches; no match or several matches give an empty string.
      DataView dv                   = new DataView(this.dtRelatedCategories, "Id=" + id.ToString(), "", DataViewRowState.CurrentRows);
      if(dv.Count == 1)
      {
        return dv[0]["Name"].ToString();
      }
      return "";
    }

    /// <summary>
    /// Creates a boolean-typed rule parameter whose value is kept as a string, and appends it to
    /// the given set.
    /// </summary>
    private void AddRuleParameterBoolean(ref RuleParameterSet oRuleParameterSet, string name, string caption, string valueString)
    {
      RuleParameter rp          = new RuleParameter();
      rp.Name                   = name;
      rp.Caption                = caption;
      rp.ValueString            = valueString;
      rp.SetDataType(typeof(bool));
      oRuleParameterSet.RuleParameters.Add(rp);
    }

    /// <summary>
    /// Keeps the items whose hosting behavior equals the given one and whose related category, cast
    /// to int, equals the category's id. The result is a new list that may be empty, and a null
    /// category throws.
    /// </summary>
    public List<RulesConfigurationItem> GetRules(Category category, FamilyHostingBehavior familyHostingBehavior)
    {
      int iCat                      = category.Id.IntegerValue;
      return Items.Where(item => familyHostingBehavior == item.HostingBehavior && iCat == (int) item.RelatedCategory).ToList();
    }
    

    /// <summary>
    /// The only list of rules; GetRules and the item-to-table conversion read from it.
    /// </summary>
    public List<RulesConfigurationItem> Items = new List<RulesConfigurationItem>();
    private DataTable     dtRelatedCategories;
    private DataTable     dtInsertFamilyType;
    private DataTable     dtRules;
    private DataTable     dtDistributionBys;
    private DataTable     dtDistributionOns;
    private DataTable     dtLayoutDirections;
    private DataTable     dtLayoutRules;
    private DataTable     dtJustifications;
    /// <summary>
    /// Set by init through SetuiApp after loading.
    /// </summary>
    private UIApplication _uiApp;
  }
  #endregion // class RulesConfiguration
}
