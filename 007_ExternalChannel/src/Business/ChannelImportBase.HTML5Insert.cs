/*
 * Builds the OTA pieces of a hotel reservation notification for the HTML5 PMS web service, sends
 * the booking and writes the result back onto ListRese entries. CallWSHTML5InsertMethod gets a
 * response in one of two ways: it deserializes one from GeneralConfiguration.LoadFile, or it
 * builds an OTA_HotelResNotifRQ around GetHTML5HotelReservation and calls HTML5.Booking. Either
 * way, AnalyzeWSHTML5InsertUpdateResponse interprets the response. The KeyValuePair index passed
 * between these methods is a start position and a count into ListRese. Payment, guarantee,
 * voucher, comment, rate, service, time-span and guest-count builders supply the parts of the
 * request. Several enum conversions between local and WSHTML5Support types match members by name
 * through Enum.Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using WSHTML5Support;
using WSHTML5Support.Models;
using EAccountType = ExternalChannelsCommon.EAccountType;
using PMSRatePlans = ExternalChannel.Data.PMSRatePlans;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {        
        #region properties
        #endregion
        #region Metodos para HTML5

        /// <summary>
        /// Produces one guarantee-payment entry for each reservation payment whose
        /// PMSPaymentIntegrationType is not None, so three payments with one None yield two
        /// entries. Each entry carries the accepted payment form, the amount with currency, and a
        /// TPA extension with a DepositPaymentMapping and an optional CreditCardMapping. An empty
        /// or all-None input returns an empty list, not null.
        /// </summary>
        protected List<RequiredPaymentsTypeGuaranteePayment> GetHTML5DepositPaymentsList(List<ReservationPayment> reservationPayments)
        {
            var ret = new List<RequiredPaymentsTypeGuaranteePayment>();
            RequiredPaymentsTypeGuaranteePayment depositPayment = null;
            List<object> lstPaymentInfo = null;
            TPAMapping tpa = null;
            DepositPaymentMapping dpm;
            CreditCardMapping cc;

            foreach (var reservationPayment in reservationPayments.Where(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                depositPayment = new RequiredPaymentsTypeGuaranteePayment();
                // The entry is added to the result first and filled in afterwards through the same
                // reference.
                ret.Add(depositPayment);

                // For NotInformed no AcceptedPayments array is created, so the entry holds only
                // the amount and the mapping extension.
                if (reservationPayment.PaymentType != EPaymentType.NotInformed)
                {
                    depositPayment.AcceptedPayments = new AcceptedPaymentsTypeAcceptedPayment[1];
                    depositPayment.AcceptedPayments[0] = new AcceptedPaymentsTypeAcceptedPayment();                    

                    switch (reservationPayment.PaymentType)
                    {
                        case EPaymentType.BankAcct: depositPayment.AcceptedPayments[0].Item = new BankAcctType { BankAcctName = reservationPayment.ChannelPaymentReference }; break;
                        case EPaymentType.Cash: depositPayment.AcceptedPayments[0].Item = new PaymentFormTypeCash(); break;
                        case EPaymentType.DirectBill: depositPayment.AcceptedPayments[0].Item = new DirectBillType { DirectBill_ID = reservationPayment.ChannelPaymentReference }; break;
                        case EPaymentType.Voucher: depositPayment.AcceptedPayments[0].Item = new PaymentFormTypeVoucher { SeriesCode = reservationPayment.ChannelPaymentReference }; break;
                        // When CreditCardInformation is null, the single AcceptedPayments slot
                        // exists but its Item is left unset.
                        case EPaymentType.PaymentCard:
                            if (reservationPayment.CreditCardInformation != null)
                            {
                                // The expiry is formatted as two-digit month and year, so March
                                // 2027 becomes "0327"; a missing date gives an empty string.
                                depositPayment.AcceptedPayments[0].Item = new PaymentCardType { CardCode = reservationPayment.CreditCardInformation.ChannelCreditCardCode, CardNumber = reservationPayment.CreditCardInformation.CreditCardNumber, ExpireDate = reservationPayment.CreditCardInformation.CreditCardExpirationDate.HasValue ? reservationPayment.CreditCardInformation.CreditCardExpirationDate.Value.ToString("MMyy") : string.Empty };
                            }

                            break;
                    }                                       
                }

                // AmountSpecified must be true for the XmlSerializer to emit the value-type
                // Amount.
                depositPayment.AmountPercent = new RequiredPaymentsTypeGuaranteePaymentAmountPercent { AmountSpecified = true, Amount = reservationPayment.PaymentValue, CurrencyCode = reservationPayment.AlmeVoCurrency };
                depositPayment.TPA_Extensions = new TPA_ExtensionsType
                {
                    Items = new object[1]
                };

                // The TPA block is tagged with TPAMAPPINGID, and its Items are filled only after
                // the mapping list is complete.
                tpa = new TPAMapping();
                depositPayment.TPA_Extensions.Items[0] = tpa;
                tpa.ID = TPAMAPPINGID;
                lstPaymentInfo = new List<object>();

                // A payment without an identifier gets a new Guid written back onto the input
                // object, so later calls with the same object reuse it instead of generating
                // another.
                if (reservationPayment.IntegrationPaymentIdentifier == Guid.Empty)
                    reservationPayment.IntegrationPaymentIdentifier = Guid.NewGuid();

                // Integration and operation types are converted by enum member name; Enum.Parse
                // throws ArgumentException if the service enum has no member with that name.
                dpm = new DepositPaymentMapping
                {
                    PaymentIntegrationTypeSpecified = true,
                    PaymentIntegrationType = (EPaymentsIntegrationType)Enum.Parse(typeof(EPaymentsIntegrationType), reservationPayment.PMSPaymentIntegrationType.ToString()),
                    PaymentOperationTypeSpecified = true,
                    PaymentOperationType = (EPaymentOperationType)Enum.Parse(typeof(EPaymentOperationType), reservationPayment.PMSPaymentOperationType.ToString()),
                    PaymentIdentifier = reservationPayment.IntegrationPaymentIdentifier,
                    PaymentSectionCode = reservationPayment.AlmeVoSectionCode,
                    PaymentTypeCode = reservationPayment.AlmeVoPaymentCode,
                    PaymentReference = reservationPayment.ChannelPaymentReference
                };

                lstPaymentInfo.Add(dpm);

                // The card mapping is only added for a non-empty NhCreditCardCode, so the TPA item
                // array holds one or two entries.
                if (reservationPayment.CreditCardInformation != null && !string.IsNullOrEmpty(reservationPayment.CreditCardInformation.NhCreditCardCode))
                {
                    cc = new CreditCardMapping { value = reservationPayment.CreditCardInformation.NhCreditCardCode };

                    lstPaymentInfo.Add(cc);
                }

                tpa.Items = lstPaymentInfo.ToArray();
            }

            return ret;
        }

        /// <summary>
        /// Returns null unless one of two conditions holds. The first is card information with a
        /// non-empty NhCreditCardCode while the hotel's CreditCardIntegrationType is AsCreditCard.
        /// The second is a non-empty NhGuarenteeCode. The card details and the guarantee code are
        /// added independently, so one guarantee can carry both.
        /// </summary>
        protected GuaranteeType GetHTML5Guarantee(ChannelReservationInformation rese)
        {
            GuaranteeType ret = null;

            if ((rese.CreditCardInformation != null && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode)) || !string.IsNullOrEmpty(rese.NhGuarenteeCode))
            {
                ret = new GuaranteeType();

                // This check ignores the hotel integration type and also requires a card number,
                // so a guarantee created through the code alone still gets card details when code
                // and number are present.
                if (rese.CreditCardInformation != null && !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardCode) && !string.IsNullOrEmpty(rese.CreditCardInformation.CreditCardNumber))
                {
                    var listGuaranteesAccepted = new List<GuaranteeTypeGuaranteeAccepted>();
                    var gta = new GuaranteeTypeGuaranteeAccepted();
                    listGuaranteesAccepted.Add(gta);

                    gta.Item = new PaymentCardType 
                                   { 
                                       CardCode = rese.CreditCardInformation.ChannelCreditCardCode, 
                                       CardNumber = rese.CreditCardInformation.CreditCardNumber, 
                                       ExpireDate = rese.CreditCardInformation.CreditCardExpirationDate.HasValue
                                                                ? rese.CreditCardInformation.CreditCardExpirationDate.Value.ToString("MMyy")
                                                                    : string.Empty
                                   };

                    // Exactly one accepted guarantee is sent, holding the payment card.
                    ret.GuaranteesAccepted = listGuaranteesAccepted.ToArray();
                }

                if (!string.IsNullOrEmpty(rese.NhGuarenteeCode))
                {
                    ret.GuaranteeCode = rese.NhGuarenteeCode;

                    // The description paragraph is only built when both a code and a name exist.
                    if (!string.IsNullOrEmpty(rese.NhGuaranteeName))
                    {
                        ret.GuaranteeDescription = new ParagraphType[] { 
                             new ParagraphType { Items = new object[] { new FormattedTextTextType { Value = rese.NhGuaranteeName } } }
                        };
                        // ItemsElementName pairs with Items one to one; it tells the XmlSerializer
                        // to write the single item as a Text element.
                        ret.GuaranteeDescription[0].ItemsElementName = new ItemsChoiceType[] { ItemsChoiceType.Text };
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Turns PMSVoucher into a guarantee of type CCDCVoucher, or returns null when no voucher
        /// is set. The description paragraph is added only for a non-empty PMSVoucherDescription.
        /// </summary>
        protected GuaranteeType GetHTML5VoucherInformation(ChannelReservationInformation rese)
        {
            GuaranteeType ret = null;

            if (!string.IsNullOrEmpty(rese.PMSVoucher))
            {
                ret = new GuaranteeType
                          {
                              GuaranteeCode = rese.PMSVoucher,
                              GuaranteeType1Specified = true,
                              GuaranteeType1 = GuaranteeTypeGuaranteeType.CCDCVoucher
                          };

                if (!string.IsNullOrEmpty(rese.PMSVoucherDescription))
                {
                    ret.GuaranteeDescription = new ParagraphType[] { 
                                                new ParagraphType { Items = new object[] { new FormattedTextTextType { Value = rese.PMSVoucherDescription } } }
                                                };
                    ret.GuaranteeDescription[0].ItemsElementName = new ItemsChoiceType[] { ItemsChoiceType.Text };
                }
            }

            return ret;
        }

        /// <summary>
        /// Wraps the text from BuildReseComments in a one-element comment array; null or empty text
        /// returns null rather than an empty array.
        /// </summary>
        protected CommentTypeComment[] GetHTML5ReservationComments(ChannelReservationInformation rese)
        {
            string commentText = BuildReseComments(rese);
            CommentTypeComment[] ret = null;

            if (!string.IsNullOrEmpty(commentText))
            {
                var lstComments = new List<CommentTypeComment>();
                var comments = new CommentTypeComment();
                lstComments.Add(comments);

                comments.Items = new object[1];
                comments.Items[0] = new FormattedTextTextType();
                // The element-name array marks the single item as Text so the choice element
                // serializes correctly.
                comments.ItemsElementName = new ItemsChoiceType[] { ItemsChoiceType.Text };
                ((FormattedTextTextType)comments.Items[0]).Value = commentText;

                ret = lstComments.ToArray();
            }

            return ret;
        }      

        /// <summary>
        /// Builds a per-day rate spanning the dates of initialDate through finalDate, with times
        /// dropped before UTC conversion. The price is passed through unrounded while DecimalPlaces
        /// is declared as "2".
        /// </summary>
        private RateTypeRate GetHTML5Rate(DateTime initialDate, DateTime finalDate, decimal price, string currencyCode)
        {
            var ret = new RateTypeRate
                          {
                              RateTimeUnitSpecified = true,
                              RateTimeUnit = TimeUnitType.Day,
                              UnitMultiplier = "1",
                              EffectiveDateSpecified = true,
                              EffectiveDate = initialDate.Date.ToUtcDateTime(),
                              ExpireDateSpecified = true,
                              ExpireDate = finalDate.Date.ToUtcDateTime(),
                              Total = new TotalType
                                          {
                                              AmountAfterTaxSpecified = true,
                                              AmountAfterTax = price,
                                              CurrencyCode = currencyCode,
                                              DecimalPlaces = Convert.ToString(2)
                                          }
                          };

            return ret;
        }

        #region RESERVATION METHODS

        /// <summary>
        /// Applies a booking response to ListRese[index.Key] through ListRese[index.Key +
        /// index.Value - 1]. Only the first error in an Errors element is used. On success,
        /// confirmation IDs are assigned to consecutive entries starting at index.Key.
        /// </summary>
        protected void AnalyzeWSHTML5InsertUpdateResponse(KeyValuePair<int, int> index, OTA_HotelResNotifRS response, ChannelReservationInformation.EError wsError)
        {
            ErrorsType error = null;

            // Success is judged by the presence of a SuccessType item; an Errors item can still
            // accompany it.
            if (response != null && response.Items != null && response.Items.FirstOrDefault(x => x is SuccessType) != null)
            {
                error = (ErrorsType)response.Items.FirstOrDefault(x => x is ErrorsType);
                if (error != null)
                {
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        // The message is "WSError: " plus the code, and the short text when there
                        // is one, so code 321 with short text "Invalid" gives "WSError: 321
                        // Invalid".
                        ListRese[i].ErrorMsg = "WSError: " + error.Error[0].Code + (string.IsNullOrEmpty(error.Error[0].ShortText) ? string.Empty : " " + error.Error[0].ShortText);
                        ListRese[i].ErrorCode = wsError;
                    }
                }
                else
                {
                    var hotelReservations = (HotelReservationsType)response.Items.FirstOrDefault(x => x is HotelReservationsType);
                    if (hotelReservations != null)
                    {
                        int ind = 0;
                        // Only IDs of the first returned reservation with ResID_Type "10" and no
                        // CancelOriginatorCode are used, in response order. With index (4,2) and
                        // two matching IDs, entries 4 and 5 receive them.
                        foreach (var unitID in ((HotelReservationType)hotelReservations.HotelReservation[0]).ResGlobalInfo.HotelReservationIDs.Where(x => x.ResID_Type == "10" && string.IsNullOrEmpty(x.CancelOriginatorCode)))
                        {
                            ListRese[index.Key + ind].NhReseCode = unitID.ResID_Value;
                            ListRese[index.Key + ind].PMSReservationId = unitID.ResID;
                            ind++;
                        }
                    }
                }
            }
            else
            {
                // On a failed response every reservation in the range gets the first error's
                // message and the given error code.
                error = (ErrorsType)response.Items.FirstOrDefault(x => x is ErrorsType);
                if (error != null)
                {
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        ListRese[i].ErrorMsg = "WSError: " + error.Error[0].Code + (string.IsNullOrEmpty(error.Error[0].ShortText) ? string.Empty : " " + error.Error[0].ShortText);
                        ListRese[i].ErrorCode = wsError;
                    }
                }
                else
                {
                    // Without an Errors element only the first reservation of the range is
                    // flagged, and no message is set.
                    ListRese[index.Key].ErrorCode = wsError;    
                }                
            }
        }

        /// <summary>
        /// Method that calls the WS Method to insert/update new reservation
        /// </summary>
        /// <param name="index">Index of reservation to make</param>
        protected void CallWSHTML5InsertMethod(KeyValuePair<int, int> index)
        {
            // The response is typed OTA_HotelResNotifRS so both the file path and the service path
            // feed the same analysis.
            OTA_HotelResNotifRS val = null;

            // With a LoadFile configured, the response is read from that XML file and no request
            // is sent. Failures on this path are recorded as WSMakeFailed, while failures calling
            // the service are recorded as WSCommunicationError.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                try
                {
                    var xml = File.ReadAllText(GeneralConfiguration.LoadFile);
                    var xmlSerializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));

                    var encoding = new UTF8Encoding();
                    // The text is re-encoded as UTF-8 bytes because XmlSerializer.Deserialize is
                    // given a stream here.
                    var memStream = new MemoryStream(encoding.GetBytes(xml));

                    val = (OTA_HotelResNotifRS)xmlSerializer.Deserialize(memStream);

                    AnalyzeWSHTML5InsertUpdateResponse(index, val, ChannelReservationInformation.EError.WSMakeFailed);
                }
                catch (Exception ex)
                {
                    InsertError(index, ChannelReservationInformation.EError.WSMakeFailed, ex.Message);
                    CommonTraceLog.GeneralLog.TraceError("wsReservationException: ", ex);
                }
            }
            else
            {
                try
                {
                    // The first reservation in the range supplies the endpoint, credentials, hotel
                    // code and booking channel id for the call.
                    var rese = ListRese[index.Key];
                    // Each request gets a new Guid echo token and a local-time timestamp.
                    // ResStatusSpecified must be true for the Commit status to be serialized.
                    var request = new OTA_HotelResNotifRQ
                    {
                        EchoToken = Guid.NewGuid().ToString(),
                        TimeStamp = DateTime.Now,
                        Version = 4M,
                        ResStatus = TransactionActionType.Commit,
                        ResStatusSpecified = true,
                        HotelReservations = new HotelReservationsType()
                    };

                    var lstReserv = new List<HotelReservationsTypeHotelReservation>();
                    var reserv = GetHTML5HotelReservation(index);
                    lstReserv.Add(reserv);
                    request.HotelReservations.HotelReservation = lstReserv.ToArray();

                    HTML5 client = new HTML5(rese.WnhHotel.CloudEndPoint, rese.WnhHotel.CloudUser, rese.WnhHotel.CloudPassword,
                                             rese.WnhHotel.HotelCode);
                    // If BookingChannelId has no value, .Value throws InvalidOperationException;
                    // the catch below records that as a communication error.
                    val = client.Booking(rese.WnhHotel.BookingChannelId.Value, request);

                    AnalyzeWSHTML5InsertUpdateResponse(index, val, ChannelReservationInformation.EError.WSMakeFailed);
                }
                catch (Exception ex)
                {
                    // InsertError receives the whole index range, so the failure is attached to
                    // every reservation in it.
                    InsertError(index, ChannelReservationInformation.EError.WSCommunicationError, ex.Message);
                    CommonTraceLog.GeneralLog.TraceError("Error calling PMS HTML5 method: Booking, error:", ex);
                }
            }
        }

        #region SERVICES

        /// <summary>
        /// Describes one reservation service, priced per night and not inclusive. The span runs
        /// from the service date to date plus DaysCount minus one, so the 10th with DaysCount 3
        /// spans the 10th to the 12th, and DaysCount 1 gives equal start and end. The after-tax
        /// price is rounded to two decimals, and a missing price becomes 0.
        /// </summary>
        protected ServiceType GetHTML5ReservationService(ServiceInformation reservationService, string nhCurrency)
        {
            var ret = new ServiceType();

            ret.Quantity = reservationService.Quantity.ToString();
            ret.InclusiveSpecified = true;
            ret.Inclusive = false;
            ret.ServicePricingTypeSpecified = true;
            ret.ServicePricingType = PricingType.Per_night;
            ret.ServiceInventoryCode = reservationService.ChannelServiceCode;
            ret.ServiceDetails = new ResCommonDetailType
                                     {
                                         TimeSpan = new ResCommonDetailTypeTimeSpan
                                                        {
                                                            Start = reservationService.Date.Date.ToUtcDateTime(),
                                                            End =
                                                                reservationService.Date.AddDays(
                                                                    (reservationService.DaysCount - 1)).Date.ToUtcDateTime()
                                                        }
                                     };

            ret.Price = new[] { 
                                        new AmountType 
                                        { 
                                            Total = new TotalType                                    
                                            {
                                                AmountAfterTaxSpecified = true,
                                                AmountAfterTax = Math.Round(reservationService.PriceAfterTax.GetValueOrDefault(), 2),
                                                CurrencyCode = nhCurrency,
                                                DecimalPlaces = Convert.ToString(2)    
                                            }
                                       }
                                   };

            // A Description comment is always attached, even when reservationService.Comments is
            // null or empty.
            ret.ServiceDetails.Comments = new CommentTypeComment[1];
            CommentTypeComment comments = new CommentTypeComment();
            ret.ServiceDetails.Comments[0] = comments;
            comments.Name = "Description";
            comments.Items = new object[]
                                 {
                                     new FormattedTextTextType { Value = reservationService.Comments }
                                 };
            comments.ItemsElementName = new ItemsChoiceType[] { ItemsChoiceType.Text };            

            // The TPA mapping is created when a section code, section name, account, type or daily
            // value is present. A service code or service name alone does not trigger it, but both
            // are copied once the block is entered.
            if (!string.IsNullOrEmpty(reservationService.NhSectionCode) || !string.IsNullOrEmpty(reservationService.NhSectionName) || reservationService.NhAccount.HasValue || reservationService.NhType.HasValue || reservationService.NHDaily.HasValue)
            {
                ret.TPA_Extensions = new TPA_ExtensionsType();
                ret.TPA_Extensions = new TPA_ExtensionsType();
                List<object> serviceMappingList = new List<object>();
                TPAMapping tpa = new TPAMapping();
                List<object> itemsList = new List<object>();
                ServiceMapping serviceMapping = new ServiceMapping();

                if (!string.IsNullOrEmpty(reservationService.NhSectionCode))
                    serviceMapping.SectionCode = reservationService.NhSectionCode;

                if (!string.IsNullOrEmpty(reservationService.NhServiceCode))
                    serviceMapping.ServiceCode = reservationService.NhServiceCode;

                if (!string.IsNullOrEmpty(reservationService.NhSectionName))
                    serviceMapping.SectionName = reservationService.NhSectionName;

                if (!string.IsNullOrEmpty(reservationService.NhServiceName))
                    serviceMapping.ServiceName = reservationService.NhServiceName;

                // AccountTypeSpecified, TypeSpecified and DailySpecified must be set alongside
                // their values or the serializer omits them.
                if (reservationService.NhAccount != null)
                {
                    serviceMapping.AccountTypeSpecified = true;
                    serviceMapping.AccountType = GetHTML5ServiceAccount(reservationService.NhAccount.Value);
                }

                if (reservationService.NhType != null)
                {
                    serviceMapping.TypeSpecified = true;
                    serviceMapping.Type = GetHTML5ServiceType(reservationService.NhType.Value);
                }

                if (reservationService.NHDaily != null)
                {
                    serviceMapping.DailySpecified = true;
                    serviceMapping.Daily = reservationService.NHDaily.Value;
                }

                itemsList.Add(serviceMapping);
                // The service mapping is wrapped in a TPAMapping tagged with TPAMAPPINGID,
                // matching the payment mapping layout.
                tpa.ID = TPAMAPPINGID;
                tpa.Items = itemsList.ToArray();
                serviceMappingList.Add(tpa);
                ret.TPA_Extensions.Items = serviceMappingList.ToArray();
            }

            return ret;
        }

        /// <summary>
        /// Converts by enum member name; throws ArgumentException when the service enum lacks a
        /// member of the same name.
        /// </summary>
        private WSHTML5Support.Models.EAccountType GetHTML5ServiceAccount(EAccountType serviceAccountType)
        {
            var accountType = (WSHTML5Support.Models.EAccountType)Enum.Parse(typeof(WSHTML5Support.Models.EAccountType), serviceAccountType.ToString());

            return accountType;
        }

        /// <summary>
        /// Only RoomOnly, BedBreakfast, HalfBoard and FullBoard are mapped explicitly; any other
        /// plan falls back to RoomOnly.
        /// </summary>
        private AdditionalEntryType GetHTML5ServiceType(PMSRatePlans serviceType)
        {
            switch(serviceType)
            {
                case PMSRatePlans.RoomOnly: return AdditionalEntryType.RoomOnly;
                case PMSRatePlans.BedBreakfast: return AdditionalEntryType.BedAndBreakfast;
                case PMSRatePlans.HalfBoard: return AdditionalEntryType.HalfBoard;
                case PMSRatePlans.FullBoard: return AdditionalEntryType.FullBoard;
                default: return AdditionalEntryType.RoomOnly;
            }
        }

        #endregion

        #region AUXILIAR METHODS

        /// <summary>
        /// Builds the stay span from check-in and check-out dates with the time of day dropped. The
        /// duration counts nights, so check-in on the 1st and check-out on the 4th gives "P3N".
        /// Equal dates give "P1N", so a same-day stay counts as one night.
        /// </summary>
        protected DateTimeSpanType GetHTML5TimeSpan(ChannelReservationInformation rese)
        {
            var ret = new DateTimeSpanType
                          {
                              Start = rese.CheckIn.Date.ToUtcDateTime(),
                              End = rese.CheckOut.Date.ToUtcDateTime(),
                              Duration = "P" + ((rese.CheckOut.Date.Equals(rese.CheckIn.Date))
                                                    ? "1"
                                                    : Convert.ToString((rese.CheckOut.Date - rese.CheckIn.Date).Days)) + "N"
                          };
            return ret;
        }

        /// <summary>
        /// Method that inserts a new Guest Count element
        /// </summary>
        /// <param name="guestType">Guest Type according with OTA (ADULT, CHILDREN..)</param>
        /// <param name="count">Guest Type Count</param>
        /// <param name="guestCountList">Guest Count List</param>
        protected void InsertHTML5GuestCount(string guestType, int count, List<GuestCountTypeGuestCount> guestCountList)
        {
            // No validation is done; each call appends one entry, so repeated calls for the same
            // guest type add duplicate entries.
            var item = new GuestCountTypeGuestCount { AgeQualifyingCode = guestType, Count = count };
            guestCountList.Add(item);
        }

        /// <summary>
        /// Converts the plan by name into EOTARatePlans and returns that member's numeric value as
        /// text. The RoomOnly initial value is replaced by the parse result, and a name with no
        /// match throws ArgumentException.
        /// </summary>
        private string GetOTAMealPlanCodeToHTML5(PMSRatePlans nhRatePlan)
        {
            var otaRatePlantype = EOTARatePlans.RoomOnly;
            otaRatePlantype = (EOTARatePlans)Enum.Parse(typeof(EOTARatePlans), nhRatePlan.ToString());
            return Convert.ToString((int)otaRatePlantype);
        }

        /// <summary>
        /// Name-based conversion into the service enum; a name without a counterpart throws
        /// ArgumentException.
        /// </summary>
        private WSHTML5Support.Models.PMSRatePlans GetHTML5RatePlanType(PMSRatePlans ratePlanType)
        {
            var type = (WSHTML5Support.Models.PMSRatePlans)Enum.Parse(typeof(WSHTML5Support.Models.PMSRatePlans), ratePlanType.ToString());

            return type;
        }        
       
        /// <summary>
        /// Returns a new array with the existing comments followed by one Text comment for the new
        /// text. A null or empty input array yields just the new comment. Empty text returns a copy
        /// of the existing comments, which is an empty array rather than null when there are none.
        /// </summary>
        protected CommentTypeComment[] AddHTML5Comments(CommentTypeComment[] arrComments, string comments)
        {
            var lstComments = new List<CommentTypeComment>();

            if (arrComments != null && arrComments.Length > 0) lstComments.AddRange(arrComments);

            if (!string.IsNullOrEmpty(comments))
            {
                var com = new CommentTypeComment();
                lstComments.Add(com);

                com.Items = new object[1];
                com.Items[0] = new FormattedTextTextType();
                com.ItemsElementName = new ItemsChoiceType[] { ItemsChoiceType.Text };
                ((FormattedTextTextType)com.Items[0]).Value = comments;
            }

            return lstComments.ToArray();
        }

        #endregion

        #endregion
        #endregion    
    }
}
