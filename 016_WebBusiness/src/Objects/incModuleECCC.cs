/*
 * Maps PMS credit card codes and names to channel card codes and names for one hotel channel.
 * CreditCardRelationCollection loads relations by HotelChannelId. When it saves a relation flagged
 * as default, it clears the default flag in the database on every other relation of that channel.
 */
using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class CreditCardRelation : BaseObject
    {
        public System.Guid HotelChannelId
        {
            get;
            set;
        }
        public string PMSCreditCardCode
        {
            get;
            set;
        }
        public string PMSCreditCardName
        {
            get;
            set;
        }
        public string ChannelCreditCardCode
        {
            get;
            set;
        }
        public string ChannelCreditCardName
        {
            get;
            set;
        }
        public string ChannelCreditCardAdditionalInformation
        {
            get;
            set;
        }
        public bool IsDefault
        {
            get;
            set;
        }
        //Elementos cargados en tiempo de ejecución
        public System.Collections.IEnumerable PMSCreditCardsList { get; set; }
        public System.Collections.IEnumerable ChannelCreditCardsList { get; set; }

    }

    public class CreditCardRelationCollection : MainCollection<CreditCardRelation>
    {
        public CreditCardRelationCollection(Context context)
            : base(context)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }

        public override void SaveObject(CreditCardRelation obj)
        {
            // Actualizar los posibles flags de predeterminación
            base.SaveObject(obj);
            // A non-default save stops here, so the flags on the other rows stay as they were.
            if (obj.IsDefault)
            {
                // Runs after the base save, so the saved row keeps its flag. The update excludes
                // that row's ECCC_ID and sets ECCC_DEFA to '0' on every other row with the same
                // ECHH_ID.
                string WPREDEFINED = "update TWNH_ECCC SET ECCC_DEFA = '0' WHERE ECCC_ID <> :ECCC_ID and ECHH_ID = :ECHH_ID ";
                ParameterCollection para = ParameterCollection.Set("ECHH_ID", obj.HotelChannelId).Add("ECCC_ID", obj.Id);
                this.Context.Session.ExecuteCommand(WPREDEFINED, para);
                // Reloads the channel's relations so the objects in memory show the flags that
                // were just cleared in the database.
                LoadFromHotelChannel(obj.HotelChannelId);
            }
        }
    }
}
