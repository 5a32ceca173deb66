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
	public partial class ResponseIndividualChangeReservation : ReservationChangeBase {
		
		private string[] commentListField;
		
		private ResponseUpgrade upgradeField;
		
		private ResponseUpsell[] upsellsField;
		
		private ResponseAdditionalServiceOp[] aditionalServicesField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Comment")]
		public string[] CommentList {
			get {
				return this.commentListField;
			}
			set {
				this.commentListField = value;
			}
		}
		
		/// <remarks/>
		public ResponseUpgrade Upgrade {
			get {
				return this.upgradeField;
			}
			set {
				this.upgradeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Upsell")]
		public ResponseUpsell[] Upsells {
			get {
				return this.upsellsField;
			}
			set {
				this.upsellsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("AditionalService")]
		public ResponseAdditionalServiceOp[] AditionalServices {
			get {
				return this.aditionalServicesField;
			}
			set {
				this.aditionalServicesField = value;
			}
		}
	}
}
