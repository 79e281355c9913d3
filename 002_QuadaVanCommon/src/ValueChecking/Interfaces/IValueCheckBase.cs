/*
 * Checks a value of T and returns a bool, with a message property for the check.
 */
namespace QuadaVan.Common.ValueChecking.Interfaces
{
    public interface IValueCheckBase<T>
    {
        string CheckMessage { get; set; }
        bool CheckValue(T val);
    }
}
