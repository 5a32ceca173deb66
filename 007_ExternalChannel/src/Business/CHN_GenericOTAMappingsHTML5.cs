namespace ExternalChannel.Business
{
    using System;
    using ExternalChannel.Data;

    /// <summary>
    /// The chn_ generic ota mappings html5.
    /// </summary>
    public class CHN_GenericOTAMappingsHTML5 : CHN_GenericOTAMappings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_GenericOTAMappingsHTML5"/> class.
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
        public CHN_GenericOTAMappingsHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {
        }
        
        /// <summary>
        /// The send pms mappings.
        /// </summary>
        protected override void SendPMSMappings()
        {
            // Mappings are sent back to the web edition of the PMS.
            this.SendPMSMappingsToHTML5();
        }

    }
}
