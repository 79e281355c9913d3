// Stand-in for the zone members of Autodesk.Revit.DB.Mechanical (Revit cannot be had here): a set
// of spaces, putting spaces into a zone, the zone's name, and a new zone on a level in a phase.
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class SpaceSet : IEnumerable<Space>
    {
        private readonly List<Space> spaces = new List<Space>();

        public bool Insert(Space item)
        {
            if (spaces.Contains(item))
            {
                return false;
            }
            spaces.Add(item);
            return true;
        }

        public IEnumerator<Space> GetEnumerator() => spaces.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Zone
    {
        /// <summary>The zone's name, its Name parameter.</summary>
        public override string Name
        {
            get => LookupParameter("Name").AsString();
            set => LookupParameter("Name").Set(value);
        }

        /// <summary>Moves the spaces into this zone (out of the zone they were in).</summary>
        public bool AddSpaces(SpaceSet spaces)
        {
            foreach (var space in spaces)
            {
                Document.Change(space, () => space.Zone, v => space.Zone = v, this);
            }
            return true;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        /// <summary>A new empty zone on the level in the phase; the document must be in a transaction.</summary>
        public Zone NewZone(Level level, Phase phase) =>
            Add(new Zone("Zone") { LevelId = level.Id, CreatedPhaseId = phase?.Id ?? ElementId.InvalidElementId });
    }
}
