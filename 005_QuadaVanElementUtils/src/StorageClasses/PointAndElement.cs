using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// A point on an element, with data that goes with it (such as a direction).
    /// </summary>
    public class PointAndElement
    {
        public PointAndElement(XYZ point, Wall wall, XYZ additionalData)
        {
            Point = point;
            Element = wall;
            AdditionalData = additionalData;
        }

        public Element Element { get; set; }

        public XYZ Point { get; set; }

        public object AdditionalData { get; set; }
    }
}
