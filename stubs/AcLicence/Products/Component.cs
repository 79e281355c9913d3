// Stand-in for the maker's licence services, Ac.Products.Component: the descriptor of an installed product
// component. It carries data only, no licence state.
using System.Collections.Generic;

namespace Ac.Products
{
    public partial class Component
    {
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();
    }
}
