/*
 * A List of string pairs whose three Safe methods write under one private lock. Reads and the
 * inherited List members take no lock.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class StringTupleThreadSafe : List<Tuple<string, string>>
    {
        private object _syncObj = new object();

        public void AddRangeSafe(IEnumerable<Tuple<string, string>> items)
        {
            lock (_syncObj)
            {
                this.AddRange(items);
            }
        }

        public void AddSafe(Tuple<string, string> item)
        {
            lock (_syncObj)
            {
                this.Add(item);
            }
        }

        public void AssignSafe(IEnumerable<Tuple<string, string>> items)
        {
            lock (_syncObj)
            {
                // Clear and AddRange run under one lock, so no other Safe call can run between
                // them.
                this.Clear();
                this.AddRange(items);
            }
        }
    }
}
