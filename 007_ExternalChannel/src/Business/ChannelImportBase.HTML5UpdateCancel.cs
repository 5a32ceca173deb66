/*
 * Sends OTA hotel reservation notifications to the HTML5 cloud PMS service for channel
 * reservations, and builds profile entries for companies and travel agencies.
 * MakeIndividualReservationsInHTML5 picks insert, cancel or update by the reservation's channel
 * type. The update path sends a Modify request: it pairs each room stay with an old PMS
 * reservation by position and adds a Cancel block for any old reservations left over. The cancel
 * path sends one Cancel request listing every old reservation and writes the outcome onto a range
 * of ListRese entries. index.Key is the first ListRese position and index.Value the count of
 * entries in that range.
 */
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WSCloudSupport;
using WSHTML5Support;
using WSHTML5Support.Models;
using SuccessType = WSHTML5Support.Models.SuccessType;
using GalreNex;
using Newtonsoft.Json;
using CommonTraceLog;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using System.Xml;

namespace ExternalChannel.Business {
	public abstract partial class ChannelImportBase : ChannelBase {

		/// <summary>
		/// ReservationCode is always copied. CancelationType is set only when the text parses as a
		/// 64-bit integer: "3" gives 3, while null, "" or "abc" leave the request's default value
		/// in place.
		/// </summary>
		protected ExternalChannel.DralaTec.RqReservationCancelation GetRqReservationCancelation(string reseCode, string cancelationType) {
			ExternalChannel.DralaTec.RqReservationCancelation rq = new ExternalChannel.DralaTec.RqReservationCancelation();
			rq.ReservationCode = reseCode;
			if (!string.IsNullOrEmpty(cancelationType))
				{ long cancelType = 0;
				if (Int64.TryParse(cancelationType, out cancelType))
					rq.CancelationType = cancelType;
			}
			return rq;
		}

		/// <summary>
		/// Acts only on entries with no NH reservation code and for which CheckErrors returns
		/// false. Channel types other than New, Cancelled and Modified lead to no call at all.
		/// </summary>
		protected virtual void MakeIndividualReservationsInHTML5(KeyValuePair<int, int> index) {
			ChannelReservationInformation reservationInformation = ListRese[index.Key];
			if (string.IsNullOrEmpty(reservationInformation.NhReseCode)) {// Doesn't exist in NH
				if (!CheckErrors(index)) {
					if (ListRese[index.Key].ChannelReseType == EReseType.New)
						CallWSHTML5InsertMethod(index);
					else if (ListRese[index.Key].ChannelReseType == EReseType.Cancelled)
						CallWSHTML5CancelMethod(index);
					else if (ListRese[index.Key].ChannelReseType == EReseType.Modified)
						CallWSHTML5UpdateMethod(index);
				}
			}
		}

		/// <summary>
		/// When GeneralConfiguration.LoadFile is set, no request is built or sent. The response is
		/// deserialized from that file instead, and a read or parse failure is recorded as
		/// WSMakeFailed. Otherwise a Modify request is built and sent, and any exception in
		/// building or sending it is recorded as WSCommunicationError.
		/// </summary>
		protected void CallWSHTML5UpdateMethod(KeyValuePair<int, int> index) {
			OTA_HotelResNotifRS otaHotelResNotifRS = null;
			#region Interop Capture
			if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile)) {
				try {
					string requestStr = File.ReadAllText(GeneralConfiguration.LoadFile);
					XmlSerializer requestSerializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));

