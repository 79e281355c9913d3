/*
 * Extension helpers that gather element data Revit spreads over several objects. They cover a
 * family's symbols, filtered beam symbols, a category as an enum and a beam's slope angle. They
 * also cover sub-components, part names or numbers with the id as fallback, a bound parameter
 * definition with its categories, the host, the creation phase and materials. Lookups by id go
 * through the element's own document and drop ids that resolve to nothing or to another class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Extension methods on elements, families and categories that the element utilities call.
    /// </summary>
    public static class ElementExtentionUtils
    {
        public static List<FamilySymbol> Symbols(this Family family)
        {
            if (family == null)
            {
                return new List<FamilySymbol>();
            }
            // Ids that do not resolve to a FamilySymbol are dropped rather than returned as null.
            return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id) as FamilySymbol).Where(s => s != null).ToList();
        }

        /// <summary>
        /// The symbols of the named families (all when no name is given) that are of the structural material and at least as wide and high as asked.
        /// </summary>
        public static List<FamilySymbol> FilterOutFamilySymbols(this List<FamilySymbol> symbols, List<string> familyNames, double? minimumWidth, double? minimumHeight, StructuralMaterialType material)
        {
            // A null or empty name list applies no name filter, a null minimum skips that
            // dimension test, and a null symbol list gives an empty list. For example, with
            // minimumWidth 0.5 a symbol is kept only if BeamUtils.GetBeamB returns 0.5 or more.
            return symbols?.Where(s => (familyNames == null || familyNames.Count == 0 || familyNames.Contains(s.FamilyName))
                && s.Family?.StructuralMaterialType == material
                && (minimumWidth == null || BeamUtils.GetBeamB(s) >= minimumWidth.Value)
                && (minimumHeight == null || BeamUtils.GetBeamH(s) >= minimumHeight.Value)).ToList() ?? new List<FamilySymbol>();
        }

        public static BuiltInCategory GetBuiltInCategory(this Category category)
        {
            // The id is cast directly, so a user-defined category yields a value that is no named
            // BuiltInCategory member; null gives INVALID.
            return category == null ? BuiltInCategory.INVALID : (BuiltInCategory)category.Id.IntegerValue;
        }

        /// <summary>
        /// The angle of the beam's axis with the horizontal plane (0 for a horizontal beam).
        /// </summary>
        public static double GetAngleWithHorizontalPlain(this FamilyInstance beam)
        {
            Curve curve = (beam?.Location as LocationCurve)?.Curve;
            if (curve == null)
            {
                return 0;
            }
            // Z of the unit chord is the sine of the slope, and clamping to [-1, 1] keeps Asin
            // from returning NaN when rounding pushes Z past 1. For example, a rise of 3 over a
            // run of 4 gives Z = 0.6 and about 0.6435 radians. A beam that falls from start to end
            // gives a negative angle.
            XYZ direction = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
            return Math.Asin(Math.Max(-1, Math.Min(1, direction.Z)));
        }

        public static List<Element> GetSubComponents(this FamilyInstance instance)
        {
            // A null instance gives null, not an empty list.
            return instance?.GetSubComponentIds().Select(id => instance.Document.GetElement(id)).Where(e => e != null).ToList();
        }

        public static string GetCNCPartNameOrId(this Element e)
        {
            // When the parameter text is empty, the integer id is returned as text instead.
            string name = e.GetParameter("CNC Part Name").GetParameterValueAsStringNotNullable(string.Empty);
            return string.IsNullOrEmpty(name) ? e.Id.IntegerValue.ToString() : name;
        }

        public static string GetCNCPartNumberOrId(this Element e)
        {
            string number = e.GetParameter("CNC Part Number").GetParameterValueAsStringNotNullable(string.Empty);
            return string.IsNullOrEmpty(number) ? e.Id.IntegerValue.ToString() : number;
        }

        /// <summary>
        /// The definition bound under the name, and the categories it is bound to.
        /// </summary>
        public static Definition GetParametersDefinition(this BindingMap bindings, string name, ref CategorySet categories)
        {
            DefinitionBindingMapIterator iterator = bindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                // Bindings are walked in iterator order, and the first definition whose name
                // matches exactly (case-sensitive) wins. categories is set only on a match and is
                // null when that binding is not an ElementBinding.
                if (iterator.Key != null && iterator.Key.Name == name)
                {
                    categories = (iterator.Current as ElementBinding)?.Categories;
                    return iterator.Key;
                }
            }
            return null;
        }

        public static Element GetHostElement(this Element e)
        {
            // A family instance's Host is preferred; other elements, or a null Host, fall through
            // to GetHost.
            return (e as FamilyInstance)?.Host ?? e.GetHost();
        }

        public static Phase GetPhase(this Element e)
        {
            return e?.Document.GetElement(e.CreatedPhaseId) as Phase;
        }

        public static List<Material> GetMaterials(this Element e)
        {
            // Passing false leaves paint materials out; ids that do not resolve to a Material are
            // dropped.
            return e.GetMaterialIds(false).Select(id => e.Document.GetElement(id) as Material).Where(m => m != null).ToList();
        }
    }
}
