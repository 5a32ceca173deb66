using ExternalChannel.DralaTec;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
	/// <summary>
	/// The guaranties neo bookings get data cloud.
	/// </summary>
	public class GuarantiesLanteDorGetDataCloud : GuarantiesLanteDorGetData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GuarantiesLanteDorGetDataCloud"/> class.
		/// </summary>
		public GuarantiesLanteDorGetDataCloud() : base()
		{

		}

		/// <summary>
		/// Method for load pms data
		/// </summary>
		public override void LoadPMSData()
		{
			// PMS guarantee types come from the cloud edition; channel guaranties still load by
			// channel type.
			this.LoadCloudData();
		}

	}

}
