/*
 * Reads the whole XML file at a fixed path back into a T with XmlSerializer; a blank path or an
 * absent file gives default(T), which lets callers fall back to their own defaults.
 */
using System.IO;
using System.Xml.Serialization;
using QuadaVan.Repository.Data.Xml.Interfaces;

namespace QuadaVan.Repository.Data.Xml.Implemantations
{
    /// <summary>
    /// Deserializes the whole xml file into the object.
    /// </summary>
    public class XmlFullReader<T> : IXmlReader<T>
    {
        private readonly string _path;

        public XmlFullReader(string path)
        {
            _path = path;
        }

        public T Read()
        {
            if (string.IsNullOrWhiteSpace(_path) || !File.Exists(_path))
                return default(T);

            using (var stream = File.OpenRead(_path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
