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
	public partial class ReservationDayPrice {
		
		private System.Nullable<decimal> priceDayField;
		
		private string currencyCodeField;
		
		private string currencyDescriptionField;
		
		private System.DateTime dateField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> PriceDay {
			get {
				return this.priceDayField;
			}
			set {
				this.priceDayField = value;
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
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public System.DateTime Date {
			get {
				return this.dateField;
			}
			set {
				this.dateField = value;
			}
		}
	}
}
