// Stand-in for Autodesk.Revit.DB.Architecture.Room (Revit cannot be had here): a room of the in-memory model.
namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : SpatialElement
    {
        /// <summary>Stand-in only: a room with its name and number, on that level.</summary>
        public Room(string name, string number, Level level) : base(BuiltInCategory.OST_Rooms, name, number, level)
        {
            AddParameter(BuiltInParameter.ROOM_DEPARTMENT, string.Empty);
            AddParameter(BuiltInParameter.ROOM_COMMENTS, string.Empty);
        }
    }
}
