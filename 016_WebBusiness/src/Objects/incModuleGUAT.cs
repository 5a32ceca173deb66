/*
 * Relates a PMS guarantee code and name to a channel guarantee code and name for one hotel
 * channel. GuaranteeRelationCollection, bound to a Session, loads through LoadByProperty every
 * relation whose HotelChannelId equals the given identifier. The two IEnumerable properties are
 * untyped, and nothing in this file reads or fills them.
 */
using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class GuaranteeRelation : BaseObject
    {
        public System.Guid HotelChannelId
        {
            get;
            set;
        }
        public string PMSGuaranteeCode
        {
            get;
            set;
        }
        public string PMSGuaranteeName
        {
            get;
            set;
        }
        public string ChannelGuaranteeCode
        {
            get;
            set;
        }
        public string ChannelGuaranteeName
        {
            get;
            set;
        }
        // Elementos cargados en tiempo de ejecución
        public System.Collections.IEnumerable PMSGuarantiesList { get; set; }
        public System.Collections.IEnumerable ChannelGuarantiesList { get; set; }
    }


    public class GuaranteeRelationCollection : BaseCollection<GuaranteeRelation>
    {
        public GuaranteeRelationCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }
}
