/*
 * Gathers availability, restriction and price data from the AlmeVo web service, and sends single
 * messages to an external channel with retries. FindAlmeVoDataToExport turns each qualifying entry
 * of ExportRequest.ExportRequestByType into requests and groups them by a key taken from their
 * application control data. It then cuts the groups into batches of
 * GeneralConfiguration.WSAsyncQuantity and runs the batches one after another through RunAsync.
 * RunAsync and RunExternalAsync follow one pattern: start a task per item, wait with a timeout,
 * abort outstanding calls when a task faults, and turn any failure into one typed exception. The
 * _pmsWSCallList registry is read and cleared both by task continuations and by the calling
 * thread, so every access locks on the list itself.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using WSCloudSupport;
using ExternalChannelsCommon;


#endregion

namespace ExternalChannel.Business
{
    public abstract partial class ExportPMSDataBase : ChannelBase
    {   
        /// <summary>
        /// Sends one request and retries while the result is ECode.ChannelComunication, up to
        /// GetCommunicationRetry() extra attempts. Each outcome is then stored on the request's
        /// entry in ExternalRequestListByIdentifier and merged into the shared lists. If the
        /// communication error remains after the last retry, it throws.
        /// </summary>
        protected virtual void CallExternalMethod(ExternalRequest externalRequest)
        {
            // Counts retries already made. It starts at 0, so the check below only fails when the
            // configured retry count is 0 or negative.
            int i = 0;

            //Intentar enviar el mensaje
            List<Tuple<string, string>> errors = new List<Tuple<string, string>>();
            List<string> warnings = new List<string>();
            List<Tuple<string, string>> comunications = new List<Tuple<string, string>>();
            ECode code = ECode.None;

            // The position label identifies the attempt in the collected messages. The first
            // attempt uses the bare MessagePossition.
            string possition = externalRequest.MessagePossition;
            code = SendMessageToChannel(externalRequest, possition, errors, comunications, warnings);

            if (code == ECode.ChannelComunication)
            {
                //si hay que reintentarlo retentar
                int com = GetCommunicationRetry();
                if (i < com)
                {
                    // With com = 3 and a position "P", up to three more sends happen, labelled "P
                    // retry 1", "P retry 2" and "P retry 3", so there are at most four sends in
                    // total.
                    while (code == ECode.ChannelComunication && i < com)
                    {
                        // The lists are cleared before each retry. As a result, only the messages
                        // of the last attempt reach the shared lists below.
                        errors.Clear();
                        comunications.Clear();
                        warnings.Clear();
                        possition = string.Format("{0} retry {1}", externalRequest.MessagePossition, (i + 1).ToString());
                        code = SendMessageToChannel(externalRequest, possition, errors, comunications, warnings);
                        i++;
                    }
                }
            }

            // Only a clean ECode.None marks the request as exported. Response or other error codes
            // still get recorded below but do not raise here.
            if (code == ECode.None)
            {
                //si ha ido bien colocar en los appData como ya enviado
                SetOKExportState(externalRequest);
            }

            // The final code is written back whatever it is, so callers can inspect the outcome
            // per request even when no exception follows.
            ExternalRequestListByIdentifier[externalRequest.Identifier].ErrorCode = code;

            //colocar en la error list todos los errores
            ErrorListAll.AddRangeSafe(errors);
            // AddRangeSafe is used on the shared lists, which can be reached from several tasks
            // when this method runs inside RunExternalAsync.
            Warnings.AddRangeSafe(warnings);
            //Añadir las comunicaciones a la lista
            ComunicationListAll.AddRangeSafe(comunications);

            // The messages are merged into the shared lists before throwing, so GetErrors can
            // build the exception text from them.
            if (code == ECode.ChannelComunication)
            {
                string msgEx = GetErrors();
                throw new ChannelCommunicationException(msgEx);
            }
        }

        /// <summary>
        /// Runs action once per item on its own task and waits at most timeOut milliseconds for all
        /// of them (Task.WaitAll with an int takes milliseconds). It returns true when every task
        /// finishes in time; every other path ends in an exception. An empty list gives an empty
        /// array, and WaitAll on that returns true at once.
        /// </summary>
        private bool RunExternalAsync<T>(IEnumerable<T> list, Action<T> action, int timeOut)
        {
            List<Task> taskList = new List<Task>();
            // Resets the monitor of in-flight external calls before starting, so aborts only reach
            // calls made by this run.
            ClearExternalInvoquedCalls();

            bool result;

            foreach (T item in list)
            {
                // Passes the item as task state instead of capturing the loop variable, so each
                // task receives its own item.
                Task task = Task.Factory.StartNew(x => action((T)x), item);
                taskList.Add(task);

                // As soon as any task faults, all registered external calls are aborted. This
                // makes the other tasks stop early instead of running until the timeout.
                task.ContinueWith(x =>
                {
                    if (x.Status == TaskStatus.Faulted)
                    {
                        AbortAllExternalInvoqued();
                    }
                });
            }

            try
            {
                // On timeout, a TimeoutException is thrown into the local catch. There it is
                // logged and wrapped as a ChannelCommunicationException whose message starts with
                // "Error on External call: ".
                if (!Task.WaitAll(taskList.ToArray(), timeOut))
                {
                    result = false;
                    throw new TimeoutException();
                }

                //eliminar del monitor los que han terminado
                ClearExternalInvoquedCalls();

                result = true;
            }
            catch (Exception ex)
            {
                Exception exFinal = null;

                //eliminar del monitor los que han terminadon. Abortar los restantes.
                AbortAllExternalInvoqued();

                result = false;
                GeneralLog.TraceError("Error calling External method, error:", ex);

                //comprobar error por fallo de externa
                if (ex is AggregateException && ((AggregateException)ex).InnerExceptions.Any())
                {
                    if (((AggregateException)ex).InnerExceptions.Any(x => x is ChannelCommunicationException))
                    {
                        ChannelCommunicationException excom =
                            (ChannelCommunicationException)((AggregateException)ex).InnerExceptions.First(x => x is ChannelCommunicationException);
                        exFinal = new ChannelCommunicationException(excom.Message, excom);
                    }
                    else if (((AggregateException)ex).InnerExceptions.Any(x => x is ChannelResponseException))
                    {
                        ChannelResponseException exres =
                            (ChannelResponseException)((AggregateException)ex).InnerExceptions.First(x => x is ChannelResponseException);
                        exFinal = new ChannelResponseException(exres.Message, exres);
                    }
                    else
                    {
                        exFinal = new ChannelCommunicationException(((AggregateException)ex).InnerExceptions.First().Message,
                            ((AggregateException)ex).InnerExceptions.First());
                    }
                }
                else
                    exFinal = new ChannelCommunicationException("Error on External call: " + ex.Message, ex);

                throw exFinal;
            }

            return result;
        }

        /// <summary>
        /// Aborts every registered web-service call and empties the registry. It runs both from
        /// task continuations and from the catch in RunAsync, which is why it locks.
        /// </summary>
        private void AbortAll()
        {
            lock (_pmsWSCallList)
            {
                foreach (PMSWSRequest item in _pmsWSCallList)
                    item.WSInvoqued.Abort();

                _pmsWSCallList.Clear();
            }
        }
        /// <summary>
        /// Empties the registry without aborting, for the start of a run and after all tasks have
        /// finished.
        /// </summary>
        private void ClearCalls()
        {
            lock (_pmsWSCallList)
            {
                _pmsWSCallList.Clear();
            }
        }
        /// <summary>
        /// Registers an in-flight call so AbortAll can cancel it. Callers add from worker tasks,
        /// hence the lock.
        /// </summary>
        private void AddCall(PMSWSRequest call)
        {
            lock (_pmsWSCallList)
            {
                _pmsWSCallList.Add(call);
            }
        }

        /// <summary>
        /// Same task-per-item pattern as RunExternalAsync, but for PMS web-service calls. It uses
        /// the _pmsWSCallList registry, and failures map to ExportProcessException or
        /// PMSCommunicationException. timeOut is in milliseconds.
        /// </summary>
        private bool RunAsync<T>(IEnumerable<T> list, Action<T> action, int timeOut)
        {
            List<Task> taskList = new List<Task>();
            ClearCalls();

            bool result;

            foreach (T item in list)
            {
                Task task = Task.Factory.StartNew(x => action((T)x), item);
                taskList.Add(task);

                task.ContinueWith(x =>
                {
                    if (x.Status == TaskStatus.Faulted)
                    {
                        // A faulted task aborts every call registered so far, so sibling calls
                        // fail fast.
                        AbortAll();
                    }
                });
            }

            try
            {
                // A timeout lands in the catch below and comes out as an ExportProcessException
                // with the text "Error on PMS WS call: " plus the timeout message.
                if (!Task.WaitAll(taskList.ToArray(), timeOut))
                {
                    result = false;
                    throw new TimeoutException();
                }

                //eliminar del monitor los que han terminado
                ClearCalls();

                result = true;
            }
            catch (Exception ex)
            {
                Exception exFinal = null;

                //eliminar del monitor los que han terminadon. Abortar los restantes.
                AbortAll();

                result = false;
                GeneralLog.TraceError("Error calling WS method, error:", ex);

                //comprobar error por fallo de alguna extra (External o de WS)
                if (ex is AggregateException && ((AggregateException)ex).InnerExceptions.Any())
                {
                    // Precedence among inner exceptions: ExportProcessException first, then
                    // PMSCommunicationException. Any other inner exception is wrapped as
                    // ExportProcessException using the first inner one. Only one exception is
                    // rethrown even when several tasks failed.
                    if (((AggregateException)ex).InnerExceptions.Any(x => x is ExportProcessException))
                    {
                        ExportProcessException excom =
                            (ExportProcessException)((AggregateException)ex).InnerExceptions.First(x => x is ExportProcessException);
                        exFinal = new ExportProcessException(excom.Message, excom);
                    }
                    else if (((AggregateException)ex).InnerExceptions.Any(x => x is PMSCommunicationException))
                    {
                        PMSCommunicationException excom =
                            (PMSCommunicationException)((AggregateException)ex).InnerExceptions.First(x => x is PMSCommunicationException);
                        exFinal = new PMSCommunicationException(excom.Message, excom);
                    }
                    else
                    {
                        exFinal = new ExportProcessException(((AggregateException)ex).InnerExceptions.First().Message,
                            ((AggregateException)ex).InnerExceptions.First());
                    }
                }
                else
                    exFinal = new ExportProcessException("Error on PMS WS call: " + ex.Message, ex);

                throw exFinal;
            }

            return result;
        }

        /// <summary>
        /// Empty hook called for each availability request after the booking-limit flags are set.
        /// Subclasses override it to add their own TPA extensions.
        /// </summary>
        protected virtual void ParticularFillAvailabilityRequestTPAExtensions(PMSAlmeVoAvailabilityRequest hotelAvailRequest)
        {
        }

        /// <summary>
        /// Runs in two phases, availability/restrictions first and then prices. Each phase either
        /// deserializes a local file named by GeneralConfiguration.LoadFile or builds grouped
        /// requests and calls the web service in batches. Any failure is logged and rethrown, so a
        /// failure in the first phase skips the price phase.
        /// </summary>
        protected virtual void FindAlmeVoDataToExport()
        {
            #region Find availability/restrictions

            DralaTec.OTA_HotelAvailGetRS hotelAvail = null;
            DralaTec.OTA_HotelRatePlanRS otaHotelRatePlanRS = null;

            GeneralConfiguration.LoadFile = "";

            // A non-empty LoadFile switches to reading a saved OTA_HotelAvailGetRS from disk
            // instead of calling the web service.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                //Cargar fichero mock
                try
                {
                    // The file text is encoded as UTF-8 into a memory stream and deserialized from
                    // that stream. The result goes to AnalizeNHResponse as availability, with null
                    // in its third argument.
                    string text = File.ReadAllText(GeneralConfiguration.LoadFile);
                    XmlSerializer serializer = new XmlSerializer(typeof(DralaTec.OTA_HotelAvailGetRS));
                    var encoding = new UTF8Encoding();
                    var stream = new MemoryStream(encoding.GetBytes(text));
                    XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
                    hotelAvail = (DralaTec.OTA_HotelAvailGetRS)serializer.Deserialize(stream);

                    AnalizeNHResponse(hotelAvail, EExportElementType.Availability, null);
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Exception while calling WS to get availability/restrictions: ", ex);
                    throw ex;
                }
            }
            else
            {
                List<PMSAlmeVoAvailabilityRequest> hotelAvailRequest = null;
                // Groups requests by export type and then by availability key. Each (type, key)
                // pair later becomes one web-service call.
                Dictionary<EExportElementType, Dictionary<string, List<PMSAlmeVoAvailabilityRequest>>> request = new Dictionary<EExportElementType, Dictionary<string, List<PMSAlmeVoAvailabilityRequest>>>();
                Dictionary<string, List<PMSAlmeVoAvailabilityRequest>> restrictionRequest = null;
                List<PMSAlmeVoAvailabilityRequest> restrictionsByAppData = null;
                try
                {
                    if (ExportRequest.ExportRequestByType != null)
                    {
                        // Only these eleven element types qualify, and only when both From and To
                        // are later than DateTime.MinValue. An entry left with a default date
                        // range is skipped.
                        foreach (var itemType in ExportRequest.ExportRequestByType.Where(x => (x.Key == EExportElementType.Availability ||
                            x.Key == EExportElementType.Restrictions || x.Key == EExportElementType.Master || x.Key == EExportElementType.Arrival ||
                            x.Key == EExportElementType.Departure || x.Key == EExportElementType.ArrivalMaxLOS || x.Key == EExportElementType.ArrivalMinLOS ||
                             x.Key == EExportElementType.DepartureMaxLOS || x.Key == EExportElementType.DepartureMinLOS ||
                             x.Key == EExportElementType.StayThroughMaxLOS || x.Key == EExportElementType.StayThroughMinLOS)
                             && x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue))
                        {
                            hotelAvailRequest = GetNHHotelAvailRequest(itemType.Value, itemType.Key);

                            if (itemType.Key == EExportElementType.Availability)
                            {
                                // Availability requests ask for booking limits with the SetLimit
                                // message type. Each Specified flag is set next to its value so
                                // the serializer emits the field.
                                foreach (PMSAlmeVoAvailabilityRequest availRequest in hotelAvailRequest)
                                {
                                    //inventario
                                    availRequest.WSRequest.SendBookingLimit = true;
                                    availRequest.WSRequest.SendBookingLimitSpecified = true;
                                    availRequest.WSRequest.BookingLimitMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestBookingLimitMessageType.SetLimit;
                                    availRequest.WSRequest.BookingLimitMessageTypeSpecified = true;

                                    ParticularFillAvailabilityRequestTPAExtensions(availRequest);

                                    string dictKey = GetAvailabilityKey(availRequest.PMSApplicationControlData);
                                    // TryGetValue sets the out variable to null when the key is
                                    // missing. Because of that, reusing restrictionRequest and
                                    // restrictionsByAppData across iterations cannot leak an
                                    // earlier group into a new key.
                                    request.TryGetValue(itemType.Key, out restrictionRequest);
                                    if (restrictionRequest == null)
                                    {
                                        restrictionRequest = new Dictionary<string, List<PMSAlmeVoAvailabilityRequest>>();
                                        request.Add(itemType.Key, restrictionRequest);
                                    }
                                    restrictionRequest.TryGetValue(dictKey, out restrictionsByAppData);
                                    if (restrictionsByAppData == null)
                                    {
                                        restrictionsByAppData = new List<PMSAlmeVoAvailabilityRequest>();
                                        restrictionRequest.Add(dictKey, restrictionsByAppData);
                                    }
                                    restrictionsByAppData.Add(availRequest);
                                }
                            }
                            else
                            {
                                // Restrictions appears both in this condition and in the next one.
                                // Its requests are therefore handed to
                                // AddAlmeVoRestrictionElementToRequestByTypeDict twice, and the
                                // second pass replaces the status candidates set here on the same
                                // objects.
                                if (itemType.Key == EExportElementType.Restrictions || itemType.Key == EExportElementType.Master
                                    || itemType.Key == EExportElementType.Arrival || itemType.Key == EExportElementType.Departure)
                                {
                                    foreach (PMSAlmeVoAvailabilityRequest availRequest in hotelAvailRequest)
                                    {
                                        availRequest.WSRequest.RestrictionStatusCandidates = GetNHRestrictionStatusCandidates(itemType.Key);
                                        AddAlmeVoRestrictionElementToRequestByTypeDict(request, itemType.Key, availRequest);
                                    }
                                }
                                if (itemType.Key == EExportElementType.Restrictions || itemType.Key == EExportElementType.ArrivalMaxLOS
                                    || itemType.Key == EExportElementType.ArrivalMinLOS || itemType.Key == EExportElementType.DepartureMaxLOS
                                    || itemType.Key == EExportElementType.DepartureMinLOS || itemType.Key == EExportElementType.StayThroughMaxLOS
                                    || itemType.Key == EExportElementType.StayThroughMinLOS)
                                {
                                    foreach (PMSAlmeVoAvailabilityRequest availRequest in hotelAvailRequest)
                                    {
                                        // Length-of-stay candidates depend on the element type, so
                                        // for example ArrivalMinLOS and StayThroughMaxLOS ask for
                                        // different LOS data.
                                        availRequest.WSRequest.LengthsOfStayCandidates = GetNHLengthsOfStayCandidates(itemType.Key);
                                        if (itemType.Key == EExportElementType.Restrictions)
                                        {
                                            //Caso de hoteles con focus, restrictions contiene también el stop sell y close out.
                                            //De momento las restrictions en focus nos pide que enviemos señal y para ello el SendAllRestrictions debe ser true
                                            availRequest.WSRequest.RestrictionStatusCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();
                                            // The Specified flag must be true for the serializer
                                            // to emit SendAllRestrictions.
                                            availRequest.WSRequest.RestrictionStatusCandidates.SendAllRestrictionsSpecified = true;
                                            availRequest.WSRequest.RestrictionStatusCandidates.SendAllRestrictions = true;
                                        }

                                        AddAlmeVoRestrictionElementToRequestByTypeDict(request, itemType.Key, availRequest);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Error creating WSAlmeVo request for method GetExternalChannelAvailability, error:", ex);
                    // Any error while building requests is logged with its details. The thrown
                    // ExportProcessException carries only a fixed message, without the original as
                    // its inner exception.
                    throw new ExportProcessException("Error on create WS request");
                }

                if (request != null && request.Any())
                {
                    try
                    {
                        // Splits the (type, key) groups into batches across all types. For
                        // example, with WSAsyncQuantity = 2 and five groups, the batches hold 2, 2
                        // and 1 groups. A new batch starts only when the current one is exactly
                        // full.
                        List<List<WSAlmeVoAvailabilityRequest>> wsCallList = new List<List<WSAlmeVoAvailabilityRequest>>();
                        List<WSAlmeVoAvailabilityRequest> wsCall = new List<WSAlmeVoAvailabilityRequest>();
                        wsCallList.Add(wsCall);

                        foreach (var itemType in request)
                        {
                            foreach (var itemAppData in itemType.Value)
                            {
                                if (wsCall.Count == GeneralConfiguration.WSAsyncQuantity)
                                {
                                    wsCall = new List<WSAlmeVoAvailabilityRequest>();
                                    wsCallList.Add(wsCall);
                                }


                                // One web-service request per (export type, key) pair. It carries
                                // every request gathered for that key.
                                wsCall.Add(new WSAlmeVoAvailabilityRequest()
                                    {
                                        ExportType = itemType.Key,
                                        RequestInformation = itemAppData.Value
                                    });
                            }
                        }

                        // Batches run one after another. Inside a batch the calls run in parallel,
                        // and the whole batch gets WSAlmeVoTimeOut plus WSAsyncTimeOut
                        // milliseconds. A failure in one batch stops the remaining batches.
                        foreach (List<WSAlmeVoAvailabilityRequest> callInfo in wsCallList)
                        {
                            //invocar llamadas
                            bool result = RunAsync(callInfo, x =>
                                {
                                    CallWSAlmeVoAvailability(x);
                                }
                                , GeneralConfiguration.WSAlmeVoTimeOut + GeneralConfiguration.WSAsyncTimeOut);

                            if (!result)
                                throw new ExportProcessException("Error on WS call");
                        }
                    }
                    catch (Exception ex)
                    {
                        GeneralLog.TraceError("Error calling WSAlmeVo method: GetExternalChannelAvailability, error:", ex);
                        throw ex;
                    }
                }
            }
            #endregion

            #region Find prices

            // Same file-based path as for availability. The file is read again from LoadFile and
            // deserialized as OTA_HotelRatePlanRS, then handed to AnalizeNHPriceResponse.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                //Cargar fichero mock
                try
                {
                    string text = File.ReadAllText(GeneralConfiguration.LoadFile);
                    XmlSerializer serializer = new XmlSerializer(typeof(DralaTec.OTA_HotelRatePlanRS));
                    var encoding = new UTF8Encoding();
                    var stream = new MemoryStream(encoding.GetBytes(text));
                    XmlTextWriter xtw = new XmlTextWriter(stream, Encoding.UTF8);
                    otaHotelRatePlanRS = (DralaTec.OTA_HotelRatePlanRS)serializer.Deserialize(stream);

                    AnalizeNHPriceResponse(otaHotelRatePlanRS, null);
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Exception while calling WS to get prices: ", ex);
                    throw ex;
                }
            }
            else
            {
                List<PMSAlmeVoPriceRequest> pricesHotelPriceRequest = null;
                DralaTec.OTA_HotelRatePlanRQ otaHotelRatePlanRQ = new DralaTec.OTA_HotelRatePlanRQ();

                List<PMSAlmeVoPriceRequest> pricesByAppData = null;
                // Price requests are grouped only by GetPriceKey, because the Prices type is the
                // only one selected below.
                Dictionary<string, List<PMSAlmeVoPriceRequest>> pricesRequest = new Dictionary<string, List<PMSAlmeVoPriceRequest>>();
                try
                {
                    if (ExportRequest.ExportRequestByType != null)
                    {
                        // Only the Prices entry qualifies, and again only with both dates later
                        // than DateTime.MinValue.
                        foreach (var itemType in ExportRequest.ExportRequestByType.Where(x => (x.Key == EExportElementType.Prices)
                             && x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue))
                        {
                            pricesHotelPriceRequest = GetNHHotelRatePlanRequest(itemType.Value, itemType.Key);

                            foreach (PMSAlmeVoPriceRequest priceRequest in pricesHotelPriceRequest)
                            {
                                string dictKey = GetPriceKey(priceRequest.PMSApplicationControlData);
                                // As above, TryGetValue leaves pricesByAppData null for an unseen
                                // key, so a new list is created for it.
                                pricesRequest.TryGetValue(dictKey, out pricesByAppData);
                                if (pricesByAppData == null)
                                {
                                    pricesByAppData = new List<PMSAlmeVoPriceRequest>();
                                    pricesRequest.Add(dictKey, pricesByAppData);
                                }
                                pricesByAppData.Add(priceRequest);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Error creating WSAlmeVo request for method GetExternalChannelPrices, error:", ex);
                    throw new ExportProcessException("Error on create WS request");
                }

                if (pricesRequest != null && pricesRequest.Any())
                {
                    try
                    {
                        // Batches are dictionaries of up to WSAsyncQuantity price keys, built the
                        // same way as the availability batches.
                        List<Dictionary<string, List<PMSAlmeVoPriceRequest>>> wsCallList =
                            new List<Dictionary<string, List<PMSAlmeVoPriceRequest>>>();
                        Dictionary<string, List<PMSAlmeVoPriceRequest>> wsCall = new Dictionary<string, List<PMSAlmeVoPriceRequest>>();
                        wsCallList.Add(wsCall);

                        foreach (var itemAppData in pricesRequest)
                        {
                            if (wsCall.Count == GeneralConfiguration.WSAsyncQuantity)
                            {
                                wsCall = new Dictionary<string, List<PMSAlmeVoPriceRequest>>();
                                wsCallList.Add(wsCall);
                            }

                            wsCall.Add(itemAppData.Key, itemAppData.Value);
                        }

                        foreach (Dictionary<string, List<PMSAlmeVoPriceRequest>> callInfo in wsCallList)
                        {
                            //invocar llamadas
                            bool result = RunAsync(callInfo, x =>
                            {
                                CallWSAlmeVoPrice(x);
                            },
                            GeneralConfiguration.WSAlmeVoTimeOut + GeneralConfiguration.WSAsyncTimeOut);

                            if (!result)
                                throw new ExportProcessException("Error on WS call");
                        }
                    }
                    catch (Exception ex)
                    {
                        GeneralLog.TraceError("Error calling WSAlmeVo method: GetExternalChannelPrices, error:", ex);
                        throw ex;
                    }
                }

            }
            #endregion
        }

        /// <summary>
        /// Builds one rate-plan request per PMS application data entry that has a PriceRateCode.
        /// Each request covers From.Date to To.Date for the current hotel, and everything else goes
        /// into TPA_Extensions. An entry is returned only if it got rate plan candidates and has a
        /// room type code.
        /// </summary>
        protected List<PMSCloudPriceRequest> GetCloudHotelRatePlanRequest(DataRequest dataRequest, EExportElementType elementType)
        {
            List<PMSCloudPriceRequest> result = new List<PMSCloudPriceRequest>();
            PMSCloudPriceRequest ratePlanRequest = null;
            ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan hotelRatePlan = null;
            List<object> itemsForExtensions;
            List<object> itemsForTpaMapping;
            OTA_HotelRatePlanRQRoomTypeCandidatesType roomTypeCandidates;
            object guestCount;
            EntityMapping entityMapping;
            AgencyMapping agencyMapping;
            TPAMappingRatePlanCandidateMapping ratePlanCandidateMapping;
            TPAMapping tpaMapping;
            // Entries without a PriceRateCode are skipped here, before any request is built.
            foreach (var pmsApp in dataRequest.PMSDataList.Values.Where(x => !string.IsNullOrEmpty(x.PriceRateCode)))
            {
                ratePlanRequest = new PMSCloudPriceRequest();
                ratePlanRequest.PMSApplicationControlData = pmsApp;

                hotelRatePlan = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan();
                // The "N" format gives 32 hex digits without hyphens, so each request gets its own
                // identifier.
                hotelRatePlan.HotelRatePlanRequestIdentifier = Guid.NewGuid().ToString("N");
                ratePlanRequest.WSRequest = hotelRatePlan;

                hotelRatePlan.DateRange = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange();
                // Date takes only the calendar day of From and To, dropping the time of day.
                hotelRatePlan.DateRange.Start = dataRequest.From.Date;
                hotelRatePlan.DateRange.End = dataRequest.To.Date;

                hotelRatePlan.HotelRef = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanHotelRef();
                hotelRatePlan.HotelRef.HotelCode = _hotel.HotelCode;

                itemsForExtensions = new List<object>();

                itemsForTpaMapping = new List<object>();
                // Entity and agency codes become TPA mapping items only when present. When both
                // are missing and there is no candidate mapping, the TPAMapping element is left
                // out entirely.
                if (!string.IsNullOrEmpty(pmsApp.EntityCode))
                {
                    entityMapping = new EntityMapping();
                    entityMapping.value = pmsApp.EntityCode;
                    itemsForTpaMapping.Add(entityMapping);
                }

                if (!string.IsNullOrEmpty(pmsApp.AgencyCode))
                {
                    agencyMapping = new AgencyMapping();
                    agencyMapping.value = pmsApp.AgencyCode;
                    itemsForTpaMapping.Add(agencyMapping);
                }


                // Always exactly one room type candidate, carrying the entry's RoomTypeCode even
                // when it is empty. Entries with an empty room type are dropped at the end.
                roomTypeCandidates = new OTA_HotelRatePlanRQRoomTypeCandidatesType();
                roomTypeCandidates.RoomTypeCandidate = new OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate[1];
                roomTypeCandidates.RoomTypeCandidate[0] = new OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate();
                roomTypeCandidates.RoomTypeCandidate[0].RoomTypeCode = pmsApp.RoomTypeCode;
                itemsForExtensions.Add(roomTypeCandidates);
                //Ratecode y flatcode (operator)
                if (!(string.IsNullOrEmpty(pmsApp.PriceRateCode) && string.IsNullOrEmpty(pmsApp.OperatorCode) &&
                    string.IsNullOrEmpty(pmsApp.AllotmentCode)) || !string.IsNullOrEmpty(pmsApp.RatePlan))
                {
                    hotelRatePlan.RatePlanCandidates = new ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[1];
                    hotelRatePlan.RatePlanCandidates[0] = new ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate();
                    hotelRatePlan.RatePlanCandidates[0].RatePlanCode = pmsApp.PriceRateCode;
                    hotelRatePlan.RatePlanCandidates[0].RPH = "1";

                    // The candidate mapping depends on the element type and may be null, in which
                    // case no mapping item is added.
                    ratePlanCandidateMapping = GetCloudRatePlanCandidateMapping(pmsApp, elementType);
                    if (ratePlanCandidateMapping != null)
                        itemsForTpaMapping.Add(ratePlanCandidateMapping);
                }

                // Guest count is an optional extension supplied by the subclass. A null result
                // adds nothing.
                guestCount = ParticularGetGuestCount(pmsApp);

                if (guestCount != null)
                    itemsForExtensions.Add(guestCount);

                if (itemsForTpaMapping != null && itemsForTpaMapping.Count > 0)
                {
                    tpaMapping = new TPAMapping();
                    tpaMapping.ID = TPAMAPPINGID;
                    tpaMapping.Items = itemsForTpaMapping.ToArray();
                    itemsForExtensions.Add(tpaMapping);
                }

                hotelRatePlan.TPA_Extensions = new TPA_ExtensionsType();
                // The extensions end up in this order: room type candidates, then guest count when
                // present, then the TPA mapping when it has any items.
                hotelRatePlan.TPA_Extensions.Items = itemsForExtensions.ToArray();

                // Requests without rate plan candidates or without a RoomTypeCode are built but
                // not returned.
                if (ratePlanRequest.WSRequest.RatePlanCandidates != null &&
                    !string.IsNullOrEmpty(pmsApp.RoomTypeCode))
                    result.Add(ratePlanRequest);
            }
            return result;
        }
    }
}
