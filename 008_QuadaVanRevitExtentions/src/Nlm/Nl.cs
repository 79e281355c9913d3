/*
 * Decides whether a package may run under its license, and keeps the network license session
 * alive. The license type is read from the package's "LicenseType" parameter. If that read throws,
 * the type falls back to NL. For the SNL type the network manager's timer is reset and the license
 * is requested for the component. NL and every other type go through the product licence manager
 * with the given id. Outer catches turn any failure into false.
 */
namespace QuadaVan.Revit.Extentions.Nlm
{
    using NetworkLicense.Classes;
    using NetworkLicense.Menu;

    public class Nl
    {
        public static bool CheckLicence(Ac.Products.Package package, Ac.Products.InstalledPackageBase installedPackage, Ac.Products.Component component, string id)
        {
            try
            {
                // When the newer network licensing system is enabled, the check passes at once
                // without reading the license type.
                if (CreateMenu.UseNewNetworkLicencingSystem)
                    return true;

                var licenseType = LicenseTypeManager.LicenseType.NL;
                try
                {
                    licenseType = LicenseTypeManager.GetLicenseType(package.Parameters.GetValue("LicenseType"));
                }
                catch
                {
                }

                // The timer is reset before the license request, so an SNL check also renews the
                // session.
                if (licenseType == LicenseTypeManager.LicenseType.SNL)
                    NetworkLicenseManager_Runner.NetworkLicenseManager.ResetTimer();

                switch (licenseType)
                {
                    case LicenseTypeManager.LicenseType.NL:
                        if (!CheckLicence(package, installedPackage, id))
                            return false;
                        return true;
                    case LicenseTypeManager.LicenseType.SNL:
                        if (!NetworkLicenseManager_Runner.NetworkLicenseManager.GetLicense(package, component))
                            return false;
                        return true;
                    default:
                        if (!CheckLicence(package, installedPackage, id))
                            return false;
                        return true;
                }
            }
            catch (System.Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Resets the network timer only for packages of the SNL type. Errors are swallowed, so
        /// calling it never throws.
        /// </summary>
        public static void ResetTimer(Ac.Products.Package Package)
        {
            try
            {
                var licenceType = LicenseTypeManager.LicenseType.NL;
                try
                {
                    licenceType = LicenseTypeManager.GetLicenseType(Package.Parameters.GetValue("LicenseType"));
                }
                catch
                {
                }

                if (licenceType == LicenseTypeManager.LicenseType.SNL)
                    NetworkLicenseManager_Runner.NetworkLicenseManager.ResetTimer();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns true for every type except SNL, including the NL fallback when the parameter
        /// cannot be read. Returns false for SNL or if anything else throws.
        /// </summary>
        public static bool IsSingle(Ac.Products.Package Package)
        {
            try
            {
                var licenceType = LicenseTypeManager.LicenseType.NL;

                try
                {
                    licenceType = LicenseTypeManager.GetLicenseType(Package.Parameters.GetValue("LicenseType"));
                }
                catch
                {
                }

                if (licenceType != LicenseTypeManager.LicenseType.SNL)
                    return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Passes the check straight to the product licence manager, which uses the installed
        /// package and id.
        /// </summary>
        private static bool CheckLicence(Ac.Products.Package package, Ac.Products.InstalledPackageBase installedPackage, string id)
        {
            return Ac.Products.Licence.Manager.CheckLicence(package, installedPackage, id);
        }
    }
}
