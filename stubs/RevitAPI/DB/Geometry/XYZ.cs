// Stand-in for Autodesk.Revit.DB.XYZ and UV (Revit cannot be had here): immutable 3-D and 2-D vectors with their arithmetic.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        internal const double Tolerance = 1.0e-9;

        public XYZ() : this(0, 0, 0)
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double this[int index] => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new ArgumentOutOfRangeException(nameof(index));

        public static XYZ Zero => new XYZ(0, 0, 0);

        public static XYZ BasisX => new XYZ(1, 0, 0);

        public static XYZ BasisY => new XYZ(0, 1, 0);

        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public XYZ Add(XYZ source) => this + source;

        public XYZ Subtract(XYZ source) => this - source;

        public XYZ Negate() => new XYZ(-X, -Y, -Z);

        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;

        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);

        internal double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));

        public double GetLength() => Math.Sqrt(DotProduct(this));

        public double DistanceTo(XYZ source) => (this - source).GetLength();

        /// <summary>The unit vector of this direction; the zero vector stays zero, as in Revit.</summary>
        public XYZ Normalize()
        {
            var length = GetLength();
            return length < Tolerance ? Zero : this / length;
        }

        public bool IsZeroLength() => GetLength() < Tolerance;

        /// <summary>The angle between the two vectors, in [0, PI].</summary>
        public double AngleTo(XYZ source)
        {
            var lengths = GetLength() * source.GetLength();
            if (lengths < Tolerance)
            {
                return 0;
            }
            return Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(source) / lengths)));
        }

        /// <summary>The angle from this vector to <paramref name="right"/> turning counterclockwise about <paramref name="normal"/>, in [0, 2PI).</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var n = normal.Normalize();
            var a = (this - n * DotProduct(n)).Normalize();
            var b = (right - n * right.DotProduct(n)).Normalize();
            var angle = Math.Atan2(a.CrossProduct(b).DotProduct(n), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, Tolerance);

        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static XYZ operator -(XYZ a) => a.Negate();

        public static XYZ operator *(XYZ a, double value) => new XYZ(a.X * value, a.Y * value, a.Z * value);

        public static XYZ operator *(double value, XYZ a) => a * value;

        public static XYZ operator /(XYZ a, double value) => new XYZ(a.X / value, a.Y / value, a.Z / value);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }

    public partial class UV
    {
        public UV() : this(0, 0)
        {
        }

        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }

        public double V { get; }

        public static UV Zero => new UV(0, 0);

        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);

        public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);

        public double DistanceTo(UV source) => Math.Sqrt((U - source.U) * (U - source.U) + (V - source.V) * (V - source.V));

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9})", U, V);
    }
}
