using System;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using QuadaVan.ElementUtils.ExtensibleStorageUtils;

namespace QuadaVan.ElementUtils.PersistanceUtils
{
    /// <summary>
    /// Information of type <typeparamref name="T"/> kept on elements as XML in one string field of a schema.
    /// </summary>
    public class GeneralElementSchema<T> where T : class
    {
        private readonly Schema _schema;
        private readonly string _fieldName;

        public GeneralElementSchema(string schemaName, Guid guid, string fieldName, string documentation = "")
        {
            _fieldName = fieldName;
            _schema = SchemaUtils.GetOrCreateSchema(schemaName, guid, fieldName, documentation);
        }

        /// <summary>
        /// The element's information; null when it carries none.
        /// </summary>
        public T GetInfo(Element element)
        {
            string xml = SchemaUtils.GetEntityValueString(_schema, element, _fieldName);
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(typeof(T)).Deserialize(reader) as T;
            }
        }
    }
}
