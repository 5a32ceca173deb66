/*
 * Agency filters configured per hotel channel. AgencyFilterCollection loads the AgencyFilter rows
 * whose HotelChannelId matches the given identifier. Each filter carries a filter type and a list
 * of AgencyFilterData values that point back to it through AgencyFilterId.
 */
using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class AgencyFilterCollection : BaseCollection<AgencyFilter>
    {
        public AgencyFilterCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }

    #region AgencyFilterRelationCollection

    public class AgencyFilter : BaseObject
    {
        public Guid HotelChannelId
        {
            get;
            set;
        }

        public EAgencyFilterType AgencyFilterType
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty list, so FilterValues can be enumerated or appended to without a null
        /// check. The setter replaces the list outright, and the property returns null if null is
        /// assigned.
        /// </summary>
        private List<AgencyFilterData> _filterValues = new List<AgencyFilterData>();
        public List<AgencyFilterData> FilterValues
        {
            get
            {
                return _filterValues;
            }
            set
            {
                _filterValues = value;
            }
        }
    }

    public class AgencyFilterData : BaseObject
    {
        public Guid AgencyFilterId
        {
            get;
            set;
        }

        public string AgencyFilterValue
        {
            get;
            set;
        }

        public string AgencyFilterName
        {
            get;
            set;
        }
    }

    #endregion
}
