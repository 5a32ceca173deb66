/*
 * Carries the number of available units of a room type for a date range.
 */
using System;

namespace ExternalChannel.Business
{
	public class AvailInfo
	{
		public DateTime Date { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public string RoomType { get; set; }
		public int NumberOfUnits { get; set; }
	}
}
