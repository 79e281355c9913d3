/*
 * Shows a message with a caption and buttons through an interface.
 */
using System.Windows.Forms;

namespace QuadaVan.VentmasterImporter.Service.DialogService
{
    public interface IMessageDialogService
    {
        void Show(string message, string caption, MessageBoxButtons buttons);
    }
}
