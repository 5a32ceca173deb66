using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CommonTraceLog
{
    /// <summary>
    /// XML forms of messages and requests, for trace lines.
    /// </summary>
    public static class XmlTraceExtensions
    {
        /// <summary>
        /// The object serialized by its own type, with the given encoding (UTF-8 when none) in its
        /// declaration.
        /// </summary>
        public static string ToXml(this object value, Encoding encoding = null)
        {
            encoding = encoding ?? Encoding.UTF8;
            XmlSerializer serializer = new XmlSerializer(value.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = encoding, Indent = false }))
                    serializer.Serialize(writer, value);
                return encoding.GetString(stream.ToArray()).TrimStart('\uFEFF');
            }
        }
    }
}
