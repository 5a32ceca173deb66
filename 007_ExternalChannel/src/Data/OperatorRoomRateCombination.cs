/*
 * Loads the distinct operator, room type and third-code triples stored in twnh_ecrtp for one
 * hotel-channel relation and entity. Each triple is wrapped in an OperatorRoomRateCombination that
 * carries the entity code passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DataObjects;
using CommonTraceLog;

namespace ExternalChannel.Data
{
    /// <summary>
    /// New operator to room to rate to operator pms 
    /// combination catalog
    /// </summary>
    public class OperatorRoomRateCombination : DatabaseObject
    {
        /// <summary>
        /// Hotel code
        /// </summary>
        public string EntiyCode { get; set; }
        /// <summary>
        /// RoomType code
        /// </summary>
        public string RoomTypeCode { get; set; }
        /// <summary>
        /// Operator code
        /// </summary>
        public string OperatorCode { get; set; }
        /// <summary>
        /// Converted code
        /// </summary>
        public string AlmeVoRatePlan { get; set; }        

        /// <summary>
        /// Parameter order is entity, operator, room type, rate plan, which differs from the
        /// property order. GetCombinations relies on this order when it passes columns 0, 1 and 2.
        /// </summary>
        public OperatorRoomRateCombination(string entiyCode, string operatorCode, string roomTypeCode, string almeVoRatePlan)
            : base()
        {
            EntiyCode = entiyCode;
            OperatorCode = operatorCode;
            RoomTypeCode = roomTypeCode;
            AlmeVoRatePlan = almeVoRatePlan;            
        }

        /// <summary>
        /// Returns the combinations sorted by operator, room type and then the third code. It
        /// returns an empty list when no rows match, and maps database nulls to null strings. On
        /// failure it logs the exception and rethrows it.
        /// </summary>
        public static List<OperatorRoomRateCombination> GetCombinations(Guid hotelChannelRelationCode, string entityCode)
        {
            List<OperatorRoomRateCombination> combo = new List<OperatorRoomRateCombination>();
            using (Session.DoOpen())
            {
                try
                {
                    // DISTINCT collapses rows that repeat the same triple, so each combination
                    // appears once.
                    string selectCombinations = @"select distinct ecrtp.newh_oper, ecrtp.newh_roty, ecrtp.newh_mope from twnh_ecrtp ecrtp where ecrtp.echh_id = :echh_id and 
                 ecrtp.newh_enti = :enti 
                 order by ecrtp.newh_oper,ecrtp.newh_roty, ecrtp.newh_mope";
                    ParameterCollection pms = ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("enti", entityCode);
                    foreach (IDataRecord drCombinations in Session.BrowseData(selectCombinations, pms))
                        combo.Add(new OperatorRoomRateCombination(entityCode, drCombinations.GetValue(0) == DBNull.Value ? null : drCombinations.GetString(0),
                            drCombinations.GetValue(1) == DBNull.Value ? null : drCombinations.GetString(1),
                            drCombinations.GetValue(2) == DBNull.Value ? null : drCombinations.GetString(2)));
                }
                catch (Exception wex)
                {
                    GeneralLog.TraceError("Exception while reading OperatorRoomRateCombination: ", wex);
                    combo = null;
                    throw wex;
                }
            }
            return combo;
        }
    }
}
