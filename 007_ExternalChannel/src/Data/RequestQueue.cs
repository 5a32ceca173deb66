using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Base channel export message
    /// </summary>
    public class ChannelExportMessageBase
    {
        /// <summary>
        /// Ids of messages generated during a synchronization
        /// </summary>
        public Guid? SynchronizeId { get; set; }

        /// <summary>
        /// Id of the process that by means of export tasks cames together all 
        /// export tasks created, these tasks will have the correponding exportProcessId filled
        /// in the task table
        /// </summary>
        public Guid ExportProcessID { get; set; }

        /// <summary>
        /// date of export
        /// </summary>
        public DateTime? ExportDateUtc { get; set; }

        /// <summary>
        /// List of data requests included in this group
        /// </summary>
        public List<Guid> DataRequestIncluded { get; set; }

        /// <summary>
        /// List of messages included in this group
        /// </summary>
        public List<ChannelMessage> MessagesIncluded { get; set; }

        /// <summary>
        /// Indicates if Availability data needs to be exported
        /// </summary>
        public bool ExportAvailability { get; set; }

        /// <summary>
        /// Indicates if Restrictions data needs to be exported
        /// </summary>
        public bool ExportRestrictions { get; set; }

        /// <summary>
        /// Indicates if Prices data needs to be exported
        /// </summary>
        public bool ExportPrices { get; set; }

        /// <summary>
        /// Availability export from date
        /// </summary>
        public DateTime? AvailabilityFrom { get; set; }

        /// <summary>
        /// Availability export to date
        /// </summary>
        public DateTime? AvailabilityTo { get; set; }

        /// <summary>
        /// Restrictions export from date
        /// </summary>
        public DateTime? RestrictionsFrom { get; set; }

        /// <summary>
        /// Restrictions export to date
        /// </summary>
        public DateTime? RestrictionsTo { get; set; }

        /// <summary>
        /// Prices export from date
        /// </summary>
        public DateTime? PricesFrom { get; set; }

        /// <summary>
        /// Prices export to date
        /// </summary>
        public DateTime? PricesTo { get; set; }

        /// <summary>
        /// Hotel to channel relation code to export
        /// </summary>
        public Guid HotelChannelRelationCode { get; set; }

        /// <summary>
        /// Each message gets its own process id and empty lists, so callers can add items without
        /// checking for null.
        /// </summary>
        public ChannelExportMessageBase()
        {
            ExportProcessID = Guid.NewGuid();
            MessagesIncluded = new List<ChannelMessage>();
            DataRequestIncluded = new List<Guid>();
        }
       
        
        public string InformedError { get; set; }
    }

    /// <summary>
    /// Channel export message
    /// </summary>
    public class ChannelExportMessage : ChannelExportMessageBase
    {
        /// <summary>
        /// Export state of the export message
        /// </summary>
        public EChannelExportState ExportState { get; set; }
    }

    /// <summary>
    /// Channel synchronization message
    /// </summary>
    public class ChannelSynchronizationMessage : ChannelExportMessageBase
    {
        /// <summary>
        /// Export state of the synchronization message
        /// </summary>
        public EChannelsynchronizationState ExportState { get; set; }
    }

    /// <summary>
    /// Channel message
    /// </summary>
    public class ChannelMessage
    {
        /// <summary>
        /// Channel message Id 
        /// </summary>
        public Guid ChannelMessageId { get; set; }

        /// <summary>
        /// Id of the process that by means of export groups cames together all export groups created, these 
        /// export groups will have the correponding exportProcessId filled in the group table
        /// </summary>
        public Guid ExportProcessID { get; set; }

        /// <summary>
        /// Message identifier
        /// </summary>
        public string MessageIdentifier { get; set; }

        /// <summary>
        /// Date of the export message sent
        /// </summary>
        public DateTime? ExportDateUtc { get; set; }

        /// <summary>
        /// Channel export state of the message
        /// </summary>
        public EChannelExportState ExportState { get; set; }
    }

    /// <summary>
    /// Channel confirmation message
    /// </summary>
    public class ChannelConfirmation
    {
        /// <summary>
        /// Channel Confirmation Id 
        /// </summary>
        public Guid ChannelConfirmationId { get; set; }

        /// <summary>
        /// Message identifier
        /// </summary>
        public string MessageIdentifier { get; set; }

        /// <summary>
        /// Date of the export confirmation message sent
        /// </summary>
        public DateTime ExportDateUtc { get; set; }

        /// <summary>
        /// Channel response to the message
        /// </summary>
        public EChannelResponse ChannelResponse { get; set; }
        
        /// <summary>
        /// Channel confirmation state of the message
        /// </summary>
        public EChannelConfirmationState ChannelConfirmationState { get; set; }

        /// <summary>
        /// Channel error, in case of wrong response
        /// </summary>
        public string ChannelError { get; set; }

        /// <summary>
        /// Indicates if the confirmation is in process
        /// </summary>
        public bool InProcess { get; set; }
    }

    /// <summary>
    /// MoveExportRequestInProcess
    /// </summary>
    public class MoveExportRequestInProcess
    {
        public Guid HotelChannelRelationCode { get; set; }
        public Guid ExportRequestId { get; set; }
        public DateTime ExportRequestCall { get; set; }
        public List<Guid>  DataRequestIncluded { get; set; }
        public Guid? SynchronizeId { get; set; }
        
        /// <summary>
        /// The list starts empty so callers can add items without a null check.
        /// </summary>
        public MoveExportRequestInProcess()
        {
            DataRequestIncluded = new List<Guid>();
        }
    }

    /// <summary>
    /// Class to a request that is being processed
    /// </summary>
    public class ExportRequestInProcess
    {
        /// <summary>
        /// Export request id
        /// </summary>
        public Guid ExportRequestId { get; set; }

        /// <summary>
        /// Export request channel id
        /// </summary>
        public Guid ExportRequestChannelId { get; set; }

        /// <summary>
        /// Hotel Channel relation
        /// </summary>
        public Guid HotelChannelRelationCode { get; set; }

        /// <summary>
        /// Request identifier
        /// </summary>
        public string PMSRequestId { get; set; }

        /// <summary>
        /// MantainHistory
        /// </summary>
        public bool MantainHistory { get; set; }

        /// <summary>
        /// SynchronizeId
        /// </summary>
        public Guid? SynchronizeId { get; set; }

        /// <summary>
        /// List by export type
        /// </summary>
        public Dictionary<EExportElementType, DataRequest> ExportRequestByType { get; set; }

        /// <summary>
        /// List of inclueded data requests for export
        /// </summary>
        public List<Guid> DataRequestIncluded { get; set; }

        /// <summary>
        /// From date
        /// </summary>
        public DateTime From { get; set; }

        /// <summary>
        /// To date
        /// </summary>
        public DateTime To { get; set; }
        /// <summary>
        /// Both collections start empty; ExportRequestByType holds at most one DataRequest per
        /// element type.
        /// </summary>
        public ExportRequestInProcess()
        {
            ExportRequestByType = new Dictionary<EExportElementType, DataRequest>();
            DataRequestIncluded = new List<Guid>();
        }
    }

    /// <summary>
    /// Data request
    /// </summary>
    public class DataRequest
    {
        /// <summary>
        /// Id of dataRequestId
        /// </summary>
        public Guid DataRequestId { get; set; }

        /// <summary>
        /// From date
        /// </summary>
        public DateTime From { get; set; }

        /// <summary>
        /// To date
        /// </summary>
        public DateTime To { get; set; }

        /// <summary>
        /// PMS data list bounded
        /// </summary>
        public Dictionary<string, PMSData> PMSDataList { get; set; }
    }
}
