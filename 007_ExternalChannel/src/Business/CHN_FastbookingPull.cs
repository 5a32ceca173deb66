/*
 * A pull-mode channel class that adds nothing beyond a constructor, so all its behaviour is
 * inherited from CHN_Fastbooking, which receives the hotel, default configuration, current time
 * and both version strings unchanged.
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
   ///    - Pull integration
   /// 
   /// </summary>
   public class CHN_FastbookingPull : CHN_Fastbooking
   {

      public CHN_FastbookingPull(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) :
         base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
      {

      }

   }            
}
