using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;
using CommonTraceLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using LogReservationPayment = ExternalChannel.Data.LogReservationPayment;
using GalreNex;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        #region (Callto MW reservationbase methods)
        /// <summary>
        /// Returns the reservation payments that could be sent to modify the existing payments.
        /// </summary>
        /// <param name="currentReservationPayments"></param>
        /// <param name="logGeneralReservationCode"></param>
        /// <param name="logReservationCode"></param>
        /// <returns></returns>
        protected List<ReservationPayment> GetUpdatePaymentsToSend(List<ReservationPayment> currentReservationPayments, Guid? logGeneralReservationCode, Guid? logReservationCode)
        {
            var paymentsToReturn = new List<ReservationPayment>();
            ReservationPayment paymentInformation = null;

            var prevReservationPayments = new CWNHReservationPayments().GetReservationPayments(logGeneralReservationCode, logReservationCode);
            //First compare previous payments sent in th old version of the reservation to the list of payments sent now.
            //If no payments were sent previously, return all payments
            if (prevReservationPayments == null || !prevReservationPayments.Any())
                paymentsToReturn = currentReservationPayments;
            //if payments were sent previously mark payments that already exist with the same IntegrationPaymentIdentifier, otherwise return as new payment (insert operation)
            else
            {
                LogReservationPayment prevReservationPayment=null;
                //check if any of the current payments already exist in the previous payments.
                if (currentReservationPayments != null)
                {
                    foreach (ReservationPayment currentPayment in currentReservationPayments)
                    {
                        prevReservationPayment = currentPayment.ExistingPaymentInOldPayments(prevReservationPayments);
                        if (prevReservationPayment == null)
                            paymentsToReturn.Add(currentPayment);
                        else
                            currentPayment.IntegrationPaymentIdentifier = prevReservationPayment.IntegrationPaymentIdentifier;
                    }
                }
                //check if any of the previous payments don't exist in the current payments sent, in that case create new records that should be sent to AlmeVo.
                foreach (var paymentToDelete in prevReservationPayments.Where(x => x.Used == false))
                {
                    paymentToDelete.PMSPaymentOperationType = EPMSPaymentOperationType.Cancel;
                    paymentInformation = new ReservationPayment();
                    DataUtils.ShadowCopy(paymentInformation, paymentToDelete);
                    paymentsToReturn.Add(paymentInformation);
                }
            }
                    
            return paymentsToReturn;
        }
        #endregion


        #region (CloudIntegration)
        protected List<ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment> GetCloudDepositPaymentsList(List<ReservationPayment> reservationPayments)
        {
            var cloudDepositPaymentsList = new List<ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment>();
            //information of each payment to send to AlmeVo , if there is any otherwise don't create the element
            ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment cloudDepositPayments = null;
            List<object> tpaMappingItems = null;
            TPAMapping tpaMapping = null;

            foreach (var reservationPayment in reservationPayments.Where(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                cloudDepositPayments = new ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment();
                cloudDepositPaymentsList.Add(cloudDepositPayments);
                if (reservationPayment.PaymentType != EPaymentType.NotInformed)
                {
                    cloudDepositPayments.AcceptedPayments = new ArrayOfAcceptedPaymentsTypeAcceptedPaymentAcceptedPayment[1];
                    cloudDepositPayments.AcceptedPayments[0] = new ArrayOfAcceptedPaymentsTypeAcceptedPaymentAcceptedPayment();
                    switch (reservationPayment.PaymentType)
                    {
                        case EPaymentType.BankAcct:
                            cloudDepositPayments.AcceptedPayments[0].Item = new BankAcctType()
                                                                                {
                                                                                    BankAcctName =
                                                                                        reservationPayment.
                                                                                        ChannelPaymentReference
                                                                                };
                            break;
                        case EPaymentType.Cash:
                            cloudDepositPayments.AcceptedPayments[0].Item = new PaymentFormTypeCash();
                            break;
                        case EPaymentType.DirectBill:
                            cloudDepositPayments.AcceptedPayments[0].Item = new DirectBillType()
                                                                                {
                                                                                    DirectBill_ID =
                                                                                        reservationPayment.
                                                                                        ChannelPaymentReference
                                                                                };
                            break;
                        case EPaymentType.Voucher:
                            cloudDepositPayments.AcceptedPayments[0].Item = new PaymentFormTypeVoucher()
                                                                                {
                                                                                    SeriesCode =
                                                                                        reservationPayment.
                                                                                        ChannelPaymentReference
                                                                                };
                            break;
                        case EPaymentType.PaymentCard:
                            if (reservationPayment.CreditCardInformation != null)
                                cloudDepositPayments.AcceptedPayments[0].Item = new PaymentCardType()
                                                                                {
                                                                                    CardCode =
                                                                                        reservationPayment.
                                                                                        CreditCardInformation.
                                                                                        ChannelCreditCardCode,
                                                                                    CardNumber =
                                                                                        reservationPayment.
                                                                                        CreditCardInformation.
                                                                                        CreditCardNumber,
                                                                                    ExpireDate = reservationPayment.
                                                                                                    CreditCardInformation
                                                                                                    .
                                                                                                    CreditCardExpirationDate
                                                                                                    .HasValue
                                                                                                     ? reservationPayment
                                                                                                           .
                                                                                                           CreditCardInformation
                                                                                                           .
                                                                                                           CreditCardExpirationDate
                                                                                                           .Value.
                                                                                                           ToString("MMyy")
                                                                                                     : string.Empty
                                                                                };
                            break;
                    }
                }

                cloudDepositPayments.AmountPercent = new ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePaymentAmountPercent()
                                                         {
                                                             AmountSpecified = true,
                                                             Amount = reservationPayment.PaymentValue,
                                                             CurrencyCode = reservationPayment.AlmeVoCurrency
                                                         };

                cloudDepositPayments.TPA_Extensions = new TPA_ExtensionsType();
                cloudDepositPayments.TPA_Extensions.Items = new object[1];
                tpaMapping = new TPAMapping();
                cloudDepositPayments.TPA_Extensions.Items[0] = tpaMapping;
                tpaMapping.ID = TPAMAPPINGID;
                tpaMappingItems = new List<object>();

                var depositPaymentMapping = new DepositPaymentMapping();
                depositPaymentMapping.PaymentIntegrationTypeSpecified = true;
                depositPaymentMapping.PaymentIntegrationType =
                    (EPaymentsIntegrationType)
                    Enum.Parse(typeof (EPaymentsIntegrationType), reservationPayment.PMSPaymentIntegrationType.ToString());
                depositPaymentMapping.PaymentOperationTypeSpecified = true;
                depositPaymentMapping.PaymentOperationType =
                    (EPaymentOperationType)
                    Enum.Parse(typeof (EPaymentOperationType), reservationPayment.PMSPaymentOperationType.ToString());
                //If IntegrationPaymentIdentifier is empty generate new one, this value will be used in case of update operations
                if (reservationPayment.IntegrationPaymentIdentifier == Guid.Empty)
                    reservationPayment.IntegrationPaymentIdentifier = Guid.NewGuid();
                depositPaymentMapping.PaymentIdentifier = reservationPayment.IntegrationPaymentIdentifier;
                depositPaymentMapping.PaymentSectionCode = reservationPayment.AlmeVoSectionCode;
                depositPaymentMapping.PaymentTypeCode = reservationPayment.AlmeVoPaymentCode;
                depositPaymentMapping.PaymentReference = reservationPayment.ChannelPaymentReference;
                if (!string.IsNullOrEmpty(reservationPayment.ChannelPaymentAdditionalInformation))
                    depositPaymentMapping.PaymentInstallment = reservationPayment.ChannelPaymentAdditionalInformation;
                depositPaymentMapping.PaymentTransactionIdentifier = reservationPayment.ChannelTransactionIdentifier;
                depositPaymentMapping.PaymentAuthorizationIdentifier = reservationPayment.ChannelAuthorizationIdentifier;
                tpaMappingItems.Add(depositPaymentMapping);

                if (reservationPayment.CreditCardInformation != null &&
                    !string.IsNullOrEmpty(reservationPayment.CreditCardInformation.NhCreditCardCode))
                {
                    var creditCardMapping = new CreditCardMapping()
                                                {
                                                    value = reservationPayment.CreditCardInformation.NhCreditCardCode
                                                };
                    tpaMappingItems.Add(creditCardMapping);
                }

                tpaMapping.Items = tpaMappingItems.ToArray();
            }

            return cloudDepositPaymentsList;
        }

        protected GuaranteeType GetCloudVoucherInformation(ChannelReservationInformation rese)
        {
            GuaranteeType voucherInformation = null;
            if (!string.IsNullOrEmpty(rese.PMSVoucher))
            {
                voucherInformation = new GuaranteeType()
                                         {
                                             GuaranteeCode = rese.PMSVoucher,
                                             GuaranteeType1Specified = true,
                                             GuaranteeType1 =
                                                 GuaranteeTypeGuaranteeType.CCDCVoucher
                                         };
                if (!string.IsNullOrEmpty(rese.PMSVoucherDescription))
                {
                    voucherInformation.GuaranteeDescription = new[]
                                                                        {
                                                                            new ParagraphType
                                                                                {
                                                                                    Items = new object[]
                                                                                                {
                                                                                                    new
                                                                                                        FormattedTextTextType
                                                                                                        {
                                                                                                            Value =
                                                                                                                rese.
                                                                                                                PMSVoucherDescription
                                                                                                        }
                                                                                                }
                                                                                }
                                                                        };
                    voucherInformation.GuaranteeDescription[0].ItemsElementName = new[]
                                                                                          {
                                                                                              ItemsChoiceType.Text
                                                                                          };
                }
            }

            return voucherInformation;
        }

        /// <summary>
        /// Creates guarantee information or null if creditcard/guarantee information is not set.
        /// </summary>
        /// <param name="rese"></param>
        /// <returns></returns>
        protected GuaranteeType GetCloudGuarantee(ChannelReservationInformation rese)
        {
            GuaranteeType guarantee = null;

            if ((rese.CreditCardInformation != null
                 && _hotel.CreditCardIntegrationType ==
                 EBookingCreditCardIntegrationType.AsCreditCard
                 && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode))
                ||
                !string.IsNullOrEmpty(rese.NhGuarenteeCode))
            {
                guarantee = new GuaranteeType();
                if (rese.CreditCardInformation != null
                    && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode)
                    && !string.IsNullOrEmpty(rese.CreditCardInformation.CreditCardNumber))
                {
                    var creditCards = new List<ArrayOfGuaranteeTypeGuaranteeAcceptedGuaranteeAccepted>();
                    //In Guaranteetype imported from OTA2007 there could be different types of guarantees, in this case
                    //we only use credit card type ArrayOfGuaranteeTypeGuaranteeAcceptedGuaranteeAccepted
                    var creditCardInformation = new ArrayOfGuaranteeTypeGuaranteeAcceptedGuaranteeAccepted();
                    creditCards.Add(creditCardInformation);

                    creditCardInformation.Item = new PaymentCardType()
                                                     {
                                                         CardCode =
                                                             rese.CreditCardInformation.ChannelCreditCardCode,
                                                         CardNumber = rese.CreditCardInformation.CreditCardNumber,
                                                         ExpireDate = rese.CreditCardInformation.CreditCardExpirationDate.HasValue ? rese.CreditCardInformation.CreditCardExpirationDate.Value.ToString("MMyy") : string.Empty
                                                     };

                    guarantee.GuaranteesAccepted = creditCards.ToArray();
                }
                if (!string.IsNullOrEmpty(rese.NhGuarenteeCode))
                {
                    //In WSCloud we just need to send the guarantee code, the rest of information is not required.
                    guarantee.GuaranteeCode = rese.NhGuarenteeCode;
                    if (!string.IsNullOrEmpty(rese.NhGuaranteeName))
                    {
                        guarantee.GuaranteeDescription = new[]
                                                                   {
                                                                       new ParagraphType
                                                                           {
                                                                               Items = new object[]
                                                                                           {
                                                                                               new
                                                                                                   FormattedTextTextType
                                                                                                   {Value =
                                                                                                        rese.
                                                                                                        NhGuaranteeName
                                                                                                   }
                                                                                           }
                                                                           }
                                                                   };
                        guarantee.GuaranteeDescription[0].ItemsElementName = new[]
                                                                                     {
                                                                                         ItemsChoiceType.Text
                                                                                     };
                    }
                }
            }
            return guarantee;
        }

        protected void CallWSCloudUpdateMethod(KeyValuePair<int, int> index)
        {
            OTA_HotelResNotifRS _updateResponse = null;

            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                try
                {
                    var xml = File.ReadAllText(GeneralConfiguration.LoadFile);
                    var serializer = new XmlSerializer(typeof (OTA_HotelResNotifRS));
                    var encoding = new UTF8Encoding();

                    var memStream = new MemoryStream(encoding.GetBytes(xml));

                    var writer = new XmlTextWriter(memStream, Encoding.UTF8);
                    _updateResponse = (OTA_HotelResNotifRS)serializer.Deserialize(memStream);
                }
                catch (Exception ex)
                {
                    InsertError(index, ChannelReservationInformation.EError.WSMakeFailed, ex.Message);
                    GeneralLog.TraceError("wsReservationException: ", ex);
                }
            }
            else
            {
                try
                {
                    ChannelReservationInformation rese = ListRese[index.Key];
#if DEBUG
                    GeneralLog.TraceInfo("Calling WSCloud method: Booking");
#endif

                    AlmeVoBookingService wsCloud = GetCloudService(rese.WnhHotel.CloudEndPoint);
                    var bookingRQ = new OTA_HotelResNotifRQ();
                    bookingRQ.EchoToken = Guid.NewGuid().ToString();
                    bookingRQ.TimeStamp = DateTime.Now;
                    bookingRQ.Version = 4;
                    bookingRQ.ResStatus = TransactionActionType.Modify;
                    bookingRQ.ResStatusSpecified = true;
                    bookingRQ.HotelReservations = new HotelReservationsType();
                    var cloudReservations =
                        new List<HotelReservationsTypeHotelReservation>();
                    HotelReservationsTypeHotelReservation cloudReservation =
                        GetCloudHotelReservation(index);
                    cloudReservations.Add(cloudReservation);
                    //Avoid failures in WSCloud
                    if (rese.ChannelReseModifyDateTime.HasValue)
                        cloudReservation.LastModifyDateTime = rese.ChannelReseModifyDateTime.Value;
                    else
                        cloudReservation.LastModifyDateTime = DateTime.Now;

                    cloudReservation.LastModifyDateTimeSpecified = true;
                    cloudReservation.LastModifierID = GetCrsCreatorId();

                    HotelReservationsIDsType reservationIDs = null;
                    List<object> itemsList = null;
                    for (var i = 0;
                         i < cloudReservation.RoomStays.Length;
                         i++)
                    {
                        reservationIDs = new HotelReservationsIDsType();
                        reservationIDs.ResStatusSpecified = true;
                        //Set ResID value only in case that the reservation already exist
                        if (rese.NhOldGroupListReservation != null &&
                            (i < rese.NhOldGroupListReservation.Count))
                        {
                            reservationIDs.HotelReservationID =
                                new HotelReservationsIDsTypeHotelReservationID[1];
                            reservationIDs.HotelReservationID[0] = new HotelReservationsIDsTypeHotelReservationID();
                            reservationIDs.HotelReservationID[0].ResID_Value =
                                rese.NhOldGroupListReservation[i].
                                    NHReseCode;
                            reservationIDs.HotelReservationID[0].ResID_Type = "10";
                            reservationIDs.HotelReservationID[0].ResID_Source =
                                PMSCLOUDRESIDSOURCE;
                            reservationIDs.HotelReservationID[0].ResID = rese.NhOldGroupListReservation[i].PMSReseId;
                            reservationIDs.ResStatus = TransactionActionType.Modify;
                            
                            //Create Payments
                            var existingRese = ListRese[index.Key + i];
                            List<ReservationPayment> payments = GetUpdatePaymentsToSend(existingRese.ReservationPayments, null, rese.NhOldGroupListReservation[i].LogReservationCode);
                            if (payments != null && payments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                            {
                                List<ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment> cloudDepositPaymentsList = GetCloudDepositPaymentsList(payments);
                                cloudReservation.RoomStays[i].DepositPayments =
                                    cloudDepositPaymentsList.ToArray();
                            }
                            else
                                cloudReservation.RoomStays[i].DepositPayments = null;
                        }
                        else
                        {
                            //Insert: this value must always be present
                            reservationIDs.ResStatus = TransactionActionType.Commit;
                        }

                        //Store information of iDS for each roomstay in the reservation, basicly it's the same codes but set in a different place in the XML
                        itemsList = new List<object>();
                        if (cloudReservation.RoomStays[i].TPA_Extensions != null)
                        {
                            if (cloudReservation.RoomStays[i].TPA_Extensions.Items != null)
                                itemsList = cloudReservation.RoomStays[i].TPA_Extensions.Items.ToList();
                        }
                        else
                            cloudReservation.RoomStays[i].TPA_Extensions = new TPA_ExtensionsType();
                        itemsList.Add(reservationIDs);
                        cloudReservation.RoomStays[i].TPA_Extensions.Items = itemsList.ToArray();
                    }

                    //Add list of reservations to cancel to TPA element
                    if (rese.NhOldGroupListReservation != null && rese.NhOldGroupListReservation.Count > cloudReservation.RoomStays.Length)
                    {
                        reservationIDs = new HotelReservationsIDsType();
                        reservationIDs.ResStatusSpecified = true;
                        reservationIDs.ResStatus = TransactionActionType.Cancel;
                        itemsList = new List<object>();
                        var reservationIDList = new List<HotelReservationsIDsTypeHotelReservationID>();
                        HotelReservationsIDsTypeHotelReservationID idReservationID = null;

                        if (cloudReservation.TPA_Extensions != null)
                        {
                            if (cloudReservation.TPA_Extensions.Items != null)
                                itemsList = cloudReservation.TPA_Extensions.Items.ToList();
                        }
                        else
                            cloudReservation.TPA_Extensions = new TPA_ExtensionsType();
                        itemsList.Add(reservationIDs);
                        for(var i = cloudReservation.RoomStays.Length; i <= rese.NhOldGroupListReservation.Count - 1; i++)
                        {
                            idReservationID = new HotelReservationsIDsTypeHotelReservationID();
                            reservationIDList.Add(idReservationID);
                            idReservationID.ResID_Value =
                                    rese.NhOldGroupListReservation[i].
                                        NHReseCode;
                            idReservationID.ResID_Type = "10";
                            idReservationID.ResID_Source =
                                PMSCLOUDRESIDSOURCE;
                            idReservationID.ResID = rese.NhOldGroupListReservation[i].PMSReseId;
                        }
                        reservationIDs.HotelReservationID = reservationIDList.ToArray();
                        cloudReservation.TPA_Extensions.Items = itemsList.ToArray();
                    }

                    //General deposit payments
                    if (rese.NhOldGroupListReservation != null && rese.NhOldGroupListReservation.Any())
                    {
                        List<ReservationPayment> payments = GetUpdatePaymentsToSend(rese.GeneralReservationPayments, rese.NhOldGroupListReservation[0].LogGeneralReservationCode, null);
                        if (payments != null && payments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                        {
                            List<ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment> cloudDepositPaymentsList = GetCloudDepositPaymentsList(payments);
                            cloudReservation.ResGlobalInfo.DepositPayments =
                                cloudDepositPaymentsList.ToArray();
                        }
                        else
                            cloudReservation.ResGlobalInfo.DepositPayments = null;
                    }

                    #region (Log xml update)
                    // log
                    bookingRQ.HotelReservations.HotelReservation = cloudReservations.ToArray();
                    wsCloud.AuthHeaderValue = new AuthHeader();
                    wsCloud.AuthHeaderValue.Username = rese.WnhHotel.CloudUser;
                    wsCloud.AuthHeaderValue.Password = rese.WnhHotel.CloudPassword;
                    wsCloud.AuthHeaderValue.HotelId = rese.WnhHotel.HotelCode;
                    wsCloud.AuthHeaderValue.BookingChannelId = rese.WnhHotel.BookingChannelId;
                    wsCloud.AuthHeaderValue.PublicKey = GeneralConfiguration.CloudPublicKey;
                    try
                    {
                        var ser = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
                        var stream = new MemoryStream();
                        ser.Serialize(stream, bookingRQ);
                        stream.Position = 0;
                        var reader = new StreamReader(stream);
                        var xmlparse = reader.ReadToEnd();
                        xmlparse = Regex.Replace(xmlparse, "CardNumber=\"[^\"]*\"", "CardNumber=\"****\"");
                        GeneralLog.TraceInfo("Call to WSCloud method: Booking, url: {0}, Timeout: {1}, Header.UserName: {2}, Header.Password: {3}, Header.HotelId: {4}, Header.BookingChannelId: {5}, Header.PublicKey: {6}, Request: {7} ", wsCloud.Url, wsCloud.Timeout.ToString(), wsCloud.AuthHeaderValue.Username, "******", wsCloud.AuthHeaderValue.HotelId, wsCloud.AuthHeaderValue.BookingChannelId.HasValue ? wsCloud.AuthHeaderValue.BookingChannelId.Value.ToString() : "null", wsCloud.AuthHeaderValue.PublicKey, xmlparse);
                    }
                    catch
                    {
                    }
#endregion

                    _updateResponse = wsCloud.Booking(bookingRQ);

                    #region (Log xml Response update)
                    try
                    {
                        var ser = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                        var stream = new MemoryStream();
                        ser.Serialize(stream, _updateResponse);
                        stream.Position = 0;
                        var reader = new StreamReader(stream);
                        var xmlparse = reader.ReadToEnd();
                        GeneralLog.TraceInfo("WSCloud method: Booking, Response: {0}", xmlparse);
                    }
                    catch
                    {
                    }
#endregion

                    AnalyzeWSCloudInsertUpdateResponse(index, _updateResponse, ChannelReservationInformation.EError.WSUpdateFailed);
                }
                catch (Exception ex)
                {
                    InsertError(index, ChannelReservationInformation.EError.WSCommunicationError, ex.Message);
                    GeneralLog.TraceError("Error calling WSCloud method: Booking, error:", ex);
                }

            }
        }

        protected void CallWSCloudInsertMethod(KeyValuePair<int, int> index)
        {
            OTA_HotelResNotifRS _updateResponse = null;

            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                try
                {
                    var xml = File.ReadAllText(GeneralConfiguration.LoadFile);
                    var serializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                    var encoding = new UTF8Encoding();

                    var memStream = new MemoryStream(encoding.GetBytes(xml));

                    var writer = new XmlTextWriter(memStream, Encoding.UTF8);
                    _updateResponse = (OTA_HotelResNotifRS)serializer.Deserialize(memStream);
                    AnalyzeWSCloudInsertUpdateResponse(index, _updateResponse, ChannelReservationInformation.EError.WSMakeFailed);
                }
                catch (Exception ex)
                {
                    InsertError(index, ChannelReservationInformation.EError.WSMakeFailed, ex.Message);
                    GeneralLog.TraceError("wsReservationException: ", ex);
                }
            }
            else
            {
                try
                {
                    ChannelReservationInformation rese = ListRese[index.Key];
#if DEBUG
                    GeneralLog.TraceInfo("Calling WSCloud method: Booking");
#endif

                    AlmeVoBookingService wsCloud = GetCloudService(rese.WnhHotel.CloudEndPoint);
                    var bookingRQ = new OTA_HotelResNotifRQ();
                    bookingRQ.EchoToken = Guid.NewGuid().ToString(); //Handshake
                    bookingRQ.TimeStamp = DateTime.Now; //Sending time
                    bookingRQ.Version = 4;

                    //Reservation information to send.
                    bookingRQ.ResStatus = TransactionActionType.Commit;
                    bookingRQ.ResStatusSpecified = true;

                    bookingRQ.HotelReservations = new HotelReservationsType();
                    var cloudReservations =
                        new List<HotelReservationsTypeHotelReservation>();
                    HotelReservationsTypeHotelReservation cloudReservation =
                        GetCloudHotelReservation(index);
                    cloudReservations.Add(cloudReservation);

                    //log
                    bookingRQ.HotelReservations.HotelReservation = cloudReservations.ToArray();
                    wsCloud.AuthHeaderValue = new AuthHeader();
                    wsCloud.AuthHeaderValue.Username = rese.WnhHotel.CloudUser;
                    wsCloud.AuthHeaderValue.Password = rese.WnhHotel.CloudPassword;
                    wsCloud.AuthHeaderValue.HotelId = rese.WnhHotel.HotelCode;
                    wsCloud.AuthHeaderValue.BookingChannelId = rese.WnhHotel.BookingChannelId;
                    wsCloud.AuthHeaderValue.PublicKey = GeneralConfiguration.CloudPublicKey;
                    try
                    {
                        var ser = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
                        var stream = new MemoryStream();
                        ser.Serialize(stream, bookingRQ);
                        stream.Position = 0;
                        var reader = new StreamReader(stream);
                        var xmlparse = reader.ReadToEnd();
                        xmlparse = Regex.Replace(xmlparse, "CardNumber=\"[^\"]*\"", "CardNumber=\"****\"");
                        GeneralLog.TraceInfo("Call to WSCloud method: Booking, url: {0}, Timeout: {1}, Header.UserName: {2}, Header.Password: {3}, Header.HotelId: {4}, Header.BookingChannelId: {5}, Header.PublicKey: {6}, Request: {7} ", wsCloud.Url, wsCloud.Timeout.ToString(), wsCloud.AuthHeaderValue.Username, "******", wsCloud.AuthHeaderValue.HotelId, wsCloud.AuthHeaderValue.BookingChannelId.HasValue ? wsCloud.AuthHeaderValue.BookingChannelId.Value.ToString() : "null", wsCloud.AuthHeaderValue.PublicKey, xmlparse);
                    }
                    catch(Exception e)
                    {
                        GeneralLog.TraceError(e);
                    }


                    _updateResponse = wsCloud.Booking(bookingRQ);
                    #region (Log xml Response update)
                    try
                    {
                        var ser = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                        var stream = new MemoryStream();
                        ser.Serialize(stream, _updateResponse);
                        stream.Position = 0;
                        var reader = new StreamReader(stream);
                        var xmlparse = reader.ReadToEnd();
                        GeneralLog.TraceInfo("Call to WSCloud method: Booking, Response: {0}", xmlparse);
                    }
                    catch
                    {
                    }
#endregion
                    AnalyzeWSCloudInsertUpdateResponse(index, _updateResponse, ChannelReservationInformation.EError.WSMakeFailed);
                }
                catch (Exception ex)
                {
                    InsertError(index, ChannelReservationInformation.EError.WSCommunicationError, ex.Message);
                    GeneralLog.TraceError("Error calling WSCloud method: Booking, error:", ex);
                }

            }
        }

#endregion
    }
}
