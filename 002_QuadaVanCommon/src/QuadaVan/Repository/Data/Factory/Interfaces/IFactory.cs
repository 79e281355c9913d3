namespace QuadaVan.Repository.Data.Factory.Interfaces
{
    /// <summary>
    /// Constructs an object.
    /// </summary>
    public interface IFactory<T>
    {
        T Construct();
    }

    /// <summary>
    /// Constructs an object from a helper value.
    /// </summary>
    public interface IFactory<T, THelper>
    {
        T Construct(THelper helper);
    }
}
