/*
 * Carries mapping retrieval: the request sends credentials plus a hotelCode and language, and the
 * response's Items holds failure, success or mappingResponse entries. A mappingResponse carries
 * hotel-level attributes and rate plans, then for rooms, rates and extras two lists each, mapped
 * and unmapped, whose entries pair a partner code with brisavel ids. It also carries a nested
 * room, rate and extra tree. XmlSerializer reads and writes these classes, and optional booleans
 * and the derivation type are written only when their Specified flags are true.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;


namespace VellaRel
{	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class MappingsRetrievalRQ
	{
		
		private Authentication authenticationField;
		
		private MappingsRQ mappingRequestField;

		public Authentication authentication
		{
			get
			{
				return this.authenticationField;
			}
			set
			{
				this.authenticationField = value;
			}
		}

		/// <summary>
		/// The child element takes the property name, mappingRequest, because no XmlElement
		/// attribute renames it.
		/// </summary>
		public MappingsRQ mappingRequest
		{
			get
			{
				return this.mappingRequestField;
			}
			set
			{
				this.mappingRequestField = value;
			}
		}
	}
	
	public partial class MappingsRQ
	{
		
		/// <summary>
		/// hotelCode and language go out as attributes of mappingRequest and are left off when
		/// null.
		/// </summary>
		private string hotelCodeField;
		
		private string languageField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string hotelCode
		{
			get
			{
				return this.hotelCodeField;
			}
			set
			{
				this.hotelCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string language
		{
			get
			{
				return this.languageField;
			}
			set
			{
				this.languageField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class MappingsRetrievalRS
	{
		
		private object[] itemsField;

		/// <summary>
		/// Entries keep their array order, and each is read as the type named by its element, so a
		/// failure, success or mappingResponse element all land in this one array; callers must
		/// check each entry's type.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("failure", typeof(FailureType))]
		[System.Xml.Serialization.XmlElementAttribute("mappingResponse", typeof(MappingsRS))]
		[System.Xml.Serialization.XmlElementAttribute("success", typeof(SuccessType))]
		public object[] Items
		{
			get
			{
				return this.itemsField;
			}
			set
			{
				this.itemsField = value;
			}
		}		
	}
	
	[System.SerializableAttribute()]
	public partial class MappingsRS
	{		
		private string languageField;
		
		private string brisavelHotelIdField;

		private string hotelPartnerCodeField;

		private string brisavelProviderIdField;
		
		/// <summary>
		/// This isActive has no Specified flag, so it is always written, as false when never set.
		/// </summary>
		private bool isActiveField;
		
		private RatePlan[] ratePlansField;
		
		private Rooms roomsField;
		
		private Rates ratesField;

		private Extras extrasField;
		
		private RoomRateExtras roomRateExtrasField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string language
		{
			get
			{
				return this.languageField;
			}
			set
			{
				this.languageField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelHotelId
		{
			get
			{
				return this.brisavelHotelIdField;
			}
			set
			{
				this.brisavelHotelIdField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string hotelPartnerCode
		{
			get
			{
				return this.hotelPartnerCodeField;
			}
			set
			{
				this.hotelPartnerCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelProviderId
		{
			get
			{
				return this.brisavelProviderIdField;
			}
			set
			{
				this.brisavelProviderIdField = value;
			}
		}		

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isActive
		{
			get
			{
				return this.isActiveField;
			}
			set
			{
				this.isActiveField = value;
			}
		}

		/// <summary>
		/// XmlArrayItem wraps the entries: a ratePlans element holds one ratePlan child per entry,
		/// and a null array writes no wrapper.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("ratePlan", IsNullable=false)]
		public RatePlan[] ratePlans
		{
			get
			{
				return this.ratePlansField;
			}
			set
			{
				this.ratePlansField = value;
			}
		}

		/// <summary>
		/// rooms, rates, extras and roomRateExtras are single child elements, each holding its own
		/// wrapped lists; a null property writes no element, and the property stays null after
		/// reading if its element is absent.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("rooms")]
		public Rooms rooms
		{
			get
			{
				return this.roomsField;
			}
			set
			{
				this.roomsField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("rates")]
		public Rates rates
		{
			get
			{
				return this.ratesField;
			}
			set
			{
				this.ratesField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("extras")]
		public Extras extras
		{
			get
			{
				return this.extrasField;
			}
			set
			{
				this.extrasField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("roomRateExtras")]
		public RoomRateExtras roomRateExtras
		{
			get
			{
				return this.roomRateExtrasField;
			}
			set
			{
				this.roomRateExtrasField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class RatePlan
	{		
		private string groupIdField;		

		private string valueField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string groupId
		{
			get
			{
				return this.groupIdField;
			}
			set
			{
				this.groupIdField = value;
			}
		}
		
		/// <summary>
		/// XmlText makes Value the text content of the ratePlan element, next to its groupId
		/// attribute.
		/// </summary>
		[System.Xml.Serialization.XmlTextAttribute()]
		public string Value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class Rooms
	{		
		private MappingRoom[] mappedRoomsField;
		
		private MappingRoom[] unmappedRoomsField;

		/// <summary>
		/// mappedRooms and unmappedRooms both name their items room, so only the wrapper element
		/// names mappedRooms and unmappedRooms tell the two lists apart.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("room", IsNullable=false)]
		public MappingRoom[] mappedRooms
		{
			get
			{
				return this.mappedRoomsField;
			}
			set
			{
				this.mappedRoomsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlArrayItemAttribute("room", IsNullable=false)]
		public MappingRoom[] unmappedRooms
		{
			get
			{
				return this.unmappedRoomsField;
			}
			set
			{
				this.unmappedRoomsField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class Extras
	{		
		private MappingExtra[] mappedExtrasField;
		
		private MappingExtra[] unmappedExtrasField;
		
		/// <summary>
		/// As with Rooms, only the wrapper element name, mappedExtras or unmappedExtras, separates
		/// the two lists of extra items.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("extra", IsNullable=false)]
		public MappingExtra[] mappedExtras
		{
			get
			{
				return this.mappedExtrasField;
			}
			set
			{
				this.mappedExtrasField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayItemAttribute("extra", IsNullable=false)]
		public MappingExtra[] unmappedExtras
		{
			get
			{
				return this.unmappedExtrasField;
			}
			set
			{
				this.unmappedExtrasField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class Rates
	{		
		private MappingRate[] mappedRatesField;
		
		private MappingRate[] unmappedRatesField;

		/// <summary>
		/// Rates uses the same split, with rate items under the mappedRates and unmappedRates
		/// wrappers.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("rate", IsNullable=false)]
		public MappingRate[] mappedRates
		{
			get
			{
				return this.mappedRatesField;
			}
			set
			{
				this.mappedRatesField = value;
			}
		}
		
		[System.Xml.Serialization.XmlArrayItemAttribute("rate", IsNullable=false)]
		public MappingRate[] unmappedRates
		{
			get
			{
				return this.unmappedRatesField;
			}
			set
			{
				this.unmappedRatesField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class RoomRateExtras
	{		
		/// <summary>
		/// A null rooms array writes no rooms wrapper, and an empty array writes an empty one.
		/// </summary>
		private RoomRateExtrasRoom[] roomsField;
		
		/// <summary>
		/// The nesting runs room, then rate, then extra. Each level pairs a partner code with a
		/// brisavel id.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("room", IsNullable=false)]
		public RoomRateExtrasRoom[] rooms
		{
			get
			{
				return this.roomsField;
			}
			set
			{
				this.roomsField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class RoomRateExtrasRoom
	{		
		private string roomPartnerCodeField;
		
		private string brisavelRoomIdField;

		private RoomRateExtrasRoomRate[] ratesField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string roomPartnerCode
		{
			get
			{
				return this.roomPartnerCodeField;
			}
			set
			{
				this.roomPartnerCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelRoomId
		{
			get
			{
				return this.brisavelRoomIdField;
			}
			set
			{
				this.brisavelRoomIdField = value;
			}
		}

		/// <summary>
		/// Each room's rates sit inside a rates wrapper element, and each rate in turn holds its
		/// own extras wrapper.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("rate", IsNullable=false)]
		public RoomRateExtrasRoomRate[] rates
		{
			get
			{
				return this.ratesField;
			}
			set
			{
				this.ratesField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class RoomRateExtrasRoomRate
	{		
		private string ratePartnerCodeField;
		
		private string brisavelRateIdField;

		private RoomRateExtrasRoomRateExtra[] extrasField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ratePartnerCode
		{
			get
			{
				return this.ratePartnerCodeField;
			}
			set
			{
				this.ratePartnerCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelRateId
		{
			get
			{
				return this.brisavelRateIdField;
			}
			set
			{
				this.brisavelRateIdField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayItemAttribute("extra", IsNullable=false)]
		public RoomRateExtrasRoomRateExtra[] extras
		{
			get
			{
				return this.extrasField;
			}
			set
			{
				this.extrasField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class RoomRateExtrasRoomRateExtra
	{		
		private string extraPartnerCodeField;
		
		private string brisavelExtraIdField;
		
		/// <summary>
		/// The leaf of the tree holds only two string attributes, and each is omitted when null.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string extraPartnerCode
		{
			get
			{
				return this.extraPartnerCodeField;
			}
			set
			{
				this.extraPartnerCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelExtraId
		{
			get
			{
				return this.brisavelExtraIdField;
			}
			set
			{
				this.brisavelExtraIdField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class MappingRoom
	{
		
		private string roomPartnerCodeField;
		
		private string brisavelRoomIdField;
		
		private string brisavelRoomCodeField;
		
		/// <summary>
		/// isActiveField and isMasterField start false, and so do their Specified partners, so a
		/// new MappingRoom writes neither attribute.
		/// </summary>
		private bool isActiveField;
		
		private bool isActiveFieldSpecified;
		
		private bool isMasterField;
		
		private bool isMasterFieldSpecified;
		
		private string nameField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string roomPartnerCode
		{
			get
			{
				return this.roomPartnerCodeField;
			}
			set
			{
				this.roomPartnerCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelRoomId
		{
			get
			{
				return this.brisavelRoomIdField;
			}
			set
			{
				this.brisavelRoomIdField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelRoomCode
		{
			get
			{
				return this.brisavelRoomCodeField;
			}
			set
			{
				this.brisavelRoomCodeField = value;
			}
		}
		
		/// <summary>
		/// When reading, XmlSerializer sets isActiveSpecified to true only if the attribute was
		/// present, so isActive false with the flag false means absent, not an explicit false.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isActive
		{
			get
			{
				return this.isActiveField;
			}
			set
			{
				this.isActiveField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether "isActive" is
		/// written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isActiveSpecified
		{
			get
			{
				return this.isActiveFieldSpecified;
			}
			set
			{
				this.isActiveFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isMaster
		{
			get
			{
				return this.isMasterField;
			}
			set
			{
				this.isMasterField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether "isMaster" is
		/// written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isMasterSpecified
		{
			get
			{
				return this.isMasterFieldSpecified;
			}
			set
			{
				this.isMasterFieldSpecified = value;
			}
		}
		
		/// <summary>
		/// name is a child element rather than an attribute, and a null name writes no element.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("name")]
		public string name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class MappingRate
	{		
		private string ratePartnerCodeField;
		
		private string brisavelRateIdField;
		
		private string brisavelRateCodeField;
		
		/// <summary>
		/// currency is kept as raw text, and its format is not checked.
		/// </summary>
		private string currencyField;
		
		private bool isActiveField;
		
		private bool isActiveFieldSpecified;
		
		private bool isDerivatedField;
		
		private bool isDerivatedFieldSpecified;
		
		/// <summary>
		/// derivationType starts as ReferenceRateType, the first enum member, so its value carries
		/// meaning only when derivationTypeSpecified is true.
		/// </summary>
		private DerivationType derivationTypeField;
		
		private bool derivationTypeFieldSpecified;
		
		private string nameField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ratePartnerCode
		{
			get
			{
				return this.ratePartnerCodeField;
			}
			set
			{
				this.ratePartnerCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelRateId
		{
			get
			{
				return this.brisavelRateIdField;
			}
			set
			{
				this.brisavelRateIdField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelRateCode
		{
			get
			{
				return this.brisavelRateCodeField;
			}
			set
			{
				this.brisavelRateCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string currency
		{
			get
			{
				return this.currencyField;
			}
			set
			{
				this.currencyField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isActive
		{
			get
			{
				return this.isActiveField;
			}
			set
			{
				this.isActiveField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether "isActive" is
		/// written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isActiveSpecified
		{
			get
			{
				return this.isActiveFieldSpecified;
			}
			set
			{
				this.isActiveFieldSpecified = value;
			}
		}
		
		/// <summary>
		/// isDerivated and derivationType have separate Specified flags, and setting one does not
		/// set the other, so writing a derived rate together with its type needs both flags set to
		/// true.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isDerivated
		{
			get
			{
				return this.isDerivatedField;
			}
			set
			{
				this.isDerivatedField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether "isDerivated"
		/// is written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isDerivatedSpecified
		{
			get
			{
				return this.isDerivatedFieldSpecified;
			}
			set
			{
				this.isDerivatedFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public DerivationType derivationType
		{
			get
			{
				return this.derivationTypeField;
			}
			set
			{
				this.derivationTypeField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether
		/// "derivationType" is written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool derivationTypeSpecified
		{
			get
			{
				return this.derivationTypeFieldSpecified;
			}
			set
			{
				this.derivationTypeFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("name")]
		public string name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	public partial class MappingExtra
	{
		
		private string extraPartnerCodeField;
		
		private string brisavelExtraIdField;
		
		/// <summary>
		/// MappingExtra has a single optional value, isActive, which is written only when
		/// isActiveSpecified is true; name is a child element, as in rooms and rates.
		/// </summary>
		private bool isActiveField;
		
		private bool isActiveFieldSpecified;
		
		private string nameField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string extraPartnerCode
		{
			get
			{
				return this.extraPartnerCodeField;
			}
			set
			{
				this.extraPartnerCodeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string brisavelExtraId
		{
			get
			{
				return this.brisavelExtraIdField;
			}
			set
			{
				this.brisavelExtraIdField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isActive
		{
			get
			{
				return this.isActiveField;
			}
			set
			{
				this.isActiveField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether "isActive" is
		/// written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isActiveSpecified
		{
			get
			{
				return this.isActiveFieldSpecified;
			}
			set
			{
				this.isActiveFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("name")]
		public string name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}
	}
}
