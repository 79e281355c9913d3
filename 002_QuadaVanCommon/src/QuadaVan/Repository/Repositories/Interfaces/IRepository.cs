namespace QuadaVan.Repository.Repositories.Interfaces
{
    /// <summary>
    /// Store of one object.
    /// </summary>
    public interface IRepository<T>
    {
        T Load();

        void Save(T item);
    }
}
