/*
 * Builds one company-group profile record in the cloud web service's type model from a
 * CompanyInformation object, ready for a caller to send. The single method fills a unique ID, the
 * profile type and a CompanyInfo block with telephone, email, address and name. Optional parts are
 * added only when their source strings are non-empty.
 */
using System;

using ExternalChannel.Data;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        #region methods

        /// <summary>
        /// The uniqueIDType and profileType arguments are copied through unchanged.
        /// companyInformation must not be null, since its properties are read without a check.
        /// </summary>
        protected WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo BuildCompanyGroupProfileInfo(string uniqueIDType, string profileType, CompanyInformation companyInformation)
        {
            WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo _profileInfo = new WSCloud.ArrayOfProfilesTypeProfileInfoProfileInfo();

            // unique ID array
            _profileInfo.UniqueID = new WSCloud.UniqueID_Type[1];
            // The company name in the unique ID is set even when it is null or empty, unlike the
            // CompanyInfo name further down, which is then skipped.
            _profileInfo.UniqueID[0] = new WSCloud.UniqueID_Type()
            {
                ID = companyInformation.Code,
                ID_Context = companyInformation.CodeContext,
                Type = uniqueIDType,
                CompanyName = new WSCloud.CompanyNameType()
                {
                    Value = companyInformation.Name
                }
            };

            // profile type
            _profileInfo.Profile = new WSCloud.ProfileType()
            {
                ProfileType1 = profileType
            };

            // company info
            _profileInfo.Profile.CompanyInfo = new WSCloud.CompanyInfoType();

            // telephone
            if (!string.IsNullOrEmpty(companyInformation.Telephone))
            {
                // FormattedIndSpecified is set to true so the serializer writes FormattedInd even
                // though its value is false. Otherwise the flag would be left out.
                _profileInfo.Profile.CompanyInfo.TelephoneInfo = new WSCloud.CompanyInfoTypeTelephoneInfo[1];
                _profileInfo.Profile.CompanyInfo.TelephoneInfo[0] = new WSCloud.CompanyInfoTypeTelephoneInfo()
                {
                    FormattedIndSpecified = true,
                    FormattedInd = false,
                    PhoneNumber = companyInformation.Telephone,
                    PhoneTechType = "1"
                };
            }

            // email
            if (!string.IsNullOrEmpty(companyInformation.Email))
            {
                _profileInfo.Profile.CompanyInfo.Email = new WSCloud.CompanyInfoTypeEmail[1];
                _profileInfo.Profile.CompanyInfo.Email[0] = new WSCloud.CompanyInfoTypeEmail()
                {
                    Value = companyInformation.Email
                };
            }

            // address info
            _profileInfo.Profile.CompanyInfo.AddressInfo = new WSCloud.CompanyInfoTypeAddressInfo[1];
            // The address entry is always created, even when city, postal code and country code
            // are all null. Only the street line below is optional.
            _profileInfo.Profile.CompanyInfo.AddressInfo[0] = new WSCloud.CompanyInfoTypeAddressInfo()
            {
                Type = "2",
                CityName = companyInformation.City,
                PostalCode = companyInformation.PostalCode,
                CountryName = new WSCloud.CountryNameType()
                {
                    Code = companyInformation.ChannelCountryCode
                }
            };
            // When there is no address text, AddressLine stays null rather than becoming an empty
            // array.
            if (!string.IsNullOrEmpty(companyInformation.Address))
            {
                _profileInfo.Profile.CompanyInfo.AddressInfo[0].AddressLine = new string[1];
                _profileInfo.Profile.CompanyInfo.AddressInfo[0].AddressLine[0] = companyInformation.Address;
            }

            // company name
            if (!string.IsNullOrEmpty(companyInformation.Name))
            {
                _profileInfo.Profile.CompanyInfo.CompanyName = new WSCloud.CompanyNameType[1];
                _profileInfo.Profile.CompanyInfo.CompanyName[0] = new WSCloud.CompanyNameType()
                {
                    Value = companyInformation.Name
                };
            }

            // Each call returns a new object, so records built for different companies share no
            // state.
            return _profileInfo;
        }

        #endregion
    }
}
