/*
 * Persists and queries the service assignments of hotel activities. SaveObject maps each operation
 * to one table and either deletes the row for the hotel or channel or upserts its service id.
 * LoadBySerchCriteria runs a count query and a row-numbered query over the same view with the same
 * filter parameters, and feeds the total and the paging back into the filter.
 * GetServiceNameByOperation lists the services whose flag column for a given operation is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WebBusiness.Bussines;
using ExternalChannelsCommon;
using BririRo;
using BririRo.Mapping;
using GalreNex;
using System.Linq;
namespace WebBusiness.Objects
    {
        public class ServiceHotelActivityCollection : MainCollection<ServiceHotelActivity>
        {
            public ServiceHotelActivityCollection(Context context)
                : base(context)
            {
               
            }

    /// <summary>
    /// Does not call base.SaveObject; the only write is the one statement chosen below. A null or
    /// empty ServiceIdentifier means delete, and anything else means MERGE. Operations other than
    /// the four tested here leave commandText empty, so nothing runs.
    /// </summary>
    public override void SaveObject(ServiceHotelActivity obj)
    {
        string commandText = string.Empty;
        BririRo.ParameterCollection pars = null;
        if (obj.Operation == EServiceOperation.MAPING_RESERVATION)
        {
            // Mapping is keyed per hotel. For example, ServiceIdentifier "" deletes the TWNH_SVHO
            // row whose HOTE_ID equals the ToHex text of HotelId.
            if (string.IsNullOrEmpty(obj.ServiceIdentifier))
                commandText = "DELETE TWNH_SVHO WHERE HOTE_ID = '" + obj.HotelId.ToHex() + "'";
            else
            {
                // An Oracle MERGE against DUAL acts as an upsert on HOTE_ID: an existing row gets
                // the new SERV_ID, otherwise a row is inserted with a fresh Guid as its key. The
                // service id is bound twice, once under each branch's placeholder name.
                commandText = "MERGE INTO TWNH_SVHO ";
                commandText += "USING DUAL ON (HOTE_ID = '" + obj.HotelId.ToHex() + "') ";
                commandText += "WHEN MATCHED THEN UPDATE SET SERV_ID = :SERV_ID_UPD ";
                commandText += "WHEN NOT MATCHED THEN INSERT (SVHO_ID, SERV_ID, HOTE_ID) VALUES ('" + Guid.NewGuid().ToHex() + "', :SERV_ID_INS, '" + obj.HotelId.ToHex() + "')";
                pars = BririRo.ParameterCollection.Set("SERV_ID_UPD", obj.ServiceIdentifier).Add("SERV_ID_INS", obj.ServiceIdentifier);
            }
        }
        else if (obj.Operation == EServiceOperation.EXPORT_RESERVATION || obj.Operation == EServiceOperation.ASSIGN_ROOM_RESERVATION)
        {
            // Reservation export and room assignment share TWNH_SVHH, keyed by ECHH_ID, so saving
            // either operation for a channel overwrites the service set by the other.
            if (string.IsNullOrEmpty(obj.ServiceIdentifier))
                commandText = "DELETE TWNH_SVHH WHERE ECHH_ID = '" + obj.ChannelId.ToHex() + "'";
            else
            {
                commandText = "MERGE INTO TWNH_SVHH ";
                commandText += "USING DUAL ON (ECHH_ID = '" + obj.ChannelId.ToHex() + "') ";
                commandText += "WHEN MATCHED THEN UPDATE SET SERV_ID = :SERV_ID_UPD ";
                commandText += "WHEN NOT MATCHED THEN INSERT (SVHH_ID, SERV_ID, ECHH_ID) VALUES ('" + Guid.NewGuid().ToHex() + "', :SERV_ID_INS, '" + obj.ChannelId.ToHex() + "')";
                pars = BririRo.ParameterCollection.Set("SERV_ID_UPD", obj.ServiceIdentifier).Add("SERV_ID_INS", obj.ServiceIdentifier);
            }
        }
        else if (obj.Operation == EServiceOperation.EXPORT_AVAILABILITY)
        {
            // Availability export has its own table, TWNH_SVHHEX, so it can hold a different
            // service from the reservation operations for the same channel.
            if (string.IsNullOrEmpty(obj.ServiceIdentifier))
                commandText = "DELETE TWNH_SVHHEX WHERE ECHH_ID = '" + obj.ChannelId.ToHex() + "'";
            else
            {
                commandText = "MERGE INTO TWNH_SVHHEX ";
                commandText += "USING DUAL ON (ECHH_ID = '" + obj.ChannelId.ToHex() + "') ";
                commandText += "WHEN MATCHED THEN UPDATE SET SERV_ID = :SERV_ID_UPD ";
                commandText += "WHEN NOT MATCHED THEN INSERT (SVHHEX_ID, SERV_ID, ECHH_ID) VALUES ('" + Guid.NewGuid().ToHex() + "', :SERV_ID_INS, '" + obj.ChannelId.ToHex() + "')";
                pars = BririRo.ParameterCollection.Set("SERV_ID_UPD", obj.ServiceIdentifier).Add("SERV_ID_INS", obj.ServiceIdentifier);
            }
        }

        if (!string.IsNullOrEmpty(commandText))
        {
            if (pars != null)
                Context.Session.ExecuteCommand(commandText, pars);
            else
                Context.Session.ExecuteCommand(commandText);
        }
    }

            /// <summary>
            /// Returns null, not an empty array, when no row passes. With a null filter, every row
            /// of the view is returned without pagination and no count is recorded.
            /// </summary>
            public ServiceHotelActivity[] LoadBySerchCriteria(FilterCriterias filter)
            {
                List<ServiceHotelActivity> lst = new List<ServiceHotelActivity>();

                IDbCommand xcmd = Session.Connection.CreateCommand();
                // The count and the page are separate commands, each with its own parameter
                // collection, so the filter parameters are added to both.
                IDbCommand zcmd = Session.Connection.CreateCommand();

                if (filter != null) filter.InitializeData();

                xcmd.Parameters.Clear();
                xcmd.CommandText = "SELECT * ";
                xcmd.CommandText += "FROM ( ";
                // The inner query numbers rows by SERV_CALL in descending order as ROW_NUMBER, and
                // the filter's pagination text is appended after the outer WHERE.
                xcmd.CommandText += "SELECT V.*, ROW_NUMBER() OVER (ORDER BY SERV_CALL DESC) AS ROW_NUMBER ";
                xcmd.CommandText += "FROM V_BROWSEHOTESERVICEOPER V ";

                if (filter != null)
                {
                    foreach (BaseFilter fltr in filter.lstFilters)
                    {
                        fltr.SetFilterInfo();
                        FilterUtils.AddParam(xcmd, fltr.sName, fltr, ParameterDirection.Input);
                    }
                    // GetFilterConditions is appended after a complete predicate here and in the
                    // count query, so its text must begin with its own connective.
                    xcmd.CommandText += "WHERE 1=1 " + filter.GetFilterConditions();
                }

                xcmd.CommandText += ") WHERE HOTESERVICEOPER_ID IS NOT NULL ";

                if (filter != null) xcmd.CommandText += filter.GetFilterPagination(filter.VInfo);

                zcmd.Parameters.Clear();
                zcmd.CommandText = "SELECT COUNT(*) FROM V_BROWSEHOTESERVICEOPER WHERE HOTESERVICEOPER_ID IS NOT NULL ";

                if (filter != null)
                {
                    foreach (BaseFilter fltr in filter.lstFilters)
                    {
                        fltr.SetFilterInfo();
                        FilterUtils.AddParam(zcmd, fltr.sName, fltr, ParameterDirection.Input);
                    }
                    zcmd.CommandText += filter.GetFilterConditions();
                }

                // The count runs before the rows are read, so RecordCount is set first. The double
                // cast unboxes the provider's decimal and narrows it to Int64; any other boxed
                // type would throw InvalidCastException.
                foreach (IDataRecord dr in Session.BrowseData(zcmd))
                    if (filter != null) filter.VInfo.RecordCount = (Int64)((decimal)dr.GetValue(0));

                foreach (IDataRecord dr in Session.BrowseData(xcmd))
                {
                    // ProcessThisRecord decides for each row whether it joins the result;
                    // UpdatePagination then runs once, after all rows.
                    if (filter == null || filter.VInfo.ProcessThisRecord())
                    {
                        ServiceHotelActivity sha = Session.GetFromRecord<ServiceHotelActivity>(dr);

                        lst.Add(sha);
                    }
                }

                if (filter != null) filter.VInfo.UpdatePagination();

                return lst.Count > 0 ? lst.ToArray() : null;
            }
       public ServiceActivity[] GetServiceNameByOperation(string serviceHotelActivityID, string  operation)
       {
           List<ServiceActivity> lst = new List<ServiceActivity>();

           string cmdText = string.Empty;

           // Enum.Parse is case-sensitive here and throws ArgumentException when operation is not
           // an EServiceOperation member name.
           EServiceOperation Operation = (EServiceOperation)Enum.Parse(typeof(EServiceOperation), operation);

           // Each operation selects services by its own flag column in V_ACTIVITYSERVICES. For
           // example, "EXPORT_AVAILABILITY" keeps the rows with OPER_EXPO = 1.
           if (Operation == EServiceOperation.MAPING_RESERVATION)
               cmdText = "SELECT * FROM V_ACTIVITYSERVICES WHERE OPER_MAPP = 1 ";
           else if (Operation == EServiceOperation.EXPORT_RESERVATION)
               cmdText = "SELECT * FROM V_ACTIVITYSERVICES WHERE OPER_RESE = 1 ";
           else if (Operation == EServiceOperation.ASSIGN_ROOM_RESERVATION)
               cmdText = "SELECT * FROM V_ACTIVITYSERVICES WHERE OPER_ASRE = 1 ";
           else if (Operation == EServiceOperation.CANCEL_RESERVATION)
               cmdText = "SELECT * FROM V_ACTIVITYSERVICES WHERE OPER_CNOT = 1 ";
           else if (Operation == EServiceOperation.EXPORT_AVAILABILITY)
               cmdText = "SELECT * FROM V_ACTIVITYSERVICES WHERE OPER_EXPO = 1 ";
           else if (Operation == EServiceOperation.UPDATE_ADVANCE_RESERVATION)
               cmdText = "SELECT * FROM V_ACTIVITYSERVICES WHERE OPER_TADV = 1 ";

           foreach (IDataRecord dr in Session.BrowseData(cmdText))
           {
               ServiceActivity Sha = Session.GetFromRecord<ServiceActivity>(dr);

               lst.Add(Sha);
           }

           // Returns null when no service has the flag set.
           return lst.Count > 0 ? lst.ToArray() : null;
       }
    }
    }
