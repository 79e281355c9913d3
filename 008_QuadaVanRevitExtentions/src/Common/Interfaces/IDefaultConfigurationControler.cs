/*
 * Declares a default-configuration controller that resets to defaults, exposes an EventHandler
 * event, and appends default configurations to a DataTable passed by ref.
 */
using System.Data;
using System.Windows.Forms;

namespace QuadaVan.Revit.Extentions.Common.Interfaces
{
    public interface IDefaultConfigurationControler
    {
        void SetDefault();
        event System.EventHandler ExternalEventHandler;
        void AddDefaultConfigurations(ref DataTable dt);
    }
}
