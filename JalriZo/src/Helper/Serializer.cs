/*
 * Generic XmlSerializer wrappers that turn XML text into an object of type T and back, creating a
 * new serializer on each call.
 */
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace JalriZo.Helper
{
    public class Serializer
    {
        /// <summary>
        /// Throws InvalidOperationException when the text does not fit T's XML mapping.
        /// </summary>
        public static T Deserialize<T>(string data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (TextReader reader = new StringReader(data))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Since a StringWriter is UTF-16, the text starts with a declaration naming utf-16, and
        /// XmlSerializer adds xsi and xsd namespace declarations on the root.
        /// </summary>
        public static string Serialize<T>(T data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            string xml = "";
            using (var sww = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sww))
                {
                    serializer.Serialize(writer, data);
                    xml = sww.ToString(); // Your XML
                }
            }
            return xml;
        }
    }
}
