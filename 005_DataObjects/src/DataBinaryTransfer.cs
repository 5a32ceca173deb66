/*
 * Decodes a nested, length-prefixed binary format. A CBuffer wraps a byte array that starts with
 * two Int32 values, the second a code page for ANSI strings, followed by fixed-size values and
 * Int32-length-prefixed blocks, which may themselves be CBuffers. CBufferDataReader reads column
 * names and then rows from a buffer and exposes them as an IDataReader. CDataTransfer.Load reads a
 * Guid and then nested parts, passing each Merge part's rows and key columns to a BlockObject
 * together with the session.
 */
using System;
using System.Text;
using System.Data;
using System.IO;


namespace DataObjects
{
    public class CBuffer
    {
        private MemoryStream _mem = null;
        private BinaryReader _rea = null;
        private Encoding _strEnc = null;

        public Stream Stream
        {
            get { return _mem; }
        }

        public BinaryReader Reader
        {
            get { return _rea; }
        }


        public Encoding AnsiEncoder
        {
            get { return _strEnc; }
        }

        public CBuffer(byte[] buff)
        {
            _mem = new MemoryStream(buff);
            _rea = new BinaryReader(_mem);

            // The 8-byte header is consumed here, leaving the stream at the first item; Reset
            // returns to this same position.
            int buflen = Reader.ReadInt32();
            int encnum = Reader.ReadInt32();

            // GetEncoding throws if the code page is unknown.
            _strEnc = Encoding.GetEncoding(encnum);
        }

        public void Reset()
        {
            Stream.Seek(8, SeekOrigin.Begin);
        }


