/*
 * Maps a media type to one of five serializers held in replaceable properties. Each candidate's
 * own Mime is compared ignoring case, in the order JSON, form-urlencoded, XML, binary. Anything
 * else, including null, falls back to the plain-text Generic serializer.
 */
using System;

namespace ApiClient.Content
{
    public class BasicApiContentProvider : IApiContentProvider
    {
        public IApiContentSerializer GetSerializer(string mediaType)
        {
            // The comparison is on the whole string, so a value with parameters such as
            // "application/json; charset=utf-8" does not match Json and ends up with Generic.
            if (Json.Mime.Equals(mediaType, StringComparison.OrdinalIgnoreCase))
                return Json;
            else if (FromUrlEncoded.Mime.Equals(mediaType, StringComparison.OrdinalIgnoreCase))
                return FromUrlEncoded;
            else if (Xml.Mime.Equals(mediaType, StringComparison.OrdinalIgnoreCase))
                return Xml;
            else if (Binary.Mime.Equals(mediaType, StringComparison.OrdinalIgnoreCase))
                return Binary;
            return Generic;
        }

        public IApiContentSerializer Json { get; set; } = new JsonApiContentSerializer();
        public IApiContentSerializer FromUrlEncoded { get; set; } = new FromUrlEncodedApiContentSerializer();
        public IApiContentSerializer Generic { get; set; } = new GenericApiContentSerializer();
        public IApiContentSerializer Xml { get; set; } = new XmlApiContentSerializer();
        public IApiContentSerializer Binary { get; set; } = new BinaryApiContentSerializer();
    }
}
