/*
 * Manages one named configuration: it gets or changes the name, reports the library location and
 * serialization name, and holds a default-configuration controller.
 */
using System.Windows.Forms;


namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IMulticonfigurationController
    {
        IDefaultConfigurationControler DefaultConfiguration { get; set; }

        /// <summary>
        /// The bool tells the caller whether the new name was applied.
        /// </summary>
        bool ChangeConfigurationName(string newName);
        string GetConfigurationName();
        string GetLibraryLocation();
        string GetSerializationName();
    }
}
