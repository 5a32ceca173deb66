/*
 * Reuses the cloud import unchanged, including its special-request check, and redirects only
 * individual reservation creation to the HTML5 path.
 */
using System;
using System.Collections.Generic;

using ExternalChannel.Data;

namespace ExternalChannel.Business
{
	public class CHN_CubilisImportHTML5_1 : CHN_CubilisImportCloud_1
	{
		public CHN_CubilisImportHTML5_1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
		{
		}

		protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
		{
			// The cloud version is not called, so only the HTML5 creation runs.
			MakeIndividualReservationsInHTML5(index);
		}
	}
}
