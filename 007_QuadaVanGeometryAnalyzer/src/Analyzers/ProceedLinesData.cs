using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// Groups the lines of a profile loop into runs of lines that continue each other.
    /// </summary>
    public class ProceedLinesData
    {
        private readonly List<Line> _lines;

        public ProceedLinesData(List<Line> lines)
        {
            _lines = lines ?? new List<Line>();
        }

        /// <summary>
        /// Runs of consecutive lines where each one starts at the end of the previous one in the same direction.
        /// A run which closes the loop is joined with the first run.
        /// </summary>
        public List<List<Curve>> GetLinesContinuos()
        {
            var groups = new List<List<Curve>>();
            foreach (var line in _lines)
            {
                var last = groups.Count > 0 ? groups[groups.Count - 1] : null;
                if (last != null && IsContinuation((Line)last[last.Count - 1], line))
                    last.Add(line);
                else
                    groups.Add(new List<Curve> { line });
            }
            if (groups.Count > 1)
            {
                var lastGroup = groups[groups.Count - 1];
                if (IsContinuation((Line)lastGroup[lastGroup.Count - 1], (Line)groups[0][0]))
                {
                    lastGroup.AddRange(groups[0]);
                    groups.RemoveAt(0);
                }
            }
            return groups;
        }

        private static bool IsContinuation(Line previous, Line next)
        {
            return previous.GetEndPoint(1).IsAlmostEqualTo(next.GetEndPoint(0)) &&
                previous.Direction.IsAlmostEqualTo(next.Direction);
        }
    }
}
