/*
 * Maps the codes in channel reservation data onto internal codes, and builds cloud web-service
 * objects for services and guests. The conversion checks look up mapping tables keyed by the
 * reservation hotel's HotelChannelRelationCode. They write the mapped codes onto the reservation's
 * customers, occupancy prices, special requests and services, and record a warning or an ErrorCode
 * when a lookup misses. CheckConversions and CheckIndividualConversions walk reservation groups in
 * ListRese, each given as a (start index, record count) pair. They call
 * CheckReservationConversions on each record and report the group's first failure through
 * InsertError. The cloud builders turn a ServiceInformation or CustomerInformation into WSCloud
 * request types, translating enums by member name.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;
using CommonCulture;
using CommonTraceLog;
using GalreNex;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
namespace ExternalChannel.Business
{
	public abstract partial class ChannelImportBase : ChannelBase
	{
		
		/// <summary>
		/// Runs only when the hotel stores guest documents on the guest. Each customer whose
		/// document carries a channel type is looked up by the hex form of the relation code. A hit
		/// sets NHDocumentType. A miss leaves NHDocumentType unchanged and adds a
		/// DefaultDocumentTypeMapping warning naming the type and the guest. Any exception during
		/// the lookups becomes ErrorCode InDB.
		/// </summary>
		protected virtual void CheckDocumentTypeConversion(ChannelReservationInformation reseObj)
		{
			try
			{
				//Information Guest Document
				if (_hotel.GuestDocumentIntegrationType == EBookingGuestDocumentIntegrationType.OnGuest)
				{
					ExternalChannel.Data.CWNHDocumentTypes almevoDocumentTypes = new Data.CWNHDocumentTypes();
					ExternalChannel.Data.DocumentType nhDocumentType = null;
					if (reseObj.Customers != null && reseObj.Customers.Any(x => x.Document != null && !string.IsNullOrEmpty(x.Document.ChannelDocumentType)))
					{
						foreach (var item in reseObj.Customers.Where(x => x.Document != null && !string.IsNullOrEmpty(x.Document.ChannelDocumentType)))
						{
							nhDocumentType = almevoDocumentTypes.GetDocumentTypeByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value.ToHex(),item.Document.ChannelDocumentType);
							if (nhDocumentType != null)
								item.Document.NHDocumentType = nhDocumentType.AlmeVoDocumentTypeCode;
							else
							{
								string warning = string.Format("Mapping for document type {0} for guest {1} not found, use Default configuration", item.Document.ChannelDocumentType, item.GuestName + " " + item.GuestLastName);
								reseObj.AddWarning(new Data.IntegrationWarning { Code = ChannelReservationInformation.EError.DefaultDocumentTypeMapping, Comment = warning });
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// An error that was already set is kept, so the earlier failure stays the one
				// reported.
				if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
					reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
			}
		}								
		
		/// <summary>
		/// Flattens the date-to-entries dictionary into one text line per price entry, joined with
		/// "\n". An empty dictionary yields an empty string.
		/// </summary>
		protected virtual string GetOccpancyBreakdownSendByChannel(Dictionary<DateTime, Dictionary<string, ChannelOccupancyPrice>> channelOccupancyPriceDate)
		{
			List<string> toWarning = new List<string>();
			foreach (var priceByGuestType in channelOccupancyPriceDate.Values)
			{
				foreach (var channelOccupancy in priceByGuestType.Values)
				{
					// The pax type prints "Adult" only when it equals AdultCode and "Child"
					// otherwise. The age range is added only if either bound is set, with "_" for
					// a missing bound. Example: a child with MinAge "" and MaxAge "12" at price 30
					// prints "Child(_-12)" and 30.
					toWarning.Add(string.Format("Date: {0}, pax type: {1}, price: {2}", channelOccupancy.Date.ToShortDateString(), (channelOccupancy.ChannelPaxType == AdultCode ? "Adult" : "Child") + (!string.IsNullOrEmpty(channelOccupancy.MinAge) || !string.IsNullOrEmpty(channelOccupancy.MaxAge) ? "(" + (!string.IsNullOrEmpty(channelOccupancy.MinAge) ? channelOccupancy.MinAge : "_") + "-" + (!string.IsNullOrEmpty(channelOccupancy.MaxAge) ? channelOccupancy.MaxAge : "_") + ")" : string.Empty), channelOccupancy.Price));
				}
			}
			string warning = string.Join("\n", toWarning);
			return warning;
		}
		
		/// <summary>
		/// Acts only for hotels using FixPriceByPaxType that received at least one price entry.
		/// Every entry is looked up by relation code, pax type and age bounds, and a hit copies the
		/// mapped code and name onto it. At the first miss, both loops stop, two warnings are
		/// added, and the whole breakdown is cleared. Entries mapped before the miss are cleared
		/// too.
		/// </summary>
		protected void CheckOccupancyPriceConversion(ChannelReservationInformation reseObj)
		{
			if (_hotel.UseOccupancyBreakdown == EUseOccupancyBreakdown.FixPriceByPaxType && reseObj.ChannelOccupancyPriceDate != null && reseObj.ChannelOccupancyPriceDate.Any())
			{
				PriceByPaxTypeMapping mapping = null;
				string warning = string.Empty;
				foreach (var priceByGuestType in reseObj.ChannelOccupancyPriceDate.Values)
				{
					foreach (var channelOccupancy in priceByGuestType.Values)
					{
						mapping = ExternalChannel.Data.PriceByGuestTypeMappingsManagement.GetPriceByGuestTypeMappingByChannelInformation(reseObj.WnhHotel.HotelChannelRelationCode.Value, channelOccupancy.ChannelPaxType, channelOccupancy.MinAge, channelOccupancy.MaxAge);
						if (mapping != null && !string.IsNullOrEmpty(mapping.AlmevoPricePaxTypeCode))
						{
							channelOccupancy.NHPricePaxTypeCode = mapping.AlmevoPricePaxTypeCode;
							channelOccupancy.NHPricePaxTypeName = mapping.AlmevoPricePaxTypeName;
						}
						else
						{
							warning = string.Format("Mapping for occupany breakdown {0} Min: {1} Max: {2} not found, use Default mapping", channelOccupancy.ChannelPaxTypeName, (!string.IsNullOrEmpty(channelOccupancy.MinAge) ? channelOccupancy.MinAge : "_"), (!string.IsNullOrEmpty(channelOccupancy.MaxAge) ? channelOccupancy.MaxAge : "_"));
							// This break leaves only the inner loop; the check after the inner
							// loop ends the outer loop as well.
							break;
						}
					}
					if (!string.IsNullOrEmpty(warning))
					{
						break;
					}
				}
				if (!string.IsNullOrEmpty(warning))
				{
					reseObj.AddWarning(new Data.IntegrationWarning { Code = ChannelReservationInformation.EError.NoOccupancyPriceMapping, Comment = warning });
					// The channel dump is built here, before the dictionary is cleared on the next
					// line; reversing the order would log an empty breakdown.
					reseObj.AddWarning(new Data.IntegrationWarning { Code = ChannelReservationInformation.EError.InvalidOccupancyPriceInformation, Comment = string.Format("Occupancy information send by channel: \n {0}", GetOccpancyBreakdownSendByChannel(reseObj.ChannelOccupancyPriceDate)) });
					reseObj.ChannelOccupancyPriceDate.Clear();
				}
			}
		}
		
		/// <summary>
		/// Requests with a channel code that has a mapping get the mapped code and name. Requests
		/// without a mapping, or without a code, are left unchanged and raise no warning or error.
		/// </summary>
		protected void SpecialRequestsConversion(ChannelReservationInformation reseObj)
		{
			//Information Special Request
			if (reseObj.SpecialRequests != null)
			{
				ExternalChannel.Data.CWNHSpecialRequests almevoSpecialRecuest = new Data.CWNHSpecialRequests();
				SpecialRequestPMSMapping nhSpecialRequest = null;
				foreach (var request in reseObj.SpecialRequests)
				{
					if (!string.IsNullOrEmpty(request.ChannelRequestCode))
					{
						nhSpecialRequest = almevoSpecialRecuest.GetSpecialRequestByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value, request.ChannelRequestCode);
						if (nhSpecialRequest != null)
						{
							request.NhRequestCode = nhSpecialRequest.AlmevoSpecialRequestCode;
							request.NhRequestName = nhSpecialRequest.AlmevoSpecialRequestName;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Overridable hook that by default only runs SpecialRequestsConversion.
		/// </summary>
		protected virtual void CheckSpecialRequestsConversion(ChannelReservationInformation reseObj)
		{
			SpecialRequestsConversion(reseObj);
		}
		
		/// <summary>
		/// Copies the mapped section, service, account type, pension mode, daily flag and meal plan
		/// onto each service with a matching channel code. A null or empty list does nothing.
		/// </summary>
		protected virtual void CheckServicesConversion(ChannelReservationInformation reseObj, List<ServiceInformation> services)
		{
			//Information services aggregates
			if (services != null && services.Any())
			{
				ExternalChannel.Data.CWNHServices almevoServices = new Data.CWNHServices();
				ServicePMSMapping nhService = null;
				foreach (var service in services)
				{
					if (!string.IsNullOrEmpty(service.ChannelServiceCode))
					{
						nhService = almevoServices.GetServiceByChannelCode(reseObj.WnhHotel.HotelChannelRelationCode.Value, service.ChannelServiceCode);
						if (nhService != null)
						{
							service.NhServiceCode = nhService.AlmevoServiceCode;
							service.NhServiceName = nhService.AlmevoServiceName;
							service.NhSectionCode = nhService.AlmevoSectionCode;
							service.NhSectionName = nhService.AlmevoSectionName;
							service.NhAccount = nhService.AlmevoServiceAccountType;
							service.NhType = nhService.AlmevoServicePensionMode;
							service.NHDaily =  nhService.AlmevoDaily;
							service.NhReservationMealPlan = nhService.AlmevoDistributionMealPlan;
						}
					}
					// After mapping, a service holding a section code without a service code, or
					// the reverse, is incomplete. Both codes empty, or both set, passes. An
					// incomplete service is logged and its two codes are blanked. It also sets
					// NoNhServiceMapping with the channel code in ErrorMsg, unless an error exists
					// already. Checking then stops, so later services in the list are neither
					// mapped nor checked.
					if (( !string.IsNullOrEmpty(service.NhSectionCode) && string.IsNullOrEmpty(service.NhServiceCode)) || (string.IsNullOrEmpty(service.NhSectionCode) && !string.IsNullOrEmpty(service.NhServiceCode)))
					{
						CommonTraceLog.GeneralLog.TraceVerbose("NoNhServiceMapping");
						if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
						{
							reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhServiceMapping;
							reseObj.ErrorMsg = "Channel section code: " + (!string.IsNullOrEmpty(service.ChannelServiceCode) ? service.ChannelServiceCode : "Empty");
						}
						service.NhSectionCode = string.Empty;
						service.NhServiceCode = string.Empty;
						break;
					}
				}
			}
		}
		
		protected virtual void CheckIndividualConversions(KeyValuePair<int, int> index)
		{
			ChannelReservationInformation reseObj = ListRese[index.Key];
			// Conversions run only for a new booking that has no hotel reservation code and no
			// error yet; modifications are skipped for the first record and for every later record
			// in the group, and cancellations, which carry no booking data to convert.
			if (string.IsNullOrEmpty(reseObj.NhReseCode) && reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.ChannelReseType != EReseType.Modified && reseObj.ChannelReseType != EReseType.Cancelled)
			{
				// Walks every record of the group. Example: index (4, 3) visits ListRese[4], [5]
				// and [6]. The first record that ends with an error is reported once through
				// InsertError with the group's index pair, and the remaining records are not
				// converted.
				for (int i = index.Key; i < index.Key + index.Value; i++)
				{
					reseObj = ListRese[i];
					if (reseObj.ChannelReseType != EReseType.Modified)
					{
						CheckReservationConversions(reseObj);
						if (reseObj.ErrorCode != ChannelReservationInformation.EError.None)
						{
							InsertError(index, reseObj.ErrorCode, reseObj.ErrorMsg);
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Applies the same per-group walk to every pair in ListReseIndex. Unlike
		/// CheckIndividualConversions, it skips a group only when its first record already has an
		/// error or is a modification. It does not look at NhReseCode or at cancellation.
		/// </summary>
		protected virtual void CheckConversions()
		{
			foreach (var i in ListReseIndex)
			{
				ChannelReservationInformation reseObj = ListRese[i.Key];
				if (reseObj.ErrorCode != ChannelReservationInformation.EError.None || reseObj.ChannelReseType == EReseType.Modified)
					continue;
					
				for (int j = i.Key; j < i.Key + i.Value; j++)
				{
					reseObj = ListRese[j];
					if (reseObj.ChannelReseType == EReseType.Modified)
						continue;
						
					CheckReservationConversions(reseObj);
					if (reseObj.ErrorCode != ChannelReservationInformation.EError.None)
					{
						InsertError(i, reseObj.ErrorCode, reseObj.ErrorMsg);
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// A group counts as failed when its first record carries an error code.
		/// </summary>
		protected virtual bool CheckErrors(KeyValuePair<int, int> index)
		{
			return ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None;
		}
		
		protected virtual void MakeIndividualReservations(KeyValuePair<int, int> index)
		{
			MakeIndividualReservationsInNH(index);
		}
		
		/// <summary>
		/// Translates by member name through a case-sensitive Enum.Parse. A name that the cloud
		/// enum lacks makes Enum.Parse throw an ArgumentException.
		/// </summary>
		private WSCloud.EAccountType GetCloudServiceAccount(ExternalChannelsCommon.EAccountType serviceAccountType)
		{
			WSCloud.EAccountType cloudServiceAccount;
			cloudServiceAccount = (WSCloud.EAccountType)Enum.Parse(typeof(WSCloud.EAccountType), serviceAccountType.ToString(), false);
			return cloudServiceAccount;
		}
		
		/// <summary>
		/// Same name-based translation for rate plans, with the same exception when a name is not
		/// found.
		/// </summary>
		private WSCloud.PMSRatePlans GetCloudRatePlanType(ExternalChannel.Data.PMSRatePlans ratePlanType)
		{
			WSCloud.PMSRatePlans cloudRatePlan;
			cloudRatePlan = (WSCloud.PMSRatePlans)Enum.Parse(typeof(WSCloud.PMSRatePlans), ratePlanType.ToString(), false);
			return cloudRatePlan;
		}
		
		/// <summary>
		/// Maps RoomOnly to Standard, BedBreakfast to Breakfast, HalfBoard to Lunch and FullBoard
		/// to Dinner; any other value gives Standard.
		/// </summary>
		private AdditionalEntryType GetCloudServiceType(ExternalChannel.Data.PMSRatePlans serviceType)
		{
			switch (serviceType)
			{
				case ExternalChannel.Data.PMSRatePlans.RoomOnly:
					return AdditionalEntryType.Standard;
				case ExternalChannel.Data.PMSRatePlans.BedBreakfast:
					return AdditionalEntryType.Breakfast;
				case ExternalChannel.Data.PMSRatePlans.HalfBoard:
					return AdditionalEntryType.Lunch;
				case ExternalChannel.Data.PMSRatePlans.FullBoard:
					return AdditionalEntryType.Dinner;
				default:
					return AdditionalEntryType.Standard;
			}
		}
		
		/// <summary>
		/// Builds one cloud service line. It is priced per night, marked as not inclusive, and
		/// identified by the channel service code. The service comments are the text of a single
		/// "Description" comment. The mapped internal codes are attached in a TPA extension.
		/// </summary>
		protected ServiceType GetCloudReservationService(ServiceInformation reservationService, string nhCurrency)
		{
			ServiceType cloudReservationService = new ServiceType();
			cloudReservationService.Quantity = reservationService.Quantity.ToString();
			cloudReservationService.InclusiveSpecified = true;
			cloudReservationService.Inclusive = false;
			cloudReservationService.ServicePricingTypeSpecified = true;
			cloudReservationService.ServicePricingType = PricingType.Pernight;
			cloudReservationService.ServiceInventoryCode = reservationService.ChannelServiceCode;
			cloudReservationService.ServiceDetails = new ResCommonDetailType();
			// The span runs from the service date to DaysCount - 1 days later, inclusive. Example:
			// a service on the 10th with DaysCount 3 ends on the 12th, and DaysCount 1 starts and
			// ends on the same day.
			cloudReservationService.ServiceDetails.TimeSpan = new ResCommonDetailTypeTimeSpan { Start = reservationService.Date.Date.ToUtcDateTime(), End = reservationService.Date.Date.AddDays(reservationService.DaysCount - 1).ToUtcDateTime() };
			// A missing PriceAfterTax is sent as 0. The amount is rounded to 2 places with
			// Math.Round's default to-even rule, so 10.125 becomes 10.12. That matches the
			// DecimalPlaces of "2".
			cloudReservationService.Price = new AmountType[] { new AmountType
				{
					Total = new TotalType
					{
						AmountAfterTaxSpecified = true,
						AmountAfterTax = Math.Round(reservationService.PriceAfterTax.GetValueOrDefault(), 2),						
						CurrencyCode = nhCurrency,
						DecimalPlaces = (2).ToString()
					}
				}
			};
			cloudReservationService.ServiceDetails.Comments = new ArrayOfCommentTypeCommentComment[1];
			ArrayOfCommentTypeCommentComment comment = new ArrayOfCommentTypeCommentComment();
			cloudReservationService.ServiceDetails.Comments[0] = comment;
			comment.Name = "Description";
			comment.Items = new Object[] { new FormattedTextTextType() { Value = reservationService.Comments } };
			comment.ItemsElementName = new ItemsChoiceType[] { ItemsChoiceType.Text };
			// The extension is added only when a section code, section name, account, type or
			// daily flag is present. A service that has only NhServiceCode or NhServiceName set
			// gets no extension.
			if (!string.IsNullOrEmpty(reservationService.NhSectionCode) || !string.IsNullOrEmpty(reservationService.NhSectionName) || reservationService.NhAccount.HasValue || reservationService.NhType.HasValue || reservationService.NHDaily.HasValue)
			{
				cloudReservationService.TPA_Extensions = new TPA_ExtensionsType();
				cloudReservationService.TPA_Extensions = new TPA_ExtensionsType();
				List<Object> mappings = new List<object>();
				TPAMapping tpaMapping = new TPAMapping();
				List<object> serviceMapping = new List<object>();
				ServiceMapping map = new ServiceMapping();
				if (!string.IsNullOrEmpty(reservationService.NhSectionCode))
					map.SectionCode = reservationService.NhSectionCode;
				if (!string.IsNullOrEmpty(reservationService.NhServiceCode))
					map.ServiceCode = reservationService.NhServiceCode;
				if (!string.IsNullOrEmpty(reservationService.NhSectionName))
					map.SectionName = reservationService.NhSectionName;
				if (!string.IsNullOrEmpty(reservationService.NhServiceName))
					map.ServiceName = reservationService.NhServiceName;
				// The paired Specified flags make XmlSerializer write these value-type fields;
				// without them the values would be left out of the request.
				if (reservationService.NhAccount.HasValue)
				{
					map.AccountTypeSpecified = true;
					map.AccountType = GetCloudServiceAccount(reservationService.NhAccount.Value);
				}
				if (reservationService.NhType.HasValue)
				{
					map.TypeSpecified = true;
					map.Type = GetCloudServiceType(reservationService.NhType.Value);
				}
				if (reservationService.NHDaily.HasValue)
				{
					map.DailySpecified = true;
					map.Daily = reservationService.NHDaily.Value;
				}
				
				serviceMapping.Add(map);
				// The single ServiceMapping is wrapped in a TPAMapping tagged with TPAMAPPINGID,
				// and that TPAMapping becomes the only item of the extension.
				tpaMapping.ID = TPAMAPPINGID;
				tpaMapping.Items = serviceMapping.ToArray();
				mappings.Add(tpaMapping);
				cloudReservationService.TPA_Extensions.Items = mappings.ToArray();
			}
			return cloudReservationService;
		}
		
		/// <summary>
		/// Builds one reservation guest with a single customer profile. ResGuestRPH is "1" for
		/// every guest built here, and primaryCustomer only sets PrimaryIndicator.
		/// </summary>
		protected ResGuestType GetCloudReservationGuest(CustomerInformation reservationGuest, bool primaryCustomer)
		{
			ResGuestType cloudResGuest = new ResGuestType();
			cloudResGuest.ResGuestRPH = "1";
			cloudResGuest.PrimaryIndicatorSpecified = true;
			cloudResGuest.PrimaryIndicator = primaryCustomer;
			List<ArrayOfProfilesTypeProfileInfoProfileInfo> profiles = new List<ArrayOfProfilesTypeProfileInfoProfileInfo>();
			ArrayOfProfilesTypeProfileInfoProfileInfo profile = new ArrayOfProfilesTypeProfileInfoProfileInfo();
			profiles.Add(profile);
			profile.Profile = new ProfileType();
			profile.Profile.ProfileType1 = "1"; //Type 1 = Customer
			profile.Profile.ShareAllMarketInd = YesNoType.No;
			profile.Profile.Customer = new CustomerType();
			profile.Profile.Customer.PersonName = new PersonNameType[] { new PersonNameType
					{
						// Each name part falls back on the other when it is blank after trimming,
						// so both parts are filled if either one exists. Example: GuestName "  "
						// and GuestLastName "Smith" give GivenName "Smith" and Surname "Smith".
						GivenName = new string[] { !string.IsNullOrEmpty(reservationGuest.GuestName.Trim()) ? reservationGuest.GuestName.Trim() : reservationGuest.GuestLastName.Trim()},
						Surname = !string.IsNullOrEmpty(reservationGuest.GuestLastName.Trim()) ? reservationGuest.GuestLastName.Trim() : reservationGuest.GuestName.Trim()
					}
				};
			if (!string.IsNullOrEmpty(reservationGuest.NhNamePrefix))
			{
				profile.Profile.Customer.PersonName[0].NamePrefix = new string[] { reservationGuest.NhNamePrefix.Trim() };
			}
			// GenderSpecified is set for any gender other than None. Only Female and Male assign a
			// Gender value.
			if (reservationGuest.Gender != Data.eGender.None)
			{
				profile.Profile.Customer.GenderSpecified = true;
				switch (reservationGuest.Gender)
				{
					case Data.eGender.Female:
						profile.Profile.Customer.Gender = CustomerTypeGender.Female;
						break;
					case Data.eGender.Male:
						profile.Profile.Customer.Gender = CustomerTypeGender.Male;
						break;
				}
			}
			// The address is sent only when at least one of the five fields is present, and absent
			// fields become empty strings. A missing country gives the code "N/A" with an empty
			// value.
			if (!string.IsNullOrEmpty(reservationGuest.Address)
			|| !string.IsNullOrEmpty(reservationGuest.PostalCode)
			|| !string.IsNullOrEmpty(reservationGuest.Location)
			|| !string.IsNullOrEmpty(reservationGuest.NhCountryCode)
			|| !string.IsNullOrEmpty(reservationGuest.State))
				profile.Profile.Customer.Address = new CustomerTypeAddress[] { new CustomerTypeAddress
			{
				AddressLine = new string[] { !string.IsNullOrEmpty(reservationGuest.Address) ? reservationGuest.Address.Trim() : string.Empty },
				PostalCode = !string.IsNullOrEmpty(reservationGuest.PostalCode) ? reservationGuest.PostalCode.Trim() : string.Empty,
				CountryName = new CountryNameType
				{
					Code = string.IsNullOrEmpty(reservationGuest.NhCountryCode) ? "N/A" : reservationGuest.NhCountryCode.Trim(),
					Value = (reservationGuest.NhCountryCode ?? string.Empty).Trim()
				},
				StateProv = new StateProvType
				{
					Value = !string.IsNullOrEmpty(reservationGuest.State) ? reservationGuest.State.Trim() : string.Empty
				},
				CityName = !string.IsNullOrEmpty(reservationGuest.Location) ? reservationGuest.Location.Trim() : string.Empty
			}
			};
			List<CustomerTypeTelephone> telephones = new List<CustomerTypeTelephone>();
			if (!string.IsNullOrEmpty(reservationGuest.Telephone))
				telephones.Add(new CustomerTypeTelephone { PhoneNumber = reservationGuest.Telephone.Trim(), PhoneTechType = "1" }); //1 = Phone
			if (!string.IsNullOrEmpty(reservationGuest.CellPhone))
				telephones.Add(new CustomerTypeTelephone { PhoneNumber = reservationGuest.CellPhone.Trim(), PhoneTechType = "5" }); //5 = Mobile
			// The telephone array is assigned only when at least one number exists.
			if (telephones.Count > 0) profile.Profile.Customer.Telephone = telephones.ToArray();
			if (!string.IsNullOrEmpty(reservationGuest.Email))
			{
				profile.Profile.Customer.Email = new CustomerTypeEmail[] { new CustomerTypeEmail
					{
						Value = reservationGuest.Email.Trim()
					}
				};
			}
			cloudResGuest.Profiles = profiles.ToArray();
			return cloudResGuest;
		}
		
		/// <summary>
		/// Converts a rate plan to its OTA meal plan by member name, then returns the OTA enum's
		/// numeric value as text. A name missing from EOTARatePlans makes Enum.Parse throw.
		/// </summary>
		private string GetOTAMealPlanCodeToCloud(ExternalChannel.Data.PMSRatePlans nhRatePlan)
		{
			EOTARatePlans OTAMealPlanCode = EOTARatePlans.RoomOnly;
			OTAMealPlanCode = (EOTARatePlans)Enum.Parse(typeof(EOTARatePlans), nhRatePlan.ToString(), false);
			return ((int)OTAMealPlanCode).ToString();
		}
	}
}
