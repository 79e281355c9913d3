/*
 * Extension helpers that classify CncConnectionType values and turn a connection between two
 * framing members into the CNC commands for one of them. GetCncCommandsFromConnection starts every
 * type except DONT_USE with a dimple, then picks the further commands by connection type. For four
 * types that choice depends on IsFirstStud and for two on forceRoofNotch. IsFirstStud decides
 * which member runs on through the connection point and which ends there, measured with
 * DistanceToNearestEnd.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses;
using QuadaVan.Utilities;

namespace QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses.Connections
{
    public static class CncConnectionUtils
    {
        public static bool IsStudWithStudConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.STUD_WITH_STUD;
        }

        public static bool IsEndToEndOnSameLineConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.END_TO_END_ON_SAME_LINE;
        }

        public static bool IsEndToEndConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.END_TO_END;
        }

        /// <summary>
        /// True for END_TO_MIDDLE, STUD_WITH_STUD and both plate end-to-middle types.
        /// </summary>
        public static bool IsEndPointToMiddleConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.END_TO_MIDDLE || type == CncConnectionType.STUD_WITH_STUD || type.IsPlateEndToMiddleConnection();
        }

        /// <summary>
        /// the stud that ends at the connection is swaged at its end
        /// </summary>
        public static bool IsStudStartEndSwageConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.END_TO_MIDDLE || type == CncConnectionType.STUD_WITH_STUD;
        }

        public static bool IsPlateEndToMiddleConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.PLATE_END_TO_MIDDLE_SWAGE || type == CncConnectionType.PLATE_END_TO_MIDDLE_NOTCH;
        }

        public static bool IsPlateSwageConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.PLATE_END_TO_MIDDLE_SWAGE;
        }

        /// <summary>
        /// Tests the same single type as IsPlateStartNotchConnection below.
        /// </summary>
        public static bool IsPlateLipCutStartendConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.PLATE_END_TO_MIDDLE_NOTCH;
        }

        public static bool IsPlateStartNotchConnection(this CncConnectionType type)
        {
            return type == CncConnectionType.PLATE_END_TO_MIDDLE_NOTCH;
        }

        /// <summary>
        /// commands that the connection gives the member: the member that ends at the connection
        /// (at a corner the one forced to the roof notch) fits into the other one; a plate notched at its end
        /// into another plate leaves that one its dimple only. The frame's directions are already in forceRoofNotch.
        /// </summary>
        public static IEnumerable<CncCommand> GetCncCommandsFromConnection(this CncConnectionType type, bool forceRoofNotch,
            CNCElement member, CNCElement connected, XYZ leftDirection, XYZ upDirection)
        {
            var ret = new List<CncCommand>();
            // DONT_USE yields no commands at all, not even the dimple.
            if (type == CncConnectionType.DONT_USE)
            {
                return ret;
            }
            ret.Add(CncCommand.Dimple);
            // IsFirstStud gives false when a point or curve is missing, so such a member counts as
            // ending.
            bool isEnding = !IsFirstStud(member, connected);
            // Types not listed below keep only the dimple.
            switch (type)
            {
                case CncConnectionType.END_TO_END:
                    // END_TO_END ignores which member ends; forceRoofNotch alone picks Swage plus
                    // End_Truss, or Lip_Cut plus Notch.
                    ret.AddRange(forceRoofNotch ? new[] { CncCommand.Swage, CncCommand.End_Truss } : new[] { CncCommand.Lip_Cut, CncCommand.Notch });
                    break;
                case CncConnectionType.END_TO_MIDDLE:
                case CncConnectionType.STUD_WITH_STUD:
                    // For example, END_TO_MIDDLE where the member ends at the point gives Dimple,
                    // Swage, End_Truss; where it runs through, it gives Dimple, Lip_Cut.
                    ret.AddRange(isEnding ? new[] { CncCommand.Swage, CncCommand.End_Truss } : new[] { CncCommand.Lip_Cut });
                    break;
                case CncConnectionType.MIDDLE_TO_MIDDLE:
                    // MIDDLE_TO_MIDDLE adds one command only: Notch when forcing the roof notch,
                    // else Lip_Cut.
                    ret.Add(forceRoofNotch ? CncCommand.Notch : CncCommand.Lip_Cut);
                    break;
                case CncConnectionType.PLATE_END_TO_MIDDLE_SWAGE:
                    ret.AddRange(isEnding ? new[] { CncCommand.Swage, CncCommand.End_Truss } : new[] { CncCommand.Notch });
                    break;
                // The member that runs through gets only the dimple.
                case CncConnectionType.PLATE_END_TO_MIDDLE_NOTCH:
                    if (isEnding)
                    {
                        ret.AddRange(new[] { CncCommand.Lip_Cut, CncCommand.Notch, CncCommand.End_Truss });
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// of two members the first is the one that runs on through the connection point (connected.PointOfInstance);
        /// where both end there, the one of the lower element id
        /// </summary>
        public static bool IsFirstStud(CNCElement member, CNCElement connected)
        {
            // The point is taken from the connected member and used for both distances.
            XYZ point = connected.PointOfInstance;
            if (point == null || member.CurveOfInstance == null || connected.CurveOfInstance == null)
            {
                return false;
            }
            double memberToEnd = DistanceToNearestEnd(member.CurveOfInstance, point);
            double connectedToEnd = DistanceToNearestEnd(connected.CurveOfInstance, point);
            // The member farther from its nearest end runs through: distances 2.0 and 0.0 make
            // member first. Distances that IsDoublesEqual counts as equal fall to the id
            // comparison.
            if (!memberToEnd.IsDoublesEqual(connectedToEnd))
            {
                return memberToEnd > connectedToEnd;
            }
            // The lower element id wins the tie.
            return member.InstanceElement.Id.IntegerValue < connected.InstanceElement.Id.IntegerValue;
        }

        private static double DistanceToNearestEnd(Curve curve, XYZ point)
        {
            // For example, a curve from (0,0,0) to (10,0,0) and the point (3,0,0) give min(3, 7) =
            // 3.
            return new[] { curve.GetEndPoint(0).DistanceTo(point), curve.GetEndPoint(1).DistanceTo(point) }.Min();
        }
    }
}
