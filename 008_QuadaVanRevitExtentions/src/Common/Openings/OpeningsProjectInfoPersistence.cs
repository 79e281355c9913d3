/*
 * Keeps opening and cut-out records as XML strings in a table stored in extensible storage on the
 * project information element, with each row keyed by a UID column. Init loads the table through
 * the base class, adds the two string columns this class needs when they are missing, and resolves
 * the project's Revit link instances to their documents. The setters serialize one object into one
 * column of the keyed row, adding the row when none matches. The getters scan every row and
 * deserialize it, skipping rows whose XML is blank or fails to parse. GetElements turns a stored
 * record back into live elements in the host or linked document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.ExtensibleStorageUtils;
using QuadaVan.Revit.Extentions.Common.Persistence;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;

using QuadaVan.Utilities.SerializationUtils;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    public class OpeningsProjectInfoPersistence : ProjectInfoPersistence
    {

        /// <summary>
        /// Init and InitIfExists both read these schema identifiers, so they must stay identical to
        /// the values already saved in projects.
        /// </summary>
        public static string GroupProjectInfoPersistence_SchemaName = "OpeningsProjectInfoDataSchema";
        public static string GroupProjectInfoPersistence_FieldName = "OpeningInfoDataField";
        public static string GroupProjectInfoPersistence_Documentation = "Schema for Openings and accosiated Element Support";
        public static String GroupProjectInfoPersistence_GUID = "72729F59-0282-48AE-9B29-3E5B56D9BE06";

        /// <summary>
        /// Column names inside the stored table: one holds an OpeningInfo XML string and the other
        /// a PelreLia_CutOut XML string, both looked up by name on each read and write.
        /// </summary>
        private static string _openings_FieldName = "OpeningInfo";
        private static string _cutOut_FieldName = "CutOut";
        /// <summary>
        /// Filled by Init with one entry per resolved linked document. GetElements uses it to
        /// choose the document that holds a record's source element.
        /// </summary>
        public List<DocumentInfo> LinkedDocumentInformationData;

        /// <summary>
        /// Any exception during loading discards the half-built object. initNewOnFailure then
        /// decides between returning an empty instance and returning null.
        /// </summary>
        public static OpeningsProjectInfoPersistence Init(Document document, bool initNewOnFailure)
        {
            try
            {

                var persistence = new OpeningsProjectInfoPersistence();
                // The base class loads or creates the stored table for this schema into _dataTable
                // and keeps the document for later element lookups.
                persistence.InitData(document, GroupProjectInfoPersistence_SchemaName, new Guid(GroupProjectInfoPersistence_GUID), GroupProjectInfoPersistence_FieldName, GroupProjectInfoPersistence_Documentation);
                
                // Both columns are added only when absent, so tables that lack them still accept
                // the by-name reads and writes below, and existing columns are left untouched.
                if (!persistence._dataTable.Columns.Contains(_openings_FieldName)) 
                {
                    persistence._dataTable.Columns.Add(_openings_FieldName, typeof(string));
                }
                if (!persistence._dataTable.Columns.Contains(_cutOut_FieldName))
                {
                    persistence._dataTable.Columns.Add(_cutOut_FieldName, typeof(string));
                }
                // Collects the Revit link instances in the host document, which are needed to map
                // a record's linked-instance UID to the linked document.
                IList<Element> links = new FilteredElementCollector(document)
                  .OfCategory(BuiltInCategory.OST_RvtLinks)
                  .OfClass(typeof(Instance))
                  .ToElements();

                persistence.LinkedDocumentInformationData = DocumentInfo.GetLinkedDocumentsInformation(document, links.GetLinkedDocumentsFromLinkElements(document));

                return persistence;
            }
            catch (System.Exception)
            {


            }
            // This instance never had InitData called on it, so it carries none of the loaded data
            // or link information.
            if (initNewOnFailure)
            {
                return new OpeningsProjectInfoPersistence();
            }
            return null;
        }

        /// <summary>
        /// Returns a loaded instance only when the project already holds non-blank data in the
        /// schema field. It returns null on blank data or on any exception, and never falls back to
        /// an empty instance.
        /// </summary>
        public static OpeningsProjectInfoPersistence InitIfExists(Document document)
        {
            try
            {


                // GetOrCreateSchema can create the schema when it does not exist, so this check
                // may register a schema even when it then returns null.
                Schema schema =  SchemaUtils.GetOrCreateSchema(OpeningsProjectInfoPersistence.GroupProjectInfoPersistence_SchemaName,
                new Guid(OpeningsProjectInfoPersistence.GroupProjectInfoPersistence_GUID), OpeningsProjectInfoPersistence.GroupProjectInfoPersistence_FieldName, OpeningsProjectInfoPersistence.GroupProjectInfoPersistence_Documentation);
                if (schema != null)
                {
                    String data = SchemaUtils.GetEntityValueString(schema, document.ProjectInformation, OpeningsProjectInfoPersistence.GroupProjectInfoPersistence_FieldName);
                    if (!string.IsNullOrWhiteSpace(data))
                    {
                        return OpeningsProjectInfoPersistence.Init(document, false);
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Writes one opening record under openingUID. Zero matching rows adds a row and one match
        /// overwrites only the openings column. More than one match, or a missing table or view,
        /// writes nothing.
        /// </summary>
        public void SetOpeningInfo(string openingUID, OpeningInfo openingInfo)
        {
            if (_dataTable == null)
                return;
            DataView view = this.GetDataView(openingUID);
            if (view == null)
                return;
            if (view.Count == 0)
                _dataTable.Rows.Add(new object[] { openingUID, "" , QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(openingInfo)});
            else if (view.Count == 1)
                view[0][_openings_FieldName] = QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(openingInfo);

        }
        
        /// <summary>
        /// Compares the key column to openingUID exactly and case-sensitively. The first matching
        /// row decides the result, so if its XML is blank or fails to parse, null is returned
        /// without checking later rows.
        /// </summary>
        public OpeningInfo GetOpeningInfo(string openingUID)
        {
            DataTable dataTable = this.GetDataTableMain();
            foreach (DataRow row in dataTable.Rows)
            {
                if (row[Code_FieldName].ToString() == openingUID)
                {
                    OpeningInfo info = null;
                    try
                    {
                        if (!String.IsNullOrWhiteSpace(row[_openings_FieldName].ToString()))
                            info = Serializer.DeserializeXml(row[_openings_FieldName].ToString(), typeof(OpeningInfo)) as OpeningInfo;
                    }
                    catch { }
                    return info;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Deserializes each row in turn and returns the first record whose openingID equals the
        /// argument. Records with openingID -1 never match, so passing -1 always yields null.
        /// </summary>
        public OpeningInfo GetOpeningInfo(int openingID)
        {
            DataTable dataTable = this.GetDataTableMain();
            if (null != dataTable)
            {
                try
                {
                    foreach(DataRow row in dataTable.Rows)
                    {
                        OpeningInfo info = null;
                        try
                        {
                            if (!String.IsNullOrWhiteSpace(row[_openings_FieldName].ToString()))
                                info = Serializer.DeserializeXml(row[_openings_FieldName].ToString(), typeof(OpeningInfo)) as OpeningInfo;
                        }
                        catch { }
                        if (info != null && info.openingID != -1 && info.openingID == openingID)
                        {
                            return info;
                        }
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// Returns every row that deserializes to an OpeningInfo. Blank or unparsable rows,
        /// including rows holding only a cut-out, are skipped, and a missing table gives an empty
        /// list.
        /// </summary>
        public List<OpeningInfo> GetAllOpeningInfo()
        {
            DataTable dataTable = this.GetDataTableMain();
            List<OpeningInfo> openings = new List<OpeningInfo>();
            if (null != dataTable)
            {
                try
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        OpeningInfo info = null;
                        try
                        {
                            if (!String.IsNullOrWhiteSpace(row[_openings_FieldName].ToString()))
                                info = Serializer.DeserializeXml(row[_openings_FieldName].ToString(), typeof(OpeningInfo)) as OpeningInfo;
                        }
                        catch { }
                        if (info != null)
                        {
                            openings.Add(info);
                        }
                    }
                }
                catch { }
            }
            return openings;
        }
        /// <summary>
        /// Uses the argument rather than the field of the same name. It keeps records whose
        /// linkedInstancesUID matches a given link instance's UniqueId, compared
        /// case-insensitively. An exception inside the filter ends the scan and returns what was
        /// collected so far.
        /// </summary>
        public List<OpeningInfo> GetAllOpeningInfo(List<DocumentInfo> LinkedDocumentInformationData)
        {
            DataTable dataTable = this.GetDataTableMain();
            List<OpeningInfo> openings = new List<OpeningInfo>();
            if (null != dataTable)
            {
                try
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        OpeningInfo info = null;
                        try
                        {
                            if (!String.IsNullOrWhiteSpace(row[_openings_FieldName].ToString()))
                                info = Serializer.DeserializeXml(row[_openings_FieldName].ToString(), typeof(OpeningInfo)) as OpeningInfo;
                        }
                        catch { }
                        if (info != null && LinkedDocumentInformationData.Any(x => x != null && x.LinkDocInst != null && x.LinkDocInst.UniqueId.ToUpper() == info.linkedInstancesUID.ToUpper()))
                        {
                            openings.Add(info);
                        }
                    }
                }
                catch { }
            }
            return openings;
        }
        /// <summary>
        /// Keeps records whose formOpeningFromUID equals the UniqueId of any given element,
        /// ignoring case. Every row is checked against the whole element list.
        /// </summary>
        public List<OpeningInfo> GetAllOpeningInfo(List<Element> elements)
        {
            DataTable dataTable = this.GetDataTableMain();
            List<OpeningInfo> openings = new List<OpeningInfo>();
            if (null != dataTable)
            {
                try
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        OpeningInfo info = null;
                        try
                        {
                            if (!String.IsNullOrWhiteSpace(row[_openings_FieldName].ToString()))
                                info = Serializer.DeserializeXml(row[_openings_FieldName].ToString(), typeof(OpeningInfo)) as OpeningInfo;
                        }
                        catch { }
                        if (info != null && elements.Any(x => x != null && x.UniqueId.ToUpper() == info.formOpeningFromUID.ToUpper()))
                        {
                            openings.Add(info);
                        }
                    }
                }
                catch { }
            }
            return openings;
        }
        /// <summary>
        /// Keeps only records whose linkedInstancesUID is the literal string "-1".
        /// </summary>
        public List<OpeningInfo> GetAllOpeningInfoWithLocalWindow()
        {
            DataTable dataTable = this.GetDataTableMain();
            List<OpeningInfo> openings = new List<OpeningInfo>();
            if (null != dataTable)
            {
                try
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        OpeningInfo info = null;
                        try
                        {
                            if (!String.IsNullOrWhiteSpace(row[_openings_FieldName].ToString()))
                                info = Serializer.DeserializeXml(row[_openings_FieldName].ToString(), typeof(OpeningInfo)) as OpeningInfo;
                        }
                        catch { }
                        if (info != null && !String.IsNullOrWhiteSpace(info.linkedInstancesUID) && info.linkedInstancesUID == "-1")
                        {
                            openings.Add(info);
                        }
                    }
                }
                catch { }
            }
            return openings;
        }

        /// <summary>
        /// Resolves a record to live elements: the opening and the link instance come from the host
        /// document. The source element comes from the linked document when the instance's UID
        /// matches an entry in LinkedDocumentInformationData, and from the host otherwise. A null
        /// record sets every output to null.
        /// </summary>
        public void GetElements(OpeningInfo openingInfo, out Element window, out Element opening, out Instance instance)
        {
            if (openingInfo != null)
            {
                
                window = null;
                opening = CollectorUtils.GetElement(this._document, openingInfo.openingUID);
                instance = CollectorUtils.GetElement(this._document, openingInfo.linkedInstancesUID) as Autodesk.Revit.DB.Instance;
                Document DocLink = this._document;
                String LinkedInstancesUniqueId = null;
                if (instance != null)
                {
                    LinkedInstancesUniqueId = instance.UniqueId;
                }
                // When no instance was found, the UID passed here is null and DocLink stays the
                // host document.
                DocumentInfo docIndex = DocumentInfo.GetLinkedDocument(this.LinkedDocumentInformationData, LinkedInstancesUniqueId);
                if (docIndex != null)
                {
                    DocLink = docIndex.Doc;
                }
                window = CollectorUtils.GetElement(DocLink, openingInfo.formOpeningFromUID);
            }
            else
            {
                window = null;
                opening = null;
                instance = null;
            }
        }
        /// <summary>
        /// Same resolution as the three-output overload, plus the element the opening cuts, which
        /// is looked up in the host document by openingCutsUID.
        /// </summary>
        public void GetElements(OpeningInfo openingInfo, out Element wall, out Element window, out Element opening, out Instance instance)
        {
            if (openingInfo != null)
            {
                
                wall = null;
                window = null;
                opening = CollectorUtils.GetElement(this._document ,openingInfo.openingUID);
                instance = CollectorUtils.GetElement(this._document, openingInfo.linkedInstancesUID) as Autodesk.Revit.DB.Instance;
                Document DocLink = this._document;
                String LinkedInstancesUniqueId = null;
                if (instance != null)
                {
                    LinkedInstancesUniqueId = instance.UniqueId;
                }
                DocumentInfo docIndex = DocumentInfo.GetLinkedDocument(this.LinkedDocumentInformationData, LinkedInstancesUniqueId);
                if (docIndex != null)
                {
                    DocLink = docIndex.Doc;
                }
                    window = CollectorUtils.GetElement(DocLink, openingInfo.formOpeningFromUID);
                wall = CollectorUtils.GetElement(this._document, openingInfo.openingCutsUID);
            }
            else
            {
                window = null;
                opening = null;
                instance = null;
                wall = null;
            }
        }

        /// <summary>
        /// The UID is read before deletion because the element cannot be queried once it is
        /// deleted. Any exception is swallowed, so the UID is recorded only when the delete call
        /// returned normally.
        /// </summary>
        public void DeleteElement(Element opening, ref List<string> deletedUids)
        {
            try
            {
                String UID = opening.UniqueId;
                DocumentUtils.DeleteElement(opening);
                deletedUids.Add(UID);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Removes the first row whose key equals the record's openingUID. Returning straight after
        /// Remove stops the foreach before it advances over the changed row collection.
        /// </summary>
        internal void RemoveOpeningInfo(OpeningInfo openingInfo)
        {
            DataTable dataTable = this.GetDataTableMain();
            if (null != dataTable)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        if (row[ProjectInfoPersistence.Code_FieldName].ToString() == openingInfo.openingUID)
                        {
                            dataTable.Rows.Remove(row);
                            return;
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Builds a fresh container from every row whose cut-out column deserializes. Rows without
        /// a cut-out are skipped.
        /// </summary>
        public PelreLia_CutOuts GetCutOuts()
        {
            DataTable dataTable = this.GetDataTableMain();
            PelreLia_CutOuts agaOuts = new PelreLia_CutOuts();
            agaOuts.CutOuts = new List<PelreLia_CutOut>();
            if (null != dataTable)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        PelreLia_CutOut temp = null;
                        try
                        {
                            temp = Serializer.DeserializeXml(row[_cutOut_FieldName].ToString(), typeof(PelreLia_CutOut)) as PelreLia_CutOut;
                        }
                        catch { }
                        if (temp != null)
                        {
                            // Every loaded cut-out starts flagged as unchanged, so only later
                            // edits in this session set the flag.
                            temp.changedInSession = false;
                            agaOuts.CutOuts.Add(temp);
                        }

                    }
                    catch { }
                }
            }
            return agaOuts;

        }
        /// <summary>
        /// Mirrors SetOpeningInfo for the cut-out column: it adds the row when none matches,
        /// overwrites it on one match and does nothing otherwise. Any exception is swallowed, so a
        /// failed write is silent.
        /// </summary>
        public void SetCutOut(string cutOutUID, PelreLia_CutOut cut)
        {
            try
            {


                if (_dataTable == null)
                    return;
                DataView view = this.GetDataView(cutOutUID);
                if (view == null)
                    return;
                if (view.Count == 0)
                    _dataTable.Rows.Add(new object[] { cutOutUID, "", null , QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(cut) });
                else if (view.Count == 1)
                    view[0][_cutOut_FieldName] = QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(cut);
            }
            catch {
            }
        }
        /// <summary>
        /// Removes the first row keyed by the cut-out's UID and returns immediately so the
        /// enumeration does not continue over the modified rows.
        /// </summary>
        internal void RemoveCutOut(PelreLia_CutOut cut)
        {
            DataTable dataTable = this.GetDataTableMain();
            if (null != dataTable)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    if (row[ProjectInfoPersistence.Code_FieldName].ToString() == cut.UID)
                    {
                        try
                        {
                            dataTable.Rows.Remove(row);
                            return;
                        }
                        catch { }
                    }
                }
            }
        }
    }
}
