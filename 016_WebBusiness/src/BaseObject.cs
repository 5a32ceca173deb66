/*
 * Base for persisted objects, identified by a Guid that is created on the first read of Id, so
 * IsNew stays true only until then.
 */
using System;
using GalreNex;

namespace WebBusiness
{
    public class BaseObject : MarshalByRefObject
    {
        Guid _id;

        public Guid Id
        {
            // ToString and IsNew read _id directly, so they never assign an Id.
            get { return (_id == Guid.Empty) ? _id = Guid.NewGuid() : _id; }
            set { _id = value; }
        }

        public bool IsNew { get { return _id == Guid.Empty; } }
        public override string ToString() { return DataShowHelper.ToDbString(_id); }

        /// <summary>
        /// Returning null gives a remoted instance no lease timeout.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }
        /// <summary>
        /// Compares the stored Ids; a new object is equal only to itself.
        /// </summary>
        public override bool Equals(Object obj) { BaseObject other = obj as BaseObject; return (other != null) ? (ReferenceEquals(this, other) || (_id != Guid.Empty && other._id.Equals(_id))) : false; }
        public override int GetHashCode() { return _id.GetHashCode(); }
    }
}
