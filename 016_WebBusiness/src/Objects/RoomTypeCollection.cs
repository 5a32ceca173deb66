/*
 * Saves and loads room type mappings from the TWNH_ECRTP table for a context's session. Saving
 * first rejects a second reservation-importing mapping with the same key. After saving, it clears
 * the mapping's rows in three dependent tables and, for a default mapping, resets the default flag
 * on the mapping's siblings. Loading returns mappings for a hotel channel (rows with no
 * subchannel), for one subchannel, or from the V_MAPPINGS view through filter criteria. Each
 * loader returns null rather than an empty array when nothing matches. Three lazily created child
 * collections serve per-room-type supplements, fixed taxes and other services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BririRo;
using ExternalChannelsCommon;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Built on a Context, which gives the base class its Session. SaveObject and the loaders below
    /// use that Session.
    /// </summary>
    public class RoomTypeCollection : MainCollection<RoomType>
    {
        #region Constructors

        public RoomTypeCollection(Context context)
            : base(context)
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Validates, saves, then rewrites related data. The order matters because a duplicate
        /// check that fails must throw before anything is written.
        /// </summary>
        public override void SaveObject(RoomType obj)
        {
            // The duplicate check runs only for mappings flagged to import reservations. Other
            // mappings may share the same channel keys freely.
            if (obj.ImportReservations)
            {
                // Looks for any other row (different ecrtp_id) that imports reservations under the
                // same hotel channel and channel room type. The filters appended below narrow it
                // to the same subchannel, meal plan and rate.
                String strQuery = "select *  from twnh_ecrtp  where     ecrtp_rese = '1' and ecrtp_id <> :ecrtp_id and echh_id = :echh_id  and echn_ecrt =:echn_ecrt ";
                // HotelChannelId must have a value here, because .Value is read unconditionally.
                ParameterCollection parameters = ParameterCollection.Set("echh_id", obj.HotelChannelId.Value).Add("ecrtp_id",obj.Id).Add("echn_ecrt", obj.ChannelRoomType);

                // A missing subchannel matches only rows whose ECHS_ID is null, so a
                // hotel-channel-level mapping never clashes with a subchannel mapping.
                if (obj.SubChannelId.HasValue)
                {
                    strQuery += " and echs_id = :echs_id ";
                    parameters.Add("echs_id", obj.SubChannelId.Value);
                }
                else
                    strQuery += " and ECHS_ID is null ";
                

                // IsNullOrEmpty treats "" like null. An empty meal plan code is matched against
                // rows with echn_ecmp IS NULL, not against an empty string.
                if (!String.IsNullOrEmpty(obj.ChannelMealPlanCode))
                {
                    strQuery += " and echn_ecmp = :echn_ecmp ";
                    parameters.Add("echn_ecmp", obj.ChannelMealPlanCode);
                }
                else
                    strQuery += " and echn_ecmp is null ";
                // Rate follows the same rule. With ChannelRate "" and ChannelMealPlanCode "BB", a
                // clash needs another row with echn_ecmp = 'BB' and echn_ecrp IS NULL.
                if (!String.IsNullOrEmpty(obj.ChannelRate))
                {
                    strQuery += " and echn_ecrp = :echn_ecrp ";
                    parameters.Add("echn_ecrp", obj.ChannelRate);
                }
                else
                    strQuery += " and echn_ecrp is null ";

                // Only existence matters, so the loop stops at the first returned record.
                bool exists = false;
                foreach (IDataRecord dataRecord in Session.BrowseData(strQuery, parameters))
                {
                    exists = true;
                    break;
                }
                // The exception is raised before base.SaveObject, so a duplicate leaves the
                // database untouched by this call.
                if (exists)
                    throw new WebBusiness.Bussines.BusinessException("TWNH_ECRTP_UN");
            }

            // The three deletes and the default reset that follow run after the base save on every
            // call, whether or not ImportReservations is set.
            base.SaveObject(obj); 

           // Deletes every TWNH_MPSP, TWNH_ECFT and TWNH_ECRS row keyed to this mapping's
           // ECRTP_ID. Any rows that should remain must be written again after SaveObject returns.
           String query0 = "delete from  TWNH_MPSP  WHERE ECRTP_ID = :ECRTP_ID  ";
           this.Context.Session.ExecuteCommand(query0, ParameterCollection.Set("ECRTP_ID", obj.Id));

           String query = "delete from  TWNH_ECFT  WHERE ECRTP_ID = :ECRTP_ID  ";
           this.Context.Session.ExecuteCommand(query, ParameterCollection.Set("ECRTP_ID", obj.Id));

           String query1 = "delete from  TWNH_ECRS  WHERE ECRTP_ID = :ECRTP_ID  ";
           this.Context.Session.ExecuteCommand(query1, ParameterCollection.Set("ECRTP_ID", obj.Id));

           // Compared with == true, so a false or unset flag skips the reset.
           if (obj.IsDefault == true)
           {
               // Sets ECRTP_DEFA to '0' on every other reservation-importing mapping of the same
               // hotel channel. This row's own flag is not touched by this statement.
               String update = "update TWNH_ECRTP SET ECRTP_DEFA = '0' WHERE ECRTP_ID <> :ECRTP_ID and ECHH_ID = :ECHH_ID and ecrtp_rese = '1' ";
               ParameterCollection pcUpdate = ParameterCollection.Set("ECHH_ID", obj.HotelChannelId.Value).Add("ECRTP_ID", obj.Id);

               // Scoped like the duplicate check: the same subchannel, or only null-subchannel
               // rows when no subchannel is set.
               if (obj.SubChannelId.HasValue)
               {
                   update += " and ECHS_ID = :ECHS_ID ";
                   pcUpdate.Add("ECHS_ID", obj.SubChannelId.Value);
               }
               else
                   update += " and ECHS_ID is null ";
               Session.ExecuteCommand(update, pcUpdate);
               // Reloads the hotel channel's mappings through the context's RoomTypes collection
               // after the update. The returned array is not used here.
               this.Context.RoomTypes.LoadFromHotelChannel(obj.HotelChannelId.Value);
           }
        }
        #region LoadFromHotelChannel
        /// <summary>
        /// Returns the hotel-channel-level mappings, those with ECHS_ID null, for the given
        /// TWNH_ECHH id. Returns null when there are none.
        /// </summary>
        public RoomType[] LoadFromHotelChannel(Guid hotelChannelId)
        {
            List<RoomType> retVal = new List<RoomType>();
            // Joins each mapping to its hotel channel row so four flags come back as effective
            // values. ECRTP_RESE is '1' only if the mapping's flag is '1' and the channel has
            // HTLS_RESE, PUSH_SYNC or PUSH_ASYN set to '1'. ECRTP_EXRE needs ENTI_EXRE not null,
            // ECRTP_PRIC needs ENTI_PRIC = '1', and ECRTP_AVAIL needs EXPO_AVAIL non-zero. For
            // example, a mapping with ECRTP_PRIC '1' on a channel with ENTI_PRIC '0' loads as '0'.
            String query = "SELECT ECRTP.ECRTP_ID, \n"
                         + "    ECRTP.ECHH_ID, \n"
                         + "    ECRTP.ECHS_ID, \n"
                         + "    ECRTP.ECHN_ECRT, \n"
                         + "    ECRTP.NEWH_ENTI, \n"
                         + "    ECRTP.NEWH_ENNA, \n"
                         + "    ECRTP.NEWH_AGEN, \n"
                         + "    ECRTP.NEWH_AGNA, \n"
                         + "    ECRTP.NEWH_DIVI, \n"
                         + "    ECRTP.NEWH_DINA, \n"
                         + "    ECRTP.NEWH_OPER, \n"
                         + "    ECRTP.NEWH_OPNA, \n"
                         + "    ECRTP.NEWH_RATE, \n"
                         + "    ECRTP.NEWH_RANA, \n"
                         + "    ECRTP.NEWH_ROTY, \n"
                         + "    ECRTP.NEWH_RONA, \n"
                         + "    ECRTP.NEWH_MOPE, \n"
                         + "    ECRTP.NEWH_ALLO, \n"
                         + "    ECRTP.NEWH_ALNA, \n"
                         + "    ECRTP.NEWH_PACK, \n"
                         + "    ECRTP.NEWH_PKNA, \n"
                         + "   ECRTP.ECHN_ECRP, \n"
                         + "    ECRTP.ECHN_RPNA, \n"
                         + "    ECRTP.ECHN_RTNA, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_RESE = '1' \n"
                         + "             AND(ECHH.HTLS_RESE = '1' \n"
                         + "                  OR ECHH.PUSH_SYNC = '1' \n"
                         + "                  OR ECHH.PUSH_ASYN = '1')) \n"
                         + "       THEN \n"
                         + "          '1' \n"
                         + "       ELSE \n"
                         + "          '0' \n"
                         + "    END \n"
                         + "       ECRTP_RESE, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_EXRE = '1' AND ECHH.ENTI_EXRE IS NOT NULL) \n"
                         + "       THEN \n"
                         + "          '1' \n"
                         + "       ELSE \n"
                         + "          '0' \n"
                         + "    END \n"
                         + "       ECRTP_EXRE, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_PRIC = '1' AND ECHH.ENTI_PRIC = '1') THEN '1' \n"
                         + "       ELSE '0' \n"
                         + "    END \n"
                         + "       ECRTP_PRIC, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_AVAIL = '1' AND ECHH.EXPO_AVAIL <> 0) THEN '1' \n"
                         + "       ELSE '0' \n"
                         + "    END \n"
                         + "       ECRTP_AVAIL, \n"
                         + "    ECRTP.ECHN_ECMP, \n"
                         + "    ECRTP.ECHN_MPNA, \n"
                         + "    ECRTP.ECHN_RPTY, \n"
                         + "    ECRTP.ECRTP_DEFA, \n"
                         + "    ECRTP.ECHN_EXTA, \n"
                         + "    ECRTP.ECHN_EXTC, \n"
                         + "   ECRTP.ECHN_MINA, \n"
                         + "    ECRTP.ECHN_MAXA, \n"
                         + "    ECRTP.ECHN_MINC, \n"
                         + "    ECRTP.ECHN_MAXC, \n"
                         + "    ECRTP.ECHN_RURL, \n"
                         + "    ECRTP.ECHN_AOCU, \n"
                         + "    ECRTP.ECHN_COCU, \n"
                         + "    ECRTP.NEWH_UNMO, \n"
                         + "    ECRTP.RESE_TAX, \n"
                         + "    ECRTP.RESE_FTAX, \n"
                         + "    ECRTP.RESE_TTAX, \n"
                         + "    ECRTP.RESE_OSRV, \n"
                         + "    ECRTP.RESE_SUPL \n"
                         + " FROM TWNH_ECRTP ECRTP, TWNH_ECHH ECHH \n"
                         + " WHERE     ECRTP.ECHH_ID = ECHH.ECHH_ID AND \n"
                         + " ECRTP.ECHH_ID = :ECHH_ID AND ECRTP.ECHS_ID IS NULL ";

              // Session.Browse<RoomType> turns each row into a RoomType, so the selected column
              // names and aliases must match what that mapping reads.
              ParameterCollection pc = ParameterCollection.Set("ECHH_ID", hotelChannelId);
              foreach (RoomType roomType in Session.Browse<RoomType>(query, pc))
              {
                  retVal.Add(roomType);
              }
 
               // Callers must handle null. An empty result is never returned as a zero-length
               // array.
               return retVal.Count > 0 ? retVal.ToArray() : null;
        }
        #endregion

        /// <summary>
        /// Reads mappings from the V_MAPPINGS view, keeping only rows with an ecrtp_id. When
        /// criteria are given, it appends their conditions, parameters and ordering. Returns null
        /// if no row is kept.
        /// </summary>
        public RoomType[] LoadBySerchCriteria(WebBusiness.Bussines.FilterCriterias filter)
        {
            List<RoomType> retVal = new List<RoomType>();

            // The command is created on the session's own connection, so the filter parameters are
            // attached directly to it.
            IDbCommand cmd = Session.Connection.CreateCommand();
            cmd.Parameters.Clear();

            cmd.CommandText ="SELECT * from V_MAPPINGS where ecrtp_id is not null ";
			// With a null filter the plain view query runs with no ordering and every row is kept.
			if (filter!=null)
			{
                // InitializeData runs before lstFilters is read, so the filters and VInfo used
                // below are prepared first.
                filter.InitializeData();
				foreach (BaseFilter fil in filter.lstFilters)
				{
                    fil.SetFilterInfo();
                    // Each filter becomes one input parameter named by its sName.
                    // GetFilterConditions must refer to the same names.
                    FilterUtils.AddParam(cmd, fil.sName, fil, ParameterDirection.Input);
				}
                // Conditions are appended straight after "where ecrtp_id is not null". The
                // ordering passed to GetFilterOrder, ascending ECHN_ECRT, follows them.
                cmd.CommandText += filter.GetFilterConditions();
                cmd.CommandText += filter.GetFilterOrder(" ECHN_ECRT asc");  
			}
                        
            foreach (IDataRecord dr in Session.BrowseData(cmd))
            {
                // With a filter, VInfo.ProcessThisRecord decides row by row whether each record is
                // kept. Every row the query returns is still read.
                if (filter == null || filter.VInfo.ProcessThisRecord())
                {
                    RoomType roomType = Session.GetFromRecord<RoomType>(dr);
                    retVal.Add(roomType);
                }
            }

            // UpdatePagination runs after the loop, once VInfo has seen every row.
            if (filter != null)
                filter.VInfo.UpdatePagination();
            return retVal.Count > 0 ? retVal.ToArray() : null;
        }

        /// <summary>
        /// Returns mappings whose ECHS_ID equals the given subchannel id, or null when there are
        /// none.
        /// </summary>
        public RoomType[] LoadFromHotelSubChannel(Guid subChannelId)
        {
            List<RoomType> retVal = new List<RoomType>();
            // Same columns and derived flags as LoadFromHotelChannel. The only filter is the
            // subchannel id, joined to the hotel channel row that supplies the flag inputs.
            String query = "SELECT ECRTP.ECRTP_ID, \n"
                         + "    ECRTP.ECHH_ID, \n"
                         + "    ECRTP.ECHS_ID, \n"
                         + "    ECRTP.ECHN_ECRT, \n"
                         + "    ECRTP.NEWH_ENTI, \n"
                         + "    ECRTP.NEWH_ENNA, \n"
                         + "    ECRTP.NEWH_AGEN, \n"
                         + "    ECRTP.NEWH_AGNA, \n"
                         + "    ECRTP.NEWH_DIVI, \n"
                         + "    ECRTP.NEWH_DINA, \n"
                         + "    ECRTP.NEWH_OPER, \n"
                         + "    ECRTP.NEWH_OPNA, \n"
                         + "    ECRTP.NEWH_RATE, \n"
                         + "    ECRTP.NEWH_RANA, \n"
                         + "    ECRTP.NEWH_ROTY, \n"
                         + "    ECRTP.NEWH_RONA, \n"
                         + "    ECRTP.NEWH_MOPE, \n"
                         + "    ECRTP.NEWH_ALLO, \n"
                         + "    ECRTP.NEWH_ALNA, \n"
                         + "    ECRTP.NEWH_PACK, \n"
                         + "    ECRTP.NEWH_PKNA, \n"
                         + "   ECRTP.ECHN_ECRP, \n"
                         + "    ECRTP.ECHN_RPNA, \n"
                         + "    ECRTP.ECHN_RTNA, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_RESE = '1' \n"
                         + "             AND(ECHH.HTLS_RESE = '1' \n"
                         + "                  OR ECHH.PUSH_SYNC = '1' \n"
                         + "                  OR ECHH.PUSH_ASYN = '1')) \n"
                         + "       THEN \n"
                         + "          '1' \n"
                         + "       ELSE \n"
                         + "          '0' \n"
                         + "    END \n"
                         + "       ECRTP_RESE, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_EXRE = '1' AND ECHH.ENTI_EXRE IS NOT NULL) \n"
                         + "       THEN \n"
                         + "          '1' \n"
                         + "       ELSE \n"
                         + "          '0' \n"
                         + "    END \n"
                         + "       ECRTP_EXRE, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_PRIC = '1' AND ECHH.ENTI_PRIC = '1') THEN '1' \n"
                         + "       ELSE '0' \n"
                         + "    END \n"
                         + "       ECRTP_PRIC, \n"
                         + "    CASE \n"
                         + "       WHEN(ECRTP.ECRTP_AVAIL = '1' AND ECHH.EXPO_AVAIL <> 0) THEN '1' \n"
                         + "       ELSE '0' \n"
                         + "    END \n"
                         + "       ECRTP_AVAIL, \n"
                         + "    ECRTP.ECHN_ECMP, \n"
                         + "    ECRTP.ECHN_MPNA, \n"
                         + "    ECRTP.ECHN_RPTY, \n"
                         + "    ECRTP.ECRTP_DEFA, \n"
                         + "    ECRTP.ECHN_EXTA, \n"
                         + "    ECRTP.ECHN_EXTC, \n"
                         + "   ECRTP.ECHN_MINA, \n"
                         + "    ECRTP.ECHN_MAXA, \n"
                         + "    ECRTP.ECHN_MINC, \n"
                         + "    ECRTP.ECHN_MAXC, \n"
                         + "    ECRTP.ECHN_RURL, \n"
                         + "    ECRTP.ECHN_AOCU, \n"
                         + "    ECRTP.ECHN_COCU, \n"
                         + "    ECRTP.NEWH_UNMO, \n"
                         + "    ECRTP.RESE_TAX, \n"
                         + "    ECRTP.RESE_FTAX, \n"
                         + "    ECRTP.RESE_TTAX, \n"
                         + "    ECRTP.RESE_OSRV, \n"
                         + "    ECRTP.RESE_SUPL \n"
                         + " FROM TWNH_ECRTP ECRTP, TWNH_ECHH ECHH \n"
                         + " WHERE     ECRTP.ECHH_ID = ECHH.ECHH_ID AND \n"
                         + " ECRTP.ECHS_ID = :ECHS_ID ";

            ParameterCollection pc = ParameterCollection.Set("ECHS_ID", subChannelId);
            foreach (RoomType roomType in Session.Browse<RoomType>(query, pc))
            {
                retVal.Add(roomType);
            }

            return retVal.Count > 0 ? retVal.ToArray() : null;
        }

        #region GetRoomTypeReservationSupplements
        /// <summary>
        /// Loads supplements through LoadFromRoomRate into the cached
        /// RoomTypeReservationSupplements collection and returns them as an array. Returns null
        /// when the collection is empty afterwards.
        /// </summary>
        public RoomRateReservationSupplement[] GetRoomTypeReservationSupplements(Guid roomTypeId)
        {
            RoomRateReservationSupplementCollection retVal = new RoomRateReservationSupplementCollection(Session);

            // Works on the shared property, not on the local retVal, so the same collection object
            // is reused on every call.
            RoomTypeReservationSupplements.LoadFromRoomRate(roomTypeId);
            return RoomTypeReservationSupplements.Count > 0 ? RoomTypeReservationSupplements.ToArray() : null;
        }

        /// <summary>
        /// Stays null until RoomTypeReservationSupplements is first read.
        /// </summary>
        RoomRateReservationSupplementCollection _roomTypeReservationSupplements;
        public RoomRateReservationSupplementCollection RoomTypeReservationSupplements
        {
            get
            {
                // Created on first access with the ?? assignment and then kept for the life of
                // this RoomTypeCollection.
                return _roomTypeReservationSupplements ?? (_roomTypeReservationSupplements = NewRoomTypeReservationSupplementCollection());
            }
        }

        /// <summary>
        /// Each call makes a fresh collection on the same Session. Only the first one created
        /// through the property is cached.
        /// </summary>
        public RoomRateReservationSupplementCollection NewRoomTypeReservationSupplementCollection()
        {
            return new RoomRateReservationSupplementCollection(Session);
        }
        #endregion

        #region GetRoomTypeReservationSpecificFixedTaxes
        /// <summary>
        /// Loads fixed taxes for the room type into the cached collection and returns them as an
        /// array, or null if it is empty.
        /// </summary>
        public ReservationSpecificFixedTax[] GetRoomTypeReservationSpecificFixedTaxes(Guid roomTypeId)
        {
            RoomTypeReservationSpecificFixedTaxCollection retVal = new RoomTypeReservationSpecificFixedTaxCollection(Session);

            // Uses the cached property, so repeated calls load into one collection instance.
            RoomTypeReservationSpecificFixedTaxes.LoadFromRoomType(roomTypeId);
            return RoomTypeReservationSpecificFixedTaxes.Count > 0 ? RoomTypeReservationSpecificFixedTaxes.ToArray() : null;
        }

        /// <summary>
        /// Backs RoomTypeReservationSpecificFixedTaxes despite its name. It stays null until that
        /// property is first read.
        /// </summary>
        RoomTypeReservationSpecificFixedTaxCollection _subChannelReservationSpecificFixedTaxes;

        public RoomTypeReservationSpecificFixedTaxCollection RoomTypeReservationSpecificFixedTaxes
        {
            get
            {
                // Lazily created once through NewRoomTypeReservationSpecificFixedTaxCollection.
                return _subChannelReservationSpecificFixedTaxes ?? (_subChannelReservationSpecificFixedTaxes = NewRoomTypeReservationSpecificFixedTaxCollection());
            }
        }

        /// <summary>
        /// Returns a new collection on this Session each time it is called.
        /// </summary>
        public RoomTypeReservationSpecificFixedTaxCollection NewRoomTypeReservationSpecificFixedTaxCollection()
        {
            return new RoomTypeReservationSpecificFixedTaxCollection(Session);
        }
        #endregion

        #region GetRoomTypeReservationSpecificOtherServices
        /// <summary>
        /// Loads other services for the room type into the cached collection and returns them as an
        /// array, or null if it is empty.
        /// </summary>
        public ReservationSpecificOtherService[] GetRoomTypeReservationSpecificOtherServices(Guid roomTypeId)
        {
            RoomTypeReservationSpecificOtherServiceCollection retVal = new RoomTypeReservationSpecificOtherServiceCollection(Session);

            // Loads into the shared RoomTypeReservationSpecificOtherServices instance, not into
            // the local retVal.
            RoomTypeReservationSpecificOtherServices.LoadFromRoomType(roomTypeId);
            return RoomTypeReservationSpecificOtherServices.Count > 0 ? RoomTypeReservationSpecificOtherServices.ToArray() : null;
        }

        /// <summary>
        /// Backs RoomTypeReservationSpecificOtherServices. It stays null until that property is
        /// first read.
        /// </summary>
        RoomTypeReservationSpecificOtherServiceCollection _channelReservationSpecificOtherServices;

        public RoomTypeReservationSpecificOtherServiceCollection RoomTypeReservationSpecificOtherServices
        {
            get
            {
                // Created on first access and reused afterwards.
                return _channelReservationSpecificOtherServices ?? (_channelReservationSpecificOtherServices = NewRoomTypeReservationSpecificOtherServicesCollection());
            }
        }

        /// <summary>
        /// Each call yields a separate, uncached collection on the same Session.
        /// </summary>
        public RoomTypeReservationSpecificOtherServiceCollection NewRoomTypeReservationSpecificOtherServicesCollection()
        {
            return new RoomTypeReservationSpecificOtherServiceCollection(Session);
        }
        #endregion
        #endregion
    }

}
