/*
 * Turns one customer record into a reservation guest object with a single profile holding the
 * guest's name and, when present, name prefix, gender, address, phones and email. Optional parts
 * are added only when their source fields have text, and most copied values are trimmed.
 */
using WSHTML5Support.Models;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        protected ResGuestType GetHTML5ReservationGuest(CustomerInformation reservationGuest, bool primaryCustomer)
        {
            ResGuestType html5ResGuest = new ResGuestType();
            // The guest reference is set to "1" on every call, whatever the value of
            // primaryCustomer.
            html5ResGuest.ResGuestRPH = "1";
            // The Specified flag must be true for PrimaryIndicator to count as set, including when
            // it is false.
            html5ResGuest.PrimaryIndicatorSpecified = true;
            html5ResGuest.PrimaryIndicator = primaryCustomer;

            // Exactly one profile is built. It is filled in below and turned into an array at the
            // end.
            var profiles = new List<ProfilesTypeProfileInfo>();
            var profile = new ProfilesTypeProfileInfo();
            profiles.Add(profile);

            profile.Profile = new ProfileType();
            profile.Profile.ProfileType1 = "1";
            profile.Profile.ShareAllMarketInd = YesNoType.Item1;
            profile.Profile.Customer = new CustomerType();
            profile.Profile.Customer.PersonName = new[] {
                new PersonNameType
                {
                    // Each name part falls back to the other, so one blank part is filled by its
                    // partner. For example, GuestName "  " and GuestLastName "Smith" give
                    // GivenName "Smith" and Surname "Smith".
                    GivenName = new[] { !string.IsNullOrEmpty(reservationGuest.GuestName.Trim()) ? reservationGuest.GuestName.Trim() : reservationGuest.GuestLastName.Trim() },
                    Surname = !string.IsNullOrEmpty(reservationGuest.GuestLastName.Trim()) ? reservationGuest.GuestLastName.Trim() : reservationGuest.GuestName.Trim()
                }
            };
            if (!string.IsNullOrEmpty(reservationGuest.NhNamePrefix))
            {
                profile.Profile.Customer.PersonName[0].NamePrefix = new[] { reservationGuest.NhNamePrefix.Trim() };
            }
            // When Gender is Undefined, both GenderSpecified and Gender are left unset.
            if (reservationGuest.Gender != eGender.Undefined)
            {
                profile.Profile.Customer.GenderSpecified = true;
                switch (reservationGuest.Gender)
                {
                    case eGender.Female:
                        profile.Profile.Customer.Gender = DocumentTypeGender.Item1;
                        break;
                    case eGender.Male:
                        profile.Profile.Customer.Gender = DocumentTypeGender.Item0;
                        break;
                }
            }
            // The address block is created when any one of the five address fields has text.
            // Fields that are missing are written as empty strings, not left null.
            if (!string.IsNullOrEmpty(reservationGuest.Address) || !string.IsNullOrEmpty(reservationGuest.PostalCode) || !string.IsNullOrEmpty(reservationGuest.Location) || !string.IsNullOrEmpty(reservationGuest.NhCountryCode) || !string.IsNullOrEmpty(reservationGuest.State))
            {
                profile.Profile.Customer.Address = new[] {
                    new CustomerTypeAddress
                    {
                        AddressLine = new[] { !string.IsNullOrEmpty(reservationGuest.Address) ? reservationGuest.Address.Trim() : string.Empty },
                        PostalCode = !string.IsNullOrEmpty(reservationGuest.PostalCode) ? reservationGuest.PostalCode.Trim() : string.Empty,
                        CountryName = new CountryNameType { Code = string.IsNullOrEmpty(reservationGuest.NhCountryCode) ? "N/A" : reservationGuest.NhCountryCode.Trim(), Value = (reservationGuest.NhCountryCode ?? string.Empty).Trim() },
                        StateProv = new StateProvType { Value = !string.IsNullOrEmpty(reservationGuest.State) ? reservationGuest.State.Trim() : string.Empty},
                        CityName = !string.IsNullOrEmpty(reservationGuest.Location) ? reservationGuest.Location.Trim() : string.Empty
                    }
                };
            }
            // The landline is added before the cell phone. Each uses its own PhoneTechType value.
            var telephones = new List<CustomerTypeTelephone>();
            if (!string.IsNullOrEmpty(reservationGuest.Telephone)) 
                telephones.Add(new CustomerTypeTelephone { PhoneNumber = reservationGuest.Telephone.Trim(), PhoneTechType = "1"});
            if (!string.IsNullOrEmpty(reservationGuest.CellPhone)) 
                telephones.Add(new CustomerTypeTelephone { PhoneNumber = reservationGuest.CellPhone.Trim(), PhoneTechType = "5"});
            // The Telephone array is left null, not set to an empty array, when neither number is
            // given.
            if (telephones.Count > 0) profile.Profile.Customer.Telephone = telephones.ToArray();
            if (!string.IsNullOrEmpty(reservationGuest.Email)) profile.Profile.Customer.Email = new[] { new CustomerTypeEmail { Value = reservationGuest.Email.Trim() } };
            html5ResGuest.Profiles = profiles.ToArray();
            return html5ResGuest;
        }
    }
}
