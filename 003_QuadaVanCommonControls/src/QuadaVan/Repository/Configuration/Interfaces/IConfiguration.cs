namespace QuadaVan.Repository.Configuration.Interfaces
{
    /// <summary>
    /// An identifiable configuration.
    /// </summary>
    public interface IConfiguration
    {
        string GUID { get; }
    }
}
