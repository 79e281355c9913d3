namespace QuadaVan.Repository.Configuration
{
    /// <summary>
    /// The configuration manager behind a configuration window.
    /// </summary>
    public interface IConfigManagerVM<T>
    {
        void SaveAndSetDefaultConfig();

        T GetCurentConfigVM();
    }
}
