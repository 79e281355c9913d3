using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Names of family types built from a name, a separator and a running symbol.
    /// </summary>
    public static class ElementNamingUtils
    {
        /// <summary>
        /// True when no type of the family ends with the separator and the symbol (the symbol is free).
        /// </summary>
        public static bool isValidSymbol(string separator, string symbol, Family family)
        {
            string end = (separator ?? string.Empty) + symbol;
            return !family.GetFamilySymbolIds()
                .Select(x => family.Document.GetElement(x))
                .Any(x => x != null && x.Name != null && x.Name.EndsWith(end));
        }
    }
}
