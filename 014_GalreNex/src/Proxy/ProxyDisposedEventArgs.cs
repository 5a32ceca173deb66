/*
 * Event data holding the communication object that was disposed; the private setter fixes it at
 * construction.
 */
using System;
using System.ServiceModel;

namespace GalreNex.Proxy
{
    public class ProxyDisposedEventArgs<T> : EventArgs where T : ICommunicationObject
    {
        public ProxyDisposedEventArgs(T proxy)
        {
            Proxy = proxy;
        }

        public T Proxy { get; private set; }
    }
}
