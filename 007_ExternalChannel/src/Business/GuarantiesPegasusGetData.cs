using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
	/// <summary>
	/// The guaranties pegasus get data.
	/// </summary>
	public class GuarantiesPegasusGetData : GuarantiesGetData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GuarantiesPegasusGetData"/> class.
		/// </summary>
		public GuarantiesPegasusGetData() : base()
		{
		}

		/// <summary>
		/// Method for load channel data
		/// </summary>
		public override void LoadChannelData() {

			// Must be loaded before the base call, which only converts an already loaded list into
			// drop-down entries.
			this.guarantiesList = GenericChannelGuaranty.GetAllByChannelType(this.ChannelType);

			base.LoadChannelData();
		}

	}

}
