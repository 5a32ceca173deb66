using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;
using System.Linq;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Cubilis Export Data (Availability & Rates & Restrictions)
    /// </summary>
    public class CHN_CubilisExportPMSData : ExportPMSDataBase
    {
        #region Constants

        /// <summary>
        /// Source Hotel Type
        /// </summary>
        private const string HOTELSOURCEID = "1";
        /// <summary>
        /// Sorurce PMS Type
        /// </summary>
        private const string PMSSOURCEID = "2";

        #endregion Constants

        #region Properties

        /// <summary>
        /// Channel Url to communicate with Cubilis
        /// </summary>
        protected string UrlCubilisSendHotelExportData { get; set; }

        /// <summary>
        /// Timeout to get reservations
        /// </summary>
        protected int TimeoutGetReservations { get; set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Information of the Hotel</param>
        /// <param name="defaultConfigurations"> default channel configurations</param>
        /// <param name="dateTimeNow"></param>
        public CHN_CubilisExportPMSData(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // The export endpoint defaults to UrlExportAvailability unless the hotel supplies a
            // non-empty Availabilty URL. The timeout uses the hotel's AvailabilityTimeOut when it
            // is set.
            string urlAction = string.Empty;

            if (hotel.SpecificUrls != null
                && hotel.SpecificUrls.Any())
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlAction);

            UrlCubilisSendHotelExportData = !string.IsNullOrEmpty(urlAction) ? urlAction : defaultConfigurations.UrlExportAvailability;
            TimeoutGetReservations = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
        }

        /// <summary>
        /// Rate export from a file Http
        /// </summary>
        /// <param name="exportFile"></param>
        /// <returns></returns>
        public override bool ExportRateFromFile(string exportFile)
        {
            object retrievalResponse = null;
            string reasonError;

            // The file is posted as RateUpdateRQ. SerializeObject and DeserializeObject here only
            // handle AvailRateUpdateRQ.
            return HttpPostFromFile(exportFile, this.UrlCubilisSendHotelExportData, this.TimeoutGetReservations, ChannelComunicationBase.EPostType.RateUpdateRQ, out retrievalResponse, out reasonError);
        }
        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Serialize an object as a request of a Post message
        /// </summary>
        /// <param name="requestObj">Object to serialize</param>        
        /// <returns>Serialized information (string)</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string retorno = string.Empty;

            // Type of request is XML request, we have to serialize the object
            XmlSerializer serializer = null;
            XmlDocument xDoc = new XmlDocument();

            if (postType == EPostType.AvailRateUpdateRQ)
                serializer = new XmlSerializer(typeof(CubilisMessages.OTA_HotelAvailNotifRQ));

            if (serializer != null)
            {
                MemoryStream memStream = new MemoryStream();
                serializer.Serialize(memStream, requestObj);
                memStream.Position = 0;
                StreamReader streamReader = new StreamReader(memStream);
                string xmlString = streamReader.ReadToEnd().ToString();
                retorno = xmlString;
            }
            return retorno;
        }

        /// <summary>
        /// Deserialize an object as a response of a Post message
        /// </summary>
        /// <param name="responseObj">Information to deserialize</param>
        /// <returns> Deserialize Object</returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(responseObj);

            XmlNode xmlNodes = null;

            object retorno = null;

            XmlSerializer serializer = null;
            if (postType == Business.ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(CubilisMessages.MessageAcknowledgementType));
                // The element is looked up by the OTA_HotelAvailNotifRS root name but deserialized
                // as MessageAcknowledgementType. The serializer type must be able to read that
                // root element.
                xmlNodes = xDoc["OTA_HotelAvailNotifRS"];
            }

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (serializer != null)
            {
                if (xmlNodes != null)
                {
                    MemoryStream ms = new MemoryStream(encoding.GetBytes(xmlNodes.OuterXml));
                    XmlTextWriter xmlCoder = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                    retorno = serializer.Deserialize(ms);
                }
            }
            return retorno;
        }

        /// <summary>
        /// Build particular channel message to export data depending on the information type
        /// </summary>
        /// <param name="pmsData">Data information</param>
        /// <exception cref="ArgumentNullException">Information of the reservation is null</exception>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {


            // Only availability is turned into a message. Restriction and price items produce no
            // entry in DataToExport.
            if (pmsData.ElemenType == EExportElementType.Availability)
            {
                int quantity = 0;
                CubilisMessages.AvailStatusMessageType availStatusMsgType = new CubilisMessages.AvailStatusMessageType();
                availStatusMsgType.StatusApplicationControl = new CubilisMessages.StatusApplicationControlType();
                availStatusMsgType.StatusApplicationControl.Start = pmsData.FromDate;
                // End is set one day past ToDate. For example, ToDate 10 March is sent as End 11
                // March, so the PMS range is shifted to an end date the channel treats as
                // exclusive.
                availStatusMsgType.StatusApplicationControl.End = pmsData.ToDate.AddDays(1);

                //Room Type
                if (!String.IsNullOrEmpty(pmsData.ChannelRoomTypeCode))
                    availStatusMsgType.StatusApplicationControl.InvCode = pmsData.ChannelRoomTypeCode;
                //Rate Plan
                if (!String.IsNullOrEmpty(pmsData.ChannelRatePlanCode))
                    availStatusMsgType.StatusApplicationControl.RatePlanID = pmsData.ChannelRatePlanCode;

                if (pmsData.ElemenType == EExportElementType.Availability)
                    availStatusMsgType.BookingLimit = this.TransformAvailabilityValue(pmsData.ValuePMS, out quantity);

                DataToExport.Add(new ChannelDataToExport() { ElemenType = pmsData.ElemenType, ParticularElementMessage = availStatusMsgType });
            }
        }

        /// <summary>
        /// Optimize Grouping Data. Leave only the information for Available cases.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> tempPMSData = new List<PMSDataInfo>();
            tempPMSData.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            Dictionary<string, PMSDataInfo> dictOptimized = new Dictionary<string, PMSDataInfo>();

            string key = string.Empty;
            List<PMSDataInfo> lstOptimized = new List<PMSDataInfo>();
            foreach (PMSDataInfo obj in tempPMSData)
            {
                // The rate plan code is cleared when there is no operator, allotment or virtual
                // projection code. Such rows then collapse to the room-level entry below.
                if (String.IsNullOrEmpty(obj.PMSOperatorCode) && String.IsNullOrEmpty(obj.PMSAllotmentCode) && String.IsNullOrEmpty(obj.PMSVirtualAvailabilityProjectionCode))
                    obj.ChannelRatePlanCode = String.Empty;

                // The dedup key is room|rate|from|to|value|weekday, with "_" standing in for empty
                // parts. For example: "DBL|_|01-03-2024 00:00:00|05-03-2024 00:00:00|4|Monday".
                // The first row seen for a given key is kept.
                key = (!String.IsNullOrEmpty(obj.ChannelRoomTypeCode) ? obj.ChannelRoomTypeCode : "_") + "|" +
                      (!String.IsNullOrEmpty(obj.ChannelRatePlanCode) ? obj.ChannelRatePlanCode : "_") + "|" +
                      obj.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                      obj.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                      (!String.IsNullOrEmpty(obj.ValuePMS) ? obj.ValuePMS : "_") + "|" +
                      obj.WeekDay.ToString();

                if (!dictOptimized.ContainsKey(key))
                {
                    dictOptimized.Add(key, obj);
                    lstOptimized.Add(obj);
                }
            }

            // Restriction and price rows are appended after the deduplicated availability rows
            // without being deduplicated themselves. The order ends up as availability, then
            // restrictions, then prices.
            lstOptimized.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            lstOptimized.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            this.PMSDataInformation.AssignSafe(lstOptimized);
        }

        /// <summary>
        /// Communicate with external URL to Send Data to the Channel
        /// At this level each DataToExport object has the information to  send, a package of data that will be
        /// inserted into a message. It will be necessary to create those messages and send them to the Channel.
        /// The general structure of the request is:
        /// ---OTA_HotelAvailNotifRQ
        /// --------POS
        /// --------AvailStatusMessages
        ///           |
        ///          -------ChannelDataToExport
        ///                     |
        ///                    ----ParticularElementMessage --> Availability, Rates or Restrictions of a particular Room or Rate
        /// </summary>
        /// <returns>true the communication was possible, false otherwise</returns>
        /// <exception cref="ChannelCommunicationException"></exception>
        /// <exception cref="ChannelResponseException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // In the channel's response, a SuccessType item is what sets externalResponse. The
            // last response is kept after the loop so that its errors can be reported.
            CubilisMessages.MessageAcknowledgementType response = null;

            // Set flag to true
            bool success = true;
            externalResponse = true;
            bool allSent = false;
            error = string.Empty;
            ECode eCode = ECode.None;

            object retrievalResponse = null;
            List<CubilisMessages.OTA_HotelAvailNotifRQ> pmsDataRequestObjs = new List<CubilisMessages.OTA_HotelAvailNotifRQ>();

            // All availability messages go into a single request. With no data, the list stays
            // empty, the loop does not run, and the method returns true.
            if (DataToExport.Count > 0)
            {
                CubilisMessages.OTA_HotelAvailNotifRQ pmsDataRequestObj = new CubilisMessages.OTA_HotelAvailNotifRQ();
                pmsDataRequestObjs.Add(pmsDataRequestObj);

                // Set up version
                pmsDataRequestObj.Version = 2.0M;

                // Set up POSs
                List<CubilisMessages.SourceType> pos = new List<CubilisMessages.SourceType>();

                CubilisMessages.SourceType pos1 = null;

                pos1 = new CubilisMessages.SourceType();
                pos1.RequestorID = new CubilisMessages.SourceTypeRequestorID();
                pos1.RequestorID.Type = HOTELSOURCEID;
                pos1.RequestorID.ID = _hotel.CommunicationUser;
                pos1.RequestorID.MessagePassword = _hotel.CommunicationPassword;
                pos.Add(pos1);

                pos1 = new CubilisMessages.SourceType();
                pos1.RequestorID = new CubilisMessages.SourceTypeRequestorID();
                pos1.RequestorID.Type = PMSSOURCEID;
                pos1.RequestorID.ID = _hotel.ChannelHotelCode;
                pos.Add(pos1);

                pmsDataRequestObj.POS = pos.ToArray();

                // Set up availability notifications
                pmsDataRequestObj.AvailStatusMessages = new CubilisMessages.OTA_HotelAvailNotifRQAvailStatusMessages();
                List<CubilisMessages.AvailStatusMessageType> avails = new List<CubilisMessages.AvailStatusMessageType>();
                foreach (ChannelDataToExport dmsValue in DataToExport)
                    avails.Add((CubilisMessages.AvailStatusMessageType)dmsValue.ParticularElementMessage);
                pmsDataRequestObj.AvailStatusMessages.AvailStatusMessage = avails.ToArray();
            }

            int index = 0;
            allSent = pmsDataRequestObjs.Count == 0;

            CubilisMessages.OTA_HotelAvailNotifRQ request = null;
            // Sending stops at the first transport failure or at the first response without a
            // SuccessType.
            while (success && externalResponse && index < pmsDataRequestObjs.Count)
            {
                response = null;
                request = pmsDataRequestObjs[index];
                success = HTTPPost(this.UrlCubilisSendHotelExportData, this.TimeoutGetReservations, request, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out retrievalResponse, out error, out eCode);

                // A response that is not a MessageAcknowledgementType leaves response null, which
                // counts as no external success.
                if (retrievalResponse != null)
                    response = retrievalResponse as CubilisMessages.MessageAcknowledgementType;

                externalResponse = response != null && response.Items != null && response.Items.FirstOrDefault(x => x is CubilisMessages.SuccessType) != null;

                // Next request
                index++;
            }

            // Check for processed exception cases
            if (!externalResponse
                && success
                && response != null
                && response.Items != null
                && response.Items.Length > 0
                && response.Items.FirstOrDefault(x => x is CubilisMessages.ErrorsType) != null)
            {
                CubilisMessages.ErrorsType cubilisErrors = response.Items.FirstOrDefault(x => x is CubilisMessages.ErrorsType) as CubilisMessages.ErrorsType;
                if (cubilisErrors.Error != null
                    && cubilisErrors.Error.Length > 0)
                    error = cubilisErrors.Error[0].Code + " " + ((CubilisMessages.ErrorType)cubilisErrors.Error[0]).Value;

                throw new ChannelResponseException(error);
            }

            return success;
        }

        /// <summary>
        /// Find pms data to export
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }

        #endregion Protected methods
    }
    #region Channel Cubilis - Export Availability and Rates - CLOUD

    /// <summary>
    /// Cubilis Export Data (Availability & Rates & Restrictions)
    /// </summary>
    public class CHN_CubilisExportPMSDataCloud : CHN_CubilisExportPMSData
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Information of the Hotel</param>
        /// <param name="defaultConfigurations"> default channel configurations</param>
        /// <param name="dateTimeNow"></param>
        public CHN_CubilisExportPMSDataCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }
        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Find pms data to export
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }

        #endregion Protected methods
    }

    #endregion Channel Cubilis - Export Availability and Rates - CLOUD

    #region Channel Cubilis - Export Availability and Rates - HTML5

    /// <summary>
    /// Cubilis Export Data (Availability & Rates & Restrictions)
    /// </summary>
    public class CHN_CubilisExportPMSDataHTML5 : CHN_CubilisExportPMSData
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Information of the Hotel</param>
        /// <param name="defaultConfigurations"> default channel configurations</param>
        /// <param name="dateTimeNow"></param>
        public CHN_CubilisExportPMSDataHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }
        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Find pms data to export
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        #endregion Protected methods
    }

    #endregion Channel Cubilis - Export Availability and Rates - HTML5
}
