// Stand-in for the indexers of Autodesk.Revit.DB.Categories (Revit cannot be had here): the
// document's category of a built-in category or of a category id, as get_Item gives it.
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public partial class Categories
    {
        /// <summary>
        /// Only built-in category ids resolve in this stub; Revit also resolves other category ids.
        /// </summary>
        [IndexerName("Items")]
        public Category this[BuiltInCategory categoryId] => get_Item(categoryId);

        [IndexerName("Items")]
        public Category this[ElementId categoryId] => get_Item((BuiltInCategory)categoryId.IntegerValue);
    }
}
