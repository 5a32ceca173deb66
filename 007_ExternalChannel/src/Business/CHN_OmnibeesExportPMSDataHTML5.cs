/*
 * HTML5 variant of the data export: it keeps the inherited export flow but uses the HTML5 lookup
 * of PMS data and counts guests from price person requirements.
 */
using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
	public class CHN_OmnibeesExportPMSDataHTML5 : CHN_OmnibeesExportPMSData1
	{

		public CHN_OmnibeesExportPMSDataHTML5(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest,
												string lblVersion, string version) :
			base(hotel, dateTimeNow, exportRequest, lblVersion, version)
		{
		}

		/// <summary>
		/// Redirects the inherited data lookup to the HTML5-specific search.
		/// </summary>
		protected override void FindPMSDataToExport()
		{
			FindHTML5DataToExport();
		}

		protected override object ParticularGetGuestCount(PMSData pmsData)
		{
			return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
		}
	}
}
