/*
 * Accepts every value, null included, and never sets CheckMessage.
 */
using QuadaVan.Common.ValueChecking.Interfaces;
namespace QuadaVan.Common.ValueChecking.Implementations
{
    public class EmptyValueChecker : IValueCheckForObject
    {
        public string CheckMessage { get; set; }
        public bool CheckValue(object val)
        {
            return true;
        }
    }
}
