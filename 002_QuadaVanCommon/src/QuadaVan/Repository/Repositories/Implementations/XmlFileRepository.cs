/*
 * Persists one T as an XML file. Load takes the reader's result, or the optional factory's value
 * when that result is null. Save serializes to the repository's own path and creates missing
 * folders. The reader holds its own path, so both reach the same file only when given the same
 * one.
 */
using System.IO;
using System.Xml.Serialization;
using QuadaVan.Repository.Data.Factory.Interfaces;
using QuadaVan.Repository.Data.Xml.Interfaces;
using QuadaVan.Repository.Repositories.Interfaces;

namespace QuadaVan.Repository.Repositories.Implementations
{
    /// <summary>
    /// Keeps one object as an xml file. Load gives the default values of the factory when the file holds none.
    /// </summary>
    public class XmlFileRepository<T> : IRepository<T>
    {
        private readonly string _path;
        private readonly IXmlReader<T> _reader;
        private readonly IFactory<T> _defaultValues;

        public XmlFileRepository(string path, IXmlReader<T> reader, IFactory<T> defaultValues = null)
        {
            _path = path;
            _reader = reader;
            _defaultValues = defaultValues;
        }

        public T Load()
        {
            var item = _reader.Read();
            if (item == null && _defaultValues != null)
                item = _defaultValues.Construct();
            return item;
        }

        public void Save(T item)
        {
            // GetFullPath runs first, so a bare file name such as settings.xml still yields its
            // working folder instead of an empty directory name.
            var directory = Path.GetDirectoryName(Path.GetFullPath(_path));
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            using (var stream = File.Create(_path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, item);
            }
        }
    }
}
