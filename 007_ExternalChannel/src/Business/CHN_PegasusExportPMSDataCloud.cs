/*
 * Builds the guest-count block of a Pegasus export for the cloud PMS using the WSCloud service
 * types, and points the data search at the cloud source. A row with export price requirements and
 * a MaxAdults value yields one adult entry for each count in its range, plus optional extra-adult
 * and extra-child entries. Any other row yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using System.Web;
using System.Web.Services;
using System.Web.Security;
using System.Web.SessionState;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Clase que implementa Data para PEGASUS Cloud PMS
    /// </summary>
    public class CHN_PegasusExportPMSDataCloud : CHN_PegasusExportPMSData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Datos del hotel</param>
        /// <param name="dateTimeNow">Fecha del proceso</param>
        /// <param name="exportRequest">Datos del request de exportacion</param>
        /// <param name="lblVersion">Tag del version</param>
        /// <param name="version">Version</param>
        public CHN_PegasusExportPMSDataCloud(HotelChannel hotel,
            DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        { }

        /// <summary>
        /// Busca los datos que se deben exportar
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            WSCloud.GuestCountType toReturn = null;
                                    
            if (pmsData.HasExportPriceRequirements)
            {
                List<WSCloud.GuestCountTypeGuestCount> gcs = new List<WSCloud.GuestCountTypeGuestCount>();
                if (pmsData.MaxAdults != null)
                {
                    // A missing minimum starts the range at one adult. i is declared outside the
                    // loop so that its final value, one past MaxAdults, can serve the extra-adult
                    // entry.
                    int minimumAdults = pmsData.MinAdults ?? 1;
                    int i;
                    for (i = minimumAdults; i <= pmsData.MaxAdults; i++)
                    {
                        gcs.Add(new WSCloud.GuestCountTypeGuestCount() { AgeQualifyingCode = adultCode, Count = i });
                    }
                    // Example: MinAdults null and MaxAdults 3 give adult counts 1, 2 and 3, and a
                    // true ExtraAdults then adds a count of 4. A true ExtraChilds adds one entry
                    // with code "8" and count 1.
                    if (pmsData.ExtraAdults != null && pmsData.ExtraAdults.Value)
                        gcs.Add(new WSCloud.GuestCountTypeGuestCount() { AgeQualifyingCode = adultCode, Count = i });
                    if (pmsData.ExtraChilds != null && pmsData.ExtraChilds.Value)
                        gcs.Add(new WSCloud.GuestCountTypeGuestCount() { AgeQualifyingCode = "8", Count = 1 });

                    // With no entries the method returns null rather than an empty array.
                    if (gcs.Any())
                    {
                        toReturn = new WSCloud.GuestCountType();
                        toReturn.GuestCount = gcs.ToArray();
                    }
                }
            }

            return toReturn;
        }
    }
}
