using System.Windows.Forms;

using GENERIC = QuadaVan.Utilities.Utilities;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IMulticonfigurationController
    {
        IDefaultConfigurationControler DefaultConfiguration { get; set; }

        bool ChangeConfigurationName(string newName);
        string GetConfigurationName();
        string GetLibraryLocation();
        string GetSerializationName();
    }
}
