namespace ExternalChannel.DralaTec
{
	using System.CodeDom.Compiler;
	using System.Xml.Serialization;
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseRoom))]
	public partial class RoomInformation {
		
		private string roomCodeField;
		
		private string descriptionField;
		
		private string blockCodeField;
		
		private string blockDescriptionField;
		
		private string roomTypeCodeField;
		
		private string roomTypeDescriptionField;
		
		private System.Nullable<int> zoneCodeField;
		
		private string zoneDescriptionField;
		
		private string cleanZoneCodeField;
		
		private string cleanZoneDescriptionField;
		
		private System.Nullable<int> floorField;
		
		private bool isVirtualField;
		
		private bool activeField;
		
		private string[] roomDefinitionField;
		
		private RoomRequirement[] characteristicsField;
		
		private NearRoom[] nearRoomsField;
		
		private System.Nullable<System.DateTime> departureInformationField;
		
		/// <remarks/>
		public string RoomCode {
			get {
				return this.roomCodeField;
			}
			set {
				this.roomCodeField = value;
			}
		}
		
		/// <remarks/>
		public string Description {
			get {
				return this.descriptionField;
			}
			set {
				this.descriptionField = value;
			}
		}
		
		/// <remarks/>
		public string BlockCode {
			get {
				return this.blockCodeField;
			}
			set {
				this.blockCodeField = value;
			}
		}
		
		/// <remarks/>
		public string BlockDescription {
			get {
				return this.blockDescriptionField;
			}
			set {
				this.blockDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string RoomTypeCode {
			get {
				return this.roomTypeCodeField;
			}
			set {
				this.roomTypeCodeField = value;
			}
		}
		
		/// <remarks/>
		public string RoomTypeDescription {
			get {
				return this.roomTypeDescriptionField;
			}
			set {
				this.roomTypeDescriptionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<int> ZoneCode {
			get {
				return this.zoneCodeField;
			}
			set {
				this.zoneCodeField = value;
			}
		}
		
		/// <remarks/>
		public string ZoneDescription {
			get {
				return this.zoneDescriptionField;
			}
			set {
				this.zoneDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string CleanZoneCode {
			get {
				return this.cleanZoneCodeField;
			}
			set {
				this.cleanZoneCodeField = value;
			}
		}
		
		/// <remarks/>
		public string CleanZoneDescription {
			get {
				return this.cleanZoneDescriptionField;
			}
			set {
				this.cleanZoneDescriptionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<int> Floor {
			get {
				return this.floorField;
			}
			set {
				this.floorField = value;
			}
		}
		
		/// <remarks/>
		public bool IsVirtual {
			get {
				return this.isVirtualField;
			}
			set {
				this.isVirtualField = value;
			}
		}
		
		/// <remarks/>
		public bool Active {
			get {
				return this.activeField;
			}
			set {
				this.activeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Room")]
		public string[] RoomDefinition {
			get {
				return this.roomDefinitionField;
			}
			set {
				this.roomDefinitionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Characteristic")]
		public RoomRequirement[] Characteristics {
			get {
				return this.characteristicsField;
			}
			set {
				this.characteristicsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Room")]
		public NearRoom[] NearRooms {
			get {
				return this.nearRoomsField;
			}
			set {
				this.nearRoomsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<System.DateTime> DepartureInformation {
			get {
				return this.departureInformationField;
			}
			set {
				this.departureInformationField = value;
			}
		}
	}
}
