// Stand-in for the maker's licence services, Ac.Products.Parameter: a key/value pair of a component. Data only.
namespace Ac.Products
{
    public partial class Parameter
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
