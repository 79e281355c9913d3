// Stand-in for Autodesk.Revit.DB.Element (Revit cannot be had here): the element's geometry.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>Stand-in only: the element's geometry (solids, curves, instances), as the host would compute it.</summary>
        public List<GeometryObject> GeometryObjects { get; } = new List<GeometryObject>();

        /// <summary>
        /// The options are ignored here, whereas Revit uses them for the detail level, the view and
        /// whether references are computed.
        /// </summary>
        public GeometryElement get_Geometry(Options options) => GeometryObjects.Count == 0 ? null : new GeometryElement(WithFaceReferences());

        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference?.GeometryObject;
    }
}
