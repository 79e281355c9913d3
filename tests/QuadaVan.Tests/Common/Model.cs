using Autodesk.Revit.DB;

namespace QuadaVan.Tests.Common
{
    /// <summary>A small model built through the Revit stand-in.</summary>
    internal static class Model
    {
        /// <summary>
        /// Parameters are added in the order given. Their values may be double, int or string, and
        /// each one goes to AddParameter as is.
        /// </summary>
        public static Element Add(Document doc, BuiltInCategory category, string name, params (string Name, object Value)[] parameters)
        {
            var element = doc.Add(new Element { Category = Category.GetCategory(doc, category) });
            element.Name = name;
            foreach (var p in parameters)
                element.AddParameter(p.Name, p.Value);
            return element;
        }
    }
}
