namespace ExternalChannel.Business
{
	/// <summary>
	/// Carga de datos para mapear un segmento
	/// </summary>
	public class SegmentsFastbookingGetDataCloud : SegmentsFastbookingGetData
	{
		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="fastbookingExportType"></param>
        public SegmentsFastbookingGetDataCloud(ExternalChannelsCommon.EFastbookingExportType fastbookingExportType)
            : base(fastbookingExportType)
		{
		}

		/// <summary>
		/// Carga los datos del servicio de cloud que se utilizaran en la pantalla
		/// </summary>
		public override void LoadPMSData()
		{
			// The Cloud variant only changes where hotel data is read; the export type still goes
			// to the base constructor.
			LoadCloudData();
		}
	}
}
