using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
	/// <summary>
	/// The guaranties neo bookings get data.
	/// </summary>
	public class GuarantiesLanteDorGetData : GuarantiesGetData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GuarantiesLanteDorGetData"/> class.
		/// </summary>
		public GuarantiesLanteDorGetData() : base()
		{

		}

		/// <summary>
		/// Method for load channel data
		/// </summary>
		public override void LoadChannelData() {

			// Must run before the base call, which only copies an already loaded list and leaves
			// the channel list empty otherwise.
			this.guarantiesList = GenericChannelGuaranty.GetAllByChannelType(this.ChannelType);

			base.LoadChannelData();
		}

	}

}
