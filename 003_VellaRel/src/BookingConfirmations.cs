/*
 * Carries the XML exchange that acknowledges bookings. The request holds credentials and one
 * hotel's flat list of per-room confirmations; the response holds success or failure entries.
 * XmlSerializer walks these classes, mapping each string and enum property to an XML attribute and
 * each object property to a child element.
 */
using System;
using System.Xml.Serialization;

namespace VellaRel
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class BookingAcknowledgmentRQ
	{
		
		private Authentication authenticationField;
		
		private BookingConfirmation bookingConfirmationsField;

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
		
		public BookingConfirmation bookingConfirmations
		{
			get
			{
				return this.bookingConfirmationsField;
			}
			set
			{
				this.bookingConfirmationsField = value;
			}
		}
	}

	public partial class BookingConfirmation
	{
		
		private string hotelIdField;
		
		private BookingRoomConfirmation[] bookingsField;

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
		/// XmlElement on an array writes each entry as a repeated bookingConfirmation element
		/// directly under bookingConfirmations, with no wrapper element; a null array writes none.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("bookingConfirmation")]
		public BookingRoomConfirmation[] Bookings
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

	public partial class BookingRoomConfirmation
	{
		
		private BookingRoomStatusCode statusField;
		
		private string idField;
		
		private string uniqueIdField;
		
		private string providerIdField;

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
		public string providerId
		{
			get
			{
				return this.providerIdField;
			}
			set
			{
				this.providerIdField = value;
			}
		}

		/// <summary>
		/// status is an enum value type with no Specified flag, so it is always written; an entry
		/// whose status was never set goes out as status="Create", the enum's first member.
		/// </summary>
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

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class BookingAcknowledgmentRS
	{
		
		private object[] itemsField;

		/// <summary>
		/// Each entry is written under the element name that matches its runtime type, success or
		/// failure, in array order; an entry of any other type makes serialization throw.
		/// </summary>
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
}
