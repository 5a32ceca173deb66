using System;

namespace ExternalChannel.Business
{
  /// <summary>
  /// A dated export period, identified by a code or id.
  /// </summary>
  public class ExportPeriodDefinition
  {
    /// <summary>
    /// Desde fecha
    /// </summary>
    public DateTime FromDate { get; set; }
    /// <summary>
    /// Hasta fecha
    /// </summary>
    public DateTime ToDate { get; set; }
    /// <summary>
    /// Codigo o id del periodo
    /// </summary>
    public string PeriodID { get; set; }
  }
}
