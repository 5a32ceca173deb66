/*
 * Exchanges mapping data with a generic OTA channel over SOAP and builds the list of mapping
 * elements from either the channel's answer or the database. The hotel's ExportClassifiers flag
 * chooses the path. When it is set, MappingsRetrieveCommunication posts an OTA_HotelRoomListRQ,
 * CreateMappingListFromChannelResponse turns the OTA_HotelRoomListRS into MappingList and keeps
 * its TransactionIdentifier, and NotifyStateProcess later echoes that identifier back in a
 * confirmation. When it is clear, the channel is not contacted and the list is read from the
 * database. SerializeObject and DeserializeObject hold the XML and SOAP handling for these
 * room-list messages.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;

using System.Net.Http;
using System.Net.Http.Headers;  

using ExternalChannel;
using ExternalChannel.Data;
using DataObjects;

using ExternalChannelsCommon;

using ExternalChannel.CHNExceptions;

using CommonTraceLog;

using WebBusiness;

using Newtonsoft.Json;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Description of CHN_GenericOTAMappings.
    /// </summary>
    public class CHN_GenericOTAMappings : ChannelMappingsBase
    {
        /// <summary>
        /// Endpoint for the room-list request, taken from the hotel's SpecificUrls under
        /// AskMappings; it stays null when the hotel has no specific URLs.
        /// </summary>
        protected string UrlGetMappings { get; set; }
        
        /// <summary>
        /// Endpoint that receives the confirmation built by BuildMappingConfirmationObject, taken
        /// from SpecificUrls under ConfirmMappings.
        /// </summary>
        protected string UrlMappingsConfirmation { get; set; }

        /// <summary>
        /// Timeout passed to HTTPPost for the room-list request: the hotel's own value, or the
        /// default configuration's when the hotel has none.
        /// </summary>
        protected int MappingsTimeOut { get; set; }
        
        /// <summary>
        /// Timeout passed to HTTPPost for the confirmation post, resolved the same way as
        /// MappingsTimeOut.
        /// </summary>
        protected int ConfirmMappingsTimeOut { get; set; }

        public CHN_GenericOTAMappings(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow) : base(hotel, dateTimeNow)
        {
            // Both URLs are read only when the dictionary has at least one entry; otherwise the
            // properties keep their null default.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any()) 
            {
                string urlGetMappings = string.Empty;
                // TryGetValue writes null into the out variable when the key is missing, so a
                // hotel that defines only one of the two URL types leaves the other property null.
                hotel.SpecificUrls.TryGetValue(EUrlType.AskMappings, out urlGetMappings);
                UrlGetMappings = urlGetMappings;
            	
                string urlMappingsConfirmation = string.Empty;
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmMappings, out urlMappingsConfirmation);
                UrlMappingsConfirmation = urlMappingsConfirmation;
            }

            // The hotel setting wins whenever it has a value. For example, if the hotel's value is
            // null and the default is 30, the timeout is 30; if the hotel's value is 10, the
            // default is ignored.
            MappingsTimeOut = hotel.MappingsTimeOut ?? defaultConfigurations.TimeoutAskMappings;
            ConfirmMappingsTimeOut = hotel.ConfirmMappingsTimeout ?? defaultConfigurations.TimeoutConfirmMappings;
        }
        
        /// <summary>
        /// Gets or sets the transaction identifier.
        /// </summary>
        protected string TransactionIdentifier { get; set; }
        
        /// <summary>
        /// Method for optimize mapping list
        /// </summary>
        protected override void OptimizeServiceMappingList()
        {
        }
        
        /// <summary>
        /// Method for store bko service mapping list
        /// </summary>
        protected override void StoreBkoServiceMappingList()
        {
        }
        
        /// <summary>
        /// Method for send pms service mappings
        /// </summary>
        protected override void SendPMSServiceMappings()
        {
        }
        
        /// <summary>
        /// Method for store bko mapping list
        /// </summary>
        protected override void StoreBkoMappingList()
        {
            // Without classifier export, the base step that stores back-office mappings is skipped
            // entirely.
            if (this._hotel.ExportClassifiers)
                base.StoreBkoMappingList();
        }
        
        /// <summary>
        /// Method for mappings retrieve
        /// </summary>
        /// <param name="manually">
        /// The manually.
        /// </param>
        /// <param name="sendEmailNotification">
        /// The send email notification.
        /// </param>
        public override void MappingsRetrieve(bool manually, bool sendEmailNotification = true)
        {
            // With classifier export, the base retrieval runs and talks to the channel; otherwise
            // the channel is never contacted.
            if (this._hotel.ExportClassifiers)
                base.MappingsRetrieve(manually, sendEmailNotification);
            else
            {
                // A null response is passed on purpose: when ExportClassifiers is false,
                // CreateMappingList takes the database branch, which ignores this argument.
                Object retrievalResponse = null;
                ProcessMappings(retrievalResponse, manually, sendEmailNotification);
            }
        }
        
        /// <summary>
        /// The create mapping list.
        /// </summary>
        /// <param name="retrievalResponse">
        /// The retrieval response.
        /// </param>
        protected override void CreateMappingList(Object retrievalResponse)
        {
            // The same flag that chooses the retrieval path chooses the parser, so a channel
            // response is only parsed when one was actually requested.
            if (this._hotel.ExportClassifiers)
                CreateMappingListFromChannelResponse(retrievalResponse);
            else
                CreateMappingListFromDatabase(retrievalResponse);
        }

        /// <summary>
        /// The create mapping list from database.
        /// </summary>
        /// <param name="retrievalResponse">
        /// The retrieval response.
        /// </param>
        protected virtual void CreateMappingListFromDatabase(Object retrievalResponse)
        {
            // The retrieval response is not used here; the list is built only from stored
            // mappings.
            List<MappingElement> mappingList = base.GetMappingListFromDatabase();
            this.MappingList = mappingList;
        }
        
        /// <summary>
        /// Method for mappings retrieve communication
        /// </summary>
        /// <param name="manually">
        /// The manually.
        /// </param>
        /// <param name="retrievalResponse">
        /// The retrieval response.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        protected override bool MappingsRetrieveCommunication(bool manually, out Object retrievalResponse)
        {
            // The out value must be assigned before any return or throw, so it starts as null.
            retrievalResponse = null;
            
            // A manual retrieval is tagged Start and an automatic one is tagged Subsequent. The
            // request names only the hotel, by its channel code and name.
            GenericOTAMessages2012A.OTA_HotelRoomListRQ request = new GenericOTAMessages2012A.OTA_HotelRoomListRQ(){

TimeStamp = DateTime.Now,

Version = 1.0m,

TransactionStatusCodeSpecified = true,

TransactionStatusCode = manually ? GenericOTAMessages2012A.MessageAcknowledgementTypeTransactionStatusCode.Start : GenericOTAMessages2012A.MessageAcknowledgementTypeTransactionStatusCode.Subsequent,

HotelRoomLists = 

new GenericOTAMessages2012A.HotelRoomListType[]

{new GenericOTAMessages2012A.HotelRoomListType(){

HotelCode = this._hotel.ChannelHotelCode,

HotelName = this._hotel.ChannelHotelName}}};

            // Send Get Mappings
            string errorText;
            ECode exCode = ECode.None;
            // The result reports whether the post itself went through; the parsed reply, if any,
            // comes back in retrievalResponse.
            bool isCorrect = HTTPPost(this.UrlGetMappings, this.MappingsTimeOut, request, ChannelComunicationBase.EPostType.MappingsRetrievalRQ, out retrievalResponse, out errorText, out exCode);

            GenericOTAMessages2012A.OTA_HotelRoomListRS response = null;

            // The "as" cast leaves response null when the reply is of another type, and that null
            // is then treated as an invalid transaction.
            if (retrievalResponse != null)
                response = retrievalResponse as GenericOTAMessages2012A.OTA_HotelRoomListRS;

            // A transaction counts as valid only if the Items array holds a SuccessType element;
            // the other items are not checked here.
            bool validTransaction = response != null && response.Items != null && response.Items.Where(x => x is GenericOTAMessages2012A.SuccessType).FirstOrDefault() != null;
            // Errors are raised only when the post succeeded but the reply lacks success. When the
            // post fails, nothing is thrown and the return value alone reports the outcome.
            if (!validTransaction && isCorrect)
            {
                if (response != null && response.Items != null && response.Items.Length > 0 && response.Items.Where(x => x is GenericOTAMessages2012A.ErrorsType).FirstOrDefault() != null) {
                    GenericOTAMessages2012A.ErrorsType errorsType = (GenericOTAMessages2012A.ErrorsType)response.Items.Where(x => x is GenericOTAMessages2012A.ErrorsType).FirstOrDefault();
                    // If an ErrorsType element is present but has no Error entries, nothing is
                    // thrown, and the method returns true whenever a reply object exists.
                    if (errorsType.Error != null && errorsType.Error.Length > 0)
                    {
                        // Short texts are joined with ", " after any text HTTPPost already
                        // produced. For example, a single error "Hotel Code Not Found" gives
                        // "Hotel Code Not Found, ".
                        foreach (GenericOTAMessages2012A.ErrorType errorType in errorsType.Error)
                            errorText = errorText + errorType.ShortText + ", ";
                        // These two texts are raised as communication exceptions, and every other
                        // error text is raised as a response exception, so callers can tell the
                        // two kinds apart.
                        if (errorText.IndexOf("Hotel Code Not Found") >= 0 ||
                            errorText.IndexOf("Timeout expired") >= 0 )
                                throw new ChannelCommunicationException(errorText);
                        else
                            throw new ChannelResponseException(errorText);
                    }
                } else {
                    // Reached when the reply has no Items or has no ErrorsType element, so a reply
                    // with neither success nor errors still raises a response exception.
                    errorText = errorText + "Not found SuccessType element on OTA_HotelRoomListRS message ";
                    throw new ChannelResponseException(errorText);
                }
            }
            
            // The return value reports only whether a reply object exists, not whether it was a
            // success.
            return retrievalResponse != null ;
        }
        
        /// <summary>
        /// The create mapping list from channel response.
        /// </summary>
        /// <param name="retrievalResponse">
        /// The retrieval response.
        /// </param>
        protected virtual void CreateMappingListFromChannelResponse(Object retrievalResponse)
        {
        	// Stays null until a successful reply with room lists is found, so MappingList ends up
        	// null, not empty, when the reply is missing or unsuccessful.
        	List<MappingElement> mappingList = null;

        	MappingElement mappingElement = null;

        	try
        	{
                GenericOTAMessages2012A.TPAMapping tpaMapping = null;
            	
                GenericOTAMessages2012A.RoomRateMapping roomRateMapping = null;
            	
                GenericOTAMessages2012A.EntityMapping entityMapping = null;
        		
                GenericOTAMessages2012A.RoomRateMapping particularRoomRateMapping = null;
        		
                GenericOTAMessages2012A.EntityMapping particularEntityMapping = null;
            	
                Dictionary<string, GenericOTAMessages2012A.RoomRateMapping> particularRoomRateMappings = null;
        		
                Dictionary<string, GenericOTAMessages2012A.EntityMapping> particularEntityMappings = null;
            	
                String particularRPH = String.Empty;
            	
                GenericOTAMessages2012A.OTA_HotelRoomListRS response = (GenericOTAMessages2012A.OTA_HotelRoomListRS)retrievalResponse;
            	
            	// The parse only runs when the reply carries a SuccessType item, which matches the
            	// check made during communication.
            	if (response != null && response.Items != null && response.Items.Where(x => x is GenericOTAMessages2012A.SuccessType).FirstOrDefault() != null) {
            		// Stored so that BuildMappingConfirmationObject can echo it; if retrieval
            		// never reaches this point, the confirmation carries a null identifier.
            		this.TransactionIdentifier = response.TransactionIdentifier;
            		
            		GenericOTAMessages2012A.OTA_HotelRoomListRSHotelRoomLists otaHotelRoomListRSHotelRoomLists = 

													(GenericOTAMessages2012A.OTA_HotelRoomListRSHotelRoomLists)response.Items.Where(x => x is GenericOTAMessages2012A.OTA_HotelRoomListRSHotelRoomLists).FirstOrDefault();

					if (otaHotelRoomListRSHotelRoomLists != null && otaHotelRoomListRSHotelRoomLists.HotelRoomList != null) {
						mappingList = new List<MappingElement>();

	                    foreach (GenericOTAMessages2012A.HotelRoomListType hotelRoomList in otaHotelRoomListRSHotelRoomLists.HotelRoomList) {
							if (hotelRoomList.RoomStays != null) {
								foreach (GenericOTAMessages2012A.HotelRoomListTypeRoomStay roomStay in hotelRoomList.RoomStays) {
                                    // These per-stay values are reset for each room stay, so
                                    // shared or keyed mappings from one stay never leak into the
                                    // next.
                                    particularRPH = String.Empty;
                                    roomRateMapping = null;
                                    entityMapping = null;
                                    particularRoomRateMappings = new Dictionary<string, GenericOTAMessages2012A.RoomRateMapping>();
                                    particularEntityMappings = new Dictionary<string, GenericOTAMessages2012A.EntityMapping>();

									if (roomStay.TPA_Extensions != null) {
	                                    tpaMapping =  (GenericOTAMessages2012A.TPAMapping)roomStay.TPA_Extensions.Items.Where(x => x is GenericOTAMessages2012A.TPAMapping).FirstOrDefault();

										// Only a TPA mapping whose ID equals TPAMAPPINGID is read;
										// any other TPA extension leaves every mapping empty, and
										// the rate lookups below then throw.
										if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null) {

		                                    IEnumerable<object> tpaMappingItems = tpaMapping.Items.Where(x => x is GenericOTAMessages2012A.EntityMapping);

											if (tpaMappingItems != null) {
												int tpaMappingItemsCount = 1;

												foreach (GenericOTAMessages2012A.EntityMapping tpaMappingItem in tpaMappingItems) {
													// Key rule: when RoomRateRPHSpecified is true, the
													// key is RoomRateRPH, or the 1-based position of the
													// item when that text is empty. When it is false,
													// the key is empty. For example, three specified
													// items with empty RPHs get the keys "1", "2" and
													// "3".
													string tpaMappingItemRPH = tpaMappingItem.RoomRateRPHSpecified ? !string.IsNullOrEmpty(tpaMappingItem.RoomRateRPH) ? tpaMappingItem.RoomRateRPH : tpaMappingItemsCount.ToString() : string.Empty;

													// An item with an empty key becomes the single
													// entity mapping for the whole room stay. Keyed
													// items collected before it are discarded, and later
													// items are not read. A repeated key makes Add
													// throw, which empties the whole list in the catch
													// below.
													if (!string.IsNullOrEmpty(tpaMappingItemRPH))
														particularEntityMappings.Add(tpaMappingItemRPH, tpaMappingItem);
													else {
														entityMapping = tpaMappingItem;
														
														particularEntityMappings.Clear();
														
														break;
													}

													tpaMappingItemsCount++;
												}
											}
											
		                                    IEnumerable<object> tpaMappingRatesItems = tpaMapping.Items.Where(x => x is GenericOTAMessages2012A.RoomRateMapping);
											
											if (tpaMappingRatesItems != null) {
												int tpaMappingRatesItemsCount = 1;

												foreach (GenericOTAMessages2012A.RoomRateMapping tpaMappingRatesItem in tpaMappingRatesItems) {
													// Same keying rule as for entity mappings. An
													// unkeyed rate mapping becomes the one shared rate
													// mapping for every rate plan in the stay.
													string tpaMappingRatesItemRPH = tpaMappingRatesItem.RoomRateRPHSpecified ? !string.IsNullOrEmpty(tpaMappingRatesItem.RoomRateRPH) ? tpaMappingRatesItem.RoomRateRPH : tpaMappingRatesItemsCount.ToString() : string.Empty;

													if (!string.IsNullOrEmpty(tpaMappingRatesItemRPH))
														particularRoomRateMappings.Add(tpaMappingRatesItemRPH, tpaMappingRatesItem);
													else {
														roomRateMapping = tpaMappingRatesItem;
														
														particularRoomRateMappings.Clear();
														
														break;
													}

													tpaMappingRatesItemsCount++;
												}
											}
										}
									}
									
									// Every room type is combined with every rate plan. For
									// example, 2 room types and 3 rate plans give 6 elements.
									if (roomStay.RoomTypes != null) {
										foreach (GenericOTAMessages2012A.RoomTypeType roomType in roomStay.RoomTypes) {
											if (roomStay.RatePlans != null && roomStay.RatePlans.Length > 0) {
												// The position counter restarts at 1 for each room
												// type, so positional keys match rate plans by their
												// order inside the stay.
												int ratePlansCount = 1;
												
												foreach (GenericOTAMessages2012A.RatePlanType ratePlan in roomStay.RatePlans) {
	                                                mappingElement = new MappingElement();
		
												    mappingElement.ChannelRoomTypeCode = roomType.RoomID;
	
												    if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
												        mappingElement.ChannelRoomTypeName = roomType.RoomDescription.Name + (!string.IsNullOrEmpty(mappingElement.ChannelRoomTypeCode) ? " (" + mappingElement.ChannelRoomTypeCode + ")" : string.Empty);
		
												    // Channel-side codes and names come from the
												    // room-list message, and PMS-side codes come from
												    // the matched mapping.
												    mappingElement.ChannelPriceRateCode = ratePlan.RatePlanCode;
		
												    mappingElement.ChannelPriceRateName = ratePlan.RatePlanName + (!string.IsNullOrEmpty(mappingElement.RatePlanCode) ? " (" + mappingElement.RatePlanCode + ")" : string.Empty);
		
													// A shared rate mapping takes precedence. Otherwise
													// the mapping is looked up by RatePlanID or, when
													// that is empty, by position. A rate plan with no
													// match throws, and the catch then empties the list.
													if (roomRateMapping != null)
														this.FillMappingElement(mappingElement, roomRateMapping);
													else {
														particularRoomRateMappings.TryGetValue(!string.IsNullOrEmpty(ratePlan.RatePlanID) ? ratePlan.RatePlanID : ratePlansCount.ToString(), out particularRoomRateMapping);
	
														if (particularRoomRateMapping != null) {
													    	this.FillMappingElement(mappingElement, particularRoomRateMapping);
														} else
															throw new Exception("1000");
													}
													
													// Unlike rate mappings, a missing entity mapping
													// does not throw; the element simply keeps no entity
													// code or name.
													if (entityMapping != null) {
														mappingElement.EntityCode = entityMapping.value;
														mappingElement.EntityName = entityMapping.name;
													} else {
														particularEntityMappings.TryGetValue(!string.IsNullOrEmpty(ratePlan.RatePlanID) ? ratePlan.RatePlanID : ratePlansCount.ToString(), out particularEntityMapping);
													
														if (particularEntityMapping != null) {
															mappingElement.EntityCode = particularEntityMapping.value;
															mappingElement.EntityName = particularEntityMapping.name;
														}
													}
													
													ratePlansCount++;

													mappingList.Add(mappingElement);
												}
											} else {
	                                            // With no rate plans, one element is added per room
	                                            // type with no channel codes set. Both a shared
	                                            // entity mapping and a shared rate mapping are
	                                            // required, and keyed mappings are not consulted.
	                                            mappingElement = new MappingElement();
	
												if (entityMapping != null) {
													mappingElement.EntityCode = entityMapping.value;
													mappingElement.EntityName = entityMapping.name;
												} else
													throw new Exception("1000");

												if (roomRateMapping != null)
											    	this.FillMappingElement(mappingElement, roomRateMapping);
												else
													throw new Exception("1000");

												mappingList.Add(mappingElement);
											}
										}
									}
                                }
                            }
						}
					}
						
	            }
            
			} catch (Exception ex) {
        	    // Any failure in the parse, including a missing mapping or a duplicate key, leaves
        	    // an empty list (or null if no list was created yet) instead of a partial one.
        	    if (mappingList != null)
        	        mappingList.Clear();
        	}
        	
            this.MappingList = mappingList;
        }
        
		/// <summary>
		/// Copies the PMS-side fields of a rate mapping onto an element. Optional flags and
		/// occupancy values are applied only when the message marks them as specified.
		/// </summary>
		private void FillMappingElement(MappingElement mappingElement, GenericOTAMessages2012A.RoomRateMapping roomRateMapping) {
		    mappingElement.AgencyCode = roomRateMapping.AgencyCode;
		
		    mappingElement.AgencyName = roomRateMapping.AgencyName;
		
		    mappingElement.OperatorCode = roomRateMapping.OperatorCode;
		
		    mappingElement.OperatorName = roomRateMapping.OperatorName;
		
		    mappingElement.PackageCode = roomRateMapping.PackageCode;
		
		    mappingElement.PackageName = roomRateMapping.PackageName;
		
		    mappingElement.PriceRateCode = roomRateMapping.PriceRateCode;
		
		    mappingElement.PriceRateName = roomRateMapping.PriceRateName;
		
		    // The numeric value is shifted up by one before it is turned into text, so a value of
		    // 0 is stored as "1".
		    mappingElement.RatePlanCode = ((int)roomRateMapping.RatePlanCode + 1).ToString();
		
		    mappingElement.RoomTypeCode = roomRateMapping.RoomTypeCode;
		
            mappingElement.RoomTypeName = roomRateMapping.RoomTypeName;
            
            mappingElement.AllotmentCode = roomRateMapping.AllotmentCode;
            
            mappingElement.AllotmentName = roomRateMapping.AllotmentName;
            
		    mappingElement.VirtualAvailabilityProjectionCode = roomRateMapping.VirtualAvailabilityProjectionCode;
		
		    mappingElement.VirtualAvailabilityProjectionName = roomRateMapping.VirtualAvailabilityProjectionName;
		
            // When an export or import flag is absent from the message, it defaults to true, so
            // that part of the mapping stays enabled.
            mappingElement.ImportReservations = roomRateMapping.ImportReservationsSpecified ? roomRateMapping.ImportReservations : true;
            
            mappingElement.ExportAvailability = roomRateMapping.ExportAvailabilitySpecified ? roomRateMapping.ExportAvailability : true;

            mappingElement.ExportRestrictions = roomRateMapping.ExportRestrictionsSpecified ? roomRateMapping.ExportRestrictions : true;

            mappingElement.ExportPrices = roomRateMapping.ExportPricesSpecified ? roomRateMapping.ExportPrices : true;
            
            // Occupancy limits and extras are overwritten only when specified, so otherwise the
            // element keeps whatever values MappingElement starts with.
            if (roomRateMapping.MinAdultsSpecified)
			    mappingElement.MinAdults = roomRateMapping.MinAdults;
            if (roomRateMapping.MaxAdultsSpecified)
			    mappingElement.MaxAdults = roomRateMapping.MaxAdults;
            if (roomRateMapping.MinChildsSpecified)
			    mappingElement.MinChilds = roomRateMapping.MinChilds;
            if (roomRateMapping.MaxChildsSpecified)
			    mappingElement.MaxChilds = roomRateMapping.MaxChilds;

            if (roomRateMapping.ExtraAdultSpecified)
			    mappingElement.ExtraAdult = roomRateMapping.ExtraAdult;
            if (roomRateMapping.ExtraChildSpecified)
			    mappingElement.ExtraChild = roomRateMapping.ExtraChild;
      	}

        /// <summary>
        /// Method for notify state process
        /// </summary>
        /// <param name="sendEmailNotification">
        /// The send email notification.
        /// </param>
        public override void NotifyStateProcess(bool sendEmailNotification)
        {
            // The confirmation is built whatever the flag is, but it is sent only when classifier
            // export is on. The send result does not change the flow, and the base notification
            // always runs afterwards.
            object mappingConfirmation = this.BuildMappingConfirmationObject();
            
            if (this._hotel.ExportClassifiers) {

                // Envía los nuevos mappings
                bool response = this.SendMappingConfirmation(mappingConfirmation);
            }

            base.NotifyStateProcess(sendEmailNotification);
        }

		/// <summary>
		/// Builds the confirmation reply for the channel. ExportedMappingStatus and
		/// ExportMappingsError must already hold the outcome of the export before this is called.
		/// </summary>
		protected override object BuildMappingConfirmationObject() {
			GenericOTAMessages2012A.OTA_HotelRoomListRQ request = new GenericOTAMessages2012A.OTA_HotelRoomListRQ();
			
			request.TransactionIdentifier = TransactionIdentifier;
			
			request.TimeStamp = DateTime.Now;
			
			request.Version = 1.0m;
			
			request.UniqueID = new GenericOTAMessages2012A.UniqueID_Type();
			
			request.UniqueID.Type = "14";
			
			request.UniqueID.ID_Context = "PMSConfirmNumber";
			
			// The identifier received with the room list is sent back both as the transaction
			// identifier and as the UniqueID, which ties this confirmation to that retrieval.
			request.UniqueID.ID = TransactionIdentifier;
			
			request.UniqueID.TPA_Extensions = new GenericOTAMessages2012A.TPA_ExtensionsType();
			
			List<object> requestItems = new List<object>();
			
			// Success is reported only when the mappings were exported with no global error. Any
			// other outcome sends one error whose code and short text are both the enum name of
			// ExportMappingsError.
			if (ExportedMappingStatus == EExportRequestStatus.Exported && ExportMappingsError == EErrorGlobal.None) {
				requestItems.Add(new GenericOTAMessages2012A.SuccessType());
			} else {
				GenericOTAMessages2012A.ErrorsType errorsType = new GenericOTAMessages2012A.ErrorsType();
				
				errorsType.Error = new GenericOTAMessages2012A.ErrorType[1];
				
				errorsType.Error[0] = new GenericOTAMessages2012A.ErrorType(){ Code = ExportMappingsError.ToString(), ShortText = ExportMappingsError.ToString() };
				
				requestItems.Add(errorsType);
			}

			request.UniqueID.TPA_Extensions.Items = requestItems.ToArray();

			return request;
		}

        /// <summary>
        /// Method for send mapping confirmation
        /// </summary>
        /// <param name="response">
        /// The response.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        protected override bool SendMappingConfirmation(object response)
        {
            // Returns true only if the post went through, no error text came back and a reply was
            // parsed. When the reply has Items, it must also contain a SuccessType.
            bool isCorrect = false;
            object roomListResponse = null;

            try
            {
                string errorText = string.Empty;
        
        		ECode exCode = ECode.None;
        
                string url = this.UrlMappingsConfirmation;

                // The retrieval post type is reused for the confirmation; DeserializeObject does
                // not look at the post type and reads every reply as OTA_HotelRoomListRS.
                isCorrect = HTTPPost(url, this.ConfirmMappingsTimeOut, response, ChannelComunicationBase.EPostType.MappingsRetrievalRQ, out roomListResponse, out errorText, out exCode);
        
        		if (isCorrect && String.IsNullOrEmpty(errorText) && roomListResponse != null) {
        			GenericOTAMessages2012A.OTA_HotelRoomListRS confirmResponse = (GenericOTAMessages2012A.OTA_HotelRoomListRS)roomListResponse;

                    // If the reply has no Items, isCorrect stays as HTTPPost left it, so a
                    // confirmation with an empty reply still counts as accepted.
                    if (confirmResponse.Items != null)
                    	isCorrect = confirmResponse.Items.Where(x => x is GenericOTAMessages2012A.SuccessType).Any();
        		}
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed confirmation never stops
                // NotifyStateProcess. The result then keeps whatever value was set before the
                // throw.
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return isCorrect;
        }
        
        /// <summary>
        /// Method for deserialize object
        /// </summary>
        /// <param name="responseObj">
        /// The response obj.
        /// </param>
        /// <param name="postType">
        /// The post type.
        /// </param>
        /// <returns>
        /// The System.Object.
        /// </returns>
        protected override Object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch any external DTD or entity that the reply
            // refers to. Malformed XML still throws an XmlException to the caller.
            doc.XmlResolver = null;
        
            doc.LoadXml(responseObj);
        
            XmlNode sectionXMLNode = null;
        
            object notifReportRSObject = null;
        
            XmlSerializer xmlSerializer;
            
            xmlSerializer = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelRoomListRS));
        
            // Only the OTA_HotelRoomListRS element is taken out of the reply body. If it is
            // missing, the method returns null, which callers read as "no reply".
            sectionXMLNode = GetBodyElement("OTA_HotelRoomListRS", doc);

        	UTF8Encoding encoding = new UTF8Encoding();
        
            if (xmlSerializer != null && sectionXMLNode != null)
            {
                // The element's XML is turned back into UTF-8 bytes so that XmlSerializer can read
                // it as a stream on its own.
                MemoryStream memoryStream = new MemoryStream(encoding.GetBytes(sectionXMLNode.OuterXml));
                
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                        
                notifReportRSObject = xmlSerializer.Deserialize(memoryStream);
            }
        
            return notifReportRSObject;
        }
        
        /// <summary>
        /// Method for serialize object
        /// </summary>
        /// <param name="requestObj">
        /// The request obj.
        /// </param>
        /// <param name="postType">
        /// The post type.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        protected override String SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string serializedObject = string.Empty;
            
            // The serializer is fixed to OTA_HotelRoomListRQ, so requestObj must be that type or
            // Serialize throws, whatever postType is.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelRoomListRQ));
        
            XmlDocument doc = new XmlDocument();
            
            XmlNode request = null;

            MemoryStream memoryStream = new MemoryStream();
        
            xmlSerializer.Serialize(memoryStream, requestObj);
                        
            // The stream must be rewound after writing; otherwise ReadToEnd starts at the end and
            // returns an empty string.
            memoryStream.Position = 0;
        
            StreamReader streamReader = new StreamReader(memoryStream);
        
            string data = streamReader.ReadToEnd();
        
            doc.LoadXml(data);
        
            // Reloading the XML and taking the root element's OuterXml drops the serializer's XML
            // declaration, so the request can be placed inside the SOAP body.
            request = doc["OTA_HotelRoomListRQ"];
        
            // If the root element is not OTA_HotelRoomListRQ, the method returns an empty string
            // instead of an envelope.
            if (request != null)
            {
                // Credentials are XML-escaped, so a user name or password
                // containing markup characters cannot break the envelope.
                serializedObject = "<?xml version='1.0' encoding='utf-8'?>" +
                    "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                    " xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                    " xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                    "     <soap:Header>" +
                    "       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                    "         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                    "         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                    "       </UserCredentials>" +
                    "     </soap:Header>" +
                    "     <soap:Body>" + 
                    request.OuterXml +
                    "     </soap:Body>" +
                    "   </soap:Envelope>";
            }

            // The result is a SOAP 1.1 envelope whose header holds the communication user and
            // password inside an OTA UserCredentials element.
            return serializedObject;
        }
    }
}
