/*
 * Imports reservations like its base class, but creates individual reservations through the cloud
 * path and adds a special-request conversion check after the base checks.
 */
using System;
using System.Collections.Generic;

using ExternalChannel.Data;

namespace ExternalChannel.Business
{
	public class CHN_CubilisImportCloud_1 : CHN_CubilisImport1
	{
		public CHN_CubilisImportCloud_1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
		{
		}

		protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
		{
			MakeIndividualReservationsInCloud(index);
		}

		protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
		{
			base.CheckReservationConversions(reseObj);
			// Special requests are checked only when the base conversion checks left no error
			// code.
			if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
				CheckSpecialRequestsConversion(reseObj);
		}
	}
}
