/*
 * Clone returns a new OmnibeesPMSInfo filled by the inherited CopyData, keeping the derived type.
 */
using System.Xml.Serialization;

namespace ExternalChannel.Business
{
  public class OmnibeesPMSInfo: ExportPMSInfo
  {
		public override ExportPMSInfo Clone()
		{
			OmnibeesPMSInfo retPMSInfo = new OmnibeesPMSInfo();
			CopyData(retPMSInfo);
			return retPMSInfo;
		}
  }
}
