// Stand-in for Autodesk.Revit.DB.Location (Revit cannot be had here): base of LocationPoint and LocationCurve.
namespace Autodesk.Revit.DB
{
    public partial class Location
    {
        /// <summary>The element the location places (set when it is given to the element).</summary>
        internal Element Owner { get; set; }
    }
}
