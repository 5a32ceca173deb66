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
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseIndividualReservationCheckIn))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseReservationCheckInError))]
	public partial class ReservationCheckInBase {
		
		private string hotelCodeField;
		
		private string hotelNameField;
		
		private string reservationCodeField;
		
		private System.Nullable<long> reseCodeField;
		
		private System.Nullable<int> reseYearField;
		
		private string roomCodeField;
		
		private System.Nullable<EManageOperationType> operationField;
		
		private string orderField;
		
		/// <remarks/>
		public string HotelCode {
			get {
				return this.hotelCodeField;
			}
			set {
				this.hotelCodeField = value;
			}
		}
		
		/// <remarks/>
		public string HotelName {
			get {
				return this.hotelNameField;
			}
			set {
				this.hotelNameField = value;
			}
		}
		
		/// <remarks/>
		public string ReservationCode {
			get {
				return this.reservationCodeField;
			}
			set {
				this.reservationCodeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<long> ReseCode {
			get {
				return this.reseCodeField;
			}
			set {
				this.reseCodeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<int> ReseYear {
			get {
				return this.reseYearField;
			}
			set {
				this.reseYearField = value;
			}
		}
		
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
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<EManageOperationType> Operation {
			get {
				return this.operationField;
			}
			set {
				this.operationField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Order {
			get {
				return this.orderField;
			}
			set {
				this.orderField = value;
			}
		}
	}
}
