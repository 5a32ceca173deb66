using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GalreNex
{
    /// <summary>
    /// XML forms of objects, for traces and messages.
    /// </summary>
    public static partial class DataUtils
    {
        public static string XMLSerialize<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The object serialized by its own type, with the given encoding in its declaration.
        /// </summary>
        public static string ToXml(this object value, Encoding encoding)
        {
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
