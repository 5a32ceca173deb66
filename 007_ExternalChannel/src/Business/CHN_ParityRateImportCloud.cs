/*
 * Two parity-rate importers that change only how individual reservations are made: each override
 * sends the index pair to a different base-class routine. Constructors pass their arguments
 * unchanged to the base.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class CHN_ParityRateImportCloud : CHN_ParityRateImport
    {
        public CHN_ParityRateImportCloud(ExternalChannel.Data.HotelChannel hotel, System.DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }

    /// <summary>
    /// Deriving from the cloud importer adds nothing here, because this class replaces its only
    /// override.
    /// </summary>
    public class CHN_ParityRateImportHTML5 : CHN_ParityRateImportCloud
    {
        public CHN_ParityRateImportHTML5(ExternalChannel.Data.HotelChannel hotel, System.DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// Overrides the cloud routing, so HTML5 imports never call
        /// MakeIndividualReservationsInCloud.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
