/*
 * Exports a hotel's room availability to an external channel as OTA_HotelInvCountNotifRQ SOAP
 * messages. OptimizePMSDataInformation clears rate plans from availability records and drops
 * duplicates. BuilParticularMessage splits each record into runs of enabled weekdays and merges
 * them into per-room, per-day entries in _exportPMSDataByRoom. SendParticularData turns those days
 * into periods, builds one request and posts it. SerializeObject wraps the request in a SOAP
 * envelope with a credentials header, and DeserializeObject pulls the response element back out of
 * the SOAP body. Only availability is exported unless a subclass overrides the virtual concept
 * checks.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CHN_OmnibeesExportPMSData : ExportPMSDataGeneral
    {
        /// <summary>
        /// Shared by every instance because it is static; 100 * 1000 gives 100000, which is passed
        /// as the timeout argument of each HTTPPost in SendParticularData. A change through the
        /// setter applies to all later posts.
        /// </summary>
        private static int _externalTimeOut = 100 * 1000;
        public static Int32 ExternalTimeOut
        {
            get { return CHN_OmnibeesExportPMSData._externalTimeOut; }
            set { CHN_OmnibeesExportPMSData._externalTimeOut = value; }
        }

        /// <summary>
        /// Static fallback endpoint. The constructor copies it only when the hotel has no
        /// ExternalEndPoint, so changing it later does not affect instances already built.
        /// </summary>
        private static string _urlOmnibeesSendExportDataDefault = "https://pms.omnibees.com/OTA2014B/PullWebService.asmx";
        public static string UrlOmnibeesSendExportDataDefault
        {
            get
            {
                return CHN_OmnibeesExportPMSData._urlOmnibeesSendExportDataDefault;
            }
            set
            {
                CHN_OmnibeesExportPMSData._urlOmnibeesSendExportDataDefault = value;
            }
        }

        protected string Key { get; set; }
        protected string UrlOmnibeesExportData { get; set; }

        public CHN_OmnibeesExportPMSData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // A null or empty ExternalEndPoint falls back to the static default. The chosen URL
            // stays fixed for the instance's lifetime and is used by every post.
            this.UrlOmnibeesExportData = !string.IsNullOrEmpty(hotel.ExternalEndPoint) ? hotel.ExternalEndPoint : UrlOmnibeesSendExportDataDefault;
        }

        /// <summary>
        /// Posts the file contents as a RateUpdateRQ to the instance endpoint. The parsed response
        /// and the error text are discarded, and only the boolean result of HttpPostFromFile is
        /// returned.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            Object response;
            string error;
            return (HttpPostFromFile(exportFile, UrlOmnibeesExportData, ChannelComunicationBase.EPostType.RateUpdateRQ, out response, out error));
        }

        /// <summary>
        /// Only AvailRateUpdateRQ has a serializer, so any other post type yields an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string serialized = string.Empty;
            XmlSerializer reqSerializer = null;
            XmlDocument doc = new XmlDocument();

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ) reqSerializer = new XmlSerializer(typeof(OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ));

            if (reqSerializer != null)
            {
                MemoryStream body = new MemoryStream();
                reqSerializer.Serialize(body, requestObj);
                body.Position = 0;
                StreamReader reader = new StreamReader(body);
                string s = reader.ReadToEnd();

                // Reloading the serializer output lets the root element be taken as a node. Its
                // OuterXml can then go into the SOAP body without the XML declaration that the
                // serializer writes.
                doc.LoadXml(s);

                XmlNode bodyNode = null;
                // If the root element is not named OTA_HotelInvCountNotifRQ, bodyNode stays null
                // and the method returns an empty string.
                bodyNode = doc["OTA_HotelInvCountNotifRQ"];

                if (bodyNode != null)
                {
                    // The credentials header carries a fixed user code plus the communication user
                    // and password. Both go through SecurityElement.Escape, so characters such as
                    // < or & in them cannot break the XML.
                    serialized = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">  " +
                                "<soapenv:Header>    " +
                                "<OmnibeesCredentials xmlns=\"http://connectors.omnibees.com/\">    " +
                                "<UserCode>AlmeVo</UserCode> " +
                                "    <UserName>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</UserName> " +
                                "    <UserPassword>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</UserPassword> " +
                                "  </OmnibeesCredentials> " +
                                "  </soapenv:Header>  " +
                                "<soapenv:Body> " + bodyNode.OuterXml + " </soapenv:Body>  " +
                                "</soapenv:Envelope> ";
                }
            }

            return serialized;
        }

        /// <summary>
        /// LoadXml throws on malformed text. For any post type other than AvailRateUpdateRQ, or
        /// when GetBodyElement returns null, the result is null.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlResp = new XmlDocument();
            xmlResp.LoadXml(responseObj);

            XmlNode nodeResponse = null;
            Object response = null;

            XmlSerializer ackSerializer = null;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                ackSerializer = new XmlSerializer(typeof(OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRS));
                nodeResponse = GetBodyElement("OTA_HotelInvCountNotifRS", xmlResp);
            }

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (ackSerializer != null && nodeResponse != null)
            {
                string xmlRespTrim = nodeResponse.OuterXml;

                // Only the located response element is re-encoded as UTF-8 and deserialized, so
                // the SOAP envelope around it never reaches the serializer.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(xmlRespTrim));
                XmlTextWriter xmlStream = new XmlTextWriter(ms, Encoding.UTF8);

                response = ackSerializer.Deserialize(ms);
            }
            return response;
        }

        /// <summary>
        /// Creates the per-day entry the first time BuilParticularMessage sees a day. It carries
        /// the room and rate codes and the occupancy bounds; Availability, restrictions and prices
        /// are filled in afterwards.
        /// </summary>
        protected override ExportPMSInfo CreateExportPMSInfo(DateTime currentDay, PMSDataInfo pmsDataInfo)
        {
            return new OmnibeesPMSInfo()
            {
                Date = currentDay.Date,
                Room = pmsDataInfo.ChannelRoomTypeCode,
                Rate = pmsDataInfo.ChannelRatePlanCode,
                MinAdults = pmsDataInfo.MinAdults,
                MaxAdults = pmsDataInfo.MaxAdults,
                MinChilds = pmsDataInfo.MinChilds,
                MaxChilds = pmsDataInfo.MaxChilds,
                ExtraAdults = pmsDataInfo.ExtraAdults,
                ExtraChilds = pmsDataInfo.ExtraChilds,
            };
        }

        /// <summary>
        /// Filters which records BuilParticularMessage processes. By default only availability
        /// records pass, and the two checks below return false, so the restriction and price
        /// branches run only in a subclass that overrides them.
        /// </summary>
        protected virtual Boolean ValidExportConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.Availability;
        }

        protected virtual Boolean ExportRestrictionsConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return false;
        }

        protected virtual Boolean ExportPricesConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return false;
        }

        /// <summary>
        /// Splits the record into date runs that cover only enabled weekdays. It then merges each
        /// run day by day into the per-room store and queues the run in DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> pmsDataInformationAgregatedByDays = new List<PMSDataInfo>();

            // A mask of all ones needs no splitting and is passed through as a single run.
            if (pmsData.WeekDays == "1111111")
                pmsDataInformationAgregatedByDays.Add(pmsData);
            else
            {
                PMSDataInfo recordTemp = null;
                Boolean previousRecordStatus = false;
                Boolean recordStatus = false;

                // WeekDays is indexed by DayOfWeek, so position 0 is Sunday. Example: mask 0111110
                // over Friday to Tuesday gives Friday on, Saturday and Sunday off, Monday and
                // Tuesday on. Saturday closes the Friday run. Monday opens a new run, and nothing
                // is added for the off run. The tail step then closes the last run at Tuesday,
                // giving Friday–Friday and Monday–Tuesday.
                for (DateTime currentDay = pmsData.FromDate.Date; currentDay <= pmsData.ToDate.Date; currentDay = currentDay.AddDays(1))
                {
                    recordStatus = pmsData.WeekDays[((int)currentDay.DayOfWeek)] == '1';
                    if (recordTemp == null)
                    {
                        // Each run is a clone with an all-ones mask, since its dates already hold
                        // only enabled days. Runs that start on a disabled day are opened too but
                        // never added.
                        recordTemp = pmsData.Clone();
                        recordTemp.WeekDays = "1111111";
                        recordTemp.FromDate = currentDay.Date;
                        previousRecordStatus = pmsData.WeekDays[((int)currentDay.DayOfWeek)] == '1';
                    }
                    else
                    {
                        if (previousRecordStatus != recordStatus)
                        {
                            if (previousRecordStatus)
                            {
                                // The run ends on the day before the first day whose flag differs.
                                recordTemp.ToDate = currentDay.AddDays(-1);
                                pmsDataInformationAgregatedByDays.Add(recordTemp);
                            }
                            recordTemp = pmsData.Clone();
                            recordTemp.WeekDays = "1111111";
                            recordTemp.FromDate = currentDay.Date;
                            previousRecordStatus = pmsData.WeekDays[((int)currentDay.DayOfWeek)] == '1';
                        }
                    }
                }
                // Closes the last run at the record's ToDate, but only if that run covers enabled
                // days.
                if (recordTemp != null & previousRecordStatus)
                {
                    recordTemp.ToDate = pmsData.ToDate.Date;
                    pmsDataInformationAgregatedByDays.Add(recordTemp);
                }
            }

            ExportData exportData = null;
            ExportPMSInfo chPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> chPMSInfoDict = null;
            int setVal = 0;

            foreach (var pmsDataItem in pmsDataInformationAgregatedByDays)
            {
                if (ValidExportConceptByChannel(pmsDataItem))
                {
                    //'Se busca el diccionario de la habitación correspondiente
                    _exportPMSDataByRoom.TryGetValue(pmsDataItem.ChannelRoomTypeCode, out exportData);
                    if (exportData == null)
                    {
                        //'Si no existe se crea y setea en la colección
                        exportData = new ExportData();
                        // Rooms are keyed by channel room code, and the ExportData created here is
                        // shared by all later records for the same room.
                        _exportPMSDataByRoom.Add(pmsDataItem.ChannelRoomTypeCode, exportData);
                    }
                    if (String.IsNullOrEmpty(pmsDataItem.ChannelRatePlanCode))
                    {
                        //'Se trata de un record de tipod availability por room
                        chPMSInfoDict = exportData.RoomData;
                    }
                    else
                    {
                        //'Se trata de un record con rateplan (availability optimizados) o de los records args
                        exportData.RoomRateData.TryGetValue(pmsDataItem.ChannelRatePlanCode, out chPMSInfoDict);
                        if (chPMSInfoDict == null)
                        {
                            chPMSInfoDict = new Dictionary<DateTime, ExportPMSInfo>();
                            exportData.RoomRateData.Add(pmsDataItem.ChannelRatePlanCode, chPMSInfoDict);
                        }
                    }

                    // Each day has one entry per room, or per room and rate plan, so overlapping
                    // records meet on the same ExportPMSInfo.
                    for (DateTime currentDay = pmsDataItem.FromDate.Date; currentDay <= pmsDataItem.ToDate.Date; currentDay = currentDay.AddDays(1))
                    {
                        chPMSInfoDict.TryGetValue(currentDay, out chPMSInfo);
                        if (chPMSInfo == null)
                        {
                            chPMSInfo = CreateExportPMSInfo(currentDay, pmsDataItem);
                            chPMSInfoDict.Add(currentDay, chPMSInfo);
                        }

                        if (ExportAvailabilityConceptByChannel(pmsDataItem))
                        {
                            // int.Parse throws if the transformed value is not an integer. The
                            // smallest availability wins: records giving 5, then 3, then 4 for a
                            // day leave 3.
                            int availValue = int.Parse(TransformAvailabilityValue(pmsDataItem.ValuePMS, out setVal));
                            if (chPMSInfo.Availability == null || availValue < chPMSInfo.Availability.Value)
                                chPMSInfo.Availability = availValue;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsDataItem))
                        {
                            ProcessLOSRestrictions(chPMSInfo, pmsDataItem);
                            ProcessCloseRestrictions(chPMSInfo, pmsDataItem);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataItem))
                        {
                            // A day's prices come from the first record that reaches this point. A
                            // later record replaces them only when both its maxima are set and it
                            // allows more adults or more children than the stored values;
                            // otherwise the earlier prices stay.
                            if ((chPMSInfo.Price == null || !chPMSInfo.Price.Any())
                                || (pmsDataItem.MaxAdults != null && pmsDataItem.MaxChilds != null
                                && (pmsDataItem.MaxAdults.Value > chPMSInfo.MaxAdults.GetValueOrDefault()
                                || pmsDataItem.MaxChilds.Value > chPMSInfo.MaxChilds.GetValueOrDefault())))
                            {
                                chPMSInfo.Price = pmsDataItem.ListOccupancyPrice;
                                chPMSInfo.TaxIncluded = pmsDataItem.PMSTaxIncluded;
                                chPMSInfo.FixedTaxIncluded = pmsDataItem.PMSFixedTaxIncluded;
                                chPMSInfo.ExportElementAction = pmsDataItem.ExportElementAction;

                                chPMSInfo.MinAdults = pmsDataItem.MinAdults;
                                chPMSInfo.MaxAdults = pmsDataItem.MaxAdults;
                                chPMSInfo.MinChilds = pmsDataItem.MinChilds;
                                chPMSInfo.MaxChilds = pmsDataItem.MaxChilds;
                                chPMSInfo.ExtraAdults = pmsDataItem.ExtraAdults;
                                chPMSInfo.ExtraChilds = pmsDataItem.ExtraChilds;
                            }
                        }
                    }

                    // Every record that passed the concept check is queued, one entry per weekday
                    // run.
                    DataToExport.Add(new ChannelDataToExport()
                    {
                        ElemenType = pmsDataItem.ElemenType,
                        ParticularElementMessage = pmsDataItem
                    });
                }

            }
        }


        /// <summary>
        /// Availability records have their rate plan cleared, so the same availability sent under
        /// several rate plans collapses into one record per room, dates, value and WeekDay. The
        /// first record of each key is kept, and the original records are changed in place.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            //'Ahora agregaremos los record de tipo disponibilidad con y sin rateplan relacionado en ExportData con el mismo rateplan,
            //'por que para el canal, las availabilities no diferencian rateplans, y por la tanto si tenemos un available por un rategplan1 y otro
            //'por un raceplan 2, con la misma disponibilidad, nos quedaremos con un único record
            List<PMSDataInfo> optimizedPMSDataList = new List<PMSDataInfo>();

            optimizedPMSDataList.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            Dictionary<String, PMSDataInfo> dictOldPMSData = new Dictionary<string, PMSDataInfo>();
            String key = String.Empty;

            List<PMSDataInfo> optimizedPMSDataFinalList = new List<PMSDataInfo>();

            foreach (var pmsDataItem in optimizedPMSDataList)
            {
                pmsDataItem.ChannelRatePlanCode = String.Empty;
                // Since the rate plan was just cleared, its part of the key is always _. Empty
                // room codes and empty values also map to _ so they still form a key.
                key = (!String.IsNullOrEmpty(pmsDataItem.ChannelRoomTypeCode) ? pmsDataItem.ChannelRoomTypeCode : "_") + "|" +
                     (!String.IsNullOrEmpty(pmsDataItem.ChannelRatePlanCode) ? pmsDataItem.ChannelRatePlanCode : "_") + "|" +
                    pmsDataItem.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                    pmsDataItem.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                    (!String.IsNullOrEmpty(pmsDataItem.ValuePMS) ? pmsDataItem.ValuePMS : "_") + "|" +
                    pmsDataItem.WeekDay.ToString();

                if (!dictOldPMSData.ContainsKey(key))
                {
                    dictOldPMSData.Add(key, pmsDataItem);
                    optimizedPMSDataFinalList.Add(pmsDataItem);
                }
            }

            // Restrictions and prices follow the availability records unchanged. Records of any
            // other element type are not carried into the new list.
            optimizedPMSDataFinalList.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            optimizedPMSDataFinalList.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));

            this.PMSDataInformation.AssignSafe(optimizedPMSDataFinalList);
        }

        /// <summary>
        /// Builds one inventory entry for a period, with Start and End written as yyyy-MM-dd in the
        /// invariant culture and a single SET count taken from Availability. Availability and both
        /// dates must have values, or Value throws; SendParticularData only passes entries that
        /// have an Availability.
        /// </summary>
        private OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType CreateGenericInventory(ExportPMSInfo chPMSInfo)
        {
            OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType invCount = new OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType();

            invCount.StatusApplicationControl = new OmnibeesMessages.com.omnibees.pmscert.StatusApplicationControlType();
            invCount.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            invCount.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            invCount.StatusApplicationControl.IsRoomSpecified = true;
            invCount.StatusApplicationControl.IsRoom = true;

            if (!String.IsNullOrEmpty(chPMSInfo.Room)) invCount.StatusApplicationControl.InvCode = chPMSInfo.Room;

            invCount.InvCounts = new OmnibeesMessages.com.omnibees.pmscert.BaseInvCountTypeInvCount[1];
            invCount.InvCounts[0] = new OmnibeesMessages.com.omnibees.pmscert.BaseInvCountTypeInvCount()
            {
                ActionTypeSpecified = true,
                ActionType = OmnibeesMessages.com.omnibees.pmscert.sequence_ActionType.SET,
                Count = chPMSInfo.Availability.Value.ToString()
            };

            return invCount;
        }

        /// <summary>
        /// Groups the period entries by AvailStatusMessageKey, creating a list the first time a key
        /// appears, and adds one inventory entry per period.
        /// </summary>
        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<String, List<OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType>> inventoriesByKey)
        {
            List<OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType> invCountList = null;
            OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType invCount = null;

            foreach (var chPMSInfo in quantityByPeriod)
            {
                inventoriesByKey.TryGetValue(chPMSInfo.AvailStatusMessageKey, out invCountList);

                if (invCountList == null)
                {
                    invCountList = new List<OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType>();
                    inventoriesByKey.Add(chPMSInfo.AvailStatusMessageKey, invCountList);
                }

                invCount = CreateGenericInventory(chPMSInfo);
                invCountList.Add(invCount);
            }
        }

        /// <summary>
        /// Builds only the request header: the export process id in hex as UniqueID, version 3.0,
        /// the hotel's chain and hotel codes, and a new GUID EchoToken on every call. The caller
        /// fills in Inventory.
        /// </summary>
        protected OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ CreateAvailabilityMessage()
        {
            OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ availabilityRequest = new OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ();

            availabilityRequest.UniqueID = new OmnibeesMessages.com.omnibees.pmscert.UniqueID_Type()
            {
                Type = "34",
                ID = ExportMessageInformation.ExportProcessID.ToHex()
            };
            availabilityRequest.Version = 3.0M;
            availabilityRequest.Inventories = new OmnibeesMessages.com.omnibees.pmscert.InvCountType()
            {
                ChainCode = _hotel.ChannelHotelChainCode,
                HotelCode = _hotel.ChannelHotelCode
            };
            availabilityRequest.EchoToken = Guid.NewGuid().ToString();

            return availabilityRequest;
        }

        /// <summary>
        /// Returns the transport result from HTTPPost. externalResponse is true only when the
        /// channel's reply has Success set and has no errors or warnings. With nothing to send, no
        /// post is made, and the method returns true with externalResponse true.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRS otaHotelInvCountNotifRS = null;
            Boolean success = true;
            externalResponse = true;
            Boolean thereAreNotDataToSend = false;
            error = String.Empty;
            ECode validationCode = ECode.None;
            Object responseParticular = null;

            List<ExportPMSInfo> quantityByPeriod = null;
            Dictionary<String, List<OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType>> inventoriesByKey = new Dictionary<string, List<OmnibeesMessages.com.omnibees.pmscert.BaseInvCountType>>();
            List<OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ> availabilityRequestList = null;

            //' Se reciben todas las disponibilidades
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (var exportData in _exportPMSDataByRoom.Values)
                {
                    // Only room-level entries that have an Availability and a room code are sent;
                    // per-rate-plan data in RoomRateData is not read here.
                    if (exportData.RoomData != null
                        && exportData.RoomData.Values.Any(x => x.Availability != null && !String.IsNullOrEmpty(x.Room)))
                    {
                        // GetExportPMSInfoByPeriod turns the per-day entries into period entries,
                        // which are then grouped by message key into inventoriesByKey.
                        quantityByPeriod = GetExportPMSInfoByPeriod(exportData.RoomData.Values.Where(x => x.Availability != null && !String.IsNullOrEmpty(x.Room)).ToList(), null,
                            EDataUpdateType.RTInventory);
                        IncludeAvailabilityPeriods(quantityByPeriod, inventoriesByKey);
                    }
                }
            }

            availabilityRequestList = new List<OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ>();

            if (inventoriesByKey.Values != null && inventoriesByKey.Values.Any())
            {
                GeneralLog.TraceVerbose("Hay datos de disponibilidad a enviar {0} ");

                OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ availabilityRequest = null;
                availabilityRequest = CreateAvailabilityMessage();
                availabilityRequestList.Add(availabilityRequest);
                // All inventories from every key go into one request, so the request list holds at
                // most one message.
                availabilityRequest.Inventories.Inventory = inventoriesByKey.Values.SelectMany(x => x).ToArray();

                Int32 invCounter = 1;
                // Each inventory gets a running number starting at 1 as its UniqueID, in the order
                // of the flattened array.
                foreach (var inv in availabilityRequest.Inventories.Inventory)
                {
                    inv.UniqueID = new OmnibeesMessages.com.omnibees.pmscert.UniqueID_Type()
                    {
                        Type = "Other",
                        ID = invCounter.ToString()
                    };

                    invCounter++;
                }
            }

            Int32 i = 0;

            thereAreNotDataToSend = availabilityRequestList.Count == 0;

            OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ request = null;
            // The loop stops at the first transport failure or the first reply that is not clean.
            // error and validationCode keep the values from the last post.
            while (success && externalResponse && i < availabilityRequestList.Count)
            {
                otaHotelInvCountNotifRS = null;
                request = availabilityRequestList[i];
                success = HTTPPost(UrlOmnibeesExportData, ExternalTimeOut, request, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out responseParticular, out error, out validationCode);

                if (responseParticular != null)
                    otaHotelInvCountNotifRS = responseParticular as OmnibeesMessages.com.omnibees.pmscert.OTA_HotelInvCountNotifRS;

                // A null reply, a reply that is not OTA_HotelInvCountNotifRS, or one without
                // Success also counts as not clean. Only replies with errors or warnings lead to
                // the exception below, though.
                if (otaHotelInvCountNotifRS != null
                    && otaHotelInvCountNotifRS.Success != null
                    && (otaHotelInvCountNotifRS.Errors == null || !otaHotelInvCountNotifRS.Errors.Any())
                    && (otaHotelInvCountNotifRS.Warnings == null || !otaHotelInvCountNotifRS.Warnings.Any()))
                    externalResponse = true;
                else
                    externalResponse = false;

                i++;
            }

            // When the post succeeded but the channel reported errors or warnings, their distinct,
            // trimmed, non-empty texts are joined with an HTML line-break separator, which also
            // prefixes the text. The result is thrown as ChannelResponseException instead of being
            // returned.
            if (!externalResponse && success && otaHotelInvCountNotifRS != null && (
                (otaHotelInvCountNotifRS.Errors != null && otaHotelInvCountNotifRS.Errors.Any())
                || (otaHotelInvCountNotifRS.Warnings != null && otaHotelInvCountNotifRS.Warnings.Any())))
            {
                List<String> msgList = new List<String>();
                if (otaHotelInvCountNotifRS.Errors != null && otaHotelInvCountNotifRS.Errors.Any())
                    msgList.AddRange(otaHotelInvCountNotifRS.Errors.Where(x => !String.IsNullOrEmpty(x.Value)).Distinct().Select(x => x.Value));

                if (otaHotelInvCountNotifRS.Warnings != null && otaHotelInvCountNotifRS.Warnings.Any())
                    msgList.AddRange(otaHotelInvCountNotifRS.Warnings.Where(x => !String.IsNullOrEmpty(x.Value)).Distinct().Select(x => x.Value));

                error = "<br></br>" + String.Join("<br></br>", msgList.Where(x => !String.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));

                throw new ChannelResponseException(error);
            }

            return success;
        }

        /// <summary>
        /// Hands data lookup to an inherited finder; the cloud subclass overrides this method to
        /// use FindCloudDataToExport instead.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }
    }
}
