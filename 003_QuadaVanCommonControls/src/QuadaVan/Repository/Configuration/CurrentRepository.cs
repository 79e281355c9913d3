namespace QuadaVan.Repository.Configuration
{
    /// <summary>
    /// Name and GUID of the configuration currently selected.
    /// </summary>
    public class CurrentRepository
    {
        public string ConfigurationName { get; set; }

        public string GUID { get; set; }
    }
}
