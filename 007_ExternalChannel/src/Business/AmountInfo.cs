/*
 * Carries a rate amount for a room type and rate over a date range.
 */
using SynXisMessages;
using System;

namespace ExternalChannel.Business
{
	public class AmountInfo
	{
		public DateTime Date { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public string RoomType { get; set; }
		public string Rate { get; set; }
		public int? NumberOfUnits { get; set; }
		public RateAmountMessageTypeRate Price { get; set; }
		public string StrPrice { get; set; }

		/// <summary>
		/// Joins StrPrice and the unit count with a bar, writing _ when there is no count, e.g.
		/// 100|_.
		/// </summary>
		public string CompareData
		{
			get
			{
				return this.StrPrice + "|" + (NumberOfUnits.HasValue ? NumberOfUnits.ToString() : "_");
			}
		}
	}
}
