/*
 * Revit pick filter that accepts only elements passing an IFilter<Element>, and never accepts
 * references.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using QuadaVan.Common.Filtering.Interfaces;

namespace QuadaVan.Common.Filtering.SelectionFilters
{
    // ReSharper disable once InconsistentNaming
    public class SelectionFilterWithIFilter : ISelectionFilter
    {
       private readonly IFilter<Element> _filter;
       /// <summary>
       /// UniqueIds of elements already picked; matching elements are rejected so they cannot be
       /// picked twice.
       /// </summary>
       public List<string> AlreadySelectedGuids { get; set; } = new List<string>();
       public SelectionFilterWithIFilter(IFilter<Element> filter)
       {
           _filter = filter;
       }

       public bool AllowElement(Element elem)
       {
           try
           {
               // Elements with no category or an invalid category id are rejected before the
               // filter is asked; any exception also yields false.
               if (elem?.Category != null && elem.Category.Id != ElementId.InvalidElementId
                                          && AlreadySelectedGuids.All(x => x != elem.UniqueId))
                   return _filter.Belongs(elem);
           }
           catch
           {
               // ignored
           }
           return false;
       }

       public bool AllowReference(Reference reference, XYZ position)
       {
           return false;
       }
    }
}
