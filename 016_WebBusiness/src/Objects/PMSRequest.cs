/*
 * Declares two types. PMSRequestActivityExtraLists holds seven untyped IEnumerable list properties
 * on top of ActivityExtraListsBase. PMSRequest is the row object that
 * PMSRequestCollection.LoadBySerchCriteria fills from V_EXPORTREQUESTS through
 * Session.GetFromRecord. PMSRequest carries the channel, request, line and sync ids, the request
 * interval, the state and its timestamps, the PMS package, and group, hotel and channel names for
 * display.
 */
using System;
using ExternalChannelsCommon;
using BririRo;

namespace WebBusiness.Objects
{
    /// <summary>
    /// None of the list properties is assigned in this class, so each stays null until a caller
    /// sets it.
    /// </summary>
    public class PMSRequestActivityExtraLists : ActivityExtraListsBase
    {
        public System.Collections.IEnumerable PMSRequestChannelTypesList { get; set; }

        public System.Collections.IEnumerable ExportChannelTypesList { get; set; }

        public System.Collections.IEnumerable ClassifiersChannelTypesList { get; set; }

        public System.Collections.IEnumerable RoomTypeList { get; set; }

        public System.Collections.IEnumerable EntityList { get; set; }

        public System.Collections.IEnumerable RateList { get; set; }

        public System.Collections.IEnumerable PackageList { get; set; }

        public PMSRequestActivityExtraLists()
        {
            var lstStates = new System.Collections.Generic.List<ExternalChannelsCommon.DropDownElement>();
            var lstTypes = new System.Collections.Generic.List<ExternalChannelsCommon.DropDownElement>();
            var lstOrigenes = new System.Collections.Generic.List<ExternalChannelsCommon.DropDownElement>();
            var lstPackages = new System.Collections.Generic.List<ExternalChannelsCommon.DropDownElement>();
            var lstRatePlans = new System.Collections.Generic.List<ExternalChannelsCommon.DropDownElement>();
            var lstRoomTypes = new System.Collections.Generic.List<ExternalChannelsCommon.DropDownElement>();
        }
    }
    /// <summary>
    /// One instance per row of the PMSRequestCollection query. Its RequestLineId is the kind of id
    /// that PMSRequestElementCollection loads elements by.
    /// </summary>
    public class PMSRequest : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public Guid RequestId { get; set; }
        public DateTime RequestDate { get; set; }
        /// <summary>
        /// ExportSource, RequestType and RequestState are decimal codes held as plain numbers, not
        /// as enums.
        /// </summary>
        public decimal ExportSource { get; set; }
        public decimal RequestType { get; set; }
        public DateTime IntervalFrom { get; set; }
        public DateTime IntervalTo { get; set; }
        public Guid RequestLineId { get; set; }
        public decimal RequestState { get; set; }
        /// <summary>
        /// The only nullable date here, so it can be left empty, while RequestDone always holds a
        /// value.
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
