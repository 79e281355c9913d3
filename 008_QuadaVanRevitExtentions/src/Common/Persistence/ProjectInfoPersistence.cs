using System;
using System.Data;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using QuadaVan.ElementUtils.ExtensibleStorageUtils;

namespace QuadaVan.Revit.Extentions.Common.Persistence
{
    /// <summary>
    /// A table of rows keyed by a code, kept as XML in an extensible-storage entity of the project information.
    /// Subclasses add their own columns after the code and value columns.
    /// </summary>
    public class ProjectInfoPersistence
    {
        public static string Code_FieldName = "Code";
        public static string Value_FieldName = "Value";

        protected Document _document;
        protected DataTable _dataTable;
        private Schema _schema;
        private string _fieldName;

        /// <summary>
        /// Reads the table stored on the project information under the schema, or starts an empty one.
        /// </summary>
        protected void InitData(Document document, string schemaName, Guid schemaGuid, string fieldName, string documentation)
        {
            _document = document;
            _fieldName = fieldName;
            _schema = SchemaUtils.GetOrCreateSchema(schemaName, schemaGuid, fieldName, documentation);
            _dataTable = null;

            string xml = SchemaUtils.GetEntityValueString(_schema, document.ProjectInformation, fieldName);
            if (!string.IsNullOrWhiteSpace(xml))
            {
                var table = new DataTable();
                using (var reader = new StringReader(xml))
                {
                    table.ReadXml(reader);
                }
                _dataTable = table;
            }
            if (_dataTable == null)
            {
                _dataTable = new DataTable(schemaName);
                _dataTable.Columns.Add(Code_FieldName, typeof(string));
                _dataTable.Columns.Add(Value_FieldName, typeof(string));
            }
        }

        public DataTable GetDataTableMain()
        {
            return _dataTable;
        }

        /// <summary>
        /// The rows of that code; null before the table is read.
        /// </summary>
        public DataView GetDataView(string code)
        {
            if (_dataTable == null)
                return null;
            return new DataView(_dataTable, "[" + Code_FieldName + "] = '" + (code ?? "").Replace("'", "''") + "'", "", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// Writes the table back onto the project information; startTransaction when the caller runs none.
        /// </summary>
        public void Serialize(bool startTransaction)
        {
            if (_document == null || _dataTable == null || _schema == null)
                return;

            string xml;
            using (var writer = new StringWriter())
            {
                _dataTable.WriteXml(writer, XmlWriteMode.WriteSchema);
                xml = writer.ToString();
            }

            Transaction transaction = null;
            if (startTransaction)
            {
                transaction = new Transaction(_document, _schema.SchemaName);
                transaction.Start();
            }
            var entity = new Entity(_schema);
            entity.Set(_fieldName, xml);
            _document.ProjectInformation.SetEntity(entity);
            transaction?.Commit();
        }
    }
}
