using Autodesk.Revit.DB;

namespace QuadaVan.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// Width and height directions of the cross-section of a duct, pipe or cable tray (or a beam), and the connector
    /// they were read from.
    /// </summary>
    public class MepCurveWHVectors
    {
        public MepCurveWHVectors(XYZ widthVector, XYZ heigthVector)
        {
            WidthVector = widthVector;
            HeigthVector = heigthVector;
        }

        public MepCurveWHVectors(XYZ widthVector, XYZ heigthVector, Connector connector) : this(widthVector, heigthVector)
        {
            Connector = connector;
        }

        public XYZ WidthVector { get; set; }

        public XYZ HeigthVector { get; set; }

        /// <summary>
        /// Connector whose coordinate system gave the vectors; null when they were given.
        /// </summary>
        public Connector Connector { get; }
    }
}
