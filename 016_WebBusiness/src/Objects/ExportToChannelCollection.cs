/*
 * Reads export request lines from the V_EXPORTREQUESTS view into ExportToChannel objects, applying
 * optional filter, order and paging from a FilterCriterias. It also cancels one request line by
 * updating TWNH_EXHH. LoadBySerchCriteria builds one SQL text of three nested selects: the inner
 * one filters, the middle one numbers rows with ROW_NUMBER in the chosen order, and the outer one
 * keeps rows with an ECHH_ID and adds the paging text. PMSRequestElements creates one
 * PMSRequestElementCollection on first use, and GetPMSRequestElementByRequestLineId reuses it for
 * every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using BririRo;
using ExternalChannelsCommon;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    public class ExportToChannelCollection : MainCollection<ExportToChannel>
    {
        /// <summary>
        /// Created by the PMSRequestElements getter on first access and kept for the life of this
        /// collection.
        /// </summary>
        PMSRequestElementCollection _pmsRequestElements;

        public ExportToChannelCollection(Context context) :
            base(context)
        {
        }

        /// <summary>
        /// Returns null, not an empty array, when no row is kept. With a null filter there are no
        /// conditions, no paging and no outer ORDER BY.
        /// </summary>
        public ExportToChannel[] LoadBySerchCriteria(FilterCriterias filter)
        {
            List<ExportToChannel> lista = new List<ExportToChannel>();
            IDbCommand command = Session.Connection.CreateCommand();
            IDbCommand commandAux = Session.Connection.CreateCommand();

            // Default sort puts the latest EXRQ_CALLFROM first. The same text goes inside
            // ROW_NUMBER OVER and, when there is a filter, into the final ORDER BY, so row numbers
            // and output order agree.
            string inOrder = " ORDER BY EXRQ_CALLFROM DESC";
            if(null != filter)
            {
                // Runs before VOrder is read here and before lstFilters is walked below.
                filter.InitializeData();
                if (filter.VOrder.Direction != FilterOrderDirection.fodNone)
                    inOrder = filter.GetFilterOrder(filter.VOrder.Column, filter.VOrder.Direction);
            }

            command.Parameters.Clear();

            command.CommandText = "SELECT * ";
            command.CommandText += "FROM ( ";
            // Numbers the rows after the inner filter has run, in the order given by inOrder.
            command.CommandText += "SELECT dat.*, ROW_NUMBER() OVER (" + inOrder + ") AS ROW_NUMBER ";
            command.CommandText += "FROM ( ";
            // DISTINCT collapses view rows that repeat the same values in all of these columns.
            command.CommandText += "SELECT DISTINCT V.ECHH_ID, V.EXRQ_ID, V.GRUP_NAME, V.HOTE_NAME ,V.ECHN_CODE, V.ECHH_DESC, V.EXRQ_ORIG, V.EXHH_TYPE, V.PMS_PACK, V.EXRQ_CALLFROM, V.EXRQ_CALLTO, V.EXHH_DONE, V.EXHH_STAT, V.EXHH_DING, V.EXRQ_FROM, V.EXRQ_TO, V.EXHH_ID, V.EXSY_ID ";
            // WHERE 1=1 lets the text from GetFilterConditions be appended without a separate
            // first clause.
            command.CommandText += "FROM V_EXPORTREQUESTS V WHERE 1=1 ";

            // Condiciones
            if (null != filter)
            {
                // Each filter's parameter is added before the condition text is appended, so the
                // placeholders in that text have values when the command runs.
                foreach (BaseFilter f in filter.lstFilters)
                {
                    f.SetFilterInfo();
                    FilterUtils.AddParam(command, f.sName, f, ParameterDirection.Input);
                }
                //Este método permite recuperar las solicitudes que corresponden  a las reglas de precio.
                filter.AddPMSRequestFiltersManually(command);
                command.CommandText += filter.GetFilterConditions();				 
            }
            // Closes the inner select as alias dat and the numbered select as alias pag.
            command.CommandText += ") dat ";
            command.CommandText += ") pag ";
            command.CommandText += " WHERE ECHH_ID IS NOT NULL ";
            if (filter != null)
            {
                command.CommandText += filter.GetFilterPagination(filter.VInfo);
                command.CommandText += inOrder;
            }

            // RecordCount is set to int.MaxValue before reading. ProcessThisRecord is then asked
            // for each row, and UpdateDynamicPagination runs after the last one, so one VInfo
            // drives both the per-row choice and the paging totals.
            if (filter != null)
                filter.VInfo.RecordCount = int.MaxValue;
            foreach (IDataRecord rec in Session.BrowseData(command))
            {
                if (filter == null || filter.VInfo.ProcessThisRecord())
                {
                    ExportToChannel oR = Session.GetFromRecord<ExportToChannel>(rec);
                    lista.Add(oR);
                }
            }
            if (filter != null)
                filter.VInfo.UpdateDynamicPagination();
            return lista.Count > 0 ? lista.ToArray() : null;
        }

        /// <summary>
        /// Loads through the shared PMSRequestElements collection and returns its items as an
        /// array, or null when Count is zero.
        /// </summary>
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

        /// <summary>
        /// Builds a new collection bound to this collection's Session each time it is called.
        /// Unlike PMSRequestElements, the result is not cached.
        /// </summary>
        public PMSRequestElementCollection NewPMSRequestElementsCollection()
        {
            return new PMSRequestElementCollection(Session);
        }

        /// <summary>
        /// Changes a line only when its EXHH_STAT is 6 or 8. It then gets EXHH_STAT 25 and
        /// EXHH_DONE set to the local time now. For example, a line at 8 becomes 25, while a line
        /// at 25 or any other state is left as is. A requestLineId that is not GUID text makes new
        /// Guid throw before the update runs. The result is what Session.ExecuteCommand returns.
        /// </summary>
        public int CancelExportRequestByUser(string requestLineId)
        {
            int reqState = 6;
            int reqState2 = 8;
            int reqUserState = 25;

            string strCommand = "UPDATE TWNH_EXHH ";
            strCommand += "SET EXHH_STAT = :EXHH_STAT, ";
            strCommand += "EXHH_DONE = :EXHH_DONE ";
            strCommand += "WHERE EXHH_ID = :EXHH_ID AND (EXHH_STAT = " + reqState.ToString() + " OR EXHH_STAT = " + reqState2.ToString() + ")";

            return Session.ExecuteCommand(strCommand,
                ParameterCollection.Set("EXHH_STAT", reqUserState).Add("EXHH_DONE", DateTime.Now)
                .Add("EXHH_ID", new Guid(requestLineId)));
        }

    }
}
