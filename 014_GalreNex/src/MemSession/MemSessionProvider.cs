/*
 * A process-wide in-memory store that hands out a new Guid for each stored object and drops
 * entries left untouched longer than their timeout in seconds. Add stamps an expiry of now plus
 * the timeout, and each GetValue that finds the entry pushes the expiry forward again. The static
 * constructor starts a 3-second timer whose handler, run through _globalTimerContext.SyncRun,
 * snapshots the entries and removes the expired ones. Each access to the dictionary is guarded by
 * lock on _items.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace GalreNex.MemSession
{
    public class MemSessionProvider
    {
        private class SessionItem
        {
            int _timeout;
            long _longTimeout;

            public Guid Id { get; set; }

            public long Expires { get; set; }

            /// <summary>
            /// The setter also caches the timeout in ticks, so 1200 seconds becomes 12,000,000,000
            /// ticks.
            /// </summary>
            public int Timeout
            {
                get { return _timeout; }
                set
                {
                    _timeout = value;
                    _longTimeout = TimeSpan.FromSeconds(_timeout).Ticks;
                }
            }

            public object Value { get; set; }

            /// <summary>
            /// Expiry is local time now plus Timeout seconds, so a timeout of zero or less leaves
            /// the item dead at the next sweep.
            /// </summary>
            public void Renew()
            {
                DateTime x = DateTime.Now;
                x = x.AddSeconds(_timeout);
                Expires = x.Ticks;
            }

            public bool IsAlive(DateTime controlTime)
            {
                return IsAlive(controlTime.Ticks);
            }

            /// <summary>
            /// The comparison is strict, so an item whose expiry equals the control time counts as
            /// expired.
            /// </summary>
            public bool IsAlive(long controlTime)
            {
                return Expires > controlTime;
            }
        }

        /// <summary>
        /// The timeout in seconds for the one-argument Add; the static constructor sets it to 1200,
        /// which is 20 minutes.
        /// </summary>
        public static int DefaultTimeout { get; set; }

        static Dictionary<Guid, SessionItem> _items = new Dictionary<Guid, SessionItem>();

        static System.Timers.Timer _timer = null;
        static SyncContext _globalTimerContext = new SyncContext();

        public static Guid Add(object value)
        { return Add(value, DefaultTimeout); }

        public static Guid Add(object value, int timeout)
        {
            SessionItem item = new SessionItem
                {
                    Id = Guid.NewGuid(),
                    Value = value,
                    Timeout = timeout,
                };

            // Renewing before insertion means the entry is never visible without an expiry.
            item.Renew();

            lock (_items)
            {
                _items[item.Id] = item;
            }

            return item.Id;
        }

        /// <summary>
        /// A missing id and a stored null both return null. Renew runs outside the lock, on the
        /// item reference already fetched.
        /// </summary>
        public static object GetValue(Guid id)
        {
            SessionItem item = null;
            lock (_items)
            {
                _items.TryGetValue(id, out item);
            }

            if (item != null)
            {
                item.Renew();
                return item.Value;
            }
            return null;
        }

        /// <summary>
        /// This also returns null when the stored value is not a T.
        /// </summary>
        public static T Get<T>(Guid id) where T : class
        { return GetValue(id) as T; }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public static void Remove(Guid id)
        {
            lock (_items)
            {
                _items.Remove(id);
            }
        }

        static MemSessionProvider()
        {
            DefaultTimeout = 1200;
            _timer = new System.Timers.Timer(3000);
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
            _timer.AutoReset = true;
            _timer.Start();
        }

        /// <summary>
        /// Copying the values under the lock lets the check loop run without holding it, while
        /// Remove takes the lock again for each expired item. Exceptions are swallowed, so one
        /// failing sweep does not stop later ones.
        /// </summary>
        static void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _globalTimerContext.SyncRun(new SyncContext.SyncMethod(
                delegate()
                {
                    try
                    {
                        SessionItem[] items = null;
                        lock (_items)
                        {
                            if (_items.Count == 0)
                                return;
                            items = _items.Values.ToArray();
                        }
                        DateTime dt = DateTime.Now;
                        foreach (SessionItem item in items)
                        {
                            if (!item.IsAlive(dt))
                                Remove(item.Id);
                        }
                    }
                    catch 
                    { }

                    _timer.Start(); 
                }
           ));
           
        }
    }
}
