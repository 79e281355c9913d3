/*
 * Exposes a settable SortFilterController2, the Modify2 counterpart of the Modify3 sort-filter
 * contract.
 */
using QuadaVan.Revit.Extentions.Common.Controls.Modify2.Controllers;
using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
	public interface IBidBrowserSortFilter2
	{
		SortFilterController2 SortFilterController { get; set; }
	}	
}
