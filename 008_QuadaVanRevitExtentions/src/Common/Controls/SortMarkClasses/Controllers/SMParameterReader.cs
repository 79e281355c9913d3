/*
 * Reads one value for an element and a configured sort/mark parameter. GetParameterValue first
 * resolves the element that holds the value from the parameter's source: the element itself, its
 * type, its family, its host, the host's type, or its space. It then either hands the element to a
 * value provider, maps an integer through the config's enum marks, reads and converts a stored
 * parameter, or computes a predefined value such as position, level, room or a model-line mark.
 * GetParameterValueAsDBValue wraps it and turns null into DBNull. The element list given at
 * construction is only used to pick the config's sort curves the first time they are needed, so
 * that config state is shared across later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using MEPSpace = Autodesk.Revit.DB.Mechanical.Space;

using QuadaVan.Revit.UnitUtilities;

using QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Config;

using QuadaVan.Common.ValueProviders.Interfaces;

using QuadaVan.Geometry;
using QuadaVan.ElementUtils;
using QuadaVan.ElementExtentions;

namespace QuadaVan.Revit.Extentions.Common.Controls.SortMarkClasses.Controllers
{
    public class SMParameterReader
    {
        /// <summary>
        /// Only read when the model-lines parameter is evaluated and the config has no sort curves
        /// yet; it is then passed to config.PickSortCurves.
        /// </summary>
        List<Element> _elements;

        public SMParameterReader(List<Element> elements)
        {
            _elements = elements;
        }

        /// <summary>
        /// Same result as GetParameterValue, except that a null result becomes DBNull.Value.
        /// </summary>
        public object GetParameterValueAsDBValue(Element element, SMParameter param, SMConfig config, List<Document> linkedDocuments)
        {
            object o = GetParameterValue(element, param, config, linkedDocuments);
            if (o != null) return o;
            return DBNull.Value;
        }

        /// <summary>
        /// Returns null whenever the source element cannot be resolved, even for calculated
        /// parameters that only read from the element itself. Returns null when no branch produces
        /// a value. Several calculated branches swallow exceptions and also fall through to null.
        /// </summary>
        public object GetParameterValue(Element element, SMParameter param, SMConfig config, List<Document> linkedDocuments)
        {
            Element parentElement = null;

            // Tells GetParameterProjectOrShared to look for a shared parameter rather than a
            // project parameter; set only by the two *Shared sources.
            bool shared = false;

            //Get parent element from wich parameter is read
            switch (param.Source)
            {
                case SMParameter.ParameterSource.Instance:
                    {
                        parentElement = element;
                    }
                    break;
                case SMParameter.ParameterSource.InstanceShared:
                    {
                        parentElement = element;
                        shared = true;
                    }
                    break;
                case SMParameter.ParameterSource.Type:
                    {
                        parentElement = element.GetObjectTypeAsElement();
                    }
                    break;
                case SMParameter.ParameterSource.TypeShared:
                    {
                        parentElement = element.GetObjectTypeAsElement();
                        shared = true;
                    }
                    break;
                // Non-family instances, or instances with no symbol, leave parentElement null, so
                // the whole call returns null.
                case SMParameter.ParameterSource.Family:
                    if (element is FamilyInstance)
                    {
                        FamilyInstance fi = element as FamilyInstance;
                        if (fi.Symbol != null)
                        {
                            parentElement = fi.Symbol.Family;
                        }
                    }
                    break;
                case SMParameter.ParameterSource.Host:
                    // If the element has no host, HostElement is null and the call returns null
                    // below.
                    parentElement = element.GetHostData().HostElement;
                    break;
                case SMParameter.ParameterSource.HostType:
                    ElementInfoCS elementInfo = element.GetHostData();
                    if (elementInfo.HostElement != null)
                    {
                        parentElement = elementInfo.HostElement.GetObjectTypeAsElement();
                    }
                    break;
                case SMParameter.ParameterSource.Space:
                    // The space comes from an ElementInfoCS built with true; a null Space also
                    // ends the call with null.
                    ElementInfoCS enh = new ElementInfoCS(element, true);
                    parentElement = enh.Space;
                    break;
            }

            // This check guards every later branch, including value providers and calculated
            // parameters.
            if (parentElement == null)
            {
                return null;
            }

            if (param.ValueProvider != null)
            {
                // The provider receives the original element, not the resolved parent. It runs
                // only after a parent was found, and it bypasses all config handling.
                return param.ValueProvider.Provide(element);
            }

            // Configurable parameters hold an integer index that is turned into a mark string from
            // config.Enums, keyed by param.ID().
            if (config.IsConfigurableParameter(param))
            {
                switch (param.Type)
                {
                    case SMParameter.ParameterType.Parameter:
                    case SMParameter.ParameterType.BuildInParameter:

                        {
                            Parameter p = null;

                            switch (param.Type)
                            {
                                case SMParameter.ParameterType.Parameter:
                                    p = parentElement.GetParameterProjectOrShared(param.InternalName, shared);
                                    break;

                                case SMParameter.ParameterType.BuildInParameter:
                                    // InternalName must spell a BuiltInParameter member name
                                    // exactly. Otherwise Enum.Parse throws, and nothing here
                                    // catches it.
                                    BuiltInParameter par = (BuiltInParameter)(Enum.Parse(typeof(BuiltInParameter), param.InternalName));
                                    p = parentElement.GetParameter(par);
                                    break;
                            }

                            if (p == null) return null;

                            int value = 0;
                            // Only integer storage can be mapped to a mark. Any other storage type
                            // returns null.
                            switch (param.StorageType)
                            {
                                case SMParameter.ParameterStorageType.Integer:
                                    value = p.AsInteger();
                                    break;
                                default:
                                    return null;
                            }
                            // Starts empty, so a failed wall lookup in the try block below returns
                            // "" rather than null.
                            string returnVar = "";
                            if (config.NumberingType == SMNumberingType.WallSubnumberingAndMarking)
                            {
                                try
                                {
                                    // Wall marking keeps two mark lists: Marks for structurally
                                    // significant walls and MarksNonBearing for the rest. For
                                    // example, a value of 2 on a bearing wall returns Marks[2]. A
                                    // missing key, a failed cast, an index outside the list or a
                                    // failed parameter read is swallowed here.
                                    bool bearing = element.GetParameterValueAsBooleanNotNullable(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
                                    SMEnumWallFunction sMEnumWallFunktion = (SMEnumWallFunction)config.Enums[param.ID()];
                                    if (bearing)
                                    {
                                        returnVar = sMEnumWallFunktion.Marks[Convert.ToInt32(value)];
                                    }
                                    else
                                    {
                                        returnVar = sMEnumWallFunktion.MarksNonBearing[Convert.ToInt32(value)];
                                    }
                                }
                                catch
                                {
                                }

                            }
                            else
                            {
                                // Other numbering types use the single Marks list. There is no try
                                // block around this line, so a missing key or an index outside the
                                // list propagates to the caller.
                                returnVar = config.Enums[param.ID()].Marks[Convert.ToInt32(value)];
                            }
                            return returnVar;
                        }
                }
            }
            else
            {
                switch (param.Type)
                {
                    case SMParameter.ParameterType.Parameter:
                    case SMParameter.ParameterType.BuildInParameter:
                        {
                            Parameter p = null;

                            switch (param.Type)
                            {
                                case SMParameter.ParameterType.Parameter:
                                    p = parentElement.GetParameterProjectOrShared(param.InternalName, shared);
                                    break;

                                case SMParameter.ParameterType.BuildInParameter:
                                    BuiltInParameter par = (BuiltInParameter)(Enum.Parse(typeof(BuiltInParameter), param.InternalName));
                                    p = parentElement.GetParameter(par);
                                    break;
                            }

                            if (p == null) return null;

                            // Storage types not handled below break out of the switch and end up
                            // returning null.
                            switch (param.StorageType)
                            {
                                case SMParameter.ParameterStorageType.Double:
                                    // Volumes keep 11 decimals after conversion, and every other
                                    // double keeps 3. For example, a converted length of 1.23456
                                    // returns 1.235.
                                    if(p.Definition.ParameterType == ParameterType.Volume)
                                    {
                                        if (config.UseProjectUnitRounding)
                                        {
                                            // With project unit rounding enabled, the conversion
                                            // applies the project's rounding before Math.Round.
                                            // Otherwise the raw API double is converted using the
                                            // parameter's display unit type.
                                            return Math.Round(MyUnit.CovertFromApiWithRounding(p, true), 11);
                                        }
                                        return Math.Round(MyUnit.CovertFromAPI(p.DisplayUnitType, p.AsDouble()), 11);
                                    }
                                    else
                                    {
                                        if (config.UseProjectUnitRounding)
                                        {
                                            return Math.Round(MyUnit.CovertFromApiWithRounding(p, true), 3);
                                        }
                                        return Math.Round(MyUnit.CovertFromAPI(p.DisplayUnitType, p.AsDouble()), 3);
                                    }
                                    
                                case SMParameter.ParameterStorageType.Integer:
                                    return p.AsInteger();
                                case SMParameter.ParameterStorageType.String:
                                    // May return null for an empty string parameter.
                                    return p.AsString();
                                case SMParameter.ParameterStorageType.ElementId:

                                    // For an ElementId, DisplayType Integer returns the raw id
                                    // number. DisplayType String looks up the element in the same
                                    // document and returns its name, or "" if it is not found. Any
                                    // other DisplayType breaks out and returns null.
                                    switch (param.DisplayType)
                                    {
                                        case SMParameter.ParameterStorageType.Integer:
                                            return p.AsElementId().IntegerValue;
                                        case SMParameter.ParameterStorageType.String:
                                            Element tElement = CollectorUtils.GetElement(element.Document, p.AsElementId());
                                            if (tElement != null)
                                            {
                                                return tElement.Name;
                                            }
                                            else
                                            {
                                                return "";
                                            }
                                    }
                                    break;
                            }
                            break;
                        }
                    // Calculated parameters are matched by reference against the config's
                    // predefined parameter instances, so a different SMParameter object with the
                    // same content matches none of them.
                    case SMParameter.ParameterType.Calculated:
                        {
                            // The Minus variants negate the coordinate, so an ascending sort on
                            // them orders elements by decreasing coordinate. For example, X = 10
                            // under ParameterPositionMinusX yields -10.
                            if (param == config.PredefinedParameters.ParameterPositionMinusZ || param == config.PredefinedParameters.ParameterPositionX || param == config.PredefinedParameters.ParameterPositionMinusX || param == config.PredefinedParameters.ParameterPositionY || param == config.PredefinedParameters.ParameterPositionMinusY || param == config.PredefinedParameters.ParameterPositionZ)
                            {
                                // Uses the location point, or the start point of a location curve.
                                // Elements with neither return null.
                                XYZ pt = GetElementLocationPoint(element);

                                if (pt == null) return null;
                                double value = 0;
                                if (param == config.PredefinedParameters.ParameterPositionX)
                                {
                                    value = pt.X;
                                }
                                else if (param == config.PredefinedParameters.ParameterPositionMinusX)
                                {
                                    value = -pt.X;
                                }
                                else if (param == config.PredefinedParameters.ParameterPositionY)
                                {
                                    value = pt.Y;
                                }
                                else if (param == config.PredefinedParameters.ParameterPositionMinusY)
                                {
                                    value = -pt.Y;
                                }
                                else if (param == config.PredefinedParameters.ParameterPositionZ)
                                {
                                    value = pt.Z;
                                }
                                else if (param == config.PredefinedParameters.ParameterPositionMinusZ)
                                {
                                    value = -pt.Z;
                                }

                                // The result is a string produced by the length-unit conversion
                                // for the element's document, not a number.
                                return MyUnit.ConvertFromApiToVisibleStringValue(value, element.Document, UnitType.UT_Length, false);
                            }
                            else if (param == config.PredefinedParameters.ParameterByModelLines)
                            {
                                // Curves are picked once from the whole element list and kept on
                                // the config. Later calls, for any element, reuse them.
                                if (config.SortCurves == null)
                                {
                                    config.PickSortCurves(_elements);
                                }
                                return config.GetPickSortCurvesDataMark(element);
                            }
                            else if (param == config.PredefinedParameters.ParameterHostLevel)
                            {
                                // Without a host this branch returns nothing and the call falls
                                // through to null.
                                Element he = element.GetHostElement();
                                if (he != null)
                                {
                                    ElementInfoCS ehn = new ElementInfoCS(he, true);
                                    // Returns the Level value of an ElementInfoCS built for the
                                    // host.
                                    return ehn.Level;
                                }
                            }
                            else if (param == config.PredefinedParameters.ParameterLevelName)
                            {
                                // Elements without a level throw here. The exception is swallowed
                                // and the result is null.
                                try
                                {
                                    return element.GetLevelName();
                                }
                                catch (Exception e)
                                {
                                    //no level - for example level element
                                }
                            }
                            else if (param == config.PredefinedParameters.ParameterLevelNumber)
                            {
                                //from name
                                try
                                {
                                    // Takes the last run of digits and '-' in the level name,
                                    // scanning from the end and skipping trailing non-digits.
                                    // "Level 03" gives "03", then 3. "EG-1" gives "-1", then -1.
                                    // "3rd floor" gives 3. "1-2" or a name with no digits fails
                                    // TryParse and returns null.
                                    string s = element.GetLevelName();
                                    if (s != null)
                                    {
                                        string prefix = "";
                                        bool isNumerivFound = false;
                                        for (int i = s.Length - 1; i >= 0; i--)
                                        {
                                            char c = s[i];
                                            // char.IsNumber also accepts non-ASCII numeric
                                            // characters, which int.TryParse may then reject,
                                            // giving null.
                                            if (char.IsNumber(c) || c == '-')
                                            {
                                                prefix = c.ToString() + prefix;
                                                isNumerivFound = true;
                                            }
                                            else
                                            {
                                                if (isNumerivFound)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        int l = 0;
                                        if (int.TryParse(prefix, out l))
                                        {
                                            return l;
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            else if (param == config.PredefinedParameters.ParameterElementUniqueId)
                            {
                                try
                                {
                                    return element.UniqueId;
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            else if (param == config.PredefinedParameters.ParameterLevelElevation)
                            {
                                try
                                {
                                    // The elevation is converted to the document's length unit and
                                    // rounded to 2 decimals. An element without a level returns
                                    // null.
                                    Level level = element.GetLevel();
                                    if (level != null)
                                    {
                                        return Math.Round(MyUnit.CovertFromAPI(((Element)level).Document, UnitType.UT_Length, level.Elevation), 2);
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            else if (param == config.PredefinedParameters.ParameterRoomName || param == config.PredefinedParameters.ParameterRoomNumber || param == config.PredefinedParameters.ParameterRoomId)
                            {
                                try
                                {
                                    // The space is resolved first, from the element itself, a
                                    // family instance's Space, or the space at an Area's location
                                    // point. It is used only when no room is found directly.
                                    MEPSpace curSpace = null;

                                    if (element is MEPSpace)
                                    {
                                        curSpace = element as MEPSpace;
                                    }

                                    if (element is FamilyInstance)
                                    {
                                        FamilyInstance fi = element as FamilyInstance;
                                        // Reading Space on an unplaced instance throws. That case
                                        // is ignored, and curSpace keeps whatever it had.
                                        try
                                        {
                                            if (fi.Space != null)
                                            {
                                                curSpace = fi.Space;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            //Not placed
                                        }
                                    }

                                    if (element is Area && element.Location is LocationPoint)
                                    {
                                        LocationPoint loc = (LocationPoint)element.Location;

                                        // Uses the element's phase when it has one. Otherwise the
                                        // document lookup is called without a phase.
                                        Phase curPhase = element.GetPhase();
                                        if (curPhase != null)
                                        {
                                            curSpace = element.Document.GetSpaceAtPoint(loc.Point, curPhase);
                                        }
                                        else
                                        {
                                            curSpace = element.Document.GetSpaceAtPoint(loc.Point);
                                        }
                                    }

                                    // A room found directly for the element, with the linked
                                    // documents passed in, takes precedence over anything derived
                                    // from the space.
                                    Room room = element.GetRoom(linkedDocuments);

                                    // A space with no room falls back to its associated room
                                    // number or name parameters. ParameterRoomId has no such
                                    // fallback and ends as null.
                                    if (room == null && curSpace != null)
                                    {
                                        if (curSpace.Room != null)
                                        {
                                            room = curSpace.Room;
                                        }
                                        else
                                        {
                                            if (param == config.PredefinedParameters.ParameterRoomNumber)
                                            {
                                                Parameter prm1 = curSpace.GetParameter(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER);

                                                if (prm1 != null)
                                                {
                                                    return prm1.AsString();
                                                }
                                            }
                                            else if (param == config.PredefinedParameters.ParameterRoomName)
                                            {
                                                Parameter prm1 = curSpace.GetParameter(BuiltInParameter.SPACE_ASSOC_ROOM_NAME);

                                                if (prm1 != null)
                                                {
                                                    return prm1.AsString();
                                                }
                                            }
                                        }
                                    }

                                    if (room != null)
                                    {

                                        if (param == config.PredefinedParameters.ParameterRoomId)
                                        {
                                            // The room id is returned as a string, unlike
                                            // ParameterLevelNumber, which returns an int.
                                            return room.Id.IntegerValue.ToString();
                                        }
                                        else if (param == config.PredefinedParameters.ParameterRoomNumber)
                                        {
                                            Parameter prm1 = room.GetParameter(BuiltInParameter.ROOM_NUMBER);

                                            if (prm1 != null)
                                            {
                                                return prm1.AsString();
                                            }
                                        }
                                        else if (param == config.PredefinedParameters.ParameterRoomName)
                                        {
                                            Parameter prm1 = room.GetParameter(BuiltInParameter.ROOM_NAME);

                                            if (prm1 != null)
                                            {
                                                return prm1.AsString();
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            else if (param == config.PredefinedParameters.ParameterToRoomName || param == config.PredefinedParameters.ParameterFromRoomNumber || param == config.PredefinedParameters.ParameterFromRoomName || param == config.PredefinedParameters.ParameterToRoomNumber)
                            {
                                try
                                {
                                    // From/To rooms are only read for family instances. Any other
                                    // element returns null.
                                    if (element is FamilyInstance)
                                    {
                                        FamilyInstance fi = element as FamilyInstance;
                                        Room room = null;
                                        // Both rooms are looked up in the element's own phase, so
                                        // a phase mismatch can give a null room and a null result.
                                        Phase curPhase = fi.GetPhase();
                                        if (param == config.PredefinedParameters.ParameterFromRoomNumber || param == config.PredefinedParameters.ParameterFromRoomName)
                                        {
                                            room = fi.get_FromRoom(curPhase);
                                        }

                                        if (param == config.PredefinedParameters.ParameterToRoomNumber || param == config.PredefinedParameters.ParameterToRoomName)
                                        {
                                            room = fi.get_ToRoom(curPhase);
                                        }

                                        if (room != null)
                                        {
                                            // Number and name are read from the room's built-in
                                            // parameters. A missing parameter leaves the result
                                            // null.
                                            if (param == config.PredefinedParameters.ParameterFromRoomNumber || param == config.PredefinedParameters.ParameterToRoomNumber)
                                            {
                                                Parameter prm1 = room.GetParameter(BuiltInParameter.ROOM_NUMBER);

                                                if (prm1 != null)
                                                {
                                                    return prm1.AsString();
                                                }
                                            }
                                            else if (param == config.PredefinedParameters.ParameterFromRoomName || param == config.PredefinedParameters.ParameterToRoomName)
                                            {
                                                Parameter prm1 = room.GetParameter(BuiltInParameter.ROOM_NAME);

                                                if (prm1 != null)
                                                {
                                                    return prm1.AsString();
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            }

                        }
                        break;
                }
            }

            // Every branch that did not return a value ends here.
            return null;
        }

        /// <summary>
        /// Returns the location point, or the start point of a location curve via
        /// CurveUtils.GetEndPoint. Any other location, or none at all, gives null.
        /// </summary>
        static private XYZ GetElementLocationPoint(Element element)
        {
            XYZ pt = null;
            if (element.Location != null)
            {
                if (element.Location is LocationPoint)
                {
                    pt = ((LocationPoint)(element.Location)).Point;
                }
                else if (element.Location is LocationCurve)
                {
                    pt = CurveUtils.GetEndPoint(((LocationCurve)(element.Location)).Curve, (int)CurveEnd.Start);
                }
            }
            return pt;
        }
    }
}
