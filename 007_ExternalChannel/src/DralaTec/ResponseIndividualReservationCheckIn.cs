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
	public partial class ResponseIndividualReservationCheckIn : ReservationCheckInBase {
		
		private ResponseRoomReservation reservationField;
		
		/// <remarks/>
		public ResponseRoomReservation Reservation {
			get {
				return this.reservationField;
			}
			set {
				this.reservationField = value;
			}
		}
	}
}
