/*
 * Tests CNCElement, which turns a light-gauge framing instance into machining data. Create reads
 * marks, section sizes and cut flags from instance and type parameters. CollectLengheningData
 * works out how far the member runs past its curve at each end for each export mode.
 * GetCncCommandCodes lists the codes at one connection as pairs of position along the member and
 * code. Member builds the instance on a line in the XY plane, and Connected wraps the other member
 * with its connection point and kind. Machine gives every command the same tool data, and Codes
 * rounds positions to six places so exact tuples can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using QuadaVan.ElementExtentions.StorageClasses.CNC;
using QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses;
using QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses.Connections;
using QuadaVan.ElementUtils.StorageClasses;
using Xunit;

namespace QuadaVan.Tests.ElementExtentions
{
    public class CNCElementTests
    {
        /// <summary>
        /// One document holds every member a test creates.
        /// </summary>
        private readonly Document doc = new Document();

        /// <summary>the frame lies in the XY plane: its left and its up direction</summary>
        private static readonly XYZ Left = new XYZ(-1, 0, 0);
        private static readonly XYZ Up = XYZ.BasisY;

        /// <summary>a light-gauge framing member along p0-p1 (facing horizontally to its left) with its instance and type parameters</summary>
        private FamilyInstance Member(XYZ p0, XYZ p1, Dictionary<string, object> parameters = null, Dictionary<string, object> typeParameters = null)
        {
            // A new Family and FamilySymbol are added on each call, so type parameters given for
            // one member never reach another even though the names repeat.
            var symbol = doc.Add(new FamilySymbol(doc.Add(new Family { Name = "LGS C89" }), "C89-0.75"));
            foreach (var p in typeParameters ?? new Dictionary<string, object>())
            {
                symbol.AddParameter(p.Key, p.Value);
            }
            // The location is a bound line, which the Location casts used throughout the tests
            // expect.
            var instance = doc.Add(new FamilyInstance(symbol, StructuralType.Beam) { Location = new LocationCurve(Line.CreateBound(p0, p1)) });
            foreach (var p in parameters ?? new Dictionary<string, object>())
            {
                instance.AddParameter(p.Key, p.Value);
            }
            return instance;
        }

        /// <summary>the connected member as the connection finder hands it: the connection point and its kind</summary>
        private static CNCElement Connected(FamilyInstance instance, CNCElementType type, XYZ point, CncConnectionType connection, double slope = Math.PI / 2) =>
            new CNCElement(null, instance, type, (instance.Location as LocationCurve).Curve, point, CncCommand.NONE) { TypeOfConnection = connection, Slope = slope };

        /// <summary>
        /// The code is the enum name in upper case, which is why the expected lists hold DIMPLE,
        /// SWAGE and the like. Length 0.1, tolerance 0.01 and DimensionFromStartEnd 0.2 apply to
        /// every command.
        /// </summary>
        private static CncCommandInfo Machine(CncCommand command) => new CncCommandInfo
        {
            Command = command, CommandCode = command.ToString().ToUpper(), CommandLength = 0.1, CommandTolerance = 0.01, DimensionFromStartEnd = 0.2
        };

        /// <summary>
        /// After the connected member come the connection's distance along the member, the member's
        /// length, and its start and end points. Then come 0.1, 0.05 and the frame's Left and Up
        /// directions. The lip-cut spacing in the sloped test stays between this 0.05 and 0.1.
        /// </summary>
        private static List<(double, string)> Codes(CNCElement member, CNCElement connected, double distance, double length, XYZ sp, XYZ ep) =>
            member.GetCncCommandCodes(Machine, connected, distance, length, sp, ep, 0.1, 0.05, Left, Up)
                .Select(c => (Math.Round(c.Item1, 6), c.Item2)).ToList();

        [Fact]
        public void CreateWrapsAFramingInstanceWithItsParameters()
        {
            var instance = Member(XYZ.Zero, new XYZ(10, 0, 0),
                new Dictionary<string, object> { ["FM SortMark"] = "W1-S3", ["FM HostSortMark"] = "W1", ["Framing Member Type"] = "Stud", ["Pack"] = "P2",
                    ["b"] = 0.02, ["h"] = 0.3, ["Face Offset"] = 0.05, ["Hole Radius"] = 0.04, ["Cut Start End"] = 1 },
                new Dictionary<string, object> { ["Specification"] = "G550", ["Add Cut Ends"] = 1, ["Cut Depth"] = 0.06 });
            // The cut length is a built-in parameter, and it comes back as CuttingLenght.
            instance.AddParameter(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH, 9.5);

            // For a member along +X, its left is +Y. A shift of 0.05 - 0.02/2 = 0.04 against it
            // moves the curve's start from the origin to (0, -0.04, 0).
            var member = CNCElement.Create(instance);

            // b under 10 mm: the curve moves by Face Offset - b/2 against the facing orientation
            Assert.True(member.CurveOfInstance.GetEndPoint(0).IsAlmostEqualTo(new XYZ(0, -0.04, 0)));
            // A Framing Member Type of Stud does not set MemberType, which stays Other.
            Assert.Equal(CNCElementType.Other, member.MemberType);
            // Crown was never given and reads as an empty string, not null. FamilyAndType joins
            // the family and type names with " : ".
            Assert.Equal(("W1-S3", "W1", "Stud", "P2", "", "G550", "LGS C89 : C89-0.75"),
                (member.FM_SortMark, member.FM_HostMemberSortMark, member.FramingMemberType, member.Pack, member.Crown, member.Type_Specification, member.FamilyAndType));
            // Parameters holding the integer 1 read as true. Cut End End was never set and reads
            // false.
            Assert.Equal((true, true, false), (member.Type_Add_Cut_Ends, member.Cut_Start_End, member.Cut_End_End));
            // Hole_Diameter is twice the Hole Radius of 0.04.
            Assert.Equal((0.02, 0.3, 9.5, 0.06, 0.08), (member.b, member.h, member.CuttingLenght, member.Cut_Depth, member.Hole_Diameter));

            // With b at 0.2, above 10 mm, no shift is applied and the start stays at the origin.
            var wide = CNCElement.Create(Member(XYZ.Zero, new XYZ(10, 0, 0), new Dictionary<string, object> { ["b"] = 0.2, ["Face Offset"] = 0.05 }));
            Assert.True(wide.CurveOfInstance.GetEndPoint(0).IsAlmostEqualTo(XYZ.Zero));
        }

        [Fact]
        public void LengthenedLineFollowsTheExportMode()
        {
            var instance = Member(XYZ.Zero, new XYZ(10, 0, 0), new Dictionary<string, object>
            {
                ["B_Start"] = 0.1, ["B_End"] = 0.2, ["Lengthen_Start"] = 1.0, ["Lengthen_End_True"] = 0.5,
                ["Start Flange"] = 0.2, ["End Flange"] = 0.4, ["Sh_Start"] = 0.05, ["Sh_End"] = 0.1
            });
            // This constructor takes the member type directly. PlateWall is what the wall/floor
            // export case below applies to.
            var member = new CNCElement(instance, (instance.Location as LocationCurve).Curve, CNCElementType.PlateWall);

            // default: Lengthen - Sh - B at each end
            member.CollectLengheningData();
            // Start: Lengthen_Start 1.0 - Sh_Start 0.05 - B_Start 0.1 = 0.85. End: 0.2, which
            // equals Lengthen_End_True 0.5 - Sh_End 0.1 - B_End 0.2.
            Assert.Equal((0.85, 0.2), (Math.Round(member.startLenght, 6), Math.Round(member.endLenght, 6)));
            // The lengthened points lie outside the curve: the start at -0.85 on X and the end at
            // 10 + 0.2.
            Assert.True(member.LenghtenedStartPoint.IsAlmostEqualTo(new XYZ(-0.85, 0, 0)) && member.LenghtenedEndPoint.IsAlmostEqualTo(new XYZ(10.2, 0, 0)));
            // 10 + 0.85 + 0.2 = 11.05, for both the member length and the lengthened length.
            Assert.Equal(11.05, member.memberLenght, 6);
            Assert.Equal(11.05, member.LenghtenedLenght, 6);

            // log export: half the flange comes off too
            member.CollectLengheningData(isLogExport: true);
            // Each call starts again from the parameters rather than from the last result: 0.85 -
            // 0.2/2 = 0.75 at the start and 0.2 - 0.4/2 = 0 at the end.
            Assert.Equal((0.75, 0.0), (Math.Round(member.startLenght, 6), Math.Round(member.endLenght, 6)));

            // wall/floor export of a wall plate: a "_True" lengthening is taken as it is
            member.CollectLengheningData(isWallFloorExport: true);
            // The start is 0.85 as in the default, while the end is the 0.5 of Lengthen_End_True
            // itself. The lengthened length is 10 + 0.85 + 0.5 = 11.35.
            Assert.Equal((0.85, 0.5), (Math.Round(member.startLenght, 6), Math.Round(member.endLenght, 6)));
            Assert.Equal(11.35, member.LenghtenedLenght, 6);
        }

        [Fact]
        public void StudOnPlateGivesBothMembersTheirCommandsSortedAlongThem()
        {
            // Both members carry Face Offset 0.3 and Cut Offset 0.2, and the stud stands at x = 4
            // on the plate.
            var plate = Member(XYZ.Zero, new XYZ(10, 0, 0), new Dictionary<string, object> { ["Face Offset"] = 0.3, ["Cut Offset"] = 0.2 });
            var stud = Member(new XYZ(4, 0, 0), new XYZ(4, 8, 0), new Dictionary<string, object> { ["Face Offset"] = 0.3, ["Cut Offset"] = 0.2 });

            // the plate runs on: a dimple where the stud stands, the lips cut beside it
            var plateMember = new CNCElement(plate, (plate.Location as LocationCurve).Curve, CNCElementType.BottomPlate);
            // Positions run from the plate's start: the dimple is at the connection distance 4.0
            // and the lip cut 0.05 beyond it.
            Assert.Equal(new List<(double, string)> { (4.0, "DIMPLE"), (4.05, "LIP_CUT") },
                Codes(plateMember, Connected(stud, CNCElementType.Stud, new XYZ(4, 0, 0), CncConnectionType.END_TO_MIDDLE), 4, 10, XYZ.Zero, new XYZ(10, 0, 0)));

            // the stud ends on the plate: swaged at the machine's distance from its end; no end truss cut at a right angle
            var studMember = new CNCElement(stud, (stud.Location as LocationCurve).Curve, CNCElementType.Stud);
            // The stud's line runs from (4, -0.1) to (4, 8), length 8.1, so the plate meets it at
            // 0.1. The dimple is there, and the swage is at 0.2, the machine's
            // DimensionFromStartEnd.
            Assert.Equal(new List<(double, string)> { (0.1, "DIMPLE"), (0.2, "SWAGE") },
                Codes(studMember, Connected(plate, CNCElementType.BottomPlate, new XYZ(4, 0, 0), CncConnectionType.END_TO_MIDDLE), 0.1, 8.1, new XYZ(4, -0.1, 0), new XYZ(4, 8, 0)));
        }

        [Fact]
        public void PlateEndingOnAPlateIsSwagedAndTheOtherNotched()
        {
            var through = Member(XYZ.Zero, new XYZ(10, 0, 0));
            var ending = Member(new XYZ(4, 5, 0), new XYZ(4, 0, 0));

            var throughMember = new CNCElement(through, (through.Location as LocationCurve).Curve, CNCElementType.TopPlate);
            // The through plate gets the dimple at the crossing, 4.0, and a notch 0.1 further
            // along.
            Assert.Equal(new List<(double, string)> { (4.0, "DIMPLE"), (4.1, "NOTCH") },
                Codes(throughMember, Connected(ending, CNCElementType.TopPlate, new XYZ(4, 0, 0), CncConnectionType.PLATE_END_TO_MIDDLE_SWAGE), 4, 10, XYZ.Zero, new XYZ(10, 0, 0)));

            var endingMember = new CNCElement(ending, (ending.Location as LocationCurve).Curve, CNCElementType.TopPlate);
            // The ending plate runs from (4, 5) down to (4, -0.1), so the crossing at y = 0 is 5
            // along it. The swage at 4.9 comes before the dimple because the list is sorted by
            // position.
            Assert.Equal(new List<(double, string)> { (4.9, "SWAGE"), (5.0, "DIMPLE") },
                Codes(endingMember, Connected(through, CNCElementType.TopPlate, new XYZ(4, 0, 0), CncConnectionType.PLATE_END_TO_MIDDLE_SWAGE), 5, 5.1, new XYZ(4, 5, 0), new XYZ(4, -0.1, 0)));
        }

        [Fact]
        public void StudLyingAcrossTheFrameIsSwagedWhereItMeetsTheStudNotAtItsEnd()
        {
            var stud = Member(XYZ.Zero, new XYZ(0, 8, 0));
            var nog = Member(new XYZ(-4, 4, 0), new XYZ(0, 4, 0));
            var nogMember = new CNCElement(nog, (nog.Location as LocationCurve).Curve, CNCElementType.Stud);

            // The nog runs from x = -4.1 to 0.1 and meets the stud 4.1 along it. Both codes sit at
            // that crossing rather than at DimensionFromStartEnd from an end.
            Assert.Equal(new List<(double, string)> { (4.1, "DIMPLE"), (4.1, "SWAGE") },
                Codes(nogMember, Connected(stud, CNCElementType.Stud, new XYZ(0, 4, 0), CncConnectionType.STUD_WITH_STUD), 4.1, 4.2, new XYZ(-4.1, 4, 0), new XYZ(0.1, 4, 0)));
        }

        [Fact]
        public void SlopedStudCutsTheLipsAlongItsWholeCrossingInToolLengths()
        {
            // tf is a type parameter of the plate, and it enters both ends of the lip-cut zone
            // below.
            var plate = Member(XYZ.Zero, new XYZ(10, 0, 0), null, new Dictionary<string, object> { ["tf"] = 0.01 });
            var stud = Member(new XYZ(4, 0, 0), new XYZ(10, 6, 0), new Dictionary<string, object> { ["Face Offset"] = 0.3, ["Cut Offset"] = 0.2 });
            var plateMember = new CNCElement(plate, (plate.Location as LocationCurve).Curve, CNCElementType.BottomPlate);

            // The stud meets the plate at 45 degrees, so the connection gets a slope of π/4
            // instead of the default right angle.
            var codes = Codes(plateMember, Connected(stud, CNCElementType.Stud, new XYZ(4, 0, 0), CncConnectionType.END_TO_MIDDLE, Math.PI / 4), 4, 10, XYZ.Zero, new XYZ(10, 0, 0));

            // the zone runs from the stud's face-offset side to its cut-offset side (+ tf / tan), each measured across the 45° stud
            double start = 4.05 - (0.3 / Math.Sin(Math.PI / 4) - 0.05) - 0.01;
            // Worked out: start ≈ 4.05 - 0.3743 - 0.01 ≈ 3.6657 and end ≈ 4.05 + 0.2428 + 0.01 ≈
            // 4.3028, a span of about 0.637.
            double end = 4.05 + (0.2 / Math.Sin(Math.PI / 4) - 0.05 + 0.01) + 0.01;
            var lipCuts = codes.Where(c => c.Item2 == "LIP_CUT").Select(c => c.Item1).ToList();
            // Eight cuts make seven gaps over that span, about 0.091 each, with the first and last
            // cut exactly on the zone ends.
            Assert.Equal(8, lipCuts.Count);
            Assert.Equal(Math.Round(start, 6), lipCuts.First());
            Assert.Equal(Math.Round(end, 6), lipCuts.Last());
            Assert.All(lipCuts.Zip(lipCuts.Skip(1), (a, b) => b - a), step => Assert.InRange(step, 0.05, 0.1));
            // Every code in the list, the dimple included, comes back sorted by position.
            Assert.Equal(codes.OrderBy(c => c.Item1), codes);
            Assert.Contains((4.0, "DIMPLE"), codes);
        }

        [Fact]
        public void WithoutConnectionLogicTheConnectedMembersOwnCodeIsUsed()
        {
            var plate = Member(XYZ.Zero, new XYZ(10, 0, 0));
            var plateMember = new CNCElement(plate, (plate.Location as LocationCurve).Curve, CNCElementType.BottomPlate);
            var hole = new CNCElement(null, null, CNCElementType.Other, null, new XYZ(3, 0, 0), CncCommand.NONE, "SERVICE_HOLE");
            var move = new CNCElement(null, null, CNCElementType.Other, null, new XYZ(3, 0, 0), CncCommand.Move);

            // The connected element has no instance, so its own code string is emitted, at 3.1 for
            // a connection distance of 3.
            Assert.Equal(new List<(double, string)> { (3.1, "SERVICE_HOLE") }, Codes(plateMember, hole, 3, 10, XYZ.Zero, new XYZ(10, 0, 0)));
            // A Move is emitted at the distance itself, 3.0, under the upper-cased enum name.
            Assert.Equal(new List<(double, string)> { (3.0, "MOVE") }, Codes(plateMember, move, 3, 10, XYZ.Zero, new XYZ(10, 0, 0)));
            // At distance 0 the Move gives no code at all.
            Assert.Empty(Codes(plateMember, move, 0, 10, XYZ.Zero, new XYZ(10, 0, 0)));
        }
    }
}
