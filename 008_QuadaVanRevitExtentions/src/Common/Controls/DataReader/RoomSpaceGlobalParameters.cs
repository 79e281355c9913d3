/*
 * Holds static strings for reading rooms and spaces: two shared parameter file names, a group
 * name, category names with their "OST_" prefix, and the HVAC ID parameter name.
 */
namespace QuadaVan.Revit.Extentions.Common.Controls.DataReader
{
    public class RoomSpaceGlobalParameters
    {
        public static string ProjectSharedParametersFile = "ProjectParametes.txt";
        public static string ProjectSharedParametersGroupName = "GeneralParameter";

        public static string tools4RevitSharedFile = "T4R_SharedParameters.txt";

        public static string wordMEPSpaces = "OST_MEPSpaces";
        public static string wordRooms = "OST_Rooms";
        public static string wordOST = "OST_";
        public static string parameterName_HVACId = "HVAC ID";
    }
}
