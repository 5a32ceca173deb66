namespace ExternalChannel.Business
{
	/// <summary>
	/// Carga de datos para mapear un segmento
	/// </summary>
	public class SegmentsExpediaGetDataCloud : SegmentsExpediaGetData
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SegmentsExpediaGetDataCloud()
		{
		}

		/// <summary>
		/// Carga los datos del servicio de cloud que se utilizaran en la pantalla
		/// </summary>
		public override void LoadPMSData()
		{
			// The Cloud variant differs only in reading hotel data from the cloud service.
			LoadCloudData();
		}
	}
}
