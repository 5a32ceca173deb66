/*
 * Reads cloud web-service replies for a range of reservations in ListRese and sends individual
 * reservations to the insert, cancel or update call. It also builds the payment,
 * middleman-company, fixed-tax and other-services parts of a room request. A range is a
 * KeyValuePair whose Key is the first position in ListRese and whose Value is how many
 * reservations it covers. The two tax settings are resolved in one order: the reservation's tax
 * mapping first, then its subchannel, then the hotel's defaults.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;
using NewCentralApiClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        #region Metodos

        #region Cloud Methods

        protected void AnalyzeWSCloudInsertUpdateResponse(KeyValuePair<int, int> index, OTA_HotelResNotifRS response, ChannelReservationInformation.EError wsError)
        {
            ErrorsType wsErrors = null;
            // A SuccessType item is required for this branch, but an ErrorsType item in the same
            // reply still wins over the reservation IDs.
            if (response != null && response.Items != null && response.Items.FirstOrDefault(x => x is SuccessType) != null)
            {
                wsErrors = (ErrorsType)response.Items.FirstOrDefault(x => x is ErrorsType);
                if (wsErrors != null)
                {
                    // Covers positions Key to Key+Value-1; for example Key 4 and Value 3 marks
                    // reservations 4, 5 and 6.
                    for (int x = index.Key; x < (index.Key + index.Value); x++)
                    {
                        // Only the first error is reported: "WSError: " plus its code, then a
                        // space and the short text when that text is not empty.
                        ListRese[x].ErrorMsg = "WSError: " + wsErrors.Error[0].Code + (!(String.IsNullOrEmpty(wsErrors.Error[0].ShortText)) ? " " + wsErrors.Error[0].ShortText : string.Empty);
                        ListRese[x].ErrorCode = wsError;
                    }
                }
                else
                {
                    HotelReservationsType resNotif = (HotelReservationsType)response.Items.FirstOrDefault(x => x is HotelReservationsType);
                    if (resNotif != null)
                    {
                        int z = 0;
                        // Reads only the first HotelReservation and keeps IDs of type "10" with no
                        // cancel originator code. The n-th match is written to ListRese[Key+n], so
                        // replies are matched to reservations by order.
                        foreach (ArrayOfHotelReservationIDsTypeHotelReservationIDHotelReservationID resID in resNotif.HotelReservation[0].ResGlobalInfo.HotelReservationIDs.Where(x => x.ResID_Type == "10" && String.IsNullOrEmpty(x.CancelOriginatorCode)))
                        {
                            ListRese[index.Key + z].NhReseCode = resID.ResID_Value;
                            ListRese[index.Key + z].PMSReservationId = resID.ResID;
                            z++;
                        }
                    }
                }

            }
            else
            {
                // Without a SuccessType item, error details are copied across the range if
                // present. Otherwise only the first reservation of the range gets the error code,
                // and its ErrorMsg is left as it was.
                wsErrors = (response != null && response.Items != null) ? (ErrorsType)response.Items.FirstOrDefault(x => x is ErrorsType) : null;
                if (wsErrors != null)
                {
                    for (int x = index.Key; x < (index.Key + index.Value); x++)
                    {
                        ListRese[x].ErrorMsg = "WSError: " + wsErrors.Error[0].Code + (!(String.IsNullOrEmpty(wsErrors.Error[0].ShortText)) ? " " + wsErrors.Error[0].ShortText : string.Empty);
                        ListRese[x].ErrorCode = wsError;
                    }
                }
                else
                    ListRese[index.Key].ErrorCode = wsError;
            }
        }

        /// <summary>
        /// Acts on the first reservation of the range only. The chosen WS call receives the whole
        /// range.
        /// </summary>
        protected virtual void MakeIndividualReservationsInCloud(KeyValuePair<int, int> index)
        {
            ChannelReservationInformation rese = ListRese[index.Key];

            // A reservation that already holds an NhReseCode, for example one filled from an
            // earlier reply, is not sent again.
            if (String.IsNullOrEmpty(rese.NhReseCode))
            {
                if (!CheckErrors(index))
                {
                    // Reservation types other than New, Cancelled and Modified lead to no call.
                    if (ListRese[index.Key].ChannelReseType == EReseType.New)
                        CallWSCloudInsertMethod(index);
                    else if (ListRese[index.Key].ChannelReseType == EReseType.Cancelled)
                        CallWSCloudCancelMethod(index);
                    else if (ListRese[index.Key].ChannelReseType == EReseType.Modified)
                        CallWSCloudUpdateMethod(index);
                }
            }
        }

        /// <summary>
        /// Returns the shared WSNHUser for every reservation unless an override picks one per
        /// reservation.
        /// </summary>
        protected virtual string GetWSNHUser(ChannelReservationInformation reseObj)
        {
            return WSNHUser;
        }

        #endregion

        #region NH Central API Server Methods

        ///////////////////////////////////////////
        /////// PAYMENT ///////////////////////////
        ///////////////////////////////////////////

        protected string FormatStr(string str, int length)
        {
            // Null or "-1" both give an empty string. Longer values are cut to the length, so
            // "ABCDEF" with length 4 gives "ABCD".
            if (str == null || str == "-1")
                return string.Empty;

            if (str.Length > length)
                str = str.Substring(0, length);
            return str;
        }

        protected DralaTec.RqPaymentInformation GetPaymentInformation(ChannelReservationInformation rese)
        {
            DralaTec.RqPaymentInformation paymentInfo = null;

            // Card data is sent only when card information exists, the hotel integrates cards
            // AsCreditCard and a card code was mapped. Otherwise the result stays null unless a
            // payment reference follows.
            if (rese.CreditCardInformation != null && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard && rese.CreditCardInformation.NhCreditCardCode != null)
            {
                int? month = null;
                int? year = null;

                // With no expiry date, month and year stay null rather than defaulting.
                if (rese.CreditCardInformation.CreditCardExpirationDate != null)
                {
                    month = rese.CreditCardInformation.CreditCardExpirationDate.Value.Month;
                    year = rese.CreditCardInformation.CreditCardExpirationDate.Value.Year;
                }

                // Name, number and type are cut to 50, 20 and 4 characters.
                paymentInfo = new DralaTec.RqPaymentInformation
                    {
                        CreditCardName = FormatStr(rese.CreditCardInformation.CreditCardName, 50),
                        CreditCardNumber = FormatStr(rese.CreditCardInformation.CreditCardNumber, 20),
                        CreditCardType = FormatStr(rese.CreditCardInformation.NhCreditCardCode, 4),
                        ExpiredMonth = month,
                        ExpiredYear = year
                    };
            }

            // A payment reference alone is enough to create the payment information. Receipt data
            // is added on top of any card data already set.
            if (!string.IsNullOrEmpty(rese.PaymentReference))
            {
                if (paymentInfo == null)
                    paymentInfo = new DralaTec.RqPaymentInformation();

                paymentInfo.PaymentReference = rese.PaymentReference;

                DralaTec.RqReceiptInformation receiptInformation = new DralaTec.RqReceiptInformation();

                paymentInfo.ReceiptInformation = receiptInformation;

                if (rese.Customers != null)
                {
                    // The receipt name comes from the first customer: the first name, plus a space
                    // and the last name when one exists.
                    if (!string.IsNullOrEmpty(rese.Customers[0].GuestName))
                    {
                        if (!string.IsNullOrEmpty(rese.Customers[0].GuestLastName))
                            receiptInformation.Name = rese.Customers[0].GuestName + " " + rese.Customers[0].GuestLastName;
                        else
                            receiptInformation.Name = rese.Customers[0].GuestName;
                    }


                    // The channel's reservation code becomes the receipt description.
                    if (!string.IsNullOrEmpty(rese.ChannelReseCode))
                        receiptInformation.Description = rese.ChannelReseCode;

                }


            }

            return paymentInfo;
        }

        #endregion

        #region Middleman

        /// <summary>
        /// Copies the company fields straight across. Only the country code is upper-cased, and it
        /// becomes an empty string when missing.
        /// </summary>
        protected virtual DralaTec.RqCompanyMiddleman GetMiddlemanCompany(CompanyInformation companyInformation)
        {
            DralaTec.RqCompanyMiddleman middleman = new DralaTec.RqCompanyMiddleman();
            middleman.Code = companyInformation.Code;
            middleman.Address = companyInformation.Address;
            middleman.City = companyInformation.City;
            middleman.CountryCode = !string.IsNullOrEmpty(companyInformation.ChannelCountryCode) ? companyInformation.ChannelCountryCode.ToUpper() : string.Empty;
            middleman.Email = companyInformation.Email;
            middleman.FiscalNumber = companyInformation.FiscalNumber;
            middleman.Name = companyInformation.Name;
            if (!string.IsNullOrEmpty(companyInformation.Telephone))
                middleman.PhoneNumber = companyInformation.Telephone.Replace("-", "").Replace("(", "").Replace(")", "").Replace("{", "").Replace("}", "");
            middleman.PostalCode = companyInformation.PostalCode;

            return middleman;
        }

        #endregion

        #region Taxes

        protected void FillFixedTaxInformationByDefinitions(ChannelReservationInformation rese, DralaTec.RqRoomReservation rqRoom)
        {
            // The mapping's setting is used unless it defers with ChannelSubchannelDefinition. In
            // that case the subchannel's setting applies, or the hotel's when there is no
            // subchannel.
            if (rese.MappingTax != null && rese.MappingTax.FixedTaxes != EHotelChannelTaxesType.ChannelSubchannelDefinition)
            {
                FillFixedTaxInformation(rese.MappingTax.FixedTaxes, rese.MappingTax.SpecificFixedTaxes, rqRoom);
            }
            else if (rese.SubChannel != null)
            {
                FillFixedTaxInformation(rese.SubChannel.FixedTaxes, rese.SubChannel.SpecificFixedTaxes, rqRoom);
            }
            else
            {
                FillFixedTaxInformation(_hotel.FixedTaxes, _hotel.SpecificFixedTaxes, rqRoom);
            }
        }

        protected void FillFixedTaxInformation(EHotelChannelTaxesType fixedTaxes, List<string> specificFixedTaxes, DralaTec.RqRoomReservation rqRoom)
        {
            // For Specifics, the identifiers are sent as an array and the boolean flag is cleared,
            // so only the list is sent. A null or empty list still gives an empty array, not null.
            if (fixedTaxes == EHotelChannelTaxesType.Specifics)
            {
                List<DralaTec.FixedTaxIncluded> specificList = new List<DralaTec.FixedTaxIncluded>();
                if (specificFixedTaxes != null && specificFixedTaxes.Any())
                {
                    foreach (string specificFixedTax in specificFixedTaxes)
                    {
                        specificList.Add(new DralaTec.FixedTaxIncluded() { Identifier = specificFixedTax });
                    }
                }
                rqRoom.SpecificFixTaxIncluded = specificList.ToArray();
                rqRoom.FixTaxIncluded = null;
            }
            else
            {
                // Any value other than TaxesIncluded gives false; SpecificFixTaxIncluded is left
                // as it was.
                rqRoom.FixTaxIncluded = (fixedTaxes == EHotelChannelTaxesType.TaxesIncluded);
            }
        }

        protected void FillOtherServicesInformationByDefinitions(ChannelReservationInformation rese, DralaTec.RqRoomReservation rqRoom)
        {
            // Uses the same precedence as the fixed taxes: mapping, then subchannel, then hotel.
            if (rese.MappingTax != null && rese.MappingTax.ReservationOtherServices != EHotelChannelTaxesType.ChannelSubchannelDefinition)
            {
                FillOtherServicesInformation(rese.MappingTax.ReservationOtherServices, rese.MappingTax.SpecificReservationOtherServices, rqRoom);
            }
            else if (rese.SubChannel != null)
            {
                FillOtherServicesInformation(rese.SubChannel.ReservationOtherServices, rese.SubChannel.SpecificReservationOtherServices, rqRoom);
            }
            else
            {
                FillOtherServicesInformation(_hotel.ReservationOtherServices, _hotel.SpecificReservationOtherServices, rqRoom);
            }
        }

        protected void FillOtherServicesInformation(EHotelChannelTaxesType reservationOtherServices, List<string> specificOtherServices, DralaTec.RqRoomReservation rqRoom)
        {
            // Mirrors FillFixedTaxInformation for general services: Specifics sends the identifier
            // array and clears the flag.
            if (reservationOtherServices == EHotelChannelTaxesType.Specifics)
            {
                List<DralaTec.GeneralServiceIncluded> specificList = new List<DralaTec.GeneralServiceIncluded>();
                if (specificOtherServices != null && specificOtherServices.Any())
                {
                    foreach (string specificFixedTax in specificOtherServices)
                    {
                        specificList.Add(new DralaTec.GeneralServiceIncluded() { Identifier = specificFixedTax });
                    }
                }
                rqRoom.SpecificGeneralServicesIncluded = specificList.ToArray();
                rqRoom.GeneralServicesIncluded = null;
            }
            else
            {
                // Only TaxesIncluded sets the flag to true; any other value gives false and leaves
                // the specific array untouched.
                rqRoom.GeneralServicesIncluded = (reservationOtherServices == EHotelChannelTaxesType.TaxesIncluded);
            }
        }

        #endregion

        #endregion
    }
}
