/*
 * Moves an export request to history for one hotel channel by passing it to ManagePMSExportedData
 * together with that hotel's LogExportDays value. Any exception is caught and traced, so Process
 * never throws to its caller.
 */
using System;

using ExternalChannel.Data;
using CommonTraceLog;

namespace ExternalChannel.Business
{
    public class ExportRequestToHistoryBase
    {
        #region Properties
        protected HotelChannel _hotelChannel;
        protected MoveExportRequestInProcess ExportRequestMoveToHistoryInProcess { get; set; }
        #endregion

        #region Constructors
        public ExportRequestToHistoryBase(MoveExportRequestInProcess exportRequestMoveToHistoryInProcess,
             HotelChannel hotelChannel)
        {
            _hotelChannel = hotelChannel;
            ExportRequestMoveToHistoryInProcess = exportRequestMoveToHistoryInProcess;
        }
        #endregion

        #region Canal specific Process
        public void Process()
        {
            ManagePMSExportedData managePMSExportedData = new ManagePMSExportedData();

            try
            {
                managePMSExportedData.ProcessRequestToHistory(ExportRequestMoveToHistoryInProcess, _hotelChannel.LogExportDays);
            }
            catch (Exception ex)
            {
                // The error is only logged. Nothing is rethrown or returned, so the caller cannot
                // tell a failed move from a successful one.
                GeneralLog.TraceError("otro tipo de error: informa que el proceso quedo como pendiente y le pone estado None, para que pueda volver a ser tratado: ", ex);
            }
        }
        #endregion

    }

    
}
