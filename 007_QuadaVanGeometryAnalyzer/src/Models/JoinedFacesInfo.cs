/*
 * Records which faces in a list share an edge with which others, storing each link on the first
 * face of the pair together with the shared edge.
 */
using QuadaVan.Utilities;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.Models
{
    public class ConnectedFaces
    {
        public FaceInfo FI1 { get; set; }
        public FaceInfo FI2 { get; set; }
        public XYZ V1 { get; set; }
        public XYZ V2 { get; set; }
        public double V1ToV2Angle { get; set; }
    }

    /// <summary>
    /// One directed link: MainFace holds the record in its JoinedFaces list, JoinedFace is the
    /// neighbour, and JointEdge is the edge returned by FaceInfo.IsConnectedToFace.
    /// </summary>
    public class JoinedFacesInfo
    {
        public FaceInfo MainFace { get; set; }
        public FaceInfo JoinedFace { get; set; }
        public Edge JointEdge { get; set; }

        public static void CollectJoinedFaces(List<FaceInfo> faces)
        {
            // A null or empty list leaves everything untouched.
            if (!CollectionUtils.IsNullOrEmptyIList(faces))
            {
                // Every ordered pair with i1 ≠ i2 is tested, so n faces need n·(n−1) checks and a
                // pair can be stored on both faces. Existing JoinedFaces entries are not cleared,
                // so a second call appends duplicates.
                for (int i1 = 0; i1 < faces.Count; i1++)
                {
                    for (int i2 = 0; i2 < faces.Count; i2++)
                    {
                        if (i1 != i2)
                        {
                            // Reset for each pair so one pair's edge never carries over into the
                            // next record.
                            Edge outEdge = null;
                            if (FaceInfo.IsConnectedToFace(faces[i1], faces[i2], ref outEdge))
                            {
                                faces[i1].JoinedFaces.Add(new JoinedFacesInfo()
                                {
                                    MainFace = faces[i1],
                                    JoinedFace = faces[i2],
                                    JointEdge = outEdge
                                });
                            }
                        }
                    }
                }
            }
        }
    }
}
