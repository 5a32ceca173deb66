#region Using
using System;
using System.Collections.Generic;
using ExternalChannel.Business.Common;
using ExternalChannel.Business.Log;
using ExternalChannel.Data;
using ExternalChannel.Business.NewCentralService;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;

#region API Models
using ExternalChannel.Models.NewCentralsApiModels.Classifiers;
using ExternalChannel.Models.NewCentralsApiModels.HighLights;
using ExternalChannel.Models.NewCentralsApiModels.Rooms;
#endregion

#endregion

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// Variant of the classifiers export that takes its data from the cloud back end; all other
    /// behaviour comes from the base class.
    /// </summary>
    public class CHN_SynXisHTNGClassifiersExportCloud : CHN_SynXisHTNGClassifiersExport
    {
        #region Constructeurs
        public CHN_SynXisHTNGClassifiersExportCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "") : base(hotel, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Surcharges
        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            // The out parameter must be assigned before returning; the call below overwrites it
            // with the real result.
            error = EErrorGlobal.None;
            return GetClassifiersCloud(classifierTypeList, out error);
        }
        #endregion
    }

    /// <summary>
    /// Variant that takes its data from the web back end; it differs from the cloud variant only in
    /// which base fetch method it calls.
    /// </summary>
    public class CHN_SynXisHTNGClassifiersExportHTML5 : CHN_SynXisHTNGClassifiersExport
    {
        #region Constructeurs
        public CHN_SynXisHTNGClassifiersExportHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "") : base(hotel, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Surcharges
        public override Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            // Same pattern as the cloud variant: the fetch below sets the final error value.
            error = EErrorGlobal.None;
            return GetClassifiersHTML5(classifierTypeList, out error);
        }
        #endregion
    }
}
