/*
 * Configuration object with a nullable LogExportDays count, and its Session-bound collection,
 * which adds nothing to BaseCollection.
 */
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
	public class ChannelLogsConfiguration : BaseObject
	{
		public int? LogExportDays
		{
			get;
			set;
		}
	}

	public class ChannelLogsConfigurationCollection : BaseCollection<ChannelLogsConfiguration>
	{
		public ChannelLogsConfigurationCollection(Session session)
			: base(session)
		{
		}
	}
}
