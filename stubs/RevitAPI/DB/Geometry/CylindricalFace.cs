// Stand-in for Autodesk.Revit.DB.CylindricalFace, RuledFace and HermiteFace (Revit cannot be had here).
// Cylinder: X(u, v) = Origin + Radius[0] cos u + Radius[1] sin u + Axis v. Ruled: the segment from curve 0 to curve 1.
// Hermite: a bicubic Hermite patch through a grid of points. u and v of the last two run over [0, 1].
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class CylindricalFace : Face
    {
        private readonly XYZ[] radius;
        private readonly double minU, maxU, minV, maxV;
        private readonly int side;

        /// <summary>Stand-in only: the piece minU..maxU (angles), minV..maxV (along the axis) of a cylinder; the normal
        /// points away from the axis, or towards it when <paramref name="inward"/>.</summary>
        public CylindricalFace(XYZ origin, XYZ axis, XYZ radiusX, XYZ radiusY, double minU, double maxU, double minV, double maxV, bool inward = false)
        {
            Origin = origin;
            Axis = axis.Normalize();
            radius = new[] { radiusX, radiusY };
            this.minU = minU;
            this.maxU = maxU;
            this.minV = minV;
            this.maxV = maxV;
            side = inward ? -1 : 1;
        }

        public XYZ Origin { get; }

        public XYZ Axis { get; }

        public XYZ get_Radius(int index) => radius[index];

        private double R => radius[0].GetLength();

        public override XYZ Evaluate(UV params0) =>
            Origin + radius[0] * Math.Cos(params0.U) + radius[1] * Math.Sin(params0.U) + Axis * params0.V;

        public override XYZ ComputeNormal(UV point) =>
            (radius[0].Normalize() * Math.Cos(point.U) + radius[1].Normalize() * Math.Sin(point.U)) * side;

        public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(minU, minV, maxU, maxV);

        internal override UV ProjectToSurface(XYZ point)
        {
            var d = point - Origin;
            var u = Math.Atan2(d.DotProduct(radius[1].Normalize()), d.DotProduct(radius[0].Normalize()));
            var mid = (minU + maxU) / 2;
            u += 2 * Math.PI * Math.Round((mid - u) / (2 * Math.PI));
            return new UV(u, d.DotProduct(Axis));
        }

        public override double Area => R * (maxU - minU) * (maxV - minV);

        internal override double PositionFlux =>
            side * R * (maxV - minV) * (Origin.DotProduct(radius[0].Normalize()) * (Math.Sin(maxU) - Math.Sin(minU))
                - Origin.DotProduct(radius[1].Normalize()) * (Math.Cos(maxU) - Math.Cos(minU)) + R * (maxU - minU));
    }

    public partial class RuledFace : Face
    {
        private readonly Curve[] curves;

        /// <summary>Stand-in only: the ruled surface between two curves.</summary>
        public RuledFace(Curve curve0, Curve curve1)
        {
            curves = new[] { curve0, curve1 };
        }

        public Curve get_Curve(int index) => curves[index];

        public override XYZ Evaluate(UV params0) =>
            curves[0].Evaluate(params0.U, true) * (1 - params0.V) + curves[1].Evaluate(params0.U, true) * params0.V;

        public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, 1, 1);
    }

    public partial class HermiteFace : Face
    {
        private readonly List<HermiteSpline> rows;

        /// <summary>Stand-in only: the patch through the rows of a grid of points.</summary>
        public HermiteFace(IList<IList<XYZ>> grid)
        {
            rows = grid.Select(row => HermiteSpline.Create(row, false)).ToList();
        }

        public override XYZ Evaluate(UV params0)
        {
            var column = rows.Select(row => row.Evaluate(params0.U, true)).ToList();
            return HermiteSpline.Create(column, false).Evaluate(params0.V, true);
        }

        public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, 1, 1);
    }
}
