namespace ExternalChannel.Business
{
  /// <summary>
  /// Información del mapeo PMS
  /// </summary>
  public class PMSMappingInfo
  {
    /// <summary>
    /// Codigo de la entidad
    /// </summary>
    public string PMSEntityCode { get; set; }
    /// <summary>
    /// Nombre de la entidad
    /// </summary>
    public string PMSEntityName { get; set; }
    /// <summary>
    /// Agencia
    /// </summary>
    public string PMSAgencyCode { get; set; }
    /// <summary>
    /// Nombre de la agencia
    /// </summary>
    public string PMSAgencyName { get; set; }
    /// <summary>
    /// Codigo de la operadora
    /// </summary>
    public string PMSOperatorCode { get; set; }
    /// <summary>
    /// Nombre de la operadora
    /// </summary>
    public string PMSOperatorName { get; set; }
    /// <summary>
    /// Código de cupo
    /// </summary>
    public string PMSAllotmentCode { get; set; }
    /// <summary>
    /// Nombre del cupo
    /// </summary>
    public string PMSAllotmentName { get; set; }
    /// <summary>
    /// Código de la proyección
    /// </summary>
    public string PMSVirtualAvailabilityProjectionCode { get; set; }
    /// <summary>
    /// Nombre de la proyección
    /// </summary>
    public string PMSVirtualAvailabilityProjectionName { get; set; }
    /// <summary>
    /// Codigo de mapeo de tipo de habitación
    /// </summary>
    public string PMSRoomTypeCode { get; set; }
    /// <summary>
    /// Nombre del tipo de habitación
    /// </summary>
    public string PMSRoomTypeName { get; set; }
    /// <summary>
    /// Codigo de la tarifa
    /// </summary>
    public string PMSPriceRateCode { get; set; }
    /// <summary>
    /// Nombre de la tarifa
    /// </summary>
    public string PMSPriceRateName { get; set; }
    /// <summary>
    /// Código de paquete
    /// </summary>
    public string PMSPackageCode { get; set; }
    /// <summary>
    /// Nombre del paquete
    /// </summary>
    public string PMSPackageName { get; set; }
    /// <summary>
    /// Código de la moneda
    /// </summary>
    public string PMSCurrencyCode { get; set; }
    /// <summary>
    /// Nombre de la moneda
    /// </summary>
    public string PMSCurrencyName { get; set; }
    /// <summary>
    /// Indica si el PMS tiene incluido impuestos
    /// </summary>
    public bool PMSTaxIncluded { get; set; }
    /// <summary>
    /// Indica si el PMS tiene fijado los impuestos
    /// </summary>
    public bool PMSFixedTaxIncluded { get; set; }
    /// <summary>
    /// Código de tipo de pensión
    /// </summary>
    public string PMSRatePlanCode { get; set; }
  }
}
