/*
 * Places family instances by point, curve, host, level or face. Every overload first calls
 * Activate on the symbol, then passes its arguments unchanged to the matching
 * doc.Create.NewFamilyInstance overload and returns the new instance. Both activation and creation
 * change the document, so calls must run inside an open transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace QuadaVan.ElementUtils.CreateElementUtils
{
    /// <summary>
    /// Places family instances through doc.Create.NewFamilyInstance, activating the symbol first.
    /// </summary>
    public static class CreateFamilyInstanceUtils
    {
        public static FamilyInstance NewFamilyInstance(Document doc, XYZ location, FamilySymbol symbol, Level level, StructuralType type)
        {
            // Activation must come first, because Revit raises an error when asked to place an
            // instance of an inactive symbol.
            Activate(symbol);
            return doc.Create.NewFamilyInstance(location, symbol, level, type);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, Curve curve, FamilySymbol symbol, Level level, StructuralType type)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(curve, symbol, level, type);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, XYZ location, FamilySymbol symbol, StructuralType type)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(location, symbol, type);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, XYZ location, FamilySymbol familySymbol, Element host, Level level, StructuralType structuralType)
        {
            Activate(familySymbol);
            return doc.Create.NewFamilyInstance(location, familySymbol, host, level, structuralType);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, Reference face, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(face, location, referenceDirection, symbol);
        }

        public static FamilyInstance NewFamilyInstance(Document doc, Face face, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Activate(symbol);
            return doc.Create.NewFamilyInstance(face, location, referenceDirection, symbol);
        }

        private static void Activate(FamilySymbol symbol)
        {
            // Symbols that are already active are skipped, so repeated placements do not change
            // the symbol again; a null symbol is passed on unchanged.
            if (symbol != null && !symbol.IsActive)
            {
                symbol.Activate();
            }
        }
    }
}
