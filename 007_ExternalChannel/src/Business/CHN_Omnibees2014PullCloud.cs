namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;

    using ExternalChannel.CHNExceptions;
    using ExternalChannel.Data;

    using GalreNex;

    /// <summary>
    /// Cloud Implementantion of OmnibeesPull
    /// </summary>
    public class CHN_Omnibees2014PullCloud : CHN_Omnibees2014Pull
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_Omnibees2014PullCloud" /> class.
        /// </summary>
        /// <param name="hotel">The hotel.</param>
        /// <param name="dateTimeNow">The date time now.</param>
        /// <param name="lblVersion">The BLL version.</param>
        /// <param name="version">The version.</param>
        public CHN_Omnibees2014PullCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        #region Overrides of CHN_Omnibees2014Pull

        /// <summary>
        /// Makes the individual res.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {               
            // Cloud variant: group creation is inherited unchanged, and only the step that creates
            // each reservation goes through the cloud path. The index pair has the same
            // first-position and length meaning as in the confirmation builder.
            MakeIndividualReservationsInCloud(index);
        }

        #endregion
    }
}
