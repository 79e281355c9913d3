// Stand-in for Autodesk.Revit.DB.SpatialElement and Part (Revit cannot be had here): rooms, spaces and areas are
// spatial elements on a level; a part records the elements it was divided from.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class SpatialElement : Element
    {
        /// <summary>Stand-in only: a spatial element with its name and number parameters, on that level.</summary>
        protected SpatialElement(BuiltInCategory category, string name, string number, Level level)
        {
            Category = new Category(category);
            AddParameter(BuiltInParameter.ROOM_NAME, name);
            AddParameter(BuiltInParameter.ROOM_NUMBER, number);
            Level = level;
        }

        public Level Level { get; }

        public string Number => get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString();

        /// <summary>Whether the point lies in the element's extent (its bounding box).</summary>
        internal bool Contains(XYZ point)
        {
            var box = get_BoundingBox(null);
            if (box == null || point == null)
            {
                return false;
            }
            var local = box.Transform.Inverse.OfPoint(point);
            return new Outline(box.Min, box.Max).Contains(local, 1e-9);
        }
    }

    public partial class Part : Element
    {
        private readonly List<LinkElementId> sourceElementIds;

        /// <summary>Stand-in only: a part divided from those elements.</summary>
        public Part(IEnumerable<ElementId> sourceElementIds)
        {
            this.sourceElementIds = sourceElementIds.Select(id => new LinkElementId(id)).ToList();
        }

        public ICollection<LinkElementId> GetSourceElementIds() => sourceElementIds.ToList();
    }

    public partial class LinkElementId
    {
        public LinkElementId(ElementId hostElementId)
        {
            HostElementId = hostElementId;
        }

        public ElementId HostElementId { get; }
    }
}
