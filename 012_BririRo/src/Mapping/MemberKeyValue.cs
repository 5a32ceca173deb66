using System;
using System.Linq;
using System.Text;

namespace BririRo.Mapping
{
	/// <summary>
	/// Key values plus the key definition they belong to.
	/// </summary>
	public class MemberKeyValue
	{
		public readonly MemberKey Owner;
		public object[] Values;
		private int? _hashValue = null;

		/// <summary>
		/// Base constructor
		/// </summary>
		/// <param name="owner">Owner key</param>
		internal MemberKeyValue(MemberKey owner)
		{
			Owner = owner;
		}

		/// <summary>
		/// For XML constructor
		/// </summary>
		public MemberKeyValue()
		{
		}

		public MemberKeyValue(object[] values)
		{
			Values = values;
		}

		/// <summary>
		/// Return the values converting them to DB
		/// </summary>
		/// <returns></returns>
		public MemberKeyValue GetValuesToDB()
		{
			object[] dbValues = new object[Owner.Count];
			for (int i = 0; i < Owner.Count; i++)
			{
				// Each value goes through the converter of the key member at the same position, so
				// Values must be at least Owner.Count long.
				dbValues[i] = Owner[i].Convert.ToDB(Values[i]);
			}
			return new MemberKeyValue(dbValues);
		}

		public override int GetHashCode()
		{

			// The hash is cached on first use; changing Values afterwards leaves it stale.
			if (!_hashValue.HasValue)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(Owner.Type.GetHashCode());
				foreach (object val in Values)
				{
					// Any null value returns 0 without caching, so such keys all share hash 0 and
					// never compare equal.
					if (val == null) return 0;
					else sb.Append(val.GetHashCode());
				}
				_hashValue = sb.ToString().GetHashCode();
			}
			return _hashValue.Value;
		}

		/// <summary>
		/// Equality compares the cached hashes first, then the owner type and each value.
		/// </summary>
		public override bool Equals(object obj)
		{
			MemberKeyValue other = obj as MemberKeyValue;
			if (other != null && Values.Length == other.Values.Length)
			{
				if (!other._hashValue.HasValue) other.GetHashCode();
				if (!_hashValue.HasValue) GetHashCode();
				if (_hashValue.HasValue && other._hashValue.HasValue)
					return _hashValue.Value.Equals(other._hashValue.Value)
						&& object.Equals(Owner.Type, other.Owner.Type)
						&& Values.SequenceEqual(other.Values);
			}
			return false;
		}
	}
	
}
