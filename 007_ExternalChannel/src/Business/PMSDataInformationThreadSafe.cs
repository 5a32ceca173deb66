/*
 * A List of PMSDataInfo whose three Safe methods write under one private lock. Reads and the
 * inherited List members take no lock.
 */
using ExternalChannel.Data;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class PMSDataInformationThreadSafe : List<PMSDataInfo>
    {
        private object _syncObj = new object();

        public void AddRangeSafe(IEnumerable<PMSDataInfo> items)
        {
            lock (_syncObj)
            {
                this.AddRange(items);
            }
        }

        public void AddSafe(PMSDataInfo item)
        {
            lock (_syncObj)
            {
                this.Add(item);
            }
        }

        public void AssignSafe(IEnumerable<PMSDataInfo> items)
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
