/*
 * Keeps a fire damper mapping for a document as an XML string in one field of an extensible
 * storage entity on a DataStorage element. Reading fetches the entity for the schema and
 * deserializes it into MappingInfo. Writing serializes the given MappingInfo and sets it on the
 * DataStorage that already holds this schema, or on a newly created one. Every method builds or
 * fetches the schema from the same name, GUID and field constants, so stored data is found only
 * while those stay unchanged.
 */
using QuadaVan.ElementUtils.ExtensibleStorageUtils;
using QuadaVan.ElementUtils.PersistanceUtils;
using QuadaVan.Revit.Extentions.MappingUtilities.Persistance;
using QuadaVan.Utilities.SerializationUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public class MappingPersistance
    {
        /// <summary>
        /// Null until assigned or first read through DampersMappingInfo.
        /// </summary>
        QuadaVan.Revit.Extentions.MappingUtilities.Persistance.MappingInfo _dampersMappingInfo;

        #region Public Properties
        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_Name = "CutOpeningDampersMappingDataSchema";

        [System.Xml.Serialization.XmlIgnore]
        public static string FieldName = "CutOpeningDampersMappingDataField";

        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_Documentation = "Schema for fire dampers mapping with host element types";

        /// <summary>
        /// Parsed into the schema GUID and also compared as text, ignoring case, when looking for
        /// existing storage; data written under another GUID is not found.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_GUID = "2DDA1726-52F5-4CA5-A34C-9BA9D5CC30C4";

        /// <summary>
        /// The getter never returns null: a missing or nulled value is replaced by an empty
        /// MappingInfo on the next read.
        /// </summary>
        public MappingInfo DampersMappingInfo
        {
            get
            {
                if (_dampersMappingInfo == null)
                {
                    _dampersMappingInfo = new MappingInfo();
                }
                return _dampersMappingInfo;
            }

            set
            {
                _dampersMappingInfo = value;
            }
        } 

        #endregion Public Properties

        #region Constructors
        public MappingPersistance()
        {
        }

        public MappingPersistance(MappingInfo dampersMapingInfo)
        {
            DampersMappingInfo = dampersMapingInfo;
        } 

        #endregion Constructors

        #region Static Methods

        /// <summary>
        /// Returns null when no valid entity exists, when deserialization throws, or when the
        /// result is not a MappingInfo.
        /// </summary>
        public static MappingInfo ReadDampertMappingInfoForDocument(Document doc)
        {
            try
            {
                var scheemaEntity = GetSchemaEntity(doc);
                if (scheemaEntity == null || !scheemaEntity.IsValid())
                {
                    return null;
                }
                return Serializer.DeserializeXml(scheemaEntity.Get<string>(FieldName).ToString(), typeof(MappingInfo)) as MappingInfo;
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

        /// <summary>
        /// Creating a DataStorage and setting an entity change the document, so this needs an open
        /// transaction. Any entity of this schema already on the found storage is replaced by the
        /// new one.
        /// </summary>
        public static void WriteElementPairCollectionForDocument(Document doc, MappingInfo dampersMapingInfo)
        {
            var dataStorage = GetSettingsDataStorage(doc);
            if (dataStorage == null)
            {
                dataStorage = DataStorage.Create(doc);
            }

            var entity = new Entity(GetOrCreateSchema());

            entity.Set(FieldName, QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(dampersMapingInfo));
            dataStorage.SetEntity(entity);
        }

        /// <summary>
        /// Returns the first DataStorage whose entity for this schema is valid. The condition
        /// reduces to a non-null, valid entity, and the GUID comparison then confirms the schema.
        /// </summary>
        private static DataStorage GetSettingsDataStorage(Document doc)
        {
            var storages = new FilteredElementCollector(doc).OfClass(typeof(DataStorage));

            foreach (DataStorage storage in storages)
            {
                var entity = storage.GetEntity(GetOrCreateSchema());
                if (entity != null && (entity == null || entity.IsValid()))
                {
                    if (entity.SchemaGUID.ToString().ToLower() == Schema_GUID.ToString().ToLower())
                    {
                        return storage;
                    }
                }
            }
            return null;
        }

        public static Entity GetSchemaEntity(Document doc)
        {
            var schema = GetOrCreateSchema();
            if (schema != null)
            {
                return DataStorageUtils.GetSchemaEntity(doc, schema);
            }

            return null;
        }

        /// <summary>
        /// Removes the stored entity through DataStorageUtils, fetching or creating the schema
        /// first.
        /// </summary>
        public static void DeleteSchema(Document doc)
        {
            var schema = GetOrCreateSchema();
            if (schema != null)
            {
                DataStorageUtils.DeleteSchemaEntity(doc, schema);
            }
        }

        #endregion Static Methods
    }
}
