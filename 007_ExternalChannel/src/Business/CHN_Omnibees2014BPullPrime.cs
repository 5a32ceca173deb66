namespace ExternalChannel.Business
{
    using System;

    using ExternalChannel.Data;

    /// <summary>
    /// This class presents communication tasks necessary to the integration between BrateRo and Omnibees.
    /// </summary>
    public class CHN_Omnibees2014BPullPrime : CHN_Omnibees2014Pull
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_Omnibees2014BPullPrime"/> class.
        /// </summary>
        /// <param name="hotel">
        /// The hotel.
        /// </param>
        /// <param name="dateTimeNow">
        /// The date time now.
        /// </param>
        /// <param name="lblVersion">
        /// The lbl version.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public CHN_Omnibees2014BPullPrime(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }
    }
}
