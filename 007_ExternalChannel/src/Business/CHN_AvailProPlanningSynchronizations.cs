using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using VellaRel;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Asks AvailPro whether the hotel's planning must be sent again. When the answer asks for a
    /// resynchronization, a synchronization export request is stored for the hotel channel, for
    /// the period AvailPro gives or for the whole planning, and the normal export sends it.
    /// </summary>
    public class CHN_AvailProPlanningSynchronizations : ChannelBase
    {
        #region Properties

        protected string UrlPlanningSynchronization { get; set; }
        private int PlanningSynchronizationTimeOut { get; set; }

        /// <summary>
        /// Identifier of this synchronization: stored as the synchronization and export request
        /// identifier, and shown in the error mail.
        /// </summary>
        public string SynchronizeId { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// A non-empty PlanningSynchronization URL of the hotel wins over the default; a hotel
        /// timeout wins over the default timeout.
        /// </summary>
        public CHN_AvailProPlanningSynchronizations(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, dateTimeNow)
        {
            string urlPlanningSynchronization = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
                hotel.SpecificUrls.TryGetValue(EUrlType.PlanningSynchronization, out urlPlanningSynchronization);
            UrlPlanningSynchronization = !string.IsNullOrEmpty(urlPlanningSynchronization) ? urlPlanningSynchronization : defaultConfigurations.UrlPlanningSynchronization;
            PlanningSynchronizationTimeOut = hotel.PlanningSynchronizationTimeOut ?? defaultConfigurations.TimeOutPlanningSynchronization;
            SynchronizeId = Guid.NewGuid().ToHex();
        }

        #endregion

        #region Main methods

        /// <summary>
        /// Asks the channel and stores the export request it calls for. Any failure to get an
        /// answer is raised as a ChannelCommunicationException.
        /// </summary>
        /// <param name="eraseHistory">true sends every value of the period again, not only the
        /// ones changed since the last export</param>
        public virtual void PlanningSynchronization(bool eraseHistory)
        {
            object retrievalResponse = null;
            bool result = false;
            string error = null;

            GeneralLog.TraceInfo("Planning synchronization from ExternalChannel Channel: {0}, HotelCode: {1}, HotelChannelID: {2}, ChannelHotelCode: {3}, SynchronizeId: {4}",
                                  _hotel.ChannelType.ToString(), _hotel.HotelCode, _hotel.HotelChannelRelationCode.Value.ToHex(), _hotel.ChannelHotelCode, SynchronizeId);
            try
            {
                result = PlanningSynchronizationCommunication(out retrievalResponse, out error);
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while 'PlanningSynchronization' from ExternalChannel: ", ex);
                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            if (!result)
                throw new ChannelCommunicationException(!string.IsNullOrEmpty(error) ? error : "Invalid ExternalChannel response");

            ProcessPlanningSynchronization((PlanningSynchornizationRS)retrievalResponse, eraseHistory);
        }

        /// <summary>
        /// Sends the hotel's channel code; true when an answer was read.
        /// </summary>
        protected virtual bool PlanningSynchronizationCommunication(out object retrievalResponse, out string error)
        {
            ECode errorCode = ECode.None;
            PlanningSynchornizationRQ request = new PlanningSynchornizationRQ
            {
                authentication = new Authentication { login = GetComunicationUser(), password = GetComunicationPassword() },
                inventoryUpdate = new InventoryUpdateRQ { hotelId = _hotel.ChannelHotelCode }
            };

            HTTPPost(UrlPlanningSynchronization, PlanningSynchronizationTimeOut, request, EPostType.PlanningSynchronization, out retrievalResponse, out error, out errorCode);
            if (!string.IsNullOrEmpty(error))
                GeneralLog.TraceError(error, (Exception)null);

            return retrievalResponse != null;
        }

        /// <summary>
        /// Without resynch nothing is stored. With it, one synchronization request with one export
        /// request for availability, prices and restrictions is stored; the period is the one
        /// AvailPro sends, or open at both ends for the whole planning or when none is sent.
        /// </summary>
        protected virtual void ProcessPlanningSynchronization(PlanningSynchornizationRS response, bool eraseHistory)
        {
            if (response == null || response.inventoryUpdate == null || !response.inventoryUpdate.resynch)
            {
                GeneralLog.TraceVerbose("No planning synchronization requested for hotelChannel: {0}", _hotel.HotelChannelRelationCode.Value.ToHex());
                return;
            }

            DateTime? dateFrom = null;
            DateTime? dateTo = null;
            if (!response.inventoryUpdate.wholePlanning && response.inventoryUpdate.period != null)
            {
                dateFrom = response.inventoryUpdate.period.from.Date;
                dateTo = response.inventoryUpdate.period.to.Date;
            }

            PMSSynchronizeRequest synchronizeRequest = new PMSSynchronizeRequest
            {
                HotelChannelId = _hotel.HotelChannelRelationCode,
                BookingChannelId = _hotel.BookingChannelId,
                SynchronizeRequestIdentifier = SynchronizeId,
                DateFrom = dateFrom,
                DateTo = dateTo
            };

            PMSExportRequest exportRequest = new PMSExportRequest
            {
                PMSRequestId = SynchronizeId,
                DateFrom = dateFrom,
                DateTo = dateTo,
                EraseHistory = eraseHistory,
                HotelCode = _hotel.HotelCode,
                HotelId = _hotel.HotelId,
                Synchronize = true,
                PMSChannelRequests = new List<PMSChannelRequest>
                {
                    new PMSChannelRequest
                    {
                        HotelChannelId = _hotel.HotelChannelRelationCode,
                        BookingChannelId = _hotel.BookingChannelId,
                        // The store keeps only the types this hotel channel exports.
                        PMSDataRequests = new List<PMSDataRequest>
                        {
                            new PMSDataRequest { PMSDataType = EExportElementType.Availability },
                            new PMSDataRequest { PMSDataType = EExportElementType.Prices },
                            new PMSDataRequest { PMSDataType = EExportElementType.Restrictions }
                        }
                    }
                }
            };

            GeneralLog.TraceVerbose("Planning synchronization {0} requested for hotelChannel: {1}, from: {2}, to: {3}", SynchronizeId, _hotel.HotelChannelRelationCode.Value.ToHex(),
                                     dateFrom.HasValue ? dateFrom.Value.ToShortDateString() : "-", dateTo.HasValue ? dateTo.Value.ToShortDateString() : "-");

            ManagePMSExportedData dataAccess = new ManagePMSExportedData();
            dataAccess.InsertExportRequest1(new List<ExportRequestGeneric>
            {
                new ExportRequestGeneric { SynchronizeRequest = synchronizeRequest, AtomicExportRequestList = new List<PMSExportRequest> { exportRequest } }
            }, DateTimeNow);
        }

        #endregion

        #region Communication methods

        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            return requestObj.ToXml(Encoding.UTF8);
        }

        /// <summary>
        /// The reader ignores DTDs and has no resolver, so the answer cannot pull in external
        /// entities.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PlanningSynchornizationRS));
            using (System.IO.MemoryStream xmlStream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(responseObj)))
            using (XmlReader xmlReader = XmlReader.Create(xmlStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                return serializer.Deserialize(xmlReader);
        }

        #endregion
    }
}
