/*
 * Specializes the SynXis reservation import for cloud and HTML5 targets. The cloud class runs an
 * extra special-request conversion check after the inherited checks, and hands each individual
 * reservation to the cloud creation routine. The HTML5 class inherits that extra check but
 * overrides reservation creation again to use the HTML5 routine.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace ExternalChannel.Business
{
    public class CHN_SynXisImportCloud : CHN_SynXisImport
    {
        public CHN_SynXisImportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version) { }


        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            //======================================================================================================================
            base.CheckReservationConversions(reseObj);
            //======================================================================================================================
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckSpecialRequestsConversion(reseObj);
        }


        /// <summary>
        /// Replaces the inherited creation step, passing the index pair unchanged to the cloud
        /// routine.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            //========================================================================================
            MakeIndividualReservationsInCloud(index);
            //========================================================================================
        }
    }


    public class CHN_SynXisImportHTML5 : CHN_SynXisImportCloud
    {
        public CHN_SynXisImportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version) { }


        /// <summary>
        /// Overrides the cloud override, so HTML5 imports keep the special-request check but create
        /// reservations through the HTML5 routine.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            //========================================================================================
            MakeIndividualReservationsInHTML5(index);
            //========================================================================================
        }
    }
}
