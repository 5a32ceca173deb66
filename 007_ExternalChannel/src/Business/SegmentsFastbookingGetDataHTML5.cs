namespace ExternalChannel.Business
{
	/// <summary>
	/// Carga de datos para mapear un segmento
	/// </summary>
	public class SegmentsFastbookingGetDataHTML5 : SegmentsFastbookingGetData
	{
		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="fastbookingExportType"></param>
        public SegmentsFastbookingGetDataHTML5(ExternalChannelsCommon.EFastbookingExportType fastbookingExportType)
            : base(fastbookingExportType)
		{
		}

        /// <summary>
        /// Carga los datos del servicio HTML5 que se utilizaran en la pantalla
        /// </summary>
        public override void LoadPMSData()
        {
            // The HTML5 variant only changes where hotel data is read; the export type still goes
            // to the base constructor.
            LoadHTML5Data();
        }
    }
}
