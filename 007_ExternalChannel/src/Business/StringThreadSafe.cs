/*
 * A List of strings whose three Safe methods write under one private lock. Inherited List members
 * take no lock.
 */
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class StringThreadSafe : List<string>
    {
        private object _syncObj = new object();

        public void AddRangeSafe(IEnumerable<string> items)
        {
            lock (_syncObj)
            {
                this.AddRange(items);
            }
        }

        public void AddSafe(string item)
        {
            lock (_syncObj)
            {
                this.Add(item);
            }
        }

        public void AssignSafe(IEnumerable<string> items)
        {
            lock (_syncObj)
            {
                // Clear and AddRange share one lock, so other Safe writers never see the emptied
                // list.
                this.Clear();
                this.AddRange(items);
            }
        }
    }
}
