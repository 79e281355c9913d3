// Stand-in for the maker's network licence services, NetworkLicense.Menu.CreateMenu: the newer licencing system
// is never in use here (true would let a licence check pass without asking anything).
namespace NetworkLicense.Menu
{
    public static partial class CreateMenu
    {
        public static bool UseNewNetworkLicencingSystem
        {
            get { return false; }
        }
    }
}
