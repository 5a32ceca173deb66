/*
 * Extension helpers that advance a Json.NET reader and throw JsonSerializationException whenever
 * the token stream is not what the DataTable converter expects.
 */
using System;
using Newtonsoft.Json;

namespace ApiClient.Content
{
    public static class SupportJsonReader
    {
        /// <summary>
        /// Read returning false means the input ended in the middle of a structure; this turns that
        /// into an exception instead of a silent stop.
        /// </summary>
        public static void ReadAndAssert(this JsonReader reader)
        {
            if (!reader.Read())
                throw new JsonSerializationException("No more tokens to read");
        }

        /// <summary>
        /// Requires the reader to be on a property name. The match is ordinal and case-sensitive,
        /// so "Schema" does not match "schema". On a match the reader advances to the property's
        /// value and true is returned; otherwise the reader stays where it is and false is
        /// returned.
        /// </summary>
        public static bool CheckReadAndAssert(this JsonReader reader, string propertyName)
        {
            if (reader.TokenType != JsonToken.PropertyName)
            {
                throw new JsonSerializationException($"Unexpected JSON token. Expected PropertyName, got {reader.TokenType}.");
            }
            var property = (string)reader.Value;
            if (property.Equals(propertyName))
            {
                reader.ReadAndAssert();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves the reader on the object's first property name, or on EndObject for an empty
        /// object.
        /// </summary>
        public static void AssertObjectStart(this JsonReader reader)
        {
            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new JsonSerializationException($"Unexpected JSON token. Expected StartObject, got {reader.TokenType}.");
            }

            reader.ReadAndAssert();
        }
    }
}
