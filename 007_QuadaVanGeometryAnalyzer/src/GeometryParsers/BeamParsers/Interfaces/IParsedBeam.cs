using Autodesk.Revit.DB;
using System.Collections.Generic;

using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.GeometryAnalyzer.ValueObjects;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces
{
    /// <summary>
    /// Parsed beam.
    /// </summary>
    public interface IParsedBeam
    {
        /// <summary>
        /// Beam.
        /// </summary>
        Element Beam { get; set; }

        /// <summary>
        /// Transform.
        /// </summary>
        Transform T { get; set; }

        /// <summary>
        /// Position vectors.
        /// </summary>
        PositionVectors PV { get; set; }

        /// <summary>
        /// Boundary planes.
        /// </summary>
        BoundingPlanes BP { get; set; }

        /// <summary>
        /// Boundary faces.
        /// </summary>
        BoundingFaces BF { get; set; }

        /// <summary>
        /// Faces collection.
        /// </summary>
        List<FaceInfo> Faces { get; set; }

        /// <summary>
        /// Cuts collection.
        /// </summary>
        List<CutInfo> Cuts { get; set; }

        /// <summary>
        /// Parsed beams, connected to this.
        /// </summary>
        List<ConnectedParsedBeamInfo> ConnectedBeams { get; set; }

        /// <summary>
        /// Parsed beams, intersecinting this.
        /// </summary>
        List<ConnectedParsedBeamInfo> IntersectingBeams { get; set; }

        /// <summary>
        /// Location curve by solids calculation.
        /// </summary>
        Curve LC_by_Solids { get; }

        /// <summary>
        /// Length by solids calculation.
        /// </summary>
        double L_by_Solids { get; }

        /// <summary>
        /// Width by solids calculation.
        /// </summary>
        double W_by_Solids { get; }

        /// <summary>
        /// Height by solids calculation.
        /// </summary>
        double H_by_Solids { get; }

        /// <summary>
        /// Must be non-null before markings are stored. The analyzer assigns "Markings" through the
        /// indexer and reads it back as List&lt;MarkingInfo&gt;.
        /// </summary>
        Dictionary<string, object> AdditionalCachedProperties { get; set; } 
    }
}
