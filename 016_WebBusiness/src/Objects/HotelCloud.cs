/*
 * Plain property bag for a hotel: identifier, code, short and full name, company, distributor and
 * country. Unlike Hotel it has no base type and no computed members, so each value is whatever the
 * caller last assigned.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    public class HotelCloud
    {
        public Guid Id
        {
            get;
            set;
        }
        public string HotelCode
        {
            get;
            set;
        }
        public string HotelShortName
        {
            get;
            set;
        }
        public string HotelName
        {
            get;
            set;
        }
        public string Company
        {
            get;
            set;
        }
        public string Distributor
        {
            get;

            set;
        }
        public string Country
        {
            get;
            set;
        }
    }
}
