/*
 * Describes one invoice document for XML serialization: an optional type, an identifier and one
 * Item holding either a warning text or the document bytes.
 */
using System;
using System.Xml.Serialization;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
	[Serializable]
    public class InvoiceDocumentInformation
    {
		[XmlElement(ElementName = "DocumentType")]
        public EInvoiceDocumentType? DocumentType { get; set; }

		[XmlElement(ElementName = "DocumentIdentifier")]
		public string DocumentIdentifier { get; set; }
        
        /// <summary>
        /// XmlSerializer picks the element name from Item's runtime type: a string is written as
        /// DocumentWarning, a byte array as Document.
        /// </summary>
        [XmlElement("DocumentWarning", typeof(String))]
        [XmlElement("Document", typeof(byte[]))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
        private object itemField;
    }
}
