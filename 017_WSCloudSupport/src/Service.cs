/*
 * Bridges local booking calls to a remote web service and turns its replies into local tables, XML
 * strings or plain values. Every public method except GetBookingDetail first calls
 * CheckPMSVersion, builds a fresh proxy through OpenKioskNFCServiceExternal, reads the UsernameNFC
 * and PasswordNFC settings and passes them with each remote call. Most replies come back as a
 * serialized ExecutionResult whose Result is checked before its Document is cast to the expected
 * type. The other replies are a result string plus an out message that use a semicolon-separated
 * status convention. Failures are raised inside each method's own try block, then traced, passed
 * to Service.SendMessage and reported to the caller only as -1; success returns 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Web.Services.Protocols;
using System.Web.Services;
using System.Diagnostics;


using AlmeVo.Document;
using AlmeVo.DataAnnotations;
using HttpWebResponse = System.Net.HttpWebResponse;
using HttpWebRequest = System.Net.HttpWebRequest;
using AlmeVo.BaseDataProvider.BaseObjects;
using Newtonsoft.Json;

namespace WSCloudSupport
{
    partial class Service
    {
        /// <summary>
        /// Creates a new proxy on every call and points it at the given address. No instance is
        /// cached, so nothing is shared between calls.
        /// </summary>
        static WSCloudSupport.WSAlmeVoCloud.BZWS OpenKioskNFCServiceExternal(string sURL)
        {
            WSCloudSupport.WSAlmeVoCloud.BZWS service = new WSCloudSupport.WSAlmeVoCloud.BZWS();
            service.Url = sURL;
            return service;
        }

        /// <summary>
        /// Reads the endpoint from the URLNFC setting on each call, so a changed setting takes
        /// effect on the next request.
        /// </summary>
        static WSCloudSupport.WSAlmeVoCloud.BZWS OpenKioskNFCServiceExternal()
        {
            return OpenKioskNFCServiceExternal(AppSettings.GetValue("URLNFC"));
        }

        /// <summary>
        /// Sets the out value to null and returns 0 without calling the remote service or reading
        /// any settings.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 GetBookingDetail(string sReservationUUID, string issueLocale, out string bookingDetail)
        {
            // Backward compatibility, no internal changes done at NHServices project
            bookingDetail = null;
            return 0;
        }

        /// <summary>
        /// Fills a DataSet with one table of room types built from the remote reply. It returns 0
        /// on success, and -1 with dataSet left null if any step throws.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = false)]
        public Int64 GetRoomTypesForBooking(string issueLocale, out DataSet dataSet)
        {
            dataSet = null;
            Int64 nResult = 0;

            try
            {
                // Runs before any remote work. If it throws, the catch below makes the method
                // return -1.
                CheckPMSVersion();

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                // The remote method returns a serialized ExecutionResult, and Deserialize rebuilds
                // it so that Result, Message and Document can be read.
                ExecutionResult oResults = ExecutionResult.Deserialize(service.GetRoomTypesForBooking(sUsername, sPassword));

                // Only the Error value stops the method. Any other Result value goes on to cast
                // Document.
                if (oResults.Result == ExecutionResult.ResultValue.Error)
                {
                    // Code takes nResult, which is still 0 at this point. The exception is caught
                    // by this method's own catch, so the caller sees only -1, while the remote
                    // Message travels as ResourceString into the trace and SendMessage.
                    throw new AlmeVoException
                    {
                        Code = (Int64)nResult,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = oResults.Message
                    };
                }

                // Document must be a PmsRoomTypeInfo array. Any other type makes this cast throw,
                // and the method returns -1.
                PmsRoomTypeInfo[] pmsRoomTypeInfos = (PmsRoomTypeInfo[])oResults.Document;

                dataSet = new DataSet();

                // RoomTypesInfo turns the array into a data reader for the requested locale, and
                // the extension copies its rows into a DataTable.
                DataTable dtRoomTypes = DataTableExtension.CurrentCultureDataTableFromDataReader(new RoomTypesInfo(pmsRoomTypeInfos, issueLocale).GetDataReader());
                dtRoomTypes.DataSet = dataSet;
                // The table is named TABLE before it is added, so callers can find it by that
                // name.
                dtRoomTypes.TableName = "TABLE";

                dataSet.Tables.Add(dtRoomTypes);
            }
            catch (System.Exception e)
            {
                // Every failure in the try block, including the exceptions thrown above, ends
                // here. It is traced at Error level, forwarded by SendMessage and turned into the
                // return value -1.
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;
        }

        /// <summary>
        /// Does the same as GetRoomTypesForBooking but limits the search to the date range and
        /// guest count. It returns the table as an XML string instead of a DataSet.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 GetRoomTypesForBookingByRoomsAvailable(DateTime arrivalDate, DateTime departureDate, Int16 paxs, string issueLocale, out string dataSet)
        {
            dataSet = null;
            Int64 nResult = 0;

            try
            {
                CheckPMSVersion();

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                // The arrival date, departure date and paxs count are passed to the remote call
                // unchanged, with no local range check.
                ExecutionResult oResults = ExecutionResult.Deserialize(service.GetRoomTypesForBookingByRoomsAvailable(sUsername, sPassword, arrivalDate, departureDate, paxs));

                if (oResults.Result == ExecutionResult.ResultValue.Error)
                {
                    throw new AlmeVoException
                    {
                        Code = (Int64)nResult,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = oResults.Message
                    };
                }

                PmsRoomTypeInfo[] pmsRoomTypeInfos = (PmsRoomTypeInfo[])oResults.Document;

                DataSet oDataSet = new DataSet();

                DataTable dtRoomTypes = DataTableExtension.CurrentCultureDataTableFromDataReader(new RoomTypesInfo(pmsRoomTypeInfos, issueLocale).GetDataReader());
                dtRoomTypes.DataSet = oDataSet;
                dtRoomTypes.TableName = "TABLE";
                oDataSet.Tables.Add(dtRoomTypes);

                // The string out value is written only here, after the table is complete. On any
                // earlier failure it stays null.
                dataSet = oDataSet.GetXmlString();
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;
        }

        /// <summary>
        /// Takes a JSON array of base reservations, sends it to the remote CreateBooking and
        /// returns the created reservation as an XML string holding one TABLE.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 CreateBooking(string bookingBase, Double promoInstance, string sReferences, DisplayPriceType displayPriceType, string issueLocale, out string reservationInfo)
        {
            reservationInfo = null;
            Int64 nResult = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling CreateBooking");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                // bookingBase must be a JSON array of PmsBaseReservationInfo. Malformed JSON
                // throws here and the method returns -1.
                List<PmsBaseReservationInfo> requestList =
                JsonConvert.DeserializeObject<List<PmsBaseReservationInfo>>(bookingBase);
                
                // An empty array is sent as null rather than as a serialized empty list. For
                // example, "[]" gives Count 0, so the remote call receives null.
                string pmsBaseReservationInfos = requestList.Count > 0 ? requestList.Serialize() : null;

                // The price display type goes over the wire as its short value.
                string sResult = service.CreateBooking(sUsername, sPassword, pmsBaseReservationInfos, promoInstance, sReferences, (short)displayPriceType);

                ExecutionResult oResults = ExecutionResult.Deserialize(sResult);

                if (oResults.Result == ExecutionResult.ResultValue.Error)
                {
                    throw new AlmeVoException
                    {
                        Code = (Int64)nResult,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = oResults.Message
                    };
                }

                // On success Document must hold a single PmsReservationInfo. BookingInfo then
                // turns it into the rows of the TABLE.
                PmsReservationInfo reservation = (PmsReservationInfo)oResults.Document;

                AlmeVo.Document.DataSet oDataSet = new AlmeVo.Document.DataSet();

                DataTable dtBooking = DataTableExtension.CurrentCultureDataTableFromDataReader(new BookingInfo(reservation, issueLocale).GetDataReader());
                dtBooking.DataSet = oDataSet;
                dtBooking.TableName = "TABLE";
                oDataSet.Tables.Add(dtBooking);

                reservationInfo = oDataSet.GetXmlString();
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;
        }

        /// <summary>
        /// Asks the remote service to drop a pending booking identified by the block key string and
        /// reservation id. It returns 0 unless the remote reply says Error or something throws.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 CancelPendingBooking(string blockKeyId, Guid reservationId)
        {
            Int64 nResults = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling CancelPendingBooking");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                ExecutionResult oResults = ExecutionResult.Deserialize(service.CancelPendingBooking(sUsername, sPassword, blockKeyId, reservationId));

                // Only Ok and Error are handled. Any other Result value falls out of the switch,
                // and the method still returns 0.
                switch (oResults.Result)
                {
                    case ExecutionResult.ResultValue.Ok: break;

                    case ExecutionResult.ResultValue.Error:
                        throw new AlmeVoException
                        {
                            Code = (Int64)nResults,
                            Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                            Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                            ResourceString = oResults.Message
                        };
                }
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResults = -1;
            }

            return nResults;
        }

        /// <summary>
        /// Confirms a card transaction by reference and returns the guest data as a one-column
        /// GUESTS table. Errors are read from the semicolon-separated out message instead of from
        /// an ExecutionResult.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 ConfirmCreditCardTransactionBooking(Guid reference, out DataTable dtGuestsInfo)
        {
            dtGuestsInfo = null;
            Int64 nResult = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling ConfirmCreditCardTransactionBooking");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                string result;
                string sMessage;

                // result carries the guest list on success. sMessage carries the status when
                // result is null or empty.
                result = service.ConfirmCreditCardTransactionBooking(sUsername, sPassword, reference, out sMessage);

                // A null or empty result means failure. A null sMessage in that case makes Split
                // throw, and the method returns -1.
                if (string.IsNullOrEmpty(result))
                {
                    string[] aStatus;

                    // The last segment of the message must be an integer. Leading segments are
                    // treated as rule arguments.
                    aStatus = sMessage.Split(';');
                    if (aStatus.Length > 0)
                    {
                        // The last segment is converted with Convert.ToInt32, so a non-numeric
                        // tail throws FormatException and the method returns -1.
                        AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale,
                            false, (ResultValue)Convert.ToInt32(aStatus[aStatus.Length - 1]));

                        // Two or more segments mean a field rule failure, and all segments are
                        // handed to the formatter. For example, "Email;12" gives two segments and
                        // RULE_FIELD.
                        if (aStatus.Length > 1)
                        {
                            throw new AlmeVoException
                            {
                                Code = (Int64)ResultValue.RULE_FIELD,
                                Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                                Message = AlmeVo.Translation.TranslationManager.Format("AlmeVo", "Message.CommitFails.Rule.Field", aStatus),
                                ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.RULE_FIELD, aStatus)
                            };
                        }
                        else if (aStatus.Length == 1)
                        {
                            // A single segment, such as "7", is read as a card failure code. The
                            // whole message is passed to the formatter.
                            throw new AlmeVoException
                            {
                                Code = (Int64)ResultValue.CREDIT_CARD_FAILS,
                                Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                                Message = AlmeVo.Translation.TranslationManager.Format("AlmeVo", "Message.CreditCardFails.Code", sMessage),
                                ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.CREDIT_CARD_FAILS, sMessage)
                            };
                        }
                    }
                    else
                        sMessage = "General unknown error";

                    throw new AlmeVoException
                    {
                        Code = (Int64)ResultValue.UNEXPECTED_ERROR,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.UNEXPECTED_ERROR, sMessage)
                    };
                }

                // On success each semicolon-separated item of result becomes one row. For example,
                // "A;B;C" gives three rows in GuestInfo.
                dtGuestsInfo = new DataTable("GUESTS");
                dtGuestsInfo.Columns.Add("GuestInfo", typeof(string));

                // Empty items between adjacent semicolons become empty-string rows, since Split
                // keeps them.
                foreach (var itemGuest in result.Split(';'))
                    dtGuestsInfo.Rows.Add(itemGuest);
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;

        }

        /// <summary>
        /// Builds the same booking request as CreateBooking but asks the remote service for a
        /// payment URL. That URL is returned instead of reservation details.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 CreatePayPalPaymentBooking(string bookingBase, Double promoInstance, string sReferences, DisplayPriceType displayPriceType, string issueLocale, out string sPayPalPaymentUrl)
        {
            sPayPalPaymentUrl = null;
            Int64 nResult = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling CreatePayPalPaymentBooking");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                List<PmsBaseReservationInfo> requestList =
                JsonConvert.DeserializeObject<List<PmsBaseReservationInfo>>(bookingBase);

                string pmsBaseReservationInfos = requestList.Count > 0 ? requestList.Serialize() : null;
                // The success and error return URLs come from settings and are passed to the
                // remote service for it to use after payment.
                string urlOK = AppSettings.GetValue("URLPayPalExpressResponseOk");
                string urlError = AppSettings.GetValue("URLPayPalExpressResponseError");

                string sResult = service.CreatePayPalPaymentBooking(sUsername, sPassword, pmsBaseReservationInfos, promoInstance, sReferences, (short)displayPriceType, urlOK, urlError);

                ExecutionResult oResults = ExecutionResult.Deserialize(sResult);

                if (oResults.Result == ExecutionResult.ResultValue.Error)
                {
                    throw new AlmeVoException
                    {
                        Code = (Int64)nResult,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = oResults.Message
                    };
                }

                // Document must be a string here. A non-string value makes the cast throw, and the
                // method returns -1.
                sPayPalPaymentUrl = (string)oResults.Document;
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;
        }


        /// <summary>
        /// Finishes a payment booking. It confirms it when response is OK and cancels it when
        /// response is Error, and the result is parsed with the same semicolon status rules as
        /// ConfirmCreditCardTransactionBooking.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 CreatePayPalPaymentBookingResponse(Guid reference, PayPalResponse response, out DataTable dtGuestsInfo)
        {
            dtGuestsInfo = null;
            Int64 nResult = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling CreatePayPalPaymentBookingResponse");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                string result;
                string sMessage;

                // Either remote call fills both result and sMessage through its out parameter.
                switch (response)
                {
                    case PayPalResponse.OK: result = service.ConfirmPayPalPaymentBooking(sUsername, sPassword, reference, out sMessage); break;
                    case PayPalResponse.Error: result = service.CancelPayPalPaymentBooking(sUsername, sPassword, reference, out sMessage); break;
                    // Any other response value leaves both null. The check below then reaches
                    // sMessage.Split on null, which throws, and the method returns -1.
                    default: result = null; sMessage = null; break;
                }

                // The cancel branch is also judged by this check. An empty result from a
                // cancellation therefore raises an exception and returns -1.
                if (string.IsNullOrEmpty(result))
                {
                    string[] aStatus;

                    aStatus = sMessage.Split(';');
                    if (aStatus.Length > 0)
                    {
                        AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale,
                            false, (ResultValue)Convert.ToInt32(aStatus[aStatus.Length - 1]));

                        if (aStatus.Length > 1)
                        {
                            throw new AlmeVoException
                            {
                                Code = (Int64)ResultValue.RULE_FIELD,
                                Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                                Message = AlmeVo.Translation.TranslationManager.Format("AlmeVo", "Message.CommitFails.Rule.Field", aStatus),
                                ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.RULE_FIELD, aStatus)
                            };
                        }
                        else if (aStatus.Length == 1)
                        {
                            // A single status segment is reported as a payment failure, with the
                            // whole message as its detail.
                            throw new AlmeVoException
                            {
                                Code = (Int64)ResultValue.PAYPAL_FAILS,
                                Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                                Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                                ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.PAYPAL_FAILS, sMessage)
                            };
                        }
                    }
                    else
                        sMessage = "General unknown error";

                    throw new AlmeVoException
                    {
                        Code = (Int64)ResultValue.UNEXPECTED_ERROR,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.PAYPAL_FAILS, sMessage)
                    };
                }

                // The GUESTS table is built from result exactly as in
                // ConfirmCreditCardTransactionBooking, one row per semicolon-separated item.
                dtGuestsInfo = new DataTable("GUESTS");
                dtGuestsInfo.Columns.Add("GuestInfo", typeof(string));

                foreach (var itemGuest in result.Split(';'))
                    dtGuestsInfo.Rows.Add(itemGuest);
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResult = -1;
            }

            return nResult;
        }

        /// <summary>
        /// Asks the remote service for a booking URL for the given users, domain and locale. The
        /// base booking domain is taken from configuration.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 GetBookingUrl(string users, string domain, string sLocale, out string sBookingUrl)
        {
            sBookingUrl = null;
            Int64 nResults = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling GetBookingUrl");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");
                // The BookingUrl setting is passed together with the caller's domain, and the
                // remote service combines them.
                string sBookingDomain = AppSettings.GetValue("BookingUrl");

                ExecutionResult oResults = ExecutionResult.Deserialize(service.GetBookingUrl(sUsername, sPassword, users, domain, sBookingDomain, sLocale));

                switch (oResults.Result)
                {
                    case ExecutionResult.ResultValue.Ok:
                        DataSet dataSet = (DataSet)oResults.Document;
                        // The URL is read from column URL of the first row of TABLE. The "as" cast
                        // leaves sBookingUrl null when that cell is not a string.
                        sBookingUrl = dataSet.Tables["TABLE"].Rows[0]["URL"] as string;
                        break;

                    case ExecutionResult.ResultValue.Error:
                        throw new AlmeVoException
                        {
                            Code = (Int64)nResults,
                            Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                            Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                            ResourceString = oResults.Message
                        };
                }
            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResults = -1;
            }

            return nResults;
        }

        /// <summary>
        /// Attaches an existing reservation through the remote service, then tries a local manual
        /// check-in. It returns the check-in result when that succeeds, or the attach message
        /// otherwise.
        /// </summary>
        [AlmeVo.Contracts.Invoker(Log = true)]
        public Int64 AttachReservation(long nCommunitySiteId, Guid blockId, Guid reservationId, Guid blockKeyId, string sLogin, string sPasswd, string issueLocale, out string reservationInfo)
        {
            reservationInfo = null;
            Int64 nResults = 0;

            try
            {
                CheckPMSVersion();

                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Info, "Calling AttachReservation");

                WSCloudSupport.WSAlmeVoCloud.BZWS service = OpenKioskNFCServiceExternal();

                string sUsername = AppSettings.GetValue("UsernameNFC");
                string sPassword = AppSettings.GetValue("PasswordNFC");

                string result;
                string message;

                // The community site id is narrowed from long to short, so values outside the
                // short range are not sent unchanged. blockKeyId is sent in its default Guid
                // string form.
                result = service.AttachReservation(sUsername, sPassword, (short)nCommunitySiteId, (Guid)blockId,
                        (Guid)reservationId, blockKeyId.ToString(), sLogin, sPasswd, out message);

                // Unlike the other methods, a non-empty result here means failure, and success
                // leaves result empty.
                if (!string.IsNullOrEmpty(result))
                {
                    string[] aStatus;

                    // The status segments are split from result, not from message, with the same
                    // integer-tail and segment-count rules as the other status checks.
                    aStatus = result.Split(';');
                    if (aStatus.Length > 0)
                    {
                        AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale,
                            false, (ResultValue)Convert.ToInt32(aStatus[aStatus.Length - 1]));

                        if (aStatus.Length > 1)
                        {
                            throw new AlmeVoException
                            {
                                Code = (Int64)ResultValue.RULE_FIELD,
                                Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                                Message = AlmeVo.Translation.TranslationManager.Format("AlmeVo", "Message.CommitFails.Rule.Field", aStatus),
                                ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.RULE_FIELD, aStatus)
                            };
                        }
                        else if (aStatus.Length == 1)
                        {
                            // A single status segment is reported with the
                            // ALMEVO_MANAGER_IS_NOT_RUNNING code and no extra detail.
                            throw new AlmeVoException
                            {
                                Code = (Int64)ResultValue.ALMEVO_MANAGER_IS_NOT_RUNNING,
                                Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                                Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                                ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.ALMEVO_MANAGER_IS_NOT_RUNNING)
                            };
                        }
                    }
                    else
                        message = "General unknown error";

                    throw new AlmeVoException
                    {
                        Code = (Int64)ResultValue.UNEXPECTED_ERROR,
                        Title = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Title"),
                        Message = ApplicationLogic.ActiveDocument.ApplicationResources.GetResourceString("AlmeVoException", "ClientAPIException.Message"),
                        ResourceString = AlmeVo.WebBase.ExceptionResources(AlmeVo.Utilities.Locale, false, ResultValue.ALMEVO_MANAGER_IS_NOT_RUNNING, message)
                    };
                }

                // On success the out message holds the reservation data, which is the fallback
                // value if check-in fails.
                reservationInfo = message;

                // The message text is turned into UTF-16 bytes and read back as UTF-16, so it
                // keeps the service's text. A null message throws here and the method returns -1.
                byte[] bValue = Encoding.Unicode.GetBytes(reservationInfo);
                reservationInfo = Encoding.Unicode.GetString(bValue);

                string checkInResult;

                // ManualCheckIn's return code is kept apart from nResults, so a failed check-in
                // does not change this method's return value of 0.
                Int64 nResult = ManualCheckIn(blockId, reservationId, out checkInResult);

                // Zero or a positive value counts as success, and the check-in output replaces the
                // attach message. A negative value keeps the attach message.
                if (nResult >= 0)
                {
                    reservationInfo = checkInResult;
                }

            }
            catch (System.Exception e)
            {
                CloudSupportBase.MyTrace.ExtendedWrite(TraceLevel.Error, e);
                Service.SendMessage(e);
                nResults = -1;
            }

            // Returns 0 if attach and post-processing finished, even when check-in failed. It
            // returns -1 if anything in the try block threw.
            return nResults;
        }
    }
}
