/*
 * Reads PMS request lines from the V_EXPORTREQUESTS view into PMSRequest objects, with optional
 * filter, order and paging. It looks up the elements of one line through a
 * PMSRequestElementCollection created on first use, and tells whether a line id exists in
 * twnh_cexd. LoadBySerchCriteria nests three selects: filtering inside, ROW_NUMBER in the chosen
 * order in the middle, and the ECHH_ID check plus paging text outside. The element collection is
 * created once per instance and reused by every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using GalreNex;
using BririRo;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    public class PMSRequestCollection : MainCollection<PMSRequest>
    {
        /// <summary>
        /// Shared by every call to GetPMSRequestElementByRequestLineId on this instance. It is
        /// created by the PMSRequestElements getter on first access.
        /// </summary>
        PMSRequestElementCollection _pmsRequestElements;

        public PMSRequestCollection(Context context) :
            base(context)
        {
        }

        /// <summary>
        /// Returns null, not an empty array, when no row is kept. With a null filter there are no
        /// conditions, no paging and no outer ORDER BY, and every remaining row is mapped.
        /// </summary>
        public PMSRequest[] LoadBySerchCriteria(FilterCriterias filter)
        {
            List<PMSRequest> lista = new List<PMSRequest>();
            IDbCommand command = Session.Connection.CreateCommand();
            IDbCommand commandAux = Session.Connection.CreateCommand();

            // Used both in ROW_NUMBER OVER and as the outer ORDER BY. It is replaced only when the
            // filter asks for a direction other than fodNone.
            string inOrder = " ORDER BY EXRQ_CALLFROM DESC";
            if (null != filter)
            {
                filter.InitializeData();
                if (filter.VOrder.Direction != FilterOrderDirection.fodNone)
                    inOrder = filter.GetFilterOrder(filter.VOrder.Column, filter.VOrder.Direction);
            }

            command.Parameters.Clear();
             
            command.CommandText = "SELECT * ";
            command.CommandText += "FROM ( ";
            command.CommandText += "SELECT dat.*, ROW_NUMBER() OVER (" + inOrder + ") AS ROW_NUMBER ";
            command.CommandText += "FROM ( ";
            command.CommandText += "SELECT DISTINCT V.ECHH_ID, V.EXRQ_ID, V.GRUP_NAME, V.HOTE_NAME ,V.ECHN_CODE, V.ECHH_DESC, V.EXRQ_ORIG, V.EXHH_TYPE, V.PMS_PACK, V.EXRQ_CALLFROM, V.EXRQ_CALLTO, V.EXHH_DONE, V.EXHH_STAT, V.EXHH_DING, V.EXRQ_FROM, V.EXRQ_TO, V.EXHH_ID, V.EXSY_ID ";
            command.CommandText += "FROM V_EXPORTREQUESTS V WHERE 1=1 ";

            // Condiciones
            if (null != filter)
            {
                foreach (BaseFilter f in filter.lstFilters)
                {
                    f.SetFilterInfo();
                    // Parameters are added before the condition text that refers to them is
                    // appended.
                    FilterUtils.AddParam(command, f.sName, f, ParameterDirection.Input);
                }
                //Este método permite recuperar las solicitudes que corresponden  a las reglas de precio.
                filter.AddPMSRequestFiltersManually(command);
                command.CommandText += filter.GetFilterConditions();				 
            }
            command.CommandText += ") dat ";
            command.CommandText += ") pag ";
            // The ECHH_ID check sits outside the numbered select, so rows with a null ECHH_ID are
            // dropped only after they have taken a row number.
            command.CommandText += " WHERE ECHH_ID IS NOT NULL ";
            if (filter != null)
            {
                command.CommandText += filter.GetFilterPagination(filter.VInfo);
                command.CommandText += inOrder;
            }

            // Per-row selection through ProcessThisRecord runs between this reset and
            // UpdateDynamicPagination, and all three use the same VInfo.
            if (filter != null)
                filter.VInfo.RecordCount = int.MaxValue;
            foreach (IDataRecord rec in Session.BrowseData(command))
            {
                if (filter == null || filter.VInfo.ProcessThisRecord())
                {
                    PMSRequest oR = Session.GetFromRecord<PMSRequest>(rec);
                    lista.Add(oR);
                }
            }
            if (filter != null)
                filter.VInfo.UpdateDynamicPagination();
            return lista.Count > 0 ? lista.ToArray() : null;
        }

        public PMSRequestElement[] GetPMSRequestElementByRequestLineId(Guid requestLineId)
        {
            PMSRequestElements.LoadByRequestLineId(requestLineId);
            return PMSRequestElements.Count > 0 ? PMSRequestElements.ToArray() : null;
        }     

        public PMSRequestElementCollection PMSRequestElements
        {
            get
            {
                return _pmsRequestElements ?? (_pmsRequestElements = NewPMSRequestElementsCollection());
            }
        }

        public PMSRequestElementCollection NewPMSRequestElementsCollection()
        {
            return new PMSRequestElementCollection(Session);
        }
       
        /// <summary>
        /// Returns true when requestLineId exists as cexd_id in twnh_cexd, filling the outputs with
        /// that row's cexd_id and cexp_id. Otherwise it returns false and both outputs stay null.
        /// Both columns are read as byte arrays and turned into Guids. A string that is not GUID
        /// text makes new Guid throw.
        /// </summary>
        public bool IsClassifierLine(string requestLineId, out Guid? classifierLine, out Guid? classifierRequest)
        {
            classifierLine = null;
            classifierRequest = null;

            string command = "select cexd_id, cexp_id from twnh_cexd where cexd_id = :cexd_id ";

            foreach (IDataRecord rec in Session.BrowseData(command,
                    ParameterCollection.Set("cexd_id", new Guid(requestLineId))))
            {
                classifierLine = new Guid((byte[])rec.GetValue(0));
                classifierRequest = new Guid((byte[])rec.GetValue(1));
                // Only the first matching row is used.
                break;
            }

            return classifierLine != null;
        }
    }
}
