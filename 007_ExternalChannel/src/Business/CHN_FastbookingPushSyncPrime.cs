/*
 * Adds only a constructor to CHN_FastbookingPushSync, so it parses requests, creates reservations
 * and builds replies exactly as that class does, passing all five arguments straight to the base
 * constructor.
 */
namespace ExternalChannel.Business
{
   using ExternalChannel.Data;
   using System;
   using System.Xml.Serialization;
   using ExternalChannelsCommon;
   using DataObjects;
   using WebBusiness;
   using WSCloudSupport;

   /// <summary>
   /// 
   /// Provide specific functionalities for:
   ///    
   ///    - Integration with Prime
   /// 
   /// </summary>
   public class CHN_FastbookingPushSyncPrime : CHN_FastbookingPushSync
   {
      public CHN_FastbookingPushSyncPrime(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) :
         base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
      {

      }
   }
}