					UTF8Encoding encoding = new UTF8Encoding();
					// The file text is encoded as UTF-8 bytes so the XmlSerializer can read it
					// from an in-memory stream.
					MemoryStream inputStream = new MemoryStream((encoding.GetBytes(requestStr)));
					XmlTextWriter xmlTextWriter = new XmlTextWriter(inputStream, Encoding.UTF8);
					otaHotelResNotifRS = (OTA_HotelResNotifRS)requestSerializer.Deserialize(inputStream);
				}
				catch (Exception ex) {
					InsertError(index, ChannelReservationInformation.EError.WSMakeFailed, ex.Message);
					GeneralLog.TraceError("wsReservationException: ", ex);
				}
			}
			#endregion
			else {
				try {
					ChannelReservationInformation rese = ListRese[index.Key];
					OTA_HotelResNotifRQ otaRQ = new OTA_HotelResNotifRQ();
					// Each call gets a new GUID as its echo token, so two sends of the same
					// reservation are not alike.
					otaRQ.EchoToken = Guid.NewGuid().ToString();
					otaRQ.TimeStamp = DateTime.Now;
					otaRQ.Version = 4;
					otaRQ.ResStatus = TransactionActionType.Modify;
					otaRQ.ResStatusSpecified = true;
					otaRQ.HotelReservations = new HotelReservationsType();
					List<HotelReservationsTypeHotelReservation> hotelReservations = new List<HotelReservationsTypeHotelReservation>();
					// The room stays of this reservation drive the loop below. Room stay i is
					// paired with old reservation i and with ListRese[index.Key + i].
					HotelReservationsTypeHotelReservation hotelReservation = GetHTML5HotelReservation(index);
					hotelReservations.Add(hotelReservation);
					// Uses the channel's modification time when it has one; otherwise the current
					// local time is sent as the modify time.
					if (rese.ChannelReseModifyDateTime.HasValue)
						hotelReservation.LastModifyDateTime = rese.ChannelReseModifyDateTime.Value;
					else
						hotelReservation.LastModifyDateTime = DateTime.Now;
					hotelReservation.LastModifyDateTimeSpecified = true;
					hotelReservation.LastModifierID = GetCrsCreatorId();
					HotelReservationsIDsType hotelReservationsIDsType = null;
					List<object> listReservationIDs = null;
					// Each room stay gets an ID block in its TPA_Extensions. With a matching old
					// reservation at position i, the block has Modify status and carries that
					// reservation's NH code and PMS id. Without one, the block has Commit status
					// and no IDs. Example: 3 room stays and 2 old reservations give Modify for
					// stays 0 and 1, and Commit for stay 2.
					for (int i = 0; i < hotelReservation.RoomStays.Length; i++) {
						hotelReservationsIDsType = new HotelReservationsIDsType();
						hotelReservationsIDsType.ResStatusSpecified = true;
						if (rese.NhOldGroupListReservation != null && i < rese.NhOldGroupListReservation.Count) {
							hotelReservationsIDsType.HotelReservationID = new HotelReservationIDsTypeHotelReservationID[1];
							hotelReservationsIDsType.HotelReservationID[0] = new HotelReservationIDsTypeHotelReservationID();
							hotelReservationsIDsType.HotelReservationID[0].ResID_Value = rese.NhOldGroupListReservation[i].NHReseCode;
							hotelReservationsIDsType.HotelReservationID[0].ResID_Type = "10";
							hotelReservationsIDsType.HotelReservationID[0].ResID_Source = PMSCLOUDRESIDSOURCE;
							hotelReservationsIDsType.HotelReservationID[0].ResID = rese.NhOldGroupListReservation[i].PMSReseId;
							hotelReservationsIDsType.ResStatus = TransactionActionType.Modify;
							ChannelReservationInformation reservationInformation = ListRese[index.Key + i];
							// Room payments are compared against the old reservation's log code.
							// The general log code is passed as null because this call is only
							// about this room.
							List<ReservationPayment> payments2Send = GetUpdatePaymentsToSend(
								reservationInformation.ReservationPayments,
								null,
								rese.NhOldGroupListReservation[i].LogReservationCode);

							// Deposit payments are sent only if at least one payment uses an
							// integration type other than None. Otherwise the room stay's
							// DepositPayments is cleared, so no deposits go out for it.
							if(payments2Send != null && payments2Send.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None)) {
								List<RequiredPaymentsTypeGuaranteePayment> listGuaranteePayment = GetHTML5DepositPaymentsList(payments2Send);
								((RoomStayType)hotelReservation.RoomStays[i]).DepositPayments = listGuaranteePayment.ToArray();
							}
							else
								((RoomStayType)hotelReservation.RoomStays[i]).DepositPayments = null;
							
						}
						else {
							hotelReservationsIDsType.ResStatus = TransactionActionType.Commit;
						}

						// Keeps any extension items already on the room stay and appends the ID
						// block to them. If no extensions object exists, a new one is created and
						// holds just the ID block.
						listReservationIDs = new List<object>();

						if (((RoomStayType)hotelReservation.RoomStays[i]).TPA_Extensions != null) {
							if (((RoomStayType)hotelReservation.RoomStays[i]).TPA_Extensions.Items != null)
								listReservationIDs = ((RoomStayType)hotelReservation.RoomStays[i]).TPA_Extensions.Items.ToList<object>();
						}
						else
							((RoomStayType)hotelReservation.RoomStays[i]).TPA_Extensions = new WSHTML5Support.Models.TPA_ExtensionsType();
						
						listReservationIDs.Add(hotelReservationsIDsType);
						((RoomStayType)hotelReservation.RoomStays[i]).TPA_Extensions.Items = listReservationIDs.ToArray();
					}


					// Old reservations beyond the number of room stays are cancelled through one
					// Cancel block on the reservation-level extensions. Example: 2 room stays and
					// 4 old reservations list old entries 2 and 3 under Cancel.
					if (rese.NhOldGroupListReservation != null && rese.NhOldGroupListReservation.Count > hotelReservation.RoomStays.Length) {
						hotelReservationsIDsType = new HotelReservationsIDsType();
						hotelReservationsIDsType.ResStatusSpecified = true;
						hotelReservationsIDsType.ResStatus = TransactionActionType.Cancel;
						listReservationIDs = new List<object>();
						List<HotelReservationIDsTypeHotelReservationID> listHotelReservationIDsTypeHotelReservationID = new List<HotelReservationIDsTypeHotelReservationID>();
						HotelReservationIDsTypeHotelReservationID hotelReservationID = null;

						if (hotelReservation.TPA_Extensions != null) {
							if (hotelReservation.TPA_Extensions.Items != null)
								listReservationIDs = hotelReservation.TPA_Extensions.Items.ToList<object>();
						}
						else
							hotelReservation.TPA_Extensions = new WSHTML5Support.Models.TPA_ExtensionsType();
						// The block is added to the list before its IDs are filled in. This works
						// because the list holds the same object that receives its ID array below.
						listReservationIDs.Add(hotelReservationsIDsType);
						for (int i = hotelReservation.RoomStays.Length; i <= rese.NhOldGroupListReservation.Count - 1 ; i++) {
							hotelReservationID = new HotelReservationIDsTypeHotelReservationID();
							listHotelReservationIDsTypeHotelReservationID.Add(hotelReservationID);
							hotelReservationID.ResID_Value = rese.NhOldGroupListReservation[i].NHReseCode;
							hotelReservationID.ResID_Type = "10";
							hotelReservationID.ResID_Source = PMSCLOUDRESIDSOURCE;
							hotelReservationID.ResID = rese.NhOldGroupListReservation[i].PMSReseId;
						}
						hotelReservationsIDsType.HotelReservationID = listHotelReservationIDsTypeHotelReservationID.ToArray();
						hotelReservation.TPA_Extensions.Items = listReservationIDs.ToArray();
					}

					// General payments are compared against the first old reservation's general
					// log code, using the same integration-type rule as the room payments. When
					// there are no old reservations, ResGlobalInfo deposits stay as
					// GetHTML5HotelReservation left them.
					if (rese.NhOldGroupListReservation != null && rese.NhOldGroupListReservation.Any()) {
						List<ReservationPayment> payments2Send = GetUpdatePaymentsToSend(
							rese.GeneralReservationPayments,
							rese.NhOldGroupListReservation[0].LogGeneralReservationCode,
							null);

						if (payments2Send != null && payments2Send.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None)) {
							List<RequiredPaymentsTypeGuaranteePayment> listGuaranteePayment = GetHTML5DepositPaymentsList(payments2Send);
							((ResCommonDetailType)hotelReservation.ResGlobalInfo).DepositPayments = listGuaranteePayment.ToArray();
						}
						else
							((ResCommonDetailType)hotelReservation.ResGlobalInfo).DepositPayments = null;
					}

					otaRQ.HotelReservations.HotelReservation = hotelReservations.ToArray();
					// A client is built from the hotel's cloud endpoint, credentials and hotel
					// code. The booking call is made under the hotel's booking channel id.
					HTML5 WS = new HTML5(rese.WnhHotel.CloudEndPoint, rese.WnhHotel.CloudUser, rese.WnhHotel.CloudPassword, rese.WnhHotel.HotelCode);
					otaHotelResNotifRS = WS.Booking((Guid)rese.WnhHotel.BookingChannelId, otaRQ);
					// The response is analysed with WSUpdateFailed as the error kind for a
					// rejected update.
					AnalyzeWSHTML5InsertUpdateResponse(index, otaHotelResNotifRS, ChannelReservationInformation.EError.WSUpdateFailed);
				}
				catch (Exception ex) {
					InsertError(index, ChannelReservationInformation.EError.WSCommunicationError, ex.Message);
					GeneralLog.TraceError("Error calling PMS HTML5 method: Booking, error:", ex);
				}
			}
		}

		/// <summary>
		/// The whole group is cancelled in one request: a single HotelReservation whose UniqueID
		/// carries the channel reservation code and whose ResGlobalInfo lists every old
		/// reservation. The old-reservation list is enumerated without a null check. A null list
		/// throws and is handled like a communication failure.
		/// </summary>
		protected void CallWSHTML5CancelMethod(KeyValuePair<int, int> index) {
			OTA_HotelResNotifRS otaHotelResNotifRS = null;
			try {

				ChannelReservationInformation rese = ListRese[index.Key];
				OTA_HotelResNotifRQ otaRQ = new OTA_HotelResNotifRQ();
				otaRQ.EchoToken = Guid.NewGuid().ToString();
				otaRQ.TimeStamp = DateTime.Now;
				otaRQ.Version = 4;
				otaRQ.ResStatusSpecified = true;
				otaRQ.ResStatus = TransactionActionType.Cancel;

				otaRQ.HotelReservations = new HotelReservationsType();
				List<HotelReservationsTypeHotelReservation> hrs = new List<HotelReservationsTypeHotelReservation>();
				HotelReservationsTypeHotelReservation hr = new HotelReservationsTypeHotelReservation();

				hrs.Add(hr);
				// CreateDateTime is sent only when the UTC check-in is not earlier than the UTC
				// channel creation time. Example: created on the 10th with check-in on the 12th
				// sends it; check-in on the 8th leaves it out.
				if (rese.ChannelReseDateTime != null) {
					DateTime createDttm = rese.ChannelReseDateTime.Value.ToUtcDateTime();
					DateTime checkInDttm = rese.CheckIn.ToUtcDateTime();
					if (checkInDttm >= createDttm) {
						hr.CreateDateTime = createDttm;
						hr.CreateDateTimeSpecified = true;
					}
				}

				hr.RoomStayReservation = true;
				hr.CreatorID = GetCrsCreatorId();
				var uniqueIDs = new List<UniqueID_Type>();
				var UniqueID = new UniqueID_Type();
				uniqueIDs.Add(UniqueID);
				UniqueID.Type = CLOUDCHILDFREECODE;
				UniqueID.ID = rese.ChannelReseCode;
				hr.UniqueID = uniqueIDs.ToArray();

				hr.ResGlobalInfo = new ResGlobalInfoType();
				List<HotelReservationIDsTypeHotelReservationID> listHotelReservationIDsTypeHotelReservationID = new List<HotelReservationIDsTypeHotelReservationID>();
				HotelReservationIDsTypeHotelReservationID hotelReservationID = null;
				foreach (OldReservation oldReservation in rese.NhOldGroupListReservation) {
					hotelReservationID = new HotelReservationIDsTypeHotelReservationID();
					listHotelReservationIDsTypeHotelReservationID.Add(hotelReservationID);
					hotelReservationID.ResID_Type = "10";
					hotelReservationID.ResID_Value = oldReservation.NHReseCode;
					hotelReservationID.ResID = oldReservation.PMSReseId;
					hotelReservationID.ResID_Source = PMSCLOUDRESIDSOURCE;
				}
				hr.ResGlobalInfo.HotelReservationIDs = listHotelReservationIDsTypeHotelReservationID.ToArray();

				otaRQ.HotelReservations.HotelReservation = hrs.ToArray();

				HTML5 WS = new HTML5(rese.WnhHotel.CloudEndPoint, rese.WnhHotel.CloudUser, rese.WnhHotel.CloudPassword, rese.WnhHotel.HotelCode);
				otaHotelResNotifRS = WS.Booking((Guid)rese.WnhHotel.BookingChannelId, otaRQ);

			}
			catch (Exception ex) { // Communication error
				// Every entry in the range gets the communication error and its message. Example:
				// Key 5 and Value 3 mark entries 5, 6 and 7.
				for (int i = index.Key; i < index.Key + index.Value; i++) {
					ListRese[i].ErrorCode = ChannelReservationInformation.EError.WSCommunicationError;
					ListRese[i].ErrorMsg = ex.Message;
				}
				GeneralLog.TraceError("Error calling PMS HTML5 method: Booking, error:", ex);
			}

			// Only the first entry of the range is checked. The response is examined only while
			// that entry carries no error.
			if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None) {
				try {
					WSHTML5Support.Models.ErrorsType error = null;
					// Even with a Success item present, an Errors item still marks the range as
					// failed. The message joins the first error's code and short text with no
					// separator, so code C and text T give "WSError: CT".
					if (otaHotelResNotifRS != null && otaHotelResNotifRS.Items != null && otaHotelResNotifRS.Items.FirstOrDefault(x => x is SuccessType) != null) {
						error = (WSHTML5Support.Models.ErrorsType)otaHotelResNotifRS.Items.FirstOrDefault(x => x is WSHTML5Support.Models.ErrorsType);
						if (error != null) {
							for (int i = index.Key; i < index.Key + index.Value; i++) {
								ListRese[i].ErrorMsg = "WSError: " + error.Error[0].Code + (!string.IsNullOrEmpty(error.Error[0].ShortText) ? error.Error[0].ShortText : string.Empty);
								ListRese[i].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
							}
						}
					}
					else {
						// Reached when there is no Success item. A null response or a null Items
						// collection throws here, and the catch below then marks the range as
						// failed.
						error = (WSHTML5Support.Models.ErrorsType)otaHotelResNotifRS.Items.FirstOrDefault(x => x is WSHTML5Support.Models.ErrorsType);
						if (error != null) {
							for (int i = index.Key; i < index.Key + index.Value; i++) {
								ListRese[i].ErrorMsg = "WSError: " + error.Error[0].Code + (!string.IsNullOrEmpty(error.Error[0].ShortText) ? error.Error[0].ShortText : string.Empty);
								ListRese[i].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
							}
						}
						else {
							// With neither Success nor Errors, every entry of the range is marked
							// as failed.
							for (int i = index.Key; i < index.Key + index.Value; i++)
								ListRese[i].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
						}
					}
				}
				catch {
					// Any exception while reading the response marks every entry in the range as
					// WSCancelFailed, without setting an error message.
					for (int i = index.Key; i < index.Key + index.Value; i++)
						ListRese[i].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;

				}
			}

		}

		/// <summary>
		/// The caller supplies the unique ID type and the profile type. CompanyInfo is always
		/// created and always has one address with Type "2", carrying city, postal code and country
		/// code even when they are empty. Phone, email, address line and company name are added
		/// only when non-empty; a phone is sent unformatted with tech type "1".
		/// </summary>
		protected ProfilesTypeProfileInfo BuildHTML5CompanyGroupProfileInfo(string uniqueIDType, string profileType, CompanyInformation companyInformation) {
			ProfilesTypeProfileInfo profileInfo = new ProfilesTypeProfileInfo();

			profileInfo.UniqueID = new UniqueID_Type[1];
			profileInfo.UniqueID[0] = new UniqueID_Type {
				ID = companyInformation.Code, 
				ID_Context = companyInformation.CodeContext, 
				Type = uniqueIDType, 
				CompanyName = new CompanyNameType {
					Value = companyInformation.Name
				}
			};
			profileInfo.Profile = new ProfileType {
				ProfileType1 = profileType
			};
			profileInfo.Profile.CompanyInfo = new CompanyInfoType();

			if (!string.IsNullOrEmpty(companyInformation.Telephone)) { //Phones
				profileInfo.Profile.CompanyInfo.TelephoneInfo = new CompanyInfoTypeTelephoneInfo[1];
				profileInfo.Profile.CompanyInfo.TelephoneInfo[0] = new CompanyInfoTypeTelephoneInfo {
					FormattedIndSpecified = true, 
					FormattedInd = false, 
					PhoneNumber = companyInformation.Telephone, 
					PhoneTechType = "1"
				};
			}

			if (!string.IsNullOrEmpty(companyInformation.Email)) { // Email
				profileInfo.Profile.CompanyInfo.Email = new CompanyInfoTypeEmail[1];
				profileInfo.Profile.CompanyInfo.Email[0] = new CompanyInfoTypeEmail { Value = companyInformation.Email};
			}

			//Address
			profileInfo.Profile.CompanyInfo.AddressInfo = new CompanyInfoTypeAddressInfo[1];
			profileInfo.Profile.CompanyInfo.AddressInfo[0] = new CompanyInfoTypeAddressInfo {
				Type = "2",
				CityName = companyInformation.City,
				PostalCode = companyInformation.PostalCode,
				CountryName = new CountryNameType {
					Code = companyInformation.ChannelCountryCode
				}
			};
			if (!string.IsNullOrEmpty(companyInformation.Address)) {
				profileInfo.Profile.CompanyInfo.AddressInfo[0].AddressLine = new string[1];
				profileInfo.Profile.CompanyInfo.AddressInfo[0].AddressLine[0] = companyInformation.Address;
			}

			if (!string.IsNullOrEmpty(companyInformation.Name)) {
				profileInfo.Profile.CompanyInfo.CompanyName = new CompanyNameType[1];
				profileInfo.Profile.CompanyInfo.CompanyName[0] = new CompanyNameType {
					Value = companyInformation.Name
				};
			}

			return profileInfo;
		}

		/// <summary>
		/// Has the same shape as the company profile, but with fixed unique ID type "5" and profile
		/// type "4". Contact data goes under Customer instead of CompanyInfo.
		/// </summary>
		protected ProfilesTypeProfileInfo BuildHTML5TravelAgencyProfileInfo(CompanyInformation travelAgencyInformation) {
			ProfilesTypeProfileInfo profileInfo = new ProfilesTypeProfileInfo();

			profileInfo.UniqueID = new UniqueID_Type[1];
			profileInfo.UniqueID[0] = new UniqueID_Type {
				ID = travelAgencyInformation.Code, 
				ID_Context = travelAgencyInformation.CodeContext, 
				Type = "5", 
				CompanyName = new CompanyNameType {
					Value = travelAgencyInformation.Name
				}
			};
			profileInfo.Profile = new ProfileType {
				ProfileType1 = "4"
			};
			// Customer and its single Type "2" address are always created. Phone, email and
			// address line are added only when non-empty.
			profileInfo.Profile.Customer = new CustomerType();

			if (!string.IsNullOrEmpty(travelAgencyInformation.Telephone)) { //Phones
				profileInfo.Profile.Customer.Telephone = new CustomerTypeTelephone[1];
				profileInfo.Profile.Customer.Telephone[0] = new CustomerTypeTelephone {
					FormattedIndSpecified = true, 
					FormattedInd = false, 
					PhoneNumber = travelAgencyInformation.Telephone, 
					PhoneTechType = "1"
				};
			}

			//Address
			profileInfo.Profile.Customer.Address = new CustomerTypeAddress[1];
			profileInfo.Profile.Customer.Address[0] = new CustomerTypeAddress {
				Type = "2",
				CityName = travelAgencyInformation.City,
				PostalCode = travelAgencyInformation.PostalCode,
				CountryName = new CountryNameType {
					Code = travelAgencyInformation.ChannelCountryCode
				}
			};
			if (!string.IsNullOrEmpty(travelAgencyInformation.Email)) { // Email
				profileInfo.Profile.Customer.Email = new CustomerTypeEmail[1];
				profileInfo.Profile.Customer.Email[0] = new CustomerTypeEmail { Value = travelAgencyInformation.Email };
			}
			if(!string.IsNullOrEmpty(travelAgencyInformation.Address)) {
				profileInfo.Profile.Customer.Address[0].AddressLine = new string[1];
				profileInfo.Profile.Customer.Address[0].AddressLine[0] = travelAgencyInformation.Address;
			}
			// CompanyInfo is created only to carry a non-empty name; otherwise it stays unset for
			// travel agencies.
			if (!string.IsNullOrEmpty(travelAgencyInformation.Name)) {
				profileInfo.Profile.CompanyInfo = new CompanyInfoType();
				profileInfo.Profile.CompanyInfo.CompanyName = new CompanyNameType[1];
				profileInfo.Profile.CompanyInfo.CompanyName[0] = new CompanyNameType {
					Value = travelAgencyInformation.Name
				};
			}
			return profileInfo;
		}
	}
}
