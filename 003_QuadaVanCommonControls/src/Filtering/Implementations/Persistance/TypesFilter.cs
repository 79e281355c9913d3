/*
 * Serializable list of saved filters used by XmlSerializer. It always starts with three
 * placeholder rows that carry the empty filter and criteria guids. The list property is ignored by
 * XML, and an array view of the same field is what gets written under the "Filters" element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using QuadaVan.Common.Filtering.Implementations.CriteriaComparers;
using QuadaVan.Common.Filtering.Implementations.FiltersBy;
using QuadaVan.Common.Filtering.Interfaces;

using Autodesk.Revit.DB;

namespace QuadaVan.CommonControls.Filtering.Implementations.Persistance
{
	public class TypesFilter
	{
		[XmlIgnore]
		public List<PersistedFilterWithBooleanOperation> Filters
		{
			get => _filters;
			set => _filters = value;
		}

		[XmlArray(ElementName = "Filters")]
		public PersistedFilterWithBooleanOperation[] FiltersSerializationHack
		{
			get => _filters.ToArray();
			// A null or empty array from the XML leaves the existing list, and so the three
			// placeholders, untouched.
			set
			{
				if (value != null && value.Length != 0)
				{
					_filters = value.ToList();
				}
			}
		}

		/// <summary>
		/// The three default rows match the three-filter grouping that
		/// TypesFilterInstance.AllowElement evaluates.
		/// </summary>
		private List<PersistedFilterWithBooleanOperation> _filters = new List<PersistedFilterWithBooleanOperation>()
		{
			new PersistedFilterWithBooleanOperation()
			{
				FilterByGuid = new EmptyFilterBy().Guid
				, FilterCriteriaGuid = new EmptyCriteriaComparer().Guid
			}
			, new PersistedFilterWithBooleanOperation()
			{
				FilterByGuid = new EmptyFilterBy().Guid
				, FilterCriteriaGuid = new EmptyCriteriaComparer().Guid
			}
			, new PersistedFilterWithBooleanOperation()
			{
				FilterByGuid = new EmptyFilterBy().Guid
				, FilterCriteriaGuid = new EmptyCriteriaComparer().Guid
			}
		};

		public TypesFilter()
		{
		}

		/// <summary>
		/// Uids are concatenated with no separator, so the result changes whenever any row, or the
		/// order of rows, changes.
		/// </summary>
		public virtual string GetUid()
		{
			var fliterUid = string.Empty;
			foreach (var postedFilter in Filters)
			{
				fliterUid = fliterUid + postedFilter.GetUid();
			}

			return fliterUid;
		}
	}
}
