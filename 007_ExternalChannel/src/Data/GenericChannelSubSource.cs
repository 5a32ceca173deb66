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
    /// One sub-source row joined to its parent source. It has no channel property, because the
    /// channel is used only as the filter.
    /// </summary>
    public class GenericChannelSubSource : DatabaseObject
    {
        /// <summary>
        /// Constructor for a GenericChannelSubSource
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sourceId"></param>
        /// <param name="sourceCode"></param>
        /// <param name="subSourceCode"></param>
        /// <param name="subSourceDescription"></param>
        /// <param name="subSourceId"></param>
        public GenericChannelSubSource(Guid id, Guid sourceId, string sourceCode, string subSourceCode,
                                        string subSourceDescription, long? subSourceId)
        {
            this.Id = id;
            this.SourceId = sourceId;
            this.SourceCode = sourceCode;
            this.SubSourceCode = subSourceCode;
            this.SubSourceDescription = subSourceDescription;
            this.SubSourceId = subSourceId;
        }


        /// <summary>
        /// Id del GenericChannelSubSource.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Id del origen de la reserva.
        /// </summary>
        public Guid SourceId { get; set; }

        /// <summary>
        /// Codigo del origen de la reserva dado por el canal.
        /// </summary>
        public string SourceCode { get; set; }

        /// <summary>
        /// Codigo del subOrigen de la reserva dado por el canal.
        /// </summary>
        public string SubSourceCode { get; set; }

        /// <summary>
        /// Descripcion del subOrigen de la reserva.
        /// </summary>
        public string SubSourceDescription { get; set; }

        /// <summary>
        /// Id del subOrigen de la reserva
        /// </summary>
        public long? SubSourceId { get; set; }
        

        /// <summary>
        /// Gets all GenericChannelSubSource of a channel.
        /// </summary>
        /// <param name="channelType">Channel where we must search the GenericChannelSubSource.</param>
        /// <returns>List of GenericChannelSubSource of a  channel.</returns>
        public static List<GenericChannelSubSource> GetAllByChannelType(EChannelType channelType)
        {
            // The join limits sub-sources to those whose parent source belongs to the channel. The
            // source code comes last, at index 5.
            string query = @"select SCHN_PK, cori.CORI_PK, SCHN_CODE, SCHN_NAME, SCHN_ID, CORI_CODE from twnh_schn schn, twnh_cori cori 
where cori.cori_pk = schn.cori_pk
and cori.echn_code = :echn_code";
            List<GenericChannelSubSource> ret = new List<GenericChannelSubSource>();

            using (Session.DoOpen())
                try
                {
                    // The channel enum is bound as an int to match the numeric cori.echn_code
                    // column.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int)channelType)))
                    {
                        // The argument order differs from the column order: index 5, the source
                        // code, goes before indexes 2 and 3. A null SCHN_ID becomes a null long?,
                        // and a numeric value is truncated from decimal to long.
                        ret.Add(new GenericChannelSubSource(new Guid((byte[])reader.GetValue(0)),
                            new Guid((byte[])reader.GetValue(1)),
                            reader.GetValue(5) == DBNull.Value ? null : reader.GetString(5),
                            reader.GetValue(2) == DBNull.Value ? null : reader.GetString(2),
                            reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                            reader.GetValue(4) != DBNull.Value ? (long)reader.GetDecimal(4) : (long?)null));
                    }
                }
                catch (Exception ex)
                {
                    // Any error empties the list, so callers cannot tell a failed read from a
                    // channel with no sub-sources.
                    ret.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
