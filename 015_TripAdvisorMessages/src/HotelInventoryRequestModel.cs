using System.Xml.Serialization;

namespace TripAdvisorMessages
{
	/// <summary>
	/// Inventory call request; it adds only test_mode to the shared api_version and lang fields.
	/// </summary>
	public class HotelInventoryRequestModel : TripAdvisorBaseRequest
	{
		/// <summary>
		/// REQUIRED if hotel list does not exit
		/// INT, test mode for HIDs
		/// </summary>
		public int? test_mode
		{
			get;
			set;
		}
	}
}
