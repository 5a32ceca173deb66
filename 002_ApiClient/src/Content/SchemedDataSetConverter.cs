/*
 * Json.NET converter for DataSets. A DataSet is written as one JSON object whose property names
 * are table names and whose values are produced and parsed by SchemedDataTableConverter.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ApiClient.Content
{
    public class SchemedDataSetConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                var ds = (DataSet)value;
                var resolver = serializer.ContractResolver as DefaultContractResolver;
                var tableConverter = new SchemedDataTableConverter();
                writer.WriteStartObject();
                // A table with no rows is written as null by the table converter. On reading, it
                // therefore comes back with its name but no columns or rows, unless the DataSet
                // already defines it.
                foreach (DataTable dt in ds.Tables)
                {
                    writer.WritePropertyName(dt.TableName);
                    tableConverter.WriteJson(writer, dt, serializer);
                }
                writer.WriteEndObject();
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Subclasses are created through Activator, so they need a public parameterless
            // constructor.
            var ds =
                objectType == typeof(DataSet)
                    ? new DataSet()
                    : (DataSet)Activator.CreateInstance(objectType);

            var tableConverter = new SchemedDataTableConverter();

            // Moves from the DataSet's StartObject onto the first table name. The table converter
            // leaves the reader on each table's last token, so the read at the end of the loop
            // lands on the next name or on the closing EndObject.
            reader.ReadAndAssert();
            while (reader.TokenType == JsonToken.PropertyName)
            {
                // A table that already exists under the same name, as in a typed DataSet, is
                // filled in place instead of being added again.
                DataTable dt = ds.Tables[(string)reader.Value];
                var exists = dt != null;
                dt = (DataTable)tableConverter.ReadJson(reader, typeof(DataTable), dt, serializer);
                if (!exists)
                {
                    ds.Tables.Add(dt);
                }
                reader.ReadAndAssert();
            }
            return ds;
        }

        public override bool CanConvert(Type valueType)
        {
            return typeof(DataSet).IsAssignableFrom(valueType);
        }
    }
}
