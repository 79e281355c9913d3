using System.Collections.Generic;

namespace QuadaVan.Repository.Repositories.Interfaces
{
    /// <summary>
    /// A folder of configuration files, one item each.
    /// </summary>
    public interface IDirectoryRepository<T>
    {
        string RepositoryFullPath { get; }

        T Load(string configurationName);

        List<T> GetAll();
    }
}
