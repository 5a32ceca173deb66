/*
 * Wraps a property or field so callers can get, set and read its value type the same way through
 * reflection. GetAccessHelper picks the subclass from MemberInfo.MemberType and throws
 * ArgumentException for methods, events and every other member kind. Each subclass casts the
 * stored MemberInfo back to PropertyInfo or FieldInfo on every call.
 */
using System;
using System.Reflection;

namespace BririRo.Support
{
    public abstract class MemberAccesHelper
    {
        private MemberInfo _mInfo;

        public MemberAccesHelper(MemberInfo mi)
        {
            _mInfo = mi;
        }

        public MemberInfo MemberInfo
        {
            get { return _mInfo; }
        }

        public static MemberAccesHelper GetAccessHelper(MemberInfo mi) 
        {
            switch (mi.MemberType) {
                case MemberTypes.Property:
                    return new PropertyAccessHelper(mi);
                case MemberTypes.Field:
                    return new FieldAccessHelper(mi);
                default:
                    throw new ArgumentException("Only fields and properties are allowed");
            }
        }

        public abstract void SetValue(object obj, object value);

        public abstract object GetValue(object obj);
        
        public abstract Type ValueType { get; }
    }

    class PropertyAccessHelper : MemberAccesHelper
    {
        public PropertyAccessHelper(MemberInfo mi)
            : base(mi)
        {
        }

        /// <summary>
        /// Passes null index arguments, so only non-indexed properties can be set or read this way.
        /// </summary>
        public override void SetValue(object obj, object value)
        {
            ((PropertyInfo)MemberInfo).SetValue(obj, value, null);
        }

        public override object GetValue(object obj)
        {
            return ((PropertyInfo)MemberInfo).GetValue(obj, null);
        }


        /// <summary>
        /// Reports the declared property type, not the runtime type of any stored value.
        /// </summary>
        public override Type ValueType
        {
            get { return ((PropertyInfo)MemberInfo).PropertyType; }
        }
    }

    class FieldAccessHelper : MemberAccesHelper
    {
        public FieldAccessHelper(MemberInfo mi)
            : base(mi)
        {
        }

        public override void SetValue(object obj, object value)
        {
            ((FieldInfo)MemberInfo).SetValue(obj, value);
        }

        public override object GetValue(object obj)
        {
            return ((FieldInfo)MemberInfo).GetValue(obj);
        }
        
        public override Type ValueType
        {
            // Reports the field's declared type, matching what PropertyAccessHelper returns for
            // properties.
            get { return ((FieldInfo)MemberInfo).FieldType; }
        }
    }

}
