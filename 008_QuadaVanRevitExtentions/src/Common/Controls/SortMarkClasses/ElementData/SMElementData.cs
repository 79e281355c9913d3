using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using QuadaVan.ElementUtils.ExtensibleStorageUtils;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.ElementData
{
    /// <summary>
    /// Sort &amp; Mark data kept on an element: named text values, stored as XML in the element's extensible storage.
    /// </summary>
    public class SMElementData : Dictionary<string, string>
    {
        private static readonly Guid SchemaGuid = new Guid("6D1C2A5E-8B3F-4C7A-9E21-5F0B8D4A1C37");
        private const string SchemaName = "SMElementData";
        private const string FieldName = "SMElementData";

        /// <summary>
        /// The data kept on the element, null when it has none.
        /// </summary>
        public static SMElementData Load(Element element)
        {
            Schema schema = GetSchema();
            string xml = SchemaUtils.GetEntityValueString(schema, element, FieldName);
            if (string.IsNullOrWhiteSpace(xml))
                return null;

            var data = new SMElementData();
            foreach (XElement item in XElement.Parse(xml).Elements("Item"))
            {
                data[(string)item.Attribute("Key")] = (string)item.Attribute("Value");
            }
            return data;
        }

        /// <summary>
        /// Writes the data onto the element (inside the caller's transaction).
        /// </summary>
        public void Save(Element element)
        {
            var xml = new XElement(SchemaName,
                this.Select(x => new XElement("Item", new XAttribute("Key", x.Key), new XAttribute("Value", x.Value ?? ""))));
            var entity = new Entity(GetSchema());
            entity.Set(FieldName, xml.ToString(SaveOptions.DisableFormatting));
            element.SetEntity(entity);
        }

        private static Schema GetSchema()
        {
            return SchemaUtils.GetOrCreateSchema(SchemaName, SchemaGuid, FieldName, "Sort & Mark data of the element");
        }
    }
}
