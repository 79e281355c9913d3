/*
 * Picks the folder where the file dialog starts, per importer product. DirectoryProviderFactory
 * reads Core.Core.Importer and returns one of three providers. Each provider looks in the user's
 * Personal (Documents) folder for a product-specific MyProjects subfolder named after the current
 * Windows user. If that subfolder does not exist, the provider falls back to the Personal folder
 * itself.
 */
using QuadaVan.VentmasterImporter.Core;
using QuadaVan.VentmasterImporter.Model;
using System;
using System.IO;
using System.Text;

namespace QuadaVan.VentmasterImporter.Service.DialogService
{
    public interface IDirectoryProvider
    {
        string GetUserDirectory();
    }

    public class DirectoryProviderFactory
    {
        public IDirectoryProvider Construct()
        {
            // Any ImporterType other than the three cases below yields null instead of a provider.
            switch (Core.Core.Importer)
            {
                case ImporterType.Ventmaster:
                    return new VentmasterDirectoryProvider();
                case ImporterType.DrateniaVentilation:
                    return new DrateniaVentilationDirectoryProvider();
                case ImporterType.DalveRex:
                    return new DalveRexDirectoryProvider();
                default:
                    return null;
            }
        }
    }

    public class VentmasterDirectoryProvider : IDirectoryProvider
    {
        public string GetUserDirectory()
        {
            StringBuilder dialogPath = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            // Using + on the StringBuilder calls its ToString, so the existence test checks the
            // full candidate path while the builder still holds only the Personal folder. Append
            // runs only when that folder exists.
            if (Directory.Exists(dialogPath + "\\VentmasterV5\\MyProjects\\" + Environment.UserName))
            {
                dialogPath.Append("\\VentmasterV5\\MyProjects\\" + Environment.UserName);
            }

            return dialogPath.ToString();
        }
    }

    public class DrateniaVentilationDirectoryProvider : IDirectoryProvider
    {
        public string GetUserDirectory()
        {
            StringBuilder dialogPath = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            // Same lookup as the Ventmaster provider, under this product's own folder name.
            if (Directory.Exists(dialogPath + "\\DrateniaVentilationV5\\MyProjects\\" + Environment.UserName))
            {
                dialogPath.Append("\\DrateniaVentilationV5\\MyProjects\\" + Environment.UserName);
            }

            return dialogPath.ToString();
        }
    }

    public class DalveRexDirectoryProvider : IDirectoryProvider
    {
        public string GetUserDirectory()
        {
            StringBuilder dialogPath = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            // Same lookup as the Ventmaster provider, under this product's own folder name.
            if (Directory.Exists(dialogPath + "\\DalveRexV5\\MyProjects\\" + Environment.UserName))
            {
                dialogPath.Append("\\DalveRexV5\\MyProjects\\" + Environment.UserName);
            }

            return dialogPath.ToString();
        }
    }
}
