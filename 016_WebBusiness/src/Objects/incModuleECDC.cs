/*
 * Relates a PMS document type code and name to a channel document type code and name, one set per
 * hotel channel. DocumentTypeRelationCollection, bound to a Session, fills itself through
 * LoadByProperty with every relation whose HotelChannelId equals the given identifier. The two
 * IEnumerable properties are untyped, and nothing in this file reads or fills them.
 */
using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class DocumentTypeRelation : BaseObject
    {
        public System.Guid HotelChannelId
        {
            get;
            set;
        }
        public string PMSDocumentTypeCode
        {
            get;
            set;
        }
        public string PMSDocumentTypeName
        {
            get;
            set;
        }
        public string ChannelDocumentTypeCode
        {
            get;
            set;
        }
        public string ChannelDocumentTypeName
        {
            get;
            set;
        }

        // Elementos cargados en tiempo de ejecución
        public System.Collections.IEnumerable PMSDocumentTypesList { get; set; }
        public System.Collections.IEnumerable ChannelDocumentTypesList { get; set; }
    }

    public class DocumentTypeRelationCollection : BaseCollection<DocumentTypeRelation>
    {
        public DocumentTypeRelationCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }
}
