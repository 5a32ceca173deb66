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
	public partial class NearRoom {
		
		private string roomCodeField;
		
		private bool connectedField;
		
		private System.Nullable<decimal> distanceField;
		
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
		public bool Connected {
			get {
				return this.connectedField;
			}
			set {
				this.connectedField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> Distance {
			get {
				return this.distanceField;
			}
			set {
				this.distanceField = value;
			}
		}
	}
}
