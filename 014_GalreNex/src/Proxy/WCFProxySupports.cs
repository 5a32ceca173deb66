/*
 * Wrappers that let a WCF communication object be used in a using block. Dispose closes the
 * channel when it is healthy, and aborts it when it is faulted or when Close throws. ProxySupport
 * casts from ICommunicationObject, ProxySupport<T> keeps the typed object and raises Disposed, and
 * the Proxy extension methods create either wrapper from a client.
 */
using System;
using System.ServiceModel;

namespace GalreNex.Proxy
{
    public class ProxySupport : IDisposable
    {
        protected ICommunicationObject _proxy;

        public ProxySupport(ICommunicationObject proxy)
        {
            _proxy = proxy;
        }

        /// <summary>
        /// Clearing the field makes a later Dispose skip all of its work.
        /// </summary>
        public void Abort()
        {
            _proxy.Abort();
            _proxy = null;
        }

        public bool Faulted
        { get { return _proxy.State == CommunicationState.Faulted; } }

        public bool Ready
        { get { return _proxy.State == CommunicationState.Opened; } }
        
        /// <summary>
        /// A faulted channel cannot be closed normally, so Abort is used instead. The catch also
        /// aborts when Close fails, for example on a timeout or a communication error.
        /// </summary>
        public virtual void Dispose()
        {
            if (_proxy != null)
            {
                try
                {
                    if (!Faulted)
                        _proxy.Close();
                    else
                        _proxy.Abort();
                }
                catch
                {
                    _proxy.Abort();
                }
            }
        }

    }

    /// <summary>
    /// Encapsula um proxy para WCF, implementando os métodos do
    /// IDisposable para utilização em bloco using
    /// </summary>
    public class WsProxySupport<T> : ProxySupport
    {
        /// <summary>
        /// Encapsula um proxy para WCF, implementando os métodos do
        /// IDisposable para utilização em bloco using
        /// </summary>
        public WsProxySupport(T proxy)
            : base((ICommunicationObject)proxy)
        { }

        /// <summary>
        /// Proxy para o WCF. Utilize-o para chamar o método do
        /// WebService.
        /// Exemplo:
        ///  using (new ProxySupport(proxy))
        ///  {
        ///      proxy.Call.MeuMetodo();
        /// }
        /// </summary>
        public T Call
        { get { return (T)_proxy;  } }

    }

    /// <summary>
    /// The constraint lets T be used directly as an ICommunicationObject without the cast the
    /// non-generic wrapper needs.
    /// </summary>
    public class ProxySupport<T> : IDisposable where T : class, ICommunicationObject
    {
        private T _proxy;

        public ProxySupport(T proxy)
        { _proxy = proxy; }

        public void Abort()
        {
            _proxy.Abort();
            _proxy = null;
        }

        /// <summary>
        /// Raised from Dispose once the close or abort attempt is over, carrying the wrapped proxy.
        /// It is not raised after Abort, because the field is then null.
        /// </summary>
        public event EventHandler<ProxyDisposedEventArgs<T>> Disposed; 

        public T Call
        { get { return _proxy;  } }

        public bool Faulted
        { get { return _proxy.State == CommunicationState.Faulted; } }

        public bool Ready
        { get { return _proxy.State == CommunicationState.Opened; } }

        public void Dispose()
        {
            if (_proxy != null)
            {
                try
                {
                    if (!Faulted)
                        _proxy.Close();
                    else
                        _proxy.Abort();
                }
                catch
                {
                    _proxy.Abort();
                }
                finally
                {
                    // Because this sits in finally, subscribers are notified even when the Abort
                    // in the catch throws.
                    if (Disposed != null)
                        Disposed(this, new ProxyDisposedEventArgs<T>(_proxy));
                }
            }
        }
    }

    /// <summary>
    /// NewProxy checks at compile time that the client is an ICommunicationObject. WsProxy accepts
    /// any T, and the cast in the WsProxySupport constructor throws InvalidCastException at run
    /// time if the client does not implement it.
    /// </summary>
    public static class Proxy
    {
        public static ProxySupport<T> NewProxy<T>(this T client) where T : class, ICommunicationObject
        { return new ProxySupport<T>(client);  }

        public static WsProxySupport<T> WsProxy<T>(this T client)
        { return new WsProxySupport<T>(client); }
    }


}
