/*
 * Checks and converts the per-night, per-guest-type price breakdown a channel reservation carries.
 * FillChannelOccupancyPriceDateInformation adds room-stay guest counts into each night's breakdown
 * entries. CheckValidChannelOccupancyPriceDateInformation needs those PaxQuantity values: on each
 * night from check-in to check-out, the guests must add up to the reservation's guest total and
 * the prices must add up to that night's room price. If any night fails, it records a warning and
 * discards the whole breakdown. CheckGuestTypeConversion turns the same guest-count keys into
 * adult, child and baby totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;


namespace ExternalChannel.Business.SynxisHTNG
{
    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {


        protected void CheckValidChannelOccupancyPriceDateInformation(ChannelReservationInformation rese)
        {
            if((rese.ChannelOccupancyPriceDate != null)&&(rese.ChannelOccupancyPriceDate.Any()))
            {
                DateTime currentDate = rese.CheckIn.Date;
                Dictionary<string, ChannelOccupancyPrice> dicDate = null;
                // Counts every guest-count value, paying, free and baby alike, so it is compared
                // against all breakdown entries of a night.
                int guestCount = rese.GuestCount.Values.Sum();
                bool isValid = true;
                bool isAnyPaxFree = false;

                // Checks nights from check-in up to, but not including, check-out. A stay from the
                // 1st to the 3rd checks two nights.
                while((currentDate < rese.CheckOut.Date) && isValid)
                {
                    // On a miss, TryGetValue resets dicDate to null, so a missing night cannot
                    // reuse the previous night's entries.
                    rese.ChannelOccupancyPriceDate.TryGetValue(currentDate, out dicDate);
                    if(dicDate != null)
                    {
                        // A zero effective price counts as a free guest only when the hotel
                        // enables it. This flag is acted on only if every night passes.
                        if (dicDate.Values.Any(x => (x.PriceAdjusted.HasValue ? x.PriceAdjusted.Value : x.Price) == 0) && _hotel.UseOccupancyBreakdownZeroAsPaxFree)
                            isAnyPaxFree = true;

                        // Every entry needs a PaxQuantity, and together they must equal the guest
                        // total. With 3 guests, quantities 2 and 1 pass, but 2 and 2 fail.
                        if (!dicDate.Values.Any(x => x.PaxQuantity==null) && guestCount == dicDate.Values.Sum(x => x.PaxQuantity.GetValueOrDefault()))
                        {

                            // A night with a breakdown but no entry in ChannelRoomPriceDate is
                            // marked invalid. The sum
                            // must match exactly: a room price of 150 with parts 100 and 50
                            // passes, but 100 and 49.99 fails.
                            if (!rese.ChannelRoomPriceDate.ContainsKey(currentDate) || rese.ChannelRoomPriceDate[currentDate] != dicDate.Values.Sum(x => (x.PriceAdjusted.HasValue ? x.PriceAdjusted.Value : x.Price)))
                            {
                                isValid = false;
                                break;
                            }

                        }
                        else
                        {
                            isValid = false;
                            break;
                        }
                    }
                    else
                    {
                        isValid = false;
                        break;
                    }
                    currentDate = currentDate.AddDays(1);
                }
                if(!isValid)
                {
                    // The text is built before Clear empties the dictionary it reads.
                    string occupancyInformationSendByChannel = GetOccpancyBreakdownSendByChannel(rese.ChannelOccupancyPriceDate);
                    rese.AddWarning(new IntegrationWarning {Code = ChannelReservationInformation.EError.InvalidOccupancyPriceInformation, Comment = string.Format("Occupancy information send by channel: \n {0}", occupancyInformationSendByChannel)});
                    // An invalid breakdown gives a warning, not an error. The reservation goes on
                    // with no breakdown at all.
                    rese.ChannelOccupancyPriceDate.Clear();    
                }else if(isAnyPaxFree)
                {
                    AnalizeOccupancyPaxFree(rese);
                }

            }
        }

        protected override void CheckGuestTypeConversion(ChannelReservationInformation reseObj)
        {
            try
            {
                // Resetting the counters keeps a repeated call from adding to totals left by an
                // earlier run.
                reseObj.NumAdults = 0;
                reseObj.NumChilds = 0;
                reseObj.NumAdultsFree = 0;
                reseObj.NumChildsFree = 0;
                reseObj.NumBabies = 0;
                PriceByPaxTypeMapping priceByGuestTypeMapping = null;
                foreach (var guestCount in reseObj.GuestCount)
                {
                    string[] occupancyKeyInfo = GetOccupancyKeyInfo(guestCount.Key);
                    string guestType = occupancyKeyInfo[0];
                    // An age part without '-' makes ageInfo[1] throw. The catch below then turns
                    // that into the invalid guest count error.
                    string[] ageInfo = occupancyKeyInfo[1].Split('-');
                    string minAge = ageInfo[0];
                    string maxAge = ageInfo[1];
                    string paxTypePaxFree = occupancyKeyInfo[2];

                    // The mapping lookup is tried first. The raw guest type is compared with
                    // AdultCode, ChildCode or BabieCode only when there is no mapping or it has no
                    // pax type.
                    priceByGuestTypeMapping = PriceByGuestTypeMappingsManagement
                        .GetPriceByGuestTypeMappingByChannelInformation(reseObj.WnhHotel.HotelChannelRelationCode.Value,
                                                                        guestType, minAge, maxAge);
                    if ((priceByGuestTypeMapping != null) && priceByGuestTypeMapping.AlmevoPaxType.HasValue)
                    {
                        // Only the flag "P" counts a guest as paying; any other value counts as
                        // free. Babies ignore the flag. A mapped type other than these three is
                        // not counted, and there is no fallback for it.
                        if (priceByGuestTypeMapping.AlmevoPaxType.Value == EPMSPaxType.Adult)
                            if (paxTypePaxFree == "P")
                                reseObj.NumAdults += guestCount.Value;
                            else
                                reseObj.NumAdultsFree += guestCount.Value;
                        else if (priceByGuestTypeMapping.AlmevoPaxType.Value == EPMSPaxType.Child)
                            if (paxTypePaxFree == "P")
                                reseObj.NumChilds += guestCount.Value;
                            else
                                reseObj.NumChildsFree += guestCount.Value;
                        else if (priceByGuestTypeMapping.AlmevoPaxType.Value == EPMSPaxType.Baby)
                            reseObj.NumBabies += guestCount.Value;
                    }
                    else
                    {
                        if (guestType == AdultCode)
                            if (paxTypePaxFree == "P")
                                reseObj.NumAdults += guestCount.Value;
                            else
                                reseObj.NumAdultsFree += guestCount.Value;
                        else if (guestType == ChildCode)
                            if (paxTypePaxFree == "P")
                                reseObj.NumChilds += guestCount.Value;
                            else
                                reseObj.NumChildsFree += guestCount.Value;
                        else if (guestType == BabieCode)
                        {
                            reseObj.NumBabies += guestCount.Value;
                        }
                    }
                }

                // Free guests are left out here, so a reservation whose guests are all free, for
                // example 2 free adults, is rejected.
                if (reseObj.NumAdults + reseObj.NumChilds + reseObj.NumBabies <= 0)
                {
                    // The error is set only when none is recorded yet, so an earlier error is
                    // kept.
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while reading ids GuestTypes: ", ex);
                // Any exception while reading keys or mappings, for example a missing hotel
                // relation code, ends in the same guest count error.
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
            }
        }


        protected override string GetOccpancyBreakdownSendByChannel(Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>> channelOccupancyPriceDate)
        {
            List<string> occupancyList = new List<string>();
            foreach (var dicDate in channelOccupancyPriceDate.Values)
            {
                foreach (var occupancy in dicDate.Values)
                {
                    // Any pax type other than AdultCode is labelled Child. An empty age bound
                    // shows as "_", for example "(5-_)", and the brackets are left out when both
                    // bounds are empty. The unadjusted Price is printed.
                    occupancyList.Add(string.Format("Date: {0}, pax type: {1}, price: {2}",occupancy.Date.ToShortDateString(),
                                                                                           (occupancy.ChannelPaxType == AdultCode ? "Adult" : "Child") +
                                                                                           (string.IsNullOrEmpty(occupancy.MinAge) && string.IsNullOrEmpty(occupancy.MaxAge) ? string.Empty: "("+ (string.IsNullOrEmpty(occupancy.MinAge) ? "_": occupancy.MinAge) + "-" + (string.IsNullOrEmpty(occupancy.MaxAge) ? "_" : occupancy.MaxAge) + ")"),
                                                                                           occupancy.Price.ToString()));
                }
            }
            // An empty dictionary gives an empty string.
            return string.Join("\n", occupancyList);
        }

        /// <summary>
        /// Adds to whatever PaxQuantity an entry already holds, with null taken as 0. Two room
        /// stays with one guest each under the same key give 2.
        /// </summary>
        protected void FillChannelOccupancyPriceDateInformation(ChannelReservationInformation rese, Dictionary<string, int> roomStayGuestCountByType)
        {
            ChannelOccupancyPrice occupancyInfo = null;
            foreach (var guestCountInformation in roomStayGuestCountByType)
            {
                foreach (var dicDate in rese.ChannelOccupancyPriceDate.Values)
                {
                    // A night without the key is skipped. Its entries keep a null PaxQuantity, and
                    // that makes the night fail validation.
                    dicDate.TryGetValue(guestCountInformation.Key, out occupancyInfo);
                    if (occupancyInfo != null)
                        occupancyInfo.PaxQuantity = occupancyInfo.PaxQuantity.GetValueOrDefault() +
                                                    guestCountInformation.Value;
                }
            }
        }
    }
}
