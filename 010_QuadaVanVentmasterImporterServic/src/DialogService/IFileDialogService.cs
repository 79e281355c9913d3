/*
 * Wraps a file dialog: Show returns a DialogResult and has an overload that takes a filter.
 */
using System.Windows.Forms;

namespace QuadaVan.VentmasterImporter.Service.DialogService
{
    public interface IFileDialogService
    {
        string Path { get; set; }
        DialogResult Show();
        DialogResult Show(string filter);
    }
}
