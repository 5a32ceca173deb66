namespace ExternalChannel.Business
{
	/// <summary>
	/// Carga de datos para mapear un servicio
	/// </summary>
	public class ServicesGenericGetDataHTML5 : ServicesGenericGetData
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ServicesGenericGetDataHTML5()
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
