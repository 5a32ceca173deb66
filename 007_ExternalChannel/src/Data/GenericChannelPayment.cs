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
    /// One row of the channel's payment codes, read from TWNH_CHPA and filtered by channel.
    /// </summary>
    public class GenericChannelPayment : DatabaseObject
    {
        /// <summary>
        ///  Constructor for a GenericChannelPayment 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="paymentCode"></param>
        /// <param name="paymentDescription"></param>
        /// <param name="channelType"></param>
        public GenericChannelPayment(Guid id, string paymentCode, string paymentDescription, 
                                            EChannelType channelType)
        {
            this.Id = id;
            this.PaymentCode = paymentCode;
            this.PaymentDescription = paymentDescription;
            this.ChannelType = channelType;
        }


        /// <summary>
        /// Id del GenericChannelPayment.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Codigo del payment dependiendo del canal
        /// </summary>
        public string PaymentCode { get; set; }

        /// <summary>
        /// Descripción del Pago
        /// </summary>
        public string PaymentDescription { get; set; }

        /// <summary>
        /// Canal al que aplica este GenericChannelPayment (Cubilis, SynXis, etc).
        /// </summary>
        public EChannelType ChannelType { get; set; }


        /// <summary>
        /// Gets all GenericChannelPayment of a channel.
        /// </summary>
        /// <param name="channelType">Channel where we must search the GenericChannelPayment.</param>
        /// <returns>List of GenericChannelPayment of a  channel.</returns>
        public static List<GenericChannelPayment> GetAllByChannelType(EChannelType channelType)
        {
            // The column order here fixes the reader indexes below: 0 is the id, 1 is the channel,
            // 2 is the code and 3 is the description.
            string query = "select CHPA_ID, ECHN_CODE, ECHN_ECPA, ECHN_PANA from TWNH_CHPA where echn_code = :echn_code";
            List<GenericChannelPayment> ret = new List<GenericChannelPayment>();

            using (Session.DoOpen())
                try
                {
                    // The enum is passed as an int so the bind value matches the numeric echn_code
                    // column.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int) channelType)))
                    {
                        // The id column is read as raw bytes. The channel comes back as a decimal
                        // and is cast back to the enum. A null code or description becomes a null
                        // string.
                        ret.Add(new GenericChannelPayment(new Guid((byte[]) reader.GetValue(0)),
                            reader.GetValue(2) == DBNull.Value ? null : reader.GetString(2),
                            reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                            (EChannelType) reader.GetDecimal(1)));
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the method returns an empty list, not a partial one, so
                    // callers cannot tell "no rows" from "read failed".
                    ret.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
