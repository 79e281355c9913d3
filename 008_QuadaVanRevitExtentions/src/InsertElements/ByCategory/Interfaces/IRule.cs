/*
 * A rule is set up with the element info for a symbol and its related elements, then run. Init
 * returns IRule, so calls can chain as Init(...).Execute(), and Execute reports success as a bool.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementExtentions.StorageClasses;

namespace QuadaVan.Revit.Extentions.InsertElements.ByCategory.Interfaces
{
    public interface IRule
    {
        IRule Init(ElementInfoCS elementInfo4Symbol, List<ElementInfoCS> relatedElements);
        bool Execute();
    }
}
