using System;
using System.IO;
using System.Xml.Serialization;

namespace QuadaVan.Utilities.SerializationUtils
{
    /// <summary>
    /// XML held in a string (extensible storage, project information): the string twins of the file methods.
    /// </summary>
    public static partial class Serializer
    {
        /// <summary>
        /// The object as an XML string.
        /// </summary>
        public static string SerializeXml(object oSerializationObject)
        {
            // Uses the runtime type, so a derived object is written as itself. A null object
            // throws here.
            XmlSerializer serializer = new XmlSerializer(oSerializationObject.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, oSerializationObject);
                // XML written to a StringWriter declares utf-16 encoding.
                return writer.ToString();
            }
        }

        /// <summary>
        /// Reads the object of the given type back from an XML string.
        /// </summary>
        public static object DeserializeXml(string xml, Type oSerializationClass)
        {
            XmlSerializer serializer = new XmlSerializer(oSerializationClass);
            using (StringReader reader = new StringReader(xml))
            {
                // The caller casts the result. XML whose root does not match the type throws
                // InvalidOperationException.
                return serializer.Deserialize(reader);
            }
        }
    }
}
