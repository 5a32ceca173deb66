/*
 * Plain holders for untyped lists shown alongside activity data: the base carries a group name
 * with group and hotel lists, and the derived class adds booking, export and classifier channel
 * type lists.
 */
using System.Collections;
using System.Collections.Generic;
using ExternalChannelsCommon;
using WebBusiness.Bussines;


namespace WebBusiness.Objects
{
    public class ActivityExtraListsBase
    {
        public string GroupName { get; set; }

        public IEnumerable GroupList { get; set; }
        public IEnumerable HotelsList { get; set; }
    }

    public class ActivityExtraLists : ActivityExtraListsBase
    {
        public IEnumerable BookingChannelTypesList { get; set; }
        public IEnumerable ExportChannelTypesList { get; set; }
        public IEnumerable ClassifiersChannelTypesList { get; set; }
    }
}
