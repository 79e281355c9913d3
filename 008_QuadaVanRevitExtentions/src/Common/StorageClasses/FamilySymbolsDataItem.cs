/*
 * Decides whether a family symbol is allowed in two stages. If PartTypes is non-empty and the
 * symbol belongs to Category, its part type must be in the list. The symbol must then pass the
 * AllowFamilySymbolFilter delegate. Any exception makes the symbol allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Utilities;

namespace QuadaVan.Revit.Extentions.Common.StorageClasses
{
    public class FamilySymbolsDataItem
    {
        public BuiltInCategory Category;
     
        public bool AllowFamilySymbol(FamilySymbol fs)
        {
            //check for PartType
            try
            {
                if (PartTypes != null && PartTypes.Count > 0)
                {
                    // Symbols of other categories, or with no category, skip the part type check
                    // and go straight to the delegate.
                    if (fs != null && fs.Category != null && fs.Category.Id.IntegerValue == (int)Category)
                    {
                        if (PartTypes.Any(x => x == QuadaVan.ElementUtils.PartTypeUtils.GetPartType(fs)) == false)
                        {
                            return false;
                        }
                    }
                }
                //check for filter delegate
                return AllowFamilySymbolFilter(fs);
            }
            catch { }
            return true;
        }
        public List<PartType> PartTypes = new List<PartType>();
        /// <summary>
        /// The default delegate accepts every symbol, so only PartTypes restricts until a caller
        /// replaces it.
        /// </summary>
        public Predicate<FamilySymbol> AllowFamilySymbolFilter = (FamilySymbol x) => true;
    }
}
