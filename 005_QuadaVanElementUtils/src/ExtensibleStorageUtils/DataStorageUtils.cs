/*
 * Finds DataStorage elements holding a valid entity of a schema, then reads their entities,
 * removes the entity or deletes the elements. Every public method goes through GetDataStorages,
 * which returns an empty list for a null document or schema. Deleting needs an open transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace QuadaVan.ElementUtils.ExtensibleStorageUtils
{
    /// <summary>
    /// Entities of a schema kept on the document's DataStorage elements.
    /// </summary>
    public static class DataStorageUtils
    {
        public static Entity GetSchemaEntity(Document doc, Schema schema)
        {
            // With several storages, the entity of the first in collector order is returned; with
            // none, null.
            return GetSchemaEntities(doc, schema).FirstOrDefault();
        }

        public static List<Entity> GetSchemaEntities(Document doc, Schema schema)
        {
            return GetDataStorages(doc, schema).Select(d => d.GetEntity(schema)).ToList();
        }

        public static void DeleteSchemaEntity(Document doc, Schema schema)
        {
            // Only the entity is removed; the DataStorage elements stay in the document.
            GetDataStorages(doc, schema).ForEach(d => d.DeleteEntity(schema));
        }

        public static void DeleteDataStorageElementsForSchema(Document doc, Schema schema)
        {
            List<ElementId> ids = GetDataStorages(doc, schema).Select(d => d.Id).ToList();
            // Delete is called only when there are ids, so an empty match changes nothing.
            if (ids.Count > 0)
            {
                doc.Delete(ids);
            }
        }

        private static List<DataStorage> GetDataStorages(Document doc, Schema schema)
        {
            if (doc == null || schema == null)
            {
                return new List<DataStorage>();
            }
            // Storages without a valid entity of this schema are excluded, so each listed storage
            // carries one.
            return new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Cast<DataStorage>()
                .Where(d => d.GetEntity(schema).IsValid()).ToList();
        }
    }
}
