/*
 * Uses the synchronous push flow of CHN_FastbookingPushSync unchanged, except that creating each
 * reservation group is routed to the Cloud variant of the individual-reservation step.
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
   ///    - Integration with Cloud
   /// 
   /// </summary>
   public class CHN_FastbookingPushSyncCloud : CHN_FastbookingPushSync
   {
      public CHN_FastbookingPushSyncCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) :
         base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
      {

      }
      /// <summary>
      /// The argument is the same start-and-count pair used by ListReseIndex, passed through
      /// unchanged.
      /// </summary>
      protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
      {
         MakeIndividualReservationsInCloud(index);
      }
   }
}
