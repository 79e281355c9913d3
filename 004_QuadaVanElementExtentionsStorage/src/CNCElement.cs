/*
 * Wraps a Revit framing instance as a CNC member and turns its connections into a list of
 * (distance from start, command code) pairs sorted by distance. A caller first builds an element
 * through Create or a constructor and fills fields such as MemberType, Slope, TypeOfConnection and
 * PointOfInstance. CollectLengheningData then reads the lengthening parameters and derives the
 * lengthened line. GetCncCommandCodes takes lengthened length and end points as arguments and is
 * called once per connected member; it hands each command to static placement helpers. When
 * members meet at a slope, those helpers shift command positions or repeat commands to cover the
 * whole cut zone. Many readers return zero, false or an empty string when a parameter is missing
 * or a call throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using QuadaVan.ElementUtils;
using QuadaVan.ElementUtils.StorageClasses;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses;
using QuadaVan.ElementExtentions.StorageClasses.CNC.DataClasses.Connections;

namespace QuadaVan.ElementExtentions.StorageClasses.CNC
{
    /// <summary>
    /// logic extension of FamilyInstanceCurve
    /// </summary>
    public class CNCElement : ElementUtils.StorageClasses.FamilyInstanceCurve
    {
        /// <summary>
        /// Free-form marker. The only value the shown code tests is the one written by
        /// SetIsRotatatedAndNotInFrameCenter, so assigning any other tag also clears that rotated
        /// state.
        /// </summary>
        public string Tag;

        public bool IsItersectingMidleWithMiddle;

        public string ExternalCommandCode;

        /// <summary>
        /// Member category, tested through CNCElementTypeUtils (stud and plate checks) when
        /// commands are chosen. Create always sets Other.
        /// </summary>
        public ElementUtils.StorageClasses.CNCElementType MemberType;

        /// <summary>
        /// GetCncCommandCodes reads this from the connected member, not from the member that
        /// receives the commands. DONT_USE switches that method to the standard single-command
        /// path.
        /// </summary>
        public CncConnectionType TypeOfConnection;

        /// <summary>
        /// fromme connections
        /// </summary>
        public List<CNCElement> ConnectedElements = new List<CNCElement>();

        /// <summary>
        /// significant connections from Revit
        /// </summary>
        public List<Element> ConnectedOtherElements = new List<Element>();

        /// <summary>
        /// Read on the connected member in AddAndIfNeededRecalulateAtEnd. When set, a negative dot
        /// product with the facing orientation selects the cut offset; otherwise the face offset is
        /// used.
        /// </summary>
        public XYZ VectorFromConnection;

        public bool IsIntersectingEndWithOther;

        /// <summary>
        /// Angle in radians, compared against multiples of Math.PI. IsThisConnectedElementsSloped,
        /// IsConnectionPerpendicullar and AddAndIfNeededRecalulate read it.
        /// </summary>
        public double Slope;

        public double BottomSlope;

        public Element ParentElement;

        /// <summary>
        /// These pairs are filled by CollectLengheningData from instance parameters with matching
        /// Start and End names. startLenght and endLenght hold the net extensions added at each end
        /// of the location line.
        /// </summary>
        public double bStart;
        public double bEnd;
        public double lengthenStart;
        public double lengthenEnd;
        public double flangeStart;
        public double flangeEnd;
        public double shStart;
        public double shEnd;
        public double startLenght;
        public double endLenght;

        /// <summary>
        /// Set only when CurveOfInstance exists at the time CollectLengheningData runs.
        /// </summary>
        public Line LenghtenedLine;

        public XYZ LenghtenedStartPoint;
        public XYZ LenghtenedEndPoint;
        /// <summary>
        /// Measured between the two lengthened end points rather than summed the way memberLenght
        /// is.
        /// </summary>
        public double LenghtenedLenght;
        public double memberLenght;

        public bool AdditionalCutNeeded;


        /// <summary>
        /// Each access reads the instance parameter again; nothing is cached.
        /// </summary>
        public string FM_SortMark => InstanceElement.GetParameterValueString("FM SortMark");
        /// <summary>
        /// Read from the type (symbol). A missing symbol or any exception yields an empty string.
        /// </summary>
        public string Type_Specification
        {
            get
            {
                try
                {
                    if (InstanceElement.Symbol != null)
                    {
                        return InstanceElement.Symbol.GetParameterValueString("Specification");
                    }
                }
                catch { }
                return "";
            }
        }

        /// <summary>
        /// Read from the type. Returns false when the symbol is missing or the read throws.
        /// </summary>
        public bool Type_Add_Cut_Ends
        {
            get
            {
                try
                {
                    if (InstanceElement.Symbol != null)
                    {
                        return InstanceElement.Symbol.GetParameterValueAsBooleanNotNullable("Add Cut Ends");
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Needs a symbol to be present, but reads the flag from the instance itself. Returns false
        /// on a missing symbol or an exception.
        /// </summary>
        public bool Cut_Start_End
        {
            get
            {
                try
                {
                    if (InstanceElement.Symbol != null)
                    {
                        return InstanceElement.GetParameterValueAsBooleanNotNullable("Cut Start End");
                    }
                }
                catch { }
                return false;
            }
        }

        public bool Cut_End_End
        {
            get
            {
                try
                {
                    if (InstanceElement.Symbol != null)
                    {
                        return InstanceElement.GetParameterValueAsBooleanNotNullable("Cut End End");
                    }
                }
                catch { }
                return false;
            }
        }
        public string FramingMemberType => InstanceElement.GetParameterValueString("Framing Member Type");

        /// <summary>
        /// Tries "FM HostMemberSortMark" first and falls back to "FM HostSortMark" when the first
        /// is blank or whitespace, so either parameter name works.
        /// </summary>
        public string FM_HostMemberSortMark
        {
            get
            {
                string sortMark = InstanceElement.GetParameterValueString("FM HostMemberSortMark");
                if (string.IsNullOrWhiteSpace(sortMark))
                {
                    sortMark = InstanceElement.GetParameterValueString("FM HostSortMark");
                }
                return sortMark;
            }
        }

        public string Priority => InstanceElement.GetParameterValueString("Priority");
        public string Pack => InstanceElement.GetParameterValueString("Pack");
        public string CrownName => InstanceElement.GetParameterValueString("Crown Name");
        public string Crown => InstanceElement.GetParameterValueString("Crown");
        public string NumberInCrown => InstanceElement.GetParameterValueString("Number in Crown");
        public int SortedIndex;
        /// <summary>
        /// Revit's built-in cut length parameter of the structural frame.
        /// </summary>
        public double CuttingLenght => InstanceElement.GetParameterValueAsDoubleNotNullable(BuiltInParameter.STRUCTURAL_FRAME_CUT_LENGTH);

        /// <summary>
        /// Create uses BeamUtils.GetB rather than this GetBeamB-based property.
        /// </summary>
        public double b => ElementUtils.BeamUtils.GetBeamB(InstanceElement);

        public double h => ElementUtils.BeamUtils.GetBeamH(InstanceElement);
        /// <summary>
        /// NONE means no internal command, so GetCncCommandCode falls back to ExternalCommandCode.
        /// </summary>
        public CncCommand CncCommandForCode = CncCommand.NONE;

        /// <summary>
        /// Depth of a CNC command
        /// ("rez dolzina" -> small h in inclined views)
        /// </summary>
        public double Cut_Depth
        {
            get
            {
                // Lookup order is instance "CNC Cross-Meas 2", then instance "Cut Depth", then
                // type "Cut Depth". The first one found is returned as its raw AsDouble value; if
                // none exists the result is 0.
                Parameter parameter = InstanceElement.GetParameter("CNC Cross-Meas 2");
                if (parameter == null)
                {
                    parameter = InstanceElement.GetParameter("Cut Depth");
                    if (parameter == null && InstanceElement.Symbol != null)
                    {
                        parameter = InstanceElement.Symbol.GetParameter("Cut Depth");
                    }
                }
                if (parameter != null)
                {
                    return parameter.AsDouble();
                }
                return 0;
            }
        }
        /// <summary>
        /// diameter of a CNC command
        /// </summary>
        public double Hole_Diameter
        {
            get
            {
                // A diameter parameter (instance, then type) is preferred. Otherwise a radius
                // parameter (instance, then type) is doubled, e.g. Hole Radius 0.05 returns 0.1.
                // The result is 0 when neither exists.
                Parameter parameter = InstanceElement.GetParameter("Hole Diameter");
                if (parameter == null && InstanceElement.Symbol != null)
                {
                    parameter = InstanceElement.Symbol.GetParameter("Hole Diameter");
                }
                if (parameter != null)
                {
                    return parameter.AsDouble();
                }
                parameter = InstanceElement.GetParameter("Hole Radius");
                if (parameter == null && InstanceElement.Symbol != null)
                {
                    parameter = InstanceElement.Symbol.GetParameter("Hole Radius");
                }
                if (parameter != null)
                {
                    return parameter.AsDouble() * 2;
                }
                return 0;
            }
        }

        public string CommandsString = string.Empty;

        public List<string> CommandsForGrouping = new List<string>();

        public List<string> Commands = new List<string>();

        /// <summary>
        /// Uses the same (distance, code) shape that GetCncCommandCodes returns.
        /// </summary>
        public List<Tuple<double, string>> RawCommandsAndDistances = new List<Tuple<double, string>>();

        /// <summary>
        /// XmlIgnore keeps this field out of XmlSerializer output.
        /// </summary>
        [XmlIgnore]
        public string dummyString = "0";

        public string FamilyAndType => InstanceElement.GetFamilyAndTypeName(false);

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances; all fields keep their
        /// declared defaults.
        /// </summary>
        public CNCElement()
        {
        }

        /// <summary>
        /// Builds from an instance and an already chosen curve. The connection point, connection
        /// data and lengthening fields stay unset until filled elsewhere.
        /// </summary>
        public CNCElement(FamilyInstance instance, Curve curve, ElementUtils.StorageClasses.CNCElementType cncElementType, string tag = "")
        {
            InstanceElement = instance;
            CurveOfInstance = curve;
            MemberType = cncElementType;
            Tag = tag;
        }

        /// <summary>
        /// Used for members that come from a connection. It records the parent element and the
        /// connection point in PointOfInstance, and stores either an internal command or an
        /// external code for GetCncCommandCode to pick.
        /// </summary>
        public CNCElement(Element parent, FamilyInstance instance, ElementUtils.StorageClasses.CNCElementType memberType, Curve curve, XYZ point, CncCommand cncCommand, string externalCncCommandCode = "", string tag = "")
        {
            ParentElement = parent;
            MemberType = memberType;
            InstanceElement = instance;
            CurveOfInstance = curve;
            PointOfInstance = point;
            CncCommandForCode = cncCommand;
            ExternalCommandCode = externalCncCommandCode;
            Tag = tag;
        }

        /// <summary>
        /// Returns null when the instance has no location curve. For a member whose b is under a
        /// fixed threshold and whose "Face Offset" is non-zero, the line is moved against the
        /// facing orientation by faceOffset minus b/2. For example, b 0.02 and offset 0.05 move it
        /// 0.04. Every result is typed Other.
        /// </summary>
        public static CNCElement Create(FamilyInstance instance)
        {
            CNCElement ret = null;
            Curve curve = instance.GetLocationCurveCurve();
            if (curve != null)
            {
                var b = ElementUtils.BeamUtils.GetB(instance);
                if (b < 0.032808399)
                {
                    var faceOffset = instance.GetParameterValueInstaceOrTypeDoubleNotNulable("Face Offset");
                    var dif = 0.0;
                    var moveVector = XYZ.Zero;
                    if (faceOffset != 0)
                    {
                        dif = faceOffset - (b / 2);
                        moveVector = instance.FacingOrientation.Negate() * dif;
                        // MoveLine is a Line extension, so the curve is cast to Line here.
                        curve = (curve as Line).MoveLine(moveVector);
                    }
                }
                ret = new CNCElement(instance, curve, ElementUtils.StorageClasses.CNCElementType.Other);
            }
            return ret;
        }

        /// <summary>
        /// Reads the lengthening parameters and derives each end's net extension, the total member
        /// length and the lengthened line. An exception stops the work and leaves the fields
        /// assigned so far. Run it before reading LenghtenedLine, LenghtenedStartPoint or
        /// memberLenght.
        /// </summary>
        public void CollectLengheningData(bool isWallFloorExport = false, bool isLogExport = false)
        {
            try
            {
                //Collecting Length parameters
                this.bStart = InstanceElement.GetParameterValueAsDoubleNotNullable("B_Start");
                this.bEnd = InstanceElement.GetParameterValueAsDoubleNotNullable("B_End");

                bool isStartLengtheningTrue = false;
                // When a "_True" parameter exists, its value is taken. The flag lets the PlateWall
                // wall/floor branch use that value directly, without subtracting sh and b.
                if (InstanceElement.GetParameter("Lengthen_Start_True") != null)
                {
                    isStartLengtheningTrue = true;
                    lengthenStart =
                        InstanceElement.GetParameterValueAsDoubleNotNullable("Lengthen_Start_True");
                }
                else
                {
                    lengthenStart =
                        InstanceElement.GetParameterValueAsDoubleNotNullable("Lengthen_Start");
                }

                bool isEndLengtheningTrue = false;
                if (InstanceElement.GetParameter("Lengthen_End_True") != null)
                {
                    isEndLengtheningTrue = true;
                    lengthenEnd =
                        InstanceElement.GetParameterValueAsDoubleNotNullable("Lengthen_End_True");
                }
                else
                {
                    lengthenEnd =
                        InstanceElement.GetParameterValueAsDoubleNotNullable("Lengthen_End");
                }


                flangeStart = InstanceElement.GetParameterValueAsDoubleNotNullable("Start Flange");
                // A non-zero flange is halved, e.g. Start Flange 0.2 becomes 0.1. Only the
                // log-export formula below subtracts the halved value.
                if (!flangeStart.IsDoublesEqual(0))
                {
                    flangeStart = flangeStart / 2;
                }
                flangeEnd = InstanceElement.GetParameterValueAsDoubleNotNullable("End Flange");
                if (!flangeEnd.IsDoublesEqual(0))
                {
                    flangeEnd = flangeEnd / 2;
                }
                shStart = InstanceElement.GetParameterValueAsDoubleNotNullable("Sh_Start");
                shEnd = InstanceElement.GetParameterValueAsDoubleNotNullable("Sh_End");

                // Three formulas apply. PlateWall in a wall/floor export uses a "_True" value as
                // is, and otherwise lengthen − sh − b. Log export also subtracts the halved
                // flange. Every other case subtracts sh and b only. Log-export example: 1.0 − 0.1
                // − 0.2 − 0.1 = 0.6.
                if (isWallFloorExport && this.MemberType == ElementUtils.StorageClasses.CNCElementType.PlateWall)
                {
                    if (isStartLengtheningTrue)
                    {
                        startLenght = lengthenStart;
                    }
                    else
                    {
                        startLenght = lengthenStart - shStart - bStart - (flangeStart * 0);
                    }
                    if (isEndLengtheningTrue)
                    {
                        endLenght = lengthenEnd;
                    }
                    else
                    {
                        endLenght = lengthenEnd - shEnd - bEnd - (flangeEnd * 0);
                    }
                }
                else if (isLogExport == true)
                {
                    //Length For Cutting
                    startLenght = lengthenStart - shStart - bStart - flangeStart;
                    endLenght = lengthenEnd - shEnd - bEnd - flangeEnd;
                }
                else
                {
                    startLenght = lengthenStart - shStart - bStart - (flangeStart * 0);
                    endLenght = lengthenEnd - shEnd - bEnd - (flangeEnd * 0);
                }


                // Collecting Member Lenght
                if (CurveOfInstance != null)
                {
                    // Example: a curve 10 long with startLenght 0.6 and endLenght 0.4 gives
                    // memberLenght 11. Negative extensions shorten the member.
                    memberLenght = CurveOfInstance.Length + startLenght + endLenght;

                    //Collectng Lenghtened Line
                    LenghtenedLine = (CurveOfInstance as Line).LengthenLine(startLenght, endLenght);

                    LenghtenedStartPoint = LenghtenedLine.GetEndPoint(0);
                    LenghtenedEndPoint = LenghtenedLine.GetEndPoint(1);
                    LenghtenedLenght = this.LenghtenedStartPoint.DistanceTo(LenghtenedEndPoint);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the commands this member needs for one connected member. When the connection type
        /// is in use, the connection supplies a set of commands and each kind is placed by its own
        /// rule. DONT_USE instead takes the connected member's single command code.
        /// GetCncCommandInfo maps a command to its code, length, tolerance and distance from the
        /// end. An exception ends processing, and whatever was gathered so far is returned,
        /// possibly unsorted.
        /// </summary>
        public List<Tuple<double, string>> GetCncCommandCodes(
            Func<CncCommand, CncCommandInfo> GetCncCommandInfo, CNCElement connectedMember, double distanceFromStartAPI,
            double lenthenedLength, XYZ lengthenedSp, XYZ lengthenedEp, double notchOffset,
            double lipCutOffset, XYZ LeftDirection, XYZ upDirection)
        {
            var ret = new List<Tuple<double, string>>();
            try
            {
                //Logic for connection and command
                //getting commands from connection
                if (!connectedMember.TypeOfConnection.Equals(CncConnectionType.DONT_USE))
                {
                    // forceRoofNotch starts true for studs. In a stud-with-stud connection, a stud
                    // whose curve is not parallel to upDirection switches to forceRoofEnd instead.
                    // For non-studs, two plates take forceRoofNotch from IsFirstStud.
                    var forceRoofEnd = false;
                    var forceRoofNotch = CNCElementTypeUtils.IsStud(MemberType);
                    if(connectedMember.TypeOfConnection.IsStudWithStudConnection() && forceRoofNotch)
                    {
                        if(!VectorUtils.IsVectorsEqualAnySide(VectorUtils.GetVectorOfCurve(CurveOfInstance), upDirection))
                        {
                            forceRoofNotch = false;
                            forceRoofEnd = true;
                        }
                    }
                    else if(!forceRoofNotch)
                    {
                        if(CNCElementTypeUtils.IsPlate(MemberType) && CNCElementTypeUtils.IsPlate(connectedMember.MemberType))
                        {
                            forceRoofNotch = CncConnectionUtils.IsFirstStud(this, connectedMember);
                        }
                    }

                    // The connection type decides which commands apply, given the flag, both
                    // members and both directions.
                    foreach (var commandKey in connectedMember.TypeOfConnection.GetCncCommandsFromConnection(forceRoofNotch, this, connectedMember, LeftDirection, upDirection))
                    {
                        var commandConfig = GetCncCommandInfo(commandKey);

                        switch (commandKey)
                        {
                            case CncCommand.Dimple:
                                // An end-to-end dimple on the same line sits a fixed distance from
                                // whichever lengthened end is nearer the connection point. Near
                                // the far end of a 12-long member it sits at 12 minus that
                                // distance. A SCREW_COUNT code adds the same entry twice.
                                if (connectedMember.TypeOfConnection.IsEndToEndOnSameLineConnection())
                                {
                                    double calculatedLenght = 0.164041995;
                                    if (lengthenedSp.DistanceTo(connectedMember.PointOfInstance) < lengthenedEp.DistanceTo(connectedMember.PointOfInstance))
                                    {
                                        ret.Add(new Tuple<double, string>(calculatedLenght, commandConfig.CommandCode));
                                        if (commandConfig.CommandCode == "SCREW_COUNT")
                                        {
                                            ret.Add(new Tuple<double, string>(calculatedLenght, commandConfig.CommandCode));
                                        }
                                    }
                                    else
                                    {
                                        ret.Add(new Tuple<double, string>(lenthenedLength - calculatedLenght, commandConfig.CommandCode));
                                        if (commandConfig.CommandCode == "SCREW_COUNT")
                                        {
                                            ret.Add(new Tuple<double, string>(lenthenedLength - calculatedLenght, commandConfig.CommandCode));
                                        }
                                    }
                                }
                                else if (!distanceFromStartAPI.IsDoublesEqual(0) && !distanceFromStartAPI.IsDoublesEqual(lenthenedLength))
                                {
                                    ret.Add(new Tuple<double, string>(distanceFromStartAPI, commandConfig.CommandCode));
                                }

                                break;
                            case CncCommand.Swage:
                                // Members tagged as rotated and off the frame centre get no swage.
                                if (IsRotatatedAndNotInFrameCenter()) break;
                                // isRnRD1 covers the roof-notch stud swage at an end-to-middle
                                // connection. It is kept only when this member's nearest
                                // lengthened end is strictly closer to the connection point than
                                // the connected member's nearest curve end.
                                bool isRnRD1 = connectedMember.TypeOfConnection.IsEndPointToMiddleConnection() && forceRoofNotch && connectedMember.TypeOfConnection.IsStudStartEndSwageConnection();
                                if (isRnRD1)
                                {
                                    var tmpLengtheningL = (new List<double>() { lengthenedSp.DistanceTo(connectedMember.PointOfInstance), lengthenedEp.DistanceTo(connectedMember.PointOfInstance) }).Min();
                                    var tmpCurveL = (new List<double>() { connectedMember.CurveOfInstance.GetEndPoint(0).DistanceTo(connectedMember.PointOfInstance), connectedMember.CurveOfInstance.GetEndPoint(1).DistanceTo(connectedMember.PointOfInstance) }).Min();
                                    if (!(tmpLengtheningL < tmpCurveL))
                                    {
                                        isRnRD1 = false;

                                    }
                                }
                                // End-type swages are placed DimensionFromStartEnd from the end
                                // nearer the connection. All other swages go through the mid-span
                                // helper.
                                if (connectedMember.TypeOfConnection.IsEndToEndConnection() || isRnRD1
                                    || (connectedMember.TypeOfConnection.IsPlateSwageConnection() && (CNCElementTypeUtils.IsPlate(this.MemberType) || forceRoofEnd)))
                                {
                                    if (lengthenedSp.DistanceTo(connectedMember.PointOfInstance) < lengthenedEp.DistanceTo(connectedMember.PointOfInstance))
                                    {
                                        AddAndIfNeededRecalulateAtEndSwage(commandConfig.DimensionFromStartEnd, distanceFromStartAPI, ret, commandConfig, connectedMember, this, true, lenthenedLength);
                                    }
                                    else
                                    {
                                        AddAndIfNeededRecalulateAtEndSwage(lenthenedLength - commandConfig.DimensionFromStartEnd, distanceFromStartAPI, ret, commandConfig, connectedMember, this, false, lenthenedLength);
                                    }
                                }
                                else
                                {
                                    AddAndIfNeededRecalulateSwage(distanceFromStartAPI, ret, commandConfig, connectedMember, this);
                                }
                                break;
                            case CncCommand.End_Truss:
                                // End_Truss is skipped when both slopes are multiples of a right
                                // angle.
                                if (IsConnectionPerpendicullar(connectedMember)) break;
                                // && binds before ||, so end-to-middle qualifies only with
                                // forceRoofNotch, plate end-to-middle only without it, and
                                // end-to-end always qualifies.
                                if (connectedMember.TypeOfConnection.IsEndToEndConnection() || connectedMember.TypeOfConnection.IsEndPointToMiddleConnection() && forceRoofNotch || (connectedMember.TypeOfConnection.IsPlateEndToMiddleConnection() && !forceRoofNotch))
                                {
                                    if (lengthenedSp.DistanceTo(connectedMember.PointOfInstance) < lengthenedEp.DistanceTo(connectedMember.PointOfInstance))
                                    {
                                        ret.Add(new Tuple<double, string>(commandConfig.DimensionFromStartEnd, commandConfig.CommandCode));
                                    }
                                    else
                                    {
                                        ret.Add(new Tuple<double, string>(lenthenedLength - commandConfig.DimensionFromStartEnd, commandConfig.CommandCode));
                                    }
                                }
                                else
                                {
                                    ret.Add(new Tuple<double, string>(distanceFromStartAPI, commandConfig.CommandCode));
                                }
                                break;
                            case CncCommand.Lip_Cut:
                                // A plate lip cut at a start or end applies when this member is a
                                // plate or forceRoofEnd is set.
                                bool isPplaAtStart = (connectedMember.TypeOfConnection.IsPlateLipCutStartendConnection() && (CNCElementTypeUtils.IsPlate(this.MemberType) || forceRoofEnd));
                                if (connectedMember.TypeOfConnection.IsEndToEndConnection() || isPplaAtStart)
                                {
                                    if (lengthenedSp.DistanceTo(connectedMember.PointOfInstance) < lengthenedEp.DistanceTo(connectedMember.PointOfInstance))
                                    {
                                        AddAndIfNeededRecalulateAtEnd(commandConfig.DimensionFromStartEnd, distanceFromStartAPI, lipCutOffset, ret, commandConfig, connectedMember, this, true, lenthenedLength, LeftDirection);
                                    }
                                    else
                                    {
                                        AddAndIfNeededRecalulateAtEnd(lenthenedLength - commandConfig.DimensionFromStartEnd, distanceFromStartAPI, lipCutOffset, ret, commandConfig, connectedMember, this, false, lenthenedLength, LeftDirection);
                                    }
                                }
                                else
                                {
                                    AddAndIfNeededRecalulate(distanceFromStartAPI, lipCutOffset, ret, commandConfig, connectedMember, this, LeftDirection, upDirection);
                                }
                                break;
                            case CncCommand.Notch:
                                // An end notch always applies for end-to-end connections. For
                                // end-to-middle it applies when this member is not plate-like
                                // (plate or forced end), or when it is plate-like and the
                                // connection is also a plate-start-notch. Everything else uses the
                                // mid-span helper with notchOffset.
                                if (connectedMember.TypeOfConnection.IsEndToEndConnection() || (connectedMember.TypeOfConnection.IsEndPointToMiddleConnection() && !(CNCElementTypeUtils.IsPlate(this.MemberType) || forceRoofEnd))
                                                                                            || (connectedMember.TypeOfConnection.IsEndPointToMiddleConnection() && connectedMember.TypeOfConnection.IsPlateStartNotchConnection() && (CNCElementTypeUtils.IsPlate(this.MemberType) || forceRoofEnd))
                                                                                            )
                                {
                                    if (lengthenedSp.DistanceTo(connectedMember.PointOfInstance) < lengthenedEp.DistanceTo(connectedMember.PointOfInstance))
                                    {
                                        AddAndIfNeededRecalulateAtEnd(commandConfig.DimensionFromStartEnd, distanceFromStartAPI, notchOffset, ret, commandConfig, connectedMember, this, true, lenthenedLength, LeftDirection);
                                    }
                                    else
                                    {
                                        AddAndIfNeededRecalulateAtEnd(lenthenedLength - commandConfig.DimensionFromStartEnd, distanceFromStartAPI, notchOffset, ret, commandConfig, connectedMember, this, false, lenthenedLength, LeftDirection);
                                    }
                                }
                                else
                                {
                                    AddAndIfNeededRecalulate(distanceFromStartAPI, notchOffset, ret, commandConfig, connectedMember, this, LeftDirection, upDirection);
                                }
                                break;
                        }
                    }
                }
                //standar logic
                else
                {
                    // Standard path: the connected member's own code, either internal or external.
                    var connectedMemberCutCommand = connectedMember.GetCncCommandCode(GetCncCommandInfo);
                    if (!string.IsNullOrWhiteSpace(connectedMemberCutCommand))
                    {
                        if (connectedMember.CncCommandForCode != CncCommand.NONE)
                        {
                            bool shouldAdd = true;
                            // A Move command exactly at either end of the lengthened member is
                            // dropped, e.g. at 0 or at 12 on a 12-long member.
                            if (connectedMember.CncCommandForCode == CncCommand.Move)
                            {
                                if (distanceFromStartAPI.IsDoublesEqual(0) || distanceFromStartAPI.IsDoublesEqual(lenthenedLength))
                                {
                                    shouldAdd = false;
                                }
                            }
                            if (shouldAdd)
                            {
                                ret.Add(new Tuple<double, string>(distanceFromStartAPI, connectedMemberCutCommand));
                            }
                        }
                        else
                        {
                            // External codes (CncCommandForCode is NONE) are shifted by
                            // notchOffset. The sign follows the direction of the connected member
                            // relative to this one.
                            if (connectedMember.CurveOfInstance != null)
                            {
                                //Calulating normal to cutting bur if each member Is sloped
                                XYZ normalForMember = this.InstanceElement.FacingOrientation;
                                XYZ memberVector = CurveOfInstance.GetVectorOfCurve();
                                XYZ connectedMemberVector = connectedMember.CurveOfInstance.GetVectorOfCurve();

                                // The connected direction is flipped onto this member's facing
                                // side. The next dot product then shows whether the cut runs
                                // toward the member's end (add the offset) or toward its start
                                // (subtract it).
                                if (normalForMember.DotProduct(connectedMemberVector) < 0) //where is the middle of the cutting cone
                                {
                                    connectedMemberVector = connectedMemberVector.Negate();
                                }

                                if (memberVector.DotProduct(connectedMemberVector) > 0) //if the bug is cutting up or down the beam
                                {
                                    ret.Add(new Tuple<double, string>(distanceFromStartAPI + notchOffset, connectedMemberCutCommand));
                                }
                                else
                                {
                                    ret.Add(new Tuple<double, string>(distanceFromStartAPI - notchOffset, connectedMemberCutCommand));
                                }
                            }
                            else
                            {
                                // Without a connected curve the offset is always added.
                                ret.Add(new Tuple<double, string>(distanceFromStartAPI + notchOffset, connectedMemberCutCommand));
                            }
                        }
                    }
                }

                ret = ret.OrderBy(x => x.Item1).ToList();
            }
            catch (Exception ex)
            {

            }

            // Blank codes are removed even after an exception cut processing short.
            ret.RemoveAll(x => string.IsNullOrWhiteSpace(x.Item2));
            return ret;

        }

        /// <summary>
        /// Places a notch or lip cut near a member end. distanceFromEndCalculated is the nominal
        /// position measured from the chosen end, and distanceFromStartAPI is the connection's
        /// distance. For a sloped connection the method works out how far the cut zone reaches past
        /// the connection. If it reaches beyond one command length, it adds a shifted command plus
        /// evenly spaced fillers toward the nominal spot. The nominal position is always appended
        /// last.
        /// </summary>
        private static void AddAndIfNeededRecalulateAtEnd(double distanceFromEndCalculated, double distanceFromStartAPI,
            double lipCutOffset, List<Tuple<double, string>> result, CncCommandInfo commandConfig,
            CNCElement connectedMember, CNCElement member, bool connectionOnStartPoint, double lenthenedLength, XYZ LeftDirection)
        {
            bool shouldSetAlternativePosition = false;
            if (connectedMember.IsThisConnectedElementsSloped())
            {
                // The angle between the location lines is folded to at most a right angle, in
                // radians. For example, 120° becomes 60°.
                double angleInGrad = Math.Abs(AngleUtils.GetMinAngle(member.InstanceElement.GetVectorOfElementLocationLine(), connectedMember.InstanceElement.GetVectorOfElementLocationLine()));
                if (angleInGrad > (Math.PI / 2)) angleInGrad = Math.PI - angleInGrad;

                double memberOffset;
                // This member's offset along its line: the face offset for notches and the cut
                // offset otherwise, divided by tan of the angle. At 45° it equals the offset
                // itself.
                if (commandConfig.Command == CncCommand.Notch)
                {
                    memberOffset = member.GetFaceOffset() / DoubleUtilities.SafeTan(angleInGrad);
                }
                else
                {
                    memberOffset = member.GetCutOffset() / DoubleUtilities.SafeTan(angleInGrad);
                }

                // The connected member's offset is divided by sin of the angle, so 0.1 at 30°
                // gives 0.2. Cut or face offset is chosen by whether VectorFromConnection points
                // against the connected facing orientation. When VectorFromConnection is absent,
                // this member's direction is tested instead.
                double connectedMemberOffset;
                if (connectedMember.VectorFromConnection != null)
                {
                    if (connectedMember.IsIntersectingEndWithOther)
                    {
                        if (connectedMember.VectorFromConnection.DotProduct(connectedMember.InstanceElement.FacingOrientation) < 0)
                        {
                            connectedMemberOffset = connectedMember.GetCutOffset() / DoubleUtilities.SafeSin(angleInGrad);
                        }
                        else
                        {
                            connectedMemberOffset = connectedMember.GetFaceOffset() / DoubleUtilities.SafeSin(angleInGrad);
                        }
                    }
                    else
                    {
                        if (connectedMember.VectorFromConnection.DotProduct(connectedMember.InstanceElement.FacingOrientation) < 0)
                        {
                            connectedMemberOffset = connectedMember.GetCutOffset() / DoubleUtilities.SafeSin(angleInGrad);
                        }
                        else
                        {
                            connectedMemberOffset = connectedMember.GetFaceOffset() / DoubleUtilities.SafeSin(angleInGrad);
                        }
                    }
                }
                else
                {
                    if (member.InstanceElement.GetVectorOfElementLocationLine().DotProduct(connectedMember.InstanceElement.FacingOrientation) < 0)
                    {
                        connectedMemberOffset = connectedMember.GetCutOffset() / DoubleUtilities.SafeSin(angleInGrad);
                    }
                    else
                    {
                        connectedMemberOffset = connectedMember.GetFaceOffset() / DoubleUtilities.SafeSin(angleInGrad);
                    }
                }

                double distanceFromEndCmdNew;
                // First guess of the side the connection lies on, inverted when the command sits
                // at the far end.
                bool isConneceted = connectedMember.InstanceElement.GetVectorOfElementLocationLine().DotProduct(member.InstanceElement.FacingOrientation) < 0;
                if (!connectionOnStartPoint)
                {
                    isConneceted = !isConneceted;
                }
                // Builds a normal in the plane of both lines that points from the connected
                // member's middle toward this member's middle. It then measures this member's
                // facing orientation against that normal about an axis. Angles from a quarter to
                // three quarters of a turn set the invert flag. When this block completes, its
                // result replaces the dot-product guess.
                try
                {
                    var vecForMemberPoints = member.InstanceElement.GetVectorOfElementLocationLine();
                    var vecForConnectedMemberPoints = connectedMember.InstanceElement.GetVectorOfElementLocationLine();
                    var vecNormalForMemberProc = (vecForMemberPoints.CrossProduct(vecForConnectedMemberPoints).Normalize().CrossProduct(vecForConnectedMemberPoints)).Normalize();
                    if (!VectorUtils.IsVectorPointingToSide(VectorUtils.GetVector(connectedMember.CurveOfInstance.GetMiddlePointOfCurve(), member.CurveOfInstance.GetMiddlePointOfCurve()), vecNormalForMemberProc))
                    {
                        vecNormalForMemberProc = vecNormalForMemberProc.Negate();
                    }

                    XYZ normalRotationsAxisVector = vecNormalForMemberProc.CrossProduct(vecForMemberPoints).Normalize();
                    var rotationsAngleRad = member.InstanceElement.FacingOrientation.AngleOnPlaneTo(vecNormalForMemberProc, normalRotationsAxisVector);
                    bool invertFinalAdditionlaForOffset = false;
                    if (rotationsAngleRad.IsBetween(0, (Math.PI / 2)))
                    {
                        invertFinalAdditionlaForOffset = false;
                    }
                    else if (rotationsAngleRad.IsBetween((Math.PI / 2), Math.PI))
                    {
                        invertFinalAdditionlaForOffset = true;
                    }
                    else if (rotationsAngleRad.IsBetween(Math.PI, (Math.PI * 1.5)))
                    {
                        invertFinalAdditionlaForOffset = true;
                    }
                    else if (rotationsAngleRad.IsBetween((Math.PI * 1.5), (Math.PI * 2)))
                    {
                        invertFinalAdditionlaForOffset = false;
                    }

                    isConneceted = !invertFinalAdditionlaForOffset;
                }
                catch (Exception ex)
                {

                }


                // Two formulas swap between notches and other commands depending on the side. One
                // is the sum of both offsets, e.g. 0.1 + 0.2 = 0.3. The other is the connected
                // offset minus the member offset plus tf over tan of the angle.
                if (isConneceted)
                {
                    if (commandConfig.Command == CncCommand.Notch)
                    {
                        distanceFromEndCmdNew = connectedMemberOffset - memberOffset + member.GetTf() / DoubleUtilities.SafeTan(angleInGrad);
                    }
                    else
                    {
                        distanceFromEndCmdNew = memberOffset + connectedMemberOffset;
                    }
                }
                else
                {
                    if (commandConfig.Command == CncCommand.Notch)
                    {
                        distanceFromEndCmdNew = memberOffset + connectedMemberOffset;
                    }
                    else
                    {
                        distanceFromEndCmdNew = connectedMemberOffset - memberOffset + member.GetTf() / DoubleUtilities.SafeTan(angleInGrad);
                    }
                }

                // At the start end the zone extends forward from the connection; at the far end it
                // extends backward. A shift happens only when the zone reaches past one command
                // length from that end, and then it moves back by half a length. Example: 0.5 +
                // 0.3 = 0.8 exceeds 0.5, giving 0.55.
                double distanceFromEndCmd = 0;
                if (connectionOnStartPoint)
                {
                    distanceFromEndCmd = distanceFromStartAPI + distanceFromEndCmdNew;
                    shouldSetAlternativePosition = distanceFromEndCmd > commandConfig.CommandLength;
                    if (shouldSetAlternativePosition)
                    {
                        distanceFromEndCmd = distanceFromEndCmd - commandConfig.CommandLength / 2;
                    }
                }
                else
                {
                    distanceFromEndCmd = distanceFromStartAPI - distanceFromEndCmdNew;
                    shouldSetAlternativePosition = (lenthenedLength - distanceFromEndCmd) > commandConfig.CommandLength;
                    if (shouldSetAlternativePosition)
                    {
                        distanceFromEndCmd = distanceFromEndCmd + commandConfig.CommandLength / 2;
                    }
                }

                // The tolerance moves the command further into the zone: 0.55 + 0.02 = 0.57 at the
                // start end.
                if (shouldSetAlternativePosition)
                {
                    if (connectionOnStartPoint)
                    {
                        distanceFromEndCmd = distanceFromEndCmd + commandConfig.CommandTolerance;
                    }
                    else
                    {
                        distanceFromEndCmd = distanceFromEndCmd - commandConfig.CommandTolerance;
                    }
                    result.Add(new Tuple<double, string>(distanceFromEndCmd, commandConfig.CommandCode));
                    // When the gap to the nominal position exceeds a command length, ceil((gap −
                    // length)/length) fillers are spaced gap/(n+1) apart, starting from the
                    // smaller position. Example: gap 1.4 and length 0.5 give 2 fillers with step
                    // ≈0.467, so from 0.1 they sit at 0.567 and 1.033.
                    if (Math.Abs(distanceFromEndCmd - distanceFromEndCalculated) > commandConfig.CommandLength)
                    {
                        var numOfCommandsToBeAdded = (int)Math.Ceiling((Math.Abs(distanceFromEndCmd - distanceFromEndCalculated) - commandConfig.CommandLength) / commandConfig.CommandLength);
                        var stepForCommandsToBeAdded = Math.Abs(distanceFromEndCmd - distanceFromEndCalculated) / (numOfCommandsToBeAdded + 1);
                        var distanceFromEndCmdToAdd = distanceFromEndCmd;
                        if (distanceFromEndCalculated < distanceFromEndCmd)
                        {
                            distanceFromEndCmdToAdd = distanceFromEndCalculated;
                        }


                        for (var i = 0; i < numOfCommandsToBeAdded; i++)
                        {
                            distanceFromEndCmdToAdd += stepForCommandsToBeAdded;
                            result.Add(new Tuple<double, string>(distanceFromEndCmdToAdd, commandConfig.CommandCode));
                        }
                    }
                }
            }

            // The nominal position is appended in every case.
            if (shouldSetAlternativePosition)
                result.Add(new Tuple<double, string>(distanceFromEndCalculated, commandConfig.CommandCode));
            else
            {
                if (connectionOnStartPoint)
                {
                    result.Add(new Tuple<double, string>(distanceFromEndCalculated, commandConfig.CommandCode));
                }
                else
                {
                    result.Add(new Tuple<double, string>(distanceFromEndCalculated, commandConfig.CommandCode));
                }
            }
        }



        /// <summary>
        /// Rotated, off-centre members use half their height instead of the "Face Offset"
        /// parameter.
        /// </summary>
        public double GetFaceOffset()
        {
            if (IsRotatatedAndNotInFrameCenter())
            {
                return InstanceElement.GetH() / 2;
            }
            return InstanceElement.GetParameterValueInstaceOrTypeDoubleNotNulable("Face Offset");
        }
        /// <summary>
        /// Rotated, off-centre members use half their height instead of the "Cut Offset" parameter.
        /// </summary>
        public double GetCutOffset()
        {
            if (IsRotatatedAndNotInFrameCenter())
            {
                return InstanceElement.GetH() / 2;
            }
            return InstanceElement.GetParameterValueInstaceOrTypeDoubleNotNulable("Cut Offset");
        }
        /// <summary>
        /// tf is read through the symbol. Rotated, off-centre members return 0.
        /// </summary>
        public double GetTf()
        {
            if (IsRotatatedAndNotInFrameCenter())
            {
                return 0;
            }
            return InstanceElement.Symbol.GetParameterValueInstaceOrTypeDoubleNotNulable("tf");
        }
        /// <summary>
        /// A member counts as sloped unless Slope is perpendicular, and it always counts as sloped
        /// when it carries the rotated, off-centre tag.
        /// </summary>
        public bool IsThisConnectedElementsSloped()
        {
            return !Slope.IsAnglePerpendicular() || IsRotatatedAndNotInFrameCenter();
        }


        /// <summary>
        /// Places a swage at a member end. It has the same shape as AddAndIfNeededRecalulateAtEnd,
        /// but the zone length comes from CalculateDistanceFromConnection and the filler spacing
        /// differs. An exception skips the remaining additions, including the nominal entry.
        /// </summary>
        private static void AddAndIfNeededRecalulateAtEndSwage(double distanceFromEndCalculated, double distanceFromStartAPI, List<Tuple<double, string>> result, CncCommandInfo commandConfig, CNCElement connectedMember, CNCElement member, bool connectionOnStartPoint, double lenthenedLength)
        {
            //Code attempt for SWAGE fixation
            try
            {
                bool shouldSetAlternativePosition = false;
                if (connectedMember.IsThisConnectedElementsSloped())
                {
                    Line memberCurveOfInstance = member.CurveOfInstance as Line;
                    Line connectedMemberCurveOfInstance = connectedMember.CurveOfInstance as Line;
                    double distanceFromConnection = CalculateDistanceFromConnection(connectedMember, member, memberCurveOfInstance, connectedMemberCurveOfInstance);

                    double distanceFromEndCmd;
                    if (connectionOnStartPoint)
                    {
                        distanceFromEndCmd = distanceFromStartAPI + distanceFromConnection;
                        shouldSetAlternativePosition = distanceFromEndCmd > commandConfig.CommandLength;
                        if (shouldSetAlternativePosition)
                        {
                            distanceFromEndCmd = distanceFromEndCmd - commandConfig.CommandLength / 2;
                        }
                    }
                    else
                    {
                        distanceFromEndCmd = distanceFromStartAPI - distanceFromConnection;
                        shouldSetAlternativePosition = (lenthenedLength - distanceFromEndCmd) > commandConfig.CommandLength;
                        if (shouldSetAlternativePosition)
                        {
                            distanceFromEndCmd = distanceFromEndCmd + commandConfig.CommandLength / 2;
                        }
                    }

                    if (shouldSetAlternativePosition)
                    {
                        if (connectionOnStartPoint)
                        {
                            distanceFromEndCmd = distanceFromEndCmd + commandConfig.CommandTolerance;
                        }
                        else
                        {
                            distanceFromEndCmd = distanceFromEndCmd - commandConfig.CommandTolerance;
                        }
                        result.Add(new Tuple<double, string>(distanceFromEndCmd, commandConfig.CommandCode));
                        if (Math.Abs(distanceFromEndCmd - distanceFromEndCalculated) > commandConfig.CommandLength)
                        {
                            // The step here divides the gap minus one command length. Example: gap
                            // 1.4 and length 0.5 give fill 0.9, n 2 and step 0.3, so from 0.1 the
                            // fillers sit at 0.4 and 0.7.
                            var distanceToFill = Math.Abs(distanceFromEndCmd - distanceFromEndCalculated) - commandConfig.CommandLength;
                            var numOfCommandsToBeAdded = (int)Math.Ceiling(distanceToFill / commandConfig.CommandLength);
                            var stepForCommandsToBeAdded = distanceToFill / (numOfCommandsToBeAdded + 1);
                            var distanceFromEndCmdToAdd = distanceFromEndCmd;
                            if (distanceFromEndCalculated < distanceFromEndCmd)
                            {
                                distanceFromEndCmdToAdd = distanceFromEndCalculated;
                            }

                            for (var i = 0; i < numOfCommandsToBeAdded; i++)
                            {
                                distanceFromEndCmdToAdd += stepForCommandsToBeAdded;
                                result.Add(new Tuple<double, string>(distanceFromEndCmdToAdd, commandConfig.CommandCode));
                            }
                        }
                    }
                }

                // The nominal position is appended whether or not the zone was sloped.
                result.Add(new Tuple<double, string>(distanceFromEndCalculated, commandConfig.CommandCode));
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Computes the distance along this member from the connection point to the edge of the
        /// swage zone. Both lines are projected onto a plane through this member's middle, with
        /// normal vecMem × vecConn. Face or cut offsets are chosen per side by
        /// GetMemberOffsetPointingToMinSlope. The method returns 0 on an exception.
        /// </summary>
        private static double CalculateDistanceFromConnection(CNCElement connectedMember, CNCElement member, Line memberCurveOfInstance, Line connectedMemberCurveOfInstance)
        {
            try
            {

                // This value is replaced below by the angle between the two line vectors.
                double minAngleBetweenLines = Math.Abs(connectedMember.Slope);

                double distanceFromConnection = 0;
                double distanceFromEndCmdNew = 0;
                var midMember = memberCurveOfInstance.GetMiddlePointOfCurve();
                var midConnectedMember = connectedMemberCurveOfInstance.GetMiddlePointOfCurve();

                var vecMem = memberCurveOfInstance.GetVectorOfCurve();
                var vecConn = connectedMemberCurveOfInstance.GetVectorOfCurve();


                minAngleBetweenLines = AngleUtils.GetMinAngle(vecMem, vecConn);

                Plane testPlane = PlaneUtils.NewPlane(vecMem.CrossProduct(vecConn), midMember);

                var projectedSupporter = ProjectionUtils.LineProjectationOnPlane(testPlane, memberCurveOfInstance);
                var projectedConnected = ProjectionUtils.LineProjectationOnPlane(testPlane, connectedMemberCurveOfInstance);

                projectedConnected = LineUtils.MakeLineUnbound(projectedConnected);




                Line memberLine = LineUtils.MakeLineUnbound(projectedSupporter);



                distanceFromEndCmdNew = GetMemberOffsetPointingToMinSlope(member, midMember, testPlane, projectedConnected);

                // Reference point for the connected member's side test: a point beside the
                // connection, projected onto the connected line.
                midConnectedMember = GetMidPointOfConnectedMember(connectedMember, member, projectedConnected, connectedMember.PointOfInstance,
                    memberCurveOfInstance, connectedMemberCurveOfInstance);


                double connectedMemberOffset;
                connectedMemberOffset = GetMemberOffsetPointingToMinSlope(connectedMember, midConnectedMember, testPlane, memberLine);

                // With a as this member's offset, b as the connected offset and θ as the angle,
                // a/tan(atan(a·sinθ/(b + a·cosθ))) reduces to (b + a·cosθ)/sinθ. At 90° with a 0.1
                // and b 0.2 this gives 0.2; at 30° it gives about 0.573.
                var angleInGrad = Math.Atan((distanceFromEndCmdNew *
                                         DoubleUtilities.SafeSin(minAngleBetweenLines)) /
                                        (connectedMemberOffset + distanceFromEndCmdNew * DoubleUtilities.SafeCos(minAngleBetweenLines)));

                distanceFromConnection = distanceFromEndCmdNew / DoubleUtilities.SafeTan(angleInGrad);
                return distanceFromConnection;
            }
            catch (Exception ex)
            {
            }

            return 0;
        }

        /// <summary>
        /// Places a mid-span swage. Both members are split at the connection point into start-side
        /// and end-side pieces, and the zone is measured in each direction. When the combined zone
        /// exceeds one command length, commands go at both edges plus fillers. Otherwise a single
        /// command sits at the connection.
        /// </summary>
        private static void AddAndIfNeededRecalulateSwage(double distanceFromStartAPI, List<Tuple<double, string>> result, CncCommandInfo commandConfig,
            CNCElement connectedMember, CNCElement member)
        {
            try
            {

                if (connectedMember.IsThisConnectedElementsSloped())
                {
                    double distanceFromConnection = 0;

                    // The first pair runs from this member's start point and from the connected
                    // member's start point to the connection point.
                    Line memberCurveOfInstance = LineUtils.NewLineBound(member.CurveOfInstance.GetEndPoint(0), connectedMember.PointOfInstance);
                    Line connectedMemberCurveOfInstance = LineUtils.NewLineBound(connectedMember.PointOfInstance, connectedMember.CurveOfInstance.GetEndPoint(0));

                    distanceFromConnection = CalculateDistanceFromConnection(connectedMember, member, memberCurveOfInstance, connectedMemberCurveOfInstance);

                    double distanceFromConnectionOtherDirection = 0;
                    memberCurveOfInstance = LineUtils.NewLineBound(member.CurveOfInstance.GetEndPoint(1), connectedMember.PointOfInstance);
                    connectedMemberCurveOfInstance = LineUtils.NewLineBound(connectedMember.PointOfInstance, connectedMember.CurveOfInstance.GetEndPoint(1));
                    // When no end-side line is produced (null), half a command length is assumed
                    // for that direction.
                    if (connectedMemberCurveOfInstance != null)
                    {
                        distanceFromConnectionOtherDirection = CalculateDistanceFromConnection(connectedMember, member, memberCurveOfInstance, connectedMemberCurveOfInstance);
                    }
                    else
                    {
                        distanceFromConnectionOtherDirection = commandConfig.CommandLength / 2;
                    }
                    // Example: api 3, d1 0.4, d2 0.6, tolerance 0.02 and length 0.5 give edges at
                    // 2.83 and 3.37, and one filler at 3.10.
                    if (distanceFromConnection + distanceFromConnectionOtherDirection > commandConfig.CommandLength)
                    {
                        var totalMovedStart = distanceFromStartAPI - distanceFromConnection - commandConfig.CommandTolerance + commandConfig.CommandLength / 2;
                        var totalMovedEnd = distanceFromStartAPI + distanceFromConnectionOtherDirection + commandConfig.CommandTolerance - commandConfig.CommandLength / 2;
                        result.Add(new Tuple<double, string>(totalMovedStart, commandConfig.CommandCode));
                        result.Add(new Tuple<double, string>(totalMovedEnd, commandConfig.CommandCode));
                        if (Math.Abs(distanceFromConnection + distanceFromConnectionOtherDirection) > commandConfig.CommandLength)
                        {
                            var numOfCommandsToBeAdded = (int)Math.Ceiling((Math.Abs(totalMovedStart - totalMovedEnd) - commandConfig.CommandLength) / commandConfig.CommandLength);
                            var stepForCommandsToBeAdded = Math.Abs(totalMovedStart - totalMovedEnd) / (numOfCommandsToBeAdded + 1);
                            var distanceFromEndCmdToAdd = totalMovedStart;

                            for (var i = 0; i < numOfCommandsToBeAdded; i++)
                            {
                                distanceFromEndCmdToAdd += stepForCommandsToBeAdded;
                                result.Add(new Tuple<double, string>(distanceFromEndCmdToAdd, commandConfig.CommandCode));
                            }
                        }
                    }
                    else
                    {
                        result.Add(new Tuple<double, string>(distanceFromStartAPI, commandConfig.CommandCode));
                    }
                }
                else
                {
                    result.Add(new Tuple<double, string>(distanceFromStartAPI, commandConfig.CommandCode));
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns a reference point on connectedMemberLine. The distance used is half the shorter
        /// distance from the intersection to the connected line's ends, or half its length when
        /// that is zero. The point is stepped from the intersection along this member, from its end
        /// nearer the intersection toward the far one, then projected onto the line.
        /// </summary>
        private static XYZ GetMidPointOfConnectedMember(CNCElement connectedMember, CNCElement member, Line connectedMemberLine, XYZ intersectionPoint, Line memberCurveOfInstance, Line connectedMemberCurveOfInstance)
        {
            var distance1 = intersectionPoint.DistanceTo(connectedMemberCurveOfInstance.GetEndPoint(0));
            var distance2 = intersectionPoint.DistanceTo(connectedMemberCurveOfInstance.GetEndPoint(1));
            var distanceMidToCompute = distance1 / 2;
            if (distance2 < distance1)
            {
                distanceMidToCompute = distance2 / 2;
            }
            if (distanceMidToCompute.IsDoublesEqual(0))
            {
                distanceMidToCompute = connectedMemberCurveOfInstance.Length / 2;
            }

            // Index 0 or 1 of the member end nearer the intersection; (i + 1) % 2 then gives the
            // other end.
            var memberVecPointDeterminer = (new List<Tuple<double, int>>() {
                new Tuple<double, int>(memberCurveOfInstance.GetEndPoint(0).DistanceTo(intersectionPoint), 0),
                new Tuple<double, int>(memberCurveOfInstance.GetEndPoint(1).DistanceTo(intersectionPoint), 1)})
                .OrderBy(x => x.Item1).First().Item2;

            var vecOfConnected = VectorUtils.GetVector(memberCurveOfInstance.GetEndPoint(memberVecPointDeterminer), memberCurveOfInstance.GetEndPoint((memberVecPointDeterminer + 1) % 2));
            var pointToProj = intersectionPoint + vecOfConnected * distanceMidToCompute;

            return connectedMemberLine.GetPointProjected(pointToProj);
        }

        /// <summary>
        /// Chooses face or cut offset by side. If the projected line from midMember crosses the
        /// unbounded other line, the face offset is used; otherwise the cut offset is used. The
        /// method returns 0 on an exception.
        /// </summary>
        private static double GetMemberOffsetPointingToMinSlope(CNCElement member, XYZ midMember, Plane testPlane, Line connectedMemberLine)
        {
            double ret = 0;
            try
            {

                // The line runs from midMember to the point FacingOrientation × 9999 and is then
                // projected onto the test plane.
                Line supporterLine = LineUtils.NewLineBound(midMember, member.InstanceElement.FacingOrientation * 9999);
                supporterLine = ProjectionUtils.LineProjectationOnPlane(testPlane, supporterLine);


                if (IntersectionUtils.GetCurvesIntersectionPoint(LineUtils.MakeLineUnbound(connectedMemberLine), supporterLine, null) != null)
                {
                    ret = member.GetFaceOffset();
                }
                else
                {
                    ret = member.GetCutOffset();
                }
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// Places a mid-span notch or lip cut. The extents before (RN) and after (RD) the
        /// connection are the offsets over sin θ minus half a command length. One side also gets tf
        /// over tan θ, chosen through GetSlopeFromTFAddition; lip cuts swap that side. Commands are
        /// placed at both extents with fillers, or a single one in the middle.
        /// </summary>
        private static void AddAndIfNeededRecalulate(double distanceFromStartAPI, double lipCutOffset, List<Tuple<double, string>> result, CncCommandInfo commandConfig,
            CNCElement connectedMember, CNCElement member, XYZ leftDirection, XYZ upDirection)
        {
            if (connectedMember.IsThisConnectedElementsSloped())
            {
                var slopeSumForTf = GetSlopeFromTFAddition(connectedMember, member, leftDirection, upDirection);
                double theta = Math.Abs(connectedMember.Slope);
                double tfAddtition = member.GetTf() / DoubleUtilities.SafeTan(theta);
                // Taking the absolute value makes the result the same for θ and π − θ, since their
                // tangents differ only in sign.
                tfAddtition = Math.Abs(tfAddtition);

                bool shouldAddTFtoRN = false;
                bool shouldAddTFtoRD = false;
                // An angle above a half turn from GetSlopeFromTFAddition puts tf on the RN side;
                // otherwise it goes to RD.
                if (slopeSumForTf > Math.PI)
                {
                    shouldAddTFtoRN = true;
                }
                else
                {
                    shouldAddTFtoRD = true;
                }
                if (commandConfig.Command == CncCommand.Lip_Cut)
                {
                    shouldAddTFtoRN = !shouldAddTFtoRN;
                    shouldAddTFtoRD = !shouldAddTFtoRD;
                }
                if (theta > Math.PI / 2) theta = Math.PI - theta;

                double totalRN;
                double totalRD;
                // Which offset belongs to which side depends on this member's direction relative
                // to the connected facing orientation.
                if (member.InstanceElement.GetVectorOfElementLocationLine().DotProduct(connectedMember.InstanceElement.FacingOrientation) < 0)
                {
                    totalRN = connectedMember.GetFaceOffset() / DoubleUtilities.SafeSin(theta) - commandConfig.CommandLength / 2;
                    totalRD = connectedMember.GetCutOffset() / DoubleUtilities.SafeSin(theta) - commandConfig.CommandLength / 2;
                }
                else
                {
                    totalRN = connectedMember.GetCutOffset() / DoubleUtilities.SafeSin(theta) - commandConfig.CommandLength / 2;
                    totalRD = connectedMember.GetFaceOffset() / DoubleUtilities.SafeSin(theta) - commandConfig.CommandLength / 2;
                }
                if (shouldAddTFtoRN)
                {
                    totalRN = totalRN + tfAddtition;
                }
                if (shouldAddTFtoRD)
                {
                    totalRD = totalRD + tfAddtition;
                }
                var totalMovedStart = distanceFromStartAPI + lipCutOffset - totalRN - commandConfig.CommandTolerance;
                var totalMovedEnd = distanceFromStartAPI + lipCutOffset + totalRD + commandConfig.CommandTolerance;
                // With the half lengths cancelling, this condition reduces to totalMovedEnd >
                // totalMovedStart. Example: api 2, offset 0.1, RN 0.3, RD 0.2 and tolerance 0.01
                // give 1.79 and 2.31. That span of 0.52 exceeds a 0.5 length, so one filler goes
                // at 2.05.
                if (totalMovedEnd + commandConfig.CommandLength / 2 - (totalMovedStart - commandConfig.CommandLength / 2) > commandConfig.CommandLength)
                {
                    result.Add(new Tuple<double, string>(totalMovedStart, commandConfig.CommandCode));
                    result.Add(new Tuple<double, string>(totalMovedEnd, commandConfig.CommandCode));
                    if (Math.Abs(totalMovedStart - totalMovedEnd) > commandConfig.CommandLength)
                    {
                        var numOfCommandsToBeAdded = (int)Math.Ceiling((Math.Abs(totalMovedStart - totalMovedEnd) - commandConfig.CommandLength) / commandConfig.CommandLength);
                        var stepForCommandsToBeAdded = Math.Abs(totalMovedStart - totalMovedEnd) / (numOfCommandsToBeAdded + 1);
                        var distanceFromEndCmdToAdd = totalMovedStart;

                        for (var i = 0; i < numOfCommandsToBeAdded; i++)
                        {
                            distanceFromEndCmdToAdd += stepForCommandsToBeAdded;
                            result.Add(new Tuple<double, string>(distanceFromEndCmdToAdd, commandConfig.CommandCode));
                        }
                    }
                }
                else
                {
                    // Overlapping extents collapse to a single command at their midpoint.
                    result.Add(new Tuple<double, string>((totalMovedStart + totalMovedEnd) / 2, commandConfig.CommandCode));
                }
            }
            else
            {
                // A non-sloped connection gets one command at the connection, shifted by the
                // offset.
                result.Add(new Tuple<double, string>(distanceFromStartAPI + lipCutOffset, commandConfig.CommandCode));
            }
        }


        private static double GetSlopeFromTFAddition(CNCElement connectedMember, CNCElement member,
            XYZ LeftDirection, XYZ upDirection)
        {
            // Angles are measured about LeftDirection × upDirection, and Revit's AngleOnPlaneTo
            // returns values from 0 to 2π.
            XYZ vecLeftRight = LeftDirection.CrossProduct(upDirection);
            XYZ connectedMemberVector = connectedMember.CurveOfInstance.GetVectorOfCurve();
            XYZ connectedMemberVector1 = connectedMember.CurveOfInstance.GetEndPoint(0);
            XYZ connectedMemberVector2 = connectedMember.CurveOfInstance.GetEndPoint(1);

            // The connected direction is made to point upward when its ends differ in height. When
            // the line is level, it is made to point along LeftDirection.
            if (!(connectedMemberVector1.Z.IsDoublesEqual(connectedMemberVector2.Z)))
            {
                if (connectedMemberVector1.Z > connectedMemberVector2.Z)
                {
                    connectedMemberVector = connectedMemberVector.Negate();
                }
            }
            else
            {
                if (LeftDirection.DotProduct(connectedMemberVector) < 0)
                {
                    connectedMemberVector = connectedMemberVector.Negate();
                }
            }


            return member.InstanceElement.FacingOrientation.AngleOnPlaneTo(connectedMemberVector, vecLeftRight);
        }

        /// <summary>
        /// Method returns a string which is representing CNC command. 
        /// It contains logics of choosing if should use standard command code or and external one
        /// </summary>
        /// <param name="GetCncCommandInfo"></param>
        /// <returns></returns>
        public string GetCncCommandCode(Func<CncCommand, CncCommandInfo> GetCncCommandInfo)
        {
            try
            {
                // An internal command wins and its code comes from GetCncCommandInfo. A non-blank
                // external code comes next. Otherwise, or on an exception, the result is an empty
                // string.
                if (CncCommandForCode != CncCommand.NONE)
                {
                    return GetCncCommandInfo(CncCommandForCode).CommandCode;
                }
                else 
                {
                    if (!string.IsNullOrWhiteSpace(ExternalCommandCode))
                    {
                        return ExternalCommandCode;
                    }
                }
            }
            catch { }
            return "";
        }


        private bool IsConnectionPerpendicullar(CNCElement connectedMember)
        {
            // Both slopes must be near multiples of π/2 after rounding to five decimals. For
            // example, 0 qualifies, and π/2 rounds to 1.5708, leaving a remainder of about
            // 0.0000037.
            return Math.Abs(Math.Round(Slope, 5) % (Math.PI / 2)) < 0.001 && Math.Abs(Math.Round(connectedMember.Slope, 5) % (Math.PI / 2)) < 0.001;
        }

        public void SetIsRotatatedAndNotInFrameCenter()
        {
            // This overwrites any existing Tag. The tag changes GetFaceOffset, GetCutOffset,
            // GetTf, the sloped test and swage placement.
            Tag = "RotatedAndNotCenteredElemensOnFramePlane";
        }

        public bool IsRotatatedAndNotInFrameCenter()
        {
            // Exact string match against the marker written by SetIsRotatatedAndNotInFrameCenter.
            return Tag == "RotatedAndNotCenteredElemensOnFramePlane";
        }
    }
}
