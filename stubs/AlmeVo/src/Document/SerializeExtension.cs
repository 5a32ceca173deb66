// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
using System.IO;
using System.Xml.Serialization;

namespace AlmeVo.Document
{
    public static class SerializeExtension
    {
        /// <summary>
        /// The object as XML, the form the kiosk service takes its arguments in.
        /// </summary>
        public static string Serialize<T>(this T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }
    }
}
