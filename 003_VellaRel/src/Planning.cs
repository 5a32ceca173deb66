/*
 * Carries a planning synchronization exchange: the request sends credentials and a hotel id inside
 * inventoryUpdate. The response returns credentials plus an inventoryUpdate that holds hotelId,
 * resynch and an optional wholePlanning as attributes, and an optional period child element. Both
 * root classes carry the XML type name message, and XmlSerializer maps their scalar properties to
 * attributes and their object properties to child elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace VellaRel
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class PlanningSynchornizationRQ
	{
		
		private Authentication authenticationField;
		
		private InventoryUpdateRQ inventoryUpdateField;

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
		/// In the request, inventoryUpdate holds only the hotelId attribute; the response uses a
		/// different type under the same element name.
		/// </summary>
		public InventoryUpdateRQ inventoryUpdate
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

	public partial class InventoryUpdateRQ
	{		
		private string hotelIdField;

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
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute("message")]
	public partial class PlanningSynchornizationRS
	{		
		private Authentication authenticationField;
		
		private SyncInventoryUpdate inventoryUpdateField;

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

		public SyncInventoryUpdate inventoryUpdate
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

	public partial class SyncInventoryUpdate
	{		
		
		private string hotelIdField;

		/// <summary>
		/// resynch has no Specified flag, so it is always written, as false when never set.
		/// </summary>
		private bool resynchField;

		private bool wholePlanningField;

		private bool wholePlanningFieldSpecified;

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
		public bool resynch
		{
			get
			{
				return this.resynchField;
			}
			set
			{
				this.resynchField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool wholePlanning
		{
			get
			{
				return this.wholePlanningField;
			}
			set
			{
				this.wholePlanningField = value;
			}
		}
		
		/// <summary>
		/// This flag is not written as its own attribute; it only controls whether
		/// "wholePlanning" is written.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool wholePlanningSpecified
		{
			get
			{
				return this.wholePlanningFieldSpecified;
			}
			set
			{
				this.wholePlanningFieldSpecified = value;
			}
		}

		/// <summary>
		/// When period is null, no period element is written. When it is present, from and to are
		/// always written as xs:dateTime because neither has a Specified flag, and reading a period
		/// that lacks either attribute leaves it at DateTime.MinValue.
		/// </summary>
		public SyncInventoryUpdatePeriod period { get; set; }
	}
	
	public partial class SyncInventoryUpdatePeriod
	{		
		private System.DateTime fromField;
		
		private System.DateTime toField;
		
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
	}
}
