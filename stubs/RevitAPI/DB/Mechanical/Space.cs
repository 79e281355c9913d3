// Stand-in for Autodesk.Revit.DB.Mechanical.Space and Zone (Revit cannot be had here): an MEP space of the in-memory
// model and the zone that groups spaces.
namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space : SpatialElement
    {
        /// <summary>Stand-in only: a space with its name and number, on that level.</summary>
        public Space(string name, string number, Level level) : base(BuiltInCategory.OST_MEPSpaces, name, number, level)
        {
        }

        public Zone Zone { get; set; }
    }

    public partial class Zone : Element
    {
        /// <summary>Stand-in only: a zone with its name parameter.</summary>
        public Zone(string name)
        {
            Category = new Category(BuiltInCategory.OST_HVAC_Zones);
            AddParameter("Name", name);
        }
    }
}
