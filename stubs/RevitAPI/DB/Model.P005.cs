// Stand-in for Autodesk.Revit.DB model members that part 005's utilities call (Revit cannot be had here).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The phase the element was created in; set by the host's model.</summary>
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;

        /// <summary>The materials the element's parameters (and its type's) name.</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            IEnumerable<Parameter> parameters = parameterList.Concat(Document?.GetElement(GetTypeId())?.parameterList ?? new List<Parameter>());
            return parameters.Where(p => p.StorageType == StorageType.ElementId && Document.GetElement(p.AsElementId()) is Material)
                .Select(p => p.AsElementId()).Distinct().ToList();
        }
    }

    public partial class FamilyInstance
    {
        /// <summary>The instances nested in this one (whose SuperComponent it is).</summary>
        public ICollection<ElementId> GetSubComponentIds() =>
            Document.Elements.OfType<FamilyInstance>().Where(f => f.SuperComponent == this).Select(f => f.Id).ToList();
    }

    public partial class RevitLinkInstance
    {
        /// <summary>Stand-in only: the loaded document of the link, as the host sets it.</summary>
        public Document LinkDocument { get; set; }

        public Document GetLinkDocument() => LinkDocument;
    }

    public partial class ViewFamilyType
    {
        public ViewFamily ViewFamily { get; set; }
    }

    /// <summary>Passes the elements whose bounding box holds the point, widened by the tolerance.</summary>
    public partial class BoundingBoxContainsPointFilter : ElementFilter
    {
        private readonly XYZ point;
        private readonly double tolerance;

        public BoundingBoxContainsPointFilter(XYZ point, double tolerance = 0, bool inverted = false) : base(inverted)
        {
            this.point = point;
            this.tolerance = tolerance;
        }

        protected override bool Passes(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box != null
                && point.X >= box.Min.X - tolerance && point.X <= box.Max.X + tolerance
                && point.Y >= box.Min.Y - tolerance && point.Y <= box.Max.Y + tolerance
                && point.Z >= box.Min.Z - tolerance && point.Z <= box.Max.Z + tolerance;
        }
    }

    public static partial class UnitUtils
    {
        public static UnitGroup GetUnitGroup(UnitType unitType) =>
            unitType.ToString().StartsWith("UT_HVAC", StringComparison.Ordinal) ? UnitGroup.HVAC : UnitGroup.Common;
    }

    public partial class Family
    {
        public StructuralMaterialType StructuralMaterialType { get; set; }
    }

    public static partial class LabelUtils
    {
        public static string GetLabelFor(ParameterType parameterType) => Words(parameterType.ToString(), string.Empty);
    }

    public static partial class UnitFormatUtils
    {
        /// <summary>The value, in internal units, as text in the display units of the unit type, rounded to its accuracy.</summary>
        public static string Format(Units units, UnitType unitType, double value, bool maxAccuracy, bool forEditing) =>
            units.GetFormatOptions(unitType).Format(value);
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        /// <summary>The stand-in draws nothing: there is no view to refresh.</summary>
        public void RefreshActiveView()
        {
        }
    }
}
