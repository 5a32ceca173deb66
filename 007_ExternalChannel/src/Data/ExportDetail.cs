/*
 * Holds one detail record of an export request. It points back to its parent through
 * ExportRequestCode and carries a nullable update time, an update type and a status.
 */
using System;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Export Detail Class
    /// </summary>
    public class ExportDetail
    {

        public Guid ExportDetailCode { get; set; }

        public Guid ExportRequestCode { get; set; }

        public DateTime? DateUpdate
        {
            get;
            set;
        }

        public EExportRequestStatus RequestStatus { get; set; }

        public ChannelDataInfo.EDataUpdateType Type
        {
            get;
            set;
        }

        public ExportDetail(Guid exportDetailCode,
          Guid exportRequestCode,
          DateTime? dateUpdate,
          ChannelDataInfo.EDataUpdateType type,
          EExportRequestStatus requestStatus)
        {
            // Each argument is copied straight into its property with no checks, so a null
            // dateUpdate stays null.
            this.ExportDetailCode = exportDetailCode;
            this.ExportRequestCode = exportRequestCode;
            this.DateUpdate = dateUpdate;
            this.Type = type;
            this.RequestStatus = requestStatus;
        }

    }
}
