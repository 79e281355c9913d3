/*
 * Reconciles the instances of a bound group with the group ids saved in project info, then lays
 * the remaining instances out on the virtual grid's points. CheckBinding reads the grid
 * coordinates and the group's instances from the manager. It has
 * SynchronizeBindedGroupElementsFromProjectInfo delete whatever the saved id list and the model
 * disagree on, then updates the rest and moves them to those coordinates.
 */
using Autodesk.Revit.DB;
using System.Linq;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.Extentions.InsertElements.VirtualGrid;
using QuadaVan.Revit.Extentions.InsertElements.Grouping;
using System.Collections.Generic;
using System;

namespace QuadaVan.Revit.Extentions.InsertElements
{
    public class DefaultBindingController : IVirtualGridBindingController
    {
        /// <summary>
        /// Проверка биндингов в пространстве 
        /// </summary>
        /// <param name="vgManger"> Менеджер линейных массивов </param>
        public List<InsertedElement> CheckBinding(IVirtualGridManager vgManger)
        {
            // Any exception is swallowed and leads to the null return, and so does an empty group,
            // so null means either failure or nothing to bind.
            try
            {
                XYZ[,] xyzCoords = vgManger.GetCoords();

                List<FamilyInstance> BindedToGroupElements = RvtGroup.GetGroupElements(vgManger.Space, vgManger.Binding.BindsToGroup);

                var gpiPersistence = new GroupProjectInfoPersistence(vgManger.Doc, true);

                var groupIds = gpiPersistence.GetGroupIds(vgManger.Binding.BindsToGroup);

                BindedToGroupElements = SynchronizeBindedGroupElementsFromProjectInfo(BindedToGroupElements, groupIds);

                List<InsertedElement> iaeBindToElemXY = RvtGroup.GetGroupElementsXY(BindedToGroupElements);

                if (iaeBindToElemXY.Count > 0)
                {
                    // The first instance is the base, and its level is the level passed to the
                    // update.
                    FamilyInstance fiBase = iaeBindToElemXY[0].Fi;
                    Level level = LevelUtils.GetLevel(fiBase);

                    iaeBindToElemXY = RvtGroup.UpdateGroupElementsXYAuto(
                        vgManger.InsertManager,
                        ref fiBase,
                        iaeBindToElemXY, 
                        vgManger.RealSubComponentCount, 
                        xyzCoords, 
                        vgManger.Doc, 
                        vgManger.VGridID, 
                        level, 
                        false, 
                        true,
                        true, 
                        vgManger,
                        false);

                    PlacementGridUtilities.MoveXYElementsToPoints(iaeBindToElemXY, xyzCoords);
                    return iaeBindToElemXY;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// With a null id list the elements come back untouched. Otherwise non-null instances whose
        /// id is not listed are deleted. Listed ids with no kept instance are deleted from the
        /// document and removed from groupIds, which is changed in place. Example: instances 10 and
        /// 11 with ids [10, 12] delete 11 and element 12, return [10] and leave the ids as [10].
        /// </summary>
        private List<FamilyInstance> SynchronizeBindedGroupElementsFromProjectInfo(List<FamilyInstance> vgGroupElements, List<int> groupIds)
        {
            if (groupIds != null)
            {
                var _vgGroupElements = new List<FamilyInstance>();
                var firstFi = vgGroupElements.FirstOrDefault(x => x != null);
                // The document comes from the first non-null instance; if there is none, the
                // second pass is skipped and stale ids stay in the list.
                Document doc = firstFi != null ? firstFi.Document : null;
                foreach (var fi in vgGroupElements)
                {
                    if (fi != null && groupIds.Any(x => x == fi.Id.IntegerValue))
                        _vgGroupElements.Add(fi);
                    else if (fi != null)
                        DocumentUtils.DeleteElement(fi.Document, fi);
                }

                if (doc != null)
                {
                    // Walks backwards so RemoveAt does not shift ids not yet visited.
                    for (int i = groupIds.Count - 1; i >= 0; i--)
                    {
                        if (!_vgGroupElements.Any(x => x.Id.IntegerValue == groupIds[i]))
                        {
                            var id = new ElementId(groupIds[i]);
                            // -1 is the integer value of an invalid ElementId; such entries are
                            // neither deleted nor removed.
                            if (id.IntegerValue != -1)
                            {
                                DocumentUtils.DeleteElement(doc, id);
                                groupIds.RemoveAt(i);
                            }
                        }
                    }
                }

                return _vgGroupElements;
            }
            return vgGroupElements;
        }
    }
}
