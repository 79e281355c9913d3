// Stand-in for the maker's licence services: the named parameters of a package. Data only.
using System.Collections.Generic;

namespace Ac.Products
{
    public partial class ParameterCollection : List<Parameter>
    {
        /// <summary>Value of the parameter with that key, null when the package has none.</summary>
        public string GetValue(string key)
        {
            return Find(x => x.Key == key)?.Value;
        }
    }
}
