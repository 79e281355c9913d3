using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace QuadaVan.ElementUtils.StorageClasses
{
    /// <summary>
    /// A family instance with the curve (or point) it is worked on with; the base of serialised members
    /// such as CNCElement. The Revit objects are not serialised.
    /// </summary>
    public class FamilyInstanceCurve
    {
        public FamilyInstanceCurve()
        {
        }

        public FamilyInstanceCurve(FamilyInstance instance, Curve curve, XYZ point = null)
        {
            InstanceElement = instance;
            CurveOfInstance = curve;
            PointOfInstance = point;
        }

        [XmlIgnore]
        public FamilyInstance InstanceElement { get; set; }

        [XmlIgnore]
        public Curve CurveOfInstance { get; set; }

        [XmlIgnore]
        public XYZ PointOfInstance { get; set; }
    }
}
