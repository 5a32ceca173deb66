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
	public partial class Payment {
		
		private long movementCodeField;
		
		private System.DateTime movementRegistryDateField;
		
		private string paymentReferenceField;
		
		private string paymentTerminalInformationField;
		
		private string movementPosCodeField;
		
		private decimal paymentValueField;
		
		private string paymentSectionCodeField;
		
		private string paymentSectionDescriptionField;
		
		private string paymentTypeCodeField;
		
		private string paymentTypeDescriptionField;
		
		private string currencyCodeField;
		
		private string currencyDescriptionField;
		
		private bool canceledField;
		
		private bool correctedField;
		
		private ResponseReceipt[] receiptsField;
		
		private string movementIdentifierField;
		
		/// <remarks/>
		public long MovementCode {
			get {
				return this.movementCodeField;
			}
			set {
				this.movementCodeField = value;
			}
		}
		
		/// <remarks/>
		public System.DateTime MovementRegistryDate {
			get {
				return this.movementRegistryDateField;
			}
			set {
				this.movementRegistryDateField = value;
			}
		}
		
		/// <remarks/>
		public string PaymentReference {
			get {
				return this.paymentReferenceField;
			}
			set {
				this.paymentReferenceField = value;
			}
		}
		
		/// <remarks/>
		public string PaymentTerminalInformation {
			get {
				return this.paymentTerminalInformationField;
			}
			set {
				this.paymentTerminalInformationField = value;
			}
		}
		
		/// <remarks/>
		public string MovementPosCode {
			get {
				return this.movementPosCodeField;
			}
			set {
				this.movementPosCodeField = value;
			}
		}
		
		/// <remarks/>
		public decimal PaymentValue {
			get {
				return this.paymentValueField;
			}
			set {
				this.paymentValueField = value;
			}
		}
		
		/// <remarks/>
		public string PaymentSectionCode {
			get {
				return this.paymentSectionCodeField;
			}
			set {
				this.paymentSectionCodeField = value;
			}
		}
		
		/// <remarks/>
		public string PaymentSectionDescription {
			get {
				return this.paymentSectionDescriptionField;
			}
			set {
				this.paymentSectionDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string PaymentTypeCode {
			get {
				return this.paymentTypeCodeField;
			}
			set {
				this.paymentTypeCodeField = value;
			}
		}
		
		/// <remarks/>
		public string PaymentTypeDescription {
			get {
				return this.paymentTypeDescriptionField;
			}
			set {
				this.paymentTypeDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string CurrencyCode {
			get {
				return this.currencyCodeField;
			}
			set {
				this.currencyCodeField = value;
			}
		}
		
		/// <remarks/>
		public string CurrencyDescription {
			get {
				return this.currencyDescriptionField;
			}
			set {
				this.currencyDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public bool Canceled {
			get {
				return this.canceledField;
			}
			set {
				this.canceledField = value;
			}
		}
		
		/// <remarks/>
		public bool Corrected {
			get {
				return this.correctedField;
			}
			set {
				this.correctedField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Receipt")]
		public ResponseReceipt[] Receipts {
			get {
				return this.receiptsField;
			}
			set {
				this.receiptsField = value;
			}
		}

		public string MovementIdentifier
		{
			get
			{
				return this.movementIdentifierField;
			}
			set
			{
				this.movementIdentifierField = value;
			}
		}
	}
}
