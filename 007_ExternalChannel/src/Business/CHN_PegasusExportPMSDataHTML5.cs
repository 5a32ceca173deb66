/*
 * HTML5 counterpart of the cloud Pegasus data class: it searches the export data through
 * FindHTML5DataToExport and builds guest counts with the WSHTML5Support.Models types. A row yields
 * a GuestCountType only when it has export price requirements, a MaxAdults value and at least one
 * resulting entry. Otherwise null is returned.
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

namespace ExternalChannel.Business
{
    /// <summary>
    /// Clase que implementa Data para PEGASUS HTML5 PMS
    /// </summary>
    public class CHN_PegasusExportPMSDataHTML5 : CHN_PegasusExportPMSData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Datos del hotel</param>
        /// <param name="dateTimeNow">Fecha del proceso</param>
        /// <param name="exportRequest">Datos del request de exportacion</param>
        /// <param name="lblVersion">Tag del version</param>
        /// <param name="version">Version</param>
        public CHN_PegasusExportPMSDataHTML5(HotelChannel hotel,
            DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        { }

        /// <summary>
        /// Busca los datos que se deben exportar
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            WSHTML5Support.Models.GuestCountType toReturn = null;
                                    
            if (pmsData.HasExportPriceRequirements)
            {
                List<WSHTML5Support.Models.GuestCountTypeGuestCount> gcs = new List<WSHTML5Support.Models.GuestCountTypeGuestCount>();
                // The extra-adult and extra-child flags are read only inside this check, so
                // without MaxAdults they add nothing.
                if (pmsData.MaxAdults != null)
                {
                    int minimumAdults = pmsData.MinAdults ?? 1;
                    int i;
                    // The loop leaves i one past MaxAdults. When MinAdults exceeds MaxAdults, no
                    // adult entries are added and i stays at the minimum.
                    for (i = minimumAdults; i <= pmsData.MaxAdults; i++)
                    {
                        gcs.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount() { AgeQualifyingCode = adultCode, Count = i });
                    }
                    // The extra adult entry reuses that final i: MinAdults 2 and MaxAdults 4 give
                    // counts 2, 3 and 4, and then 5.
                    if (pmsData.ExtraAdults != null && pmsData.ExtraAdults.Value)
                        gcs.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount() { AgeQualifyingCode = adultCode, Count = i });
                    if (pmsData.ExtraChilds != null && pmsData.ExtraChilds.Value)
                        gcs.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount() { AgeQualifyingCode = "8", Count = 1 });

                    // The list is empty only when MinAdults exceeds MaxAdults and neither extra
                    // flag is set. Null is then returned instead of an empty array.
                    if (gcs.Any())
                    {
                        toReturn = new WSHTML5Support.Models.GuestCountType();
                        toReturn.GuestCount = gcs.ToArray();
                    }
                }
            }

            return toReturn;
        }
    }
}
