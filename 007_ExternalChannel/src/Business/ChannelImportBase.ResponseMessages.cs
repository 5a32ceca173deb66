/*
 * Builds the HTML table rows that report the outcome of importing a channel reservation, and runs
 * the mapping checks that translate channel codes into PMS codes before a reservation is
 * integrated. A reservation is addressed by a pair whose key is its first position in ListRese and
 * whose value is how many consecutive entries belong to it. Header data comes from the first entry
 * and room data from each entry in the range. The success report calls the price, service and
 * credit card helpers, and the error report adds messages gathered across the range. The check
 * methods write their results back onto the reservation object: the mapping used, any warnings and
 * the first error code, which stops later checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;

using ExternalChannelsCommon;
using ExternalChannel.Data;
using System.Net.Mail;
using ExternalChannel.Business;


namespace ExternalChannel.Business
{
	public abstract partial class ChannelImportBase:ChannelBase
	{

		#region Protected methods
		// Get reservation responde as string
		protected virtual string ResponseReservationOK(KeyValuePair<int,int> index)
		{
			// Rows are appended in display order to one string, so the order of the Html calls is
			// the order of rows in the message. Header fields come from the first entry
			// (index.Key), while the loop further down adds one room block per entry; a key of 5
			// and a value of 3 reports entries 5, 6 and 7 of ListRese.
			string strResponse = string.Empty;

			strResponse += Html.CreateRowTable2col("Done! ", "No errors!");
			strResponse += Html.CreateRowTableEmpty();
			strResponse += Html.CreateRowTable1col(ListRese[index.Key].ChannelReseTypeInformedByChannel.ToString() + "&nbsp;reservation in external channel&nbsp;" + ListRese[index.Key].WnhHotel.ChannelType.ToString() + "!");

			string strDate = string.Empty;
			// Local copy of the hotel date format. Once a format string throws while formatting,
			// it is replaced by MailDateFormat, and that fallback is kept for every later date in
			// this method and shown in the closing note.
			string strDateFormat = _hotel.DateFormat;

            if (ListRese[index.Key].ChannelReseDateTime.HasValue)
            {
                // A hotel format that DateTime.ToString rejects raises FormatException; the catch
                // retries with MailDateFormat instead of failing the whole report.
                try
                {
                    strDate = ListRese[index.Key].ChannelReseDateTime.Value.ToString(strDateFormat);
                }
                catch
                {
                    strDateFormat = MailDateFormat;
                    strDate = ListRese[index.Key].ChannelReseDateTime.Value.ToString(strDateFormat);
                }
            }

            // The time column always uses MailTimeFormat, whatever the hotel format. With no
            // reservation timestamp, both cells stay blank except for the asterisk that points to
            // the date format note.
            strResponse += Html.CreateRowTable2col("Date", strDate + "*", "Time", ListRese[index.Key].ChannelReseDateTime.HasValue ? ListRese[index.Key].ChannelReseDateTime.Value.ToString(MailTimeFormat) : string.Empty);

            strResponse += Html.CreateRowTableEmpty();
			// The channel block is written only when the hotel has a channel description.
			if (!string.IsNullOrEmpty(_hotel.HotelChannelDescription))
			{
			    strResponse += Html.CreateRowTable1col("Channel");
			    strResponse += Html.CreateRowTable2col("Name", _hotel.HotelChannelDescription);
			    strResponse += Html.CreateRowTableEmpty();
			}

			strResponse += Html.CreateRowTable1col("Hotel");
			strResponse += Html.CreateRowTable2col("Name", _hotel.HotelName);
			strResponse += Html.CreateRowTable2col("Code (BRILENOR)", _hotel.HotelCode.ToString(), "Code (Channel)", _hotel.ChannelHotelCode);
			strResponse += Html.CreateRowTableEmpty();
			strResponse += Html.CreateRowTable1col("Reservation code (Channel): " + ListRese[index.Key].ChannelReseCode);
		    // Extranet data is shown only when both the name and the identifier are present.
		    if (!string.IsNullOrEmpty(ListRese[index.Key].ExtranetName) && !string.IsNullOrEmpty(ListRese[index.Key].ExtranetID))
		    {
                strResponse += Html.CreateRowTable2col("Extranet name", ListRese[index.Key].ExtranetName, "Identifier", ListRese[index.Key].ExtranetID);
		    }
			strResponse += Html.CreateRowTableEmpty();

		    strResponse += Html.CreateRowTable2col("Total price", ListRese[index.Key].ChannelGroupTotalPriceAfterTax.ToString(), "Currency code (IDS)", ListRese[index.Key].ChannelGroupCurrencyCode);
		    strResponse += Html.CreateRowTableEmpty();

		    // Lists the codes of the reservations this one replaces, one row each, when the first
		    // entry carries any.
		    if (ListRese[index.Key].NhOldGroupListReservation != null && ListRese[index.Key].NhOldGroupListReservation.Count > 0)
		    {
                strResponse += Html.CreateRowTable1col("Old Reservation Codes (NH): ");
                foreach (var oldResePms in ListRese[index.Key].NhOldGroupListReservation)
                    strResponse += Html.CreateRowTable1col(oldResePms.NHReseCode);
                strResponse += Html.CreateRowTableEmpty();
            }

            if (ListRese[index.Key].NhGroupOldReseCode != null && ListRese[index.Key].NhGroupOldReseCode != string.Empty)
            {
                strResponse += Html.CreateRowTable1col("Old Group Reservation Name (NH): " + ListRese[index.Key].NhGroupOldReseCode);
                strResponse += Html.CreateRowTableEmpty();
            }

            // A value above 1 means several entries form a group, so the group code is shown; a
            // single reservation never gets this block, even if a group code is set.
            if (index.Value > 1 && !string.IsNullOrEmpty(ListRese[index.Key].NhGroupReseCode))
            {
                strResponse += Html.CreateRowTable1col("New Group Reservation");
                strResponse += Html.CreateRowTable1col("Name (NH): " + ListRese[index.Key].NhGroupReseCode);
                strResponse += Html.CreateRowTableEmpty();
            }

		    // Declared outside the loop because the warnings section after it reads the last entry
		    // the loop visited.
		    ChannelReservationInformation rese = null;

		    // Walks every entry of the range, from index.Key up to but not including index.Key +
		    // index.Value.
		    for (int i = index.Key; i < index.Key + index.Value; i++)
		    {
				rese = ListRese[i];
                
                if (rese.NhReseCode != null)
                {
                    strResponse += Html.CreateRowTable1col("New Reservation Code (PMS): " + rese.NhReseCode);
                    strResponse += Html.CreateRowTableEmpty();
                }

				// Entries without a PMS room type code get only their PMS reservation code row and
				// skip the room, price and service details.
				if (!string.IsNullOrEmpty(rese.NhRoomTypeCode))
				{
					strResponse += Html.CreateRowTable1col("Room information");

					strResponse += Html.CreateRowTable2col("Name (Channel)", rese.ChannelRoomTypeName, "Code (Channel)", rese.ChannelRoomTypeCode);
					strResponse += Html.CreateRowTable2col("Code (PMS)", !string.IsNullOrEmpty(rese.NhRoomTypeName) ? rese.NhRoomTypeName + " (" + rese.NhRoomTypeCode + ")" : rese.NhRoomTypeCode);
					strResponse += Html.CreateRowTableEmpty();

					string strCheckin = string.Empty;
					// DateTime.MinValue marks an unset check-in or check-out and leaves the cell
					// empty; the time is appended in 24-hour form after the date format.
					if (rese.CheckIn != DateTime.MinValue)
					{
						try
						{
							strCheckin = rese.CheckIn.ToString(strDateFormat + " HH:mm");
						}
						catch
						{
							strDateFormat = MailDateFormat;
							strCheckin = rese.CheckIn.ToString(strDateFormat + " HH:mm");
						}
					}
					string strCheckout = string.Empty;
					if (rese.CheckOut != DateTime.MinValue)
					{
						try
						{
							strCheckout = rese.CheckOut.ToString(strDateFormat + " HH:mm");
						}
						catch
						{
							strDateFormat = MailDateFormat;
							strCheckout = rese.CheckOut.ToString(strDateFormat + " HH:mm");
						}
					}
					string strAdult = string.Empty;
					string strChild = string.Empty;
					string strAdultFree = string.Empty;
					string strChildFree = string.Empty;

					// An adult count of -1 and negative free counts are treated as unknown and
					// shown as blank cells; the child count is always printed.
					if (rese.NumAdults != -1)
						strAdult = rese.NumAdults.ToString();
					strChild = rese.NumChilds.ToString();
					if (rese.NumAdultsFree >= 0)
						strAdultFree = rese.NumAdultsFree.ToString();
					if (rese.NumChildsFree >= 0)
						strChildFree = rese.NumChildsFree.ToString();
					
					strResponse += Html.CreateRowTable2col("Check-in", strCheckin + "*", "Check-out", strCheckout + "*");
					strResponse += Html.CreateRowTable2col("Adults", strAdult, "Childs", strChild);
					strResponse += Html.CreateRowTable2col("Adults free", strAdultFree, "Childs free", strChildFree);
					strResponse += Html.CreateRowTableEmpty();

					// Each PMS code is shown as "Name (Code)" when a name exists, otherwise as the
					// bare code. The agency row is skipped entirely when neither is present.
					string strEntity = !string.IsNullOrEmpty(rese.NhEntityName) ? rese.NhEntityName + " (" + rese.NhEntityCode + ")" : rese.NhEntityCode;
					string strAgency = !string.IsNullOrEmpty(rese.NhAgencyName) ? rese.NhAgencyName + " (" + rese.NhAgencyCode + ")" : rese.NhAgencyCode;
					string strOperator = !string.IsNullOrEmpty(rese.NhOperatorName) ? rese.NhOperatorName + " (" + rese.NhOperatorCode + ")" : rese.NhOperatorCode;

					strResponse += Html.CreateRowTable2col("Entity code (PMS)", strEntity);
					if (!string.IsNullOrEmpty(strAgency))
						strResponse += Html.CreateRowTable2col("Agency code (PMS)", strAgency);
					strResponse += Html.CreateRowTable2col("Operator name (PMS)", strOperator);

					string strPriceRateCode = !string.IsNullOrEmpty(rese.NhPriceRateName) ? rese.NhPriceRateName + " (" + rese.NhPriceRateCode + ")" : rese.NhPriceRateCode;
					strResponse += Html.CreateRowTable2col("Price rate code (PMS)", strPriceRateCode);

					// The date format is passed by value, so a fallback taken inside the helper
					// does not change this method's format or its closing note.
					strResponse += PriceDetailsResponseInformation(rese, strDateFormat);
					strResponse += Html.CreateRowTableEmpty();

					if (rese.Services != null && rese.Services.Count > 0)
					{
						strResponse += Html.CreateRowTable1col("Services information");
						strResponse += ServiceDetailsInformation(rese.Services, strDateFormat);
					}

					// The column labelled tax value shows IdsCommissionAmount, and is blank when
					// that has no value.
					strResponse += Html.CreateRowTable2col("Total Price", rese.ResePriceValue.ToString(), "tax value", rese.IdsCommissionAmount.HasValue ? rese.IdsCommissionAmount.Value.ToString() : string.Empty);
					strResponse += Html.CreateRowTable2col("Currency code (Channel)", rese.ChannelCurrencyCode, "Currency code (NH)", rese.NhCurrencyCode);
                    strResponse += Html.CreateRowTable2col("Comments", rese.Comments, null, null);
                    strResponse += Html.CreateRowTableEmpty();
				}
            }

			// General services and customers are read from the first entry only, because they
			// belong to the whole reservation rather than to one room.
			if (ListRese[index.Key].GeneralServices != null && ListRese[index.Key].GeneralServices.Count > 0)
			{
				strResponse += Html.CreateRowTable1col("General services information");
				strResponse += ServiceDetailsInformation(ListRese[index.Key].GeneralServices, strDateFormat);
				strResponse += Html.CreateRowTableEmpty();
			}

			if (ListRese[index.Key].Customers != null && ListRese[index.Key].Customers.Count > 0)
			{
				strResponse += Html.CreateRowTable1col("Customer information");

				foreach (var crg in ListRese[index.Key].Customers)
				{
					strResponse += Html.CreateRowTable2col("Name", crg.GuestName, "Surname", crg.GuestLastName);
					strResponse += Html.CreateRowTable2col("Telephone", crg.Telephone, "Email", crg.Email);
					strResponse += Html.CreateRowTable2col("Address", crg.Address + " " + (crg.Location ?? string.Empty) + " " + (crg.PostalCode ?? string.Empty));
					strResponse += Html.CreateRowTable2col("Country", crg.ChannelCountryCode);
					strResponse += Html.CreateRowTable2col("Company", crg.Company);
					strResponse += Html.CreateRowTableEmpty();
				}
			}

			// Credit card data also comes from the first entry of the range.
			strResponse += CreateCreditCardResponseInformation(ListRese[index.Key], strDateFormat);

		    // Warnings are taken from rese, which after the loop refers to the last entry of the
		    // range. A warning with its own comment prints as "code - comment"; otherwise the
		    // shared error text for its numeric code is used.
		    if (rese.Warnings != null && rese.Warnings.Any())
		    {
                strResponse += Html.CreateRowTable1colNote("Integration warnings:");
                foreach (IntegrationWarning w in rese.Warnings.Values)
                {
                    strResponse += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(w.Comment) ? ((int)w.Code) + " - " + w.Comment : ChannelReservationInformation.GetErrorMsg(((int)w.Code).ToString()));
                }
		    }
            
            // The note shows the format actually used for dates in this method: the hotel format,
            // or MailDateFormat after a fallback.
            strResponse += Html.CreateRowTable1colNote("* date format (" + strDateFormat + ")");
            // The processing label and version row appear only when both values are set.
            if (!string.IsNullOrEmpty(LblVersion) && !string.IsNullOrEmpty(Version))
                strResponse += Html.CreateRowTable1colNote(String.Format("Process by: {0}, version: {1}", LblVersion, Version));
			return strResponse;
        }

		protected virtual string ServiceDetailsInformation(List<ServiceInformation> serviceList, string strDateFormat)
		{
			// Builds a nested table with four columns (Date, Days, Qty, Price), giving each
			// service one data row and one comment row, then closes the nested table and adds a
			// blank row. An empty list still produces the header and closing rows.
			string strResponse = string.Empty;
			strResponse += Html.CreateRowTableInitInsideTable();
			strResponse += Html.CreateRowTable4colInsideTableHeader("Date", "Days", "Qty","Price");
			foreach (var sg in serviceList)
			{
				string strDate = string.Empty;

				// Same fallback as in the report methods, but strDateFormat is a parameter here,
				// so the switch lasts only for the remaining services of this call.
				try
				{
					strDate = sg.Date.ToString(strDateFormat);
				}
				catch
				{
					strDateFormat = MailDateFormat;
					strDate = sg.Date.ToString(strDateFormat);
				}

				// The service label is "(code) name" when a name exists, otherwise just the code.
				string strService = string.IsNullOrEmpty(sg.ChannelServiceName) ? sg.ChannelServiceCode : "(" + sg.ChannelServiceCode + ") " + sg.ChannelServiceName;
				// The price is blank unless it is above zero. A meal plan value adds the
				// "(Distribute on rate)" marker after it, even when the price is blank.
				strResponse += Html.CreateRowTable4colInsideTable(strDate + "*  " + strService, sg.DaysCount.ToString(), sg.Quantity.ToString(), (sg.PriceAfterTax > 0 ? sg.PriceAfterTax.ToString() : string.Empty) + (sg.NhReservationMealPlan.HasValue ? "(Distribute on rate)" : string.Empty));

				// Every service gets a comments row, prefixed with whether the service is included
				// on the rate.
				string strIncludedOnRate = sg.IncludedOnRate ? "Included on rate" : "Not included on rate";
				strResponse += Html.CreateRowTable1colInsideTable("Comments", "(" + strIncludedOnRate + ") " + sg.Comments);
			}
			strResponse += Html.CreateRowTableEndInsideTable();
			strResponse += Html.CreateRowTableEmpty();

			return strResponse;
		}

		protected virtual string PriceDetailsResponseInformation(ChannelReservationInformation rese, string strDateFormat)
		{
			// Writes a rate heading for each rate plan, then one row per night, followed by an
			// optional per-passenger occupancy breakdown.
			string strResponse = string.Empty;

			DateTime minRoomDay = DateTime.MinValue;

            decimal priceAfterTaxAdj;
			string strPriceAfterTaxAdj = string.Empty;

			foreach (var rp in rese.Rates.Values)
			{
				strResponse += Html.CreateRowTableEmpty();
				string rate = !string.IsNullOrEmpty(rp.ChannelRatePlanName) ? rp.ChannelRatePlanName + " (" + rp.ChannelRatePlanCode + ")" : rp.ChannelRatePlanCode;
				strResponse += Html.CreateRowTable2col("Price rate code (Channel)", rate);

				foreach (var ptd in rp.Prices)
				{
					// Each price period is expanded day by day with both ends included, comparing
					// only the date part; a period from day 10 to day 12 of a month yields three
					// rows.
					minRoomDay = ptd.FromDate.Date;

					for (; minRoomDay <= ptd.ToDate.Date; minRoomDay = minRoomDay.AddDays(1))
					{
						string strDate = string.Empty;

						try
						{
							strDate = minRoomDay.ToString(strDateFormat);
						}
						catch
						{
							strDateFormat = MailDateFormat;
							strDate = minRoomDay.ToString(strDateFormat);
						}

						strPriceAfterTaxAdj = ptd.Price.ToString();

						// ChannelRoomPriceDate is looked up by day, and a value that differs from
						// the channel price is appended in bold, so a channel price of 100 with a
						// stored 90 shows as "100<b> (90)</b>".
						priceAfterTaxAdj = ptd.Price;
						rese.ChannelRoomPriceDate.TryGetValue(minRoomDay, out priceAfterTaxAdj);

						strPriceAfterTaxAdj = ptd.Price.ToString() + ((ptd.Price != priceAfterTaxAdj) ? "<b> (" + priceAfterTaxAdj.ToString() + ")</b>" : string.Empty);

						strResponse += Html.CreateRowTable2col(strDate + "*", strPriceAfterTaxAdj);
					}
				}
			}

			// The breakdown is written only when the occupancy dictionary has entries. It walks
			// the inner dictionary of every date and skips passenger types whose quantity is zero
			// or less.
			if (rese.ChannelOccupancyPriceDate != null && rese.ChannelOccupancyPriceDate.Any())
			{
				strResponse += Html.CreateRowTableEmpty();
				strResponse += Html.CreateRowTable1col("Occupancy breakdown (Channel)");

				foreach (Dictionary<string, ChannelOccupancyPrice> bdg in rese.ChannelOccupancyPriceDate.Values)
				{
					foreach (var ocb in bdg.Values.Where(x => x.PaxQuantity > 0))
					{
						string strDate = string.Empty;

						try
						{
							strDate = ocb.Date.ToString(strDateFormat);
						}
						catch
						{
							strDateFormat = MailDateFormat;
							strDate = ocb.Date.ToString(strDateFormat);
						}

						// The label is Adult when the pax type equals AdultCode, otherwise Child.
						// An age range is added when either bound exists, with "_" for a missing
						// bound, so a child with minimum age 2, no maximum and price 15 reads
						// "Child(2-_) 15". A PriceAdjusted value follows in bold parentheses.
						strPriceAfterTaxAdj = (ocb.ChannelPaxType == AdultCode ? "Adult" : "Child") + ((!string.IsNullOrEmpty(ocb.MinAge) || !string.IsNullOrEmpty(ocb.MaxAge)) ? "(" + (!string.IsNullOrEmpty(ocb.MinAge) ? ocb.MinAge : "_") + "-" + (!string.IsNullOrEmpty(ocb.MaxAge) ? ocb.MaxAge : "_") + ")" : string.Empty) + " " + ocb.Price.ToString() + (ocb.PriceAdjusted.HasValue ? "<b> (" + ocb.PriceAdjusted.Value.ToString() + ")</b>" : string.Empty);

						strResponse += Html.CreateRowTable2col(strDate + "*", strPriceAfterTaxAdj);
					}
				}
			}

			return strResponse;
		}

		private string CreateCreditCardResponseInformation(ChannelReservationInformation rese, string strDateFormat)
		{
			var strResponse = string.Empty;
			// The leading blank row is written even when there is no card, so the method never
			// returns an empty string.
			strResponse += Html.CreateRowTableEmpty();

			// The card section needs a channel card code; without one, only the blank row is
			// returned.
			if (rese.CreditCardInformation != null && !string.IsNullOrEmpty(rese.CreditCardInformation.ChannelCreditCardCode))
			{
				strResponse += Html.CreateRowTable1col("Credit card information");
				strResponse += Html.CreateRowTable2col("Type (Channel)", rese.CreditCardInformation.ChannelCreditCardCode);

				string creditCardType = !string.IsNullOrEmpty(rese.CreditCardInformation.NhCreditCardName) ? rese.CreditCardInformation.NhCreditCardName + " (" + rese.CreditCardInformation.NhCreditCardCode + ")" : rese.CreditCardInformation.NhCreditCardCode;
				strResponse += Html.CreateRowTable2col("Type (PMS)", creditCardType);

				string strCardNumber = string.Empty;
				if (!string.IsNullOrEmpty(rese.CreditCardInformation.CreditCardNumber))
				{
					// Masks all but the last four characters, so a 16-character number becomes
					// twelve asterisks followed by its last four characters.
					for (var i = 0; i < rese.CreditCardInformation.CreditCardNumber.Length - 4; i++)
					{
						strCardNumber += "*";
					}
					strCardNumber += rese.CreditCardInformation.CreditCardNumber.Substring(rese.CreditCardInformation.CreditCardNumber.Length - 4, 4);
				}

				strResponse += Html.CreateRowTable2col("Number", strCardNumber, "Name", rese.CreditCardInformation.CreditCardName);

				string strCreditCardDate = string.Empty;
				if (rese.CreditCardInformation.CreditCardExpirationDate.HasValue)
				{
				    // Unlike the other helpers, this fallback applies to this value only and
				    // leaves strDateFormat unchanged.
				    try
				    {
                        strCreditCardDate = rese.CreditCardInformation.CreditCardExpirationDate.Value.Date.ToString(strDateFormat);
				    }
				    catch
				    {
                        strCreditCardDate = rese.CreditCardInformation.CreditCardExpirationDate.Value.Date.ToString(MailDateFormat);
				    }
					strResponse += Html.CreateRowTable2col("Expiration date", strCreditCardDate + "*");
				}

				strResponse += Html.CreateRowTableEmpty();
			}

			return strResponse;
		}

		// Get reservation error responde as string
		protected virtual string ResponseReservationError(KeyValuePair<int, int> index)
		{
			// Builds the failure report: a banner chosen by the reservation type the channel
			// reported, the same header rows as the success report, then the error text and the
			// details collected across the range. Only New, Modified and Cancelled get a banner;
			// any other type starts directly with the blank row.
			string strResponse = string.Empty;

			// The error code is converted to its numeric string to look up its shared message
			// text.
			string strMsgError = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());

            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                strResponse += Html.CreateRowTable2colError("Reservation INSERTION failed ", "Please contact with support services or process manually");
            else if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Modified)
            {
                // For a modification, a WSCancelFailed code gets a banner saying the old
                // reservation could not be cancelled.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.WSCancelFailed)
                    strResponse += Html.CreateRowTable2colError("Reservation MODIFICATION failed. Old reservation can´t be cancel! ", "Please contact with support services or process manually");
                else
                    strResponse += Html.CreateRowTable2colError("Reservation MODIFICATION failed ", "Please contact with support services or process manually");
            }
            else if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
                strResponse += Html.CreateRowTable2colError("Reservation CANCELATION failed ", "Please contact with support services or process manually");

			strResponse += Html.CreateRowTableEmpty();
			strResponse += Html.CreateRowTable1col("" + ListRese[index.Key].ChannelReseTypeInformedByChannel.ToString() + "&nbsp;reservation in external channel&nbsp;" + ListRese[index.Key].WnhHotel.ChannelType.ToString() + "!");

			string strDate = string.Empty;

			string strDateFormat = _hotel.DateFormat;

            if (ListRese[index.Key].ChannelReseDateTime.HasValue)
            {
                try
                {
                    strDate = ListRese[index.Key].ChannelReseDateTime.Value.ToString(strDateFormat);
                }
                catch
                {
                    strDateFormat = MailDateFormat;
                    strDate = ListRese[index.Key].ChannelReseDateTime.Value.ToString(strDateFormat);
                }
            }

            strResponse += Html.CreateRowTable2col("Date", strDate + "*", "Time", ListRese[index.Key].ChannelReseDateTime.HasValue ? ListRese[index.Key].ChannelReseDateTime.Value.ToString(MailTimeFormat) : string.Empty);

            strResponse += Html.CreateRowTableEmpty();
			if (!string.IsNullOrEmpty(_hotel.HotelChannelDescription))
			{
			    strResponse += Html.CreateRowTable1col("Channel");
			    strResponse += Html.CreateRowTable2col("Name", _hotel.HotelChannelDescription);
			    strResponse += Html.CreateRowTableEmpty();
			}


			strResponse += Html.CreateRowTable1col("Hotel");
			strResponse += Html.CreateRowTable2col("Name", _hotel.HotelName);
			strResponse += Html.CreateRowTable2col("Code (BRILENOR)", _hotel.HotelCode.ToString(), "Code (Channel)", _hotel.ChannelHotelCode);
			strResponse += Html.CreateRowTableEmpty();
			strResponse += Html.CreateRowTable1col("Reservation code (Channel): " + ListRese[index.Key].ChannelReseCode);
		    if (!string.IsNullOrEmpty(ListRese[index.Key].ExtranetName) && !string.IsNullOrEmpty(ListRese[index.Key].ExtranetID))
		    {
                strResponse += Html.CreateRowTable2col("Extranet name", ListRese[index.Key].ExtranetName, "Identifier", ListRese[index.Key].ExtranetID);
		    }
			strResponse += Html.CreateRowTableEmpty();

            // Multiple Reservations
            if (ListRese[index.Key].NhOldGroupListReservation != null && ListRese[index.Key].NhOldGroupListReservation.Count > 0)
            {
                strResponse += Html.CreateRowTable1col("Old Reservation Codes (Channel): ");
                foreach (var oldResePms in ListRese[index.Key].NhOldGroupListReservation)
                    strResponse += Html.CreateRowTable1col(oldResePms.NHReseCode);
                strResponse += Html.CreateRowTableEmpty();
            }

            if (ListRese[index.Key].NhGroupOldReseCode != null && ListRese[index.Key].NhGroupOldReseCode != string.Empty)
            {
                strResponse += Html.CreateRowTable1col("Old Group Reservation Name (Channel): " + ListRese[index.Key].NhGroupOldReseCode);
                strResponse += Html.CreateRowTableEmpty();
            }

			// Only the first entry's error code is shown here, while the details below gather the
			// messages of every entry in the range.
			strResponse += Html.CreateRowTable2colError("Error! Code", strMsgError);

			string strMsgErrorDetails = string.Empty;
			// A non-empty result already comes wrapped in parentheses.
			strMsgErrorDetails = GetErrorMessageDetails(index);
			if (!string.IsNullOrEmpty(strMsgErrorDetails))
				strResponse += Html.CreateRowTable1colErrorNote("Error details: " + strMsgErrorDetails);

			strResponse += Html.CreateRowTableEmpty();
			
            strResponse += Html.CreateRowTable1colNote("* date format (" + strDateFormat + ")");
            if (!string.IsNullOrEmpty(LblVersion) && !string.IsNullOrEmpty(Version))
                strResponse += Html.CreateRowTable1colNote(String.Format("Process by: {0}, version: {1}", LblVersion, Version));
			return strResponse;
		}

		protected virtual string GetErrorMessageDetails(KeyValuePair<int, int> index)
		{
			// Gathers ErrorMsg from every entry in the range, drops empty ones, trims the rest,
			// removes duplicates and joins them with semicolons inside parentheses. For the
			// messages "Rate X", " Rate X " and an empty one, the result is "(Rate X)"; with no
			// messages, it returns an empty string.
			string strReturn = string.Empty;

			try
			{
				List<string> lstStrDetails = new List<string>();

				for (int i = index.Key; i < index.Key + index.Value; i++)
				{
					lstStrDetails.Add(ListRese[i].ErrorMsg);
				}

				strReturn = string.Join(";", lstStrDetails.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()).Distinct());

				if (!string.IsNullOrEmpty(strReturn))
					strReturn = "(" + strReturn + ")";
			}
			catch
			{
				// Any exception, such as a range reaching past the end of ListRese, yields an
				// empty string so the error report can still be built.
				strReturn = string.Empty;
			}

			return strReturn;
		}

		// IDSCOM-70 - - Check reservation emails
		protected virtual void CheckReservationEmails(ChannelReservationInformation reseObj)
		{
            // A subchannel's email setting takes precedence over the hotel's; this relies on
            // CheckReservationConversions assigning SubChannel before calling this method.
            var emailIntegrationType = reseObj.SubChannel != null ? reseObj.SubChannel.EmailIntegrationType : _hotel.EmailIntegrationType;

            // With no email integration, the guest email data is cleared and a warning is added,
            // but no error code is set, so integration continues.
            if (emailIntegrationType == EBookingGuestEmailIntegrationType.None)
            {
                reseObj.CleanEmailGuestInformation();
                reseObj.AddWarning(new IntegrationWarning
                {
                    Code = ChannelReservationInformation.EError.ReservationIntegratedWithoutEmailInformation
                });
			}
		}

		protected virtual void CheckReservationConversions(ChannelReservationInformation reseObj)
		{
            // A subchannel is looked up only when the reservation carries a primary or secondary
            // channel code, and HotelChannelRelationCode must have a value at that point.
            HotelChannelSubChannel subChannel = null;

            if (!String.IsNullOrEmpty(reseObj.ChannelPrimaryCode) || !String.IsNullOrEmpty(reseObj.ChannelSecundaryCode))
            {
                var subchannelClass = new CWNHHotelChannelSubChannels();
            
                subChannel = subchannelClass.GetSubChannel(reseObj.WnhHotel.HotelChannelRelationCode.Value, reseObj.ChannelSecundaryCode, reseObj.ChannelPrimaryCode);
            
            }
            
			// When no subchannel is found, any SubChannel already on the reservation stays as it
			// is.
			if (subChannel != null)
			{
                reseObj.SubChannel = subChannel;
			}

			// The room type and email checks run unconditionally. Each later check runs only while
			// ErrorCode is still None, so once any step has set an error the remaining ones are
			// skipped.
			CheckRoomTypeConversion(reseObj);

			// IDSCOM-70 - Check reservation emails
			CheckReservationEmails(reseObj);

			if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
				CheckCurrencyConversion(reseObj);

			if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
				CheckGuaranteeConversion(reseObj);

			if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
				CheckAttentionConversion(reseObj);

			if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
				CheckDocumentTypeConversion(reseObj);
		}

        protected virtual CreditCard FindCreditCardConversion(ChannelReservationInformation reseObj)
        {
            // Queries the mapping by hotel-channel relation, channel card code and the hotel's
            // default-if-missing flag. A null result is returned as it is, without touching
            // CreditCardMappingUsed.
            CWNHCreditCards brilenorCreditCardDa = new CWNHCreditCards();
            CreditCard brilenorCreditCardDto = brilenorCreditCardDa.GetCreditCardByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value, reseObj.CreditCardInformation.ChannelCreditCardCode, _hotel.CreditCardMapingDefaultIfNoExist);
            if (brilenorCreditCardDto != null)
            {
                // A mapping flagged SelectAsDefault is recorded as Default and adds a
                // DefaultCreditCardMapping warning naming the channel code; any other match is
                // recorded as Specific.
                reseObj.CreditCardMappingUsed = brilenorCreditCardDto.SelectAsDefault ? EMappingUsed.Default : EMappingUsed.Specific;
                if (brilenorCreditCardDto.SelectAsDefault)
                {
                    string message = String.Format("Mapping for credit card type {0} not found, use Default mapping", reseObj.CreditCardInformation.ChannelCreditCardCode);
                    reseObj.AddWarning(new IntegrationWarning
                    {
                        Code = ChannelReservationInformation.EError.DefaultCreditCardMapping,
                        Comment = message
                    });
                }
            }
            return brilenorCreditCardDto;
        }

        protected virtual void CheckCreditCardConversion(ChannelReservationInformation reseObj)
        {
            // Mapping is attempted only when card data exists, the hotel integrates cards as
            // credit cards and the channel sent a card code; otherwise the reservation is left
            // untouched.
            if (reseObj.CreditCardInformation != null && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsCreditCard && !string.IsNullOrEmpty(reseObj.CreditCardInformation.ChannelCreditCardCode))
            {
                try
                {
                    CreditCard brilenorCreditCard = FindCreditCardConversion(reseObj);

                    if (brilenorCreditCard != null)
                    {
                        // Copies the conversion code and the PMS card code and name, which the
                        // credit card report section later shows.
                        reseObj.WnhConvCreditCardCode = brilenorCreditCard.CreditCardConversionCode;
                        reseObj.CreditCardInformation.NhCreditCardCode = brilenorCreditCard.AlmevoCreditCard;
                        reseObj.CreditCardInformation.NhCreditCardName = brilenorCreditCard.AlmevoCreditCardName;
                    }
                    else
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("NoNhCreditCardCode");

                        // Sets NoNhCreditCardCode only when no earlier error is recorded, which
                        // keeps the first failure and its message.
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhCreditCardCode;
                            reseObj.ErrorMsg = "Channel credit card: " + reseObj.CreditCardInformation.ChannelCreditCardCode;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from the lookup becomes InDB, again only when no error has
                    // been set yet.
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
                }
            }
        }
        

        #endregion
    }
}
