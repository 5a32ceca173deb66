/*
 * Inherits the Cloud push flow but overrides its one change again, so each reservation group is
 * created through the HTML5 variant of the individual-reservation step while parsing and replies
 * stay the same.
 */
namespace ExternalChannel.Business
{
   using ExternalChannel.Data;
   using System;
   using System.Collections.Generic;
   using System.Xml.Serialization;
   using ExternalChannelsCommon;
   using DataObjects;
   using WebBusiness;
   using WSCloudSupport;
   using WSHTML5Support;

   /// <summary>
   /// 
   /// Provide specific functionalities for:
   ///    
   ///    - Integration with HTML5
   /// 
   /// </summary>
   public class CHN_FastbookingPushSyncHTML5 : CHN_FastbookingPushSyncCloud
   {
      public CHN_FastbookingPushSyncHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) :
         base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
      {
         
      }

      /// <summary>
      /// This override replaces the Cloud routing it inherits, so MakeIndividualReservationsInCloud
      /// is not called for this class.
      /// </summary>
      protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
      {
         MakeIndividualReservationsInHTML5(index);
      }
   }      
}
