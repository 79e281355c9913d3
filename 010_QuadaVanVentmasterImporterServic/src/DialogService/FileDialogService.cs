/*
 * Opens a Windows Forms open-file dialog that starts in a folder chosen by an IDirectoryProvider,
 * and remembers the picked file name in Path. The static constructor builds one shared instance,
 * using the provider that DirectoryProviderFactory picks for the current importer. Callers call
 * Show and then read Path.
 */
using System.IO;
using System.Windows.Forms;

namespace QuadaVan.VentmasterImporter.Service.DialogService
{
    public class FileDialogService : IFileDialogService
    {
        private string _path;
        private IDirectoryProvider _directoryProvider;

        /// <summary>
        /// Shared instance built once by the static constructor and handed out through Service.
        /// </summary>
        private static FileDialogService _service;

        public FileDialogService(IDirectoryProvider directoryProvider)
        {
            _path = null;
            _directoryProvider = directoryProvider;
        }

        static FileDialogService()
        {
            // The factory returns null for an importer type it does not list, so Show on this
            // instance needs one of the listed types to be active.
            _service = new FileDialogService(new DirectoryProviderFactory().Construct());
        }

        public static FileDialogService Service
        {
            get
            {
                return _service;
            }
        }

        private string GetImporterDirectory()
        {
            return _directoryProvider.GetUserDirectory();
        }
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

        public DialogResult Show()
        {
            // The default filter matches every file.
            return Show("All files (*.*)|*.*");
        }

        public DialogResult Show(string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = filter;
            dialog.InitialDirectory = GetImporterDirectory();
            DialogResult result = dialog.ShowDialog();
            // Path is overwritten even when the dialog is cancelled, so callers should check the
            // returned DialogResult before using Path.
            Path = dialog.FileName;
            return result;
        }    
    }
}
