using Autodesk.Revit.DB;

namespace QuadaVan.Geometry
{
    /// <summary>
    /// line edits: unbound and moved lines
    /// </summary>
    public static partial class LineUtils
    {
        /// <summary>
        /// the unbound line through the line
        /// return null if we can't
        /// </summary>
        public static Line MakeLineUnbound(this Line line)
        {
            // A null line, or an exception from CreateUnbound, gives null.
            try
            {
                if (line != null)
                {
                    return Line.CreateUnbound(line.Origin, line.Direction);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// the bound line moved by the translation
        /// </summary>
        public static Line MoveLine(this Line line, XYZ translation)
        {
            // Example: (0,0,0)-(1,0,0) moved by (0,0,3) gives (0,0,3)-(1,0,3).
            return NewLineBound(line.GetEndPoint(0) + translation, line.GetEndPoint(1) + translation);
        }
    }
}
