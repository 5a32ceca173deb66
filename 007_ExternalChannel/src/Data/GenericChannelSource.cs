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
    /// One booking source defined by a channel, read from twnh_cori.
    /// </summary>
    public class GenericChannelSource : DatabaseObject
    {
        /// <summary>
        /// Constructor for a GenericChannelSource
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sourceCode"></param>
        /// <param name="sourceDescription"></param>
        /// <param name="channelType"></param>
        public GenericChannelSource(Guid id, string sourceCode, string sourceDescription, 
                                            EChannelType channelType)
        {
            this.Id = id;
            this.SourceCode = sourceCode;
            this.SourceDescription = sourceDescription;
            this.ChannelType = channelType;
        }


        /// <summary>
        /// Id del GenericChannelSource.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Codigo del origen de la reserva dado por el canal.
        /// </summary>
        public string SourceCode { get; set; }

        /// <summary>
        /// Descripcion del origen de la reserva.
        /// </summary>
        public string SourceDescription { get; set; }

        /// <summary>
        /// Canal al que aplica este GenericChannelSource (Cubilis, SynXis, etc).
        /// </summary>
        public EChannelType ChannelType { get; set; }


        /// <summary>
        /// Gets all GenericChannelSource of a channel.
        /// </summary>
        /// <param name="channelType">Channel where we must search the GenericChannelSource.</param>
        /// <returns>List of GenericChannelSource of a  channel.</returns>
        public static List<GenericChannelSource> GetAllByChannelType(EChannelType channelType)
        {
            // Results are sorted by source name, unlike the other channel code lists. The indexes
            // below follow this column order: pk, channel, code, name.
            string query = "select CORI_PK, ECHN_CODE, CORI_CODE, CORI_NAME from twnh_cori where echn_code = :echn_code order by cori_name";
            List<GenericChannelSource> ret = new List<GenericChannelSource>();

            using (Session.DoOpen())
                try
                {
                    // The channel enum is bound as an int to match the numeric echn_code column.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int) channelType)))
                    {
                        // Column 0 holds raw GUID bytes. Null code or name values become null
                        // strings.
                        ret.Add(new GenericChannelSource(new Guid((byte[]) reader.GetValue(0)),
                            reader.GetValue(2) == DBNull.Value ? null : reader.GetString(2),
                            reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                            (EChannelType) reader.GetDecimal(1)));
                    }
                }
                catch (Exception ex)
                {
                    // Any error empties the list, so callers see no sources rather than a partial
                    // set.
                    ret.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
