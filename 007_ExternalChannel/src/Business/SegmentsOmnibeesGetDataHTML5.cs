namespace ExternalChannel.Business
{
	/// <summary>
	/// Carga de datos para mapear un segmento
	/// </summary>
	public class SegmentsOmnibeesGetDataHTML5 : SegmentsOmnibeesGetData
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SegmentsOmnibeesGetDataHTML5()
		{
		}

		/// <summary>
		/// Carga los datos del servicio HTML5 que se utilizaran en la pantalla
		/// </summary>
		public override void LoadPMSData()
		{
			// The HTML5 variant differs only in reading hotel data from the browser-based service.
			LoadHTML5Data();
		}
	}
}
