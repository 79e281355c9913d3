/*
 * Ordering option that sorts elements by element id.
 */
using System.Collections.Generic;
using QuadaVan.Common.Ordering.Interfaces;
using Autodesk.Revit.DB;
using Ac.Mui;
using System.Linq;

namespace QuadaVan.Common.Ordering.Implementations
{
    public class OrderByElementsId : IOrderBy<List<Element>>
    {
        public List<Element> Order(List<Element> items)
        {
            if (items == null) return null;
            // Returns a new list sorted ascending by IntegerValue and leaves the input as is.
            return items.OrderBy(x => x.Id.IntegerValue).ToList();
        }

        public string Name { get; set; } = Localization.GetString("globalCaptionOrderByID", "ID");
        public string Guid { get; set; } = "7ED87C8E-D77D-470C-8C4D-5C4E72BBACC6";
    }
}
