/*
 * Extension methods that answer named, computed properties of a Revit element, mainly the level,
 * room, space or zone it sits in and where it is. GetCalculatedParameter dispatches on a fixed set
 * of names and leans on GetRoom and GetSpace. Those two try a chain of test points in turn: the
 * family's spatial calculation point, then a door or window's to/from points, then the
 * bounding-box midpoint. The remaining methods expose single steps of that chain, or host and
 * assembly lookups, for direct use.
 */
using System;

using Autodesk.Revit.DB;

using QuadaVan.Geometry;

using Autodesk.Revit.DB.Architecture;

using Autodesk.Revit.DB.Mechanical;

namespace QuadaVan.ElementUtils
{

    public static partial class CalculatedParams
    {
        /// <summary>
        /// Returns an object whose type depends on the case: the GetLevel result, a parameter found
        /// on the element or on its room, space or zone, a boxed double coordinate, or null.
        /// Unknown names give null unless defaultToNative is set. Any exception in the try yields
        /// null, including one from the location lookup that runs before the switch for every name.
        /// </summary>
        public static object GetCalculatedParameter(this Element e, string Name, bool defaultToNative = false)
        {
            try
            {
                // Computed up front for every name, though only the three coordinate cases use it.
                XYZ lvpoint = QuadaVan.Geometry.LocationUtils.GelLocationMiddlePoint(e);

                switch (Name)
                {
                    case "Level":
                        return e.GetLevel();
                    case "Department":
                        return e.GetRoom().GetParameter(BuiltInParameter.ROOM_DEPARTMENT);
                    case "Room Type":
                        return e.GetRoom().GetParameter(BuiltInParameter.ROOM_COMMENTS);
                    case "Room Name":
                        // A Room answers from itself; any other element answers from the room that
                        // GetRoom finds around it.
                        return e is Room ? e.GetParameter("Name") : e.GetRoom().GetParameter("Name");
                    case "Room Number":
                        return e is Room ? e.GetParameter("Number") : e.GetRoom().GetParameter("Number");
                    case "Space Name":
                        return e is Space ? e.GetParameter("Name") : e.GetSpace().GetParameter("Name");
                    case "Space Number":
                        return e is Space ? e.GetParameter("Number") : e.GetSpace().GetParameter("Number");
                    case "Zone Name":

                        // The zone name is reached through the element's space, so an element with
                        // no space, or a space outside any zone, gives null.
                        var space = e.GetSpace();

                        if (space != null && space.Zone != null)
                            return space.Zone.GetParameter("Name");

                        else
                            return null;

                    // The cast to object lets both branches share a type, so a missing location
                    // point comes back as null and a found one as the boxed X value.
                    case "Coordinate_X":

                        //check null
                        return lvpoint != null
                            ? (object)lvpoint.X
                            : lvpoint;

                    case "Coordinate_Y":

                        //check null
                        return lvpoint != null
                            ? (object)lvpoint.Y
                            : lvpoint;

                    case "Coordinate_Z":

                        //check null
                        return lvpoint != null
                            ? (object)lvpoint.Z
                            : lvpoint;

                    default:

                        // Falls back to looking the name up as an ordinary instance or type
                        // parameter.
                        if (defaultToNative)
                            return e.GetParameter_InstanceOrType(Name);

                        else
                            return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Follows the element's host-id parameter to the host element, and returns null when the
        /// element has no such parameter.
        /// </summary>
        public static Element GetHost(this Element element)
        {
            Parameter param = element.GetParameter(BuiltInParameter.HOST_ID_PARAM);

            if (param == null)
                return null;

            return element.Document.GetElement(param.AsElementId());
        }

        public static Element GetAssembly(this Element element)
        {
            // Resolves the assembly the element belongs to through its AssemblyInstanceId.
            return element.Document.GetElement(element.AssemblyInstanceId);
        }

        /// <summary>
        /// Each test stops as soon as a room is found. The calculation point therefore wins over
        /// the door/window points, which win over the bounding-box midpoint. Null comes back only
        /// when all three miss or yield no point.
        /// </summary>
        public static Room GetRoom(this Element e)
        {
            XYZ lvpoint = e.GetSpacialPoint();
            Room room = null;

            if (lvpoint != null)
                room = e.Document.GetRoomAtPoint(lvpoint);

            //If no spatial check window/door room from
            if (room == null)
                room = e.GetWindowDoorRoom();

            //if still no spatial in room, locate by BoundingBox.
            if (room == null)
            {
                lvpoint = e.GetBoundingBoxMidPoint();

                if (lvpoint != null)
                    room = e.Document.GetRoomAtPoint(lvpoint);
            }

            return room;
        }

        public static Room GetWindowDoorRoom(this Element e)
        {
            // Only family instances that have from/to calculation points are handled; anything
            // else returns null. Index 1 is the to-side point and index 0 the from-side point, so
            // the to-room is preferred and the from-room is used only when the to-point lies in no
            // room.
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementFromToCalculationPoints)
                {
                    var points = fi.GetSpatialElementFromToCalculationPoints();

                    XYZ pnttoRm1 = points[1];
                    XYZ pnttoRm0 = points[0];

                    Room toRoom = e.Document.GetRoomAtPoint(pnttoRm1);

                    if (toRoom == null)
                        return e.Document.GetRoomAtPoint(pnttoRm0);

                    return toRoom;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same to-then-from search as GetWindowDoorRoom, but for spaces. A given phase is
        /// passed to both lookups; a null phase uses the overload without one.
        /// </summary>
        public static Space GetWindowDoorSpace(this Element e, Phase phase = null)
        {
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementFromToCalculationPoints)
                {
                    var points = fi.GetSpatialElementFromToCalculationPoints();

                    XYZ pnttoRm1 = points[1];
                    XYZ pnttoRm0 = points[0];

                    Space toSpace = phase == null
                        ? e.Document.GetSpaceAtPoint(pnttoRm1)
                        : e.Document.GetSpaceAtPoint(pnttoRm1, phase);

                    if (toSpace == null)
                    {
                        return phase != null
                            ? e.Document.GetSpaceAtPoint(pnttoRm0, phase)
                            : e.Document.GetSpaceAtPoint(pnttoRm0);
                    }

                    return toSpace;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the family's spatial calculation point, or null for non-family elements and for
        /// families without one. GetRoom and GetSpace treat null as the cue to move on to their
        /// fallbacks.
        /// </summary>
        public static XYZ GetSpacialPoint(this Element e)
        {
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementCalculationPoint)

                    return fi.GetSpatialElementCalculationPoint();
            }

            return null;
        }

        public static Space GetSpace(this Element e, Phase phase = null)
        {
            XYZ lvpoint = e.GetSpacialPoint();

            // A found calculation point ends the search here. If no space contains it, null is
            // returned without trying the door/window or bounding-box steps that GetRoom still
            // tries.
            if (lvpoint != null)
            {

                return phase != null
                    ? e.Document.GetSpaceAtPoint(lvpoint, phase)
                    : e.Document.GetSpaceAtPoint(lvpoint);
            }

            //If no spatial check door / window
            Space space = e.GetWindowDoorSpace(phase);

            if (space == null)
            {
                lvpoint = e.GetBoundingBoxMidPoint();

                if (lvpoint != null)

                    space = phase == null
                        ? e.Document.GetSpaceAtPoint(lvpoint)
                        : e.Document.GetSpaceAtPoint(lvpoint, phase);
            }

            return space;
        }

        /// <summary>
        /// Looks up only the to-side room, with no fallback to the from side.
        /// </summary>
        public static Room GetWindowDoorRoomTo(this Element e)
        {
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementFromToCalculationPoints)
                {
                    var points = fi.GetSpatialElementFromToCalculationPoints();

                    XYZ pnttoRm1 = points[1];

                    return e.Document.GetRoomAtPoint(pnttoRm1);
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up only the from-side room, with no fallback to the to side.
        /// </summary>
        public static Room GetWindowDoorRoomFrom(this Element e)
        {
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementFromToCalculationPoints)
                {
                    var points = fi.GetSpatialElementFromToCalculationPoints();

                    XYZ pnttoRm0 = points[0];

                    return e.Document.GetRoomAtPoint(pnttoRm0);
                }
            }

            return null;
        }

        public static Room GetWindowDoorRoomToByElevatingSpatialPointToMiddle(this Element e)
        {
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementFromToCalculationPoints)
                {
                    var points = fi.GetSpatialElementFromToCalculationPoints();

                    XYZ pnttoRm1 = points[1];
                    XYZ Mmiddle = e.GetBoundingBoxMidPoint();

                    // Keeps the to-point's plan position but moves it to the height of the
                    // element's bounding-box midpoint. For example, a to-point at (10, 5, 0.5)
                    // with a midpoint Z of 3.5 is tested at (10, 5, 3.5).
                    pnttoRm1 = new XYZ(pnttoRm1.X, pnttoRm1.Y, Mmiddle.Z);

                    return e.Document.GetRoomAtPoint(pnttoRm1);
                }
            }

            return null;
        }

        public static Room GetWindowDoorRoomFromByElevatingSpatialPointToMiddle(this Element e)
        {
            if (e is FamilyInstance)
            {
                FamilyInstance fi = e as FamilyInstance;

                if (fi.HasSpatialElementFromToCalculationPoints)
                {
                    var points = fi.GetSpatialElementFromToCalculationPoints();

                    XYZ pnttoRm0 = points[0];
                    XYZ Mmiddle = e.GetBoundingBoxMidPoint();

                    // Applies the same height shift as the to-side variant, here to the from-side
                    // point at index 0.
                    pnttoRm0 = new XYZ(pnttoRm0.X, pnttoRm0.Y, Mmiddle.Z);

                    return e.Document.GetRoomAtPoint(pnttoRm0);
                }
            }

            return null;
        }
    }
}
