namespace ExternalChannel.Business
{
    using System;
    using System.Xml.XPath;
    using ExternalChannel.Data;

    /// <summary>
    /// CHN_SynXisExportPMSDataHTML52
    /// </summary>
    public class CHN_SynXisExportPMSDataHTML52 : CHN_SynXisExportPMSData2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_SynXisExportPMSDataHTML52" /> class.
        /// </summary>
        /// <param name="hotel">The hotel.</param>
        /// <param name="defaultConfigurations">The default configurations.</param>
        /// <param name="dateTimeNow">The date time now.</param>
        /// <param name="exportRequest">The export request.</param>
        /// <param name="lblVersion">The label version.</param>
        /// <param name="version">The version.</param>
        public CHN_SynXisExportPMSDataHTML52(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Finds the PMS data to export.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // Reads the export data from the web front end rather than the cloud system; this
            // override alone selects the source, and the shared base class drives the rest of the
            // export.
            FindHTML5DataToExport();
        }

        /// <summary>
        /// Gets the guest count.
        /// </summary>
        /// <param name="pmsData">The PMS data.</param>
        /// <returns></returns>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // Guests are counted by the persons the prices require, using the HTML5 helper. Keep
            // it paired with the HTML5 data source above, because mixing a source with the other
            // variant's counting helper breaks that match.
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
    }
}
