/*
 * Forwards reset requests to any subscribers and stamps each modification with DateTime.Now ticks,
 * which callers read through LastModificationFlag.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace GalreNex.Process
{
    public delegate void RequestReset();

    public class ProcessExecutive : IProcessExecutive
    {
        public event RequestReset OnRequestReset = null;

        public void RequestProcessReset()
        {
            if (OnRequestReset != null)
                OnRequestReset();
        }

        private long _lastModification = 0;

        public long LastModificationFlag => _lastModification;

        /// <summary>
        /// This is an explicit implementation, so it can only be called through an
        /// IProcessExecutive reference.
        /// </summary>
        void IProcessExecutive.NotifyModification() => _lastModification = DateTime.Now.Ticks;

    }
}
