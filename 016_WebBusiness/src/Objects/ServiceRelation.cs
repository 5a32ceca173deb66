/*
 * Maps a PMS section and service to a channel service code for one hotel channel. The PMS account
 * type is kept as a one-character string and exposed as a nullable enum. Sequences for the
 * section, service and channel dropdowns travel with the object, and ServiceRelationCollection
 * loads relations by HotelChannelId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExternalChannelsCommon;
using BririRo;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Derives from BaseObject. All members except PMSAccountType are auto-properties.
    /// </summary>
    public class ServiceRelation : BaseObject
    {
        /// <summary>
        /// ServiceRelationCollection filters on this property by its name, so renaming it breaks
        /// LoadFromHotelChannel.
        /// </summary>
        public Guid HotelChannelId { get; set; }
        public string PMSSectionCode { get; set; }
        public string PMSSectionName { get; set; }
        public string PMSServiceCode { get; set; }
        public string PMSServiceName { get; set; }
        public string PMSRatePlanCode { get; set; }
        public bool PMSDaily { get; set; }
        public string PMSDistributeAsRatePlanCode { get; set; }
        /// <summary>
        /// The stored form of PMSAccountType: null or a string whose first character is the enum
        /// value.
        /// </summary>
        public string PMSAccountTypeDB { get; set; }

        #region PMSAccountType
        /// <summary>
        /// The getter casts the first character of PMSAccountTypeDB to EAccountType. An enum member
        /// with underlying value 65 reads back from "A", and "AB" also reads as 'A'. An empty
        /// string fails on index 0. The setter writes null for null, otherwise the one-character
        /// string of the value cast to char.
        /// </summary>
        public EAccountType? PMSAccountType
        {
            get
            {
                return PMSAccountTypeDB != null ? (EAccountType?)PMSAccountTypeDB[0] : null;
            }
            set
            {
                PMSAccountTypeDB = value == null ? null : ((char)value).ToString();
            }
        }
        #endregion
        public string ChannelServiceCode { get; set; }
        public string ChannelServiceName { get; set; }
        /// <summary>
        /// Untyped sequences for the dropdown lists. PMSServicesList is instead a typed PMSService
        /// array.
        /// </summary>
        public IEnumerable PMSSectionsList { get; set; }
        public IEnumerable PMSServicesBySectionList { get; set; }
        public PMSService[] PMSServicesList { get; set; }
        public IEnumerable ChannelServicesList { get; set; }
    }
}
