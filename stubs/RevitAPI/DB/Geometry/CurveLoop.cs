// Stand-in for Autodesk.Revit.DB.CurveLoop and CurveArray (Revit cannot be had here): a chain of curves and a plain list of curves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (var curve in curves)
            {
                loop.Append(curve);
            }
            return loop;
        }

        /// <summary>Appends a curve that starts where the loop ends (Revit refuses a gap).</summary>
        public void Append(Curve curve)
        {
            if (curves.Count > 0 && curves[curves.Count - 1].GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)) > Line.ShortCurveTolerance)
            {
                throw new ArgumentException("The curve is not contiguous with the loop.");
            }
            curves.Add(curve);
        }

        public int NumberOfCurves() => curves.Count;

        public bool IsOpen() => curves.Count == 0 || curves[0].GetEndPoint(0).DistanceTo(curves[curves.Count - 1].GetEndPoint(1)) > Line.ShortCurveTolerance;

        public double GetExactLength() => curves.Sum(c => c.Length);

        public bool HasPlane()
        {
            try
            {
                GetPlane();
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>The plane of the loop (normal by Newell's method, so a counterclockwise loop has its normal towards the viewer).</summary>
        public Plane GetPlane()
        {
            var points = curves.SelectMany(c => c.Tessellate()).ToList();
            var normal = XYZ.Zero;
            for (int i = 0; i < points.Count; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Count];
                normal += new XYZ((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
            }
            if (normal.GetLength() < XYZ.Tolerance)
            {
                throw new InvalidOperationException("The curve loop does not define a plane.");
            }
            var plane = Plane.CreateByNormalAndOrigin(normal, points[0]);
            if (points.Any(p => Math.Abs(plane.SignedDistanceTo(p)) > Line.ShortCurveTolerance))
            {
                throw new InvalidOperationException("The curve loop is not planar.");
            }
            return plane;
        }

        public bool IsCounterclockwise(XYZ normal) => GetPlane().Normal.DotProduct(normal) > 0;

        public CurveLoop CreateViaTransform(Transform transform) => Create(curves.Select(c => c.CreateTransformed(transform)).ToList());

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class CurveArray : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public int Size => curves.Count;

        public bool IsEmpty => curves.Count == 0;

        public Curve this[int index]
        {
            get => curves[index];
            set => curves[index] = value;
        }

        public void Append(Curve item) => curves.Add(item);

        public void Insert(Curve item, int index) => curves.Insert(index, item);

        public void Clear() => curves.Clear();

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
