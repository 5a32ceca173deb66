/*
 * Models an export request and the time windows it covers. ExportRequest carries request-level
 * codes, dates and a status, and owns a list of RequestElement entries, each pairing an element
 * type with a From to To range.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Data
{
    public class RequestElement
    {
        public EExportElementType Type { get; set; }

        public DateTime From { get; set; }

        /// <summary>
        /// No check ties To to From here, so a range is stored as given.
        /// </summary>
        public DateTime To { get; set; }
    }

    public class ExportRequest
    {

        public Guid HotelChannelRelationCode { get; set; }

        public Guid ExportRequestCode { get; set; }

        public DateTime NHRequestDate { get; set; }

        public DateTime? RequestDone { get; set; }

        public DateTime? RequestDoing { get; set; }

        public EExportRequestStatus RequestStatus { get; set; }

        /// <summary>
        /// The constructor starts this as an empty list, so callers can add elements at once
        /// without a null check; the public setter can still replace it.
        /// </summary>
        public List<RequestElement> RequestElements { get; set; }

        public ExportRequest(Guid exportRequestCode,
          Guid hotelChannelRelationCode,
          DateTime nhRequestDate,
          DateTime? requestDone,
          DateTime? requestDoing,
          EExportRequestStatus requestStatus)
        {
            this.ExportRequestCode = exportRequestCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.NHRequestDate = nhRequestDate;
            this.RequestDone = requestDone;
            this.RequestDoing = requestDoing;
            this.RequestStatus = requestStatus;
            // Created here rather than taken as an argument, so a new request never starts with a
            // null element list.
            this.RequestElements = new List<RequestElement>();
        }

    }
}
