/*
 * Stores one XML-serialized MappingInfo object in the key/value data table inherited from
 * ProjectInfoPersistence, in the row whose code column equals CodeID. InitIfExists reads the
 * mapping field on the document's ProjectInformation element and only builds an instance, through
 * InitPersistance and the inherited InitData, when that stored string is not blank. SetOpeningInfo
 * then inserts or overwrites the CodeID row, and GetMappingInfo reads it back. Both factory
 * methods catch every exception and return null.
 */
using System;
using System.Data;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.ElementUtils.ExtensibleStorageUtils;
using QuadaVan.Revit.Extentions.Common.Persistence;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Utilities.SerializationUtils;

namespace QuadaVan.Revit.Extentions.MappingUtilities.Persistance
{
  public class MappingProjectInfoPersistance : ProjectInfoPersistence
  {
    public string Mapping_SchemaName = "CutOpeningMappingDataSchema";
    public string Mapping_FieldName = "CutOpeningMappingDataField";
    public string Mapping_Documentation = "Schema for CutOpening element types mapping";
    public Guid Mapping_Persistance_GUID = new Guid("A490E546-E9B4-4E22-98D1-7A069B7724C8");

    /// <summary>
    /// Key written to the code column that marks the row holding the serialized mapping.
    /// </summary>
    public string CodeID = "E2D22849-8F60-47E6-906F-A97E8921A74A";

    public static MappingProjectInfoPersistance InitPersistance(
      Document document,
      string Mapping_SchemaName,
      string Mapping_FieldName,
      string Mapping_Documentation,
      Guid Mapping_Persistance_GUID)
    {
      try
      {
        //Создание инфо в PI
        MappingProjectInfoPersistance persistance =  new MappingProjectInfoPersistance();
        // InitData takes the GUID before the field name, unlike this method's parameter order.
        persistance.InitData(
        document,
        Mapping_SchemaName,
        Mapping_Persistance_GUID,
        Mapping_FieldName,
        Mapping_Documentation);
        return persistance;
      }
      catch
      {
      }
      // Reached only when construction or InitData threw.
      return null;
    }

    /// <summary>
    /// Инициализируем инфо на PI, если оно уже есть
    /// </summary>
    public static MappingProjectInfoPersistance InitIfExists(
      Document document,
      string Mapping_SchemaName,
      string Mapping_FieldName,
      string Mapping_Documentation,
      Guid Mapping_Persistance_GUID)
    {
      try
      {
        Schema schema = QuadaVan.ElementUtils.ExtensibleStorageUtils.SchemaUtils.GetOrCreateSchema(Mapping_SchemaName, Mapping_Persistance_GUID, Mapping_FieldName, Mapping_Documentation);
        //Если была запись на основную инфо - то занимаемся её инициализацией
        if (schema != null && !String.IsNullOrWhiteSpace( SchemaUtils.GetEntityValueString(schema, document.ProjectInformation, Mapping_FieldName)))
        {
          // Only runs when a non-blank value is already stored, so a null result also means no
          // mapping has been saved yet.
          return MappingProjectInfoPersistance.InitPersistance(document, Mapping_SchemaName, Mapping_FieldName, Mapping_Documentation, Mapping_Persistance_GUID);
        }
      }
      catch (Exception ex)
      {
      }
      return null;
    }

    /// <summary>
    /// Заносит строки в основную таблицу данных
    /// </summary>
    public void SetOpeningInfo(MappingInfo mappingInfo)
    {
      {
        // Nothing is written until the inherited table has been loaded.
        if (_dataTable == null)
          return;
        DataView DVOpeningInfo = GetDataView(CodeID);
        if (DVOpeningInfo == null)
          return;
        // With no CodeID row a new one is added as code plus XML.
        if (DVOpeningInfo.Count == 0)
        {
          _dataTable.Rows.Add(CodeID, Serializer.SerializeXml(mappingInfo));
          return;
        }
        // One row is overwritten in place, while two or more matching rows leave the table
        // unchanged.
        if (DVOpeningInfo.Count == 1)
        {
          DVOpeningInfo[0][ProjectInfoPersistence.Value_FieldName] = Serializer.SerializeXml(mappingInfo);
          return;
        }
      }
    }

    public MappingInfo GetMappingInfo()
    {
      // Only the first row with CodeID is read.
      foreach (DataRow row in this.GetDataTableMain().Rows)
      {
        if (row[ProjectInfoPersistence.Code_FieldName].ToString() == this.CodeID)
        {
          MappingInfo openingInfo = null;
          // A blank value or failed deserialization returns null without checking later rows.
          try
          {
            if (!String.IsNullOrWhiteSpace(row[ProjectInfoPersistence.Value_FieldName].ToString()))
              openingInfo = QuadaVan.Utilities.SerializationUtils.Serializer.DeserializeXml(row[ProjectInfoPersistence.Value_FieldName].ToString(), typeof(MappingInfo)) as
                MappingInfo;
          }
          catch
          {
          }
          return openingInfo;
        }
      }
      // No row carries CodeID.
      return null;
    }
  }


}