        public byte[] Next()
        {
            try
            {
                // A length of 0 or less returns null, like reading past the end, and NextBuffer
                // loops rely on that null to stop. A short tail makes ReadBytes return fewer
                // bytes.
                int len = Reader.ReadInt32();
                if (len > 0)
                    return Reader.ReadBytes(len);
                else
                    return null; // рудимент, требуется для обратной совместимости
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        public CBuffer NextBuffer()
        {
            byte[] data = Next();

            // The nested block must carry its own 8-byte header, because the constructor reads
            // one.
            return data != null ? new CBuffer(data) : null;
        }

        public string NextAnsiString()
        {
            byte[] data = Next();
            return data != null ? AnsiEncoder.GetString(data) : null;
        }

        public int NextInt()
        {
            return Reader.ReadInt32();
        }

        public bool NextBool()
        {
            // Only a byte of exactly 1 is true; any other value is false.
            return Reader.ReadByte() == 1;
        }

        public double NextFloat()
        {
            return Reader.ReadDouble();
        }

        public byte NextByte()
        {
            return Reader.ReadByte();
        }

        public Guid NextGuid()
        {
            // Reads 16 raw bytes in the byte order the Guid array constructor expects.
            return new Guid(Reader.ReadBytes(16));
        }

        /// <summary>
        /// Читать строку как DataReader
        /// </summary>
        /// <returns>DataReader</returns>
        public System.Data.IDataReader NextAsDataReader()
        {
            // The reader consumes this buffer's stream from its current position, so each Read
            // advances the owner.
            return new CBufferDataReader(this);
        }

        #region CBufferDataReader
        private class CBufferDataReader : IDataReader
        {
            private CBuffer _owner;
            private string[] _fields;
            private EDataTransferFieldType[] _types;
            private bool _closed;
            private object[] _values = null;

            #region constructor
            public CBufferDataReader(CBuffer owner)
            {
                _closed = false;
                _owner = owner;

                // Column header: a count, then that many ANSI-string names. Types start as Null,
                // so IsDBNull is true before the first Read.
                int cols = _owner.NextInt();

                _fields = new string[cols];
                _values = new object[cols];
                _types = new EDataTransferFieldType[cols];

                for (int i = 0; i < cols; i++)
                {
                    _fields[i] = _owner.NextAnsiString();
                    _types[i] = EDataTransferFieldType.Null;
                }
            }
            #endregion

            #region IDataReader Members

            public void Close()
            {
                _closed = true;
            }

            public int Depth
            {
                get { throw new NotImplementedException(); }
            }

            public System.Data.DataTable GetSchemaTable()
            {
                throw new NotImplementedException();
            }

            public bool IsClosed
            {
                get { return _closed; }
            }

            public bool NextResult()
            {
                throw new NotImplementedException();
            }

            public bool Read()
            {
                // Each row starts with its column count, and 0 ends the rows. The count must not
                // exceed the header's column count, or the arrays overflow; each column carries a
                // type tag followed by its value.
                int cols = _owner.NextInt();

                for (int i = 0; i < cols; i++)
                {
                    EDataTransferFieldType type = (EDataTransferFieldType)_owner.NextInt();

                    _types[i] = type;

                    switch (type)
                    {
                        case EDataTransferFieldType.AnsiString:
                            _values[i] = _owner.NextAnsiString();
                            break;
                        case EDataTransferFieldType.Blob:
                            _values[i] = _owner.Next();
                            break;
                        case EDataTransferFieldType.Date:
                            // Dates arrive as OLE Automation doubles.
                            _values[i] = DateTime.FromOADate(_owner.NextFloat());
                            break;
                        case EDataTransferFieldType.Double:
                            // Both Double and Int32 fields come out as decimal, so read them with
                            // GetDecimal; GetDouble or GetInt32 would throw InvalidCastException.
                            _values[i] = (decimal)_owner.NextFloat();
                            break;
                        case EDataTransferFieldType.Int32:
                            _values[i] = (decimal)_owner.NextInt();
                            break;
                        case EDataTransferFieldType.String:
                            // Uses BinaryReader's own 7-bit length prefix with UTF-8, not the code
                            // page and Int32 prefix used for AnsiString.
                            _values[i] = _owner.Reader.ReadString();
                            break;
                        default:
                            // Null or an unknown tag reads no value bytes. IsDBNull is true only
                            // for the Null tag, because it checks the tag and not this value.
                            _values[i] = DBNull.Value;
                            break;
                    }
                }

                return (cols > 0);
            }

            public int RecordsAffected
            {
                get { return 0; }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region IDataRecord Members

            public int FieldCount
            {
                get { return _fields.Length; }
            }

            public bool GetBoolean(int i)
            {
                return (bool)GetValue(i);
            }

            public byte GetByte(int i)
            {
                return (byte)GetValue(i);
            }

            public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
            {
                // Copies length bytes from fieldOffset and reports length, whatever the blob's
                // actual size.
                Buffer.BlockCopy((byte[])GetValue(i), (int)fieldOffset, buffer, bufferoffset, length);
                return (long)length;
            }

            public char GetChar(int i)
            {
                return (char)GetValue(i);
            }

            public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
            {
                throw new NotImplementedException();
            }

            public System.Data.IDataReader GetData(int i)
            {
                throw new NotImplementedException();
            }

            public string GetDataTypeName(int i)
            {
                // Based on the current value, so it needs a prior Read with a non-null value;
                // before the first Read the slot is null.
                return _values[i].GetType().ToString();
            }

            public DateTime GetDateTime(int i)
            {
                return (DateTime)GetValue(i);
            }

            public decimal GetDecimal(int i)
            {
                return (decimal)GetValue(i);
            }

            public double GetDouble(int i)
            {
                return (double)GetValue(i);
            }

            public Type GetFieldType(int i)
            {
                return _values[i].GetType();
            }

            public float GetFloat(int i)
            {
                return (float)GetValue(i);
            }

            public Guid GetGuid(int i)
            {
                return (Guid)GetValue(i);
            }

            public Int16 GetInt16(int i)
            {
                return (Int16)GetValue(i);
            }

            public Int32 GetInt32(int i)
            {
                return (Int32)GetValue(i);
            }

            public Int64 GetInt64(int i)
            {
                return (Int64)GetValue(i);
            }

            public string GetName(int i)
            {
                return _fields[i];
            }

            public int GetOrdinal(string name)
            {
                // Returns -1 for an unknown name, so the name indexer then throws
                // IndexOutOfRangeException.
                return Array.IndexOf(_fields, name);
            }

            public string GetString(int i)
            {
                return (string)GetValue(i);
            }

            public object GetValue(int i)
            {
                return _values[i];
            }

            public int GetValues(object[] values)
            {
                // values must hold at least FieldCount elements.
                Array.Copy(_values, values, _values.Length);
                return _values.Length;
            }

            public bool IsDBNull(int i)
            {
                return _types[i] == EDataTransferFieldType.Null;
            }

            public object this[string name]
            {
                get { return _values[Array.IndexOf(_fields, name)]; }
            }

            public object this[int i]
            {
                get { return _values[i]; }
            }
            #endregion
        }
        #endregion
    }

    public class CDataTransfer
    {
        #region constructor
        public CDataTransfer(CNewSession session)
        {
            Session = session;
        }
        #endregion

        #region public members
        public CNewSession Session
        {
            get;
            private set;
        }

        public Guid Id
        {
            get;
            private set;
        }

        public void Load(CBuffer buffer)
        {
            // Rewinding to just past the header lets Load be repeated on the same buffer.
            buffer.Reset();

            Id = buffer.NextGuid();

            CBuffer part = null;

            // Stops at end of stream or at a length of 0 or less.
            while ((part = buffer.NextBuffer()) != null)
            {
                // Each part begins with a type tag. Parts of any other type are skipped whole,
                // since each is a separate nested buffer.
                EDataTransferType type = (EDataTransferType)part.NextInt();

                switch (type)
                {
                    case EDataTransferType.Merge:
                        {
                            string table = part.NextAnsiString();
                            string key = part.NextAnsiString();

                            BlockObject block = new BlockObject();
                            block.Table = table;
                            block.Fill(part.NextAsDataReader());
                            // The key is a comma-separated list of column names, for example
                            // "ID,CODE" becomes {"ID","CODE"}.
                            block.Merge(Session, key.Split(new char[] { ',' }));
                        }
                        break;
                }
            }
        }
        #endregion
    }
}
