/*
 * Loads ServiceRelation objects for one hotel channel by matching the HotelChannelId property
 * through the base collection's LoadByProperty.
 */
using BririRo;
using System;
using ExternalChannelsCommon;
using WebBusiness.Bussines;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Built on a Session directly, unlike the Context-based MainCollection types in this document.
    /// </summary>
    public class ServiceRelationCollection : BaseCollection<ServiceRelation>
    {
        #region Constructors

        public ServiceRelationCollection(Session session)
            : base(session)
        {
        }
        #endregion
            #region LoadFromHotelChannel
        /// <summary>
        /// The property name is passed as the string "HotelChannelId", so it must keep matching
        /// ServiceRelation.HotelChannelId exactly. The loaded objects end up in the base
        /// collection, since this method returns nothing.
        /// </summary>
        public void LoadFromHotelChannel(Guid hotelChannelId)
         {
             LoadByProperty("HotelChannelId",hotelChannelId);
         }
        #endregion
    }
}
