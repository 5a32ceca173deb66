namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class AvailBaseQuantity {
        
        private string roomTypeBaseQuantityField;
        
        private string allotmentNotSellField;
        
        private string reservedRoomsField;
        
        private string blockRoomsField;
        
        private string guaranteedNotSellField;
        
        private string occupiedRoomsField;
        
        private string salesStatesNotSellField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RoomTypeBaseQuantity {
            get {
                return this.roomTypeBaseQuantityField;
            }
            set {
                this.roomTypeBaseQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllotmentNotSell {
            get {
                return this.allotmentNotSellField;
            }
            set {
                this.allotmentNotSellField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ReservedRooms {
            get {
                return this.reservedRoomsField;
            }
            set {
                this.reservedRoomsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BlockRooms {
            get {
                return this.blockRoomsField;
            }
            set {
                this.blockRoomsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string GuaranteedNotSell {
            get {
                return this.guaranteedNotSellField;
            }
            set {
                this.guaranteedNotSellField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OccupiedRooms {
            get {
                return this.occupiedRoomsField;
            }
            set {
                this.occupiedRoomsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SalesStatesNotSell {
            get {
                return this.salesStatesNotSellField;
            }
            set {
                this.salesStatesNotSellField = value;
            }
        }
    }
}
