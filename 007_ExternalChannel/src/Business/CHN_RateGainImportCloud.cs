using ExternalChannel.Data;
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    ///----------------------------------------------
    /// <summary>
    ///Este es un componente que crea o modifica una reserva basada en un mensaje que llega a través de un WebService para el CloudApi 
    ///</summary>
    ///----------------------------------------------
    public class CHN_RateGainImportCloud : CHN_RateGainImport
    {
        //------------------------------------------------------
        public CHN_RateGainImportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
            
        }//CHN_RateGainImportCloud
        //------------------------------------------------------

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // Each booking is stored through the cloud interface; the index pair is passed on
            // unchanged to the base class routine. Subclasses override this again to pick another
            // store, so code placed here does not run for them.
            this.MakeIndividualReservationsInCloud(index);
        }//MakeIndividualReservations
        //---------------------------------------------------
    }
}
