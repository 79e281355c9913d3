// Stand-in for Autodesk.Revit.DB.MEPCurve and InsulationLiningBase (Revit cannot be had here): a duct, pipe, cable tray
// or conduit of the in-memory model. Its size is held in its size parameters (diameter, or width and height); its
// length, calculated size, insulation thickness, system name and classification are derived; its two end connectors
// stand at the ends of its location line, and its geometry is the cross-section swept along that line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class MEPCurve : HostObject
    {
        private MEPSystem system;

        /// <summary>Stand-in only: a curve of the category, of that profile, along the curve.</summary>
        protected MEPCurve(BuiltInCategory category, Curve curve, ConnectorProfileType shape)
        {
            Category = new Category(category);
            ConnectorManager = new ConnectorManager(new[] { new Connector(this, 0, shape), new Connector(this, 1, shape) });
            Computed(BuiltInParameter.CURVE_ELEM_LENGTH, () => LocationLine?.Length ?? 0.0);
            Computed(BuiltInParameter.RBS_CALCULATED_SIZE, () => CalculatedSize);
            Computed(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS, () => Insulations.Sum(i => i.Thickness));
            Computed(BuiltInParameter.RBS_SYSTEM_NAME_PARAM, () => MEPSystem?.Name ?? string.Empty);
            Computed(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, () => MEPSystem?.get_Parameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM)?.AsString() ?? string.Empty);
            Location = new LocationCurve(curve);
        }

        internal BuiltInParameter DiameterParameter { get; private set; } = BuiltInParameter.INVALID;

        internal BuiltInParameter WidthParameter { get; private set; } = BuiltInParameter.INVALID;

        internal BuiltInParameter HeightParameter { get; private set; } = BuiltInParameter.INVALID;

        public ConnectorManager ConnectorManager { get; }

        /// <summary>The system the curve belongs to (set as the host does when the curve is connected into one).</summary>
        public MEPSystem MEPSystem
        {
            get => system;
            set => Document.Change(this, () => system, v => system = v, value);
        }

        internal Curve LocationLine => (Location as LocationCurve)?.Curve;

        internal double SizeOf(BuiltInParameter parameter) => get_Parameter(parameter)?.AsDouble() ?? 0.0;

        /// <summary>The insulations hosted by the curve.</summary>
        internal IEnumerable<InsulationLiningBase> Insulations =>
            Document?.Elements.OfType<InsulationLiningBase>().Where(i => i.HostElementId == Id) ?? Enumerable.Empty<InsulationLiningBase>();

        /// <summary>Stand-in only: the size parameters of a round curve.</summary>
        protected void AddDiameter(BuiltInParameter parameter, double diameter)
        {
            DiameterParameter = AddSize(parameter, diameter);
            Rebuild();
        }

        /// <summary>Stand-in only: the size parameters of a rectangular or oval curve.</summary>
        protected void AddWidthHeight(BuiltInParameter widthParameter, double width, BuiltInParameter heightParameter, double height)
        {
            WidthParameter = AddSize(widthParameter, width);
            HeightParameter = AddSize(heightParameter, height);
            Rebuild();
        }

        private BuiltInParameter AddSize(BuiltInParameter parameter, double value)
        {
            AddParameter(parameter, value).Changed = v => Rebuild();
            return parameter;
        }

        private void Computed(BuiltInParameter parameter, Func<object> value)
        {
            var added = AddParameter(parameter, value());
            added.Computed = value;
            added.IsReadOnly = true;
        }

        /// <summary>The size as Revit shows it: "400x200" or "250ø", in the document's length units.</summary>
        private string CalculatedSize
        {
            get
            {
                var units = Parameter.UnitsOf(this).GetFormatOptions(UnitType.UT_Length).DisplayUnits;
                string Shown(BuiltInParameter p) => Math.Round(UnitUtils.ConvertFromInternalUnits(SizeOf(p), units), 2).ToString(CultureInfo.InvariantCulture);
                return DiameterParameter != BuiltInParameter.INVALID ? Shown(DiameterParameter) + "ø" : Shown(WidthParameter) + "x" + Shown(HeightParameter);
            }
        }

        internal override void LocationChanged() => Rebuild();

        /// <summary>The cross-section (width by height, or diameter by diameter) swept along a straight location line.</summary>
        private void Rebuild()
        {
            if (!(LocationLine is Line line) || line.Length <= Line.ShortCurveTolerance)
            {
                return;
            }
            var width = DiameterParameter != BuiltInParameter.INVALID ? SizeOf(DiameterParameter) : SizeOf(WidthParameter);
            var height = DiameterParameter != BuiltInParameter.INVALID ? width : SizeOf(HeightParameter);
            if (width <= 0 || height <= 0)
            {
                return;
            }
            var along = line.Direction;
            var across = CrossDirection(along);
            var up = along.CrossProduct(across);
            var start = line.GetEndPoint(0);
            var corners = new[] { -1, 1, 1, -1 }.Zip(new[] { -1, -1, 1, 1 }, (a, b) => start + across * (a * width / 2) + up * (b * height / 2)).ToList();
            var profile = CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList());
            var solid = GeometryCreationUtilities.CreateExtrusionGeometry(new[] { profile }, along, line.Length);
            Document.Change(this, () => GeometryObjects.ToList(), v => { GeometryObjects.Clear(); GeometryObjects.AddRange(v); }, new List<GeometryObject> { solid });
        }

        /// <summary>The horizontal direction square to the curve (the width's), or X for a vertical curve.</summary>
        internal static XYZ CrossDirection(XYZ along)
        {
            var across = XYZ.BasisZ.CrossProduct(along);
            return across.IsZeroLength() ? XYZ.BasisX : across.Normalize();
        }
    }

    public partial class Element
    {
        /// <summary>What the host updates when the element's location is set (a duct's geometry).</summary>
        internal virtual void LocationChanged()
        {
        }
    }

    /// <summary>An insulation or lining hosted by a duct or pipe.</summary>
    public abstract partial class InsulationLiningBase : Element
    {
        private double thickness;

        /// <summary>Stand-in only: an insulation of that thickness on the host.</summary>
        protected InsulationLiningBase(BuiltInCategory category, ElementId hostElementId, double thickness)
        {
            Category = new Category(category);
            HostElementId = hostElementId;
            this.thickness = thickness;
        }

        public ElementId HostElementId { get; }

        public double Thickness
        {
            get => thickness;
            set => Document.Change(this, () => thickness, v => thickness = v, value);
        }
    }
}
