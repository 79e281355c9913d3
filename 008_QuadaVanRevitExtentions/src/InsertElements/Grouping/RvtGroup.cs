using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.InsertElements.VirtualGrid;

namespace QuadaVan.Revit.Extentions.InsertElements.Grouping
{
    /// <summary>
    /// Groups of inserted elements: the elements carry their group name and the id of the virtual grid they sit on
    /// in text parameters; the group's element ids are also kept on the project information.
    /// </summary>
    public static class RvtGroup
    {
        public static string GroupParameterName = "BID_Group";
        public static string VirtualGridParameterName = "BID_VirtualGridID";

        /// <summary>
        /// The family instances of the group in the space.
        /// </summary>
        public static List<FamilyInstance> GetGroupElements(Space space, string groupName)
        {
            return GetSpaceInstances(space).Where(x => ParameterUtils.GetParameterValueString(x, GroupParameterName) == groupName).ToList();
        }

        /// <summary>
        /// The family instances placed on the virtual grid in the space.
        /// </summary>
        public static List<FamilyInstance> GetGroupElementsVG(Space space, string vGridId)
        {
            return GetSpaceInstances(space).Where(x => ParameterUtils.GetParameterValueString(x, VirtualGridParameterName) == vGridId).ToList();
        }

        /// <summary>
        /// The elements with their place on a grid: in the order of their positions, row (Y) by row, then X.
        /// </summary>
        public static List<InsertedElement> GetGroupElementsXY(List<FamilyInstance> elements)
        {
            return elements.Where(x => x != null && x.Location is LocationPoint)
                .OrderBy(x => ((LocationPoint)x.Location).Point.Y).ThenBy(x => ((LocationPoint)x.Location).Point.X)
                .Select((x, i) => new InsertedElement(x, i)).ToList();
        }

        /// <summary>
        /// Makes the group fill the grid: as many elements as points (or RealSubComponentCount when smaller), the
        /// missing ones placed like the base element through the insert manager when insertMissing, the surplus ones
        /// deleted when deleteSurplus; every element gets the grid id, and the group's ids are kept on the project
        /// information. The base element becomes the first one when moveBase.
        /// </summary>
        public static List<InsertedElement> UpdateGroupElementsXYAuto(IVirtualGridInsertManager insertManager, ref FamilyInstance fiBase,
            List<InsertedElement> elements, int realSubComponentCount, XYZ[,] coords, Document document, string vGridId, Level level,
            bool moveBase, bool deleteSurplus, bool insertMissing, IVirtualGridManager vgManager, bool regenerate)
        {
            List<XYZ> points = coords.Cast<XYZ>().Where(x => x != null).ToList();
            int count = realSubComponentCount > 0 ? System.Math.Min(realSubComponentCount, points.Count) : points.Count;
            var result = elements.OrderBy(x => x.Index).ToList();

            if (deleteSurplus)
            {
                foreach (InsertedElement surplus in result.Skip(count).ToList())
                {
                    DocumentUtils.DeleteElement(document, surplus.Fi);
                    result.Remove(surplus);
                }
            }
            if (insertMissing && insertManager != null && fiBase != null)
            {
                for (int i = result.Count; i < count; i++)
                {
                    FamilyInstance inserted = insertManager.Insert(fiBase, points[i], level);
                    if (inserted != null)
                        result.Add(new InsertedElement(inserted, i));
                }
            }
            for (int i = 0; i < result.Count; i++)
            {
                result[i].Index = i;
                ParameterUtils.SetParameterValue(result[i].Fi, VirtualGridParameterName, vGridId);
            }
            if (moveBase && result.Count > 0)
                fiBase = result[0].Fi;

            string groupName = vgManager?.Binding?.BindsToGroup;
            if (!string.IsNullOrEmpty(groupName))
            {
                var persistence = new GroupProjectInfoPersistence(document, true);
                persistence.SetGroupIds(groupName, result.Select(x => x.Fi.Id.IntegerValue));
                persistence.Serialize(false);
            }
            if (regenerate)
                document.Regenerate();
            return result;
        }

        private static IEnumerable<FamilyInstance> GetSpaceInstances(Space space)
        {
            if (space?.Document == null)
                return Enumerable.Empty<FamilyInstance>();
            return new FilteredElementCollector(space.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(x => x.Space != null && x.Space.Id == space.Id);
        }
    }
}
