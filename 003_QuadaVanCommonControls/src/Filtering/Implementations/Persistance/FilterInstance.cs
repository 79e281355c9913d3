/*
 * Binds one saved filter row to live parts, a value provider, a criteria comparer and two criteria
 * converters, so that a Revit Element can be tested against it. The constructor copies the saved
 * fields from the source filter. AllowElement then uses the stored API criteria when there is one,
 * and otherwise converts the raw Criteria text first.
 */
using System;

using QuadaVan.Common.Filtering.Interfaces;
using QuadaVan.Common.ValueConverter.Interfaces;
using QuadaVan.Common.ValueProviders.Interfaces;
using QuadaVan.ElementUtils.ReflectionUtils;

using Autodesk.Revit.DB;

namespace QuadaVan.CommonControls.Filtering.Implementations.Persistance
{
	public class FilterInstance : PersistedFilterWithBooleanOperation
	{
		public IValueGeterAndSetter<Element, object> ValueProvider { get; set; }
		public ICriteriaComparer<object> CriteriaComparer { get; set; }

		public IValueConverter<object, object> CriteriaValueConverterToApi { get; set; }

		public IValueConverter<object, object> CriteriaValueConverterFromApi { get; set; }

		public FilterInstance(
			PersistedFilterWithBooleanOperation filter)
		{
			// The first call copies the PersistedFilter-level properties. The second call, with
			// its type arguments inferred from the arguments, copies at the
			// PersistedFilterWithBooleanOperation level, which carries BooleanOperation.
			ReflectionUtils.CopyBaseClassValuesToDerivedClass<PersistedFilter, FilterInstance>(filter, (this));
			ReflectionUtils.CopyBaseClassValuesToDerivedClass(filter, (this));
		}

		public bool AllowElement(Element element)
		{
			if (CriteriaApi != null)
			{
				// With no comparer, the ?. skips the call and the ?? lets the element pass.
				return CriteriaComparer?.MeetsCriteria(element, ValueProvider, CriteriaApi) ?? (true);
			}
			// A missing comparer short-circuits here too, so the conversion is not run and the
			// element passes.
			return CriteriaComparer?.MeetsCriteria(element
											, ValueProvider
											, CriteriaValueConverterToApi.Convert(Criteria)) ?? (true);
		}
	}
}
