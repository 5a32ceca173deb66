/*
 * Converts objects to and from JSON with DataContractJsonSerializer, using a data contract
 * surrogate supplied by the caller. Serializing uses the object's runtime type and returns UTF-8
 * text. Deserializing registers as known types every concrete, non-generic subclass of the target
 * type found in the executing assembly, so JSON written for derived types can be read back.
 * Failures in either direction are rethrown as ApplicationException, with the original error kept
 * as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Text;

namespace GalreNex.Web
{
    public static class Serialization
    {
        // default is int.MaxValue
        const int maxItemsObjectGraph = int.MaxValue;

        public static string ToJSON<T>(this T obj, IDataContractSurrogate dataContractSurrogate)
        {
            try
            {
                // The runtime type, not T, drives the serializer, so a derived instance keeps its
                // own members; a null obj throws NullReferenceException, which the catch block
                // wraps.
                var type = obj.GetType();
                // Known types are null here, so serializing needs no subclass scan; the item limit
                // is int.MaxValue.
                var s = new DataContractJsonSerializer(type, null, maxItemsObjectGraph, false, dataContractSurrogate, false);
                var stream = new MemoryStream();
                try
                {
                    s.WriteObject(stream, obj);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
                finally
                {
                    stream.Close();
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error serializing object to json.", e);
            }
        }

        public static object FromJSON(this Type type, string json, IDataContractSurrogate dataContractSurrogate)
        {
            try
            {
                var serializer = new DataContractJsonSerializer(type, GetSubclasesOf(type), maxItemsObjectGraph, false, dataContractSurrogate, false);
                // Encodes the text as UTF-16 little-endian, an encoding the JSON reader detects
                // from the bytes.
                var stream = new MemoryStream(Encoding.Unicode.GetBytes(json));
                object record = null;
                try
                {
                    record = serializer.ReadObject(stream);
                }
                finally
                {
                    stream.Close();
                }
                return record;
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error deserializing object from json.", e);
            }
        }

        public static T FromJSON<T>(this string json, IDataContractSurrogate dataContractSurrogate)
        {
            return (T)FromJSON(typeof (T), json, dataContractSurrogate);
        }

        /// <summary>
        /// Scans only the assembly that contains this class, so subclasses defined in other
        /// assemblies are not registered.
        /// </summary>
        public static IEnumerable<Type> GetSubclasesOf(Type type)
        {
            var assembly = Assembly.GetExecutingAssembly();
            List<Type> subclasses = new List<Type>();
            // IsSubclassOf leaves out the type itself, and when type is an interface it matches
            // nothing, because implementers are not subclasses.
            subclasses.AddRange(assembly.GetTypes().Where(t => !t.IsGenericType && !t.IsAbstract && t.IsSubclassOf(type)));
            return subclasses;
        }
    }
}
