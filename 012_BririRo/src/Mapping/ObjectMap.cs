/*
 * Describes how one type is stored in one table: plain and compound members, single references to
 * other mapped types, and to-many references to child types. The AddMap, AddRef and AddRefToMany
 * builders return the same map, so calls can be chained, and the members they flag as key build up
 * Key. Field names and field values are always produced in the same order, so positions line up:
 * members first, then references. Identity for hashing and display is the LocalId string
 * "type@table".
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BririRo.Mapping
{
	public class ObjectMap
	{
		private MemberValueMapCollection _members;
		private MemberRefManyMapCollection _refToMany;
		private MemberRefMapCollection _refs;
		private Type _targetType;
		private string _dataTable;
		private string[] _parentField;
		private ObjectMap _parent;
		private MemberKey _key;
		private ObjectDefinition _owner;
		/// <summary>
		/// Computed once in the constructor from LocalId, so two maps for the same type and table
		/// hash the same.
		/// </summary>
		private int _hashValue;
		private int _index;
		private string _localId;
		public string LocalId {
			get {
				return _localId;
			}
		}

		public override int GetHashCode ()
		{
			return _hashValue;
		}
		
		public override string ToString ()
		{
			return LocalId;
		}

		public bool ParentIsKey {
			get;
			set;
		}

		public MemberValueMapCollection Members {
			get {
				return _members;
			}
		}

		public MemberRefManyMapCollection ReferenceToMany {
			get {
				return _refToMany;
			}
		}

		public MemberRefMapCollection References {
			get {
				return _refs;
			}
		}

		/// <summary>
		/// Names come out in the same order GetAllDBValues writes values, so name i matches value
		/// slot i.
		/// </summary>
		public string[] GetAllFieldNames ()
		{
			List<string> flds = new List<string> ();
			foreach (MemberValueMap m in Members)
				flds.AddRange (m.GetFields ());
			if (References.Count > 0) {
				foreach (MemberRefMap m in References)
					flds.AddRange (m.GetFields ());
			}
			return flds.ToArray ();
		}
		
		/// <summary>
		/// index is the first slot to write, and each member fills FieldCount slots. For example,
		/// starting at 0 with members of 1 and 2 fields and one reference of 1 field, they fill
		/// slot 0, slots 1–2 and slot 3.
		/// </summary>
		public void GetAllDBValues (DataAccessContext context, object obj, object[] returnValues, int index, int cant)
		{
			foreach (MemberValueMap m in Members) {
				m.GetDBValues (context, obj, returnValues, index, m.FieldCount);
				index += m.FieldCount;
			}
			if (References.Count > 0) {
				foreach (MemberRefMap m in References) {
					m.GetDBValues (context, obj, returnValues, index, m.FieldCount);
					index += m.FieldCount;
				}
			}
		}

		/// <summary>
		/// References are yielded as MemberValueMap after the plain members, and
		/// Loader.LoadToObject walks them in this order.
		/// </summary>
		public IEnumerable<MemberValueMap> BrowseMembers ()
		{
			foreach (MemberValueMap m in Members)
				yield return m;
			foreach (MemberRefMap m in References)
				yield return m;
		}

		/// <summary>
		/// Plain members are searched first. A reference is only found when no plain member has
		/// that key, and null comes back when neither matches.
		/// </summary>
		public MemberBaseValueMap GetValueMember (string key)
		{
			MemberValueMap m = null;
			if (Members.TryGetValue (key, out m))
				return m;
			else {
				MemberRefMap refm = null;
				if (References.TryGetValue (key, out refm))
					return refm;
				else
					return null;
			}
		}
		
		public Type TargetType {
			get {
				return _targetType;
			}
		}

		public string DataTable {
			get {
				return _dataTable;
			}
		}

		public string[] ParentField {
			get {
				return _parentField;
			}
		}

		public ObjectMap Parent {
			get {
				return _parent;
			}
		}

		/// <summary>
		/// Created on first use, so maps with no key member still return an empty key for
		/// TargetType.
		/// </summary>
		public MemberKey Key {
			get {
				return _key ?? (_key = new MemberKey (TargetType));
			}
		}

		public ObjectDefinition Owner {
			get {
				return _owner;
			}
		}

		public int Index {
			get {
				return _index;
			}
		}

		public ObjectMap (ObjectDefinition owner, Type type, string table, int index)
		{
			_owner = owner;
			_members = new MemberValueMapCollection (this);
			_refToMany = new MemberRefManyMapCollection ();
			_refs = new MemberRefMapCollection ();
			_targetType = type;
			_dataTable = table;
			// For a type Ns.Customer in table customers, this gives "Ns.Customer@customers".
			_localId = TargetType.ToString () + "@" + DataTable;
			_hashValue = LocalId.GetHashCode ();
			_index = index;
		}
		
		public ObjectMap AddMap (string dataField, string member, bool isKey)
		{
			// [0] throws IndexOutOfRangeException when TargetType has no member with that name,
			// and takes the first match when there are several.
			MemberInfo mi = TargetType.GetMember (member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) [0];
			return AddMap (dataField, mi, isKey);
		}

		public ObjectMap AddMap (string dataField, MemberInfo mi, bool isKey)
		{
			return AddMap (dataField, mi, isKey, null, null);
		}
		
		public ObjectMap AddMap (string dataField, MemberInfo mi, bool isKey, DataConvert convert)
		{
			return AddMap (dataField, mi, isKey, convert, null);
		}
		
		public ObjectMap AddMap (string dataField, MemberInfo mi, bool isKey, DataConvert convert, object defaultValue)
		{
			// The member's index is its position in Members, taken before it is added.
			MemberValueMap map = new MemberValueMap (this, mi, dataField, _members.Count, convert, defaultValue);
			_members.Add (map);
			if (isKey)
				Key.Add (map);
			return this;
		}

		public ObjectMap AddMap (MemberInfo mi, bool isKey, ObjectMap compound)
		{
			MemberCompoundMap map = new MemberCompoundMap (this, mi, _members.Count, compound);
			_members.Add (map);
			if (isKey)
				Key.Add (map);
			return this;
		}
		
		public ObjectMap AddMap (string dataField, MemberInfo mi)
		{
			return AddMap (dataField, mi, false, null, null);
		}

		public ObjectMap AddMap (string dataField, string member)
		{
			return AddMap (dataField, member, false);
		}
		
		public ObjectMap AddRef (string member, Type reference, string dataField, string refTable, string[] refField)
		{
			MemberInfo mi = TargetType.GetMember (member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) [0];
			return AddRef (mi, reference, dataField, refTable, refField);
		}
		
		public ObjectMap AddRef (MemberInfo mi, Type reference, string dataField, string refTable, string[] refField)
		{
			ObjectDefinition rdef = ObjectDefinition.GetDef (reference);
			ObjectMap map;

			// With no table given, the first map of the referenced type is used. A named table
			// must be one of that type's maps.
			if (string.IsNullOrEmpty (refTable)) {
				map = rdef.Maps [0];
				refTable = map.DataTable;
			} else {
				if (!rdef.Maps.TryGetValue (refTable, out map))
					throw new ArgumentException ("Table " + refTable + " is not associated with " + reference.Name);
			}
			
			// By default, the reference points at the key fields of the referenced map.
			if (refField == null)
				refField = map.Key.Fields;

			MemberRefMap mm = new MemberRefMap (this, mi, dataField, reference, refTable, refField, References.Count);
			References.Add (mm);
			
			return this;
		}

		public ObjectMap AddRefToMany (string member, Type child, string childTable, string[] childField)
		{
			MemberInfo mi = TargetType.GetMember (member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) [0];
			return AddRefToMany (mi, child, childTable, childField);
		}

		public ObjectMap AddRefToMany (MemberInfo mi, Type child, string childTable, string[] childField)
		{
			ObjectDefinition cdef = ObjectDefinition.GetDef (child);
			ObjectMap map;

			if (string.IsNullOrEmpty (childTable)) {
				map = cdef.Maps [0];
				childTable = map.DataTable;
			} else {
				if (!cdef.Maps.TryGetValue (childTable, out map))
					throw new ArgumentException ("Table " + childTable + " is not associated with " + child.Name);
			}
						
			// By default, the child links back through this map's own key fields.
			if (childField == null)
				childField = Key.Fields;
			
			// Writes the link into the child's map, which Loader.Load reads to filter children by
			// the parent's key values. A later AddRefToMany to the same child map replaces it.
			map._parentField = childField;
			map._parent = this;

			MemberRefManyMap mm = new MemberRefManyMap (this, mi, child, childTable, childField, ReferenceToMany.Count);
			ReferenceToMany.Add (mm);
			
			return this;
		}

	}
}
