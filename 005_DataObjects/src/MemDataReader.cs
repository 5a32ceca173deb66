using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DataObjects
{
	/// <summary>
	/// Simulate a DataReader based on data in memory
	/// </summary>
	public class MemDataReader : IDataReader
	{
		/// <summary>
		/// Holds information about a field.
		/// </summary>
		class FieldDef
		{
			/// <summary>
			/// Index of the field
			/// </summary>
			/// <returns></returns>
			public int Index { get; set; }
			///<summary>
			///Name of the Field
			///</summary>
			///<returns></returns>
			public string Name { get; set; }
		}

		/// <summary>
		/// Holds infomation about the fields in the view. 
		/// </summary>
		class FieldDefCollection : KeyedCollection<string,FieldDef>
		{
            /// <summary>
            /// Constructor using an enumerable object with the field names.
            /// </summary>
            /// <param name="fields"></param>
			public FieldDefCollection(IEnumerable<string> fields)
			{
				foreach (string s in fields)
				{
                    Add(new FieldDef() { Name = s });
				}
			}
			/// <summary>
			/// Each field's Index is set to its position as it is inserted, so GetOrdinal returns
			/// the column position. For example, fields "A", "B", "C" get 0, 1 and 2. A repeated
			/// name makes KeyedCollection throw ArgumentException.
			/// </summary>
			protected override void InsertItem(int index, FieldDef item)
			{
				item.Index = index;
				base.InsertItem(index, item);
			}
			/// <summary>
			/// Keeps Index equal to the position when an item is replaced.
			/// </summary>
			protected override void  SetItem(int index, FieldDef item)
			{
 				item.Index = index;
				base.SetItem(index, item);
			}
			protected override string GetKeyForItem(FieldDef item)
			{
				return item.Name;
			}
		}

		private IEnumerable<object[]> _values;
		private IEnumerator<object[]> _enum;

		private FieldDefCollection _fields = null;

		/// <summary>
		/// -1 means closed or not yet read. Each successful Read adds one.
		/// </summary>
		int _curRowIndex = -1;

        /// <summary>
        /// Constructor given the field names and an enumerable collection of object arrays 
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="values"></param>
		public MemDataReader(IEnumerable<string> fields, IEnumerable<object[]> values)
		{
            _fields = new FieldDefCollection(fields);
            _values = values;
            _enum = null;
            // Leaves the reader closed, so the first Read creates the enumerator.
            Close();
		}
		#region IDataReader Members

		/// <summary>
		/// Close the reader
		/// </summary>
		public void Close()
		{
			_curRowIndex = -1;
		}

        /// <summary>
        /// Returns the depth
        /// </summary>
		public int Depth
		{
			get { return 1; }
		}

        /// <summary>
        /// Not implemented in this implementation.
        /// </summary>
        /// <returns></returns>
        public DataTable GetSchemaTable()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true if and only if the reader is closed
        /// </summary>
		public bool IsClosed
		{
			get { return _curRowIndex == -1; }
		}

        /// <summary>
        /// Not implemented in this implementation.
        /// </summary>
        /// <returns></returns>
		public bool NextResult()
		{
			throw new NotImplementedException();
		}

        /// <summary>
        /// Reads to the next row, similar to the DataReader interface. 
        /// </summary>
        /// <returns></returns>
		public bool Read()
		{   
			// When closed, Read drops any earlier enumerator and starts again from the first row
			// of _values. Close followed by Read therefore restarts the data.
			if (IsClosed)
			{
                if (_enum != null)
                    _enum.Dispose();
                _enum = _values.GetEnumerator();
			}
			if (_enum.MoveNext())
			{
				_curRowIndex++;
				return true;
			}
			else
				return false;
		}

        /// <summary>
        /// Returns the number of rows read
        /// </summary> 
		public int RecordsAffected
		{
            // Counts the rows read since the last restart. For example, after three successful
            // Reads this is 3.
            get { return _curRowIndex + 1;}
		}
		#endregion

		#region IDisposable Members
        /// <summary>
        /// Just a Dispose, does nothing in this implementation.
        /// </summary>
		public void Dispose()
		{
            //nothing to do
		}

		#endregion

		#region IDataRecord Members

        /// <summary>
        /// The number of fields in the record
        /// </summary>
		public int FieldCount
		{
			get { return _fields.Count; }
		}

        /// <summary>
        /// Methods to return different types of data
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
		public bool GetBoolean(int i)
		{
			// Typed getters unbox the stored object directly. A value boxed as another type throws
			// InvalidCastException. Before the first Read, _enum is null.
			return (bool)_enum.Current[i];
		}

		public byte GetByte(int i)
		{
			return (byte)_enum.Current[i];
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public char GetChar(int i)
		{
			return (char)_enum.Current[i];
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotImplementedException();
		}

		public IDataReader GetData(int i)
		{
			throw new NotImplementedException();
		}

		public string GetDataTypeName(int i)
		{
			 return GetFieldType(i).ToString();
		}

		public DateTime GetDateTime(int i)
		{
			return (DateTime)_enum.Current[i];
		}

		public decimal GetDecimal(int i)
		{
			return (decimal)_enum.Current[i];
		}

		public double GetDouble(int i)
		{
			return (double)_enum.Current[i];
		}

		public Type GetFieldType(int i)
		{
			// Null and DBNull carry no type, so they are reported as string.
			if (IsDBNull(i))
				return typeof(string);
			else
				return _enum.Current[i].GetType();
		}

		public float GetFloat(int i)
		{
			return (float)_enum.Current[i];
		}

		public Guid GetGuid(int i)
		{
			return (Guid)_enum.Current[i];
		}

		public short GetInt16(int i)
		{
			return (short)_enum.Current[i];
		}

		public int GetInt32(int i)
		{
			return (int)_enum.Current[i];
		}

		public long GetInt64(int i)
		{
			return (long)_enum.Current[i];
		}

		public string GetName(int i)
		{
			// Looks the field up by position, not by name.
			return _fields[i].Name;
		}

		public int GetOrdinal(string name)
		{
			return _fields[name].Index;
		}

		public string GetString(int i)
		{
			return (string)_enum.Current[i];
		}

		public object GetValue(int i)
		{
			return _enum.Current[i];
		}

		public int GetValues(object[] values)
		{
            object[] source = _enum.Current;
            // Copies only as many values as both arrays hold. For example, a row of 5 into a
            // buffer of 3 copies 3 and returns 3.
            int count = source.Length < values.Length? source.Length: values.Length;
            Array.Copy(source, values, count);

            return count;
		}

		public bool IsDBNull(int i)
		{
			object o = _enum.Current[i];
			// A plain null counts the same as DBNull.
			return o == null || o == DBNull.Value;
		}

        /// <summary>
        /// Item from member name
        /// </summary>
		public object this[string name]
		{
            // An unknown name throws KeyNotFoundException from the collection.
            get { return _enum.Current[_fields[name].Index]; }
		}

        /// <summary>
        /// Item from colmn index
        /// </summary>
		public object this[int i]
		{
            get { return _enum.Current[i]; }
		}

		#endregion
	}
}
