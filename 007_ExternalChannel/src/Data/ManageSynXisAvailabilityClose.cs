/*
 * Reads and writes the stored record of availability and close values already exported for a hotel
 * channel, kept in table twnh_syac with one row per channel, date, room and rate.
 * GetExportedAvailabilityClose builds a parameterized query with one OR branch per requested
 * "room|rate" pair. It groups the rows into a dictionary keyed by "room|rate" and then by date.
 * UpdateExportedAvailabilityClose upserts each element with a MERGE on the same four key columns.
 * Each method opens its own Session for its whole body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CommonTraceLog;
using DataObjects;


namespace ExternalChannel.Data
{
    public class ManageSynXisAvailabilityClose : DatabaseObject
    {
        public ManageSynXisAvailabilityClose()
            : base()
        {
        }

        /// <summary>
        /// Returns an empty dictionary without opening the database when roomRates is null or
        /// empty. Outer keys are rebuilt from each row's room and rate columns rather than taken
        /// from the input strings, and inner keys are the row's date.
        /// </summary>
        public Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>> GetExportedAvailabilityClose(Guid hotelChannelId, List<string> roomRates, DateTime from, DateTime to)
        {
            Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>> retDicAvail = new Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>>();
            Dictionary<DateTime, SynXisSendAvailabilityClose> dicDateAvail = null;

            if (roomRates != null && roomRates.Any())
            {
                SynXisSendAvailabilityClose availabilityData = null;

                using (Session.DoOpen())
                {
                    try
                    {
                        // Get SynXis Availability Data
                        string selectSynXisAvailData = @"select syac_id, echh_id, expt_date, echn_ecrt, echn_ecrp, pms_qtty, pms_close 
                                from twnh_syac where echh_id = :echh_id and 
                                expt_date between :ini and :fin";
                        // Add Roomrate pairs that would to include in query
                        string roomRateClausule = string.Empty;
                        List<string> listAndRoomRates = new List<string>();
                        List<KeyValuePair<string, string>> roomRateValues = new List<KeyValuePair<string, string>>();
                        string room = string.Empty;
                        string rate = string.Empty;
                        foreach (string roomRate in roomRates)
                        {
                            // Every entry must contain '|'; without one IndexOf gives -1 and
                            // Substring(0, -1) throws. For "DBL|BAR", room is "DBL" and rate is
                            // "BAR"; only the first '|' splits, so "A|B|C" gives room "A" and rate
                            // "B|C".
                            int index = roomRate.IndexOf('|');
                            room = roomRate.Substring(0, index);
                            rate = roomRate.Substring(index + 1, roomRate.Length - (index + 1));
                            // The suffix is the count before adding, so the pairs get parameter
                            // names ecrt0/ecrp0, ecrt1/ecrp1 and so on, matching the binding loop
                            // below.
                            listAndRoomRates.Add(string.Format("(echn_ecrt = :ecrt{0} and echn_ecrp = :ecrp{0})", roomRateValues.Count));
                            roomRateValues.Add(new KeyValuePair<string, string>(room, rate));
                        }
                        roomRateClausule = string.Join(" or ", listAndRoomRates.ToArray());
                        // The outer parentheses keep the OR branches inside the channel and date
                        // filter, for example "... and ((echn_ecrt = :ecrt0 and echn_ecrp =
                        // :ecrp0) or (echn_ecrt = :ecrt1 and echn_ecrp = :ecrp1))".
                        selectSynXisAvailData = string.Concat(selectSynXisAvailData, " and (", roomRateClausule, ")");
                        // Parameters to select the exported data of SynXisAvailabilityClose
                        ParameterCollection pms = ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray())
                            .Add("ini", from.Date)
                            .Add("fin", to.Date);
                        // Binds each pair by the same index used when its clause was built, so
                        // index i must still point at the pair that produced ":ecrt{i}".
                        for (int i = 0; i < roomRateValues.Count; i++)
                            pms = pms.Add("ecrt" + i, roomRateValues[i].Key).Add("ecrp" + i, roomRateValues[i].Value);
                        foreach (IDataRecord drSynXisAvailData in Session.BrowseData(selectSynXisAvailData, pms))
                        {                            
                            // PMSQuantity stays null when the column is null. PMSClose is false
                            // only for a non-null "0", so a null or any other value reads as true.
                            availabilityData = new SynXisSendAvailabilityClose()
                            {                                
                                Date = drSynXisAvailData.GetDateTime(2),
                                Room = drSynXisAvailData.GetValue(3) != DBNull.Value ? drSynXisAvailData.GetString(3) : null,
                                Rate = drSynXisAvailData.GetValue(4) != DBNull.Value ? drSynXisAvailData.GetString(4) : null,
                                PMSQuantity = (drSynXisAvailData.GetValue(5) != DBNull.Value) ? new int?(drSynXisAvailData.GetInt32(5)) : new int?(),
                                PMSClose = new bool?(drSynXisAvailData.GetValue(6) != DBNull.Value && drSynXisAvailData.GetString(6) == "0" ? false : true)
                            };
                            
                            // Take the dicDateAvail pointer for this room rate
                            retDicAvail.TryGetValue(availabilityData.Room + "|" + availabilityData.Rate, out dicDateAvail);
                            // TryGetValue sets the out variable to null when the key is missing,
                            // so the first row of each room/rate creates and registers its own
                            // date dictionary.
                            if (dicDateAvail == null)
                            {
                                dicDateAvail = new Dictionary<DateTime, SynXisSendAvailabilityClose>();
                                retDicAvail.Add(availabilityData.Room + "|" + availabilityData.Rate, dicDateAvail);
                            }
                            // Create the register
                            if (dicDateAvail.ContainsKey(availabilityData.Date))
                                dicDateAvail[availabilityData.Date] = availabilityData;
                            else
                                dicDateAvail.Add(availabilityData.Date, availabilityData);
                        }                        
                    }
                    catch (Exception wex)
                    {
                        GeneralLog.TraceError("Exception while reading roomtype conversions: ", wex);
                        // The partial result is emptied before the exception is passed on to the
                        // caller.
                        retDicAvail.Clear();
                        throw wex;
                    }
                }
            }
            return retDicAvail;
        }

        /// <summary>
        /// Runs one MERGE per element in list order. A row that matches on channel, date, room and
        /// rate gets its quantity and close flag overwritten. Otherwise a new row is inserted with
        /// a fresh Guid as syac_id, which is bound on every call but only used by the insert.
        /// </summary>
        public void UpdateExportedAvailabilityClose(List<SynXisSendAvailabilityClose> sendDataElements, Guid hotelChannelId)
        {
            using (Session.DoOpen())
            {
                GeneralLog.TraceVerbose(string.Format("Voy actualizar los datos exportados a SynXis: {0} lineas", sendDataElements.Count));

                string sqlCommandInsert = @"MERGE INTO twnh_syac 
        USING DUAL 
           ON (    echh_id = :echh_id 
               AND expt_date = :expt_date 
               AND echn_ecrt = :echn_ecrt 
               AND echn_ecrp = :echn_ecrp) 
   WHEN MATCHED 
   THEN 
      UPDATE SET pms_qtty = :pms_qtty, pms_close = :pms_close 
   WHEN NOT MATCHED 
   THEN 
      INSERT 
           (syac_id,  
            echh_id, 
            expt_date,  
            echn_ecrt,  
            echn_ecrp,  
            pms_qtty,  
            pms_close) 
          VALUES (:syac_id,  
                  :echh_id, 
                  :expt_date,  
                  :echn_ecrt,  
                  :echn_ecrp,  
                  :pms_qtty,  
                  :pms_close) ";

                int counter = 0;

                foreach (SynXisSendAvailabilityClose sendData in sendDataElements)
                {
                    counter++;                    
                    // The date is truncated to midnight, as in the read filter, so repeated
                    // updates for the same day hit the same row.
                    Session.ExecuteCommand(sqlCommandInsert, ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray())
                                                    .Add("expt_date", sendData.Date.Date)
                                                    .Add("echn_ecrt", sendData.Room)
                                                    .Add("echn_ecrp", sendData.Rate)
                                                    .Add("syac_id", Guid.NewGuid().ToByteArray())
                                                    .Add("pms_qtty", sendData.PMSQuantity)
                                                    .Add("pms_close", sendData.PMSClose.GetValueOrDefault() ? "1" : "0")
                        );                    
                }
            }
        }
    }
}
