using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace QuadaVan.Utilities.SerializationUtils
{
    /// <summary>
    /// Saves objects as XML to a file and reads them back.
    /// </summary>
    public static partial class Serializer
    {
        /// <summary>
        /// Writes the object as XML to the file, creating its folder when it is missing.
        /// </summary>
        public static void SerializeXml(object oSerializationObject, string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            XmlSerializer serializer = new XmlSerializer(oSerializationObject.GetType());
            using (StreamWriter writer = new StreamWriter(filePath, false))
            {
                serializer.Serialize(writer, oSerializationObject);
            }
        }

        /// <summary>
        /// Reads the object from the file. With catchExceptions a failure gives null; with useCanDeserializeToCheck
        /// XML that is not of the asked type gives null.
        /// </summary>
        public static object DeserializeXml(Type oSerializationClass, string filePath, bool catchExceptions, bool useCanDeserializeToCheck)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(oSerializationClass);
                using (StreamReader stream = new StreamReader(filePath))
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    if (useCanDeserializeToCheck && !serializer.CanDeserialize(reader))
                    {
                        return null;
                    }
                    return serializer.Deserialize(reader);
                }
            }
            catch (Exception) when (catchExceptions)
            {
                return null;
            }
        }
    }
}
