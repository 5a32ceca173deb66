using System;

namespace ExternalChannel.Data
{
	/// <summary>
	/// A channel's price for the nights from FromDate to ToDate.
	/// </summary>
	[Serializable]
    public class PriceDate
    {
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public decimal Price { get; set; }
    }
}
