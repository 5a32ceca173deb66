/*
 * Maps parsed Synxis HTNG reservation profiles onto the importer's CustomerInformation and
 * CompanyInformation records. The guest builder walks a ResGuest's profiles looking for customer
 * profiles of type "1". For each match it copies name, phones, emails, addresses, the first
 * document and loyalty data, and it gathers related travelers along the way. It then builds one
 * parenthesised comment from transport, loyalty, billing, related traveler and document text
 * produced by helper methods. The travel agency and company builders read a single profile's
 * unique IDs, company name, phone, emails and first address, and return null if reading throws.
 * Only the guest builder ever sets its out error to something other than None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Data;

using SynxisHTNGMessages;
using ExternalChannel.Data;

namespace ExternalChannel.Business.SynxisHTNG 
{
    public abstract partial class CHN_SynxisHTNG : ChannelImportBase
    {
        #region methods that set validate channel/nh mapping

        /// <summary>
        /// This method will get the guest information - fill full name, contact details, invoice who paid information
        /// </summary>
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ExternalChannel.Data.ChannelReservationInformation.EError guestError)
        {
            // Stays null when no profile matches, so the caller can get null back while guestError
            // is still None.
            CustomerInformation customerInformation = null;
            List<RelatedTravelerType> resRelatedTraveler = new List<RelatedTravelerType>();
            guestError = ExternalChannel.Data.ChannelReservationInformation.EError.None;

            // Text fragments that are collected while scanning and only joined into Comments at
            // the end of the method.
            string transInfo = string.Empty;
            string loyaltyInfo = string.Empty;
            string billingAddress = string.Empty;
            string resGuestComment = string.Empty;
            string additionalInfo = string.Empty;
            string relatedTravelerInfo = string.Empty;
            string guestDocumentInfo = string.Empty;

            // Arrival text is assigned and departure text is appended, so transInfo holds both
            // labelled segments when both are present.
            if (resGuest.ArrivalTransport != null)
                transInfo = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);

            if (resGuest.DepartureTransport != null)
                transInfo += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);

            // When several profiles match, each one creates a new record that replaces the earlier
            // one. Related travelers and loyalty text keep accumulating across all of them.
            if (resGuest.Profiles != null)
            {
                //Get the main customer - ProfileType1 == "1"
                foreach (ProfilesTypeProfileInfo profile in resGuest.Profiles)
                {
                    if (profile.Profile != null)
                    {
                        // Profiles without a Customer, or with a ProfileType1 other than "1", are
                        // skipped here.
                        if (profile.Profile.Customer != null && profile.Profile.ProfileType1 == "1")
                        {
                            customerInformation = new CustomerInformation();

                            //RelatedTraveler
                            //Example of Related Traveler is the non-traveling companions of the primary guest. They are simply a person name that we appended at the end of the annotation
                            if (profile.Profile.Customer.RelatedTraveler != null)
                                resRelatedTraveler.AddRange(profile.Profile.Customer.RelatedTraveler);

                            // Only the first PersonName is read. Of its name prefixes, only the
                            // first is kept.
                            if (profile.Profile.Customer.PersonName != null && profile.Profile.Customer.PersonName[0] != null)
                            {
                                //guestName
                                if (profile.Profile.Customer.PersonName[0].GivenName != null)
                                {
                                    // Every given name is followed by a space, so {"Ana","Maria"}
                                    // gives "Ana Maria " with a trailing space. Null plus a string
                                    // concatenates as empty, so the null start value is harmless.
                                    foreach (string s in profile.Profile.Customer.PersonName[0].GivenName)
                                        customerInformation.GuestName = customerInformation.GuestName + s + " ";
                                }

                                // If the surname is missing, the last name falls back to the given
                                // names, so both fields then hold the same text.
                                customerInformation.GuestLastName = !string.IsNullOrEmpty(profile.Profile.Customer.PersonName[0].Surname) ? profile.Profile.Customer.PersonName[0].Surname : customerInformation.GuestName;

                                // This is the reverse fallback: a guest with only a surname gets
                                // it as the given name too. If both are missing, both stay empty
                                // and the check further down rejects the guest.
                                if (string.IsNullOrEmpty(customerInformation.GuestName))
                                    customerInformation.GuestName = customerInformation.GuestLastName;

                                //name prefix
                                customerInformation.ChannelNamePrefix = profile.Profile.Customer.PersonName[0].NamePrefix != null &&
                                                                        profile.Profile.Customer.PersonName[0].NamePrefix.Length > 0 ?
                                                                        profile.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                            }

                            //telephone
                            //type "1" : phone
                            // "3" : fax
                            // "5" : mobile phone
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1"))
                                customerInformation.Telephone = profile.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1").PhoneNumber;

                            //fax
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "3"))
                                customerInformation.Fax = profile.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "3").PhoneNumber;

                            //mobile
                            if (profile.Profile.Customer.Telephone != null && profile.Profile.Customer.Telephone.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "5"))
                                customerInformation.CellPhone = profile.Profile.Customer.Telephone.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "5").PhoneNumber;

                            //email(any)
                            if (profile.Profile.Customer.Email != null && profile.Profile.Customer.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                                customerInformation.Email = string.Join(";", profile.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));

                            // Billing text, location fields and the document block are all nested
                            // under this check. Documents are therefore read only when the
                            // customer carries an Address collection.
                            if (profile.Profile.Customer.Address != null)
                            {
                                // An address of type "2" only feeds the billing text. It never
                                // fills the structured address fields.
                                CustomerTypeAddress customerAddress = profile.Profile.Customer.Address.FirstOrDefault(x => x.Type == "2");

                                if (customerAddress != null)
                                    billingAddress = GetBillingAddress(customerAddress);

                                // The first address of type "1" or "3" fills company, address,
                                // postal code, location, state and country.
                                customerAddress = profile.Profile.Customer.Address.FirstOrDefault(x => x.Type == "1" || x.Type == "3");

                                if (customerAddress != null)
                                {
                                    if (customerAddress.CompanyName != null)
                                        customerInformation.Company = customerAddress.CompanyName.Value;

                                    //Address information : in Synxis HTNG the address is stored as strings in different elements
                                    //All the provided address lines are concatenated into a single nh3 address line by trimming the unnecessary spaces
                                    if (customerAddress.AddressLine != null)
                                    {
                                        // Null or empty lines are dropped and the rest are trimmed
                                        // and joined with one space. For example, {" 1 Main St ",
                                        // "", "Apt 2"} gives "1 Main St Apt 2".
                                        List<string> addressLines = new List<string>(customerAddress.AddressLine);
                                        customerInformation.Address = string.Join(" ", addressLines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }

                                    //PostalCode
                                    if (!string.IsNullOrEmpty(customerAddress.PostalCode))
                                        customerInformation.PostalCode = !string.IsNullOrEmpty(customerAddress.PostalCode) ? customerAddress.PostalCode.Trim() : string.Empty;

                                    // City "Madrid" with StateProv Value "Madrid" and StateCode
                                    // "MD" gives Location "Madrid Madrid MD". State is built code
                                    // first ("MD Madrid") and only when a StateCode exists.
                                    if (!string.IsNullOrEmpty(customerAddress.CityName) || customerAddress.StateProv != null)
                                    {
                                        //Location tag in nh3 is in format : CityName StateProv.Value StateProv.StateCode
                                        List<string> location = new List<string>();

                                        // CityName may be null here. The empty-entry filter below
                                        // removes it before joining.
                                        location.Add(customerAddress.CityName);
                                        if (customerAddress.StateProv != null)
                                            location.Add(string.Join(" ", new string[] { customerAddress.StateProv.Value, customerAddress.StateProv.StateCode }));

                                        // string.Join treats a null Value as empty, and the trim
                                        // then drops the leading space. A state with only code
                                        // "MD" therefore contributes just "MD".
                                        customerInformation.Location = string.Join(" ", location.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }

                                    //State tag in nh3 is in format : StateProv.StateCode StateProv.Value
                                    if (customerAddress.StateProv != null && !string.IsNullOrEmpty(customerAddress.StateProv.StateCode))
                                        customerInformation.State = customerAddress.StateProv.StateCode + " " + customerAddress.StateProv.Value;

                                    //Country
                                    if (customerAddress.CountryName != null)
                                    {
                                        //the Value gives the country name; the Code gives the country code
                                        customerInformation.ChannelCountryCode = customerAddress.CountryName.Value;

                                        // The country name goes to ChannelCountryCode and the
                                        // upper-cased code goes to NhCountryCode. For example,
                                        // Value "Spain" with Code "es" gives "Spain" and "ES". The
                                        // company builders below handle this differently.
                                        customerInformation.NhCountryCode = !string.IsNullOrEmpty(customerAddress.CountryName.Code) ? customerAddress.CountryName.Code.ToUpper() : string.Empty;
                                    }
                                }

                                //Adding guest document information
                                if (profile.Profile.Customer.Document != null && profile.Profile.Customer.Document.Any())
                                {
                                    //The document is added like this one
                                    // Document : {
                                    //      ChannelDocumentType : "Passport",
                                    //      DocumentNumber :"...",
                                    //      EmissionDate : ...,
                                    //      ValidationDate : ...,
                                    //      EmissionCountry : "..."

                                    customerInformation.Document = new DocumentInformation();

                                    // Only the first document is used. The guest's nationality
                                    // also comes from that document's holder nationality.
                                    customerInformation.Document.ChannelDocumentType = profile.Profile.Customer.Document[0].DocType;
                                    customerInformation.Document.DocumentNumber = profile.Profile.Customer.Document[0].DocID;
                                    customerInformation.ChannelNationalityCountryCode = profile.Profile.Customer.Document[0].DocHolderNationality;

                                    // XmlSerializer sets the Specified flags only when the element
                                    // was present. An absent date therefore leaves the record's
                                    // default value untouched.
                                    if (profile.Profile.Customer.Document[0].EffectiveDateSpecified)
                                        customerInformation.Document.EmissionDate = profile.Profile.Customer.Document[0].EffectiveDate;

                                    if(profile.Profile.Customer.Document[0].ExpireDateSpecified)
                                        customerInformation.Document.ValidationDate = profile.Profile.Customer.Document[0].ExpireDate;

                                    customerInformation.Document.ChannelEmissionCountryCode = profile.Profile.Customer.Document[0].DocIssueCountry;
                                    customerInformation.Document.EmissionLocal = profile.Profile.Customer.Document[0].DocIssueLocation;
                                }
                            }

                            // Every loyalty entry is prefixed with a space, so two entries give "
                            // A B" with a leading space.
                            if (profile.Profile.Customer.CustLoyalty != null)
                            {
                                foreach (CustomerTypeCustLoyalty loyalty in profile.Profile.Customer.CustLoyalty)
                                    loyaltyInfo += " " + GetLoyaltyInfo(loyalty);
                            }

                            // PrimaryIndicator is copied only when the message actually carried
                            // it.
                            if (resGuest.PrimaryIndicatorSpecified)
                                customerInformation.PrimaryIndicator = resGuest.PrimaryIndicator;

                            // This runs after all copying. A guest missing either name part is
                            // discarded as a whole and the error is reported. Related travelers
                            // and loyalty text gathered so far are kept.
                            if (string.IsNullOrEmpty(customerInformation.GuestName) || (string.IsNullOrEmpty(customerInformation.GuestLastName)))
                            {
                                guestError = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                customerInformation = null;
                            }
                        }
                    }
                }
            }

            //RelatedTravelerPersonName
            if (resRelatedTraveler.Any() && customerInformation != null)
            {
                // Related travelers are attached only when a valid primary customer survived. They
                // are used both as comment text and as name-only guest records.
                relatedTravelerInfo = GetRelatedTravelerInfo(resRelatedTraveler);

                customerInformation.RelatedTravelerAsGuestsList = new List<CustomerInformation>();

                foreach (RelatedTravelerType r in resRelatedTraveler)
                {
                    CustomerInformation rtci = new CustomerInformation();

                    // Unlike the primary guest, given names here are joined with single spaces and
                    // no trailing space. Missing parts become null.
                    rtci.GuestName = r.PersonName != null && r.PersonName.GivenName != null ? string.Join(" ", r.PersonName.GivenName) : null;
                    rtci.GuestLastName = r.PersonName != null ? r.PersonName.Surname : null;

                    customerInformation.RelatedTravelerAsGuestsList.Add(rtci);
                }
            }

            if (customerInformation != null)
            {
                // Document may be null when the customer had no documents or no Address
                // collection.
                guestDocumentInfo = GetGuestDocumentInformationAsComments(customerInformation.Document);

                // When PrimaryIndicatorSpecified is false, this reads the bool default, false, so
                // the guest is treated as non-primary below.
                var primaryIndicator = resGuest.PrimaryIndicator;

                // The comment is skipped only for a primary guest with no transport, loyalty,
                // billing or other extra text and no related travelers. Document text alone never
                // triggers the comment. A non-primary guest always gets one, e.g. "(Ana  Garcia )
                // ".
                if (!(primaryIndicator && string.IsNullOrEmpty(transInfo) && string.IsNullOrEmpty(loyaltyInfo) && string.IsNullOrEmpty(billingAddress) &&
                     string.IsNullOrEmpty(resGuestComment) && string.IsNullOrEmpty(additionalInfo))
                        ||
                       !string.IsNullOrEmpty(relatedTravelerInfo))
                {
                    // Appends rather than replaces. Every present fragment is followed by "; ",
                    // giving e.g. "(Ana  Garcia  Arrival transport:...; ) ".
                    customerInformation.Comments += "(" + customerInformation.GuestName + " " + customerInformation.GuestLastName + " " +
                               (!string.IsNullOrEmpty(transInfo) ? transInfo + "; " : string.Empty) +
                               (!string.IsNullOrEmpty(loyaltyInfo) ? loyaltyInfo + "; " : string.Empty) +
                               (!string.IsNullOrEmpty(billingAddress) ? billingAddress + "; " : string.Empty) +
                               (!string.IsNullOrEmpty(resGuestComment) ? resGuestComment + "; " : string.Empty) +
                               (!string.IsNullOrEmpty(additionalInfo) ? additionalInfo + "; " : string.Empty) +
                               (!string.IsNullOrEmpty(relatedTravelerInfo) ? relatedTravelerInfo + "; " : string.Empty) +
                               (!string.IsNullOrEmpty(guestDocumentInfo) ? guestDocumentInfo + "; " : string.Empty) +
                               ") ";
                    
                }
            }

            // Null means either no matching customer profile or rejected guest data. Only the
            // second case sets guestError.
            return customerInformation;
        }

        /// <summary>
        /// This method will build the Travel agency group info
        /// </summary>
        /// <param name="profileInfo"></param>
        /// <param name="guestError"></param>
        /// <returns></returns>
        protected CompanyInformation BuildTravelAgencyGroupInformation(SynxisHTNGMessages.ProfilesTypeProfileInfo profileInfo, out ExternalChannel.Data.ChannelReservationInformation.EError guestError)
        {
            // The record is created up front, so a profile with no usable data still yields an
            // empty, non-null result.
            CompanyInformation companyInformation = new CompanyInformation();

            guestError = ExternalChannel.Data.ChannelReservationInformation.EError.None;

            // Any exception, such as a null profileInfo or a null Profile being dereferenced,
            // turns into a null return. guestError still reads None in that case.
            try
            {
                //Unique id
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any())
                {
                    // The first UniqueID is taken whatever its ID_Context is.
                    // BuildCompanyInformation instead selects IDs by context.
                    UniqueID_Type uniqueId = profileInfo.UniqueID.First();

                    companyInformation.Code = uniqueId.ID;
                    companyInformation.CodeContext = uniqueId.ID_Context;
                }

                //Name
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.CompanyName != null && profileInfo.Profile.CompanyInfo.CompanyName.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    // Takes the first non-empty company name. Later names are ignored.
                    CompanyNameType companyName = profileInfo.Profile.CompanyInfo.CompanyName.First(x => !string.IsNullOrEmpty(x.Value));
                    companyInformation.Name = companyName.Value;
                }

                //Telephone
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1"))
                    companyInformation.Telephone = profileInfo.Profile.CompanyInfo.TelephoneInfo.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1").PhoneNumber;

                //Email
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.Email != null && profileInfo.Profile.CompanyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    // All non-empty emails are trimmed and joined with ";". For example, " a@x "
                    // and "b@y" give "a@x;b@y".
                    companyInformation.Email = string.Join(";", profileInfo.Profile.CompanyInfo.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }

                //Address
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo.Any())
                {
                    // Only the first AddressInfo entry is read, whatever its type.
                    CompanyInfoTypeAddressInfo billingAddressInfo = profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault();

                    if (billingAddressInfo != null)
                    {
                        if (billingAddressInfo.AddressLine != null)
                        {
                            List<string> addressLines = new List<string>(billingAddressInfo.AddressLine);
                            // Same rule as the guest address: drop empty lines, trim the rest and
                            // join with single spaces.
                            companyInformation.Address = string.Join(" ", addressLines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }

                        //City
                        companyInformation.City = !string.IsNullOrEmpty(billingAddressInfo.CityName) ?
                                billingAddressInfo.CityName.Trim() : null;

                        //PostalCode
                        companyInformation.PostalCode = !string.IsNullOrEmpty(billingAddressInfo.PostalCode) ?
                                billingAddressInfo.PostalCode.Trim() : null;

                        // State holds only the trimmed state code. The state name is not used
                        // here, unlike the guest's "code name" format.
                        if (billingAddressInfo.StateProv != null)
                            companyInformation.State = !string.IsNullOrEmpty(billingAddressInfo.StateProv.StateCode) ?
                                    billingAddressInfo.StateProv.StateCode.Trim() : null;

                        if (billingAddressInfo.CountryName != null)
                        {
                            //several cases are handled here:
                            //CountryName can have only code
                            //only value, no code 
                            if (!string.IsNullOrEmpty(billingAddressInfo.CountryName.Code))
                            {
                                companyInformation.ChannelCountryCode = billingAddressInfo.CountryName.Code;
                                companyInformation.NhCountryCode = billingAddressInfo.CountryName.Code;
                            }
                            else
                            {
                                companyInformation.ChannelCountryCode = billingAddressInfo.CountryName.Value;
                                companyInformation.NhCountryCode = billingAddressInfo.CountryName.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The caller gets null with guestError None, so a failure here is signalled only
                // by the null.
                companyInformation = null;
            }

            return companyInformation;
        }


        /// <summary>
        /// This method will build the company information
        /// </summary>
        /// <param name="profileInfo"></param>
        /// <param name="guestError"></param>
        /// <returns></returns>
        protected CompanyInformation BuildCompanyInformation(SynxisHTNGMessages.ProfilesTypeProfileInfo profileInfo, out ExternalChannel.Data.ChannelReservationInformation.EError guestError)
        {
            CompanyInformation companyInformation = new CompanyInformation();

            guestError = ExternalChannel.Data.ChannelReservationInformation.EError.None;

            try
            {
                //Unique id
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any())
                {
                    // The ID whose context is exactly "pms" becomes PMSCode. The comparison is
                    // case-sensitive, so "PMS" does not match.
                    UniqueID_Type uniqueId = profileInfo.UniqueID.FirstOrDefault(x => x.ID_Context == "pms");

                    if (uniqueId != null)
                        companyInformation.PMSCode = uniqueId.ID;

                    // The "crs" ID fills Code and CodeContext. When no entry has that context they
                    // stay unset, even if other IDs exist.
                    uniqueId = profileInfo.UniqueID.FirstOrDefault(x => x.ID_Context == "crs");

                    if (uniqueId != null)
                    {
                        companyInformation.Code = uniqueId.ID;
                        companyInformation.CodeContext = uniqueId.ID_Context;
                    }
                }

                //Name
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.CompanyName != null && profileInfo.Profile.CompanyInfo.CompanyName.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    // Takes the first non-empty company name, as the agency builder does.
                    CompanyNameType companyName = profileInfo.Profile.CompanyInfo.CompanyName.First(x => !string.IsNullOrEmpty(x.Value));
                    companyInformation.Name = companyName.Value;
                }

                //Telephone
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1"))
                    companyInformation.Telephone = profileInfo.Profile.CompanyInfo.TelephoneInfo.First(x => !string.IsNullOrEmpty(x.PhoneNumber) && !string.IsNullOrEmpty(x.PhoneTechType) && x.PhoneTechType == "1").PhoneNumber;

                //Email
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.Email != null && profileInfo.Profile.CompanyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value)))
                {
                    // All non-empty trimmed emails are joined with ";".
                    companyInformation.Email = string.Join(";", profileInfo.Profile.CompanyInfo.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                }

                //Address
                if (profileInfo.Profile.CompanyInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo.Any())
                {
                    // Only the first AddressInfo entry is used.
                    CompanyInfoTypeAddressInfo addressInfo = profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault();

                    if (addressInfo != null)
                    {
                        if (addressInfo.AddressLine != null)
                        {
                            List<string> addressLines = new List<string>(addressInfo.AddressLine);
                            // Empty address lines are dropped and the rest are trimmed and joined
                            // with single spaces.
                            companyInformation.Address = string.Join(" ", addressLines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        }

                        //City
                        companyInformation.City = !string.IsNullOrEmpty(addressInfo.CityName) ?
                                addressInfo.CityName.Trim() : null;

                        //PostalCode
                        companyInformation.PostalCode = !string.IsNullOrEmpty(addressInfo.PostalCode) ?
                                addressInfo.PostalCode.Trim() : null;

                        // State keeps only the trimmed state code.
                        if (addressInfo.StateProv != null)
                            companyInformation.State = !string.IsNullOrEmpty(addressInfo.StateProv.StateCode) ?
                                    addressInfo.StateProv.StateCode.Trim() : null;

                        if (addressInfo.CountryName != null)
                        {
                            //several cases are handled here:
                            //CountryName can have only code
                            //only value, no code 
                            if (!string.IsNullOrEmpty(addressInfo.CountryName.Code))
                            {
                                companyInformation.ChannelCountryCode = addressInfo.CountryName.Code;
                                companyInformation.NhCountryCode = addressInfo.CountryName.Code;
                            }
                            else
                            {
                                companyInformation.ChannelCountryCode = addressInfo.CountryName.Value;
                                companyInformation.NhCountryCode = addressInfo.CountryName.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An exception while reading the profile yields null, while guestError stays None.
                companyInformation = null;
            }

            // This is either the filled record, possibly mostly empty, or null after an exception.
            return companyInformation;
        }
        #endregion
    }
}
