/*
 * Declares two sort-and-filter contracts. The first exposes two settable KeyValue row-filter lists
 * and a list of sort strings. The second exposes a settable SortFilterController3 under the same
 * property name that the Modify2 contract uses for its SortFilterController2.
 */
using System.Collections.Generic;

using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.ElementExtentions;
using QuadaVan.Revit.Extentions.Common.Controls.Modify3.Controllers;
using QuadaVan.ElementExtentions.StorageClasses;

namespace QuadaVan.Revit.Extentions.Common.Controls.Modify3.Interfaces
{
	public interface IBidBrowserSort
	{
        List<KeyValue> RowFilter { get; set; }
        List<KeyValue> RowFilterGrid { get; set; }
        List<string> Sort { get; set; }
	}
	
	public interface IBidBrowserSortFilter3
	{
		SortFilterController3 SortFilterController { get; set; }
	}	
}
