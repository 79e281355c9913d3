// Stand-in for Autodesk.Revit.DB.Category (Revit cannot be had here): a category's id is (int) of its BuiltInCategory.
namespace Autodesk.Revit.DB
{
    public partial class Category
    {
        public Category(BuiltInCategory builtInCategory, string name = null)
        {
            Id = new ElementId(builtInCategory);
            Name = name ?? builtInCategory.ToString().Replace("OST_", string.Empty);
        }

        public ElementId Id { get; }

        public string Name { get; }

        public static Category GetCategory(Document document, BuiltInCategory builtInCategory) => document.GetCategory(builtInCategory);

        public static Category GetCategory(Document document, ElementId categoryId) => document.GetCategory((BuiltInCategory)categoryId.IntegerValue);
    }
}
