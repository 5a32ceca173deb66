/*
 * Implementations of IApiContentSerializer for binary, form-urlencoded, plain-text and JSON
 * bodies. AsContent turns an outgoing payload into HttpContent and AsString turns it into a
 * string. FromContent and FromStream turn a response back into an object; FromContent accepts
 * HttpContent and, depending on the class, strings, bytes or a JObject. HttpContent is read
 * synchronously by blocking on .Result. The binary serializer uses BinaryFormatter with a binder
 * that limits which types a payload may deserialize into.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Xml.Serialization;

namespace ApiClient.Content
{
    public class BinaryApiContentSerializer : IApiContentSerializer
    {
        public string Mime => "application/octet-stream";
        /// <summary>
        /// Always reads false and discards any value assigned.
        /// </summary>
        public bool TreatEnumsAsStrings { get => false; set { } }

        /// <summary>
        /// Decides, during BinaryFormatter deserialization, which types the stream may name, based
        /// on the type the caller asked for.
        /// </summary>
        private sealed class RequestedTypeBinder : SerializationBinder
        {
            private readonly Type _requested;
            private readonly HashSet<Assembly> _assemblies = new HashSet<Assembly>();

            public RequestedTypeBinder(Type requested)
            {
                _requested = requested;
                AddAssemblies(requested);
            }

            /// <summary>
            /// Collects, recursively, the assemblies of the requested type, of array element types
            /// and of every generic argument, skipping the core library. For example,
            /// List&lt;Order&gt;[] adds only Order's assembly.
            /// </summary>
            private void AddAssemblies(Type t)
            {
                if (t.IsArray) { AddAssemblies(t.GetElementType()); return; }
                if (t.Assembly != typeof(object).Assembly) _assemblies.Add(t.Assembly);
                if (t.IsGenericType)
                    foreach (Type arg in t.GetGenericArguments()) AddAssemblies(arg);
            }

            /// <summary>
            /// Arrays are judged by their element type, and generic types by each argument first.
            /// So Dictionary&lt;string, Action&gt; fails on its delegate argument even though the
            /// dictionary itself is a core collection. After that, a type passes if it is the
            /// requested type or comes from a collected assembly. Other non-core types fail. Core
            /// types pass only if they are primitives, enums, string, decimal, the date/time types,
            /// Guid, nullable values or types from System.Collections.Generic.
            /// </summary>
            private bool IsAllowed(Type t)
            {
                if (t.IsArray) return IsAllowed(t.GetElementType());
                if (typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsGenericType)
                    foreach (Type arg in t.GetGenericArguments())
                        if (!IsAllowed(arg)) return false;
                if (t == _requested || _assemblies.Contains(t.Assembly)) return true;
                if (t.Assembly != typeof(object).Assembly) return false;
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
                    || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(TimeSpan)
                    || t == typeof(Guid) || Nullable.GetUnderlyingType(t) != null
                    || t.Namespace == "System.Collections.Generic";
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError set to false, a name that cannot be resolved yields null,
                // which is rejected with the same SerializationException as a type that is not
                // allowed.
                Type resolved = Type.GetType(typeName + ", " + assemblyName, false);
                if (resolved == null || !IsAllowed(resolved))
                    throw new SerializationException("Type not permitted: " + typeName);
                return resolved;
            }
        }
        /// <summary>
        /// A byte[] payload passes through unchanged; anything else is written with
        /// BinaryFormatter, so it must be serializable.
        /// </summary>
        private byte[] ToByteArray(object payload)
        {
            if (payload is byte[])
                return (byte[])payload;

            BinaryFormatter serializer = new BinaryFormatter();
            MemoryStream memory = new MemoryStream();
            serializer.Serialize(memory, payload);
            memory.Position = 0;
            return memory.ToArray();
        }

        /// <summary>
        /// The binder limits the result's type graph to what RequestedTypeBinder allows for the
        /// target type.
        /// </summary>
        private object FromByteArray(byte[] content, Type type)
        {
            BinaryFormatter serializer = new BinaryFormatter();
            serializer.Binder = new RequestedTypeBinder(type);
            MemoryStream memory = new MemoryStream(content);
            return serializer.Deserialize(memory);
        }
        /// <summary>
        /// Buffer size for copying a stream into bytes: 1024 * 512 = 524288 bytes.
        /// </summary>
        public int BufferSize { get; set; } = 1024 * 512;
        public object AsContent(object payload)
        {
            var result = new ByteArrayContent(ToByteArray(payload));
            result.Headers.ContentType = MediaTypeHeaderValue.Parse(Mime);
            return result;
        }

        public string AsString(object payload)
        {
            // Base64 lets the binary form travel as text; FromContent reverses this for string
            // input.
            return Convert.ToBase64String(ToByteArray(payload));
        }

        public object FromContent(object content, Type type)
        {
            // HttpContent is read as a stream and handed to FromStream. Strings are base64-decoded
            // and byte arrays are taken as they are. Any other input, including null, yields null.
            if (content is HttpContent httpContent)
            {
                var stream = httpContent.ReadAsStreamAsync().Result;
                return FromStream(stream, type);
            }
            else
            {

                byte[] data = null;
                if (content is string)
                {
                    data = Convert.FromBase64String((string)content);
                }
                else if (content is byte[])
                {
                    data = (byte[])content;
                }
                if (data != null)
                {
                    // A byte[] target gets the raw bytes back without running BinaryFormatter.
                    if (type.Equals(typeof(byte[])))
                        return data;
                    return FromByteArray(data, type);
                }
            }
            return null;
        }

        public object FromStream(Stream stream, Type type)
        {
            // For byte[] the whole stream is buffered in memory. Any other type is deserialized
            // straight from the stream through the restricting binder.
            if (type.Equals(typeof(byte[])))
            {
                MemoryStream s = new MemoryStream();
                stream.CopyTo(s, BufferSize);
                s.Position = 0;
                return s.ToArray();
            }
            else
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new RequestedTypeBinder(type);
                return formatter.Deserialize(stream);
            }
        }
    }
    /// <summary>
    /// Form-urlencoded bodies. Outgoing payloads must be key/value string pairs, and incoming
    /// bodies come back as the raw string whatever type is requested.
    /// </summary>
    public class FromUrlEncodedApiContentSerializer : IApiContentSerializer
    {
        public virtual object AsContent(object payload)
        {
            // A payload that is not a sequence of string pairs throws InvalidCastException at this
            // cast.
            return new FormUrlEncodedContent((IEnumerable<KeyValuePair<string, string>>)payload);
        }

        public virtual object FromStream(Stream stream, Type type)
        {
            StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        public virtual object FromContent(object content, Type type)
        {
            if (content is HttpContent httpContent)
                return httpContent.ReadAsStringAsync().Result;

            return null;
        }

        public virtual string AsString(object payload)
        {
            FormUrlEncodedContent content = new FormUrlEncodedContent((IEnumerable<KeyValuePair<string, string>>)payload);
            // Returns the encoded body; for example, the pairs (a,1) and (b,2) give "a=1&b=2".
            return content.ReadAsStringAsync().Result;
        }

        public string Mime => "application/x-www-form-urlencoded";
        public bool TreatEnumsAsStrings { get; set; }
    }

    /// <summary>
    /// Plain text: writes payload.ToString() and reads bodies back as strings, ignoring the
    /// requested type.
    /// </summary>
    public class GenericApiContentSerializer : IApiContentSerializer
    {

        /// <summary>
        /// A null or empty mime keeps the "text/plain" default.
        /// </summary>
        public GenericApiContentSerializer(string mime = null)
        {
            if (!string.IsNullOrEmpty(mime))
            {
                Mime = mime;
            }
        }
        public object AsContent(object payload)
        {
            // A null payload throws NullReferenceException here and in AsString.
            var content = new StringContent(payload.ToString());
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(Mime);
            return content;
        }

        public virtual object FromStream(Stream stream, Type type)
        {
            StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        public virtual object FromContent(object content, Type type)
        {
            if (content is HttpContent httpContent)
                return httpContent.ReadAsStringAsync().Result;
            return null;
        }

        public string AsString(object payload)
        {
            return payload.ToString();
        }

        public string Mime { get; } = "text/plain";
        public bool TreatEnumsAsStrings { get; set; }
    }

    /// <summary>
    /// JSON through Json.NET. Writing uses camelCase names, leaves out nulls, adds automatic type
    /// names and applies the DataTable/DataSet converters. Reading uses default settings.
    /// </summary>
    public class JsonApiContentSerializer : IApiContentSerializer
    {
        private DefaultContractResolver _contractResolver;
        public JsonApiContentSerializer()
        {
            // With OverrideSpecifiedNames set to false, names given explicitly through attributes
            // such as JsonProperty are left as they are; only inferred member names are
            // camel-cased.
            _contractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy() { OverrideSpecifiedNames = false }
            };
        }
        public virtual object AsContent(object payload)
        {
            var content = new StringContent(AsString(payload));
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(Mime);
            return content;
        }

        /// <summary>
        /// Uses a default JsonSerializer, so the camelCase resolver, the schemed DataTable/DataSet
        /// converters and the TypeNameHandling set in AsString are not applied when reading.
        /// </summary>
        public virtual object FromStream(Stream stream, Type type)
        {
            var reader = new StreamReader(stream);
            var jsonSerializer = JsonSerializer.Create();
            return jsonSerializer.Deserialize(reader, type);
        }

        public virtual object FromContent(object content, Type type)
        {
            // HttpContent goes through FromStream, a string goes through JsonConvert with default
            // settings, and a JObject goes through ToObject. Any other input returns null.
            if (content is HttpContent httpContent)
            {
                var stream = httpContent.ReadAsStreamAsync().Result;
                return FromStream(stream, type);
            }
            else if (content is string strContent)
            {
                return JsonConvert.DeserializeObject(strContent, type);
            }
            else if (content is JObject jsonContent)
            {
                return jsonContent.ToObject(type);
            }
            return null;
        }

        public virtual string AsString(object payload)
        {
            // Settings are rebuilt on each call, so a change to TreatEnumsAsStrings applies to the
            // next serialization. TypeNameHandling.Auto writes a $type member only where an
            // object's runtime type differs from its declared type. DateTimeZoneHandling.Local
            // converts DateTime values to local time before they are written.
            var jsonSettings = new JsonSerializerSettings()
            {
                ContractResolver = _contractResolver,
                NullValueHandling = NullValueHandling.Ignore,
                TypeNameHandling = TypeNameHandling.Auto,
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
            };
            jsonSettings.Converters.Add(new SchemedDataTableConverter());
            jsonSettings.Converters.Add(new SchemedDataSetConverter());
            
            if (TreatEnumsAsStrings)
                jsonSettings.Converters.Add(new StringEnumConverter());
            var result = JsonConvert.SerializeObject(payload, jsonSettings);
            return result;
        }

        public string Mime => "application/json";
        public bool TreatEnumsAsStrings { get; set; }
    }

}
