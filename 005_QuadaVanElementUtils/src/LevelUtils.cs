/*
 * Works out which Revit Level an element, a height or a point belongs to, and looks up levels in a
 * document by name or elevation. Element lookups first try the element's own LevelId through
 * Level. If that fails, they walk a fixed chain of built-in parameters and stop at the first one
 * that yields a Level or a level name text. Elevation and point lookups gather every Level in the
 * OST_Levels category, sort them by Elevation and compare heights within a small tolerance. The
 * class keeps no state between calls, and most methods swallow exceptions and return null instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using QuadaVan.Geometry;
using QuadaVan.Utilities;

namespace QuadaVan.ElementUtils
{
    /// <summary>
    /// Static extension methods on Element, double and List&lt;Level&gt;, with no fields, so each
    /// call is independent and calls may come in any order.
    /// </summary>
    public static class LevelUtils
    {
        /// <summary>
        /// Resolves only the element's own LevelId; a null element, an invalid id, an id that is
        /// not a Level, or any exception gives null. Both parameter chains below call this first.
        /// </summary>
        public static Level Level(this Element element)
        {
            Level level = null;

            try
            {
                if (element != null)
                {
                    ElementId levelId = element.LevelId;
                    // Elements with no level report InvalidElementId, and the callers then fall
                    // back to their parameter lookups.
                    if (levelId != ElementId.InvalidElementId)
                    {
                        // The as cast turns an element of another type into null rather than
                        // throwing.
                        level = CollectorUtils.GetElement(element.Document, levelId) as Level;
                    }
                }
            }
            catch
            {
                level = null;
            }

            return level;
        }     

        /// <summary>
        /// Compares names with a case-sensitive ==, and returns a level only when exactly one
        /// matches; no match, two levels sharing the name, or an exception from
        /// GetLevelsFromDocument all give null.
        /// </summary>
        public static Level GetLevelByName(Document document, string name)
        {
            try
            {
                List<Level> levels = (from item in GetLevelsFromDocument(document) where item.Name == name select item).ToList();
                if (levels.Count == 1)
                {
                    return levels[0];
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Delegates to the ref overload with a throwaway local, so the resolved Level is discarded
        /// and the room lookup runs with skipIfPhaseNull false.
        /// </summary>
        public static string GetLevelNameByRefLevel(Element element)
        {
            Level level = null;
            return GetLevelName(element, ref level);
        }

        /// <summary>
        /// Prefers the resolved Level's name and falls back to the bare name text from the host or
        /// plan-view parameter; the incoming value of level is ignored because GetLevelAndLevelName
        /// overwrites it, and the caller gets the resolved Level back through it.
        /// </summary>
        public static string GetLevelName(this Element element, ref Level level, bool skipIfPhaseNull = false)
        {
            string levelName = null;
            GetLevelAndLevelName(element, ref level, ref levelName, skipIfPhaseNull);
            if (level != null)
            {
                return level.Name;
            }
            else if (levelName != null)
            {
                return levelName;
            }

            return null;

        }

        /// <summary>
        /// Uses the shorter GetLevelOrLevelName chain, which skips the room, plan-view,
        /// ROOM_LEVEL_ID and Levels-category steps, so this overload and the ref overload can
        /// return different names for the same element.
        /// </summary>
        public static string GetLevelName(this Element element)
        {
            Level level = null;
            string levelName = null;
            GetLevelOrLevelName(element, ref level, ref levelName);

            if (level != null)
            {
                return level.Name;
            }
            else if (levelName != null)
            {
                return levelName;
            }

            return null;

        }

        /// <summary>
        /// Tries LevelId, then SCHEDULE_LEVEL_PARAM, RBS_START_LEVEL_PARAM, FAMILY_LEVEL_PARAM and
        /// SCHEDULE_BASE_LEVEL_PARAM, and finally the free host text; the first step that yields a
        /// Level returns at once, so the order decides the winner when several parameters are set.
        /// </summary>
        private static void GetLevelOrLevelName(Element element, ref Level level, ref string levelName)
        {
            level = Level(element);
            // Clears the name so a value the caller passed in never survives when a Level is
            // found.
            levelName = null;
            if (level != null)
            {
                return;
            }

            Parameter parameter = element.GetParameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM);
            // A step counts only when the parameter exists and holds a valid id that resolves to a
            // Level; an id pointing at any other element falls through to the next step instead of
            // returning.
            if (parameter != null && parameter.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, parameter.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = (Level)levelElement;
                    return;
                }
            }

            Parameter startLevelParameter = element.GetParameter(BuiltInParameter.RBS_START_LEVEL_PARAM);
            if (startLevelParameter != null && startLevelParameter.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, startLevelParameter.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = (Level)levelElement;
                    return;
                }
            }

            Parameter familyLevelParameter = element.GetParameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
            if (familyLevelParameter != null && familyLevelParameter.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, familyLevelParameter.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = (Level)levelElement;
                    return;
                }
            }

            // Unlike the chain in GetLevelAndLevelName, this base-level step is not limited to
            // Truss elements.
            Parameter trussLevel = element.GetParameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM);
            if (trussLevel != null && trussLevel.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, trussLevel.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = (Level)levelElement;
                    return;
                }
            }

            // Only a name is produced here and level stays null; callers such as GetLevel must
            // then look the name up themselves.
            Parameter levelNameParameter = element.GetParameter(BuiltInParameter.INSTANCE_FREE_HOST_PARAM);
            if (levelNameParameter != null)
            {
                try
                {
                    string pName = levelNameParameter.AsString();
                    if (pName != null)
                    {
                        // The text after the last colon is kept and trimmed, for example "Level :
                        // L2" splits into "Level " and " L2" and yields "L2"; text without a colon
                        // is kept whole.
                        string[] splitName = pName.Split(':');
                        string n = splitName[splitName.Length - 1].Trim();
                        levelName = n;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs the full chain; when the chain yields only a name, it searches for a level by that
        /// name and takes the first one the collector returns, or null if none matches.
        /// </summary>
        public static Level GetLevel(this Element element)
        {
            Level level = null;
            string levelName = null;
           
            LevelUtils.GetLevelAndLevelName(element, ref level, ref levelName, false);

            if (level == null && levelName != null)
            {
                // DATUM_TEXT is the parameter that holds a level's name, so the filter compares
                // level names directly.
                ParameterValueProvider provider = new ParameterValueProvider(new ElementId(BuiltInParameter.DATUM_TEXT));
                // The final false argument makes the string comparison case-insensitive, unlike
                // GetLevelByName.
                FilterStringRule filter = new FilterStringRule(provider, new FilterStringEquals(), levelName, false);
                ElementParameterFilter nameFilter = new ElementParameterFilter(filter);
                FilteredElementCollector collector = new FilteredElementCollector(element.Document);
                foreach (Element e in collector.OfClass(typeof(Level)).WherePasses(nameFilter).ToElements().ToList())
                {
                    level = (Level)e;
                    break;
                }
            }

            return level;
        }
        
        /// <summary>
        /// Full resolution chain: LevelId, SCHEDULE_LEVEL_PARAM, SCHEDULE_BASE_LEVEL_PARAM for
        /// trusses only, RBS_START_LEVEL_PARAM, the level of the room found for the element,
        /// FAMILY_LEVEL_PARAM, free host text, PLAN_VIEW_LEVEL text, ROOM_LEVEL_ID, and finally the
        /// element itself if it is in the Levels category. Each step returns as soon as it sets
        /// level or levelName.
        /// </summary>
        public static void GetLevelAndLevelName(Element element, ref Level level, ref string levelName, bool skipIfPhaseNull = false)
        {
            level = Level(element);
            levelName = null;
            if (level != null)
            {
                return;
            }

            Parameter parameter = element.GetParameter(BuiltInParameter.SCHEDULE_LEVEL_PARAM);
            if (parameter != null && parameter.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, parameter.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = levelElement as Level;
                    return;
                }
            }

            // The base-level parameter is consulted only for Truss elements here, and it is
            // checked before the start-level and room steps.
            if (element is Truss)
            {
                Parameter trussLevel = element.GetParameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM);
                if (trussLevel != null && trussLevel.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
                {
                    Element levelElement = CollectorUtils.GetElement(element.Document, trussLevel.AsElementId());
                    if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                    {
                        level = levelElement as Level;
                        return;
                    }
                }
            }

            Parameter startLevelParameter = element.GetParameter(BuiltInParameter.RBS_START_LEVEL_PARAM);
            if (startLevelParameter != null && startLevelParameter.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, startLevelParameter.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = levelElement as Level;
                    return;
                }
            }

            // skipIfPhaseNull is forwarded only to this room lookup; the level is then taken from
            // the room's own LevelId.
            Room room = SpatialElementUtils.GetRoom(element, true, skipIfPhaseNull);
            if (room != null)
            {
                Level levelByRoom = Level(room);
                if (levelByRoom != null)
                {
                    level = levelByRoom;
                    return;
                }
            }

            Parameter familyLevelParameter = element.GetParameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
            if (familyLevelParameter != null && familyLevelParameter.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                Element levelElement = CollectorUtils.GetElement(element.Document, familyLevelParameter.AsElementId());
                if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                {
                    level = levelElement as Level;
                    return;
                }
            }

            Parameter hostParameter = element.GetParameter(BuiltInParameter.INSTANCE_FREE_HOST_PARAM);

            if (hostParameter != null)
            {
                try
                {
                    // Unlike the shorter chain, a null string is not checked first; Split then
                    // throws, the catch swallows it, and the search moves on to the plan-view
                    // step.
                    string pName = hostParameter.AsString();
                    string[] splitName = pName.Split(':');
                    string n = splitName[splitName.Length - 1].Trim();
                    levelName = n;
                    // Any non-null host text ends the search here, even one with nothing after the
                    // last colon.
                    return;
                }
                catch
                {                    
                }
            }

            //ссылка на вид
            Parameter planViewLevelParameter = element.GetParameter(BuiltInParameter.PLAN_VIEW_LEVEL);

            // If this parameter exists, the method returns even when AsString gives null, so the
            // ROOM_LEVEL_ID and category steps below are skipped for such elements.
            if (planViewLevelParameter != null)
            {
                try
                {
                    levelName = planViewLevelParameter.AsString();
                    return;
                }
                catch
                {
                }
            }

            if (level == null)
            {
                // ROOM_LEVEL_ID is read as an element id and resolved like the earlier id
                // parameters.
                Parameter keyLevel = element.GetParameter(BuiltInParameter.ROOM_LEVEL_ID);
                if (keyLevel != null && keyLevel.AsElementId().IntegerValue != ElementId.InvalidElementId.IntegerValue)
                {
                    Element levelElement = CollectorUtils.GetElement(element.Document, keyLevel.AsElementId());
                    if (levelElement != null && levelElement is Autodesk.Revit.DB.Level)
                    {
                        level = levelElement as Level;
                        return;
                    }
                }
            }

            try
            {
                // Category can be null for some elements; reading Id then throws and the catch
                // leaves both outputs unset. For an element in the Levels category, the element
                // itself and its name become the result.
                if (level == null && element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Levels)
                {
                    level = element as Level;
                    levelName = element.Name;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the levels sorted by ascending Elevation, or null if anything throws.
        /// GetAllLevels instead returns them unsorted and never null, and GetLevelsFromDocument
        /// sorts them but lets exceptions through.
        /// </summary>
        public static List<Level> GetDocumentLevels(Document document)
        {
            try
            {
                FilteredElementCollector collector = new FilteredElementCollector(document);
                IList<Element> levelsList = collector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levels = new List<Level>();
                foreach (Element e in levelsList)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levels.Add(l);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                levels = levels.OrderBy(level => level.Elevation).ToList();
                return levels;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null document gives an empty list; otherwise the levels come back in collector order,
        /// not sorted.
        /// </summary>
        public static List<Level> GetAllLevels(Document document)
        {
            List<Level> result = new List<Level>();
            if (document != null)
            {
                FilteredElementCollector collector = new FilteredElementCollector(document);
                IList<Element> levelsList = collector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                
                foreach (Element e in levelsList)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                result.Add(l);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Has no try block, so collector exceptions reach the caller; GetLevelByName relies on
        /// this and catches them itself.
        /// </summary>
        public static List<Level> GetLevelsFromDocument(Document document)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document);
            IList<Element> levelsList = collector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
            List<Level> levels = new List<Level>();
            foreach (Element e in levelsList)
            {
                if (e != null)
                {
                    Level l = e as Level;
                    if (l != null)
                    {
                        double le = l.Elevation;
                        try
                        {
                            levels.Add(l);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            levels = levels.OrderBy(level => level.Elevation).ToList();
            return levels;
        }

        /// <summary>
        /// Gathers the levels unsorted and delegates; the delegate sorts them, so the order of
        /// GetAllLevels does not matter.
        /// </summary>
        public static Level GetLevelByElevation(this double elevation, bool lookForNearest, Document document, bool takeBotom = false)
        {
            List<Level> levelsList = GetAllLevels(document);
            return GetLevelByElevation(elevation, lookForNearest, takeBotom, ref levelsList);
        }

        /// <summary>
        /// The ref list is replaced by a new, sorted list, so the caller's variable ends up sorted.
        /// The exact, takeBotom and nearest passes each run only while result is still null. A null
        /// list throws inside the try and gives null.
        /// </summary>
        public static Level GetLevelByElevation(this double elevation, bool lookForNearest, bool takeBotom, ref List<Level> levelsList)
        {
            Level result = null;

            try
            {
                levelsList = levelsList.OrderBy(level => level.Elevation).ToList();

                foreach (Level l in levelsList)
                {
                    // With several levels within 0.001 of the elevation, the last one in ascending
                    // order wins because the loop keeps overwriting.
                    if (l != null && Math.Abs(elevation - l.Elevation) < 0.001)
                    {
                        result = l;
                    }
                }

                // Picks the nearest level first, then overrides it with the highest level strictly
                // below the elevation when one exists. For levels 0, 3 and 6 and elevation 5.5,
                // nearest is 6 but the result is 3; for elevation -1 nothing is below, so nearest
                // 0 stays.
                if (result == null && takeBotom)
                {
                    double minDiff = Double.MaxValue;
                    Level lesserLevel = null;
                    foreach (Level l in levelsList)
                    {
                        if (l != null)
                        {
                            double diff = Math.Abs(elevation - l.Elevation);
                            if (diff < minDiff)
                            {
                                minDiff = diff;
                                result = l;
                            }

                            if (elevation - l.Elevation > 0)
                            {
                                lesserLevel = l;
                            }
                        }
                    }

                    if (lesserLevel != null)
                    {
                        result = lesserLevel;
                    }
                }                

                // When takeBotom is set and the list holds a level, result is already filled, so
                // this pass only matters when takeBotom is false. The strict < keeps the lower
                // level on a tie: for levels 0 and 4 and elevation 2 the result is 0.
                if (result == null && lookForNearest)
                {
                    double minDiff = Double.MaxValue;
                    foreach (Level l in levelsList)
                    {
                        if (l != null)
                        {
                            double diff = Math.Abs(elevation - l.Elevation);
                            if (diff < minDiff)
                            {
                                minDiff = diff;
                                result = l;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Does not sort, so among several exact matches within 0.001 the first in list order wins,
        /// unless one has a name exactly equal, case-sensitively, to desiredLevelName. With no
        /// exact match the result is null, and a null list gives null through the catch.
        /// </summary>
        public static Level GetLevelByElevation(this List<Level> levels, double elevation, string desiredLevelName = "")
        {
            try
            {

                Level result = null;
                List<Level> realResults = null;

                foreach (Level l in levels)
                {
                    if (l != null)
                    {
                        if (Math.Abs(elevation - l.Elevation) < 0.001)
                        {
                            if (realResults == null)
                            {
                                realResults = new List<Level>();
                            }
                            realResults.Add(l);
                        }
                    }
                }

                if (realResults != null)
                {
                    if (realResults.Count == 1)
                    {
                        result = realResults[0];
                    }
                    else
                    {
                        result = realResults[0];
                        //Если есть желание выбрать конкретно
                        if (!String.IsNullOrEmpty(desiredLevelName))
                        {
                            foreach (Level l in realResults)
                            {
                                if (l != null)
                                {
                                    if (l.Name.Equals(desiredLevelName))
                                    {
                                        result = l;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Considers only levels strictly above startLevelElevation and picks the one whose height
        /// above the start is closest to offset. For start 0, offset 2.8 and levels 0, 3 and 6,
        /// level 0 is excluded, 3 differs by 0.2 and 6 by 3.2, so 3 wins. With no level above, the
        /// result is null; on a tie the lower level is kept.
        /// </summary>
        public static Level GetNearestLevel(double startLevelElevation, double offset, Document document)
        {
            try
            {
                Level result = null;

                FilteredElementCollector collector = new FilteredElementCollector(document);
                IList<Element> levelsList = collector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levels = new List<Level>();
                foreach (Element e in levelsList)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levels.Add(l);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                levels = levels.OrderBy(level => level.Elevation).ToList();
                levels = (from l in levels where l.Elevation > startLevelElevation select l).ToList();
                double minDiff = Double.MaxValue;
                if (levels != null && levels.Count > 0)
                {
                    foreach (Level l in levels)
                    {
                        double baseElevation = l.Elevation - startLevelElevation;
                        double diff = Math.Abs(offset - baseElevation);
                        if (diff < minDiff)
                        {
                            result = l;
                            minDiff = diff;
                        }
                    }
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A call with exactly three arguments binds to this overload rather than the one with the
        /// optional takeBotom, because C# prefers the candidate that needs no default arguments. It
        /// does an exact match within 0.001, where the last match wins, then a nearest pass if
        /// lookForNearest is set.
        /// </summary>
        public static Level GetLevelByElevation(this double elevation, bool lookForNearest, Document document)
        {
            try
            {

                Level result = null;

                FilteredElementCollector collector = new FilteredElementCollector(document);
                IList<Element> levelsList = collector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levels = new List<Level>();
                foreach (Element e in levelsList)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levels.Add(l);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                levels = levels.OrderBy(level => level.Elevation).ToList();
                
                foreach (Level l in levels)
                {
                    if (l != null)
                    {
                        if (Math.Abs(elevation - l.Elevation) < 0.001)
                        {
                            result = l;
                        }
                    }
                }

                if (result == null && lookForNearest)
                {
                    double minDiff = Double.MaxValue;
                    foreach (Level l in levels)
                    {
                        if (l != null)
                        {
                            double diff = Math.Abs(elevation - l.Elevation);
                            if (diff < minDiff)
                            {
                                minDiff = diff;
                                result = l;
                            }
                        }
                    }
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Walks adjacent pairs of sorted levels and returns the lower level of the band that holds
        /// z. For levels 0, 3 and 6: z 4 gives 3, z 7 gives 6, z -1 gives null. An empty document
        /// or a null point gives null.
        /// </summary>
        public static Level GetLevelFromStartPoint(XYZ point, Document document)
        {
            try
            {
                double z = point.Z;
              
                FilteredElementCollector collector = new FilteredElementCollector(document);
                IList<Element> levelsList = collector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levels = new List<Level>();
                foreach (Element e in levelsList)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levels.Add(l);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                levels = levels.OrderBy(level => level.Elevation).ToList();
                Level prevLevel = null;
                foreach (Level l in levels)
                {
                    if (l != null)
                    {
                        if (prevLevel == null)
                        {
                            prevLevel = l;
                        }
                        else
                        {
                            // The band check runs before the tolerance checks, so a z just below
                            // the upper level within 0.0001 still returns the lower level.
                            if (z >= prevLevel.Elevation && z < l.Elevation)
                            {
                                return prevLevel;
                            }
                            else if (Math.Abs(z - l.Elevation) < 0.0001)
                            {
                                return l;
                            }
                            else if (Math.Abs(z - prevLevel.Elevation) < 0.0001)
                            {
                                return prevLevel;
                            }
                            prevLevel = l;
                        }
                    }
                }

                // Covers z above every pair. It is also the only check made when there is a single
                // level, and then a z exactly at that level's elevation gives null because the
                // test is strict.
                if (prevLevel != null)
                {
                    if (z > prevLevel.Elevation)
                    {
                        return prevLevel;
                    }
                    else
                    {
                        return null;
                    }
                }

                return prevLevel;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null for a null level, for a type element that is not a LevelType, or on any
        /// exception.
        /// </summary>
        public static LevelType GetLevelType(Level level)
        {
            try
            {
                if (level != null)
                {
                    return CollectorUtils.GetElement(level.Document, level.GetTypeId()) as LevelType;
                }
            }
            catch
            {                
            }
            return null;
        }

        /// <summary>
        /// Ищет первый уровень, который выше всех остальных те, которые выше
        /// </summary>
        public static Level GetLevelAbove(this Element element)
        {
            // Uses the level from the top-constraint parameters first; otherwise it takes the
            // lowest level whose elevation IsMoreOrEqual the Z of the element's bounding box
            // maximum after TransformPointByProjectLocation.
            Level level = null;
            try
            {
                level = GetLevelAboveByBuiltInParameter(element);
                if (level == null)
                {
                    // get_BoundingBox(null) returns null for an element without geometry; reading
                    // Max then throws and the catch leaves level null.
                    BoundingBoxXYZ boundingBoxXYZ = element.get_BoundingBox(null);
                    XYZ point = boundingBoxXYZ.Max.TransformPointByProjectLocation(element.Document, false);
                    // The sort after the filter picks the lowest qualifying level: with a box top
                    // at 5.2 and levels 0, 3, 6 and 9, the result is 6.
                    level = GetAllLevels(element.Document).Where(l => l.Elevation.IsMoreOrEqual(point.Z)).OrderBy(l => l.Elevation).FirstOrDefault();
                }
            }
            catch
            {
            }

            return level;
        }

        /// <summary>
        /// Reads WALL_HEIGHT_TYPE, the wall top constraint, first and FAMILY_TOP_LEVEL_PARAM
        /// second. The type patterns turn anything that is not a Level into no match, so the result
        /// is a Level or null.
        /// </summary>
        public static Level GetLevelAboveByBuiltInParameter(this Element element)
        {
            Level level = null;
            try
            {
                if (element.GetParameterValueAsElement(BuiltInParameter.WALL_HEIGHT_TYPE) as Level is Level result1)
                    level = result1;
                if (level == null)
                {
                    if (element.GetParameterValueAsElement(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM) is Level result2)
                        level = result2;
                }
            }
            catch
            {
            }

            return level;
        }
    }
}
