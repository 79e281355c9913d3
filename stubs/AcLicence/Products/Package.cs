// Stand-in for the maker's licence services, Ac.Products.Package: the descriptor of a product package and its
// named parameters (e.g. "LicenseType"). It carries data only, no licence state.
namespace Ac.Products
{
    public partial class Package
    {
        public ParameterCollection Parameters { get; set; } = new ParameterCollection();
    }
}
