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
    /// One row of the channel's meal plan codes, read from TWNH_CHMP and filtered by channel.
    /// </summary>
    public class GenericChannelRegimen : DatabaseObject
    {
        /// <summary>
        /// Constructor for a GenericChannelRegimen.
        /// </summary>
        /// <param name="id">Id of the GenericChannelRegimen.</param>
        /// <param name="channelMealPlanCode">Channel's MealPlan code
        ///                                     (for example: SynXis Meal_Bre value).</param>
        /// <param name="channelMealPlanDescription"></param>
        /// <param name="channelType">Channel of this GenericChannelRegimen (Cubilis, SynXis, etc.).</param>
        public GenericChannelRegimen(Guid id, string channelMealPlanCode, string channelMealPlanDescription, 
                                        EChannelType channelType)
        {
            this.Id = id;
            this.ChannelMealPlanCode = channelMealPlanCode;
            this.ChannelMealPlanDescription = channelMealPlanDescription;
            this.ChannelType = channelType;
        }


        /// <summary>
        /// Id del GenericChannelRegimen.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Codigo channel meal plan
        /// </summary>
        public string ChannelMealPlanCode { get; set; }

        /// <summary>
        /// Descripción del MealPlan
        /// </summary>
        public string ChannelMealPlanDescription { get; set; }

        /// <summary>
        /// Canal al que aplica este GenericChannelRegimen (Cubilis, SynXis, etc).
        /// </summary>
        public EChannelType ChannelType { get; set; }


        /// <summary>
        /// Gets all GenericChannelRegimen of a channel.
        /// </summary>
        /// <param name="channelType">Channel where we must search the GenericChannelRegimen.</param>
        /// <returns>List of GenericChannelRegimen of a  channel.</returns>
        public static List<GenericChannelRegimen> GetAllByChannelType(EChannelType channelType)
        {
            // The reader indexes below depend on this column order: id, channel, code,
            // description.
            string query = "select CHMP_ID, ECHN_CODE, ECHN_ECMP, ECHN_MPNA from TWNH_CHMP where echn_code = :echn_code";
            List<GenericChannelRegimen> ret = new List<GenericChannelRegimen>();

            using (Session.DoOpen())
                try
                {
                    // The channel enum is bound as an int to match the numeric echn_code column.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(query, ParameterCollection.Set("echn_code", (int) channelType)))
                    {
                        // The id is built from the raw bytes of column 0. Null code or description
                        // values become null strings. The channel decimal is cast back to the
                        // enum.
                        ret.Add(new GenericChannelRegimen(new Guid((byte[]) reader.GetValue(0)),
                            reader.GetValue(2) == DBNull.Value ? null : reader.GetString(2),
                            reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                            (EChannelType) reader.GetDecimal(1)));
                    }
                }
                catch (Exception ex)
                {
                    // Any row that fails drops everything read so far, so the caller gets an empty
                    // list and the error is only logged.
                    ret.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
