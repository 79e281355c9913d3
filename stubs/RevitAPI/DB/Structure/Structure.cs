// Stand-in for Autodesk.Revit.DB.Structure (Revit cannot be had here): the analytical model of a floor, trusses and
// the joins at the ends of structural framing members.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public partial class AnalyticalModel
    {
        private readonly List<Curve> curves;

        internal AnalyticalModel(IEnumerable<Curve> curves)
        {
            this.curves = curves.ToList();
        }

        public IList<Curve> GetCurves(AnalyticalCurveType curveType) => curves.Select(c => c.Clone()).ToList();
    }

    public partial class Truss : Element
    {
    }

    public static partial class StructuralFramingUtils
    {
        public static bool IsJoinAllowedAtEnd(FamilyInstance familyInstance, int end) => !familyInstance.joinDisallowed[end];

        public static void DisallowJoinAtEnd(FamilyInstance familyInstance, int end) =>
            Document.Change(familyInstance, () => familyInstance.joinDisallowed[end], v => familyInstance.joinDisallowed[end] = v, true);
    }
}
