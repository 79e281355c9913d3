namespace QuadaVan.Repository.Common
{
    /// <summary>
    /// An object read from a file, with the file it was read from.
    /// </summary>
    public class DeserializedObjectFromFile<T>
    {
        public string FilePath { get; set; }

        public T Object { get; set; }
    }
}
