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
	public partial class ResponseChangeReservationError : ReservationChangeBase {
		
		private string errorField;
		
		private int errorCodeField;
		
		/// <remarks/>
		public string Error {
			get {
				return this.errorField;
			}
			set {
				this.errorField = value;
			}
		}
		
		/// <remarks/>
		public int ErrorCode {
			get {
				return this.errorCodeField;
			}
			set {
				this.errorCodeField = value;
			}
		}
	}
}
