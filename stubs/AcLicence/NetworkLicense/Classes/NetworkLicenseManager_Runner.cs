// Stand-in for the maker's network licence services, NetworkLicense.Classes.NetworkLicenseManager_Runner: the
// network licence server can't be had, so this stand-in keeps no seat and refuses every licence.
namespace NetworkLicense.Classes
{
    public static partial class NetworkLicenseManager_Runner
    {
        public static NetworkLicenseManager NetworkLicenseManager { get; } = new NetworkLicenseManager();
    }

    public partial class NetworkLicenseManager
    {
        /// <summary>Keeps the network seat alive; there is no seat here, so nothing to do.</summary>
        public void ResetTimer()
        {
        }

        /// <summary>Always false: the stand-in grants no licence.</summary>
        public bool GetLicense(Ac.Products.Package package, Ac.Products.Component component)
        {
            return false;
        }
    }
}
