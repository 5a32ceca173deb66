/*
 * Channel types with a numeric code, a name and three flags for the operations a channel supports:
 * reservations, data export and classifier export. GetByOperation queries TWNH_ECHN, filtering
 * only on the flags passed as non-null, and orders the results by name.
 */
using System.Collections.Generic;
using System.Linq;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    public class ChannelType : BaseObject
    {
        public decimal Code
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public bool Reservations
        {
            get;
            set;
        }
        public bool ExportData
        {
            get;
            set;
        }
        public bool ExportClassifiers
        {
            get;
            set;
        }
    }

    public class ChannelTypeCollection : MainCollection<ChannelType>
    {
        public ChannelTypeCollection(Context context)
            : base(context)
        {
        }

        public ChannelType[] GetByOperation(bool? reservations, bool? exportData, bool? exportClassifiers)
        {
            List<ChannelType> l = new List<ChannelType>();
            string WSELECT = @"SELECT ECHN_CODE, ECHN_NAME, ECHN_RESE, ECHN_EXPO, ECHN_CEXP 
FROM TWNH_ECHN ";
            ParameterCollection wherePars = new ParameterCollection();
            // Each non-null argument adds a filter on its column, while null leaves that flag
            // unfiltered. For example, (true, null, null) filters on ECHN_RESE alone.
            if (reservations.HasValue)
                wherePars.Add("ECHN_RESE", reservations.Value);
            if (exportData.HasValue)
                wherePars.Add("ECHN_EXPO", exportData.Value);
            if (exportClassifiers.HasValue)
                wherePars.Add("ECHN_CEXP", exportClassifiers.Value);
            // With no flags given, the WHERE clause is left out and the parameters are passed as
            // null, so every channel type is returned.
            if (wherePars.Count > 0)
                WSELECT += " WHERE " + wherePars.GetParFilter(false);
            else
                wherePars = null;
            WSELECT += " order by echn_name";
            foreach (ChannelType i in this.Session.Browse<ChannelType>(WSELECT, wherePars))
            {
                l.Add(i);
            }
            // No matching rows gives null, not an empty array.
            return (l.Count > 0 ? l.ToArray() : null);
        }
    }
}
