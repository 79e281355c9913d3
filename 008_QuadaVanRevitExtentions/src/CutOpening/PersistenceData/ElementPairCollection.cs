/*
 * Saves and loads lists of ElementPair as XML strings in Revit extensible storage, with each batch
 * of pairs serialized into its own DataStorage element under one schema. SaveElementPairs reads
 * the stored pairs, merges in the new ones through ModelDataAnalyzer, deletes every DataStorage
 * element of the schema and writes the merged list back in chunks.
 * ReadElementPairCollectionForDocument concatenates the pairs from every entity it finds.
 * OpenXmlFile loads the same data from a file and falls back to the older single-pair-list format.
 * Writing creates document elements, so it needs an open Revit transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.PersistanceUtils;
using QuadaVan.ElementUtils.ExtensibleStorageUtils;
using QuadaVan.Utilities;
using QuadaVan.Revit.Extentions.Utilities;
using QuadaVan.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using QuadaVan.Utilities.SerializationUtils;
using AppDomainUtils = QuadaVan.Utilities.AppDomainUtils;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
	public class ElementPairCollection
	{
		[XmlIgnore]
		public static string Schema_Name = "CutOpeningOpeningsDataSchema";

		[XmlIgnore]
		public static string FieldName = "CutOpeningOpeningsDataField";

		[XmlIgnore]
		public static string Schema_Documentation = "Schema for Openings and accosiated Element Support";

		[XmlIgnore]
		public static string Schema_GUID = "15EBBD59-67F6-4AA6-8A95-44DC0188ADCD";

		private string _cutOpeningXMLVersion = "1.0";

		private List<ElementPair> _elementPairs;

		/// <summary>
		/// Per-thread switch that lets ReadElementPairCollectionForDocument throw instead of
		/// returning null; only SaveElementPairs turns it on and its finally block turns it off.
		/// </summary>
		[ThreadStatic]
		private static bool _rethrowReadErrors;

		public string CutOpeningXMLVersion
		{
			get
			{
				return _cutOpeningXMLVersion;
			}
			set
			{
				_cutOpeningXMLVersion = value;
			}
		}

		/// <summary>
		/// Never returns null, because a missing list, including one set to null, is replaced by an
		/// empty one on the next get.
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

		public ElementPairCollection()
		{
		}

		public ElementPairCollection(List<ElementPair> elementPairs)
		{
			ElementPairs = elementPairs;
		}

		/// <summary>
		/// Tries the collection format first, then ElementPair.OpenXmlFile, and returns null if
		/// either throws.
		/// </summary>
		public static List<ElementPair> OpenXmlFile(string filePath)
		{
			try
			{
				if (AppDomainUtils.ApplicationData.DeserializeXmlFromPath(typeof(ElementPairCollection), filePath, false) is ElementPairCollection elementPairCollection)
				{
					return elementPairCollection.ElementPairs;
				}
				return ElementPair.OpenXmlFile(filePath);
			}
			catch
			{
			}
			return null;
		}

		public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
		{
			List<ElementPair> list;
			// A swallowed read error would look like an empty store, so the merge would hold only
			// the new pairs and deleting the old storage below would lose the saved ones;
			// rethrowing stops the save before anything is deleted.
			_rethrowReadErrors = true;
			try
			{
				list = ReadElementPairCollectionForDocument(doc);
			}
			finally
			{
				_rethrowReadErrors = false;
			}
			ModelDataAnalyzer.UpdateElementPairEntries(elementPairs, ref list);
			if (CollectionUtils.IsNullOrEmptyIList(list))
			{
				list = new List<ElementPair>();
			}
			try
			{
				Schema orCreateSchema = GetOrCreateSchema();
				if (orCreateSchema != null)
				{
					DataStorageUtils.DeleteDataStorageElementsForSchema(doc, orCreateSchema);
				}
			}
			catch
			{
			}
			// With nothing to save, one empty collection is still written so that the schema keeps
			// a storage element.
			if (CollectionUtils.IsNullOrEmptyIList(list))
			{
				new ElementPairCollection(list).WriteElementPairCollectionForDocument(doc);
				return;
			}
			List<ElementPair> list2 = new List<ElementPair>();
			// Writes a chunk when i is 0, every multiple of 100 and the last index, so 250 pairs
			// become chunks of 1, 100, 100 and 49, each in its own DataStorage element.
			for (int i = 0; i < list.Count; i++)
			{
				list2.Add(list[i]);
				if (i == list.Count - 1 || i % 100 == 0)
				{
					new ElementPairCollection(list2).WriteElementPairCollectionForDocument(doc);
					list2 = new List<ElementPair>();
				}
			}
		}

		/// <summary>
		/// Returns null rather than an empty list when there are no entities or no pairs, and
		/// swallows exceptions unless the rethrow flag is set.
		/// </summary>
		public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
		{
			try
			{
				List<Entity> schemaEntities = DataStorageUtils.GetSchemaEntities(doc, GetOrCreateSchema());
				if (!CollectionUtils.IsNullOrEmptyIList(schemaEntities))
				{
					List<ElementPair> list = new List<ElementPair>();
					foreach (Entity item in schemaEntities)
					{
						if (item != null && item.IsValid())
						{
							if (QuadaVan.Utilities.SerializationUtils.Serializer.DeserializeXml(item.Get<string>(FieldName).ToString(), typeof(ElementPairCollection)) is ElementPairCollection elementPairCollection && !CollectionUtils.IsNullOrEmptyIList(elementPairCollection.ElementPairs))
							{
								list.AddRange(elementPairCollection.ElementPairs);
							}
						}
					}
					if (!CollectionUtils.IsNullOrEmptyIList(list))
					{
						return list;
					}
				}
			}
			catch when (!_rethrowReadErrors)
			{
			}
			return null;
		}

		public static Schema GetOrCreateSchema()
		{
			Guid schemaGUID = new Guid(Schema_GUID);
			return SchemaUtils.GetOrCreateSchema(Schema_Name, schemaGUID, FieldName, Schema_Documentation);
		}

		/// <summary>
		/// Each call creates a new DataStorage element, so repeated calls add entities instead of
		/// replacing them; SaveElementPairs deletes the old ones first for that reason.
		/// </summary>
		public void WriteElementPairCollectionForDocument(Document doc)
		{
			DataStorage obj = DataStorage.Create(doc);
			Entity entity = new Entity(GetOrCreateSchema());
			entity.Set(FieldName, Serializer.SerializeXml(this));
			((Element)obj).SetEntity(entity);
		}

		/// <summary>
		/// Removes every DataStorage element of this schema and ignores any failure.
		/// </summary>
		public static void DeleteElementPairsData(Document doc)
		{
			try
			{
				Schema orCreateSchema = GetOrCreateSchema();
				if (orCreateSchema != null)
				{
					DataStorageUtils.DeleteDataStorageElementsForSchema(doc, orCreateSchema);
				}
			}
			catch
			{
			}
		}
	}
}
