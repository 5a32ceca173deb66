using System;

namespace ExternalChannel.Data
{
	/// <summary>
	/// A warning raised while integrating a reservation; Comment, when set, replaces the code's
	/// standard message.
	/// </summary>
	[Serializable]
    public class IntegrationWarning
    {
		public ChannelReservationInformation.EError Code { get; set; }
		public string Comment { get; set; }
    }
}
