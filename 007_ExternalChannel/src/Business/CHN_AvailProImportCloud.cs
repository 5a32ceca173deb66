using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using Profile = CommonLogLib.Profile;
using WebBusinessLibrary;
using CommonLib.Module;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Importer variant for the hosted edition. Each booking is created through
    /// MakeIndividualReservationsInCloud, and special requests use the edition's own conversion.
    /// </summary>
    public class CHN_AvailProImportCloud: CHN_AvailProImport
    {

        #region constructor

        public CHN_AvailProImportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,
            string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {

        }

        #endregion constructor

        #region MakeIndividualReservations

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }

        #endregion MakeIndividualReservations

        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
        }

        /// <summary>
        /// Only SpecialRequestsConversion runs here, and the base special-request check is not
        /// called, so request text is converted once, in this edition's way.
        /// </summary>
        protected override void CheckSpecialRequestsConversion(ChannelReservationInformation reseObj)
        {
            SpecialRequestsConversion(reseObj);
        }


    }

    /// <summary>
    /// Browser edition. It keeps the hosted special-request conversion it inherits and changes only
    /// how each booking is created.
    /// </summary>
    public class CHN_AvailProImportHTML5 : CHN_AvailProImportCloud
    {

        #region constructor

        public CHN_AvailProImportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,
            string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {

        }

        #endregion constructor

        #region MakeIndividualReservations

        /// <summary>
        /// Creation goes through MakeIndividualReservationsInHTML5 and bypasses the hosted-edition
        /// path.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }

        #endregion MakeIndividualReservations

    }



}
