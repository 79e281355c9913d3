// Stand-in for Autodesk.Revit.DB.Reference (Revit cannot be had here): the members that refer to a piece of an element's geometry.
namespace Autodesk.Revit.DB
{
    public partial class Reference
    {
        /// <summary>Stand-in only: a reference to a face, edge or curve of an element, picked at a point.</summary>
        public Reference(Element element, GeometryObject geometryObject, XYZ globalPoint = null) : this(element)
        {
            GeometryObject = geometryObject;
            GlobalPoint = globalPoint;
            GeometryIndex = element?.GeometryObjects.IndexOf(geometryObject) ?? -1;
        }

        internal GeometryObject GeometryObject { get; }

        internal int GeometryIndex { get; } = -1;

        public XYZ GlobalPoint { get; }

        public ElementId LinkedElementId { get; internal set; } = ElementId.InvalidElementId;

        /// <summary>The element's unique id, then the index of the geometry object when the reference has one.</summary>
        public string ConvertToStableRepresentation(Document document)
        {
            var element = document.GetElement(ElementId);
            var id = element?.UniqueId ?? ElementId.IntegerValue.ToString();
            // Unlike Revit's, these strings carry no kind such as SURFACE or LINEAR after the
            // index.
            return GeometryIndex >= 0 ? id + ":" + GeometryIndex : id;
        }
    }
}
