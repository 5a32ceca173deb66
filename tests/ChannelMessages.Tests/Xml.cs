/*
 * Shared helpers that serialize a message to an XDocument, deserialize one from a string, combine
 * both in RoundTrip and build names in the OTA namespace.
 */
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ChannelMessages.Tests
{
    /// <summary>Writes and reads channel messages the way the channel classes do (XmlSerializer, UTF-8).</summary>
    internal static class Xml
    {
        public const string Ota = "http://www.opentravel.org/OTA/2003/05";

        public static XDocument Write<T>(T message)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, message);
                // The trim drops a leading U+FEFF, which is what a UTF-8 byte order mark in the
                // serialized bytes becomes once GetString decodes them.
                return XDocument.Parse(Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF'));
            }
        }

        public static T Read<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                return (T)serializer.Deserialize(ms);
        }

        public static T RoundTrip<T>(T message, out XDocument doc)
        {
            doc = Write(message);
            // doc.ToString() leaves out the XML declaration, so Read gets only the markup.
            return Read<T>(doc.ToString());
        }

        public static XName O(string name)
        {
            return XName.Get(name, Ota);
        }
    }
}
