// Stand-in for the element members of Autodesk.Revit.DB (Revit cannot be had here): the
// project information and category settings of a document, duplicated types, the rooms a door joins, wall sweeps.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private Settings settings;

        /// <summary>The project information element of the document (made on first use).</summary>
        public ProjectInfo ProjectInformation => Elements.OfType<ProjectInfo>().FirstOrDefault() ?? Add(new ProjectInfo());

        public Settings Settings => settings ?? (settings = new Settings(this));

        public DisplayUnit DisplayUnitSystem => GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits == DisplayUnitType.DUT_MILLIMETERS
            || GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits == DisplayUnitType.DUT_CENTIMETERS
            || GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits == DisplayUnitType.DUT_METERS
            ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL;
    }

    public partial class ProjectInfo : Element
    {
        internal ProjectInfo()
        {
            Category = new Category(BuiltInCategory.OST_ProjectInformation);
        }
    }

    public partial class Settings
    {
        internal Settings(Document document)
        {
            Categories = new Categories(document);
        }

        public Categories Categories { get; }
    }

    public partial class Categories : IEnumerable<Category>
    {
        private readonly Document document;

        internal Categories(Document document)
        {
            this.document = document;
        }

        public Category get_Item(BuiltInCategory categoryId) => document.GetCategory(categoryId);

        public IEnumerator<Category> GetEnumerator() => Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>()
            .Where(c => c != BuiltInCategory.INVALID).Select(c => document.GetCategory(c)).ToList().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class FamilySymbol
    {
        /// <summary>A new type of the family with the name, holding a copy of this type's parameters.</summary>
        public ElementType Duplicate(string name)
        {
            if (Document.Elements.OfType<FamilySymbol>().Any(s => s.Family == Family && s.Name == name))
            {
                throw new ArgumentException("The family already has a type of that name: " + name);
            }
            var copy = new FamilySymbol(Family, name) { Category = Category };
            foreach (var parameter in parameterList)
            {
                copy.AddParameter(parameter.Definition, parameter.StorageType, parameter.Value).IsReadOnly = parameter.IsReadOnly;
            }
            return Document.Add(copy);
        }
    }

    public partial class FamilyInstance
    {
        /// <summary>The face of the host the instance was placed on; null for an instance not placed on a face.</summary>
        public Reference HostFace { get; set; }

        /// <summary>
        /// The phase is ignored in this stub; Revit gives the room in that phase.
        /// </summary>
        public Room get_FromRoom(Phase phase) => HasSpatialElementFromToCalculationPoints ? Document.GetRoomAtPoint(GetSpatialElementFromToCalculationPoints()[0]) : null;

        public Room get_ToRoom(Phase phase) => HasSpatialElementFromToCalculationPoints ? Document.GetRoomAtPoint(GetSpatialElementFromToCalculationPoints()[1]) : null;
    }

    public partial class CompoundStructure
    {
        private readonly List<WallSweepInfo> wallSweeps = new List<WallSweepInfo>();

        /// <summary>Whether the structure's layers vary up the wall: it has sweeps or reveals.</summary>
        public bool IsVerticallyCompound => wallSweeps.Count > 0;

        public void AddWallSweep(WallSweepInfo wallSweepInfo) => wallSweeps.Add(wallSweepInfo);

        public IList<WallSweepInfo> GetWallSweepsInfo(WallSweepType sweepType) => wallSweeps.Where(s => s.WallSweepType == sweepType).ToList();

        public void ClearWallSweeps(WallSweepType sweepType) => wallSweeps.RemoveAll(s => s.WallSweepType == sweepType);
    }

    public partial class WallSweepInfo
    {
        public WallSweepInfo(WallSweepType wallSweepType, bool vertical)
        {
            WallSweepType = wallSweepType;
            IsVertical = vertical;
        }

        public WallSweepType WallSweepType { get; }

        public bool IsVertical { get; }
    }

    public partial class WallSweep : Element
    {
        private readonly List<ElementId> hostIds;

        /// <summary>Stand-in only: a sweep or reveal along the walls.</summary>
        public WallSweep(WallSweepType wallSweepType, IEnumerable<ElementId> hostIds)
        {
            WallSweepType = wallSweepType;
            this.hostIds = hostIds.ToList();
        }

        public WallSweepType WallSweepType { get; }

        public IList<ElementId> GetHostIds() => hostIds.ToList();
    }

    public partial class FaceWall : HostObject
    {
    }

    public partial class DirectShape : Element
    {
    }

    public partial class Area : SpatialElement
    {
        /// <summary>Stand-in only: an area with its name and number, on that level.</summary>
        public Area(string name, string number, Level level) : base(BuiltInCategory.OST_Areas, name, number, level)
        {
        }
    }

    public partial class View3D : View
    {
    }

    /// <summary>A field a schedule can show: the parameter it reads.</summary>
    public partial class SchedulableField
    {
        public SchedulableField(ElementId parameterId)
        {
            ParameterId = parameterId;
        }

        public ElementId ParameterId { get; }
    }
}

namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
        public DB.CategorySet NewCategorySet() => new DB.CategorySet();
    }
}
