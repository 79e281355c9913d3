/*
 * Extends a TypesFilter with an extra Element predicate and a uid suffix. It reuses the source
 * filter's rows, so the uid tells the two filters apart.
 */
using System;

using Autodesk.Revit.DB;

namespace QuadaVan.CommonControls.Filtering.Implementations.Persistance
{
	public class TypesFilterWithAdditionalFilter : TypesFilter
	{
		public readonly Predicate<Element>
			AdditionalFilter;

		public string UidPostfix { get; }

		public TypesFilterWithAdditionalFilter(
			TypesFilter typesFilter
			, Predicate<Element> additionalFilter
			, string uidPostfix)
		{
			AdditionalFilter = additionalFilter;
			UidPostfix = uidPostfix;
			// This assigns the same list reference, so later changes to either object's Filters
			// are seen by both.
			this.Filters = typesFilter.Filters;
		}

		/// <summary>
		/// The suffix separates cached uids of filters that have the same rows but different
		/// predicates.
		/// </summary>
		public override string GetUid()
		{
			return base.GetUid() + UidPostfix;
		}
	}
}
