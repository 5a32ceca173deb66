/*
 * Merges a channel reservation's scattered notes into one "; "-separated comment string and builds
 * request objects for the cloud web service. GetNHReservationComments and BuildReseComments each
 * collect a fixed set of CommentList entries, the promotion code, agency, company and group
 * details (only when the hotel's integration setting is AsComments), guest comments and the
 * existing Comments, then overwrite rese.Comments with the result. GetCloudReservationComments
 * runs BuildReseComments and wraps its text in a single Text comment. Because each builder folds
 * the current rese.Comments into its output, a second call on the same reservation would include
 * the first result again. The remaining helpers add guest counts, build a daily rate, add service
 * prices onto per-day room prices and build a travel agency profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using ExternalChannel.Data;
using System.Data;
using System.Xml.Serialization;
using GalreNex;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase:ChannelBase
    {
        /// <summary>
        /// Builds the comment text from sections in a fixed order: CommentList entries,
        /// non-integrated special requests, promotion code, agency, company and group blocks, guest
        /// comments, and finally the existing rese.Comments. Null or empty sections are dropped at
        /// the end and each kept part is trimmed. The joined text replaces rese.Comments and is
        /// also returned. A null CommentList, SpecialRequests or Customers list just skips that
        /// section. Derived importers can override this method.
        /// </summary>
        protected virtual String GetNHReservationComments(ChannelReservationInformation rese)
        {
            String comments = String.Empty;

            var commentList = new List<String>();
            if (rese.CommentList != null)
            {
                // The first six keys are copied without a label, so a null value here is only
                // removed by the final filter.
                if (rese.CommentList.ContainsKey("MODIFYADJUST"))
                    commentList.Add(rese.CommentList["MODIFYADJUST"]);
                if (rese.CommentList.ContainsKey("NOPRICESINFORMED"))
                    commentList.Add(rese.CommentList["NOPRICESINFORMED"]);
                if (rese.CommentList.ContainsKey("INVALIDTAX"))
                    commentList.Add(rese.CommentList["INVALIDTAX"]);
                if (rese.CommentList.ContainsKey("TOTALADJUST"))
                    commentList.Add(rese.CommentList["TOTALADJUST"]);
                if (rese.CommentList.ContainsKey("DAILYADJUST"))
                    commentList.Add(rese.CommentList["DAILYADJUST"]);
                if (rese.CommentList.ContainsKey("STATUS"))
                    commentList.Add(rese.CommentList["STATUS"]);
                // Labelled keys get their prefix only when the value is non-empty; otherwise
                // String.Empty is added, and the final filter drops it.
                if (rese.CommentList.ContainsKey("INCLUDED"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["INCLUDED"])) ? "Include: " + rese.CommentList["INCLUDED"] : String.Empty);
                if (rese.CommentList.ContainsKey("SERVICES"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["SERVICES"])) ? "Services: " + rese.CommentList["SERVICES"] : String.Empty);
                if (rese.CommentList.ContainsKey("CREDITCARD"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["CREDITCARD"])) ? "Credit card: " + rese.CommentList["CREDITCARD"] : String.Empty);
                if (rese.CommentList.ContainsKey("DISCOUNT"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["DISCOUNT"])) ? "Applied discount: " + rese.CommentList["DISCOUNT"] : String.Empty);
                if (rese.CommentList.ContainsKey("GENERALSERVICES"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["GENERALSERVICES"])) ? "General services: " + rese.CommentList["GENERALSERVICES"] : String.Empty);
                if (rese.CommentList.ContainsKey("DEPOSITPAYMENTS"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["DEPOSITPAYMENTS"])) ? "Channel payment info: " + rese.CommentList["DEPOSITPAYMENTS"] : String.Empty);
                if (rese.CommentList.ContainsKey("OCCUPANCYPRICEBYPAXTYPE"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["OCCUPANCYPRICEBYPAXTYPE"])) ? "Occupancy breakdown: " + rese.CommentList["OCCUPANCYPRICEBYPAXTYPE"] : String.Empty);
                if(rese.CommentList.ContainsKey("ENTITYAPIINFORMATION"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["ENTITYAPIINFORMATION"])) ? "Entity API: " + rese.CommentList["ENTITYAPIINFORMATION"] : String.Empty);
            }

            // Only requests not yet integrated in the PMS are written as text. If every such
            // request has neither a code nor a name, the Where below leaves nothing, the join
            // gives an empty string and the check after it skips the section.
            if (rese.SpecialRequests != null && rese.SpecialRequests.Any(x => !x.PMSIntegrated))
            {
                // Each request is formatted as "Name (Code) => (NhCode)", then the empty parts are
                // stripped. For example, Name "Late arrival", Code "LA" and no NhCode gives "Late
                // arrival (LA) => ()", which becomes "Late arrival (LA)". No name, Code "LA" and
                // NhCode "X" gives "(LA) => (X)" after trimming.
                var specialRequests = String.Join("; ", rese.SpecialRequests
                    .Where(x => !x.PMSIntegrated && (!String.IsNullOrEmpty(x.ChannelRequestCode) || !String.IsNullOrEmpty(x.ChannelRequestName)))
                    .Select(x => String.Format("{0} ({1}) => ({2})",
                        (!String.IsNullOrEmpty(x.ChannelRequestName)) ? x.ChannelRequestName : String.Empty,
                        (!String.IsNullOrEmpty(x.ChannelRequestCode)) ? x.ChannelRequestCode : String.Empty,
                        (!String.IsNullOrEmpty(x.NhRequestCode)) ? x.NhRequestCode : String.Empty).Replace(" => ()","").Replace("()","").Trim()).ToList());
                if (!String.IsNullOrEmpty(specialRequests))
                    commentList.Add("SpecialRequests: " + specialRequests.Trim());                
            }

            if (!String.IsNullOrEmpty(rese.PMSReservationOffer))
                commentList.Add("Promotion code: " + rese.PMSReservationOffer);

            // In this method the agency block carries only Name and Code. Name "Acme" with no code
            // gives "Travel Agency: Acme".
            if (rese.ChannelAgency != null && _hotel.TravelAgencyIntegrationType == ExternalChannelsCommon.EBookingTravelAgencyIntegrationType.AsComments)
            {
                var ta = new List<String> {
                    "Travel Agency:",
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Name)) ?  rese.ChannelAgency.Name : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Code)) ? "Code: " + rese.ChannelAgency.Code : String.Empty};

                var cmt = String.Join(" ", ta.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!String.IsNullOrEmpty(cmt))
                    commentList.Add(cmt.Trim());                
            }
            // Company fields are added in this order, each one only when non-empty. Name "Foo" and
            // City "Rome" give "Company: Foo City: Rome".
            if (rese.ChannelCompany != null && _hotel.CompanyIntegrationType == ExternalChannelsCommon.EBookingCompanyIntegrationType.AsComments)
            {
                var ta = new List<String> {
                    "Company:",
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Name)) ?  rese.ChannelCompany.Name : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Code)) ? "Code: " + rese.ChannelCompany.Code : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Address)) ? "Address: " + rese.ChannelCompany.Address : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.City)) ? "City: " + rese.ChannelCompany.City : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.State)) ? "State: " + rese.ChannelCompany.State : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Location)) ? "Location: " + rese.ChannelCompany.Location : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.PostalCode)) ? "PostalCode: " + rese.ChannelCompany.PostalCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.ChannelCountryCode)) ? "ChannelCountryCode: " + rese.ChannelCompany.ChannelCountryCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Telephone)) ? "Phone: " + rese.ChannelCompany.Telephone : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Email)) ? "Email: " + rese.ChannelCompany.Email : String.Empty};

                var cmt = String.Join(" ", ta.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!String.IsNullOrEmpty(cmt))
                    commentList.Add(cmt.Trim());
            }
            // Same layout as the company block, built from ChannelGroup and gated by
            // GroupIntegrationType.
            if (rese.ChannelGroup != null && _hotel.GroupIntegrationType == ExternalChannelsCommon.EBookingGroupIntegrationType.AsComments)
            {
                var ta = new List<String> {
                    "Group:",
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Name)) ?  rese.ChannelGroup.Name : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Code)) ? "Code: " + rese.ChannelGroup.Code : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Address)) ? "Address: " + rese.ChannelGroup.Address : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.City)) ? "City: " + rese.ChannelGroup.City : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.State)) ? "State: " + rese.ChannelGroup.State : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Location)) ? "Location: " + rese.ChannelGroup.Location : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.PostalCode)) ? "PostalCode: " + rese.ChannelGroup.PostalCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.ChannelCountryCode)) ? "ChannelCountryCode: " + rese.ChannelGroup.ChannelCountryCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Telephone)) ? "Phone: " + rese.ChannelGroup.Telephone : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Email)) ? "Email: " + rese.ChannelGroup.Email : String.Empty};

                var cmt = String.Join(" ", ta.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!String.IsNullOrEmpty(cmt))
                    commentList.Add(cmt.Trim());
            }
            // Each customer's non-empty comment is trimmed, and all of them are joined with single
            // spaces under one "GuestComments:" label.
            if (rese.Customers != null && rese.Customers.Any(x => !String.IsNullOrEmpty(x.Comments)))
            {
                commentList.Add("GuestComments: " + String.Join(" ", rese.Customers
                    .Where(x => !String.IsNullOrEmpty(x.Comments))
                    .Select(x => x.Comments.Trim()).ToList()));                
            }

            // The existing comment text goes last here, after guest comments. BuildReseComments
            // places it before them.
            commentList.Add(rese.Comments);

            // Example: ["Status text", "", null, " Promotion code: P1 "] becomes "Status text;
            // Promotion code: P1". The empty and null entries are filtered out and each kept item
            // is trimmed.
            comments = String.Join("; ", commentList.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
            rese.Comments = comments;

            return rese.Comments;
        }

        /// <summary>
        /// A variant of GetNHReservationComments used for cloud requests. It has no
        /// OCCUPANCYPRICEBYPAXTYPE or ENTITYAPIINFORMATION entries and no special requests.
        /// DEPOSITPAYMENTS is labelled "Deposit payments:", the agency block includes the full
        /// address and contact fields, and rese.Comments comes before the guest comments. It also
        /// overwrites rese.Comments with its result.
        /// </summary>
        protected String BuildReseComments(ChannelReservationInformation rese)
        {
            var comments = String.Empty;

            var commentList = new List<String>();
            if (rese.CommentList != null)
            {
                if (rese.CommentList.ContainsKey("MODIFYADJUST"))
                    commentList.Add(rese.CommentList["MODIFYADJUST"]);
                if (rese.CommentList.ContainsKey("NOPRICESINFORMED"))
                    commentList.Add(rese.CommentList["NOPRICESINFORMED"]);
                if (rese.CommentList.ContainsKey("INVALIDTAX"))
                    commentList.Add(rese.CommentList["INVALIDTAX"]);
                if (rese.CommentList.ContainsKey("TOTALADJUST"))
                    commentList.Add(rese.CommentList["TOTALADJUST"]);
                if (rese.CommentList.ContainsKey("DAILYADJUST"))
                    commentList.Add(rese.CommentList["DAILYADJUST"]);
                if (rese.CommentList.ContainsKey("STATUS"))
                    commentList.Add(rese.CommentList["STATUS"]);
                if (rese.CommentList.ContainsKey("INCLUDED"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["INCLUDED"])) ? "Include: " + rese.CommentList["INCLUDED"] : String.Empty);
                if (rese.CommentList.ContainsKey("SERVICES"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["SERVICES"])) ? "Services: " + rese.CommentList["SERVICES"] : String.Empty);
                if (rese.CommentList.ContainsKey("CREDITCARD"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["CREDITCARD"])) ? "Credit card: " + rese.CommentList["CREDITCARD"] : String.Empty);
                if (rese.CommentList.ContainsKey("DISCOUNT"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["DISCOUNT"])) ? "Applied discount: " + rese.CommentList["DISCOUNT"] : String.Empty);
                if (rese.CommentList.ContainsKey("GENERALSERVICES"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["GENERALSERVICES"])) ? "General services: " + rese.CommentList["GENERALSERVICES"] : String.Empty);
                // The label differs from the NH builder, which uses "Channel payment info:" for
                // the same key.
                if (rese.CommentList.ContainsKey("DEPOSITPAYMENTS"))
                    commentList.Add((!String.IsNullOrEmpty(rese.CommentList["DEPOSITPAYMENTS"])) ? "Deposit payments: " + rese.CommentList["DEPOSITPAYMENTS"] : String.Empty);
            }

            if (!String.IsNullOrEmpty(rese.PMSReservationOffer))
                commentList.Add("Promotion code: " + rese.PMSReservationOffer);

            // Unlike the NH builder, the agency block here lists address, location, country code,
            // phone and email as well as Name and Code.
            if (rese.ChannelAgency != null && _hotel.TravelAgencyIntegrationType == ExternalChannelsCommon.EBookingTravelAgencyIntegrationType.AsComments)
            {
                var ta = new List<String> {
                    "Travel Agency:",
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Name)) ?  rese.ChannelAgency.Name : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Code)) ? "Code: " + rese.ChannelAgency.Code : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Address)) ? "Address: " + rese.ChannelAgency.Address : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.City)) ? "City: " + rese.ChannelAgency.City : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.State)) ? "State: " + rese.ChannelAgency.State : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Location)) ? "Location: " + rese.ChannelAgency.Location : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.PostalCode)) ? "PostalCode: " + rese.ChannelAgency.PostalCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.ChannelCountryCode)) ? "ChannelCountryCode: " + rese.ChannelAgency.ChannelCountryCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Telephone)) ? "Phone: " + rese.ChannelAgency.Telephone : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelAgency.Email)) ? "Email: " + rese.ChannelAgency.Email : String.Empty};

                var cmt = String.Join(" ", ta.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!String.IsNullOrEmpty(cmt))
                    commentList.Add(cmt.Trim());
            }
            if (rese.ChannelCompany != null && _hotel.CompanyIntegrationType == ExternalChannelsCommon.EBookingCompanyIntegrationType.AsComments)
            {
                var ta = new List<String> {
                    "Company:",
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Name)) ?  rese.ChannelCompany.Name : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Code)) ? "Code: " + rese.ChannelCompany.Code : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Address)) ? "Address: " + rese.ChannelCompany.Address : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.City)) ? "City: " + rese.ChannelCompany.City : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.State)) ? "State: " + rese.ChannelCompany.State : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Location)) ? "Location: " + rese.ChannelCompany.Location : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.PostalCode)) ? "PostalCode: " + rese.ChannelCompany.PostalCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.ChannelCountryCode)) ? "ChannelCountryCode: " + rese.ChannelCompany.ChannelCountryCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Telephone)) ? "Phone: " + rese.ChannelCompany.Telephone : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelCompany.Email)) ? "Email: " + rese.ChannelCompany.Email : String.Empty};

                var cmt = String.Join(" ", ta.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!String.IsNullOrEmpty(cmt))
                    commentList.Add(cmt.Trim());
            }
            if (rese.ChannelGroup != null && _hotel.GroupIntegrationType == ExternalChannelsCommon.EBookingGroupIntegrationType.AsComments)
            {
                var ta = new List<String> {
                    "Group:",
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Name)) ?  rese.ChannelGroup.Name : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Code)) ? "Code: " + rese.ChannelGroup.Code : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Address)) ? "Address: " + rese.ChannelGroup.Address : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.City)) ? "City: " + rese.ChannelGroup.City : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.State)) ? "State: " + rese.ChannelGroup.State : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Location)) ? "Location: " + rese.ChannelGroup.Location : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.PostalCode)) ? "PostalCode: " + rese.ChannelGroup.PostalCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.ChannelCountryCode)) ? "ChannelCountryCode: " + rese.ChannelGroup.ChannelCountryCode : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Telephone)) ? "Phone: " + rese.ChannelGroup.Telephone : String.Empty,
                    (!String.IsNullOrEmpty(rese.ChannelGroup.Email)) ? "Email: " + rese.ChannelGroup.Email : String.Empty};

                var cmt = String.Join(" ", ta.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!String.IsNullOrEmpty(cmt))
                    commentList.Add(cmt.Trim());
            }

            // The existing comment is added before the guest comments, so the cloud text reads
            // prior comments first.
            commentList.Add(rese.Comments);
            if(rese.Customers!=null && rese.Customers.Any(x=> !String.IsNullOrEmpty(x.Comments)))
            {
                commentList.Add("GuestComments: " + String.Join(" ", rese.Customers
                    .Where(x=> !String.IsNullOrEmpty(x.Comments))
                    .Select(x=> x.Comments.Trim()).ToList()));
            }

            // Same join rule as the NH builder: null or empty parts are dropped, the rest are
            // trimmed and separated by "; ".
            comments = String.Join("; ", commentList.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));            
            rese.Comments = comments;

            // Returns the local string, which holds the same value just stored on rese.Comments.
            return comments;
        }

        /// <summary>
        /// Returns null when the built text is empty. Otherwise it returns a one-element array
        /// holding the whole text as a single comment. As a side effect, rese.Comments is replaced
        /// through BuildReseComments.
        /// </summary>
        protected WSCloud.ArrayOfCommentTypeCommentComment[] GetCloudReservationComments(ChannelReservationInformation rese)
        {
            WSCloud.ArrayOfCommentTypeCommentComment[] commCloud = null;
            String comments = string.Empty;

            comments = BuildReseComments(rese);
            if (!String.IsNullOrEmpty(comments))
            {
                var commList = new List<WSCloud.ArrayOfCommentTypeCommentComment>();
                var comment = new WSCloud.ArrayOfCommentTypeCommentComment();
                commList.Add(comment);

                // Items and ItemsElementName are paired by index, as in XmlSerializer choice
                // elements. The Text entry at index 0 marks Items[0] as the text choice, so both
                // arrays must keep the same length.
                comment.Items = new object[1];
                comment.Items[0] = new WSCloud.FormattedTextTextType();
                comment.ItemsElementName = new WSCloud.ItemsChoiceType[] { WSCloud.ItemsChoiceType.Text };
                ((WSCloud.FormattedTextTextType)(comment.Items[0])).Value = comments;

                commCloud = commList.ToArray();
            }

            return commCloud;
        }

        /// <summary>
        /// Appends one guest count entry with the given age-qualifying code and count. The caller
        /// owns the list, which must not be null. Nothing is merged, so calling twice with the same
        /// type adds two entries.
        /// </summary>
        protected void InsertCloudGuestCount(String guestType, int count, List<WSCloud.GuestCountTypeGuestCount> guestCountList)
        {
            var guestCountCloud = new WSCloud.GuestCountTypeGuestCount();

            guestCountCloud.AgeQualifyingCode = guestType;
            guestCountCloud.Count = count;

            guestCountList.Add(guestCountCloud);
        }

        /// <summary>
        /// Builds one rate that applies per single day from initialDate to finalDate, using only
        /// the date parts. The price is written as the after-tax total in the given currency, with
        /// two decimal places.
        /// </summary>
        private WSCloud.ArrayOfRateTypeRateRate GetCloudRate(DateTime initialDate, DateTime finalDate, decimal price, String currencyCode)
        {
            WSCloud.ArrayOfRateTypeRateRate rate = null;

            rate = new WSCloud.ArrayOfRateTypeRateRate();

            // The *Specified flags must be true, because XmlSerializer omits value-type members
            // whose Specified flag is false.
            rate.RateTimeUnitSpecified = true;
            rate.RateTimeUnit = WSCloud.TimeUnitType.Day;
            rate.UnitMultiplier = "1";
            rate.EffectiveDateSpecified = true;
            rate.EffectiveDate = initialDate.Date.ToUtcDateTime();
            rate.ExpireDateSpecified = true;
            rate.ExpireDate = finalDate.Date.ToUtcDateTime();

            rate.Total = new WSCloud.TotalType();
            rate.Total.AmountAfterTaxSpecified = true;
            rate.Total.AmountAfterTax = price;
            rate.Total.CurrencyCode = currencyCode;
            rate.Total.DecimalPlaces = 2.ToString();

            return rate;
        }

        /// <summary>
        /// Adds a service's price into the per-day room prices for each day the service covers. The
        /// loop starts at the service date's date part and runs for DaysCount days. Only dates
        /// already present in ChannelRoomPriceDate are changed; missing dates are not created. A
        /// null PriceAfterTax counts as 0. For example, with DaysCount 3, price 10, Quantity 2, and
        /// days D and D+1 at 100, both become 120 and D+2 is skipped.
        /// </summary>
        protected void IncludeServiceValueOnRate(ChannelReservationInformation rese, ServiceInformation reservationService)
        {
            int i = 0;
            decimal value = 0;

            DateTime date = reservationService.Date.Date;
            // A DaysCount of zero or less leaves every price unchanged.
            while (i < reservationService.DaysCount)
            {
                // Lookup uses midnight values, so dictionary keys that carry a time of day never
                // match.
                if (rese.ChannelRoomPriceDate.TryGetValue(date, out value))
                {
                    value += reservationService.PriceAfterTax.GetValueOrDefault() * reservationService.Quantity;
                    rese.ChannelRoomPriceDate[date] = value;
                }

                i++;
                date = date.AddDays(1);
            }
        }

        /// <summary>
        /// Maps a travel agency onto a cloud profile. Code, CodeContext and Name fill the unique
        /// ID. The Type and ProfileType1 values are fixed literal codes sent as they are.
        /// </summary>
        protected WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo BuildTravelAgencyProfileInfo(CompanyInformation travelAgencyInformation)
        {
            WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo info = new WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo();                        
            info.UniqueID = new WSCloud.UniqueID_Type[1];
            info.UniqueID[0] = new WSCloud.UniqueID_Type()
            {
                ID = travelAgencyInformation.Code,
                ID_Context = travelAgencyInformation.CodeContext,
                Type = "5",
                CompanyName = new WSCloud.CompanyNameType()
                {
                    Value = travelAgencyInformation.Name
                }
            };

            info.Profile = new WSCloud.ProfileType()
            {
                ProfileType1 = "4"
            };

            // The customer and its single address are always created. Telephone, email, address
            // line and company info are added only when their source field is non-empty.
            info.Profile.Customer = new WSCloud.CustomerType();
            if (!String.IsNullOrEmpty(travelAgencyInformation.Telephone))
            {
                info.Profile.Customer.Telephone = new WSCloud.CustomerTypeTelephone[1];
                // FormattedIndSpecified is set so that the false FormattedInd value is actually
                // serialized.
                info.Profile.Customer.Telephone[0] = new WSCloud.CustomerTypeTelephone() {
                    FormattedIndSpecified = true,
                    FormattedInd = false,
                    PhoneNumber = travelAgencyInformation.Telephone,
                    PhoneTechType = "1"
                };
            }

            // City, postal code and country code are copied even when empty, so an address element
            // is always present.
            info.Profile.Customer.Address = new WSCloud.CustomerTypeAddress[1];
            info.Profile.Customer.Address[0] = new WSCloud.CustomerTypeAddress() {
                Type = "2",
                CityName = travelAgencyInformation.City,                
                PostalCode = travelAgencyInformation.PostalCode,
                CountryName = new WSCloud.CountryNameType()
                {
                    Code = travelAgencyInformation.ChannelCountryCode
                }
            };

            if (!String.IsNullOrEmpty(travelAgencyInformation.Email))
            {
                info.Profile.Customer.Email = new WSCloud.CustomerTypeEmail[1];
                info.Profile.Customer.Email[0] = new WSCloud.CustomerTypeEmail()
                {
                    Value = travelAgencyInformation.Email
                };
            }            

            // This must run after the address array is created, because it writes into Address[0].
            if (!String.IsNullOrEmpty(travelAgencyInformation.Address))
            {
                info.Profile.Customer.Address[0].AddressLine = new String[1];
                info.Profile.Customer.Address[0].AddressLine[0] = travelAgencyInformation.Address;
            }

            // The name is repeated here as company info, in addition to the CompanyName already
            // set on the unique ID. It is added only when non-empty.
            if (!String.IsNullOrEmpty(travelAgencyInformation.Name))
            {
                info.Profile.CompanyInfo = new WSCloud.CompanyInfoType()
                {
                    CompanyName = new WSCloud.CompanyNameType[1]
                };
                info.Profile.CompanyInfo.CompanyName[0] = new WSCloud.CompanyNameType()
                {
                    Value = travelAgencyInformation.Name
                };
            }

            return info;
        }
    }
}
