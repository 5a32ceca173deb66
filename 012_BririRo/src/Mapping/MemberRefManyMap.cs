/*
 * Describes a one-to-many member: the child type, an optional child table and the child fields
 * that point back, stored by the constructor and exposed as Child and FieldOnChild.
 */
using System;
using System.Reflection;

namespace BririRo.Mapping
{
	public class MemberRefManyMap : MemberMap
	{
		private Type _childDefinition;
		private string _tableOnChild;
		private string[] _fieldOnChild;

		public MemberRefManyMap(ObjectMap owner, MemberInfo info, Type child, string tableOnChild, string[] fieldOnChild, int index)
			: base(owner, info, index)
		{
			_childDefinition = child;
			_tableOnChild = tableOnChild;
			_fieldOnChild = fieldOnChild;			
		}

		public Type Child
		{
			get { return _childDefinition; }
		}
		public string[] FieldOnChild
		{
			get { return _fieldOnChild; }
		}
	}
}
