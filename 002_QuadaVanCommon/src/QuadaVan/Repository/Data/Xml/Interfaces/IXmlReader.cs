namespace QuadaVan.Repository.Data.Xml.Interfaces
{
    /// <summary>
    /// Reads an object from xml.
    /// </summary>
    public interface IXmlReader<T>
    {
        /// <summary>
        /// The object read, or default(T) when there is none.
        /// </summary>
        T Read();
    }
}
