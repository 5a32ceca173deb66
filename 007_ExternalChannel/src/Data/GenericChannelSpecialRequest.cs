using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DataObjects;
using CommonTraceLog;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// One special request code of a channel, read from TWNH_CHSR.
    /// </summary>
    public class GenericChannelSpecialRequest : DatabaseObject
    {
        /// <summary>
        ///  Constructor for a GenericChannelSpecialRequest 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="specialRequestCode"></param>
        /// <param name="specialRequestDescription"></param>
        /// <param name="channelType"></param>
        public GenericChannelSpecialRequest(Guid id, string specialRequestCode, string specialRequestDescription, EChannelType channelType)
        {
            this.Id = id;
            this.SpecialRequestCode = specialRequestCode;
            this.SpecialRequestDescription = specialRequestDescription;
            this.ChannelType = channelType;
        }


        /// <summary>
        /// Id del GenericChannelSpecialRequest.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Codigo del SpecialRequest dependiendo del canal
        /// </summary>
        public string SpecialRequestCode { get; set; }

        /// <summary>
        /// Descripción del SpecialRequest
        /// </summary>
        public string SpecialRequestDescription { get; set; }

        /// <summary>
        /// Canal al que aplica este GenericChannelSpecialRequest (Cubilis, SynXis, etc).
        /// </summary>
        public EChannelType ChannelType { get; set; }


        /// <summary>
        /// Gets all GenericChannelSpecialRequest of a channel.
        /// </summary>
        /// <param name="channelType">Channel where we must search the GenericChannelSpecialRequest.</param>
        /// <returns>List of GenericChannelSpecialRequest of a  channel.</returns>
        public static List<GenericChannelSpecialRequest> GetAllByChannelType(EChannelType channelType)
        {
            // The reader indexes below depend on this column order: id, channel, code,
            // description.
            string query = "select CHSR_ID, ECHN_CODE, ECHN_ECSR, ECHN_SRNA from TWNH_CHSR where echn_code = :echn_code";
            List<GenericChannelSpecialRequest> ret = new List<GenericChannelSpecialRequest>();

            using (Session.DoOpen())
                try
                {
                    // The channel enum is bound as an int to match the numeric echn_code column.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int) channelType)))
                    {
                        // Column 0 holds raw GUID bytes. Null text columns become null strings.
                        // The channel decimal is cast back to the enum.
                        ret.Add(new GenericChannelSpecialRequest(new Guid((byte[]) reader.GetValue(0)),
                            reader.GetValue(2) == DBNull.Value ? null : reader.GetString(2),
                            reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                            (EChannelType) reader.GetDecimal(1)));
                    }
                }
                catch (Exception ex)
                {
                    // Any error returns an empty list, and the exception is only logged.
                    ret.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
