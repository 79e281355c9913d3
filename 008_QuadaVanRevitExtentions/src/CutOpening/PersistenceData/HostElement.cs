/*
 * Holds the identity of a Revit element in a form that can be serialized to XML: integer id,
 * UniqueId, their original values and link and file details. The live element and its document
 * info are marked XmlIgnore, so after deserialization they are null until set again.
 */
using Autodesk.Revit.DB;
using QuadaVan.ElementExtentions;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.CutOpening.PersistenceData
{
	public class HostElement
	{
		public int Id;

		public string GUID;

		public string OriginalGUID;

		public string PairGuid;

		public string RvtFileName;

		public string LinkedDocInstancesGUID;

		public string CutCategoryName;

		[XmlIgnore]
		public Element oElement;

		[XmlIgnore]
		public DocumentInfo DocInfo;

		/// <summary>
		/// Stays -1 unless a non-null element was given.
		/// </summary>
		public int OriginalId = -1;

		public HostElement()
		{
		}

		public HostElement(Element el)
		{
			if (el != null)
			{
				try
				{
					OriginalId = el.Id.IntegerValue;
					OriginalGUID = el.UniqueId;
					Id = el.Id.IntegerValue;
					GUID = el.UniqueId;
					oElement = el;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Runs the single-argument constructor first and then repeats its assignments, adding only
		/// DocInfo, which the other constructor never sets.
		/// </summary>
		public HostElement(Element el, DocumentInfo hostDocument)
			: this(el)
		{
			if (el != null)
			{
				try
				{
					OriginalId = el.Id.IntegerValue;
					OriginalGUID = el.UniqueId;
					Id = el.Id.IntegerValue;
					GUID = el.UniqueId;
					oElement = el;
					DocInfo = hostDocument;
				}
				catch
				{
				}
			}
		}
	}
}
