/*
 * Keeps, on the project information, one row per window that maps its code to the unique id of the
 * radiator inserted for it. GetRadiatorUid reads the first matching row, and SetRadiator updates
 * that row or adds a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Persistence;

namespace QuadaVan.Revit.Extentions.MepUnits.MepPiping
{
    /// <summary>
    /// Which radiator was inserted under which window, kept on the project information: code = the window's
    /// document title and unique id, value = the radiator's unique id.
    /// </summary>
    public class InsertedRadiatorDataPersistence : ProjectInfoPersistence
    {
        private static readonly Guid SchemaGuid = new Guid("5B7C3E1A-9D42-4F6B-8E21-3A0C6D9F4B17");
        private const string SchemaName = "QuadaVanInsertedRadiatorData";
        private const string FieldName = "InsertedRadiatorData";

        public List<DocumentInfo> LinkedDocumentInformationData { get; private set; }

        public static InsertedRadiatorDataPersistence Init(Document document, List<DocumentInfo> linkedDocumentInformationData, bool create)
        {
            InsertedRadiatorDataPersistence persistence = new InsertedRadiatorDataPersistence { LinkedDocumentInformationData = linkedDocumentInformationData };
            persistence.InitData(document, SchemaName, SchemaGuid, FieldName, "Radiators inserted under windows");
            // With create false, returns null when nothing is stored, so callers can tell that no
            // data exists.
            if (!create && persistence.GetDataTableMain().Rows.Count == 0)
                return null;
            return persistence;
        }

        public static string GetWindowCode(Element window)
        {
            // A window with unique id u in a document titled T gives "T:u", so the same id in
            // documents with different titles gives different codes. A null document gives ":u".
            return (window.Document?.Title ?? string.Empty) + ":" + window.UniqueId;
        }

        public string GetRadiatorUid(Element window)
        {
            DataView view = GetDataView(GetWindowCode(window));
            // Only the first matching row is read; returns null when there is no view or no match.
            return view != null && view.Count > 0 ? view[0][Value_FieldName].ToString() : null;
        }

        public void SetRadiator(Element window, string radiatorUid)
        {
            DataView view = GetDataView(GetWindowCode(window));
            // With no view, nothing is written.
            if (view == null)
                return;
            // Adds a row only when the code is not yet there, and otherwise overwrites the first
            // match, so repeated calls do not add more rows for the same window.
            if (view.Count == 0)
                _dataTable.Rows.Add(GetWindowCode(window), radiatorUid);
            else
                view[0][Value_FieldName] = radiatorUid;
        }
    }
}
