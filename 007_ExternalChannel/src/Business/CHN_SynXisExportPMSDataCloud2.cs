namespace ExternalChannel.Business
{
    using System;
    using System.Xml.XPath;
    using ExternalChannel.Data;

    /// <summary>
    /// CHN_SynXisExportPMSDataCloud2
    /// </summary>
    public class CHN_SynXisExportPMSDataCloud2 : CHN_SynXisExportPMSData2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_SynXisExportPMSDataCloud2" /> class.
        /// </summary>
        /// <param name="hotel">The hotel.</param>
        /// <param name="defaultConfigurations">The default configurations.</param>
        /// <param name="dateTimeNow">The date time now.</param>
        /// <param name="exportRequest">The export request.</param>
        /// <param name="lblVersion">The label version.</param>
        /// <param name="version">The version.</param>
        public CHN_SynXisExportPMSDataCloud2(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Finds the PMS data to export.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // Reads the export data from the cloud system rather than the web front end; this
            // override is the only difference in source from the HTML5 variant, so the rest of the
            // export flow in the base class stays shared.
            FindCloudDataToExport();
        }

        /// <summary>
        /// Gets the guest count.
        /// </summary>
        /// <param name="pmsData">The PMS data.</param>
        /// <returns></returns>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // Guests are counted by the persons the prices require, using the cloud helper. It
            // must stay paired with the cloud data source above, since the counting helper is
            // matched to where the data came from.
            return ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
        }
    }
}
