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
	public partial class RoomRequirement {
		
		private string requirementCodeField;
		
		private string descriptionField;
		
		private bool superviseField;
		
		/// <remarks/>
		public string RequirementCode {
			get {
				return this.requirementCodeField;
			}
			set {
				this.requirementCodeField = value;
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
		public bool Supervise {
			get {
				return this.superviseField;
			}
			set {
				this.superviseField = value;
			}
		}
	}
}
