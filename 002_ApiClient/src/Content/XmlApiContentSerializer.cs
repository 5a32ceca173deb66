/*
 * XML serializer built on XmlSerializer. Each call creates a serializer, for the payload's runtime
 * type when writing or for the requested type when reading. Incoming content is read as a string
 * or a stream before it is deserialized.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace ApiClient.Content
{
    public class XmlApiContentSerializer : IApiContentSerializer
    {
        public string Mime => "application/xml";

        public bool TreatEnumsAsStrings { get; set; }

        public object AsContent(object payload)
        {
            // The body is encoded as UTF-8, but the header is then replaced by "application/xml"
            // parsed on its own, so it carries no charset parameter.
            var content = new StringContent(AsString(payload), Encoding.UTF8);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(Mime);
            return content;
        }

        public virtual object FromStream(Stream stream, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            var reader = new StreamReader(stream);
            return serializer.Deserialize(reader);
        }

        protected object FromString(string content, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            var reader = new StringReader(content);
            return serializer.Deserialize(reader);
        }

        public virtual object FromContent(object content, Type type)
        {
            // HttpContent is read whole as a string, and a string is parsed directly; anything
            // else returns null.
            if (content is HttpContent httpContent)
                return FromString(httpContent.ReadAsStringAsync().Result, type);
            else if (content is string strContent)
                return FromString(strContent, type);
            return null;
        }

        public string AsString(object payload)
        {
            // Uses the payload's runtime type, so a null payload throws NullReferenceException.
            XmlSerializer serializer = new XmlSerializer(payload.GetType());
            XmlWriterSettings settings = new XmlWriterSettings();
            // With CheckCharacters off, the writer emits characters it would otherwise reject as
            // invalid in XML.
            settings.CheckCharacters = false;
            settings.Indent = false;
            settings.Encoding = Encoding.UTF8;
            MemoryStream memStream = new MemoryStream();
            XmlWriter xtw = XmlWriter.Create(memStream, settings);
            serializer.Serialize(xtw, payload);
            // Rewinds the buffer so the reader starts at the beginning of what the XmlWriter
            // wrote.
            memStream.Seek(0, System.IO.SeekOrigin.Begin);
            StreamReader reader = new StreamReader(memStream);
            return reader.ReadToEnd();
        }
    }
}
