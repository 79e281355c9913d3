/*
 * Holds a point as three plain double properties that XML serialization can write; the serializer
 * ignores the Revit XYZ view, which is rebuilt from those three values on each read.
 */
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// An XML-serialisable point or vector.
    /// </summary>
    public class XYZPoint
    {
        public XYZPoint()
        {
        }

        public XYZPoint(XYZ p)
        {
            XYZ = p;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        [XmlIgnore]
        public XYZ XYZ
        {
            get => GetXYZ();
            set
            {
                // A null XYZ stores the origin (0, 0, 0).
                X = value?.X ?? 0;
                Y = value?.Y ?? 0;
                Z = value?.Z ?? 0;
            }
        }

        public XYZ GetXYZ()
        {
            return new XYZ(X, Y, Z);
        }
    }
}
