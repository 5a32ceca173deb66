/*
 * Groups seven untyped IEnumerable list properties for the export request activity on top of
 * ActivityExtraListsBase. None of them is assigned in this class, so each stays null until a
 * caller sets it.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace WebBusiness.Objects
{
    public class ExportToChannelActivityExtraLists : ActivityExtraListsBase
    {
        /// <summary>
        /// Typed as non-generic IEnumerable, so any sequence, such as a list of DropDownElement,
        /// can be assigned and bound.
        /// </summary>
        public System.Collections.IEnumerable PMSRequestChannelTypesList { get; set; }

        public System.Collections.IEnumerable ExportChannelTypesList { get; set; }

        public System.Collections.IEnumerable ClassifiersChannelTypesList { get; set; }

        public System.Collections.IEnumerable RoomTypeList { get; set; }

        public System.Collections.IEnumerable EntityList { get; set; }

        public System.Collections.IEnumerable RateList { get; set; }

        public System.Collections.IEnumerable PackageList { get; set; }

        public ExportToChannelActivityExtraLists()
        {
            var lstStates = new List<ExternalChannelsCommon.DropDownElement>();
            var lstTypes = new List<ExternalChannelsCommon.DropDownElement>();
            var lstOrigenes = new List<ExternalChannelsCommon.DropDownElement>();
            var lstPackages = new List<ExternalChannelsCommon.DropDownElement>();
            var lstRatePlans = new List<ExternalChannelsCommon.DropDownElement>();
            var lstRoomTypes = new List<ExternalChannelsCommon.DropDownElement>();
        }
    }
}
