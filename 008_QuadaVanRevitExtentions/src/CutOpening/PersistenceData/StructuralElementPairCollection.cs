/*
 * Persists the structural opening element pairs of a document as one XML string in an extensible
 * storage entity. SaveElementPairs reads what is stored, merges the incoming pairs by PairGuid
 * through UpdateElementPairEntries, and writes the whole collection back, so each save rewrites
 * every stored pair. CheckPairsForInvalidAfterTransactionCommit filters a list down to pairs worth
 * saving. The remaining methods read, locate, write and delete the storage.
 */
using QuadaVan.ElementUtils.ExtensibleStorageUtils;
using QuadaVan.ElementUtils.PersistanceUtils;
using QuadaVan.Revit.Extentions.Common.Openings;
using QuadaVan.Utilities;
using QuadaVan.Utilities.SerializationUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
    public class StructuralElementPairCollection
    {
        /// <summary>
        /// Null until set or first read through ElementPairs.
        /// </summary>
        List<ElementPair> _elementPairs;

        #region Public Properties
        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_Name = "CutOpeningStructuralOpeningsDataSchema";

        [System.Xml.Serialization.XmlIgnore]
        public static string FieldName = "CutOpeningStructuralOpeningsDataField";

        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_Documentation = "Schema for structural Openings and accosiated Element Support";

        /// <summary>
        /// Parsed into the schema GUID and also compared as text, ignoring case, when looking for
        /// existing storage; data written under another GUID is not found.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public static string Schema_GUID = "757CC49F-1D88-42C9-B2FE-C5C208EF94E1";

        /// <summary>
        /// The getter never returns null; it creates an empty list on first read.
        /// </summary>
        public List<ElementPair> ElementPairs
        {
            get
            {
                if (_elementPairs == null)
                {
                    _elementPairs = new List<ElementPair>();
                }
                return _elementPairs;
            }
            set
            {
                _elementPairs = value;
            }
        }
        #endregion Public Properties

        #region Constructors
        public StructuralElementPairCollection()
        {
        }

        public StructuralElementPairCollection(List<ElementPair> elementPairs)
        {
            ElementPairs = elementPairs;
        }

        #endregion Constructors

        #region Static Methods

        /// <summary>
        /// Must run inside an open transaction, since writing creates or changes a DataStorage
        /// element.
        /// </summary>
        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            var existingPairs = ReadElementPairCollectionForDocument(doc);
            // A null read means either no data yet or data that failed to deserialize. A valid
            // stored entity shows the second case, and throwing then keeps the stored pairs from
            // being replaced by only the new ones.
            if (existingPairs == null)
            {
                var storedEntity = GetSchemaEntity(doc);
                if (storedEntity != null && storedEntity.IsValid())
                {
                    throw new InvalidOperationException("Stored element pair data could not be read; existing data was not overwritten.");
                }
            }

            //replace or delete exishing pairs or adds the new pairs with ElementChangeType.Add
            UpdateElementPairEntries(elementPairs, ref existingPairs);

            // When nothing was stored and no pairs came in, the merge leaves null, so an empty
            // collection is written instead.
            if (CollectionUtils.IsNullOrEmptyIList(existingPairs))
            {
                existingPairs = new List<ElementPair>();
            }

            var collectionForSave = new StructuralElementPairCollection(existingPairs);
            collectionForSave.WriteElementPairCollectionForDocument(doc);
        }

        /// <summary>
        /// existingPairs is passed by ref so that, when it is null, the incoming list itself can be
        /// handed back; otherwise it is changed in place. Pairs are applied in order and matched by
        /// PairGuid, ignoring case. Delete removes every match, while any other state replaces the
        /// first match or appends. Example: existing a, b with incoming changed b, new c and Delete
        /// a gives changed b, c. A null or empty incoming list changes nothing.
        /// </summary>
        public static void UpdateElementPairEntries(List<ElementPair> elementPairs, ref List<ElementPair> existingPairs)
        {
            if (!CollectionUtils.IsNullOrEmpty(elementPairs))
            {
                if (existingPairs == null)
                {
                    existingPairs = elementPairs;
                    return;
                }
                foreach (var pair in elementPairs)
                {
                    if (pair.PairStateType == ElementChangeType.Delete)
                    {
                        existingPairs.RemoveAll(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                        continue;
                    }
                    var existingPairInd = existingPairs.FindIndex(x => x.PairGuid.ToLower() == pair.PairGuid.ToLower());
                    if (existingPairInd > -1)
                    {
                        existingPairs[existingPairInd] = pair;
                    }
                    else
                    {
                        existingPairs.Add(pair);
                    }
                }
            }
        }
        /// <summary>
        /// Returns a new list, empty for null or empty input. Pairs marked Delete are kept even
        /// without an element, so the merge can remove their stored entries. Other pairs are kept
        /// only with a non-null oElement whose Id is valid, and a pair that throws while being
        /// checked is dropped.
        /// </summary>
        public static List<ElementPair> CheckPairsForInvalidAfterTransactionCommit(List<ElementPair> elementPairsForCheck)
        {
            var correctPairsForSave = new List<ElementPair>();
            if (!CollectionUtils.IsNullOrEmptyIList(elementPairsForCheck))
            {
                foreach (var pair in elementPairsForCheck)
                {
                    try
                    {
                        if (pair != null)
                        {
                            if (pair.PairStateType == ElementChangeType.Delete || (pair.oElement != null && pair.oElement.Id != ElementId.InvalidElementId))
                            {
                                correctPairsForSave.Add(pair);
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            return correctPairsForSave;
        }

        /// <summary>
        /// Returns null when no valid entity exists or when deserialization fails or gives null.
        /// SaveElementPairs combines this null with GetSchemaEntity to tell missing data from
        /// unreadable data.
        /// </summary>
        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            try
            {
                var scheemaEntity = GetSchemaEntity(doc);
                if (scheemaEntity == null || !scheemaEntity.IsValid())
                {
                    return null;
                }
                var dataFields = Serializer.DeserializeXml(scheemaEntity.Get<string>(FieldName).ToString(), typeof(StructuralElementPairCollection)) as StructuralElementPairCollection;
                if (dataFields != null)
                {
                    return dataFields.ElementPairs;
                }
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
        /// Serializes this whole instance, every pair included, and replaces any entity of this
        /// schema on the found or newly created DataStorage.
        /// </summary>
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            var dataStorage = GetSettingsDataStorage(doc);
            if (dataStorage == null)
            {
                dataStorage = DataStorage.Create(doc);
            }

            var entity = new Entity(GetOrCreateSchema());

            entity.Set(FieldName, QuadaVan.Utilities.SerializationUtils.Serializer.SerializeXml(this));
            dataStorage.SetEntity(entity);
        }

        /// <summary>
        /// Returns the first DataStorage holding a valid entity of this schema, or null when there
        /// is none.
        /// </summary>
        private DataStorage GetSettingsDataStorage(Document doc)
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
        /// Deletes the DataStorage elements carrying this schema through DataStorageUtils. Any
        /// exception is swallowed, so a failure leaves no sign.
        /// </summary>
        public static void DeleteElementPairsData(Document doc)
        {
            try
            {
                var schema = GetOrCreateSchema();
                if (schema != null)
                {
                    DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema);
                }
            }
            catch
            {

            }
        }

    }
}
#endregion Static Methods
