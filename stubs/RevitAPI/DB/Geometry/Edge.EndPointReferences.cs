// Stand-in for Autodesk.Revit.DB.Edge (Revit cannot be had here): the references to an edge's end points.
namespace Autodesk.Revit.DB
{
    public partial class Edge
    {
        /// <summary>A reference to the edge's end point 0 or 1, of the element the edge's reference names.</summary>
        public Reference GetEndPointReference(int index)
        {
            var reference = new Reference(null, this, curve.GetEndPoint(index));
            if (Reference != null)
                reference.ElementId = Reference.ElementId;

            return reference;
        }
    }
}
