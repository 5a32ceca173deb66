namespace ExternalChannel.Business
{
    using System.Collections.Generic;
    using System.Linq;

    using ExternalChannel.Data;

    using ExternalChannelsCommon;

    using global::WSHTML5Support.Models;

    /// <summary>
    /// Exports PMS data taken from the HTML5 back end to the channel.
    /// </summary>
    public class CHN_ExpediaExportPMSDataHTML5 : CHN_ExpediaExportPMSData1
    {
        /// <summary>
        /// initializes a new instance of the <see cref="CHN_ExpediaExportPMSDataHTML5" /> class.
        /// </summary>
        /// <param name="hotel">
        /// The hotel.
        /// </param>
        /// <param name="defaultConfigurations">
        /// The default configurations.
        /// </param>
        /// <param name="dateTimeNow">
        /// The date time now.
        /// </param>
        /// <param name="exportRequest">
        /// The export request.
        /// </param>
        /// <param name="lblVersion">
        /// The lbl version.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public CHN_ExpediaExportPMSDataHTML5(
            HotelChannel hotel,
            ChannelConfigurationDefault defaultConfigurations,
            System.DateTime dateTimeNow,
            ExportRequestInProcess exportRequest,
            string lblVersion,
            string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// The find pms data to export.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // This variant reads its data from the HTML5 back end, and the rest of the export is
            // inherited unchanged.
            this.FindHTML5DataToExport();
        }

        /// <summary>
        /// The particular get guest count.
        /// </summary>
        /// <param name="pmsData">
        /// The pms data.
        /// </param>
        /// <returns>
        /// The
        /// <see cref="object"/> .
        /// </returns>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            if (this._hotel.ExportPriceType == EExpediaExportPriceType.PerDay)
            {
                // In the one person price mode no adult counts are listed; the single price
                // applies to the whole room.
                var ret = new GuestCountType { IsPerRoomSpecified = true, IsPerRoom = true };
                return ret;
            }
            else
            {
                GuestCountType ret = null;
                // The result stays null when the data has no price requirements or no MaxAdults,
                // so callers must allow a null guest count.
                if (pmsData.HasExportPriceRequirements)
                {
                    var gcList = new List<GuestCountTypeGuestCount>();
                    if (pmsData.MaxAdults != null)
                    {
                        // A missing minimum starts the list at one adult, so MinAdults 2 and
                        // MaxAdults 4 give counts 2, 3, 4, while a missing minimum with MaxAdults
                        // 3 gives 1, 2, 3.
                        var i = pmsData.MinAdults.HasValue ? pmsData.MinAdults.GetValueOrDefault() : 1;
                        for (; i <= pmsData.MaxAdults.Value; i++)
                        {
                            gcList.Add(new GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = i });
                        }

                        if (pmsData.ExtraAdults != null && pmsData.ExtraAdults.Value)
                        {
                            // The loop leaves i one past MaxAdults, so the extra entry is
                            // MaxAdults plus one; with MaxAdults 3 it adds a count of 4.
                            gcList.Add(new GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = i });
                        }

                        // When MinAdults is greater than MaxAdults the loop adds nothing, yet the
                        // extra entry can still be added, so the list may hold only that one
                        // count.
                        if (gcList.Any())
                        {
                            ret = new GuestCountType { GuestCount = gcList.ToArray() };
                        }
                    }
                }

                return ret;
            }
        }
    }
}
