/*
 * Holds static names shared by the data reader: two XML data file names and the string used for
 * the "other" parameter type.
 */
namespace QuadaVan.Revit.Extentions.Common.Controls.DataReader
{
    public class GlobalParametersDataReader
    {
        public static string XML_ReadDataConfigureFilter_DataFile = "_ReadDataConfigureFilter.xml";
        public static string XML_DataReaderSelectedParameters_DataFile = "DataReaderSelectedParameters.xml";

        public static string parameterTypeOther = "other";
    }
}
