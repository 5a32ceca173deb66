namespace WSCloudSupport.WSAlmeVoCloud {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AlmeVoBookingServiceSoap", Namespace="https://AlmeVo/Web/Services/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RateUploadType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VideoItemType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VideoDescriptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TextDescriptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImageItemType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImageDescriptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TransportationsType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FormattedTextType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BasicPropertyInfoType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomRateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomStayType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HotelReservationType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomStayCandidateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RailPassengerCategoryType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompartmentType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RailAccommDetailType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NetworkCodeType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EquipmentType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LocationType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VehicleCoreType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PaymentFormType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StreetNmbrType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GeneralMapping))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseObject))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KioskFilterArgument[]))]
    public class AlmeVoBookingService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private AuthHeader authHeaderValueField;
        
        private System.Threading.SendOrPostCallback GetNomenclaturesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetNomenclaturesTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback BookingChannelManagementOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBookingChannelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInfoHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportBookingOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportReservationsIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback SyncProductsLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback TestSyncProductsLinesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEntitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExternalChannelNotificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExternalChannelNotificationTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExternalChannelNotificationClearOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelAvailabilityTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCloudOnePricesOperationCompleted;
        
        private System.Threading.SendOrPostCallback BookingOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelPricesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetExternalChannelPricesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPricesAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRoomTypesTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBasicAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBasicAvailabilityTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetHotelSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskFindReservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetReservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskUpdateReservationStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskUpdateGroupStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskUpdateReservationGuestsOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskUpdateReservationDetailsOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskCreateReservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetAvailableRoomTypePricesOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetRoomTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskAddReservationPaymentOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskAddReservationUpsellItemsOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback KioskGetImageListOperationCompleted;
        
        private System.Threading.SendOrPostCallback AssignReservationRoomOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportHotelStatisticsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ExportInvoiceOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public AlmeVoBookingService() {
            this.Url = global::WSCloudSupport.Properties.Settings.Default.WSCloudSupport_WSAlmeVoCloud_AlmeVoBookingService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public AuthHeader AuthHeaderValue {
            get {
                return this.authHeaderValueField;
            }
            set {
                this.authHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event GetNomenclaturesCompletedEventHandler GetNomenclaturesCompleted;
        
        /// <remarks/>
        public event GetNomenclaturesTestCompletedEventHandler GetNomenclaturesTestCompleted;
        
        /// <remarks/>
        public event GetAvailabilityCompletedEventHandler GetAvailabilityCompleted;
        
        /// <remarks/>
        public event BookingChannelManagementCompletedEventHandler BookingChannelManagementCompleted;
        
        /// <remarks/>
        public event GetBookingChannelCompletedEventHandler GetBookingChannelCompleted;
        
        /// <remarks/>
        public event GetInfoHotelCompletedEventHandler GetInfoHotelCompleted;
        
        /// <remarks/>
        public event ExportBookingCompletedEventHandler ExportBookingCompleted;
        
        /// <remarks/>
        public event ExportReservationsIdCompletedEventHandler ExportReservationsIdCompleted;
        
        /// <remarks/>
        public event SyncProductsLinesCompletedEventHandler SyncProductsLinesCompleted;
        
        /// <remarks/>
        public event TestSyncProductsLinesCompletedEventHandler TestSyncProductsLinesCompleted;
        
        /// <remarks/>
        public event GetEntitiesCompletedEventHandler GetEntitiesCompleted;
        
        /// <remarks/>
        public event GetClientsCompletedEventHandler GetClientsCompleted;
        
        /// <remarks/>
        public event ExternalChannelNotificationCompletedEventHandler ExternalChannelNotificationCompleted;
        
        /// <remarks/>
        public event ExternalChannelNotificationTestCompletedEventHandler ExternalChannelNotificationTestCompleted;
        
        /// <remarks/>
        public event ExternalChannelNotificationClearCompletedEventHandler ExternalChannelNotificationClearCompleted;
        
        /// <remarks/>
        public event GetExternalChannelAvailabilityTestCompletedEventHandler GetExternalChannelAvailabilityTestCompleted;
        
        /// <remarks/>
        public event GetCloudOnePricesCompletedEventHandler GetCloudOnePricesCompleted;
        
        /// <remarks/>
        public event BookingCompletedEventHandler BookingCompleted;
        
        /// <remarks/>
        public event GetExternalChannelAvailabilityCompletedEventHandler GetExternalChannelAvailabilityCompleted;
        
        /// <remarks/>
        public event GetExternalChannelPricesCompletedEventHandler GetExternalChannelPricesCompleted;
        
        /// <remarks/>
        public event SetExternalChannelPricesCompletedEventHandler SetExternalChannelPricesCompleted;
        
        /// <remarks/>
        public event GetPricesAvailabilityCompletedEventHandler GetPricesAvailabilityCompleted;
        
        /// <remarks/>
        public event GetRoomTypesCompletedEventHandler GetRoomTypesCompleted;
        
        /// <remarks/>
        public event GetRoomTypesTestCompletedEventHandler GetRoomTypesTestCompleted;
        
        /// <remarks/>
        public event GetBasicAvailabilityCompletedEventHandler GetBasicAvailabilityCompleted;
        
        /// <remarks/>
        public event GetBasicAvailabilityTestCompletedEventHandler GetBasicAvailabilityTestCompleted;
        
        /// <remarks/>
        public event KioskGetHotelSettingsCompletedEventHandler KioskGetHotelSettingsCompleted;
        
        /// <remarks/>
        public event KioskFindReservationCompletedEventHandler KioskFindReservationCompleted;
        
        /// <remarks/>
        public event KioskGetReservationCompletedEventHandler KioskGetReservationCompleted;
        
        /// <remarks/>
        public event KioskUpdateReservationStatusCompletedEventHandler KioskUpdateReservationStatusCompleted;
        
        /// <remarks/>
        public event KioskUpdateGroupStatusCompletedEventHandler KioskUpdateGroupStatusCompleted;
        
        /// <remarks/>
        public event KioskUpdateReservationGuestsCompletedEventHandler KioskUpdateReservationGuestsCompleted;
        
        /// <remarks/>
        public event KioskUpdateReservationDetailsCompletedEventHandler KioskUpdateReservationDetailsCompleted;
        
        /// <remarks/>
        public event KioskCreateReservationCompletedEventHandler KioskCreateReservationCompleted;
        
        /// <remarks/>
        public event KioskGetAvailableRoomTypePricesCompletedEventHandler KioskGetAvailableRoomTypePricesCompleted;
        
        /// <remarks/>
        public event KioskGetRoomsCompletedEventHandler KioskGetRoomsCompleted;
        
        /// <remarks/>
        public event KioskGetRoomTypesCompletedEventHandler KioskGetRoomTypesCompleted;
        
        /// <remarks/>
        public event KioskAddReservationPaymentCompletedEventHandler KioskAddReservationPaymentCompleted;
        
        /// <remarks/>
        public event KioskAddReservationUpsellItemsCompletedEventHandler KioskAddReservationUpsellItemsCompleted;
        
        /// <remarks/>
        public event KioskGetImageCompletedEventHandler KioskGetImageCompleted;
        
        /// <remarks/>
        public event KioskGetImageListCompletedEventHandler KioskGetImageListCompleted;
        
        /// <remarks/>
        public event AssignReservationRoomCompletedEventHandler AssignReservationRoomCompleted;
        
        /// <remarks/>
        public event ExportHotelStatisticsCompletedEventHandler ExportHotelStatisticsCompleted;
        
        /// <remarks/>
        public event ExportInvoiceCompletedEventHandler ExportInvoiceCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetNomenclatures", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("NomenclatureRequest", Namespace="https://AlmeVo/Web/Services/")]
        public NomenclatureResponse GetNomenclatures([System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] NomenclatureRequest request) {
            object[] results = this.Invoke("GetNomenclatures", new object[] {
                        request});
            return ((NomenclatureResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetNomenclaturesAsync(NomenclatureRequest request) {
            this.GetNomenclaturesAsync(request, null);
        }
        
        /// <remarks/>
        public void GetNomenclaturesAsync(NomenclatureRequest request, object userState) {
            if ((this.GetNomenclaturesOperationCompleted == null)) {
                this.GetNomenclaturesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNomenclaturesOperationCompleted);
            }
            this.InvokeAsync("GetNomenclatures", new object[] {
                        request}, this.GetNomenclaturesOperationCompleted, userState);
        }
        
        private void OnGetNomenclaturesOperationCompleted(object arg) {
            if ((this.GetNomenclaturesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNomenclaturesCompleted(this, new GetNomenclaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetNomenclaturesTest", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public NomenclatureResponse GetNomenclaturesTest(string publicKey, string culture, string hotelId, string user, string password, string nomenclatureId) {
            object[] results = this.Invoke("GetNomenclaturesTest", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        user,
                        password,
                        nomenclatureId});
            return ((NomenclatureResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetNomenclaturesTestAsync(string publicKey, string culture, string hotelId, string user, string password, string nomenclatureId) {
            this.GetNomenclaturesTestAsync(publicKey, culture, hotelId, user, password, nomenclatureId, null);
        }
        
        /// <remarks/>
        public void GetNomenclaturesTestAsync(string publicKey, string culture, string hotelId, string user, string password, string nomenclatureId, object userState) {
            if ((this.GetNomenclaturesTestOperationCompleted == null)) {
                this.GetNomenclaturesTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNomenclaturesTestOperationCompleted);
            }
            this.InvokeAsync("GetNomenclaturesTest", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        user,
                        password,
                        nomenclatureId}, this.GetNomenclaturesTestOperationCompleted, userState);
        }
        
        private void OnGetNomenclaturesTestOperationCompleted(object arg) {
            if ((this.GetNomenclaturesTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNomenclaturesTestCompleted(this, new GetNomenclaturesTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetAvailability", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BookingAvailabilityResponse GetAvailability(BookingAvailabilityRequest request) {
            object[] results = this.Invoke("GetAvailability", new object[] {
                        request});
            return ((BookingAvailabilityResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetAvailabilityAsync(BookingAvailabilityRequest request) {
            this.GetAvailabilityAsync(request, null);
        }
        
        /// <remarks/>
        public void GetAvailabilityAsync(BookingAvailabilityRequest request, object userState) {
            if ((this.GetAvailabilityOperationCompleted == null)) {
                this.GetAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAvailabilityOperationCompleted);
            }
            this.InvokeAsync("GetAvailability", new object[] {
                        request}, this.GetAvailabilityOperationCompleted, userState);
        }
        
        private void OnGetAvailabilityOperationCompleted(object arg) {
            if ((this.GetAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAvailabilityCompleted(this, new GetAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/BookingChannelManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("BookingChannelRequest", Namespace="https://AlmeVo/Web/Services/")]
        public BookingChannelManagementResponse BookingChannelManagement([System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] BookingChannelRequest bookingChannelUpdateRequest) {
            object[] results = this.Invoke("BookingChannelManagement", new object[] {
                        bookingChannelUpdateRequest});
            return ((BookingChannelManagementResponse)(results[0]));
        }
        
        /// <remarks/>
        public void BookingChannelManagementAsync(BookingChannelRequest bookingChannelUpdateRequest) {
            this.BookingChannelManagementAsync(bookingChannelUpdateRequest, null);
        }
        
        /// <remarks/>
        public void BookingChannelManagementAsync(BookingChannelRequest bookingChannelUpdateRequest, object userState) {
            if ((this.BookingChannelManagementOperationCompleted == null)) {
                this.BookingChannelManagementOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBookingChannelManagementOperationCompleted);
            }
            this.InvokeAsync("BookingChannelManagement", new object[] {
                        bookingChannelUpdateRequest}, this.BookingChannelManagementOperationCompleted, userState);
        }
        
        private void OnBookingChannelManagementOperationCompleted(object arg) {
            if ((this.BookingChannelManagementCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BookingChannelManagementCompleted(this, new BookingChannelManagementCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetBookingChannel", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")]
        public BookingChannelResponse GetBookingChannel([System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] System.Guid BookingChannelId) {
            object[] results = this.Invoke("GetBookingChannel", new object[] {
                        BookingChannelId});
            return ((BookingChannelResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetBookingChannelAsync(System.Guid BookingChannelId) {
            this.GetBookingChannelAsync(BookingChannelId, null);
        }
        
        /// <remarks/>
        public void GetBookingChannelAsync(System.Guid BookingChannelId, object userState) {
            if ((this.GetBookingChannelOperationCompleted == null)) {
                this.GetBookingChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBookingChannelOperationCompleted);
            }
            this.InvokeAsync("GetBookingChannel", new object[] {
                        BookingChannelId}, this.GetBookingChannelOperationCompleted, userState);
        }
        
        private void OnGetBookingChannelOperationCompleted(object arg) {
            if ((this.GetBookingChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBookingChannelCompleted(this, new GetBookingChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetInfoHotel", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")]
        public HotelDataResponse GetInfoHotel() {
            object[] results = this.Invoke("GetInfoHotel", new object[0]);
            return ((HotelDataResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetInfoHotelAsync() {
            this.GetInfoHotelAsync(null);
        }
        
        /// <remarks/>
        public void GetInfoHotelAsync(object userState) {
            if ((this.GetInfoHotelOperationCompleted == null)) {
                this.GetInfoHotelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInfoHotelOperationCompleted);
            }
            this.InvokeAsync("GetInfoHotel", new object[0], this.GetInfoHotelOperationCompleted, userState);
        }
        
        private void OnGetInfoHotelOperationCompleted(object arg) {
            if ((this.GetInfoHotelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInfoHotelCompleted(this, new GetInfoHotelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExportBooking", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseResponse ExportBooking() {
            object[] results = this.Invoke("ExportBooking", new object[0]);
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExportBookingAsync() {
            this.ExportBookingAsync(null);
        }
        
        /// <remarks/>
        public void ExportBookingAsync(object userState) {
            if ((this.ExportBookingOperationCompleted == null)) {
                this.ExportBookingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportBookingOperationCompleted);
            }
            this.InvokeAsync("ExportBooking", new object[0], this.ExportBookingOperationCompleted, userState);
        }
        
        private void OnExportBookingOperationCompleted(object arg) {
            if ((this.ExportBookingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportBookingCompleted(this, new ExportBookingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExportReservationsId", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseResponse ExportReservationsId() {
            object[] results = this.Invoke("ExportReservationsId", new object[0]);
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExportReservationsIdAsync() {
            this.ExportReservationsIdAsync(null);
        }
        
        /// <remarks/>
        public void ExportReservationsIdAsync(object userState) {
            if ((this.ExportReservationsIdOperationCompleted == null)) {
                this.ExportReservationsIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportReservationsIdOperationCompleted);
            }
            this.InvokeAsync("ExportReservationsId", new object[0], this.ExportReservationsIdOperationCompleted, userState);
        }
        
        private void OnExportReservationsIdOperationCompleted(object arg) {
            if ((this.ExportReservationsIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportReservationsIdCompleted(this, new ExportReservationsIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/SyncProductsLines", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseResponse SyncProductsLines() {
            object[] results = this.Invoke("SyncProductsLines", new object[0]);
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void SyncProductsLinesAsync() {
            this.SyncProductsLinesAsync(null);
        }
        
        /// <remarks/>
        public void SyncProductsLinesAsync(object userState) {
            if ((this.SyncProductsLinesOperationCompleted == null)) {
                this.SyncProductsLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSyncProductsLinesOperationCompleted);
            }
            this.InvokeAsync("SyncProductsLines", new object[0], this.SyncProductsLinesOperationCompleted, userState);
        }
        
        private void OnSyncProductsLinesOperationCompleted(object arg) {
            if ((this.SyncProductsLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SyncProductsLinesCompleted(this, new SyncProductsLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/TestSyncProductsLines", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseResponse TestSyncProductsLines(string publicKey, string culture, string hotelId, string user, string password) {
            object[] results = this.Invoke("TestSyncProductsLines", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        user,
                        password});
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void TestSyncProductsLinesAsync(string publicKey, string culture, string hotelId, string user, string password) {
            this.TestSyncProductsLinesAsync(publicKey, culture, hotelId, user, password, null);
        }
        
        /// <remarks/>
        public void TestSyncProductsLinesAsync(string publicKey, string culture, string hotelId, string user, string password, object userState) {
            if ((this.TestSyncProductsLinesOperationCompleted == null)) {
                this.TestSyncProductsLinesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTestSyncProductsLinesOperationCompleted);
            }
            this.InvokeAsync("TestSyncProductsLines", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        user,
                        password}, this.TestSyncProductsLinesOperationCompleted, userState);
        }
        
        private void OnTestSyncProductsLinesOperationCompleted(object arg) {
            if ((this.TestSyncProductsLinesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TestSyncProductsLinesCompleted(this, new TestSyncProductsLinesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetEntities", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EntitiesResponse GetEntities(EntitiesRequest request) {
            object[] results = this.Invoke("GetEntities", new object[] {
                        request});
            return ((EntitiesResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetEntitiesAsync(EntitiesRequest request) {
            this.GetEntitiesAsync(request, null);
        }
        
        /// <remarks/>
        public void GetEntitiesAsync(EntitiesRequest request, object userState) {
            if ((this.GetEntitiesOperationCompleted == null)) {
                this.GetEntitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEntitiesOperationCompleted);
            }
            this.InvokeAsync("GetEntities", new object[] {
                        request}, this.GetEntitiesOperationCompleted, userState);
        }
        
        private void OnGetEntitiesOperationCompleted(object arg) {
            if ((this.GetEntitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEntitiesCompleted(this, new GetEntitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetClients", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ClientsResponse GetClients(ClientsRequest request) {
            object[] results = this.Invoke("GetClients", new object[] {
                        request});
            return ((ClientsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetClientsAsync(ClientsRequest request) {
            this.GetClientsAsync(request, null);
        }
        
        /// <remarks/>
        public void GetClientsAsync(ClientsRequest request, object userState) {
            if ((this.GetClientsOperationCompleted == null)) {
                this.GetClientsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientsOperationCompleted);
            }
            this.InvokeAsync("GetClients", new object[] {
                        request}, this.GetClientsOperationCompleted, userState);
        }
        
        private void OnGetClientsOperationCompleted(object arg) {
            if ((this.GetClientsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetClientsCompleted(this, new GetClientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExternalChannelNotification", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")]
        public BaseResponse ExternalChannelNotification([System.Xml.Serialization.XmlElementAttribute("externalChannelNotification", Namespace="https://AlmeVo/Web/Services/")] ExternalChannelNotificationRequest externalChannelNotification1) {
            object[] results = this.Invoke("ExternalChannelNotification", new object[] {
                        externalChannelNotification1});
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExternalChannelNotificationAsync(ExternalChannelNotificationRequest externalChannelNotification1) {
            this.ExternalChannelNotificationAsync(externalChannelNotification1, null);
        }
        
        /// <remarks/>
        public void ExternalChannelNotificationAsync(ExternalChannelNotificationRequest externalChannelNotification1, object userState) {
            if ((this.ExternalChannelNotificationOperationCompleted == null)) {
                this.ExternalChannelNotificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExternalChannelNotificationOperationCompleted);
            }
            this.InvokeAsync("ExternalChannelNotification", new object[] {
                        externalChannelNotification1}, this.ExternalChannelNotificationOperationCompleted, userState);
        }
        
        private void OnExternalChannelNotificationOperationCompleted(object arg) {
            if ((this.ExternalChannelNotificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExternalChannelNotificationCompleted(this, new ExternalChannelNotificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExternalChannelNotificationTest", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")]
        public BaseResponse ExternalChannelNotificationTest([System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string publicKey, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string culture, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string hotelId, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string userName, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string password, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string channelName, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string entityCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string operatorCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string allotmentCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string priceRateCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string roomTypeCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string ratePlanCode) {
            object[] results = this.Invoke("ExternalChannelNotificationTest", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        userName,
                        password,
                        channelName,
                        entityCode,
                        operatorCode,
                        allotmentCode,
                        priceRateCode,
                        roomTypeCode,
                        ratePlanCode});
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExternalChannelNotificationTestAsync(string publicKey, string culture, string hotelId, string userName, string password, string channelName, string entityCode, string operatorCode, string allotmentCode, string priceRateCode, string roomTypeCode, string ratePlanCode) {
            this.ExternalChannelNotificationTestAsync(publicKey, culture, hotelId, userName, password, channelName, entityCode, operatorCode, allotmentCode, priceRateCode, roomTypeCode, ratePlanCode, null);
        }
        
        /// <remarks/>
        public void ExternalChannelNotificationTestAsync(string publicKey, string culture, string hotelId, string userName, string password, string channelName, string entityCode, string operatorCode, string allotmentCode, string priceRateCode, string roomTypeCode, string ratePlanCode, object userState) {
            if ((this.ExternalChannelNotificationTestOperationCompleted == null)) {
                this.ExternalChannelNotificationTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExternalChannelNotificationTestOperationCompleted);
            }
            this.InvokeAsync("ExternalChannelNotificationTest", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        userName,
                        password,
                        channelName,
                        entityCode,
                        operatorCode,
                        allotmentCode,
                        priceRateCode,
                        roomTypeCode,
                        ratePlanCode}, this.ExternalChannelNotificationTestOperationCompleted, userState);
        }
        
        private void OnExternalChannelNotificationTestOperationCompleted(object arg) {
            if ((this.ExternalChannelNotificationTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExternalChannelNotificationTestCompleted(this, new ExternalChannelNotificationTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExternalChannelNotificationClear", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")]
        public BaseResponse ExternalChannelNotificationClear() {
            object[] results = this.Invoke("ExternalChannelNotificationClear", new object[0]);
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExternalChannelNotificationClearAsync() {
            this.ExternalChannelNotificationClearAsync(null);
        }
        
        /// <remarks/>
        public void ExternalChannelNotificationClearAsync(object userState) {
            if ((this.ExternalChannelNotificationClearOperationCompleted == null)) {
                this.ExternalChannelNotificationClearOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExternalChannelNotificationClearOperationCompleted);
            }
            this.InvokeAsync("ExternalChannelNotificationClear", new object[0], this.ExternalChannelNotificationClearOperationCompleted, userState);
        }
        
        private void OnExternalChannelNotificationClearOperationCompleted(object arg) {
            if ((this.ExternalChannelNotificationClearCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExternalChannelNotificationClearCompleted(this, new ExternalChannelNotificationClearCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetExternalChannelAvailabilityTest", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
        public GetExternalChannelAvailabilityTestResult GetExternalChannelAvailabilityTest([System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string publicKey, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string culture, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string hotelId, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string userName, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string password, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string channelName, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string fromDate, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string toDate, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string entityCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string agencyCode, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string roomTypeCodes, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string ratePlanCode1, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string allotmentCode1, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string operatorCode1, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string ratePlanCode2, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string allotmentCode2, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string operatorCode2, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string ratePlanCode3, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string allotmentCode3, [System.Xml.Serialization.XmlElementAttribute(Namespace="https://AlmeVo/Web/Services/")] string operatorCode3) {
            object[] results = this.Invoke("GetExternalChannelAvailabilityTest", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        userName,
                        password,
                        channelName,
                        fromDate,
                        toDate,
                        entityCode,
                        agencyCode,
                        roomTypeCodes,
                        ratePlanCode1,
                        allotmentCode1,
                        operatorCode1,
                        ratePlanCode2,
                        allotmentCode2,
                        operatorCode2,
                        ratePlanCode3,
                        allotmentCode3,
                        operatorCode3});
            return ((GetExternalChannelAvailabilityTestResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityTestAsync(string publicKey, string culture, string hotelId, string userName, string password, string channelName, string fromDate, string toDate, string entityCode, string agencyCode, string roomTypeCodes, string ratePlanCode1, string allotmentCode1, string operatorCode1, string ratePlanCode2, string allotmentCode2, string operatorCode2, string ratePlanCode3, string allotmentCode3, string operatorCode3) {
            this.GetExternalChannelAvailabilityTestAsync(publicKey, culture, hotelId, userName, password, channelName, fromDate, toDate, entityCode, agencyCode, roomTypeCodes, ratePlanCode1, allotmentCode1, operatorCode1, ratePlanCode2, allotmentCode2, operatorCode2, ratePlanCode3, allotmentCode3, operatorCode3, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityTestAsync(string publicKey, string culture, string hotelId, string userName, string password, string channelName, string fromDate, string toDate, string entityCode, string agencyCode, string roomTypeCodes, string ratePlanCode1, string allotmentCode1, string operatorCode1, string ratePlanCode2, string allotmentCode2, string operatorCode2, string ratePlanCode3, string allotmentCode3, string operatorCode3, object userState) {
            if ((this.GetExternalChannelAvailabilityTestOperationCompleted == null)) {
                this.GetExternalChannelAvailabilityTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelAvailabilityTestOperationCompleted);
            }
            this.InvokeAsync("GetExternalChannelAvailabilityTest", new object[] {
                        publicKey,
                        culture,
                        hotelId,
                        userName,
                        password,
                        channelName,
                        fromDate,
                        toDate,
                        entityCode,
                        agencyCode,
                        roomTypeCodes,
                        ratePlanCode1,
                        allotmentCode1,
                        operatorCode1,
                        ratePlanCode2,
                        allotmentCode2,
                        operatorCode2,
                        ratePlanCode3,
                        allotmentCode3,
                        operatorCode3}, this.GetExternalChannelAvailabilityTestOperationCompleted, userState);
        }
        
        private void OnGetExternalChannelAvailabilityTestOperationCompleted(object arg) {
            if ((this.GetExternalChannelAvailabilityTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetExternalChannelAvailabilityTestCompleted(this, new GetExternalChannelAvailabilityTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetCloudOnePrices", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BookingOneCloudPriceResponse GetCloudOnePrices(System.Guid channelId, System.DateTime from, System.DateTime to, short adults, short children) {
            object[] results = this.Invoke("GetCloudOnePrices", new object[] {
                        channelId,
                        from,
                        to,
                        adults,
                        children});
            return ((BookingOneCloudPriceResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetCloudOnePricesAsync(System.Guid channelId, System.DateTime from, System.DateTime to, short adults, short children) {
            this.GetCloudOnePricesAsync(channelId, from, to, adults, children, null);
        }
        
        /// <remarks/>
        public void GetCloudOnePricesAsync(System.Guid channelId, System.DateTime from, System.DateTime to, short adults, short children, object userState) {
            if ((this.GetCloudOnePricesOperationCompleted == null)) {
                this.GetCloudOnePricesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCloudOnePricesOperationCompleted);
            }
            this.InvokeAsync("GetCloudOnePrices", new object[] {
                        channelId,
                        from,
                        to,
                        adults,
                        children}, this.GetCloudOnePricesOperationCompleted, userState);
        }
        
        private void OnGetCloudOnePricesOperationCompleted(object arg) {
            if ((this.GetCloudOnePricesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCloudOnePricesCompleted(this, new GetCloudOnePricesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/Booking", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelResNotifRS", Namespace="https://AlmeVo/Web/Services/")]
        public OTA_HotelResNotifRS Booking([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelResNotifRQ OTA_HotelResNotifRQ) {
            object[] results = this.Invoke("Booking", new object[] {
                        OTA_HotelResNotifRQ});
            return ((OTA_HotelResNotifRS)(results[0]));
        }
        
        /// <remarks/>
        public void BookingAsync(OTA_HotelResNotifRQ OTA_HotelResNotifRQ) {
            this.BookingAsync(OTA_HotelResNotifRQ, null);
        }
        
        /// <remarks/>
        public void BookingAsync(OTA_HotelResNotifRQ OTA_HotelResNotifRQ, object userState) {
            if ((this.BookingOperationCompleted == null)) {
                this.BookingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnBookingOperationCompleted);
            }
            this.InvokeAsync("Booking", new object[] {
                        OTA_HotelResNotifRQ}, this.BookingOperationCompleted, userState);
        }
        
        private void OnBookingOperationCompleted(object arg) {
            if ((this.BookingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.BookingCompleted(this, new BookingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetExternalChannelAvailability", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelAvailGetRS", Namespace="https://AlmeVo/Web/Services/")]
        public OTA_HotelAvailGetRS GetExternalChannelAvailability([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ) {
            object[] results = this.Invoke("GetExternalChannelAvailability", new object[] {
                        OTA_HotelAvailGetRQ});
            return ((OTA_HotelAvailGetRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityAsync(OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ) {
            this.GetExternalChannelAvailabilityAsync(OTA_HotelAvailGetRQ, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityAsync(OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ, object userState) {
            if ((this.GetExternalChannelAvailabilityOperationCompleted == null)) {
                this.GetExternalChannelAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelAvailabilityOperationCompleted);
            }
            this.InvokeAsync("GetExternalChannelAvailability", new object[] {
                        OTA_HotelAvailGetRQ}, this.GetExternalChannelAvailabilityOperationCompleted, userState);
        }
        
        private void OnGetExternalChannelAvailabilityOperationCompleted(object arg) {
            if ((this.GetExternalChannelAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetExternalChannelAvailabilityCompleted(this, new GetExternalChannelAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetExternalChannelPrices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelRatePlanRQ", Namespace="https://AlmeVo/Web/Services/")]
        public OTA_HotelRatePlanRS GetExternalChannelPrices([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelRatePlanRQ OTA_HotelRatePlanRQ) {
            object[] results = this.Invoke("GetExternalChannelPrices", new object[] {
                        OTA_HotelRatePlanRQ});
            return ((OTA_HotelRatePlanRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelPricesAsync(OTA_HotelRatePlanRQ OTA_HotelRatePlanRQ) {
            this.GetExternalChannelPricesAsync(OTA_HotelRatePlanRQ, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelPricesAsync(OTA_HotelRatePlanRQ OTA_HotelRatePlanRQ, object userState) {
            if ((this.GetExternalChannelPricesOperationCompleted == null)) {
                this.GetExternalChannelPricesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelPricesOperationCompleted);
            }
            this.InvokeAsync("GetExternalChannelPrices", new object[] {
                        OTA_HotelRatePlanRQ}, this.GetExternalChannelPricesOperationCompleted, userState);
        }
        
        private void OnGetExternalChannelPricesOperationCompleted(object arg) {
            if ((this.GetExternalChannelPricesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetExternalChannelPricesCompleted(this, new GetExternalChannelPricesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/SetExternalChannelPrices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelRatePlanNotifRS", Namespace="https://AlmeVo/Web/Services/")]
        public OTA_HotelRatePlanNotifRS SetExternalChannelPrices([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelRatePlanNotifRQ OTA_HotelRatePlanNotifRQ) {
            object[] results = this.Invoke("SetExternalChannelPrices", new object[] {
                        OTA_HotelRatePlanNotifRQ});
            return ((OTA_HotelRatePlanNotifRS)(results[0]));
        }
        
        /// <remarks/>
        public void SetExternalChannelPricesAsync(OTA_HotelRatePlanNotifRQ OTA_HotelRatePlanNotifRQ) {
            this.SetExternalChannelPricesAsync(OTA_HotelRatePlanNotifRQ, null);
        }
        
        /// <remarks/>
        public void SetExternalChannelPricesAsync(OTA_HotelRatePlanNotifRQ OTA_HotelRatePlanNotifRQ, object userState) {
            if ((this.SetExternalChannelPricesOperationCompleted == null)) {
                this.SetExternalChannelPricesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetExternalChannelPricesOperationCompleted);
            }
            this.InvokeAsync("SetExternalChannelPrices", new object[] {
                        OTA_HotelRatePlanNotifRQ}, this.SetExternalChannelPricesOperationCompleted, userState);
        }
        
        private void OnSetExternalChannelPricesOperationCompleted(object arg) {
            if ((this.SetExternalChannelPricesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetExternalChannelPricesCompleted(this, new SetExternalChannelPricesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetPricesAvailability", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelAvailGetRS", Namespace="https://AlmeVo/Web/Services/")]
        public OTA_HotelAvailGetRS GetPricesAvailability([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelAvailGetRQs OTA_HotelAvailGetRQs) {
            object[] results = this.Invoke("GetPricesAvailability", new object[] {
                        OTA_HotelAvailGetRQs});
            return ((OTA_HotelAvailGetRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetPricesAvailabilityAsync(OTA_HotelAvailGetRQs OTA_HotelAvailGetRQs) {
            this.GetPricesAvailabilityAsync(OTA_HotelAvailGetRQs, null);
        }
        
        /// <remarks/>
        public void GetPricesAvailabilityAsync(OTA_HotelAvailGetRQs OTA_HotelAvailGetRQs, object userState) {
            if ((this.GetPricesAvailabilityOperationCompleted == null)) {
                this.GetPricesAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPricesAvailabilityOperationCompleted);
            }
            this.InvokeAsync("GetPricesAvailability", new object[] {
                        OTA_HotelAvailGetRQs}, this.GetPricesAvailabilityOperationCompleted, userState);
        }
        
        private void OnGetPricesAvailabilityOperationCompleted(object arg) {
            if ((this.GetPricesAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPricesAvailabilityCompleted(this, new GetPricesAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetRoomTypes", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoomTypesBookingResponse GetRoomTypes(RoomTypesBookingRequest request) {
            object[] results = this.Invoke("GetRoomTypes", new object[] {
                        request});
            return ((RoomTypesBookingResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetRoomTypesAsync(RoomTypesBookingRequest request) {
            this.GetRoomTypesAsync(request, null);
        }
        
        /// <remarks/>
        public void GetRoomTypesAsync(RoomTypesBookingRequest request, object userState) {
            if ((this.GetRoomTypesOperationCompleted == null)) {
                this.GetRoomTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRoomTypesOperationCompleted);
            }
            this.InvokeAsync("GetRoomTypes", new object[] {
                        request}, this.GetRoomTypesOperationCompleted, userState);
        }
        
        private void OnGetRoomTypesOperationCompleted(object arg) {
            if ((this.GetRoomTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRoomTypesCompleted(this, new GetRoomTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetRoomTypesTest", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoomTypesBookingResponse GetRoomTypesTest(string hotelId, string user, string password, string RoomTypeId, int adults, int childrens) {
            object[] results = this.Invoke("GetRoomTypesTest", new object[] {
                        hotelId,
                        user,
                        password,
                        RoomTypeId,
                        adults,
                        childrens});
            return ((RoomTypesBookingResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetRoomTypesTestAsync(string hotelId, string user, string password, string RoomTypeId, int adults, int childrens) {
            this.GetRoomTypesTestAsync(hotelId, user, password, RoomTypeId, adults, childrens, null);
        }
        
        /// <remarks/>
        public void GetRoomTypesTestAsync(string hotelId, string user, string password, string RoomTypeId, int adults, int childrens, object userState) {
            if ((this.GetRoomTypesTestOperationCompleted == null)) {
                this.GetRoomTypesTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRoomTypesTestOperationCompleted);
            }
            this.InvokeAsync("GetRoomTypesTest", new object[] {
                        hotelId,
                        user,
                        password,
                        RoomTypeId,
                        adults,
                        childrens}, this.GetRoomTypesTestOperationCompleted, userState);
        }
        
        private void OnGetRoomTypesTestOperationCompleted(object arg) {
            if ((this.GetRoomTypesTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRoomTypesTestCompleted(this, new GetRoomTypesTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetBasicAvailability", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelAvailGetRS", Namespace="https://AlmeVo/Web/Services/")]
        public OTA_HotelAvailGetRS GetBasicAvailability([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ) {
            object[] results = this.Invoke("GetBasicAvailability", new object[] {
                        OTA_HotelAvailGetRQ});
            return ((OTA_HotelAvailGetRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetBasicAvailabilityAsync(OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ) {
            this.GetBasicAvailabilityAsync(OTA_HotelAvailGetRQ, null);
        }
        
        /// <remarks/>
        public void GetBasicAvailabilityAsync(OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ, object userState) {
            if ((this.GetBasicAvailabilityOperationCompleted == null)) {
                this.GetBasicAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBasicAvailabilityOperationCompleted);
            }
            this.InvokeAsync("GetBasicAvailability", new object[] {
                        OTA_HotelAvailGetRQ}, this.GetBasicAvailabilityOperationCompleted, userState);
        }
        
        private void OnGetBasicAvailabilityOperationCompleted(object arg) {
            if ((this.GetBasicAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBasicAvailabilityCompleted(this, new GetBasicAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/GetBasicAvailabilityTest", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
        public GetBasicAvailabilityTestResult GetBasicAvailabilityTest(string hotelId, string channelId, string user, string password, string start, string end, int adults, int childrens) {
            object[] results = this.Invoke("GetBasicAvailabilityTest", new object[] {
                        hotelId,
                        channelId,
                        user,
                        password,
                        start,
                        end,
                        adults,
                        childrens});
            return ((GetBasicAvailabilityTestResult)(results[0]));
        }
        
        /// <remarks/>
        public void GetBasicAvailabilityTestAsync(string hotelId, string channelId, string user, string password, string start, string end, int adults, int childrens) {
            this.GetBasicAvailabilityTestAsync(hotelId, channelId, user, password, start, end, adults, childrens, null);
        }
        
        /// <remarks/>
        public void GetBasicAvailabilityTestAsync(string hotelId, string channelId, string user, string password, string start, string end, int adults, int childrens, object userState) {
            if ((this.GetBasicAvailabilityTestOperationCompleted == null)) {
                this.GetBasicAvailabilityTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBasicAvailabilityTestOperationCompleted);
            }
            this.InvokeAsync("GetBasicAvailabilityTest", new object[] {
                        hotelId,
                        channelId,
                        user,
                        password,
                        start,
                        end,
                        adults,
                        childrens}, this.GetBasicAvailabilityTestOperationCompleted, userState);
        }
        
        private void OnGetBasicAvailabilityTestOperationCompleted(object arg) {
            if ((this.GetBasicAvailabilityTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBasicAvailabilityTestCompleted(this, new GetBasicAvailabilityTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetHotelSettings", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskHotelSettingsResponse KioskGetHotelSettings(KioskBaseRequest request) {
            object[] results = this.Invoke("KioskGetHotelSettings", new object[] {
                        request});
            return ((KioskHotelSettingsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetHotelSettingsAsync(KioskBaseRequest request) {
            this.KioskGetHotelSettingsAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetHotelSettingsAsync(KioskBaseRequest request, object userState) {
            if ((this.KioskGetHotelSettingsOperationCompleted == null)) {
                this.KioskGetHotelSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetHotelSettingsOperationCompleted);
            }
            this.InvokeAsync("KioskGetHotelSettings", new object[] {
                        request}, this.KioskGetHotelSettingsOperationCompleted, userState);
        }
        
        private void OnKioskGetHotelSettingsOperationCompleted(object arg) {
            if ((this.KioskGetHotelSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetHotelSettingsCompleted(this, new KioskGetHotelSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskFindReservation", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationInfoResponse KioskFindReservation(KioskFindReservationRequest request) {
            object[] results = this.Invoke("KioskFindReservation", new object[] {
                        request});
            return ((KioskReservationInfoResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskFindReservationAsync(KioskFindReservationRequest request) {
            this.KioskFindReservationAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskFindReservationAsync(KioskFindReservationRequest request, object userState) {
            if ((this.KioskFindReservationOperationCompleted == null)) {
                this.KioskFindReservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskFindReservationOperationCompleted);
            }
            this.InvokeAsync("KioskFindReservation", new object[] {
                        request}, this.KioskFindReservationOperationCompleted, userState);
        }
        
        private void OnKioskFindReservationOperationCompleted(object arg) {
            if ((this.KioskFindReservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskFindReservationCompleted(this, new KioskFindReservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetReservation", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskGetReservation(KioskGetReservationRequest request) {
            object[] results = this.Invoke("KioskGetReservation", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetReservationAsync(KioskGetReservationRequest request) {
            this.KioskGetReservationAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetReservationAsync(KioskGetReservationRequest request, object userState) {
            if ((this.KioskGetReservationOperationCompleted == null)) {
                this.KioskGetReservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetReservationOperationCompleted);
            }
            this.InvokeAsync("KioskGetReservation", new object[] {
                        request}, this.KioskGetReservationOperationCompleted, userState);
        }
        
        private void OnKioskGetReservationOperationCompleted(object arg) {
            if ((this.KioskGetReservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetReservationCompleted(this, new KioskGetReservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskUpdateReservationStatus", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskUpdateReservationStatus(KioskUpdateReservationStatusRequest request) {
            object[] results = this.Invoke("KioskUpdateReservationStatus", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskUpdateReservationStatusAsync(KioskUpdateReservationStatusRequest request) {
            this.KioskUpdateReservationStatusAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskUpdateReservationStatusAsync(KioskUpdateReservationStatusRequest request, object userState) {
            if ((this.KioskUpdateReservationStatusOperationCompleted == null)) {
                this.KioskUpdateReservationStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskUpdateReservationStatusOperationCompleted);
            }
            this.InvokeAsync("KioskUpdateReservationStatus", new object[] {
                        request}, this.KioskUpdateReservationStatusOperationCompleted, userState);
        }
        
        private void OnKioskUpdateReservationStatusOperationCompleted(object arg) {
            if ((this.KioskUpdateReservationStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskUpdateReservationStatusCompleted(this, new KioskUpdateReservationStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskUpdateGroupStatus", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskUpdateGroupStatus(KioskUpdateGroupStatusRequest request) {
            object[] results = this.Invoke("KioskUpdateGroupStatus", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskUpdateGroupStatusAsync(KioskUpdateGroupStatusRequest request) {
            this.KioskUpdateGroupStatusAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskUpdateGroupStatusAsync(KioskUpdateGroupStatusRequest request, object userState) {
            if ((this.KioskUpdateGroupStatusOperationCompleted == null)) {
                this.KioskUpdateGroupStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskUpdateGroupStatusOperationCompleted);
            }
            this.InvokeAsync("KioskUpdateGroupStatus", new object[] {
                        request}, this.KioskUpdateGroupStatusOperationCompleted, userState);
        }
        
        private void OnKioskUpdateGroupStatusOperationCompleted(object arg) {
            if ((this.KioskUpdateGroupStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskUpdateGroupStatusCompleted(this, new KioskUpdateGroupStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskUpdateReservationGuests", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskUpdateReservationGuests(KioskUpdateReservationGuestsRequest request) {
            object[] results = this.Invoke("KioskUpdateReservationGuests", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskUpdateReservationGuestsAsync(KioskUpdateReservationGuestsRequest request) {
            this.KioskUpdateReservationGuestsAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskUpdateReservationGuestsAsync(KioskUpdateReservationGuestsRequest request, object userState) {
            if ((this.KioskUpdateReservationGuestsOperationCompleted == null)) {
                this.KioskUpdateReservationGuestsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskUpdateReservationGuestsOperationCompleted);
            }
            this.InvokeAsync("KioskUpdateReservationGuests", new object[] {
                        request}, this.KioskUpdateReservationGuestsOperationCompleted, userState);
        }
        
        private void OnKioskUpdateReservationGuestsOperationCompleted(object arg) {
            if ((this.KioskUpdateReservationGuestsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskUpdateReservationGuestsCompleted(this, new KioskUpdateReservationGuestsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskUpdateReservationDetails", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskUpdateReservationDetails(KioskUpdateReservationDetailsRequest request) {
            object[] results = this.Invoke("KioskUpdateReservationDetails", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskUpdateReservationDetailsAsync(KioskUpdateReservationDetailsRequest request) {
            this.KioskUpdateReservationDetailsAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskUpdateReservationDetailsAsync(KioskUpdateReservationDetailsRequest request, object userState) {
            if ((this.KioskUpdateReservationDetailsOperationCompleted == null)) {
                this.KioskUpdateReservationDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskUpdateReservationDetailsOperationCompleted);
            }
            this.InvokeAsync("KioskUpdateReservationDetails", new object[] {
                        request}, this.KioskUpdateReservationDetailsOperationCompleted, userState);
        }
        
        private void OnKioskUpdateReservationDetailsOperationCompleted(object arg) {
            if ((this.KioskUpdateReservationDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskUpdateReservationDetailsCompleted(this, new KioskUpdateReservationDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskCreateReservation", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskCreateReservation(KioskCreateReservationDetailsRequest request) {
            object[] results = this.Invoke("KioskCreateReservation", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskCreateReservationAsync(KioskCreateReservationDetailsRequest request) {
            this.KioskCreateReservationAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskCreateReservationAsync(KioskCreateReservationDetailsRequest request, object userState) {
            if ((this.KioskCreateReservationOperationCompleted == null)) {
                this.KioskCreateReservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskCreateReservationOperationCompleted);
            }
            this.InvokeAsync("KioskCreateReservation", new object[] {
                        request}, this.KioskCreateReservationOperationCompleted, userState);
        }
        
        private void OnKioskCreateReservationOperationCompleted(object arg) {
            if ((this.KioskCreateReservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskCreateReservationCompleted(this, new KioskCreateReservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetAvailableRoomTypePrices", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskRoomTypePricesCollectionResponse KioskGetAvailableRoomTypePrices(KioskGetRoomTypePricesRequest request) {
            object[] results = this.Invoke("KioskGetAvailableRoomTypePrices", new object[] {
                        request});
            return ((KioskRoomTypePricesCollectionResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetAvailableRoomTypePricesAsync(KioskGetRoomTypePricesRequest request) {
            this.KioskGetAvailableRoomTypePricesAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetAvailableRoomTypePricesAsync(KioskGetRoomTypePricesRequest request, object userState) {
            if ((this.KioskGetAvailableRoomTypePricesOperationCompleted == null)) {
                this.KioskGetAvailableRoomTypePricesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetAvailableRoomTypePricesOperationCompleted);
            }
            this.InvokeAsync("KioskGetAvailableRoomTypePrices", new object[] {
                        request}, this.KioskGetAvailableRoomTypePricesOperationCompleted, userState);
        }
        
        private void OnKioskGetAvailableRoomTypePricesOperationCompleted(object arg) {
            if ((this.KioskGetAvailableRoomTypePricesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetAvailableRoomTypePricesCompleted(this, new KioskGetAvailableRoomTypePricesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetRooms", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskRoomCollectionResponse KioskGetRooms(KioskGetRoomsRequest request) {
            object[] results = this.Invoke("KioskGetRooms", new object[] {
                        request});
            return ((KioskRoomCollectionResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetRoomsAsync(KioskGetRoomsRequest request) {
            this.KioskGetRoomsAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetRoomsAsync(KioskGetRoomsRequest request, object userState) {
            if ((this.KioskGetRoomsOperationCompleted == null)) {
                this.KioskGetRoomsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetRoomsOperationCompleted);
            }
            this.InvokeAsync("KioskGetRooms", new object[] {
                        request}, this.KioskGetRoomsOperationCompleted, userState);
        }
        
        private void OnKioskGetRoomsOperationCompleted(object arg) {
            if ((this.KioskGetRoomsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetRoomsCompleted(this, new KioskGetRoomsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetRoomTypes", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskRoomTypeCollectionResponse KioskGetRoomTypes(KioskGetRoomTypesRequest request) {
            object[] results = this.Invoke("KioskGetRoomTypes", new object[] {
                        request});
            return ((KioskRoomTypeCollectionResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetRoomTypesAsync(KioskGetRoomTypesRequest request) {
            this.KioskGetRoomTypesAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetRoomTypesAsync(KioskGetRoomTypesRequest request, object userState) {
            if ((this.KioskGetRoomTypesOperationCompleted == null)) {
                this.KioskGetRoomTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetRoomTypesOperationCompleted);
            }
            this.InvokeAsync("KioskGetRoomTypes", new object[] {
                        request}, this.KioskGetRoomTypesOperationCompleted, userState);
        }
        
        private void OnKioskGetRoomTypesOperationCompleted(object arg) {
            if ((this.KioskGetRoomTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetRoomTypesCompleted(this, new KioskGetRoomTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskAddReservationPayment", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskAddReservationPayment(KioskAddReservationPaymentRequest request) {
            object[] results = this.Invoke("KioskAddReservationPayment", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskAddReservationPaymentAsync(KioskAddReservationPaymentRequest request) {
            this.KioskAddReservationPaymentAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskAddReservationPaymentAsync(KioskAddReservationPaymentRequest request, object userState) {
            if ((this.KioskAddReservationPaymentOperationCompleted == null)) {
                this.KioskAddReservationPaymentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskAddReservationPaymentOperationCompleted);
            }
            this.InvokeAsync("KioskAddReservationPayment", new object[] {
                        request}, this.KioskAddReservationPaymentOperationCompleted, userState);
        }
        
        private void OnKioskAddReservationPaymentOperationCompleted(object arg) {
            if ((this.KioskAddReservationPaymentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskAddReservationPaymentCompleted(this, new KioskAddReservationPaymentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskAddReservationUpsellItems", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse KioskAddReservationUpsellItems(KioskAddReservationUpsellItemsRequest request) {
            object[] results = this.Invoke("KioskAddReservationUpsellItems", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskAddReservationUpsellItemsAsync(KioskAddReservationUpsellItemsRequest request) {
            this.KioskAddReservationUpsellItemsAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskAddReservationUpsellItemsAsync(KioskAddReservationUpsellItemsRequest request, object userState) {
            if ((this.KioskAddReservationUpsellItemsOperationCompleted == null)) {
                this.KioskAddReservationUpsellItemsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskAddReservationUpsellItemsOperationCompleted);
            }
            this.InvokeAsync("KioskAddReservationUpsellItems", new object[] {
                        request}, this.KioskAddReservationUpsellItemsOperationCompleted, userState);
        }
        
        private void OnKioskAddReservationUpsellItemsOperationCompleted(object arg) {
            if ((this.KioskAddReservationUpsellItemsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskAddReservationUpsellItemsCompleted(this, new KioskAddReservationUpsellItemsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetImage", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskImageResponse KioskGetImage(KioskImageRequest request) {
            object[] results = this.Invoke("KioskGetImage", new object[] {
                        request});
            return ((KioskImageResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetImageAsync(KioskImageRequest request) {
            this.KioskGetImageAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetImageAsync(KioskImageRequest request, object userState) {
            if ((this.KioskGetImageOperationCompleted == null)) {
                this.KioskGetImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetImageOperationCompleted);
            }
            this.InvokeAsync("KioskGetImage", new object[] {
                        request}, this.KioskGetImageOperationCompleted, userState);
        }
        
        private void OnKioskGetImageOperationCompleted(object arg) {
            if ((this.KioskGetImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetImageCompleted(this, new KioskGetImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/KioskGetImageList", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskImageCollectionResponse KioskGetImageList(KioskBaseRequest request) {
            object[] results = this.Invoke("KioskGetImageList", new object[] {
                        request});
            return ((KioskImageCollectionResponse)(results[0]));
        }
        
        /// <remarks/>
        public void KioskGetImageListAsync(KioskBaseRequest request) {
            this.KioskGetImageListAsync(request, null);
        }
        
        /// <remarks/>
        public void KioskGetImageListAsync(KioskBaseRequest request, object userState) {
            if ((this.KioskGetImageListOperationCompleted == null)) {
                this.KioskGetImageListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnKioskGetImageListOperationCompleted);
            }
            this.InvokeAsync("KioskGetImageList", new object[] {
                        request}, this.KioskGetImageListOperationCompleted, userState);
        }
        
        private void OnKioskGetImageListOperationCompleted(object arg) {
            if ((this.KioskGetImageListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.KioskGetImageListCompleted(this, new KioskGetImageListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/AssignReservationRoom", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public KioskReservationDetailResponse AssignReservationRoom(KioskAssignRoomRequest request) {
            object[] results = this.Invoke("AssignReservationRoom", new object[] {
                        request});
            return ((KioskReservationDetailResponse)(results[0]));
        }
        
        /// <remarks/>
        public void AssignReservationRoomAsync(KioskAssignRoomRequest request) {
            this.AssignReservationRoomAsync(request, null);
        }
        
        /// <remarks/>
        public void AssignReservationRoomAsync(KioskAssignRoomRequest request, object userState) {
            if ((this.AssignReservationRoomOperationCompleted == null)) {
                this.AssignReservationRoomOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAssignReservationRoomOperationCompleted);
            }
            this.InvokeAsync("AssignReservationRoom", new object[] {
                        request}, this.AssignReservationRoomOperationCompleted, userState);
        }
        
        private void OnAssignReservationRoomOperationCompleted(object arg) {
            if ((this.AssignReservationRoomCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AssignReservationRoomCompleted(this, new AssignReservationRoomCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExportHotelStatistics", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseStringResponse ExportHotelStatistics(TextFileRequest request) {
            object[] results = this.Invoke("ExportHotelStatistics", new object[] {
                        request});
            return ((BaseStringResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExportHotelStatisticsAsync(TextFileRequest request) {
            this.ExportHotelStatisticsAsync(request, null);
        }
        
        /// <remarks/>
        public void ExportHotelStatisticsAsync(TextFileRequest request, object userState) {
            if ((this.ExportHotelStatisticsOperationCompleted == null)) {
                this.ExportHotelStatisticsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportHotelStatisticsOperationCompleted);
            }
            this.InvokeAsync("ExportHotelStatistics", new object[] {
                        request}, this.ExportHotelStatisticsOperationCompleted, userState);
        }
        
        private void OnExportHotelStatisticsOperationCompleted(object arg) {
            if ((this.ExportHotelStatisticsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportHotelStatisticsCompleted(this, new ExportHotelStatisticsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://AlmeVo/Web/Services/ExportInvoice", RequestNamespace="https://AlmeVo/Web/Services/", ResponseNamespace="https://AlmeVo/Web/Services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BavelResponse ExportInvoice(BavelRequest request) {
            object[] results = this.Invoke("ExportInvoice", new object[] {
                        request});
            return ((BavelResponse)(results[0]));
        }
        
        /// <remarks/>
        public void ExportInvoiceAsync(BavelRequest request) {
            this.ExportInvoiceAsync(request, null);
        }
        
        /// <remarks/>
        public void ExportInvoiceAsync(BavelRequest request, object userState) {
            if ((this.ExportInvoiceOperationCompleted == null)) {
                this.ExportInvoiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExportInvoiceOperationCompleted);
            }
            this.InvokeAsync("ExportInvoice", new object[] {
                        request}, this.ExportInvoiceOperationCompleted, userState);
        }
        
        private void OnExportInvoiceOperationCompleted(object arg) {
            if ((this.ExportInvoiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExportInvoiceCompleted(this, new ExportInvoiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
