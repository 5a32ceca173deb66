/*
 * Translates the channel-side codes on a ChannelReservationInformation into internal codes. It
 * covers payments, room type and rate plans, market segment and origin, currency, country,
 * guarantee, cancellation reason and attention, querying lookup objects keyed by the reservation's
 * HotelChannelRelationCode. Each Check method reads _hotel settings to pick which channel field to
 * map, whether to fall back to hotel defaults and whether a miss is an error, then writes results
 * back onto the same reservation. ErrorCode and ErrorMsg are written only while ErrorCode is still
 * None, so the first failure across these methods is the one reported. Most methods turn any
 * exception into InDB. Some methods rewrite channel codes that others read, such as
 * ChannelMarketOriginCode, so the order a caller runs them in changes the result.
 */
using System;
using System.Collections.Generic;

using CommonTraceLog;

using ExternalChannel.Data;
using ExternalChannelsCommon;

using WebBusiness;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        #region CheckPaymentConversion

        /// <summary>
        /// Resolves each payment's section code, payment code, integration type, account type,
        /// currency and credit card mapping, in list order. It stops at the first payment that
        /// stays incomplete, so later payments are left untouched. There is no try/catch here, so a
        /// lookup exception or a null HotelChannelRelationCode reaching .Value propagates to the
        /// caller instead of becoming InDB.
        /// </summary>
        protected virtual void CheckPaymentConversion(ChannelReservationInformation reseObj,
                                                        List<ReservationPayment> payments)
        {
            // A null list is not an error; the reservation is left unchanged. An empty list simply
            // skips the loop.
            if (payments == null)
            {
                return;
            }

            // One lookup object per kind is created and reused for every payment. The two map
            // variables are reassigned before each use, so a previous payment's result never leaks
            // into the next.
            CWNHPayments paymentsDB = new CWNHPayments();
            CWNHCurrencies currenciesDB = new CWNHCurrencies();
            CWNHCreditCards creditCardsDB = new CWNHCreditCards();
            PaymentPMSMapping paymentPMSMap = null;
            Currency currenceMap = null;

            foreach(ReservationPayment payment in payments)
            {
                //Se for configurado para usar um código de tarifa específico o campo ChannelPaymentType alimentado pelo
                //Booking, para mapear com a tabela de mapeamento direto.
                if (_hotel.SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate 
                    || _hotel.SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
                {
                    // With either setting, whatever payment type the channel sent is overwritten
                    // by the reservation-level code. Every payment in the list then maps through
                    // the same key.
                    if (_hotel.SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRate)
                    {
                        payment.ChannelPaymentType = reseObj.ChannelRatePlanCode;
                    }
                    else if (_hotel.SpecificPaymentMappingType == ESpecificPaymentMappingType.ChannelRoomType)
                    {
                        payment.ChannelPaymentType = reseObj.ChannelRoomTypeCode;
                    }
                }

                // Three cases follow. With both type and currency set, a mapping row is looked up.
                // With no type, hotel defaults apply. With a type but no currency, nothing is
                // assigned here and the fields keep their prior values, so the completeness check
                // below will usually reject the payment.
                if (!string.IsNullOrEmpty(payment.ChannelPaymentType) && !string.IsNullOrEmpty(payment.ChannelCurrency))
                {
                    paymentPMSMap = paymentsDB.GetPaymentByChannelCodeAndAdditionalInfo(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                        payment.ChannelPaymentType, payment.ChannelPaymentAdditionalInformation, payment.ChannelCurrency);

                    // A found row supplies all four values, even if some of them are empty. That
                    // emptiness is caught later by the completeness check, not here.
                    if (paymentPMSMap != null)
                    {
                        payment.AlmeVoSectionCode = paymentPMSMap.AlmevoSectionCode;
                        payment.AlmeVoPaymentCode = paymentPMSMap.AlmevoPaymentCode;
                        payment.PMSPaymentIntegrationType = paymentPMSMap.PMSPaymentIntegrationType;
                        payment.AlmeVoAccountType = paymentPMSMap.AlmevoAccountType;
                    }
                    else
                    {
                        // A miss is not an error by itself. The hotel defaults are used, and they
                        // only fail later if the default section or payment code is empty.
                        payment.AlmeVoSectionCode = _hotel.DefaultPMSPaymentSectionCode;
                        payment.AlmeVoPaymentCode = _hotel.DefaultPMSPaymentCode;
                        payment.PMSPaymentIntegrationType = _hotel.PaymentsIntegrationType;
                        payment.AlmeVoAccountType = _hotel.DefaultPMSPaymentAccountType;
                    }
                }
                else if (string.IsNullOrEmpty(payment.ChannelPaymentType))
                {
                    // Mirrors the not-found branch above, so a payment without a type is treated
                    // exactly like an unmapped one.
                    payment.AlmeVoSectionCode = _hotel.DefaultPMSPaymentSectionCode;
                    payment.AlmeVoPaymentCode = _hotel.DefaultPMSPaymentCode;
                    payment.PMSPaymentIntegrationType = _hotel.PaymentsIntegrationType;
                    payment.AlmeVoAccountType = _hotel.DefaultPMSPaymentAccountType;
                }

                if (!string.IsNullOrEmpty(payment.ChannelCurrency))
                {
                    // The currency lookup runs separately from the payment lookup above. If no
                    // currency row is found, AlmeVoCurrency keeps its prior value, which the
                    // completeness check below may then reject.
                    currenceMap = currenciesDB.GetCurrencyByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                        payment.ChannelCurrency);

                    if (currenceMap != null)
                        payment.AlmeVoCurrency = currenceMap.AlmeVoCurrency;
                }

                // Card mapping is attempted only when the channel sent a card code. The hotel's
                // CreditCardMapingDefaultIfNoExist flag is passed so the lookup may return a
                // default row instead of null.
                if (payment.CreditCardInformation != null && !string.IsNullOrEmpty(payment.CreditCardInformation.ChannelCreditCardCode))
                {
                    CreditCard creditCardMapping = creditCardsDB.GetCreditCardByChannelCodeAndAdditionalInfo(
                        reseObj.WnhHotel.HotelChannelRelationCode.Value,
                        payment.CreditCardInformation.ChannelCreditCardCode, payment.ChannelPaymentAdditionalInformation,
                        _hotel.CreditCardMapingDefaultIfNoExist);

                    if (creditCardMapping != null)
                    {
                        // This reservation-level flag is overwritten for every payment with a card
                        // mapping, so it reflects the last such payment processed.
                        reseObj.CreditCardMappingUsed = creditCardMapping.SelectAsDefault ? EMappingUsed.Default : EMappingUsed.Specific;

                        payment.CreditCardInformation.NhCreditCardCode = creditCardMapping.AlmevoCreditCard;
                        payment.CreditCardInformation.NhCreditCardName = creditCardMapping.AlmevoCreditCardName;

                        // A default row still counts as a successful mapping. It produces a
                        // warning only, so processing of this payment continues.
                        if (creditCardMapping.SelectAsDefault)
                        {
                            string comment = string.Format("Mapping for credit card type {0} not found, use Default mapping",
                                                            payment.CreditCardInformation.ChannelCreditCardCode);
                            reseObj.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DefaultCreditCardMapping, Comment = comment });
                        }
                    }
                    else
                    {
                        GeneralLog.TraceVerbose("NoNhCreditCardCode");

                        // The error is recorded here, but the loop does not stop yet. The else-if
                        // below also sees the empty NhCreditCardCode and then breaks, leaving this
                        // message in place because ErrorCode is no longer None.
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentCreditCardMapping;
                            reseObj.ErrorMsg = "Channel payment credit card: " + payment.CreditCardInformation.ChannelCreditCardCode;
                        }
                    }
                }

                // A payment is complete only when section, payment code and currency are all
                // non-empty, unless its integration type is None, in which case empty codes are
                // accepted. Example: type "CC", currency "EUR", no mapping row and an empty hotel
                // DefaultPMSPaymentCode gives NoNhPaymentMapping with the message "Channel payment
                // code:CC, currency: EUR".
                if (payment.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None
                    && (string.IsNullOrEmpty(payment.AlmeVoSectionCode) || string.IsNullOrEmpty(payment.AlmeVoPaymentCode)
                    || string.IsNullOrEmpty(payment.AlmeVoCurrency)))
                {
                    GeneralLog.TraceVerbose("NoNhPaymentMapping");

                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentMapping;
                        reseObj.ErrorMsg = string.Format("Channel payment code:{0}, currency: {1}",
                            (!string.IsNullOrEmpty(payment.ChannelPaymentType) ? payment.ChannelPaymentType : "Empty"),
                            (!string.IsNullOrEmpty(payment.ChannelCurrency) ? payment.ChannelCurrency : "Empty"));
                    }

                    // The codes are blanked so a partially filled payment is not passed on.
                    // AlmeVoCurrency and PMSPaymentIntegrationType keep whatever values they had.
                    payment.AlmeVoSectionCode = string.Empty;
                    payment.AlmeVoPaymentCode = string.Empty;
                    payment.AlmeVoAccountType = null;

                    // Leaving the loop means payments after this one get no mapping at all.
                    // Earlier payments keep their results.
                    break;
                }
                else if (payment.CreditCardInformation != null && !string.IsNullOrEmpty(payment.CreditCardInformation.ChannelCreditCardCode)
                    && string.IsNullOrEmpty(payment.CreditCardInformation.NhCreditCardCode))
                {
                    // Reached when the payment codes are complete but the card code had no
                    // mapping. An empty channel payment type or currency appears as "Empty" in the
                    // message.
                    GeneralLog.TraceVerbose("NoNhPaymentCreditCardMapping");

                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentCreditCardMapping;
                        reseObj.ErrorMsg = string.Format("Channel payment code:{0}, currency: {1}, credit card code: {2}",
                            (!string.IsNullOrEmpty(payment.ChannelPaymentType) ? payment.ChannelPaymentType : "Empty"),
                            (!string.IsNullOrEmpty(payment.ChannelCurrency) ? payment.ChannelCurrency : "Empty"),
                            (!string.IsNullOrEmpty(payment.CreditCardInformation.ChannelCreditCardCode) ? payment.CreditCardInformation.ChannelCreditCardCode : "Empty"));
                    }

                    payment.AlmeVoSectionCode = string.Empty;
                    payment.AlmeVoPaymentCode = string.Empty;
                    payment.AlmeVoAccountType = null;

                    break;
                }
            }
        }

        #endregion

        #region CheckRatePlanConversion and CheckRoomTypeConversion
        /// <summary>
        /// Finds the room/rate mapping for the reservation's room type combined with the given rate
        /// plan and meal plan, and records which kind of match was used. The first lookup is
        /// subchannel-specific; it falls back to the general mapping when allowed. It returns null
        /// when nothing matches, and the caller treats that as an error. Lookup exceptions are not
        /// caught here and reach the caller's handler.
        /// </summary>
        protected virtual RoomTypeRatePlan FindRoomTypeRatePlan(ChannelReservationInformation reseObj, string channelRatePlanCode, string channelMealPlan = null)
        {
            CWNHRoomTypes roomTypeDB = new CWNHRoomTypes();

            // The subchannel key is null when the reservation has no subchannel, so that case
            // searches the general mapping directly. The hotel's default-if-missing flag lets the
            // lookup return a default row in place of null.
            RoomTypeRatePlan map = roomTypeDB.GetRoomTypeRatePlanByChannelsCodes(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                               (reseObj.SubChannel == null) ? null : new Guid?(reseObj.SubChannel.HotelChannelSubChannelCode), reseObj.ChannelRoomTypeCode,
                               channelRatePlanCode, channelMealPlan, _hotel.RoomRateMapingDefaultIfNoExist);

            // DefaultByRoomType is checked before Default, so a row flagged as both is reported as
            // DefaultByRoomType.
            if (map != null)
                reseObj.RoomRateMappingUsed = map.SelectAsDefaultByRoomType ? ERoomRateMappingUsed.DefaultByRoomType : (map.SelectAsDefault ? ERoomRateMappingUsed.Default : ERoomRateMappingUsed.Specific);

            // The retry happens only when a subchannel was used and missed, and the hotel allows
            // general mappings. A reservation without a subchannel never gets the General
            // variants.
            if (map == null && reseObj.SubChannel != null && _hotel.RoomRateMapingGeneralIfNoExist)
            {
                map = roomTypeDB.GetRoomTypeRatePlanByChannelsCodes(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                                   null, reseObj.ChannelRoomTypeCode,
                                   channelRatePlanCode, channelMealPlan, _hotel.RoomRateMapingDefaultIfNoExist);

                if (map != null)
                {
                    // SelectAsGeneral is set on the returned object so the warning below and any
                    // later reader can tell it came from the general table.
                    map.SelectAsGeneral = true;
                    reseObj.RoomRateMappingUsed = map.SelectAsDefaultByRoomType ? ERoomRateMappingUsed.GeneralDefaultByRoomType : (map.SelectAsDefault ? ERoomRateMappingUsed.GeneralDefault : ERoomRateMappingUsed.GeneralSpecific);
                }
            }


            // A specific, subchannel-level match produces no warning. Any fallback does. Example:
            // room "DBL", rate "BAR", matched by the general default row gives "Mapping for
            // DBL/BAR not found, use General, use Default".
            if (map != null && (map.SelectAsGeneral || map.SelectAsDefault || map.SelectAsDefaultByRoomType))
            {
                string comment = string.Format("Mapping for {0} not found", reseObj.ChannelRoomTypeCode + "/" + channelRatePlanCode);
                comment = comment + (map.SelectAsGeneral ? ", use General" : String.Empty) +
                                    (map.SelectAsDefaultByRoomType ? ", use Default by room type" : String.Empty) +
                                    (map.SelectAsDefault ? ", use Default" : String.Empty);
                reseObj.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DefaultRoomRateMapping, Comment = comment });
            }

            // Either the subchannel match, the general fallback or null.
            return map;
        }

        /// <summary>
        /// Maps every rate of the reservation through FindRoomTypeRatePlan. Rate-level codes go on
        /// each rate, and reservation-level codes are copied from every match. Any exception,
        /// including a null Rates collection or an empty AlmeVoRatePlan, is logged and becomes InDB
        /// without an ErrorMsg.
        /// </summary>
        protected virtual void CheckRoomTypeConversion(ChannelReservationInformation reseObj)
        {
            try
            {
                RoomTypeRatePlan roomRateMap = null;

                // Rates are processed in the collection's enumeration order. An empty collection
                // leaves every reservation field unchanged and records no error.
                foreach (RatesInformation rates in reseObj.Rates.Values)
                {
                    roomRateMap = FindRoomTypeRatePlan(reseObj, rates.ChannelRatePlanCode, rates.ChannelMealPlanCode);

                    if (roomRateMap != null)
                    {
                        // These reservation-level fields are overwritten on each matched rate, so
                        // with several rates the last one processed decides the entity, agency,
                        // room type and the rest.
                        reseObj.NhEntityCode = roomRateMap.EntityCode;
                        reseObj.NhEntityName = roomRateMap.EntityName;
                        reseObj.NhAgencyCode = roomRateMap.AgencyCode;
                        reseObj.NhAgencyName = roomRateMap.AgencyName;
                        reseObj.NhRoomTypeCode = roomRateMap.RoomTypeCode;
                        reseObj.NhRoomTypeName = roomRateMap.RoomTypeName;
                        reseObj.NhOperatorCode = roomRateMap.OperatorCode;
                        reseObj.NhOperatorName = roomRateMap.OperatorName;
                        reseObj.NhPriceRateCode = roomRateMap.PriceRateCode;
                        reseObj.NhPriceRateName = roomRateMap.PriceRateName;
                        reseObj.NhPackageCode = roomRateMap.PackageCode;
                        reseObj.NhPackageName = roomRateMap.PackageName;
                        reseObj.MappingTax = roomRateMap.MappingTax;

                        // These values belong to the individual rate, so each rate keeps its own
                        // price rate, package, allotment and projection.
                        rates.NhPriceRateCode = roomRateMap.PriceRateCode;
                        rates.NhPackageCode = roomRateMap.PackageCode;
                        rates.NhAllotmentCode = roomRateMap.AllotmentCode;
                        rates.NhAllotmentName = roomRateMap.AllotmentName;
                        rates.NhVirtualAvailabilityProjectionCode = roomRateMap.VirtualAvailabilityProjectionCode;
                        rates.NhVirtualAvailabilityProjectionName = roomRateMap.VirtualAvailabilityProjectionName;

                        // A rate plan sent by the channel takes priority over the mapping.
                        // Otherwise the first character of AlmeVoRatePlan is cast to the enum, so
                        // an empty value there throws and is reported as InDB by the catch below.
                        if (rates.NHRatePlanInformedByChannel.HasValue)
                            rates.NHRatePlan = rates.NHRatePlanInformedByChannel.Value;
                        else
                            rates.NHRatePlan = (PMSRatePlans)roomRateMap.AlmeVoRatePlan[0];

                        // The enum is stored as a character code, so casting back to char recovers
                        // the single letter. ToString gives the member name, or the number if no
                        // member has that value.
                        rates.NhRatePlanCode = ((char)rates.NHRatePlan).ToString();
                        rates.NhRatePlanName = rates.NHRatePlan.ToString();
                    }
                    else
                    {
                        // The first rate with no mapping ends processing. Rates already handled
                        // keep their mapped values, and later ones remain unmapped.
                        GeneralLog.TraceVerbose("NoNhRatePlanCode");

                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhRatePlanCode;
                            // The message uses the reservation-level names and codes, not the
                            // failing rate's code. A name is shown with the code in parentheses
                            // when present, e.g. "Channel room type: Double (DBL) Channel rate
                            // plan: BAR".
                            reseObj.ErrorMsg = "Channel room type: " + (!string.IsNullOrEmpty(reseObj.ChannelRoomTypeName) ? reseObj.ChannelRoomTypeName + " (" + reseObj.ChannelRoomTypeCode + ")" : reseObj.ChannelRoomTypeCode) + " Channel rate plan: "
                                + (!string.IsNullOrEmpty(reseObj.ChannelRatePlanName) ? reseObj.ChannelRatePlanName + " (" + reseObj.ChannelRatePlanCode + ")" : reseObj.ChannelRatePlanCode);
                        }

                        // An empty room type code marks the reservation as unmapped even though
                        // other Nh fields may still hold values from earlier rates.
                        reseObj.NhRoomTypeCode = string.Empty;

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only this method logs the exception. The other conversion methods in this class
                // record InDB silently.
                GeneralLog.TraceError("Exception while reading channel RoomTypeCode: ", ex);

                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }
        }

        #endregion

        #region CheckMarketSegmentConversion

        /// <summary>
        /// Chooses which channel code identifies the market segment, then fills the internal
        /// segment code and name according to UseReservationMarketSegment. A value of that setting
        /// outside the listed cases leaves the segment fields unchanged.
        /// </summary>
        protected virtual void CheckMarketSegmentConversion(ChannelReservationInformation reseObj)
        {
            // The source code is rewritten only for modes that perform a lookup. With
            // ChannelMarketOrigin, the value copied is whatever ChannelMarketOriginCode holds now,
            // which CheckMarketSourceConversion may itself have rewritten if it ran first. A
            // mapping type not listed keeps the code the channel sent.
            if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByAutomaticMapping
                || _hotel.UseReservationMarketSegment == EUseReservationOrigin.DefaultIfNotExist
                || _hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByCode)
            {
                if (_hotel.SegmentMappingType == ESegmentMappingType.ChannelRoomType)
                    reseObj.ChannelMarketSegmentCode = reseObj.ChannelRoomTypeCode;
                else if (_hotel.SegmentMappingType == ESegmentMappingType.ChannelMarketOrigin)
                    reseObj.ChannelMarketSegmentCode = reseObj.ChannelMarketOriginCode;
                else if (_hotel.SegmentMappingType == ESegmentMappingType.ByPrimaryCode)
                    reseObj.ChannelMarketSegmentCode = reseObj.ChannelPrimaryCode;
                else if (_hotel.SegmentMappingType == ESegmentMappingType.ChannelRate)
                    reseObj.ChannelMarketSegmentCode = reseObj.ChannelRatePlanCode;
            }

            try
            {
                // UseDefault and DoNotUse never query the lookup table. Both clear the conversion
                // code, so no mapping row is linked to the reservation.
                switch (_hotel.UseReservationMarketSegment)
                {
                    case EUseReservationOrigin.UseDefault:
                        reseObj.WnhConvMarketSegmentCode = null;
                        reseObj.NhMarketSegmentCode = _hotel.MarketSegmentCode;
                        reseObj.NhMarketSegmentName = _hotel.MarketSegmentName;
                        break;
                    case EUseReservationOrigin.DoNotUse:
                        reseObj.WnhConvMarketSegmentCode = null;
                        reseObj.NhMarketSegmentCode = string.Empty;
                        reseObj.NhMarketSegmentName = string.Empty;
                        break;
                    case EUseReservationOrigin.DefaultIfNotExist:
                    case EUseReservationOrigin.ChannelByAutomaticMapping:
                    case EUseReservationOrigin.ChannelByCode:
                        CWNHMarketSegments marketDB = new CWNHMarketSegments();
                        MarketSegment marketMap = null;

                        // An empty code skips the query and falls through to the not-found
                        // handling below, the same as an unmatched code.
                        if (!string.IsNullOrEmpty(reseObj.ChannelMarketSegmentCode))
                            marketMap = marketDB.GetMarketSegmentByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value, reseObj.ChannelMarketSegmentCode);

                        if (marketMap != null)
                        {
                            reseObj.WnhConvMarketSegmentCode = marketMap.MarketSegmentConversionCode;
                            reseObj.NhMarketSegmentCode = marketMap.AlmeVoMarketSegment;
                            reseObj.NhMarketSegmentName = marketMap.AlmeVoMarketSegmentName;
                        }
                        else
                        {
                            // Only automatic mapping makes a miss an error. In that case no
                            // segment fields are written, so they keep their prior values.
                            if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByAutomaticMapping)
                            {
                                GeneralLog.TraceVerbose("NoNhMarketSegmentCode");

                                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                                {
                                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhMarketSegmentCode;
                                    reseObj.ErrorMsg = "Channel market segment: " + reseObj.ChannelMarketSegmentCode;
                                }
                            }
                            else if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.DefaultIfNotExist)
                            {
                                // This falls back to the same values that UseDefault assigns
                                // directly.
                                reseObj.WnhConvMarketSegmentCode = null;
                                reseObj.NhMarketSegmentCode = _hotel.MarketSegmentCode;
                                reseObj.NhMarketSegmentName = _hotel.MarketSegmentName;
                            }
                            else if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByCode)
                            {
                                // ChannelByCode accepts a miss silently and leaves the segment
                                // blank.
                                reseObj.WnhConvMarketSegmentCode = null;
                                reseObj.NhMarketSegmentCode = string.Empty;
                                reseObj.NhMarketSegmentName = string.Empty;
                            }
                        }

                        break;
                }
            }
            catch (Exception)
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }

        }


        #endregion

        #region CheckMarketSourceConversion

        /// <summary>
        /// Same flow as the market segment conversion, applied to the market origin, driven by
        /// UseReservationMarketOrigin and OriginMappingType. It has no option to copy the origin
        /// from itself.
        /// </summary>
        protected virtual void CheckMarketSourceConversion(ChannelReservationInformation reseObj)
        {
            // This rewrite changes ChannelMarketOriginCode, which CheckMarketSegmentConversion
            // reads when segments are mapped by origin, so running this first feeds the rewritten
            // code into the segment lookup.
            if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByAutomaticMapping
                || _hotel.UseReservationMarketOrigin == EUseReservationOrigin.DefaultIfNotExist
                || _hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByCode)
            {
                if (_hotel.OriginMappingType == EOriginMappingType.ByPrimaryCode)
                    reseObj.ChannelMarketOriginCode = reseObj.ChannelPrimaryCode;
                else if (_hotel.OriginMappingType == EOriginMappingType.ChannelRoomType)
                    reseObj.ChannelMarketOriginCode = reseObj.ChannelRoomTypeCode;
                else if (_hotel.OriginMappingType == EOriginMappingType.ChannelRate)
                    reseObj.ChannelMarketOriginCode = reseObj.ChannelRatePlanCode;
            }

            try
            {
                // A setting outside the listed cases leaves the origin fields unchanged.
                switch (_hotel.UseReservationMarketOrigin)
                {
                    case EUseReservationOrigin.UseDefault:
                        reseObj.WnhConvMarketOriginCode = null;
                        reseObj.NhMarketOriginCode = _hotel.MarketOriginCode;
                        reseObj.NhMarketOriginName = _hotel.MarketOriginName;
                        break;
                    case EUseReservationOrigin.DoNotUse:
                        reseObj.WnhConvMarketOriginCode = null;
                        reseObj.NhMarketOriginCode = string.Empty;
                        reseObj.NhMarketOriginName = string.Empty;
                        break;
                    case EUseReservationOrigin.DefaultIfNotExist:
                    case EUseReservationOrigin.ChannelByAutomaticMapping:
                    case EUseReservationOrigin.ChannelByCode:
                        CWNHMarketOrigins orgDB = new CWNHMarketOrigins();
                        MarketOrigin orgMap = null;

                        // An empty origin code is treated as not found without querying.
                        if (!string.IsNullOrEmpty(reseObj.ChannelMarketOriginCode))
                            orgMap = orgDB.GetMarketOriginByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value, reseObj.ChannelMarketOriginCode);

                        if (orgMap != null)
                        {
                            reseObj.WnhConvMarketOriginCode = orgMap.MarketOriginConversionCode;
                            reseObj.NhMarketOriginCode = orgMap.AlmeVoMarketOrigin;
                            reseObj.NhMarketOriginName = orgMap.AlmeVoMarketOriginName;
                        }
                        else
                        {
                            // Only automatic mapping reports a miss. DefaultIfNotExist uses hotel
                            // defaults and ChannelByCode leaves the origin blank.
                            if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByAutomaticMapping)
                            {
                                GeneralLog.TraceVerbose("NoNhMarketOriginCode");

                                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                                {
                                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhMarketOriginCode;
                                    reseObj.ErrorMsg = "Channel market source: " + reseObj.ChannelMarketOriginCode;
                                }
                            }
                            else if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.DefaultIfNotExist)
                            {
                                reseObj.WnhConvMarketOriginCode = null;
                                reseObj.NhMarketOriginCode = _hotel.MarketOriginCode;
                                reseObj.NhMarketOriginName = _hotel.MarketOriginName;
                            }
                            else if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByCode)
                            {
                                reseObj.WnhConvMarketOriginCode = null;
                                reseObj.NhMarketOriginCode = string.Empty;
                                reseObj.NhMarketOriginName = string.Empty;
                            }
                        }

                        break;
                }
            }
            catch (Exception)
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }

        }

        #endregion

        #region CheckCurrencyConversion
        /// <summary>
        /// Maps the reservation currency. An unmapped currency is passed through unchanged rather
        /// than flagged, so this method records an error only on an exception.
        /// </summary>
        protected virtual void CheckCurrencyConversion(ChannelReservationInformation reseObj)
        {
            try
            {
                // Without a channel currency, nothing is written and NhCurrencyCode keeps its
                // prior value.
                if (!string.IsNullOrEmpty(reseObj.ChannelCurrencyCode))
                {
                    CWNHCurrencies currDB = new CWNHCurrencies();
                    Currency currMap = currDB.GetCurrencyByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                        reseObj.ChannelCurrencyCode);

                    if (currMap != null)
                    {
                        reseObj.WnhConvCurrencyCode = currMap.CurrencyConversionCode;
                        reseObj.NhCurrencyCode = currMap.AlmeVoCurrency;
                    }
                    else
                    {
                        // Example: unmapped "USD" gives NhCurrencyCode "USD". WnhConvCurrencyCode
                        // is not touched here, so it keeps its prior value.
                        reseObj.NhCurrencyCode = reseObj.ChannelCurrencyCode;
                    }
                }
            }
            catch (Exception)
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }
        }
        #endregion

        #region CheckCountryConversion
        /// <summary>
        /// Maps the reservation country. Unlike currency, a missing mapping is an error.
        /// </summary>
        protected virtual void CheckCountryConversion(ChannelReservationInformation reseObj)
        {
            try
            {
                CWNHCountries countDB = new CWNHCountries();
                // There is no emptiness check, so a null or empty country code is still sent to
                // the lookup, and a null result is reported as NoNhCountryCode.
                Country countMap = countDB.GetCountryByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                        reseObj.ChannelCountryCode);

                if (countMap != null)
                {
                    reseObj.WnhConvCountryCode = countMap.CountryConversionCode;
                    reseObj.NhCountryCode = countMap.AlmeVoCountry;
                }
                else
                {
                    // The message shows the raw channel code, which may be empty, e.g. "Channel
                    // country: ".
                    GeneralLog.TraceVerbose("NoNhCountryCode");

                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhCountryCode;
                        reseObj.ErrorMsg = "Channel country: " + reseObj.ChannelCountryCode;
                    }
                }
            }
            catch (Exception)
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }
        }
        #endregion

        #region CheckGuaranteeConversion
        /// <summary>
        /// Maps the guarantee only when the channel sent one. A code with no mapping row is
        /// accepted silently, leaving the internal guarantee fields as they were.
        /// </summary>
        protected virtual void CheckGuaranteeConversion(ChannelReservationInformation reseObj)
        {
            if (!string.IsNullOrEmpty(reseObj.ChannelGuaranteeCode))
            {
                try
                {
                    CWNHGuaranties guaDB = new CWNHGuaranties();
                    Guarantee guaranteeMap = guaDB.GetGuarenteeByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                            reseObj.ChannelGuaranteeCode);

                    // Only a found row writes values, and no error is recorded for a miss.
                    if (guaranteeMap != null)
                    {
                        reseObj.WnhConvGuaranteeCode = guaranteeMap.GuaranteeConversionCode;
                        reseObj.NhGuarenteeCode = guaranteeMap.AlmevoGuaranteeCode;
                        reseObj.NhGuaranteeName = guaranteeMap.AlmevoGuaranteeName;
                    }

                }
                catch (Exception)
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
                }
            }
        }
        #endregion

        #region CheckCancelationReasonConversion
        /// <summary>
        /// Same pattern as the guarantee conversion: optional input, silent on miss, InDB on
        /// exception.
        /// </summary>
        protected virtual void CheckCancelationReasonConversion(ChannelReservationInformation reseObj)
        {
            if (!string.IsNullOrEmpty(reseObj.ChannelCancelReasonCode))
            {
                try
                {
                    CWNHCancelationReasons canDB = new CWNHCancelationReasons();
                    CancelationReason canMap = canDB.GetCancelationReasonByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                            reseObj.ChannelCancelReasonCode);

                    // With no matching row, the cancellation fields keep their prior values and
                    // ErrorCode is untouched.
                    if (canMap != null)
                    {
                        reseObj.WnhConvCancelReasonCode = canMap.CancelatioReasonConversionCode;
                        reseObj.NhCancelReasonCode = canMap.AlmevoCancelationReasonCode;
                        reseObj.NhCancelReasonName = canMap.AlmevoCancelationReasonName;
                    }
                }
                catch (Exception)
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
                }
            }
        }
        #endregion

        #region CheckAttentionConversion

        /// <summary>
        /// Maps the attention code, optionally taken from the room type. A missing mapping is not
        /// an error.
        /// </summary>
        protected virtual void CheckAttentionConversion(ChannelReservationInformation reseObj)
        {
            // With room-type mapping, any attention code from the channel is replaced, but only
            // when a room type code exists. Otherwise the channel's own attention code is used.
            if (_hotel.AttentionMappingType == EAttentionMappingType.ChannelRoomType &&
                !string.IsNullOrEmpty(reseObj.ChannelRoomTypeCode))
                reseObj.ChannelAttentionCode = reseObj.ChannelRoomTypeCode;

            // Without an attention code, the lookup is skipped and the attention fields stay
            // unchanged.
            if (!string.IsNullOrEmpty(reseObj.ChannelAttentionCode))
            {
                try
                {
                    CWNHAttentions attDB = new CWNHAttentions();
                    Attention attMap = attDB.GetAttentionByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                            reseObj.ChannelAttentionCode);

                    // A miss leaves the attention fields as they were and records no error.
                    if (attMap != null)
                    {
                        // The attention conversion code is stored in its own field, WnhConvAttentionCode.
                        reseObj.WnhConvAttentionCode = attMap.AttentionConversionCode;
                        reseObj.NhAttentionCode = attMap.AlmevoAttentionCode;
                        reseObj.NhAttentionName = attMap.AlmevoAttentionName;
                    }

                }
                catch (Exception)
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
                }
            }
        }

        #endregion
    }
}
