/*
 * Records a communication failure for a hotel-channel relation as a row in TWNH_COER.
 * ChannelComunicationError carries the values, and InsertChannelComunicationError writes them
 * inside its own transaction. It commits on success; on failure it logs and rolls back without
 * throwing, so the caller cannot tell whether the row was written.
 */
using System;
using System.Data.SqlClient;

using CommonTraceLog;


using DataObjects;


namespace ExternalChannel.Data
{
    public class ChannelComunicationError
    {
        public Guid ChannelErrorId { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public ECommunicationType CommunicationType { get; set; }
        /// <summary>
        /// Date is carried on the object, but the insert below does not write it.
        /// </summary>
        public DateTime? Date { get; set; }
        public String Information { get; set; }

        public ChannelComunicationError(Guid channelErrorId,
                                    Guid hotelChannelRelationCode,
                                    ECommunicationType communicationType,
                                    DateTime? date,
                                    string information)
        {
            this.ChannelErrorId = channelErrorId;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.CommunicationType = communicationType;
            this.Date = date;
            this.Information = information;
        }
    }

    public class ManageChannelComunicationErrors : DatabaseObject
    {
        public void InsertChannelComunicationError(ChannelComunicationError channelError)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    const string QUERY = "insert into TWNH_COER (COER_ID, ECHH_ID, COER_TYPE, COER_INFO) " +
                                " values(:COER_ID, :ECHH_ID, :COER_TYPE, :COER_INFO)";

                    // Both Guids are sent as 16-byte arrays, the same form the readers in this
                    // namespace turn back into Guids with new Guid(byte[]). CommunicationType is
                    // passed as the enum value with no cast.
                    Session.ExecuteCommand(QUERY, ParameterCollection.Set("COER_ID", channelError.ChannelErrorId.ToByteArray())
                                                                     .Add("ECHH_ID", channelError.HotelChannelRelationCode.ToByteArray())
                                                                     .Add("COER_TYPE", channelError.CommunicationType)
                                                                     .Add("COER_INFO", channelError.Information));
                	Session.Commit();
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Error writing on TWNH_COER: ", ex);
                    // The transaction opened above is undone and the exception is swallowed.
                    Session.Rollback();
                }

            }

        }
    }
}
