/*
 * Virtual-grid grouping manager that passes a space and group ID straight to RvtGroup to fetch
 * family instances.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using QuadaVan.Revit.Extentions.InsertElements.Grouping;
using System.Collections.Generic;

namespace QuadaVan.Revit.Extentions.InsertElements.VirtualGrid
{
  public class VirtualGridGroupingManager : IGroupingManager
  {
    public List<FamilyInstance> GetGroupElementsVG(Space space, string groupID)
    {
      // No filtering or caching happens here; the list comes back unchanged from RvtGroup.
      return RvtGroup.GetGroupElementsVG(space, groupID);
    }

  }
}
