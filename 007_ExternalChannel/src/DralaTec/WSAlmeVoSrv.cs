#pragma warning disable 1591

namespace ExternalChannel.DralaTec {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSAlmeVoSrvSoap", Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VideoItemType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VideoDescriptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TextDescriptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImageItemType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImageDescriptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RateUploadType))]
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
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElementConfiguration))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualReservationOperationBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseMovement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseDepositInvoice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqMovementInvoiceBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseMovementInvoice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseAssignRoom))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseReservationInformation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseCancelation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseReservation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BoolFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LongFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqGuestInformationBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WSRequestBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReservationChangeBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReservationCheckInBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ValidateOperationBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RegisterGuestsBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBaseCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CheckOutBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NoShowBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OverBookingBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OccupationBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBaseAssign))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBaseCancelation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqBaseGuest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBaseReservation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompleteData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClientBaseInformation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Person))]
    public partial class WSAlmeVoSrv : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback TesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback TesteClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback VersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSimpleAvailabilityTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSimpleAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAvailabilityWSDLLOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSimpleAvailabilityDaysTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSimpleAvailabilityDaysOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAvailabilityDaysOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeReservationFromFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelReservationFromFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeSimpleReservationTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeSimpleReservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindReservationsSimpleOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindReservationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindReservationsAdvancedOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindMovementsOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindReservationFromFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReservationsInformationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSimpleReservationInformationOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeCancelationsOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeSimpleCancelationWithAdvancedDepositOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeSimpleCancelationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageAssignRoomsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOccupationPercentOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageOverbookingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageReservationNoShowsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageReservationCheckOutsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageMovementsFromFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageMovementInvoicesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageDepositInvoicesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageMovementsOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeExternalChargeOperationCompleted;
        
        private System.Threading.SendOrPostCallback MakeExternalChargeTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageClientsOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckUserAuthenticationOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompleteUserInformationOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHotelAccessInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllHotelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllGroupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompleteGroupInformationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeAdministratorPasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddUserHotelTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddUserHotelGralOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddUserHotelKioskOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyUserHotelTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyUserHotelGralOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyUserHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteUserHotelOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddAllotmentPlanOperationCompleted;
        
        private System.Threading.SendOrPostCallback ModifyAllotmentPlanOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAllotmentPlanOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRoomsTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHotelsCompleteDataAdvancedOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHotelsCompleteDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPropertyManagementTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDefaultValuesForReservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback FindEntitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelDataTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelMappingsTesteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelMappingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateChannelServiceMappingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelAvailabilityFromFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelAvailabilityOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelPricesFromFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExternalChannelPricesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageRegisterGuestsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateCheckOutsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateCheckInsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReservationPendingMovementsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateReservationPendingMovementsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageReservationCheckInsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ManageChangeReservationsOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;



        protected override System.Xml.XmlReader GetReaderForMessage(System.Web.Services.Protocols.SoapClientMessage message, int bufferSize) {
			System.Xml.XmlReaderSettings settings    = new System.Xml.XmlReaderSettings();
			settings.CheckCharacters                 = false;
			return System.Xml.XmlReader.Create(message.Stream, settings);
		}

        public WSAlmeVoSrv() {
            this.Url = global::ExternalChannel.Properties.Settings.Default.ExternalChannel_DralaTec_WSAlmeVoSrv;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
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
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event TesteCompletedEventHandler TesteCompleted;
        
        public event TesteClientCompletedEventHandler TesteClientCompleted;
        
        public event VersionCompletedEventHandler VersionCompleted;
        
        public event GetSimpleAvailabilityTesteCompletedEventHandler GetSimpleAvailabilityTesteCompleted;
        
        public event GetSimpleAvailabilityCompletedEventHandler GetSimpleAvailabilityCompleted;
        
        public event GetAvailabilityWSDLLCompletedEventHandler GetAvailabilityWSDLLCompleted;
        
        public event GetAvailabilityCompletedEventHandler GetAvailabilityCompleted;
        
        public event GetSimpleAvailabilityDaysTesteCompletedEventHandler GetSimpleAvailabilityDaysTesteCompleted;
        
        public event GetSimpleAvailabilityDaysCompletedEventHandler GetSimpleAvailabilityDaysCompleted;
        
        public event GetAvailabilityDaysCompletedEventHandler GetAvailabilityDaysCompleted;
        
        public event MakeReservationFromFileCompletedEventHandler MakeReservationFromFileCompleted;
        
        public event CancelReservationFromFileCompletedEventHandler CancelReservationFromFileCompleted;
        
        public event ManageReservationsCompletedEventHandler ManageReservationsCompleted;
        
        public event MakeReservationsCompletedEventHandler MakeReservationsCompleted;
        
        public event MakeSimpleReservationTesteCompletedEventHandler MakeSimpleReservationTesteCompleted;
        
        public event MakeSimpleReservationCompletedEventHandler MakeSimpleReservationCompleted;
        
        public event FindReservationsSimpleCompletedEventHandler FindReservationsSimpleCompleted;
        
        public event FindClientsCompletedEventHandler FindClientsCompleted;
        
        public event FindRoomsCompletedEventHandler FindRoomsCompleted;
        
        public event FindReservationsCompletedEventHandler FindReservationsCompleted;
        
        public event FindReservationsAdvancedCompletedEventHandler FindReservationsAdvancedCompleted;
        
        public event FindMovementsCompletedEventHandler FindMovementsCompleted;
        
        public event FindReservationFromFileCompletedEventHandler FindReservationFromFileCompleted;
        
        public event GetReservationsInformationCompletedEventHandler GetReservationsInformationCompleted;
        
        public event GetSimpleReservationInformationCompletedEventHandler GetSimpleReservationInformationCompleted;
        
        public event MakeCancelationsCompletedEventHandler MakeCancelationsCompleted;
        
        public event MakeSimpleCancelationWithAdvancedDepositCompletedEventHandler MakeSimpleCancelationWithAdvancedDepositCompleted;
        
        public event MakeSimpleCancelationCompletedEventHandler MakeSimpleCancelationCompleted;
        
        public event ManageAssignRoomsCompletedEventHandler ManageAssignRoomsCompleted;
        
        public event GetOccupationPercentCompletedEventHandler GetOccupationPercentCompleted;
        
        public event ManageOverbookingsCompletedEventHandler ManageOverbookingsCompleted;
        
        public event ManageReservationNoShowsCompletedEventHandler ManageReservationNoShowsCompleted;
        
        public event ManageReservationCheckOutsCompletedEventHandler ManageReservationCheckOutsCompleted;
        
        public event ManageMovementsFromFileCompletedEventHandler ManageMovementsFromFileCompleted;
        
        public event ManageMovementInvoicesCompletedEventHandler ManageMovementInvoicesCompleted;
        
        public event ManageDepositInvoicesCompletedEventHandler ManageDepositInvoicesCompleted;
        
        public event ManageMovementsCompletedEventHandler ManageMovementsCompleted;
        
        public event MakeExternalChargeCompletedEventHandler MakeExternalChargeCompleted;
        
        public event MakeExternalChargeTesteCompletedEventHandler MakeExternalChargeTesteCompleted;
        
        public event ManageClientsCompletedEventHandler ManageClientsCompleted;
        
        public event CheckUserAuthenticationCompletedEventHandler CheckUserAuthenticationCompleted;
        
        public event AddUserCompletedEventHandler AddUserCompleted;
        
        public event ModifyUserCompletedEventHandler ModifyUserCompleted;
        
        public event DeleteUserCompletedEventHandler DeleteUserCompleted;
        
        public event GetAllUserCompletedEventHandler GetAllUserCompleted;
        
        public event GetCompleteUserInformationCompletedEventHandler GetCompleteUserInformationCompleted;
        
        public event AddHotelCompletedEventHandler AddHotelCompleted;
        
        public event ModifyHotelCompletedEventHandler ModifyHotelCompleted;
        
        public event GetHotelAccessInfoCompletedEventHandler GetHotelAccessInfoCompleted;
        
        public event DeleteHotelCompletedEventHandler DeleteHotelCompleted;
        
        public event GetAllHotelsCompletedEventHandler GetAllHotelsCompleted;
        
        public event AddGroupCompletedEventHandler AddGroupCompleted;
        
        public event ModifyGroupCompletedEventHandler ModifyGroupCompleted;
        
        public event DeleteGroupCompletedEventHandler DeleteGroupCompleted;
        
        public event GetAllGroupsCompletedEventHandler GetAllGroupsCompleted;
        
        public event GetCompleteGroupInformationCompletedEventHandler GetCompleteGroupInformationCompleted;
        
        public event ChangeAdministratorPasswordCompletedEventHandler ChangeAdministratorPasswordCompleted;
        
        public event AddUserHotelTesteCompletedEventHandler AddUserHotelTesteCompleted;
        
        public event AddUserHotelGralCompletedEventHandler AddUserHotelGralCompleted;
        
        public event AddUserHotelKioskCompletedEventHandler AddUserHotelKioskCompleted;
        
        public event ModifyUserHotelTesteCompletedEventHandler ModifyUserHotelTesteCompleted;
        
        public event ModifyUserHotelGralCompletedEventHandler ModifyUserHotelGralCompleted;
        
        public event ModifyUserHotelCompletedEventHandler ModifyUserHotelCompleted;
        
        public event DeleteUserHotelCompletedEventHandler DeleteUserHotelCompleted;
        
        public event AddAllotmentPlanCompletedEventHandler AddAllotmentPlanCompleted;
        
        public event ModifyAllotmentPlanCompletedEventHandler ModifyAllotmentPlanCompleted;
        
        public event DeleteAllotmentPlanCompletedEventHandler DeleteAllotmentPlanCompleted;
        
        public event GetRoomsTypesCompletedEventHandler GetRoomsTypesCompleted;
        
        public event GetHotelsCompleteDataAdvancedCompletedEventHandler GetHotelsCompleteDataAdvancedCompleted;
        
        public event GetHotelsCompleteDataCompletedEventHandler GetHotelsCompleteDataCompleted;
        
        public event GetPropertyManagementTypesCompletedEventHandler GetPropertyManagementTypesCompleted;
        
        public event GetDefaultValuesForReservationCompletedEventHandler GetDefaultValuesForReservationCompleted;
        
        public event FindEntitiesCompletedEventHandler FindEntitiesCompleted;
        
        public event UpdateChannelDataTesteCompletedEventHandler UpdateChannelDataTesteCompleted;
        
        public event UpdateChannelDataCompletedEventHandler UpdateChannelDataCompleted;
        
        public event UpdateChannelMappingsTesteCompletedEventHandler UpdateChannelMappingsTesteCompleted;
        
        public event UpdateChannelMappingsCompletedEventHandler UpdateChannelMappingsCompleted;
        
        public event UpdateChannelServiceMappingsCompletedEventHandler UpdateChannelServiceMappingsCompleted;
        
        public event GetExternalChannelAvailabilityFromFileCompletedEventHandler GetExternalChannelAvailabilityFromFileCompleted;
        
        public event GetExternalChannelAvailabilityCompletedEventHandler GetExternalChannelAvailabilityCompleted;
        
        public event GetExternalChannelPricesFromFileCompletedEventHandler GetExternalChannelPricesFromFileCompleted;
        
        public event GetExternalChannelPricesCompletedEventHandler GetExternalChannelPricesCompleted;
        
        public event ManageRegisterGuestsCompletedEventHandler ManageRegisterGuestsCompleted;
        
        public event ValidateCheckOutsCompletedEventHandler ValidateCheckOutsCompleted;
        
        public event ValidateCheckInsCompletedEventHandler ValidateCheckInsCompleted;
        
        public event GetReservationPendingMovementsCompletedEventHandler GetReservationPendingMovementsCompleted;
        
        public event GenerateReservationPendingMovementsCompletedEventHandler GenerateReservationPendingMovementsCompleted;
        
        public event ManageReservationCheckInsCompletedEventHandler ManageReservationCheckInsCompleted;
        
        public event ManageChangeReservationsCompletedEventHandler ManageChangeReservationsCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/Teste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Teste(string valor) {
            object[] results = this.Invoke("Teste", new object[] {
                        valor});
            return ((string)(results[0]));
        }
        
        public void TesteAsync(string valor) {
            this.TesteAsync(valor, null);
        }
        
        public void TesteAsync(string valor, object userState) {
            if ((this.TesteOperationCompleted == null)) {
                this.TesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTesteOperationCompleted);
            }
            this.InvokeAsync("Teste", new object[] {
                        valor}, this.TesteOperationCompleted, userState);
        }
        
        private void OnTesteOperationCompleted(object arg) {
            if ((this.TesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TesteCompleted(this, new TesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/TesteClient", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string TesteClient(string group, string valor) {
            object[] results = this.Invoke("TesteClient", new object[] {
                        group,
                        valor});
            return ((string)(results[0]));
        }
        
        public void TesteClientAsync(string group, string valor) {
            this.TesteClientAsync(group, valor, null);
        }
        
        public void TesteClientAsync(string group, string valor, object userState) {
            if ((this.TesteClientOperationCompleted == null)) {
                this.TesteClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTesteClientOperationCompleted);
            }
            this.InvokeAsync("TesteClient", new object[] {
                        group,
                        valor}, this.TesteClientOperationCompleted, userState);
        }
        
        private void OnTesteClientOperationCompleted(object arg) {
            if ((this.TesteClientCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TesteClientCompleted(this, new TesteClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/Version", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("ResponseVersions", IsNullable=true)]
        public ResponseVersions Version(string invoqueUser, string invoquePassword, string hotelCode) {
            object[] results = this.Invoke("Version", new object[] {
                        invoqueUser,
                        invoquePassword,
                        hotelCode});
            return ((ResponseVersions)(results[0]));
        }
        
        public void VersionAsync(string invoqueUser, string invoquePassword, string hotelCode) {
            this.VersionAsync(invoqueUser, invoquePassword, hotelCode, null);
        }
        
        public void VersionAsync(string invoqueUser, string invoquePassword, string hotelCode, object userState) {
            if ((this.VersionOperationCompleted == null)) {
                this.VersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVersionOperationCompleted);
            }
            this.InvokeAsync("Version", new object[] {
                        invoqueUser,
                        invoquePassword,
                        hotelCode}, this.VersionOperationCompleted, userState);
        }
        
        private void OnVersionOperationCompleted(object arg) {
            if ((this.VersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VersionCompleted(this, new VersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetSimpleAvailabilityTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetSimpleAvailabilityTeste(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, string ages, string orderField, string orderType) {
            object[] results = this.Invoke("GetSimpleAvailabilityTeste", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        ages,
                        orderField,
                        orderType});
            return ((RoomsAvailability)(results[0]));
        }
        
        public void GetSimpleAvailabilityTesteAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, string ages, string orderField, string orderType) {
            this.GetSimpleAvailabilityTesteAsync(username, password, language, publicKey, hotelCode, checkIn, checkOut, adults, childs, ages, orderField, orderType, null);
        }
        
        public void GetSimpleAvailabilityTesteAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, string ages, string orderField, string orderType, object userState) {
            if ((this.GetSimpleAvailabilityTesteOperationCompleted == null)) {
                this.GetSimpleAvailabilityTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSimpleAvailabilityTesteOperationCompleted);
            }
            this.InvokeAsync("GetSimpleAvailabilityTeste", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        ages,
                        orderField,
                        orderType}, this.GetSimpleAvailabilityTesteOperationCompleted, userState);
        }
        
        private void OnGetSimpleAvailabilityTesteOperationCompleted(object arg) {
            if ((this.GetSimpleAvailabilityTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSimpleAvailabilityTesteCompleted(this, new GetSimpleAvailabilityTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetSimpleAvailability", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetSimpleAvailability(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> babies, string ages, string orderField, string orderType) {
            object[] results = this.Invoke("GetSimpleAvailability", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        babies,
                        ages,
                        orderField,
                        orderType});
            return ((RoomsAvailability)(results[0]));
        }
        
        public void GetSimpleAvailabilityAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, System.Nullable<int> babies, string ages, string orderField, string orderType) {
            this.GetSimpleAvailabilityAsync(username, password, language, publicKey, hotelCode, checkIn, checkOut, adults, childs, babies, ages, orderField, orderType, null);
        }
        
        public void GetSimpleAvailabilityAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, System.Nullable<int> babies, string ages, string orderField, string orderType, object userState) {
            if ((this.GetSimpleAvailabilityOperationCompleted == null)) {
                this.GetSimpleAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSimpleAvailabilityOperationCompleted);
            }
            this.InvokeAsync("GetSimpleAvailability", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        babies,
                        ages,
                        orderField,
                        orderType}, this.GetSimpleAvailabilityOperationCompleted, userState);
        }
        
        private void OnGetSimpleAvailabilityOperationCompleted(object arg) {
            if ((this.GetSimpleAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSimpleAvailabilityCompleted(this, new GetSimpleAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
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

#pragma warning restore 1591
