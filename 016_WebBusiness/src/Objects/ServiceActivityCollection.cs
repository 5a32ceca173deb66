using ExternalChannelsCommon;
using BririRo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Reads background service status from V_ACTIVITYSERVICES, either in full or filtered and
    /// paged.
    /// </summary>
    public class ServiceActivityCollection : MainCollection<ServiceActivity>
    {

        #region Constructors

        public ServiceActivityCollection(Context context)
            : base(context)
        {

        }

        #endregion

        #region Public Methods

        #region LoadServices
        /// <summary>
        /// Returns every service row, or null when the view is empty.
        /// </summary>
        public ServiceActivity[] LoadServices()
        {
            List<ServiceActivity> retVal = new List<ServiceActivity>();

            string strFirstQuery = "SELECT * from V_ACTIVITYSERVICES ";

            foreach (IDataRecord dr in Session.BrowseData(strFirstQuery))
            {
                ServiceActivity serviceActivity = Session.GetFromRecord<ServiceActivity>(dr);
                retVal.Add(serviceActivity);
            }
            return retVal.Count > 0 ? retVal.ToArray() : null;
        }
        #endregion

        #region LoadBySerchCriteria
        /// <summary>
        /// Load with filter info
        /// </summary>
        public ServiceActivity[] LoadBySerchCriteria(FilterCriterias filter)
        {
            List<ServiceActivity> retVal = new List<ServiceActivity>();

            // Two commands are built: one fetches the current page of rows, the other counts every
            // matching row so paging knows the total.
            IDbCommand cmdCount = Session.Connection.CreateCommand();
            IDbCommand cmd = Session.Connection.CreateCommand();
            if (filter!= null)
                filter.InitializeData();

            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT * ";
            cmd.CommandText += "FROM ( ";
            // ROW_NUMBER is assigned before the filter is applied, by newest call first, and the
            // paging clause reads it from the outer query.
            cmd.CommandText += "SELECT V.*, ROW_NUMBER() OVER (ORDER BY SERV_CALL DESC) AS ROW_NUMBER ";
            cmd.CommandText += "FROM V_ACTIVITYSERVICES V ";

            if (filter != null)
            {
                foreach (BaseFilter fil in filter.lstFilters)
                {
                    fil.SetFilterInfo();
                    FilterUtils.AddParam(cmd, fil.sName, fil, ParameterDirection.Input);
                }
                cmd.CommandText += "WHERE 1=1 " + filter.GetFilterConditions();
            }

            // The outer SERV_ID condition also starts the WHERE clause that the paging text
            // extends.
            cmd.CommandText += ") WHERE SERV_ID IS NOT NULL " + (filter != null ? filter.GetFilterPagination(filter.VInfo) : String.Empty);

            cmdCount.Parameters.Clear();
            cmdCount.CommandText = "SELECT COUNT(*) FROM V_ACTIVITYSERVICES WHERE SERV_ID IS NOT NULL ";

            if (filter != null)
            {
                foreach (BaseFilter fil in filter.lstFilters)
                {
                    // Each command needs its own parameter objects, so the filters are bound a
                    // second time for the count.
                    fil.SetFilterInfo();
                    FilterUtils.AddParam(cmdCount, fil.sName, fil, ParameterDirection.Input);
                }
                cmdCount.CommandText += filter.GetFilterConditions();
            }

            if (filter != null)
                foreach (IDataRecord dr in Session.BrowseData(cmdCount))
                    filter.VInfo.RecordCount = (long)(decimal)dr.GetValue(0);

            foreach (IDataRecord dr in Session.BrowseData(cmd))
            {
                // Rows outside the current page are skipped by ProcessThisRecord.
                if (filter == null || filter.VInfo.ProcessThisRecord())
                {
                    ServiceActivity serviceActivity = Session.GetFromRecord<ServiceActivity>(dr);
                    retVal.Add(serviceActivity);
                }
            }

            if (filter != null)
                filter.VInfo.UpdatePagination();
            return retVal.Count > 0 ? retVal.ToArray() : null;
        }
        #endregion
        #endregion
    }
}
