/*
 * Stores a list of ElementPair objects in the Revit document as one XML string, held in an
 * extensible-storage entity on a DataStorage element. SaveElementPairs first reads the stored list
 * and merges the new pairs into it through ModelDataAnalyzer.UpdateElementPairEntries. It then
 * serializes a DampersCollection instance that wraps the merged list and writes it back. Reading
 * goes through GetSchemaEntity and XML deserialization, and it returns null both when nothing is
 * stored and when the stored text cannot be read. The static schema name, field name and GUID are
 * shared by the read and write paths.
 */
using System;
using System.Collections.Generic;
using System.IO;

using QuadaVan.ElementUtils.ExtensibleStorageUtils;
using QuadaVan.ElementUtils.PersistanceUtils;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Utilities;
using QuadaVan.Utilities.SerializationUtils;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public class DampersCollection
    {
        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_Name = "CutOpeningDampertsDataSchema";

        [System.Xml.Serialization.XmlIgnore]
        public static string FieldName = "CutOpeningDampersDataField";

        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_Documentation = "Schema for Fire Dampers and accosiated Element Support";

        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_GUID = "24517C5D-5F06-42FE-A457-2FB035F7974D";

        private List<ElementPair> _elementPairs;


        /// <summary>
        /// This is the serialized list; the getter creates an empty list on demand, so readers
        /// never get null even after null was assigned.
        /// </summary>
        public List<ElementPair> ElementPairs
        {
            get
            {
                if (_elementPairs == null) _elementPairs = new List<ElementPair>();
                return _elementPairs;
            }
            set { _elementPairs = value; }
        }


        public DampersCollection()
        {


        }
        public DampersCollection(List<ElementPair> elementPairs)
        {
            ElementPairs = elementPairs;



        }

        /// <summary>
        /// Сохраняет новые данные по типо-размерам дампферов, обновляет данные по существующим
        /// </summary>
        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            if (!elementPairs.IsNullOrEmptyIList())
            {
                var oldElementPairs = DampersCollection.ReadElementPairCollectionForDocument(doc);
                // A null read together with a valid stored entity means the stored XML failed to
                // deserialize. Throwing here stops the write below from replacing that data with a
                // list holding only the new pairs.
                if (oldElementPairs == null && GetSchemaEntity(doc) is Entity stored && stored.IsValid())
                {
                    throw new InvalidOperationException("Stored element pair data could not be read; existing data was not overwritten.");
                }

                ModelDataAnalyzer.UpdateElementPairEntries(elementPairs, ref oldElementPairs);

                // If the list is still null or empty after the merge, an empty list is written, so
                // the stored XML always holds a list element.
                if (oldElementPairs.IsNullOrEmptyIList()) oldElementPairs = new List<ElementPair>();

                var persistance = new DampersCollection(oldElementPairs);

                persistance.WriteElementPairCollectionForDocument(doc);


            }
        }


        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            try
            {
                var entity = GetSchemaEntity(doc);

                if (entity == null || !entity.IsValid()) return null;



                // The whole collection lives in the single string field FieldName; any exception
                // while reading or deserializing is swallowed by the catch and reported as null.
                var ps = Serializer.DeserializeXml(entity.Get<string>(FieldName).ToString(), typeof(DampersCollection)) as DampersCollection;

                if (ps != null) return ps.ElementPairs;


            }
            catch
            {


            }

            return null;


        }


        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID), FieldName, Schema_Documentation);
        }



        public void WriteElementPairCollectionForDocument(Document doc)
        {
            // An existing DataStorage that already carries a valid entity of this schema is
            // reused, otherwise a new one is created; creating and setting entities changes the
            // document, so the caller must have a transaction open.
            var dataStorage = GetSettingsDataStorage(doc);

            if (dataStorage == null)
            {
                dataStorage = DataStorage.Create(doc);
            }

            // A new entity replaces any earlier entity of the same schema on that DataStorage, so
            // what is stored is always the full merged list, not a delta.
            var entity = new Entity(GetOrCreateSchema());

            entity.Set<string>(FieldName, QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(this));

            dataStorage.SetEntity(entity);



        }


        /// <summary>
        /// Scans every DataStorage element and returns the first one whose entity for this schema
        /// is valid; the GUID check lowercases both sides, so letter case in Schema_GUID does not
        /// matter.
        /// </summary>
        private DataStorage GetSettingsDataStorage(Document doc)
        {
            var dataStores = new FilteredElementCollector(doc).OfClass(typeof(DataStorage));

            foreach (var ds in dataStores)
            {
                var entity = ds.GetEntity(GetOrCreateSchema());
                if (entity != null)
                {
                    if (entity != null && !entity.IsValid())
                    {
                        continue;
                    }

                    if (entity.SchemaGUID.ToString().ToLower() == Schema_GUID.ToString().ToLower())
                    {
                        return (DataStorage)ds;
                    }
                }

            }

            return null;

        }


        /// <summary>
        /// Returns null only when no schema object is obtained; otherwise the lookup of the entity
        /// is delegated to DataStorageUtils.
        /// </summary>
        public static Entity GetSchemaEntity(Document doc)
        {

            var schema = GetOrCreateSchema();

            if (schema != null)
            {
                return DataStorageUtils.GetSchemaEntity(doc, schema);

            }
            else
            {
                return null;
            }

        }


    }
}
