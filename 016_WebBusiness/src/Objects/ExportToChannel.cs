/*
 * Data object for one export request line, one instance per row, filled through
 * Session.GetFromRecord by ExportToChannelCollection.LoadBySerchCriteria. It carries the request
 * and line ids, the interval, state and timestamps, plus group, hotel and channel names for
 * display.
 */
using System;
using BririRo;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    public class ExportToChannel : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public Guid RequestId { get; set; }
        public DateTime RequestDate { get; set; }
        public decimal ExportSource { get; set; }
        public decimal RequestType { get; set; }
        public DateTime IntervalFrom { get; set; }
        public DateTime IntervalTo { get; set; }
        public Guid RequestLineId { get; set; }
        public decimal RequestState { get; set; }
        /// <summary>
        /// The only nullable date here, so it can be left empty, while RequestDone always holds a
        /// DateTime value.
        /// </summary>
        public DateTime? RequestOnGoing { get; set; }
        public DateTime RequestDone { get; set; }
        public Guid SyncId { get; set; }
        public string PMSPackage { get; set; }

        public string GroupName { get; set; }
        public EChannelType ChannelType { get; set; }
        public string HotelChannelDescription { get; set; }


        public string HotelName { get; set; }
    }
}
