/*
 * Persists fire damper data in extensible storage on the project information element, through the
 * inherited ProjectInfoPersistence table. Each row is keyed by the code column and gets an extra
 * DamperInfo column holding a DamperInfo serialized to XML. Init loads the table and collects
 * information about the linked Revit documents. InitIfExists calls Init only when the stored field
 * already holds text. The getters deserialize rows one by one. A row that is blank or fails to
 * deserialize counts as no match and is never raised as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using System.Data;
using QuadaVan.Utilities;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.ElementExtentions;
using QuadaVan.Utilities.SerializationUtils;
using SerializationUtils = QuadaVan.Utilities.SerializationUtils;
using ExtensibleStorageUtils = QuadaVan.ElementUtils.ExtensibleStorageUtils;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public class DampersProjectInfoPersistence : Persistence.ProjectInfoPersistence
    {
		/// <summary>
		/// The schema name, GUID, field name and documentation are passed together to InitData and
		/// GetOrCreateSchema. In Revit the schema GUID identifies the storage, so the same GUID
		/// must be used for stored data to be found again.
		/// </summary>
		public static string FireDamper_SchemaName = "CutOpeningFireDamperDataSchema";
		public static string FireDamper_FieldName = "CutOpeningFireDamperDataField";
		public static string FireDamper_Documentation = "Schema for inserted fire dampers and assotia";
		public static Guid FireDamper_Persistance_GUID = new Guid("E2D20935-D4C0-429F-BD52-5D73AA1EA4A9");
        private static string DamperInfo_FieldName = "DamperInfo";
		/// <summary>
		/// Set by Init from the RVT link instances of the document; it stays null on any instance
		/// created by the failure path.
		/// </summary>
		public List<QuadaVan.ElementExtentions.DocumentInfo> LinkedDocumentInformationData;
		/// <summary>
		/// On any exception this returns either a bare instance, with no table and no link data,
		/// when initNewOnFailure is true, or null.
		/// </summary>
		public static DampersProjectInfoPersistence Init(Document document, bool initNewOnFailure)
		{
			try
			{
				var ps = new DampersProjectInfoPersistence();
				ps.InitData(document, FireDamper_SchemaName, FireDamper_Persistance_GUID, FireDamper_FieldName, FireDamper_Documentation);

				// The column is added only if InitData did not produce it, so a loaded table keeps
				// its existing DamperInfo values.
				if (!ps._dataTable.Columns.Contains(DamperInfo_FieldName))
				{
					ps._dataTable.Columns.Add(DamperInfo_FieldName, typeof(string));
				}

				// Collects link instances of the RVT links category; their documents are resolved
				// and summarized into LinkedDocumentInformationData.
				var links = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_RvtLinks).OfClass(typeof(Instance)).ToElements();

				ps.LinkedDocumentInformationData = ElementExtentions.DocumentInfo.GetLinkedDocumentsInformation(document, DocumentUtils.GetLinkedDocumentsFromLinkElements(links, document));

				return ps;
			}
			catch (Exception ex)
			{
			}
			if (initNewOnFailure)
			{
				return new DampersProjectInfoPersistence();
			}
			return null;
		}
		
		public static DampersProjectInfoPersistence InitIfExists(Document document)
		{
			try
			{
				// GetOrCreateSchema is used even for this existence check. The method returns null
				// when the stored string is empty or whitespace, or when anything throws.
				var schema = ExtensibleStorageUtils.SchemaUtils.GetOrCreateSchema(FireDamper_SchemaName, FireDamper_Persistance_GUID,
				FireDamper_FieldName, FireDamper_Documentation);

				if (schema != null)
				{
					var val = ExtensibleStorageUtils.SchemaUtils.GetEntityValueString(schema, document.ProjectInformation, FireDamper_FieldName);
					if (!string.IsNullOrWhiteSpace(val))
					{
						// initNewOnFailure is false here, so a failed load also yields null rather
						// than an empty instance.
						return Init(document, false);
					}
				}
			}
			catch (Exception ex)
			{
			}
			return null;
		}

        /// <summary>
        /// Adds a row when the view has no rows and overwrites the DamperInfo cell when it has
        /// exactly one. With two or more rows, a null table or a null view, nothing changes.
        /// </summary>
        public void SetDamperInfo(string damperUID, DamperInfo damperInfo)
        {
            if (_dataTable == null)
            {
                return;
            }
            DataView dv = GetDataView(damperUID);
            if (dv == null)
            {
                return;
            }
            if (dv.Count == 0)
            {
                // The positional array assumes the column order code, second base column,
                // DamperInfo, and leaves the middle column as an empty string.
                _dataTable.Rows.Add(new object[] { damperUID, "", Serializer.SerializeXml(damperInfo) });
            }
            else if (dv.Count == 1)
            {
                dv[0][DamperInfo_FieldName] = Serializer.SerializeXml(damperInfo);
            }
        }

        /// <summary>
        /// Scans rows in order and stops at the first row whose code equals damperUID. If that
        /// row's XML is blank or fails to deserialize, it returns null without looking at later
        /// rows.
        /// </summary>
        public DamperInfo GetDamperInfo(string damperUID)
        {
            DataTable dt = GetDataTableMain();
            foreach (DataRow row in dt.Rows)
            {
                string uid = row[Code_FieldName].ToString();
                if (uid == damperUID)
                {
                    DamperInfo result = null;
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(row[DamperInfo_FieldName].ToString()))
                        {
                            result = (DamperInfo)SerializationUtils.Serializer.DeserializeXml(row[DamperInfo_FieldName].ToString(), typeof(DamperInfo));
                        }
                    }
                    catch
                    {
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the damperID stored inside the deserialized XML rather than on the row key,
        /// and returns the first match. A damperID of -1 never matches, so DamperInfo values marked
        /// -1 cannot be found by id.
        /// </summary>
        public DamperInfo GetDamperInfo(int openingID)
        {
            DataTable dt = GetDataTableMain();
            if (dt != null)
            {
                try
                {
                    foreach (DataRow row in dt.Rows)
                    {
						DamperInfo result = null;
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(row[DamperInfo_FieldName].ToString()))
                            {
                                result = (DamperInfo)SerializationUtils.Serializer.DeserializeXml(row[DamperInfo_FieldName].ToString(), typeof(DamperInfo));
                            }
                        }
                        catch
                        {
                        }

                        if (result != null)
                        {
                            if (result.damperID != -1)
                            {
                                if (result.damperID == openingID)
                                { 
                                    return result;
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Always returns a list, which is empty when the table is null or no row deserializes;
        /// rows that fail are left out rather than stopping the loop.
        /// </summary>
        public List<DamperInfo> GetAllDamperInfo()
        {
            DataTable dt = GetDataTableMain();
            List<DamperInfo> results = new List<DamperInfo>();
            if (dt != null)
            {
                try
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        DamperInfo result = null;
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(row[DamperInfo_FieldName].ToString()))
                            {
                                result = (DamperInfo)SerializationUtils.Serializer.DeserializeXml(row[DamperInfo_FieldName].ToString(), typeof(DamperInfo));
                            }
                        }
                        catch
                        {
                        }
                        if (result != null)
                        {
                            results.Add(result);
                        }
                    }
                }
                catch { }
            }
            return results;
        }

        /// <summary>
        /// Stores the uid of deleted element also
        /// </summary>
        public void DeleteElement(Element damper, ref List<string> deletedUids)
        {
            try
            {
                // UniqueId is read before deletion because the element cannot be queried once
                // deleted. The uid is added only when the delete did not throw, and deletedUids
                // must already be a list.
                var uID = damper.UniqueId;
                DocumentUtils.DeleteElement(damper);
                deletedUids.Add(uID);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes only the first row whose code matches damperInfo.damperUID. Returning right
        /// after Remove avoids continuing a foreach over a collection that has just changed.
        /// </summary>
        public void RemoveDamperInfo(DamperInfo damperInfo)
        {
            DataTable dt = GetDataTableMain();
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        string uid = row[Code_FieldName].ToString();
                        if (uid == damperInfo.damperUID)
                        {
                            dt.Rows.Remove(row);
                            return;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

    }
}
