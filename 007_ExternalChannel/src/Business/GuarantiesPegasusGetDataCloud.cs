using ExternalChannel.DralaTec;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
	/// <summary>
	/// The guaranties pegasus get data cloud.
	/// </summary>
	public class GuarantiesPegasusGetDataCloud : GuarantiesPegasusGetData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GuarantiesPegasusGetDataCloud"/> class.
		/// </summary>
		public GuarantiesPegasusGetDataCloud() : base()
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
