/*
 * Relates a PMS currency code and PMS payment method to a channel currency and extra payment
 * information, one set per hotel channel. CurrencyRelationCollection, bound to a Session, fills
 * itself through LoadByProperty with every relation whose HotelChannelId equals the given
 * identifier. The three IEnumerable properties are untyped, and nothing in this file reads or
 * fills them.
 */
using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class CurrencyRelation : BaseObject
    {
        public System.Guid HotelChannelId
        {
            get;
            set;
        }
        public string PMSCurrencyCode
        {
            get;
            set;
        }
        public string ChannelCurrency
        {
            get;
            set;
        }
        public string ChannelPaymentAdditionalInformation
        {
            get;
            set;
        }
        public string PMSPaymentMethod
        {
            get;
            set;
        }
        public string PMSPaymentMethodName
        {
            get;
            set;
        }
        // Elementos cargados en tiempo de ejecución
        public System.Collections.IEnumerable PMSCurrenciesList { get; set; }
        public System.Collections.IEnumerable PMSPaymentMethodList { get; set; }
        public System.Collections.IEnumerable ChannelCurrenciesList { get; set; }
    }

    public class CurrencyRelationCollection : BaseCollection<CurrencyRelation>
    {
        public CurrencyRelationCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }

}
