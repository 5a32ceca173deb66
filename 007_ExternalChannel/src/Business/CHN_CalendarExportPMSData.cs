/*
 * Builds an availability calendar for one room-type/rate-plan mapping of a hotel channel and
 * leaves it as text in Response. The constructor turns each mapping row into matching PMSData
 * entries for an Availability request and a Master request over the hotel's default export window.
 * ExportPMSData runs the find, optimize, process and send steps in order, sorts any failure into a
 * Fail or Pending status, and rethrows it as a new exception. BuilParticularMessage splits each
 * PMS item into runs of allowed weekdays and keeps the lowest availability per day under the
 * mapping id. SendParticularData turns every day with availability of zero or less into a "Not
 * available" event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;

using CommonTraceLog;
using AirbnbMessages;
using GalreNex;
using ExternalChannel.CHNExceptions;

namespace ExternalChannel.Business
{
    public abstract class CHN_CalendarExportPMSData : ExportPMSDataGeneral
    {
        /// <summary>
        /// Hex form of the mapping id; it becomes the channel room-type code of every item, so all
        /// data lands under one key of _exportPMSDataByRoom.
        /// </summary>
        protected string _mappingIdStr {get;set;}
        /// <summary>
        /// Calendar text built by SendParticularData; null until that method runs.
        /// </summary>
        public string Response { get; set; }

        public CHN_CalendarExportPMSData(HotelChannel hotel, Guid mappingId)
        {
            _hotel = hotel;
            _mappingIdStr = GalreNex.GuidExt.ToHex(mappingId);

            // The export window comes from the hotel's defaults relative to DateTimeNow.
            DateTime fromDate = hotel.GetDefaultDateFromExport(this.DateTimeNow);
            DateTime toDate = hotel.GetDefaultDateToExport(this.DateTimeNow);

            this.ExportRequest = new ExportRequestInProcess();
            this.ExportRequest.ExportRequestChannelId = _hotel.HotelChannelRelationCode.Value;
            this.ExportRequest.ExportRequestId = Guid.NewGuid();
            this.ExportRequest.ExportRequestByType = new Dictionary<EExportElementType, DataRequest>();
            this.ExportRequest.From = fromDate;
            this.ExportRequest.To = toDate;

            Dictionary<string, PMSData> dicPMSAvailability = new Dictionary<string, PMSData>();
            Dictionary<string, PMSData> dicPMSMaster = new Dictionary<string, PMSData>();

            //Availability and Master PMS information is the same (apart from the channel code concept - we don't want to export the real code)
            ManagePMSRoomTypeRatePlans managePMSRoomTypeRatePlans = new ManagePMSRoomTypeRatePlans();
            // Only mappings of this hotel channel and this mapping id are exported.
            List<MappingRoomTypeRatePlan> mappings = managePMSRoomTypeRatePlans.GetMappingRoomTypeRatePlan(_hotel.HotelChannelRelationCode.Value, mappingId);
            if (mappings != null)
            {
                PMSData pmsAvailability = null;
                PMSData pmsMaster = null;
                foreach (MappingRoomTypeRatePlan mapping in mappings)
                {
                    pmsAvailability = new PMSData();
                    pmsAvailability.EntityCode = mapping.PMSEntityCode;
                    pmsAvailability.AgencyCode = mapping.PMSAgencyCode;
                    pmsAvailability.AllotmentCode = mapping.PMSAllotmentCode;
                    pmsAvailability.VirtualAvailabilityProjectionCode = mapping.PMSVirtualAvailabilityProjectionCode;
                    pmsAvailability.OperatorCode = mapping.PMSOperatorCode;
                    pmsAvailability.PackageCode = mapping.PMSPackageCode;
                    pmsAvailability.PriceRateCode = mapping.PMSPriceRateCode;
                    pmsAvailability.RatePlan = mapping.PMSRatePlan;
                    pmsAvailability.RoomTypeCode = mapping.PMSRoomTypeCode;

                    // The clone gives Master its own objects with the same keys as Availability.
                    pmsMaster = pmsAvailability.Clone();

                    // Dictionary.Add throws ArgumentException if two mappings produce the same
                    // PMSDataStr.
                    dicPMSAvailability.Add(pmsAvailability.PMSDataStr, pmsAvailability);
                    dicPMSMaster.Add(pmsMaster.PMSDataStr, pmsMaster);
                }
            }

            // Both requests share the window but get separate ids; if mappings is null they are
            // still added, with empty PMS data.
            this.ExportRequest.ExportRequestByType.Add(EExportElementType.Availability, new DataRequest() { DataRequestId = Guid.NewGuid(), From = fromDate, To = toDate, PMSDataList = dicPMSAvailability });
            this.ExportRequest.ExportRequestByType.Add(EExportElementType.Master, new DataRequest() { DataRequestId = Guid.NewGuid(), From = fromDate, To = toDate, PMSDataList = dicPMSMaster });
        }

        protected override IEnumerable<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByOperation(EExportElementType elementType, List<MappingRoomTypeRatePlan> mappings, int? minAdults, int? maxAdults, int? minChilds, int? maxChilds, bool? extraAdult, bool? extraChild, ERatePriceType? channelRatePriceType)
        {

            // Returns every mapping unfiltered; the occupancy and price-type parameters are not
            // consulted.
            IEnumerable<MappingRoomTypeRatePlan> res = mappings;
            return res;
        }

        protected override List<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByPMSDataToExport(Guid hotelChannelCode, string pmsEntityCode, string pmsAgencyCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsRoomTypeCode, bool? offShorePricesWhenApply)
        {
            ManagePMSRoomTypeRatePlans managePMSRoomTypeRatePlans = new ManagePMSRoomTypeRatePlans();
            // The channel code is taken from _hotel rather than the hotelChannelCode parameter,
            // and the last argument is fixed at false.
            List<MappingRoomTypeRatePlan> res = managePMSRoomTypeRatePlans.GetMappingRoomTypeRatePlanByPMSDataToExport(_hotel.HotelChannelRelationCode.Value, pmsEntityCode,
                pmsAgencyCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, pmsRoomTypeCode, offShorePricesWhenApply, false);
            return res;
        }

        /// <summary>
        /// This export has no file, serialization or deserialization step, so these overrides
        /// return false, an empty string and null.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            return false;
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            return string.Empty;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object res = null;

            return res;
        }
        public override void ExportPMSData()
        {
            ManagePMSExportedData managePMSExportedData = new ManagePMSExportedData();
            Exception exception = null;

            GeneralLog.TraceVerbose(String.Format("Process export ID: {0}", this.ExportMessageInformation.ExportProcessID.ToHex()));

            List<string> dataRequestsList = new List<string>();

            // Collects this export's own request ids plus the included ones, drops empties and
            // joins them with ", " for the log line.
            dataRequestsList.AddRange(this.ExportRequest.ExportRequestByType.Values.Select(x => x.DataRequestId.ToHex()));
            dataRequestsList.AddRange(this.ExportRequest.DataRequestIncluded.Select(x => x.ToHex()));

            string dataRequestIncluded = String.Join(", ", dataRequestsList.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));

            GeneralLog.TraceVerbose(String.Format("ExportRequestID (exrq_id): {0}, DataRequestIncluded (exhh_id): {1}", this.ExportRequest.ExportRequestId.ToHex(), dataRequestIncluded));

            // Order matters: data must be found before it is optimized, processed into per-day
            // calendar entries and finally sent.
            try
            {
                //Process - Find Data to Export
                FindPMSDataToExport();

                //Process - Data Optimization
                OptimizePMSDataInformation();

                //Process - Data Process
                ProcessPMSData();

                //Send process finished
                SetSendProcessState();
            }
            catch (Exception e)
            {
                //Check Process Exception -  The process ended as error
                if (e is ExportProcessException || (e is AggregateException && ((AggregateException)e).InnerExceptions.Any(x => x is ExportProcessException)))
                {
                    // Rule errors: the message comes from the first ExportProcessException inside
                    // an AggregateException, or from the exception itself. The status becomes
                    // Fail, so the request counts as handled.
                    if (e is AggregateException)
                    {
                        ExportProcessException exportProcessException = (ExportProcessException)((AggregateException)e).InnerExceptions.First(x => x is ExportProcessException);
                        if (exportProcessException != null)
                        {
                            this.InformedError = exportProcessException.Message;
                            exception = new ExportProcessException(this.InformedError);
                        }
                    }
                    else
                    {
                        this.InformedError = e.Message;
                        exception = new ExportProcessException(this.InformedError);
                    }

                    //Falta de informaçao que nao depende da comunicaçao
                    GeneralLog.TraceError("error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha):", e);
                    this.InformedRequestStatus = EExportRequestStatus.Fail;
                }
                else
                {
                    GeneralLog.TraceError("otro tipo de error: informa que el proceso quedo como pendiente y le pone estado None, para que pueda volver a ser tratado: ", e);
                    // Any other error leaves the request Pending so it can be treated again. A
                    // direct PMSCommunicationException keeps its message with a "PMS response: "
                    // prefix; for example "timeout" becomes "PMS response: timeout". Other errors
                    // keep their message unchanged.
                    this.InformedRequestStatus = EExportRequestStatus.Pending;

                    if (e is AggregateException && ((AggregateException)e).InnerExceptions.Any(x => x is PMSCommunicationException))
                    {
                        this.InformedError = ((PMSCommunicationException)((AggregateException)e).InnerExceptions.First(x => x is PMSCommunicationException)).Message;
                        exception = new PMSCommunicationException(this.InformedError);
                    }
                    else
                    {
                        this.InformedError = ((e is PMSCommunicationException) ? "PMS response: " + e.Message : e.Message);
                        exception = new PMSCommunicationException(this.InformedError);
                    }
                }

            }

            // A new exception carrying only the message is thrown, after the status and error text
            // are set.
            if (exception != null)
                throw exception;
        }

        protected override bool ExportAvailabilityConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            // Only items of the Availability element type update the daily availability.
            return (pmsDataInfo.ElemenType == EExportElementType.Availability);
        }

        protected override ExportPMSInfo CreateExportPMSInfo(DateTime currentDay, PMSDataInfo pmsDataInfo)
        {
            ExportPMSInfo res = base.CreateExportPMSInfo(currentDay, pmsDataInfo);
            // Each info covers a single day; CreateGenericInventory later reads FromDate and
            // ToDate as the event start and end.
            res.FromDate = res.Date;
            res.ToDate = res.Date;

            return res;
        }
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> listOfData = new List<PMSDataInfo>();

            // The room code is forced to the mapping hex and the rate and meal codes are cleared,
            // so data goes into RoomData rather than RoomRateData.
            pmsData.ChannelRoomTypeCode = _mappingIdStr;
            pmsData.ChannelRatePlanCode = string.Empty;
            pmsData.ChannelMealPlanCode = string.Empty;


            //Periods
            if (pmsData.WeekDays == "1111111")
            {
                listOfData.Add(pmsData);
            }
            else 
            {
                PMSDataInfo workPmsDataInfo = null;
                bool previousExportValue = false;
                bool exportValue = false;

                // WeekDays is indexed by DayOfWeek with Sunday at 0. Example: "0111110" from a
                // Saturday to the Sunday eight days later opens a disallowed run on Saturday. On
                // Monday it opens an allowed run. On the next Saturday that run is closed at
                // Friday and added. The final Sunday run is disallowed and dropped, leaving one
                // Monday-Friday item.
                for (DateTime day = pmsData.FromDate.Date; day <= pmsData.ToDate.Date; day = day.AddDays(1))
                {

                    // WeekDays must have seven characters, or the index throws.
                    exportValue = (pmsData.WeekDays[(int)day.DayOfWeek] == '1');

                    if (workPmsDataInfo == null)
                    {
                        // The first day opens a run whether allowed or not; disallowed runs are
                        // never added, because a run is added only when its flag is true.
                        workPmsDataInfo = pmsData.Clone();
                        workPmsDataInfo.WeekDays = "1111111";
                        workPmsDataInfo.FromDate = day.Date;
                        previousExportValue = (pmsData.WeekDays[(int)day.DayOfWeek] == '1');
                    }
                    else
                    {
                        if (previousExportValue != exportValue)
                        {
                            if (previousExportValue == true)
                            {
                                // An allowed run ends on the day before the flag changes.
                                workPmsDataInfo.ToDate = day.AddDays(-1);
                                listOfData.Add(workPmsDataInfo);
                            }

                            workPmsDataInfo = pmsData.Clone();
                            workPmsDataInfo.WeekDays = "1111111";
                            workPmsDataInfo.FromDate = day.Date;
                            previousExportValue = (pmsData.WeekDays[(int)day.DayOfWeek] == '1');
                        }
                    }
                }

                // A run still open at the end is closed at the item's ToDate if it was allowed.
                if (workPmsDataInfo != null && previousExportValue == true)
                {
                    workPmsDataInfo.ToDate = pmsData.ToDate.Date;
                    listOfData.Add(workPmsDataInfo);
                }
            }

            ExportData exportData = null;
            ExportPMSInfo exportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> workingDataDictionary = null;

            int pmsValueAvail = 0;
            int val = 0;

            //Creacion de estructura para la exportacion
            foreach (PMSDataInfo particularData in listOfData)
            {
                //Check if the data is valid to export
                if (ValidExportConceptByChannel(particularData))
                {
                    // Gets or creates the ExportData for the room code; since that code is always
                    // _mappingIdStr, there is one entry.
                    _exportPMSDataByRoom.TryGetValue(particularData.ChannelRoomTypeCode, out exportData);
                    if (exportData == null)
                    {
                        exportData = new ExportData();
                        _exportPMSDataByRoom.Add(particularData.ChannelRoomTypeCode, exportData);
                    }

                    if (string.IsNullOrEmpty(particularData.ChannelRatePlanCode))
                    {
                        workingDataDictionary = exportData.RoomData;
                    }
                    else
                    {
                        exportData.RoomRateData.TryGetValue(particularData.ChannelRatePlanCode, out workingDataDictionary);
                        if (workingDataDictionary == null)
                        {
                            workingDataDictionary = new Dictionary<DateTime, ExportPMSInfo>();
                            exportData.RoomRateData.Add(particularData.ChannelRatePlanCode, workingDataDictionary);
                        }
                    }

                    for (DateTime day = particularData.FromDate.Date; day <= particularData.ToDate.Date; day = day.AddDays(1))
                    {
                        // One ExportPMSInfo per day is shared by every item covering that day.
                        workingDataDictionary.TryGetValue(day, out exportPMSInfo);

                        if (exportPMSInfo == null)
                        {
                            exportPMSInfo = CreateExportPMSInfo(day, particularData);
                            workingDataDictionary.Add(day, exportPMSInfo);
                        }

                        // Availability items keep the lowest value per day; for example 3 then 1
                        // leaves 1, and a later 2 is ignored. An RPClosed restriction with a value
                        // other than "0" forces the day to 0 so it shows as blocked.
                        if (ExportAvailabilityConceptByChannel(particularData))
                        {
                            // int.Parse throws FormatException if the transformed value is not an
                            // integer.
                            pmsValueAvail = int.Parse(TransformAvailabilityValue(particularData.ValuePMS, out val));

                            if (!exportPMSInfo.Availability.HasValue || pmsValueAvail < exportPMSInfo.Availability.Value)
                                exportPMSInfo.Availability = pmsValueAvail;
                        }
                        else if (ExportRestrictionsConceptByChannel(particularData))
                        {
                            //PARA TRATAR RESTRICCIONES - OPEN/CLOSED && POLICIES
                            if (particularData.DataUpdateType == EDataUpdateType.RPClosed)
                            {
                                //Poner availability a 0 para que se muestre el calendario pero bloqueado
                                if (particularData.ValuePMS != "0")
                                    exportPMSInfo.Availability = 0;
                            }
                        }
                    }

                    // Every valid item is also recorded in DataToExport.
                    this.DataToExport.Add(new ChannelDataToExport() { ElemenType = particularData.ElemenType, ParticularElementMessage = particularData });
                }
            }
        }

        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod, List<MyCalendarEvent> inventories)
        {
            foreach (ExportPMSInfo chPMSInfo in quantityByPeriod)
            {
                inventories.Add(CreateGenericInventory(chPMSInfo));
            }
        }
        /// <summary>
        /// FromDate and ToDate must be set, which CreateExportPMSInfo does; each event therefore
        /// spans one day, and consecutive days are not merged.
        /// </summary>
        private MyCalendarEvent CreateGenericInventory(ExportPMSInfo chPMSInfo)
        {
            MyCalendarEvent inventory = new MyCalendarEvent()
            {
                EventStartDateTime = chPMSInfo.FromDate.Value.Date,
                EventEndDateTime = chPMSInfo.ToDate.Value.Date,
                EventSummary = "Not available"
            };

            return inventory;
        }

        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;

            List<ExportPMSInfo> availability = null;

            //NOT_AVAILABLE DATA
            List<MyCalendarEvent> availabilityToRemove = new List<MyCalendarEvent>();
            // Collects days with availability of zero or less from RoomData only; RoomRateData is
            // not read.
            if (this._exportPMSDataByRoom != null && this._exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportData in this._exportPMSDataByRoom.Values)
                {
                    if (exportData.RoomData != null && exportData.RoomData.Values.Any(x => x.Availability.HasValue && x.Availability.Value <= 0))
                    {
                        availability = exportData.RoomData.Values.Where(x => x.Availability.HasValue && x.Availability.Value <= 0).ToList();
                        IncludeAvailabilityPeriods(availability, availabilityToRemove);
                    }
                }
            }

            if (availabilityToRemove != null)
            {
                // The calendar string is produced even when there are no events.
                MyCalendar calenderMessageStructure = new MyCalendar();
                calenderMessageStructure.Events.AddRange(availabilityToRemove);

                Response = calenderMessageStructure.GenerateString();
            }

            // Always reports success with an empty error.
            externalResponse = true;
            return externalResponse;
        }
    }
}
