/*
 * Holds one exported value row for an export request: a From to To date range with a weekday
 * number, the value on each side in AlmeVoValue and ExternalChannelValue, the channel room type
 * and rate plan, and an update time and status. The constructor assigns every argument to its
 * matching property without checks.
 */
using System;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Exported Data
    /// </summary>
    public class ExportedData
    {

        public Guid ExportDataCode { get; set; }
        public Guid ExportRequestCode { get; set; }
        /// <summary>
        /// Unlike the nullable DateUpdate on ExportDetail, this one is a plain DateTime, so every
        /// row built through the constructor must supply an update time.
        /// </summary>
        public DateTime DateUpdate
        {
            get;
            set;
        }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public EExportRequestStatus RequestStatus { get; set; }
        /// <summary>
        /// Stored as a plain int; nothing here limits it to a range of weekday numbers.
        /// </summary>
        public int WeekDay { get; set; }
        public string AlmeVoValue { get; set; }
        public String ExternalChannelValue { get; set; }
        public string ChannelRoomType { get; set; }
        public string ChannelRatePlan { get; set; }

        /// <summary>
        /// The value parameters come in the order externalChannelValue then almeVoValue, the
        /// reverse of the property order; swapping them compiles silently because both are strings.
        /// </summary>
        public ExportedData(Guid exportDataCode,
          Guid exportRequestCode,
          DateTime dateFrom,
          DateTime dateTo,
          int weekDay,
          String externalChannelValue,
          string almeVoValue,
          string channelRoomType,
          string channelRatePlan,
          DateTime dateUpdate,
          EExportRequestStatus requestStatus)
        {
            // Assignments run in a different order from the parameters, which has no effect
            // because each one sets an independent property.
            this.ExportDataCode = exportDataCode;
            this.ExportRequestCode = exportRequestCode;
            this.DateFrom = dateFrom;
            this.DateTo = dateTo;
            this.DateUpdate = dateUpdate;
            this.WeekDay = weekDay;
            this.RequestStatus = requestStatus;
            this.AlmeVoValue = almeVoValue;
            this.ChannelRoomType = channelRoomType;
            this.ChannelRatePlan = channelRatePlan;
            this.ExternalChannelValue = externalChannelValue;
        }

    }
}
