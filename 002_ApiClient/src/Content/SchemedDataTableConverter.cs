/*
 * Json.NET converter for DataTables. A table is written as an object with an optional "schema" map
 * from column name to CLR type name and a "rows" array whose cells are keyed by column ordinal.
 * ReadJson reads that shape back and creates missing columns from the schema. Both methods are
 * used directly and from SchemedDataSetConverter, which first places the reader on the table's
 * property name. Reading relies on the SupportJsonReader helpers, which advance the reader and
 * throw on unexpected tokens.
 */
using System;
using System.Data;
using Newtonsoft.Json;

namespace ApiClient.Content
{
    public class SchemedDataTableConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                var dt = (DataTable)value;
                // A table with no rows is written as null, which drops its schema as well.
                if (dt.Rows.Count > 0)
                {
                    writer.WriteStartObject();
                    // A table inside a DataSet gets a schema only when the DataSet's
                    // SchemaSerializationMode is IncludeSchema; a standalone table always gets
                    // one.
                    if (dt.DataSet == null || dt.DataSet.SchemaSerializationMode == SchemaSerializationMode.IncludeSchema)
                    {
                        writer.WritePropertyName("schema");
                        {
                            writer.WriteStartObject();
                            foreach (DataColumn col in dt.Columns)
                            {
                                writer.WritePropertyName(col.ColumnName);
                                // Writes DataType.FullName, for example "System.Int32". ReadJson
                                // resolves it with Type.GetType, which, without an assembly name,
                                // finds only types in the core library or the calling assembly.
                                serializer.Serialize(writer, col.DataType.FullName);
                            }
                            writer.WriteEndObject();
                        }
                    }
                    writer.WritePropertyName("rows");
                    {
                        writer.WriteStartArray();
                        foreach (DataRow row in dt.Rows)
                        {
                            writer.WriteStartObject();
                            foreach (DataColumn col in row.Table.Columns)
                            {
                                // Null cells are left out and each cell is named C plus the column
                                // ordinal. So a row with Id 5 in column 0 and a null Name in
                                // column 1 becomes {"C0":5}.
                                if (!row.IsNull(col))
                                {
                                    object val = row[col];
                                    writer.WritePropertyName($"C{col.Ordinal}");
                                    serializer.Serialize(writer, val);
                                }
                            }
                            writer.WriteEndObject();
                        }
                        writer.WriteEndArray();
                    }
                    writer.WriteEndObject();
                }
                else
                {
                    writer.WriteNull();
                }
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // A table passed in, such as a typed DataSet's table, is filled in place; otherwise a
            // DataTable or the requested subclass is created.
            var dt = existingValue as DataTable;
            if (dt == null)
            {
                dt =
                    objectType == typeof(DataTable)
                        ? new DataTable()
                        : (DataTable)Activator.CreateInstance(objectType);
            }

            // When called from SchemedDataSetConverter, the reader sits on the table's name, which
            // becomes TableName. A null value, written for a table with no rows, returns the table
            // as it is.
            if (reader.TokenType == JsonToken.PropertyName)
            {
                dt.TableName = (string)reader.Value;
                reader.ReadAndAssert();

                if (reader.TokenType == JsonToken.Null)
                {
                    return dt;
                }
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                throw new JsonSerializationException($"Unexpected JSON token when reading DataTable. Expected StartObject, got {reader.TokenType}.");
            }

            /*
    {
        schema:
        {
            TypeColumn: 'type',
            ConfigColumn: 'config'
        },
        rows:
            [
                {
                    C0: 1,
                    C1: 'option'
                }
                ...
            ]
    }
*/
            reader.ReadAndAssert();

            //schema
            //reader.TokenType==PropertyName

            if (reader.CheckReadAndAssert("schema"))
            {
                // CheckReadAndAssert has already stepped onto the schema object; this steps onto
                // its first column name.
                reader.AssertObjectStart();
                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string colName = (string)reader.Value;
                    reader.ReadAndAssert();
                    // A column that already exists keeps its own type, and the written type name
                    // is ignored.
                    DataColumn colExisting = dt.Columns[colName];
                    if (colExisting == null)
                    {
                        var typeVal = (string)reader.Value;
                        var type = Type.GetType(typeVal);
                        var col = new DataColumn(colName, type);
                        dt.Columns.Add(col);
                    }
                    // Steps from the type string to the next column name or to the schema's
                    // EndObject; the read after the loop then moves on to the "rows" name.
                    reader.ReadAndAssert();
                }
                reader.ReadAndAssert();
            }

            if (reader.CheckReadAndAssert("rows"))
            {
                if (reader.TokenType != JsonToken.StartArray)
                {
                    throw new JsonSerializationException($"Unexpected JSON token when reading DataTable. Expected StartArray, got {reader.TokenType}.");
                }
                // Steps past StartArray. Each CreateRow call ends on its row's EndObject, so the
                // read after it reaches the next row or the closing EndArray.
                reader.ReadAndAssert();
                while (reader.TokenType != JsonToken.EndArray)
                {
                    CreateRow(reader, dt, serializer);
                    reader.ReadAndAssert();
                }
                // Moves past EndArray onto the table's EndObject, which is the token
                // SchemedDataSetConverter expects to read past.
                reader.ReadAndAssert();
            }
            return dt;
        }

        /// <summary>
        /// Reads one row object. A property such as "C3" parses to ordinal 3 through Substring(1),
        /// so a column must already exist at that ordinal, either from the schema or from the
        /// existing table. A JSON null, or a value that deserializes to null, is stored as DBNull.
        /// </summary>
        private static void CreateRow(JsonReader reader, DataTable dt, JsonSerializer serializer)
        {
            reader.AssertObjectStart();
            var row = dt.NewRow();
            while (reader.TokenType == JsonToken.PropertyName)
            {
                var idx = int.Parse(((string)reader.Value).Substring(1));
                var col = dt.Columns[idx];
                reader.ReadAndAssert();
                object val = reader.Value == null ? DBNull.Value : serializer.Deserialize(reader, col.DataType) ?? DBNull.Value;
                row[col] = val;
                reader.ReadAndAssert();
            }
            row.EndEdit();
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Infers a column type from the current token. Scalar tokens give the reader's ValueType;
        /// an integer gives long. Null, undefined and EndArray give string. For an array it reads
        /// one token ahead: an array of objects gives DataTable, and anything else gives an array
        /// of the element's type, so [1,2] gives long[].
        /// </summary>
        private static Type GetColumnDataType(JsonReader reader)
        {
            JsonToken tokenType = reader.TokenType;
            switch (tokenType)
            {
                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.String:
                case JsonToken.Boolean:
                case JsonToken.Date:
                case JsonToken.Bytes:
                    return reader.ValueType;
                case JsonToken.Null:
                case JsonToken.Undefined:
                case JsonToken.EndArray:
                    return typeof(string);
                case JsonToken.StartArray:
                    reader.ReadAndAssert();
                    if (reader.TokenType == JsonToken.StartObject)
                    {
                        return typeof(DataTable); //Nested datatable
                    }
                    else
                    {
                        Type arrayType = GetColumnDataType(reader);
                        return arrayType.MakeArrayType();
                    }
                default:
                    throw new JsonSerializationException($"Unexpected JSON token when reading DataTable: {tokenType}");
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(DataTable).IsAssignableFrom(objectType);
        }
    }
}
