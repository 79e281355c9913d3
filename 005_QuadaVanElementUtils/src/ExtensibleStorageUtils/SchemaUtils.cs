using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace QuadaVan.ElementUtils.ExtensibleStorageUtils
{
    /// <summary>
    /// Schemas with one string field, as the program stores its XML data in them.
    /// </summary>
    public static class SchemaUtils
    {
        public static Schema GetOrCreateSchema(string name, Guid guid, string fieldName, string documentation)
        {
            Schema schema = Schema.Lookup(guid);
            if (schema != null)
            {
                return schema;
            }
            SchemaBuilder builder = new SchemaBuilder(guid);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetSchemaName(name);
            builder.SetDocumentation(documentation);
            builder.AddSimpleField(fieldName, typeof(string)).SetDocumentation(documentation);
            return builder.Finish();
        }

        /// <summary>
        /// The string in the field of the element's entity of the schema; null when the element has none.
        /// </summary>
        public static string GetEntityValueString(Schema schema, Element element, string fieldName)
        {
            Entity entity = element?.GetEntity(schema);
            if (entity == null || !entity.IsValid() || schema.GetField(fieldName) == null)
            {
                return null;
            }
            return entity.Get<string>(fieldName);
        }
    }
}
