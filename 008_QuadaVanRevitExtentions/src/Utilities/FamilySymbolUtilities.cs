using System.Linq;
using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.Utilities
{
    /// <summary>
    /// Checks of family type names.
    /// </summary>
    public static class FamilySymbolUtilities
    {
        /// <summary>
        /// Characters Revit does not allow in names.
        /// </summary>
        private static readonly char[] ProhibitedCharacters = { '{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '~', ':', '\\' };

        /// <summary>
        /// True when the name is not empty, holds no prohibited character and no type of the family has it.
        /// </summary>
        public static bool IsFamilyTypeNameValid(string name, Family family)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(ProhibitedCharacters) >= 0)
                return false;
            return !family.GetFamilySymbolIds()
                .Select(x => family.Document.GetElement(x))
                .Any(x => x != null && x.Name == name);
        }
    }
}
