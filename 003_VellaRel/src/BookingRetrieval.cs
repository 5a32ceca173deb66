/*
 * Defines the XML messages for retrieving bookings and for pushing inventory and rate updates,
 * along with the authentication and result types that the other message classes also use. A
 * retrieval request names a hotel and an optional date window; the response's Items mixes success,
 * failure and bookings entries, and each booking nests rooms, stays, extras, guests, a customer,
 * distributor comments and payment data. An update request nests room, availability, rate,
 * planning and occupancy elements, whose date attributes are formatted from nullable DateTime
 * values in DateInformation. XmlSerializer drives all reading and writing, and optional value-type
 * attributes are gated by paired Specified flags.
 */
using System;
using System.Xml.Serialization;
namespace VellaRel
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class BookingRetrievalRQ
	{
		
		private Authentication authenticationField;
		
		private BookingsRQ bookingsField;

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
		/// This bookings is a single element that carries the hotel id and the date window, unlike
		/// the response's bookings element, which is a BookingsRS holding a list.
		/// </summary>
		public BookingsRQ bookings
		{
			get
			{
				return this.bookingsField;
			}
			set
			{
				this.bookingsField = value;
			}
		}
	}

	public partial class BookingsRQ
	{
		
		private string hotelIdField;
		
		/// <summary>
		/// from and to are DateTime values written as xs:dateTime attributes; each is left off
		/// unless its Specified flag is true, so a request with neither flag set sends no date
		/// bounds.
		/// </summary>
		private System.DateTime fromField;

		private System.DateTime toField;

		private bool toFieldSpecified;
		
		private bool fromFieldSpecified;


		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string hotelId
		{
			get
			{
				return this.hotelIdField;
			}
			set
			{
				this.hotelIdField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime from
		{
			get
			{
				return this.fromField;
			}
			set
			{
				this.fromField = value;
			}
		}

		/// <summary>
		/// When reading, XmlSerializer sets fromSpecified to true only if a from attribute was
		/// present; when writing, from must be set together with fromSpecified = true, or it is
		/// dropped.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool fromSpecified
		{
			get
			{
				return this.fromFieldSpecified;
			}
			set
			{
				this.fromFieldSpecified = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime to
		{
			get
			{
				return this.toField;
			}
			set
			{
				this.toField = value;
			}
		}

		/// <summary>
		/// This flag is independent of fromSpecified: setting only toSpecified writes a to
		/// attribute with no from.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool toSpecified
		{
			get
			{
				return this.toFieldSpecified;
			}
			set
			{
				this.toFieldSpecified = value;
			}
		}
	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class BookingRetrievalRS
	{
		
		private object[] itemsField;

		/// <summary>
		/// A bookings element is read as BookingsRS, so one reply can carry data and status entries
		/// in the same array; callers find the bookings by checking each entry's type.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("bookings", typeof(BookingsRS))]
		[System.Xml.Serialization.XmlElementAttribute("failure", typeof(FailureType))]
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
	public partial class BookingsRS
	{
		
		private string hotelIdField;
		
		private Booking[] bookingsField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string hotelId
		{
			get
			{
				return this.hotelIdField;
			}
			set
			{
				this.hotelIdField = value;
			}
		}

		/// <summary>
		/// This is a flattened list: each booking is a repeated booking element directly inside
		/// bookings, with no wrapper element, and a null array writes no booking elements.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("booking")]
		public Booking[] Bookings
		{
			get
			{
				return this.bookingsField;
			}
			set
			{
				this.bookingsField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class Booking
	{
		
		private BookingRoom[] roomsField;
		
		private Customer customerField;
		
		private string idField;
		
		private string distributorIdField;
		
		private string currencyField;
		
		/// <summary>
		/// date and lastModificationDate are plain strings that pass through as text without
		/// parsing, unlike the DateTime attributes on stays.
		/// </summary>
		private string dateField;
		
		/// <summary>
		/// totalAmount, paidAmount and dueAmount are separate decimals with no Specified flags, so
		/// all three are always written, as 0 when never set; no code here derives one of them from
		/// the others.
		/// </summary>
		private decimal totalAmountField;
		
		private decimal paidAmountField;
		
		private decimal dueAmountField;
		
		private string originField;
		
		private string originIdField;
		
		private string lastModificationDateField;
		
		/// <summary>
		/// paxCount has no Specified flag, so it is always written, as 0 when never set.
		/// </summary>
		private int paxCountField;

		/// <summary>
		/// rooms is wrapped: a rooms element holds one room child per entry, in array order.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("room", IsNullable=false)]
		public BookingRoom[] rooms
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

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string id
		{
			get
			{
				return this.idField;
			}
			set
			{
				this.idField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string distributorId
		{
			get
			{
				return this.distributorIdField;
			}
			set
			{
				this.distributorIdField = value;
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
		public string date
		{
			get
			{
				return this.dateField;
			}
			set
			{
				this.dateField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal totalAmount
		{
			get
			{
				return this.totalAmountField;
			}
			set
			{
				this.totalAmountField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal paidAmount
		{
			get
			{
				return this.paidAmountField;
			}
			set
			{
				this.paidAmountField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal dueAmount
		{
			get
			{
				return this.dueAmountField;
			}
			set
			{
				this.dueAmountField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string origin
		{
			get
			{
				return this.originField;
			}
			set
			{
				this.originField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string originId
		{
			get
			{
				return this.originIdField;
			}
			set
			{
				this.originIdField = value;
			}
		}

		/// <summary>
		/// customer, distributor and payment are child elements; each is omitted when null, and
		/// each stays null after reading if its element is absent.
		/// </summary>
		public Customer customer
		{
			get
			{
				return this.customerField;
			}
			set
			{
				this.customerField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string lastModificationDate
		{
			get
			{
				return this.lastModificationDateField;
			}
			set
			{
				this.lastModificationDateField = value;
			}
		}

		/// <summary>
		/// Writes a distributor element that holds a Comments wrapper with one Comment element per
		/// entry, each with a Name attribute and inner text.
		/// </summary>
		public BookingDistributor distributor { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int paxCount
		{
			get
			{
				return this.paxCountField;
			}
			set
			{
				this.paxCountField = value;
			}
		}

		/// <summary>
		/// payment nests a single psp element whose attributes hold the payment's reference, name,
		/// type, status, amount and token.
		/// </summary>
		public BookingPayment payment { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class BookingPayment
	{
		public PaymentPsp psp { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class PaymentPsp
	{
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string reference { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string name { get; set; }

		/// <summary>
		/// paymentType and status are enum attributes with no Specified flags, so both are always
		/// written; a new PaymentPsp goes out as OnlinePayment and Success, the first member of
		/// each enum.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public EPaymentType paymentType { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public EPaymentStatus status { get; set; }

		/// <summary>
		/// amount is always written, as 0 when never set.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal amount { get; set; }

		/// <summary>
		/// token and tokenExpiry are strings copied as text; tokenExpiry is not parsed as a date.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string token { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string tokenExpiry { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class Person
	{
		
		/// <summary>
		/// Person is the base class of Customer and BookingRoomGuest; XmlSerializer writes the
		/// inherited firstName, lastName and title as attributes on the derived element, for
		/// example on customer or guest.
		/// </summary>
		private string firstNameField;
		
		private string lastNameField;
		
		private string titleField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string firstName
		{
			get
			{
				return this.firstNameField;
			}
			set
			{
				this.firstNameField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string lastName
		{
			get
			{
				return this.lastNameField;
			}
			set
			{
				this.lastNameField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string title
		{
			get
			{
				return this.titleField;
			}
			set
			{
				this.titleField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class Customer : Person
	{
		
		private Contact contactField;
		
		private CreditCard creditCardField;

		/// <summary>
		/// Customer adds contact and creditCard as child elements, and comment as a child element
		/// with text, next to the inherited Person attributes.
		/// </summary>
		public Contact contact
		{
			get
			{
				return this.contactField;
			}
			set
			{
				this.contactField = value;
			}
		}

		public CreditCard creditCard
		{
			get
			{
				return this.creditCardField;
			}
			set
			{
				this.creditCardField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute()]
		public string comment { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class CommentTypeComment
	{
		
		private string nameField;
		
		private string valueField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name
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

		/// <summary>
		/// XmlText makes Value the element's text content, so a Comment is read as its Name
		/// attribute plus its inner text.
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
	public partial class BookingDistributor
	{
		[System.Xml.Serialization.XmlArrayItemAttribute("Comment", IsNullable=false)]
		public CommentTypeComment[] Comments { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class CreditCard
	{
		
		private CreditCardType cardTypeField;
		
		/// <summary>
		/// number, cardHolder and expiryDate are strings copied as text; expiryDate is not parsed.
		/// </summary>
		private string numberField;
		
		private string cardHolderField;
		
		private string expiryDateField;

		private bool cardTypeFieldSpecified;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string number
		{
			get
			{
				return this.numberField;
			}
			set
			{
				this.numberField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string cardHolder
		{
			get
			{
				return this.cardHolderField;
			}
			set
			{
				this.cardHolderField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string expiryDate
		{
			get
			{
				return this.expiryDateField;
			}
			set
			{
				this.expiryDateField = value;
			}
		}

		/// <summary>
		/// When reading, XmlSerializer sets this flag to true only if a cardType attribute was
		/// present, so a missing cardType reads back as Visa, the enum's first member, with the
		/// flag false.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool cardTypeSpecified
		{
			get
			{
				return this.cardTypeFieldSpecified;
			}
			set
			{
				this.cardTypeFieldSpecified = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public CreditCardType cardType
		{
			get
			{
				return this.cardTypeField;
			}
			set
			{
				this.cardTypeField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class Contact
	{
		
		private Address addressField;
		
		private string emailField;
		
		private string phoneField;
		
		private string faxField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string email
		{
			get
			{
				return this.emailField;
			}
			set
			{
				this.emailField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string phone
		{
			get
			{
				return this.phoneField;
			}
			set
			{
				this.phoneField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string fax
		{
			get
			{
				return this.faxField;
			}
			set
			{
				this.faxField = value;
			}
		}

		/// <summary>
		/// address is a child element of contact, while email, phone and fax are attributes of
		/// contact and are omitted when null.
		/// </summary>
		public Address address
		{
			get
			{
				return this.addressField;
			}
			set
			{
				this.addressField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class Address
	{
		
		private string postalCodeField;
		
		private string cityField;
		
		private string countryField;
		
		private string valueField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string postalCode
		{
			get
			{
				return this.postalCodeField;
			}
			set
			{
				this.postalCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string city
		{
			get
			{
				return this.cityField;
			}
			set
			{
				this.cityField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string country
		{
			get
			{
				return this.countryField;
			}
			set
			{
				this.countryField = value;
			}
		}

		/// <summary>
		/// XmlText puts Value in the address element's text, next to the postalCode, city and
		/// country attributes.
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
	public partial class BookingRoom
	{
		
		/// <summary>
		/// Each room carries its own status; a status that was never set is written as Create.
		/// </summary>
		private BookingRoomStatusCode statusField;
		
		private BookingRoomStay[] staysField;
		
		private BookingRoomExtra[] extrasField;
		
		private BookingRoomGuest[] guestsField;
		
		private string idField;
		
		private string uniqueIdField;

		/// <summary>
		/// stays, extras and guests are each wrapped: a stays element holds stay children, and
		/// extras and guests hold extra and guest children in the same way.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("stay")]
		public BookingRoomStay[] stays
		{
			get
			{
				return this.staysField;
			}
			set
			{
				this.staysField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayItemAttribute("extra")]
		public BookingRoomExtra[] extras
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

		[System.Xml.Serialization.XmlArrayItemAttribute("guest")]
		public BookingRoomGuest[] guests
		{
			get
			{
				return this.guestsField;
			}
			set
			{
				this.guestsField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string id
		{
			get
			{
				return this.idField;
			}
			set
			{
				this.idField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string uniqueId
		{
			get
			{
				return this.uniqueIdField;
			}
			set
			{
				this.uniqueIdField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public BookingRoomStatusCode status
		{
			get
			{
				return this.statusField;
			}
			set
			{
				this.statusField = value;
			}
		}
	}

	public partial class BookingRoomStay
	{
		/// <summary>
		/// from, to, quantity and unitPrice have no Specified flags, so all are always written; no
		/// code here multiplies quantity by unitPrice into a total.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime from { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime to { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int quantity { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal unitPrice { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string rateCode { get; set; }
	}

	public partial class BookingRoomExtra
	{
		
		private ExtraPricingType pricingTypeField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime from { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime to { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal unitPrice { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string extraCode { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int quantity { get; set; }

		/// <summary>
		/// inclusive is an int attribute, not a bool, so it is written as a number.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int inclusive { get; set; }

		/// <summary>
		/// pricingType has no Specified flag; when never set it goes out as PerStay.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ExtraPricingType pricingType
		{
			get
			{
				return this.pricingTypeField;
			}
			set
			{
				this.pricingTypeField = value;
			}
		}
	}

	public partial class BookingRoomGuest : Person
	{
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int ageRange { get; set; }

		/// <summary>
		/// Like the Specified flags elsewhere, this one is XmlIgnore; it only controls whether
		/// "bithdate" is written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool bithdateSpecified { get; set; }

		/// <summary>
		/// Reading XML without this attribute leaves bithdate at DateTime.MinValue and
		/// bithdateSpecified false.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime bithdate { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class Authentication
	{
		
		/// <summary>
		/// login and password are written as attributes of the authentication element and are
		/// omitted when null.
		/// </summary>
		private string loginField;
		
		private string passwordField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string login
		{
			get
			{
				return this.loginField;
			}
			set
			{
				this.loginField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string password
		{
			get
			{
				return this.passwordField;
			}
			set
			{
				this.passwordField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	public partial class FormattedTextTextType
	{
		
		/// <summary>
		/// Formatted and TextFormat are written only when their Specified flags are true, while
		/// Language and Value are left off when null.
		/// </summary>
		private bool formattedField;
		
		private bool formattedFieldSpecified;
		
		private string languageField;
		
		private FormattedTextTextTypeTextFormat textFormatField;
		
		private bool textFormatFieldSpecified;
		
		private string valueField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Formatted
		{
			get
			{
				return this.formattedField;
			}
			set
			{
				this.formattedField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool FormattedSpecified
		{
			get
			{
				return this.formattedFieldSpecified;
			}
			set
			{
				this.formattedFieldSpecified = value;
			}
		}

		/// <summary>
		/// DataType "language" makes XmlSerializer treat the attribute text as xs:language.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="language")]
		public string Language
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
		public FormattedTextTextTypeTextFormat TextFormat
		{
			get
			{
				return this.textFormatField;
			}
			set
			{
				this.textFormatField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool TextFormatSpecified
		{
			get
			{
				return this.textFormatFieldSpecified;
			}
			set
			{
				this.textFormatFieldSpecified = value;
			}
		}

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

	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class InventoryRateUpdateRQ
	{
		
		private Authentication authenticationField;

		private InventoryUpdate inventoryUpdateField;

		/// <summary>
		/// XmlIgnore keeps EchoToken out of the XML, so it lives only on the object and is empty
		/// after a message is read back.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string EchoToken { get; set; }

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

		public InventoryUpdate inventoryUpdate
		{
			get
			{
				return this.inventoryUpdateField;
			}
			set
			{
				this.inventoryUpdateField = value;
			}
		}
	}

	public partial class InventoryUpdate
	{
		
		private string hotelIdField;
		
		private object[] itemsField;
		

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string hotelId
		{
			get
			{
				return this.hotelIdField;
			}
			set
			{
				this.hotelIdField = value;
			}
		}

		/// <summary>
		/// Items holds only Room objects, each written as a room element; any other type in the
		/// array makes serialization throw.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("room", typeof(Room))]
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

	public partial class Room
	{
		
		private string idField;
		
		private Inventory inventoryField;
		
		private object[] itemsField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string id
		{
			get
			{
				return this.idField;
			}
			set
			{
				this.idField = value;
			}
		}

		/// <summary>
		/// A room holds an inventory element with its availability entries, and rate elements
		/// repeated from Items.
		/// </summary>
		public Inventory inventory
		{
			get
			{
				return this.inventoryField;
			}
			set
			{
				this.inventoryField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("rate", typeof(Rate))]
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

	public partial class Inventory
	{
		
		private object[] itemsField;

		[System.Xml.Serialization.XmlElementAttribute("availability", typeof(Availability))]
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

	public partial class DateInformation
	{
		
		private string dateField;
		
		private string fromField;
		
		private string toField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string date
		{
			get
			{
				// The getter formats dateValue as year-month-day text with the invariant culture,
				// so no time part and no local calendar reach the XML; when dateValue is null it
				// returns null, and XmlSerializer omits the attribute.
				return this.dateValue.HasValue ? this.dateValue.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				this.dateField = value;
			}
		}

		/// <summary>
		/// dateValue is ignored by XmlSerializer; it is the value that code sets, and the date
		/// attribute is derived from it when writing.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public System.DateTime? dateValue { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string from
		{
			get
			{
				// from and to are formatted in the same way from their nullable values; for
				// example, setting only fromValue and toValue writes from and to but no date
				// attribute.
				return this.fromValue.HasValue ? this.fromValue.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				this.fromField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public System.DateTime? fromValue { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string to
		{
			get
			{
				return this.toValue.HasValue ? this.toValue.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) : null;
			}
			set
			{
				this.toField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public System.DateTime? toValue { get; set; }
	}

	public partial class Availability : DateInformation
	{
		/// <summary>
		/// Availability adds a quantity to the inherited date attributes; quantity is always
		/// written, as 0 when never set.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int quantity { get; set; }
	}

	public partial class Rate
	{
		
		private string rateCodeField;
		
		private object[] itemsField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string rateCode
		{
			get
			{
				return this.rateCodeField;
			}
			set
			{
				this.rateCodeField = value;
			}
		}

		/// <summary>
		/// Items holds only Planning objects, written as repeated planning elements inside the
		/// rate.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("planning", typeof(Planning))]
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

	public partial class Planning : DateInformation
	{
		
		private object[] itemsField;

		/// <summary>
		/// Each restriction pairs a value with a Specified flag, so a Planning created in code
		/// writes only its date attributes until flags are set; for example, minimumStay = 2 with
		/// minimumStaySpecified = true writes minimumStay="2".
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool unitPriceSpecified { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal unitPrice { get; set; }

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool maximumStaySpecified { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int maximumStay { get; set; }

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool minimumStaySpecified { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int minimumStay { get; set; }

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool noArrivalSpecified { get; set; }

		/// <summary>
		/// noArrival, isClosed and noDeparture are bools; a false value is written only when its
		/// flag is true, so an absent attribute and an explicit false stay distinct in the XML.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool noArrival { get; set; }

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool isClosedSpecified { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool isClosed { get; set; }

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool noDepartureSpecified { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool noDeparture { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("occupancy", typeof(Occupancy))]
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

	public partial class Occupancy
	{
		/// <summary>
		/// All four counts and the price have no Specified flags, so all are always written; for
		/// example, setting only adultCount = 2 still writes childCount="0" and infantCount="0".
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public decimal unitPrice { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int adultCount { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int childCount { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int infantCount { get; set; }
	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class InventoryRateUpdateRS
	{
		
		private object[] itemsField;

		/// <summary>
		/// Results mix failure, success and warning entries; XmlSerializer picks the element name
		/// by exact runtime type, so a WarningType instance is written as warning, even though
		/// WarningType derives from FailureType.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("failure", typeof(FailureType))]
		[System.Xml.Serialization.XmlElementAttribute("success", typeof(SuccessType))]
		[System.Xml.Serialization.XmlElementAttribute("warning", typeof(WarningType))]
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
	public partial class SuccessType
	{
		
	}

	[System.SerializableAttribute()]
	public partial class FailureType
	{
		
		/// <summary>
		/// type and message are attributes and comment is a child element; each is omitted when
		/// null.
		/// </summary>
		private string typeField;
		
		private string messageField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string type
		{
			get
			{
				return this.typeField;
			}
			set
			{
				this.typeField = value;
			}
		}


		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string message
		{
			get
			{
				return this.messageField;
			}
			set
			{
				this.messageField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute()]
		public string comment { get; set; }
	}

	[System.SerializableAttribute()]
	public partial class WarningType : FailureType
	{
		
	}

}
