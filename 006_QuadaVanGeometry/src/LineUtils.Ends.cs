using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    // Members of LineUtils for unbound lines, a line's end points and middle, and lines lengthened at their ends.
    public static partial class LineUtils
    {
        public static Line NewLineUnbound(XYZ origin, XYZ direction)
        {
            return Line.CreateUnbound(origin, direction);
        }

        public static XYZ GetEndPoint(Line line, int index)
        {
            // Index 0 is the start and 1 is the end.
            return line.GetEndPoint(index);
        }

        public static XYZ GetLineMiddle(Line line)
        {
            // Example: (0,0,0) and (4,2,0) give (2,1,0).
            return (line.GetEndPoint(0) + line.GetEndPoint(1)) / 2;
        }

        /// <summary>
        /// The line lengthened by the extensions at its start and its end (a negative extension shortens it).
        /// </summary>
        public static Line LengthenLine(this Line line, double startExtension, double endExtension)
        {
            XYZ direction = (line.GetEndPoint(1) - line.GetEndPoint(0)).Normalize();
            // Example: (0,0,0)-(10,0,0) with extensions 1 and 2 gives (-1,0,0)-(12,0,0).
            return Line.CreateBound(line.GetEndPoint(0) - direction * startExtension, line.GetEndPoint(1) + direction * endExtension);
        }
    }
}
