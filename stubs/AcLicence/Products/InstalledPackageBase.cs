// Stand-in for the maker's licence services, Ac.Products.InstalledPackageBase: an installed package, passed
// through to the licence check only. Data only.
namespace Ac.Products
{
    public partial class InstalledPackageBase
    {
        public string Name { get; set; }
    }
}
