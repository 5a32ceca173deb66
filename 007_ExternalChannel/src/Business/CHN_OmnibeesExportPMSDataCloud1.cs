/*
 * Cloud variant of the data export: it keeps the inherited export flow but uses the cloud lookup
 * of PMS data and counts guests from price person requirements.
 */
using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
	public class CHN_OmnibeesExportPMSDataCloud1 : CHN_OmnibeesExportPMSData1
	{

		public CHN_OmnibeesExportPMSDataCloud1(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest,
												string lblVersion, string version) :
			base(hotel, dateTimeNow, exportRequest, lblVersion, version)
		{
		}

		/// <summary>
		/// Redirects the inherited data lookup to the cloud-specific search.
		/// </summary>
		protected override void FindPMSDataToExport()
		{
			FindCloudDataToExport();
		}

		protected override object ParticularGetGuestCount(PMSData pmsData)
		{
			return ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
		}
	}
}
