/*
 * Holds a line segment as six public coordinate fields so XmlSerializer can store it: X0/Y0/Z0 for
 * the start and X1/Y1/Z1 for the end. On request it turns them back into Revit points or a Line,
 * and conversion failures are caught and returned as null instead of thrown.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using QuadaVan.Geometry;
using QuadaVan.Revit.Extentions.Common.StorageClasses;
using System.Xml.Serialization;

namespace QuadaVan.Revit.Extentions.Common.Openings.Serialization
{
    public class CORvtCutLine 
    {
        public double X0;
        public double Y0;
        public double Z0;
        public double X1;
        public double Y1;
        public double Z1;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create an instance before it fills
        /// the fields.
        /// </summary>
        public CORvtCutLine()
        {

        }
        /// <summary>
        /// Endpoint index 0 becomes X0/Y0/Z0 and index 1 becomes X1/Y1/Z1, so the line's direction
        /// is kept.
        /// </summary>
        public CORvtCutLine(Autodesk.Revit.DB.Line line)
            : this(CurveUtils.GetEndPoint(line, 0), CurveUtils.GetEndPoint(line, 1))
        {
        }

        public CORvtCutLine(XYZ p0, XYZ p1)
        {
            this.X0 = p0.X;
            this.Y0 = p0.Y;
            this.Z0 = p0.Z;
            this.X1 = p1.X;
            this.Y1 = p1.Y;
            this.Z1 = p1.Z;
        }


        /// <summary>
        /// Both overloads build the same line from the stored coordinates. Any exception from
        /// LineUtils.NewLine gives null, so callers must check the result.
        /// </summary>
        public Autodesk.Revit.DB.Line GetGeometryLine(UIApplication uiApp)
        {
            Line line = null;
            try
            {
                line = LineUtils.NewLine(new XYZ(this.X0, this.Y0, this.Z0), new XYZ(this.X1, this.Y1, this.Z1), true);
            }
            catch
            {

            }
            return line;

        }
        public Autodesk.Revit.DB.Line GetGeometryLine(Document doc)
        {
            Line line = null;
            try
            {
                line = LineUtils.NewLine(new XYZ(this.X0, this.Y0, this.Z0), new XYZ(this.X1, this.Y1, this.Z1), true);
            }
            catch
            {

            }
            return line;
        }

        public XYZ GetP0()
        {
            XYZ p0 = null;
            try
            {
                p0 = new XYZ(this.X0, this.Y0, this.Z0);
            }
            catch
            {

            }
            return p0;

        }

        public XYZ GetP1()
        {
            XYZ p1 = null;
            try
            {
                p1 = new XYZ(this.X1, this.Y1, this.Z1);
            }
            catch
            {

            }
            return p1;

        }
    }
}
