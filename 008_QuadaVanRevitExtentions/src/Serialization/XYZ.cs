/*
 * Holds a Revit point's three coordinates in settable properties so a serializer can fill them
 * through the empty constructor, and builds a new Revit point from them again.
 */
using System;

namespace QuadaVan.Revit.Extentions.Serialization
{
    /// <summary>
    /// XML-serialisable copy of a Revit point or vector.
    /// </summary>
    [Serializable]
    public class XYZ
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public XYZ()
        {
        }

        public XYZ(Autodesk.Revit.DB.XYZ point)
        {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public Autodesk.Revit.DB.XYZ GetXYZ()
        {
            return new Autodesk.Revit.DB.XYZ(X, Y, Z);
        }
    }
}
