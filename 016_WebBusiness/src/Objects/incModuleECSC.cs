/*
 * Tracks requests to export classifiers. An ExportClassifierRequest holds a hotel, dates for the
 * PMS request, the start of processing and completion, and a state. Each ExportClassifierDetail
 * links back through ExportClassifierRequestId and holds a hotel channel, a classifier type, an
 * update date and its own state. ExportClassifierRequestCollection exposes a detail collection
 * that shares its Session.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class ExportClassifierRequest : BaseObject
    {
        public Guid HotelId
        {
            get;
            set;
        }

        public DateTime DatePMSRequest
        {
            get;
            set;
        }

        public DateTime? DateStartProcessing
        {
            get;
            set;
        }

        public DateTime? DateProcesed
        {
            get;
            set;
        }

        public EExportClassifiersState State
        {
            get;
            set;
        }
    }

    public class ExportClassifierDetail : BaseObject
    {
        public Guid ExportClassifierRequestId
        {
            get;
            set;
        }

        public Guid HotelChannelId
        {
            get;
            set;
        }

        public EClassifiersType ClassifierType
        {
            get;
            set;
        }

        public DateTime DateUpdate
        {
            get;
            set;
        }

        public EExportClassifiersState State
        {
            get;
            set;
        }
    }

    public class ExportClassifierRequestCollection : BaseCollection<ExportClassifierRequest>
    {
        private ExportClassifierDetailCollection _exportClassifierDetails;

        public ExportClassifierRequestCollection(Session session)
            : base(session)
        {
        }

        public ExportClassifierDetailCollection ExportClassifierDetails
        {
            get
            {
                // Created on first access and cached, so every read returns the same detail
                // collection with whatever it has already loaded.
                return _exportClassifierDetails ?? (_exportClassifierDetails = NewExportClassifierDetailCollection());
            }
        }

        /// <summary>
        /// Builds a new detail collection on the same Session on each call, independent of the
        /// cached ExportClassifierDetails instance.
        /// </summary>
        public ExportClassifierDetailCollection NewExportClassifierDetailCollection()
        {
            return new ExportClassifierDetailCollection(Session);
        }
    }

    public class ExportClassifierDetailCollection : BaseCollection<ExportClassifierDetail>
    {
        public ExportClassifierDetailCollection(Session session)
            : base(session)
        {
        }
    }
}
