/*
 * Stores one point as three public doubles so XmlSerializer can persist it, and converts to and
 * from Revit XYZ. GetXYZ returns a new XYZ on every call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class PelreLiaCutPoint
    {
        public double X;
        public double Y;
        public double Z;

        public PelreLiaCutPoint()
        {
        }
        public PelreLiaCutPoint(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        public PelreLiaCutPoint(XYZ xyz)
        {
            this.X = xyz.X;
            this.Y = xyz.Y;
            this.Z = xyz.Z;
        }

        public XYZ GetXYZ()
        {
            return new XYZ(this.X, this.Y, this.Z);
        }
    }
}
