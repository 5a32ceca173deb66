using ExternalChannel.DralaTec;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
	/// <summary>
	/// The guaranties get data generic get data.
	/// </summary>
	public class GuarantiesGetDataGenericGetData : GuarantiesGetData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GuarantiesGetDataGenericGetData"/> class.
		/// </summary>
		public GuarantiesGetDataGenericGetData() : base()
		{
		}
	}

}
