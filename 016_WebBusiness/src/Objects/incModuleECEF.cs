/*
 * Entity filters configured per hotel channel. EntityFilterCollection loads the EntityFilter rows
 * whose HotelChannelId matches the given identifier. Each filter carries a filter type and a list
 * of EntityFilterData values that point back to it through EntityFilterId.
 */
using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class EntityFilterCollection : BaseCollection<EntityFilter>
    {
        public EntityFilterCollection(Session session)
            : base(session)
        {
        }

        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);
        }
    }

    #region EntityFilterRelationCollection

    public class EntityFilter : BaseObject
    {
        public Guid HotelChannelId
        {
            get;
            set;
        }

        public EEntityFilterType EntityFilterType
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty list, so FilterValues can be enumerated or appended to without a null
        /// check. The setter replaces the list outright, and the property returns null if null is
        /// assigned.
        /// </summary>
        private List<EntityFilterData> _filterValues = new List<EntityFilterData>();

        public List<EntityFilterData> FilterValues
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

    public class EntityFilterData : BaseObject
    {
        public Guid EntityFilterId
        {
            get;
            set;
        }

        public string EntityFilterValue
        {
            get;
            set;
        }

        public string EntityFilterName
        {
            get;
            set;
        }
    }

    #endregion
}
