using ExternalChannel.Data;
using System;

namespace ExternalChannel.Business.SynxisHTNG
{
  /// <summary>
  /// Generador de XML de reservas  SynxisHTNG para SynXis cloud
  /// </summary>
  public class CHN_SynxisHTNGExportDataCloud : CHN_SynxisHTNGExportData
  {
     #region Constructor
    public CHN_SynxisHTNGExportDataCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
      : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
    {
    }
    #endregion
    #region Métodos protegidos 
    #region ParticularGetGuestCount(PMSData pmsData) 
    /// <summary>
    /// Retorna la cantidad de huéspedes que van a viajar con esta habitación
    /// </summary>
    /// <param name="pmsData"></param>
    protected override object ParticularGetGuestCount(PMSData pmsData)
    {
      // Guest counts for this variant come from the cloud-edition helper in the base class. Keep
      // it paired with FindCloudDataToExport, so the counting matches where the data was read
      // from.
      return ParticularGetGuestCountCloudByPricePersonsRequirements(pmsData);
    }

    #endregion

    #region Particular FindPMSDataToExport
    /// <summary>
    /// This overrides where the base export loads its reservation data. This variant reads only
    /// from the cloud edition.
    /// </summary>
    protected override void FindPMSDataToExport()
    {
      FindCloudDataToExport();
    }
    #endregion
    #endregion

  }

  /// <summary>
  /// Generador de XML de reservas  SynxisHTNG para para SynXis HTML5
  /// </summary>
  public class CHN_SynxisHTNGExportDataHTML5 : CHN_SynxisHTNGExportData
  {
    #region Constructor
    public CHN_SynxisHTNGExportDataHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
      : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
    {
    }
    #endregion

    #region Métodos protegidos 
    #region ParticularGetGuestCount(PMSData pmsData) 
    /// <summary>
    /// Retorna la cantidad de huéspedes que van a viajar con esta habitación
    /// </summary>
    /// <param name="pmsData"></param>
    protected override object ParticularGetGuestCount(PMSData pmsData)
    {
      // Uses the HTML5-edition counting helper. It must stay paired with FindHTML5DataToExport,
      // because mixing the editions would count guests against data from the other source.
      return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
    }
#endregion

    #region Particular FindPMSDataToExport
    protected override void FindPMSDataToExport()
    {
      FindHTML5DataToExport();
    }
    #endregion
    #endregion
  }

  /// <summary>
  /// Guest counts for one room, split by type. Adults and children each have a separate free count,
  /// and babies have a single count.
  /// </summary>
  public class PaxTypeCount
  {
    #region Propiedades
    public int NumAdults { get; set; }
    public int NumAdultsFree { get; set; }
    public int NumChilds { get; set; }
    public int NumChildsFree { get; set; }
    public int NumBabies { get; set; }
    #endregion
  }
}
