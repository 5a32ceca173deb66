/*
 * Data object pairing a hotel channel identifier with a service supplement code, built on
 * BaseObject.
 */
using System;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
	public class ChannelReservationSupplement : BaseObject
	{
		public Guid HotelChannelId
		{
			get;
			set;
		}
		public string ServiceSupplementCode
		{
			get;
			set;
		}
	}
}
