/*
 * Collects a hotel-channel relation's New or Modified reservations whose check-in falls in a date
 * range, and groups them by channel room type code and then by channel reservation code. The SQL
 * text and its parameter collection are built by two matching passes over the same type list. Rows
 * arrive newest update first, so the first row kept for each reservation code is the latest one.
 * CheckOldIndividualReservation is overridden with an empty body, so that step does nothing here.
 */
using System;
using System.Collections.Generic;
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    public class CEAirbnbReservation : CEReservations
    {
        public override void CheckOldIndividualReservation(ref List<ChannelReservationInformation> listRese,
                                                           KeyValuePair<int, int> index,
                                                           EActionWhenModifyWithoutInsert actionWhenModifyWithoutInsert) { }

        public Dictionary<string, Dictionary<string, LogReservation>> GetExistingReservationListByRoomAndExternalId(
                                                                                 Guid hotelChannelRelationCode, 
                                                                                 DateTime start, 
                                                                                 DateTime end)
        {
            Dictionary<string, Dictionary<string, LogReservation>> dres = 
                new Dictionary<string, Dictionary<string, LogReservation>>();

            Dictionary<string, LogReservation> dde = null;

            var listReseTypes = new List<EReseType>(){EReseType.New,
                                                                                  EReseType.Modified};
                                                                                  
            LogReservation obr = null;

            // The leading hint asks the database to use the check-in index; every bind name in
            // this text must match a name added to pc below.
            string where = "select /*+ index(twnh_eres TWNH_IND_ERES_CHKI)*/ " +
                            // datos del nucleo
                            " coun_idsc, coun_nhcd, cred_idsc, cred_nhcd, curr_idsc, curr_nhcd, " +
                            " date_upda, eres_addr, eres_adul, eres_apel, eres_cccv, eres_ccex, eres_ccis, " +
                            " eres_ccna, eres_ccnu, eres_ccsd, eres_chil, eres_chki, eres_chko, eres_comm, " +
                            " eres_comp, eres_erro, eres_mail,eres_nome, eres_tele, eres_valu, htls_idsc, " +
                            " rese_cdnh,  rese_cids, rese_gcnh, rese_rcid, rese_stat, rese_type, roty_idsc, " +
                            " roty_nhcd, rtpl_idsc, rtpl_nhcd," +
                            // la clave unica de twnh_eres  ->  Roomming
                            "eres_id, rese_idnh, " +
                            " erch_id, echh_id " +
                            " FROM twnh_eres " +
                            " WHERE (echh_id = :echh_id) ";

            // With the two listed types this appends "AND ( rese_type = :rese_type1 OR rese_type =
            // :rese_type2) ": the loop writes each term except the last with a trailing OR, and
            // the last term takes its number from i after the loop ends.
            if ((listReseTypes != null) && (listReseTypes.Count > 0))
            {
                where += " AND ( ";
                int i = 1;
                for (; i < listReseTypes.Count; i++)
                {
                    where += "rese_type = :rese_type" + i.ToString() + " OR ";
                }

                where += "rese_type = :rese_type" + i.ToString() + ") ";
            }

            where += " AND rese_stat < :rese_stat ";
            where += " AND rese_cdnh is not null ";
            where += " AND eres_chki >= :ini and  eres_chki < :fin";

            where += " order by date_upda desc";

            ParameterCollection pc = new ParameterCollection();
            pc.Add("echh_id", hotelChannelRelationCode.ToByteArray());
            if ((listReseTypes != null) && (listReseTypes.Count > 0))
            {
                // Numbering starts at 1 and follows list order, as in the SQL loop, so :rese_type1
                // binds New and :rese_type2 binds Modified.
                int nroParam = 1;
                foreach (EReseType rt in listReseTypes)
                {
                    pc.Add("rese_type" + nroParam.ToString(), (int)rt);

                    nroParam++;
                }
            }

            // Keeps rows whose status is below ERROR; both dates are cut to midnight, so the range
            // covers check-ins from start's day up to, but not including, end's day.
            pc.Add("rese_stat", (int)EReseStatus.ERROR);
            pc.Add("ini", start.Date);
            pc.Add("fin", end.Date);

            foreach (System.Data.IDataRecord rd in Session.BrowseData(where, pc))
            {
                obr = GetReservationFromRec(rd);

                // TryGetValue sets dde to null when the room type is not yet present, so the inner
                // dictionary is created on first use.
                dres.TryGetValue(obr.ChannelRoomTypeCode, out dde);
                if (dde == null)
                {
                    dde = new Dictionary<string, LogReservation>();
                    dres.Add(obr.ChannelRoomTypeCode, dde);
                }

                // Because rows come newest first, a later row with the same reservation code is an
                // older version and is skipped.
                if (!dde.ContainsKey(obr.ChannelReservationCode))
                {
                    dde.Add(obr.ChannelReservationCode, obr);
                }
            }

            return dres;
        }
    }
}
