namespace QuadaVan.Common.ValueChecking.Interfaces
{
    /// <summary>
    /// Checks the criterion text the user types.
    /// </summary>
    public interface IValueCheckForObject : IValueCheckBase<object>
    {
    }
}
