/*
 * Collects unrelated static helpers: reflection-based property copying, byte and char conversion,
 * decimal and BinaryFormatter serialization, socket liveness checks, XML attribute reads, Oracle
 * value reads and '1'/'0' boolean strings. The class has no fields, so no state carries over
 * between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Net.Sockets;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.OracleClient;
using System.Linq;
using System.Collections.Generic;

namespace DataObjects
{
    public static class Utility
    {   
        private class PropColl : KeyedCollection<string, PropertyInfo>
        {
            protected override string GetKeyForItem(PropertyInfo item)
            {
                return item.Name;
            }
            public void AddRange(IEnumerable<PropertyInfo> coll)
            {
                foreach (var p in coll)
                    this.Add(p);
            }
            public bool TryGetValue(string key, out PropertyInfo item)
            {
                // KeyedCollection builds its lookup dictionary lazily, so the dictionary is still
                // null before any item is added.
                if (this.Dictionary != null)
                    return this.Dictionary.TryGetValue(key, out item);
                else
                {
                    item = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Copies each writable public instance property on dest from the same-named source
        /// property. Names missing from the source are skipped, and any get or set failure, such as
        /// a type mismatch, leaves that property unchanged.
        /// </summary>
        public static void ShadowCopy(object dest, object source)
        {
            PropColl destPc = new PropColl();
            PropColl srcPc = new PropColl();
            destPc.AddRange(dest.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance));
            srcPc.AddRange(source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance));
            foreach( var p in destPc)
            {                
                if (p.CanWrite)
                {
                    PropertyInfo dp;
                    if ( srcPc.TryGetValue(p.Name, out dp))                
                        try
                        {
                            p.SetValue(dest, dp.GetValue(source, null), null);
                        }
                        catch { }
                }
            }
        }

        /// <summary>
        /// A trivial way to read string from byte array
        /// </summary>
        public static string StringFromBuffer(byte[] buffer)
        {
            // Maps each byte to the char with the same code, 0 to 255.
            var sb = new StringBuilder();
            Array.ForEach(buffer, obj => sb.Append((char)obj));
            return sb.ToString();
        }
        /// <summary>
        /// A trivial way to write string to byte array
        /// </summary>
        public static byte[] BufferFromString(string txt)
        {
            // Keeps only the low 8 bits of each char, so chars above 255 lose data; for example,
            // 0x0141 becomes 0x41.
            byte[] buff = new byte[txt.Length];
            for (int i = 0; i < txt.Length; i++)
                buff[i] = (byte)txt[i];
            return buff;
        }
        public static BinaryReader GetReader(byte[] buffer)
        {
            return new BinaryReader(new MemoryStream(buffer));
        }
        /// <summary>
        /// Needs at least the 16 bytes that BufferFromDecimal writes; otherwise ReadDecimal throws
        /// EndOfStreamException.
        /// </summary>
        public static decimal DecimalFromBuffer(byte[] buffer)
        {
            var r = GetReader(buffer);
            return r.ReadDecimal();
        }
        public static byte[] BufferFromDecimal(decimal val)
        {
            var w = new BinaryWriter(new MemoryStream());
            w.Write(val);
            return ((MemoryStream)w.BaseStream).ToArray();
        }
        public static bool IsSocketAlive(Socket skt)
        {
            try
            {
                // With a zero timeout, Poll returns true when data is waiting or the peer has
                // closed. A peek that returns 0 bytes then shows closure without consuming any
                // data.
                if (skt.Poll(0, SelectMode.SelectRead))
                {
                    var buff = new byte[1];
                    int cnt = skt.Receive(buff, 0, 1, SocketFlags.Peek);
                    if (cnt <= 0)
                        return false;
                }
                return skt.Connected;
            }
            catch
            {
                return false;
            }
        }
        public static bool GetNamedValue(XmlNode node, string name)
        {
            // node must carry an attribute collection, as elements do. The value is lower-cased
            // and compared with "true", and a missing attribute gives false.
            XmlAttribute attr = node.Attributes[name];
            if (attr != null)
                return attr.Value.ToLower() == "true";
            else
                return false;
        }
        public static string GetValue(XmlNode node, string name)
        {
            return GetValue(node, name, string.Empty);
        }
        public static string GetValue(XmlNode node, string name, string defValue)
        {
            var attr = node.Attributes[name];
            return (attr == null ? defValue : attr.Value);
        }
        /// <summary>
        /// GetValue throws when a NUMBER exceeds decimal precision. The fallback cuts the fraction
        /// to 27 minus the length of the integer part's text; for example, integer part 123 keeps
        /// 24 decimal places. The retry assumes the column is a NUMBER.
        /// </summary>
        public static object GetOracleValue(OracleDataReader reader, int index)
        {
            object o;
            try
            {
                o = reader.GetValue(index);
            }
            catch (Exception)
            {
                var onum = reader.GetOracleNumber(index);
                var numLen = OracleNumber.Truncate(onum, 0).ToString().Length;
                o = OracleNumber.Truncate(onum, (28 - 1) - numLen).Value;
            }
            return o;
        }
        public static int GetOracleValues(OracleDataReader reader, object[] values)
        {
            // Fills at most values.Length or FieldCount entries, whichever is smaller, and returns
            // that count, as IDataRecord.GetValues does.
            var count = Math.Min(values.Length, reader.FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetOracleValue(reader, i);
            }
            return count;
        }

        /// <summary>
        /// Returns true only when the value is "1"
        /// </summary>        
        public static bool BoolFromString(string value)
        {
            return (value ?? "0") == "1";
        }
        public static string StringFromBoolean(bool value)
        {
            return value ? "1" : "0";
        }
        /// <summary>
        /// obj and everything it references must be marked serializable, or BinaryFormatter throws.
        /// </summary>
        public static void ToStream(Stream stream, object obj)
        {
            var f = new BinaryFormatter();
            f.Serialize(stream, obj);
        }
        /// <summary>
        /// Without resetPosition the stream stays positioned after the data, so it must be rewound
        /// before reading it back.
        /// </summary>
        public static Stream ToMemStream(object obj, bool resetPosition)
        {
            var s = new MemoryStream();
            ToStream(s, obj);
            if (resetPosition)
                s.Seek(0, SeekOrigin.Begin);
            return s;
        }
        /// <summary>
        /// The new() constraint is never used to construct anything. A payload of another type
        /// throws InvalidCastException at the cast.
        /// </summary>
        public static T FromStream<T>(Stream strm) where T : new()
        {
            var f = new BinaryFormatter();
            var t = (T)f.Deserialize(strm);
            return t;
        }
    }
}
