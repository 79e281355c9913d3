/*
 * Keeps a beam's bounding faces in six lists, one per side, and maps the CutPosition sides onto
 * them. AllBoundingFaces joins the lists afresh on each read, so Contains and FindCutPositions
 * always see the current contents.
 */
using System.Collections.Generic;
using System.Linq;
using QuadaVan.GeometryAnalyzer.Enums;

namespace QuadaVan.GeometryAnalyzer.Models
{
    /// <summary>
    /// Bounding faces of a beam, grouped by the side (bounding plane) they lie on.
    /// </summary>
    public class BoundingFaces
    {
        /// <summary>
        /// Each list starts empty but can be set to null; the readers below skip null lists.
        /// </summary>
        public List<FaceInfo> LeftFaces { get; set; } = new List<FaceInfo>();
        public List<FaceInfo> RightFaces { get; set; } = new List<FaceInfo>();
        public List<FaceInfo> TopFaces { get; set; } = new List<FaceInfo>();
        public List<FaceInfo> BottomFaces { get; set; } = new List<FaceInfo>();
        public List<FaceInfo> FrontFaces { get; set; } = new List<FaceInfo>();
        public List<FaceInfo> BackFaces { get; set; } = new List<FaceInfo>();

        /// <summary>
        /// A new list on each read, in Left, Right, Top, Bottom, Front, Back order; adding to it
        /// does not change any side, and a face held by two sides appears twice.
        /// </summary>
        public List<FaceInfo> AllBoundingFaces
        {
            get
            {
                var r = new List<FaceInfo>();
                foreach (var faces in new[] { LeftFaces, RightFaces, TopFaces, BottomFaces, FrontFaces, BackFaces })
                {
                    if (faces != null) r.AddRange(faces);
                }
                return r;
            }
        }

        public BoundingFaces() { }

        public bool Contains(FaceInfo face)
        {
            // Faces match by GUID, so another FaceInfo with the same GUID counts; a null face
            // gives false.
            return face != null && AllBoundingFaces.Any(x => x.GUID == face.GUID);
        }

        /// <summary>
        /// Faces of one side; the sides are mapped as in BoundingPlanes.GetBoundingPlaneByPosition.
        /// </summary>
        public List<FaceInfo> GetFacesByPosition(CutPosition position)
        {
            // The stored list itself is returned, so changes to it change this object; a position
            // not listed here gives null.
            switch (position)
            {
                case CutPosition.FenceOpSide:
                    return BottomFaces;
                case CutPosition.FenceSide:
                    return TopFaces;
                case CutPosition.TableSide:
                    return BackFaces;
                case CutPosition.TopSide:
                    return FrontFaces;
                case CutPosition.Left:
                    return LeftFaces;
                case CutPosition.Right:
                    return RightFaces;
            }
            return null;
        }

        /// <summary>
        /// Sides whose bounding faces share an edge with any of the cut faces.
        /// </summary>
        public List<CutPosition> FindCutPositions(List<FaceInfo> cutFaces)
        {
            var positions = new List<CutPosition>();
            if (cutFaces == null) return positions;
            // Sides are tried in this fixed order, each at most once, and sides without faces are
            // skipped. Example: a cut face sharing edges with a Left face and a Top face gives
            // [Left, FenceSide].
            foreach (var position in new[] { CutPosition.Left, CutPosition.Right, CutPosition.FenceSide,
                CutPosition.FenceOpSide, CutPosition.TopSide, CutPosition.TableSide })
            {
                var sideFaces = GetFacesByPosition(position);
                if (sideFaces != null && sideFaces.Count > 0 &&
                    cutFaces.Any(cf => FaceInfo.IsConnectedToFaces(cf, sideFaces)))
                {
                    positions.Add(position);
                }
            }
            return positions;
        }
    }
}
