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
    /// One row of the channel's service codes, read from TWNH_CHSV and filtered by channel.
    /// </summary>
    public class GenericChannelService : DatabaseObject
    {
        /// <summary>
        /// Constructor for a GenericChannelService.
        /// </summary>
        /// <param name="id">Id of the GenericChannelService.</param>
        /// <param name="serviceCode"></param>
        /// <param name="serviceDescription"></param>
        /// <param name="channelType">Channel of this GenericChannelService (Cubilis, SynXis, etc.).</param>
        public GenericChannelService(Guid id, string serviceCode, string serviceDescription, 
                                        EChannelType channelType)
        {
            this.Id = id;
            this.ServiceCode = serviceCode;
            this.ServiceDescription = serviceDescription;
            this.ChannelType = channelType;
        }


        /// <summary>
        /// Id del GenericChannelService.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Codigo del servicio dependiendo del canal
        /// </summary>
        public string ServiceCode { get; set; }

        /// <summary>
        /// Descripción del servicio
        /// </summary>
        public string ServiceDescription { get; set; }

        /// <summary>
        /// Canal al que aplica este GenericChannelService (Cubilis, SynXis, etc).
        /// </summary>
        public EChannelType ChannelType { get; set; }


        /// <summary>
        /// Gets all GenericChannelService of a channel.
        /// </summary>
        /// <param name="channelType">Channel where we must search the GenericChannelService.</param>
        /// <returns>List of GenericChannelService of a  channel.</returns>
        public static List<GenericChannelService> GetAllByChannelType(EChannelType channelType)
        {
            // The reader indexes below depend on this column order: id, channel, code,
            // description.
            string query = "select CHSV_ID, ECHN_CODE, ECHN_ECSV, ECHN_SVNA from TWNH_CHSV where echn_code = :echn_code";
            List<GenericChannelService> ret = new List<GenericChannelService>();

            using (Session.DoOpen())
                try
                {
                    // The channel enum is bound as an int to match the numeric echn_code column.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int) channelType)))
                    {
                        // The id is built from the raw bytes of column 0. Null text columns become
                        // null strings. The channel decimal is cast back to the enum.
                        ret.Add(new GenericChannelService(new Guid((byte[]) reader.GetValue(0)),
                            reader.GetValue(2) == DBNull.Value ? null : reader.GetString(2),
                            reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                            (EChannelType) reader.GetDecimal(1)));
                    }
                }
                catch (Exception ex)
                {
                    // A failure returns an empty list instead of a partial one, and the exception
                    // is only logged, never rethrown.
                    ret.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
