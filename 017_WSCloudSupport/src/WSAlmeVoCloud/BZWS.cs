namespace WSCloudSupport.WSAlmeVoCloud {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <summary>
    /// Proxy of the kiosk booking service (BZWS). Every operation answers with a serialized
    /// ExecutionResult or a status text; the caller sets Url.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BZWSSoap", Namespace="https://AlmeVo/Web/Services/")]
    public class BZWS : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetRoomTypesForBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRoomTypesForBooking(string username, string password) {
            object[] results = this.Invoke("GetRoomTypesForBooking", new object[] {
                        username,
                        password});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetRoomTypesForBookingByRoomsAvailable", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRoomTypesForBookingByRoomsAvailable(string username, string password, System.DateTime arrivalDate, System.DateTime departureDate, short paxs) {
            object[] results = this.Invoke("GetRoomTypesForBookingByRoomsAvailable", new object[] {
                        username,
                        password,
                        arrivalDate,
                        departureDate,
                        paxs});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/CreateBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateBooking(string username, string password, string pmsBaseReservationInfos, double promoInstance, string references, short displayPriceType) {
            object[] results = this.Invoke("CreateBooking", new object[] {
                        username,
                        password,
                        pmsBaseReservationInfos,
                        promoInstance,
                        references,
                        displayPriceType});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/CancelPendingBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CancelPendingBooking(string username, string password, string blockKeyId, System.Guid reservationId) {
            object[] results = this.Invoke("CancelPendingBooking", new object[] {
                        username,
                        password,
                        blockKeyId,
                        reservationId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ConfirmCreditCardTransactionBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ConfirmCreditCardTransactionBooking(string username, string password, System.Guid reference, out string message) {
            object[] results = this.Invoke("ConfirmCreditCardTransactionBooking", new object[] {
                        username,
                        password,
                        reference});
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/CreatePayPalPaymentBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreatePayPalPaymentBooking(string username, string password, string pmsBaseReservationInfos, double promoInstance, string references, short displayPriceType, string urlOK, string urlError) {
            object[] results = this.Invoke("CreatePayPalPaymentBooking", new object[] {
                        username,
                        password,
                        pmsBaseReservationInfos,
                        promoInstance,
                        references,
                        displayPriceType,
                        urlOK,
                        urlError});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ConfirmPayPalPaymentBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ConfirmPayPalPaymentBooking(string username, string password, System.Guid reference, out string message) {
            object[] results = this.Invoke("ConfirmPayPalPaymentBooking", new object[] {
                        username,
                        password,
                        reference});
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/CancelPayPalPaymentBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CancelPayPalPaymentBooking(string username, string password, System.Guid reference, out string message) {
            object[] results = this.Invoke("CancelPayPalPaymentBooking", new object[] {
                        username,
                        password,
                        reference});
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetBookingUrl", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetBookingUrl(string username, string password, string users, string domain, string bookingDomain, string locale) {
            object[] results = this.Invoke("GetBookingUrl", new object[] {
                        username,
                        password,
                        users,
                        domain,
                        bookingDomain,
                        locale});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/AttachReservation", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AttachReservation(string username, string password, short communitySiteId, System.Guid blockId, System.Guid reservationId, string blockKeyId, string login, string passwd, out string message) {
            object[] results = this.Invoke("AttachReservation", new object[] {
                        username,
                        password,
                        communitySiteId,
                        blockId,
                        reservationId,
                        blockKeyId,
                        login,
                        passwd});
            message = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetPMSVersion", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPMSVersion(string username, string password) {
            object[] results = this.Invoke("GetPMSVersion", new object[] {
                        username,
                        password});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ManualCheckIn", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ManualCheckIn(string username, string password, System.Guid blockId, System.Guid reservationId) {
            object[] results = this.Invoke("ManualCheckIn", new object[] {
                        username,
                        password,
                        blockId,
                        reservationId});
            return ((string)(results[0]));
        }
    }
}
