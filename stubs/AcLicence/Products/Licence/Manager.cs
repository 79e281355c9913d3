// Stand-in for the maker's licence services, Ac.Products.Licence.Manager: the licence server can't be had, so
// this stand-in refuses every licence.
namespace Ac.Products.Licence
{
    public static partial class Manager
    {
        /// <summary>Always false: the stand-in grants no licence.</summary>
        public static bool CheckLicence(Package package, InstalledPackageBase installedPackage, string id)
        {
            return false;
        }
    }
}
