/*
 * GenerateProxy wraps a DataProxy for a type and key and hands out its transparent proxy. Until a
 * real object is attached, a call to a key getter is answered from the stored key values, and
 * GetType returns the proxied type, neither of them touching the database. Any other call first
 * loads the object through Session.GetObject. After an object is attached, either that way or
 * through RealObject from outside, every call is forwarded to it.
 */
using System;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting;

namespace BririRo.Mapping
{
	public static class Proxies
	{
		public static object GenerateProxy (Type typ, MemberKeyValue key, Session session)
		{
			DataProxy proxy = new DataProxy (typ, key, session);
			return proxy.GetTransparentProxy ();
		}
	}

	/// <summary>
	/// Class used to generate proxies of objects.
	/// </summary>
	public class DataProxy : RealProxy
	{
		private MemberKeyValue _objKey;
		/// <summary>
		/// Held as MarshalByRefObject because RemotingServices.ExecuteMessage forwards calls to
		/// such objects.
		/// </summary>
		private MarshalByRefObject _objRef;
		private string[] _memberName;

		public MarshalByRefObject RealObject {
			get {
				return _objRef;
			}
			set {
				_objRef = value;
			}
		}
		
		public MemberKeyValue ObjectKey {
			get {
				return _objKey;
			}
		}

		public Session Session {
			get;
			set;
		}

		public DataProxy (Type type, MemberKeyValue key, Session session):base (type)
		{
			_objKey = key;
			Session = session;
		}

		/// <Summary>
		/// Overrides the Invoke method of RealProxy. This is where the 
		/// realization of the object happens.
		/// </Summary>
		public override IMessage Invoke (IMessage msg)
		{
			IMethodCallMessage callmsg = (IMethodCallMessage)msg;
			IMethodReturnMessage retmsg;
			
			if (_objRef == null) {
				// The getter's index selects the key value to return. For example, the getter of
				// the second key member returns Values[1].
				int index = _objKey.Owner.IndexOfGetter (callmsg.MethodName);
				if (index != -1) {
					ReturnMessage gm = new ReturnMessage (_objKey.Values [index], new object [] { }, 0, callmsg.LogicalCallContext, callmsg);
					return gm;
				} else if (callmsg.MethodName == "GetType") {
					ReturnMessage gt = new ReturnMessage (GetProxiedType (), new object[]{ }, 0, callmsg.LogicalCallContext, callmsg);
					return gt;
				} else if (Session != null)
					_objRef = (MarshalByRefObject)Session.GetObject (this.GetProxiedType (), _objKey);
			}

			retmsg = RemotingServices.ExecuteMessage (this._objRef, callmsg);
			return retmsg;
		}
		
	}
}
