/*
 * Carries one marking on a beam: the connected beam that makes it, the point, which end of the
 * connected beam and which side of the marked beam it concerns, and curve sets describing the
 * marking's outline.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.GeometryAnalyzer.Enums;
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;

namespace QuadaVan.GeometryAnalyzer.Models
{
    /// <summary>
    /// Marking which a connected beam leaves on a beam.
    /// </summary>
    public class MarkingInfo
    {
        public string MarkedUID { get; set; }
        public IParsedBeam Beam { get; set; }
        /// <summary>
        /// An end of the connected beam (Left or Right), whereas Position is a side of the marked
        /// beam.
        /// </summary>
        public CutPosition BeamEndPosition { get; set; }
        public XYZ Point { get; set; }
        public CutPosition Position { get; set; }
        public List<Curve> Loop { get; set; }
        public List<Curve> PerpedicularCurvesToLc { get; set; }
        public List<Curve> PerpedicularCurvesToLcFullWidth { get; set; }
        public Curve CenterParallelCurve { get; set; }
        public List<Curve> ParallelCurvesToLc { get; set; }
        public Curve CenterCurvePerpedicularToLc { get; set; }
    }
}
