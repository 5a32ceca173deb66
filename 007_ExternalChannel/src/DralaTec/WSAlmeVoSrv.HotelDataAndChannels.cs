/*
 * Calls the hotel-data and channel operations of a remote SOAP service through the
 * SoapHttpClientProtocol base class. Each synchronous method packs its arguments in parameter
 * order, blocks on Invoke, and casts the first element of the returned array to the response type.
 * Each operation has a pair of async methods. The overload without a state argument forwards null
 * to the one that takes it. That overload builds its SendOrPostCallback field on first use and
 * then starts InvokeAsync under the same operation name. When the call ends, the base class hands
 * that callback an InvokeCompletedEventArgs. The private handler copies the results, error,
 * cancellation flag and user state into a typed args object and raises the matching completed
 * event, if it has subscribers.
 */
namespace ExternalChannel.DralaTec {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class WSAlmeVoSrv : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public void GetRoomsTypesAsync(string invoqueUser, string invoquePassword, string language, string publicKey, string hotelCode, string blockCode, string orderField, string orderType) {
            // Passing null as the state means this call cannot later be picked out by CancelAsync
            // with a state object. Its outcome still arrives only through the GetRoomsTypes
            // completed event.
            this.GetRoomsTypesAsync(invoqueUser, invoquePassword, language, publicKey, hotelCode, blockCode, orderField, orderType, null);
        }
        
        /// <remarks/>
        public void GetRoomsTypesAsync(string invoqueUser, string invoquePassword, string language, string publicKey, string hotelCode, string blockCode, string orderField, string orderType, object userState) {
            // The field is null only until the first async GetRoomsTypes call on this client
            // instance. After that, the same delegate is reused for every later call, so no new
            // delegate is allocated per request.
            if ((this.GetRoomsTypesOperationCompleted == null)) {
                this.GetRoomsTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRoomsTypesOperationCompleted);
            }
            // The name string must match the SOAP method the base class looks up by reflection.
            // The eight values are bound by position to that method's parameters, so their order
            // must not change. For example, swapping hotelCode and blockCode here would send each
            // value under the other's element.
            this.InvokeAsync("GetRoomsTypes", new object[] {
                        invoqueUser,
                        invoquePassword,
                        language,
                        publicKey,
                        hotelCode,
                        blockCode,
                        orderField,
                        orderType}, this.GetRoomsTypesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs through the SendOrPostCallback on the synchronization context captured when
        /// InvokeAsync started. In a UI application, that lets handlers touch controls without
        /// marshalling.
        /// </summary>
        private void OnGetRoomsTypesOperationCompleted(object arg) {
            // With no subscriber, the finished call is dropped silently, including any error it
            // carries.
            if ((this.GetRoomsTypesCompleted != null)) {
                // The cast holds because InvokeAsync passes this args type to the callback it was
                // given.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error is set when the call failed and Cancelled when it was stopped through
                // CancelAsync. Handlers should check both before reading the result from the typed
                // args.
                this.GetRoomsTypesCompleted(this, new GetRoomsTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetHotelsCompleteDataAdvanced", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseHotelsCompleteData GetHotelsCompleteDataAdvanced(RqHotelsCompleteData rqHotelsCompleteData) {
            // With the wrapped literal style, the single request object becomes one child element
            // of a wrapper element named after the operation, in the request namespace on the
            // attribute. Invoke throws on a SOAP fault or transport failure, so the next line is
            // reached only after a successful reply.
            object[] results = this.Invoke("GetHotelsCompleteDataAdvanced", new object[] {
                        rqHotelsCompleteData});
            // The wrapper response holds one return element, deserialized into results[0]. A
            // missing element arrives as null and passes the cast, while an element of another
            // type would throw InvalidCastException.
            return ((ResponseHotelsCompleteData)(results[0]));
        }
        
        /// <remarks/>
        public void GetHotelsCompleteDataAdvancedAsync(RqHotelsCompleteData rqHotelsCompleteData) {
            // Null state, as with the other parameterless-state overloads; the completed event is
            // the only way to see the result.
            this.GetHotelsCompleteDataAdvancedAsync(rqHotelsCompleteData, null);
        }
        
        /// <remarks/>
        public void GetHotelsCompleteDataAdvancedAsync(RqHotelsCompleteData rqHotelsCompleteData, object userState) {
            // Built lazily once per instance, like every other callback field in this class.
            if ((this.GetHotelsCompleteDataAdvancedOperationCompleted == null)) {
                this.GetHotelsCompleteDataAdvancedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHotelsCompleteDataAdvancedOperationCompleted);
            }
            // The operation name must match the synchronous method's name above, since InvokeAsync
            // uses it to find the same SOAP mapping and return type.
            this.InvokeAsync("GetHotelsCompleteDataAdvanced", new object[] {
                        rqHotelsCompleteData}, this.GetHotelsCompleteDataAdvancedOperationCompleted, userState);
        }
        
        /// <summary>
        /// The handler runs on the captured context once the advanced request finishes, whether it
        /// succeeded, failed or was cancelled.
        /// </summary>
        private void OnGetHotelsCompleteDataAdvancedOperationCompleted(object arg) {
            if ((this.GetHotelsCompleteDataAdvancedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args share ResponseHotelsCompleteData with the plain
                // GetHotelsCompleteData call, so both paths can feed the same consuming code.
                this.GetHotelsCompleteDataAdvancedCompleted(this, new GetHotelsCompleteDataAdvancedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetHotelsCompleteData", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseHotelsCompleteData GetHotelsCompleteData(string invoqueUser, string invoquePassword, string language, string publicKey, string hotelCode, string requestInformation, string entityCode, string creditCardValidation, string orderField, string orderType) {
            // The ten strings go out as ten child elements named after the parameters, in this
            // order, with the credential pair first. Renaming a parameter of the method changes
            // the element name sent, because element names come from parameter names in wrapped
            // style.
            object[] results = this.Invoke("GetHotelsCompleteData", new object[] {
                        invoqueUser,
                        invoquePassword,
                        language,
                        publicKey,
                        hotelCode,
                        requestInformation,
                        entityCode,
                        creditCardValidation,
                        orderField,
                        orderType});
            // Same response type as the advanced call, which sends one request object instead of
            // ten loose strings.
            return ((ResponseHotelsCompleteData)(results[0]));
        }
        
        /// <remarks/>
        public void GetHotelsCompleteDataAsync(string invoqueUser, string invoquePassword, string language, string publicKey, string hotelCode, string requestInformation, string entityCode, string creditCardValidation, string orderField, string orderType) {
            // Forwards all ten arguments unchanged plus a null state.
            this.GetHotelsCompleteDataAsync(invoqueUser, invoquePassword, language, publicKey, hotelCode, requestInformation, entityCode, creditCardValidation, orderField, orderType, null);
        }
        
        /// <remarks/>
        public void GetHotelsCompleteDataAsync(string invoqueUser, string invoquePassword, string language, string publicKey, string hotelCode, string requestInformation, string entityCode, string creditCardValidation, string orderField, string orderType, object userState) {
            // A separate field from the advanced variant's callback, so the two operations never
            // share or overwrite each other's delegate.
            if ((this.GetHotelsCompleteDataOperationCompleted == null)) {
                this.GetHotelsCompleteDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHotelsCompleteDataOperationCompleted);
            }
            // Array order mirrors the synchronous signature exactly: user, password, language,
            // public key, hotel code, request information, entity code, card validation, order
            // field, order type.
            this.InvokeAsync("GetHotelsCompleteData", new object[] {
                        invoqueUser,
                        invoquePassword,
                        language,
                        publicKey,
                        hotelCode,
                        requestInformation,
                        entityCode,
                        creditCardValidation,
                        orderField,
                        orderType}, this.GetHotelsCompleteDataOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for GetHotelsCompleteData only; the advanced call has its own handler.
        /// </summary>
        private void OnGetHotelsCompleteDataOperationCompleted(object arg) {
            if ((this.GetHotelsCompleteDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, error, cancel flag and state are forwarded as received, with nothing
                // filtered or retried.
                this.GetHotelsCompleteDataCompleted(this, new GetHotelsCompleteDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetPropertyManagementTypes", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("PropertyManagementTypes", IsNullable=true)]
        public PropertyManagementTypes GetPropertyManagementTypes(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string orderField, string orderType) {
            // Unlike the hotel-data calls, there is no language argument; six strings go out in
            // this order.
            object[] results = this.Invoke("GetPropertyManagementTypes", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        orderField,
                        orderType});
            // The return attribute marks the PropertyManagementTypes element as nillable, so a nil
            // reply is deserialized to null here. Callers must handle a null result as well as a
            // filled one.
            return ((PropertyManagementTypes)(results[0]));
        }
        
        /// <remarks/>
        public void GetPropertyManagementTypesAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string orderField, string orderType) {
            // Null state forwarded with the six arguments in the same order.
            this.GetPropertyManagementTypesAsync(invoqueUser, invoquePassword, publicKey, hotelCode, orderField, orderType, null);
        }
        
        /// <remarks/>
        public void GetPropertyManagementTypesAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string orderField, string orderType, object userState) {
            // Created on the first async property-management call of this instance and reused
            // afterwards.
            if ((this.GetPropertyManagementTypesOperationCompleted == null)) {
                this.GetPropertyManagementTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPropertyManagementTypesOperationCompleted);
            }
            // Must name the same operation and keep the same six-value order as the synchronous
            // method, or the values land in the wrong elements.
            this.InvokeAsync("GetPropertyManagementTypes", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        orderField,
                        orderType}, this.GetPropertyManagementTypesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the property-management request completes.
        /// </summary>
        private void OnGetPropertyManagementTypesOperationCompleted(object arg) {
            // No subscriber means the outcome, including a null nil-mapped result, is discarded.
            if ((this.GetPropertyManagementTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args carry whatever the base class deserialized, which can be null
                // because the return element is nillable.
                this.GetPropertyManagementTypesCompleted(this, new GetPropertyManagementTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetDefaultValuesForReservation", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("ReservationDefaults", IsNullable=true)]
        public ReservationDefaults GetDefaultValuesForReservation(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string orderField, string orderType) {
            // Takes the same six parameters in the same order as GetPropertyManagementTypes, but
            // returns the ReservationDefaults element.
            object[] results = this.Invoke("GetDefaultValuesForReservation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        orderField,
                        orderType});
            // ReservationDefaults is declared nillable on the return attribute, so null is a valid
            // successful result, not only a sign of failure.
            return ((ReservationDefaults)(results[0]));
        }
        
        /// <remarks/>
        public void GetDefaultValuesForReservationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string orderField, string orderType) {
            // Delegates with a null state object.
            this.GetDefaultValuesForReservationAsync(invoqueUser, invoquePassword, publicKey, hotelCode, orderField, orderType, null);
        }
        
        /// <remarks/>
        public void GetDefaultValuesForReservationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string orderField, string orderType, object userState) {
            // Lazily assigned once; later reservation-defaults calls reuse the same callback.
            if ((this.GetDefaultValuesForReservationOperationCompleted == null)) {
                this.GetDefaultValuesForReservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDefaultValuesForReservationOperationCompleted);
            }
            // Values are bound by position to the synchronous method's parameters, so this list
            // must follow its order: user, password, public key, hotel code, order field, order
            // type.
            this.InvokeAsync("GetDefaultValuesForReservation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        orderField,
                        orderType}, this.GetDefaultValuesForReservationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the reservation-defaults request.
        /// </summary>
        private void OnGetDefaultValuesForReservationOperationCompleted(object arg) {
            if ((this.GetDefaultValuesForReservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the typed args to subscribers; a cancelled or failed call still raises the
                // event.
                this.GetDefaultValuesForReservationCompleted(this, new GetDefaultValuesForReservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindEntities", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindEntities FindEntities(RqFindEntities rqFindEntities) {
            // The whole search is carried by one request object, sent as a single child of the
            // wrapper element.
            object[] results = this.Invoke("FindEntities", new object[] {
                        rqFindEntities});
            // The cast expects ResponseFindEntities. A null in the first slot is returned as null,
            // and any other type would throw.
            return ((ResponseFindEntities)(results[0]));
        }
        
        /// <remarks/>
        public void FindEntitiesAsync(RqFindEntities rqFindEntities) {
            // Null state, so this overload's calls cannot be cancelled individually by state.
            this.FindEntitiesAsync(rqFindEntities, null);
        }
        
        /// <remarks/>
        public void FindEntitiesAsync(RqFindEntities rqFindEntities, object userState) {
            // One callback per instance for all FindEntities calls.
            if ((this.FindEntitiesOperationCompleted == null)) {
                this.FindEntitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindEntitiesOperationCompleted);
            }
            // Operation name and single-element array mirror the synchronous call above.
            this.InvokeAsync("FindEntities", new object[] {
                        rqFindEntities}, this.FindEntitiesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised through the context captured at InvokeAsync time.
        /// </summary>
        private void OnFindEntitiesOperationCompleted(object arg) {
            if ((this.FindEntitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args expose the FindEntities result along with error and cancellation
                // status.
                this.FindEntitiesCompleted(this, new FindEntitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/UpdateChannelDataTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase UpdateChannelDataTeste() {
            // The operation takes no parameters, so an empty array is sent and the wrapper element
            // goes out with no children.
            object[] results = this.Invoke("UpdateChannelDataTeste", new object[0]);
            // Returns the common WSResponseBase type shared by the other update operations in this
            // class.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateChannelDataTesteAsync() {
            // Forwards only a null state, since the operation has no other input.
            this.UpdateChannelDataTesteAsync(null);
        }
        
        /// <remarks/>
        public void UpdateChannelDataTesteAsync(object userState) {
            // Set once per instance on first use.
            if ((this.UpdateChannelDataTesteOperationCompleted == null)) {
                this.UpdateChannelDataTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelDataTesteOperationCompleted);
            }
            // Empty argument array matches the parameterless synchronous method; adding a
            // parameter there would require adding its value here too.
            this.InvokeAsync("UpdateChannelDataTeste", new object[0], this.UpdateChannelDataTesteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the parameterless channel-data call.
        /// </summary>
        private void OnUpdateChannelDataTesteOperationCompleted(object arg) {
            if ((this.UpdateChannelDataTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the base response, error, cancel flag and state unchanged.
                this.UpdateChannelDataTesteCompleted(this, new UpdateChannelDataTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/UpdateChannelData", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase UpdateChannelData(RqUpdateChannelData RqUpdateChannelData) {
            // The parameter name, not its type, names the element inside the wrapper, so this
            // request goes out under an element called RqUpdateChannelData. Renaming the parameter
            // would rename the element.
            object[] results = this.Invoke("UpdateChannelData", new object[] {
                        RqUpdateChannelData});
            // Shares the WSResponseBase result type with the parameterless variant above.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateChannelDataAsync(RqUpdateChannelData RqUpdateChannelData) {
            // Passes the request object through with a null state.
            this.UpdateChannelDataAsync(RqUpdateChannelData, null);
        }
        
        /// <remarks/>
        public void UpdateChannelDataAsync(RqUpdateChannelData RqUpdateChannelData, object userState) {
            // Separate from the parameterless variant's callback field, so each operation keeps
            // its own delegate.
            if ((this.UpdateChannelDataOperationCompleted == null)) {
                this.UpdateChannelDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelDataOperationCompleted);
            }
            // Single-element array holding the request object, under the same operation name as
            // the synchronous method.
            this.InvokeAsync("UpdateChannelData", new object[] {
                        RqUpdateChannelData}, this.UpdateChannelDataOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the channel-data update finishes.
        /// </summary>
        private void OnUpdateChannelDataOperationCompleted(object arg) {
            if ((this.UpdateChannelDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers must check Error before trusting the WSResponseBase in the typed args.
                this.UpdateChannelDataCompleted(this, new UpdateChannelDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/UpdateChannelMappingsTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase UpdateChannelMappingsTeste() {
            // Another parameterless operation: the empty array sends an empty wrapper element.
            object[] results = this.Invoke("UpdateChannelMappingsTeste", new object[0]);
            // The reply is deserialized into the shared WSResponseBase type.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateChannelMappingsTesteAsync() {
            // Null state forwarded; nothing else to pass.
            this.UpdateChannelMappingsTesteAsync(null);
        }
        
        /// <remarks/>
        public void UpdateChannelMappingsTesteAsync(object userState) {
            // Built on the first call and then reused.
            if ((this.UpdateChannelMappingsTesteOperationCompleted == null)) {
                this.UpdateChannelMappingsTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelMappingsTesteOperationCompleted);
            }
            // The empty array must stay in step with the parameterless synchronous method.
            this.InvokeAsync("UpdateChannelMappingsTeste", new object[0], this.UpdateChannelMappingsTesteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the parameterless mappings call.
        /// </summary>
        private void OnUpdateChannelMappingsTesteOperationCompleted(object arg) {
            if ((this.UpdateChannelMappingsTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Typed args are raised only when a subscriber is present.
                this.UpdateChannelMappingsTesteCompleted(this, new UpdateChannelMappingsTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/UpdateChannelMappings", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase UpdateChannelMappings(RqUpdateChannelMappings updateChannelMappingsRQ) {
            // The request is serialized as an element named after the parameter,
            // updateChannelMappingsRQ, so the parameter name is part of the wire format.
            object[] results = this.Invoke("UpdateChannelMappings", new object[] {
                        updateChannelMappingsRQ});
            // Returns the shared base response; a null first slot comes back as null.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateChannelMappingsAsync(RqUpdateChannelMappings updateChannelMappingsRQ) {
            // Null state, so the call cannot be singled out by CancelAsync with a state object.
            this.UpdateChannelMappingsAsync(updateChannelMappingsRQ, null);
        }
        
        /// <remarks/>
        public void UpdateChannelMappingsAsync(RqUpdateChannelMappings updateChannelMappingsRQ, object userState) {
            // Lazily created once per instance for channel-mapping updates.
            if ((this.UpdateChannelMappingsOperationCompleted == null)) {
                this.UpdateChannelMappingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelMappingsOperationCompleted);
            }
            // Keeps the same operation name and single argument as the synchronous call.
            this.InvokeAsync("UpdateChannelMappings", new object[] {
                        updateChannelMappingsRQ}, this.UpdateChannelMappingsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs on the captured context after the mappings update completes.
        /// </summary>
        private void OnUpdateChannelMappingsOperationCompleted(object arg) {
            if ((this.UpdateChannelMappingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome to subscribers without inspecting it.
                this.UpdateChannelMappingsCompleted(this, new UpdateChannelMappingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/UpdateChannelServiceMappings", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase UpdateChannelServiceMappings(RqUpdateChannelServiceMappings updateChannelServiceMappingsRQ) {
            // The request element is named updateChannelServiceMappingsRQ, taken from the
            // parameter name under the wrapped style.
            object[] results = this.Invoke("UpdateChannelServiceMappings", new object[] {
                        updateChannelServiceMappingsRQ});
            // Same WSResponseBase result as the other update operations.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateChannelServiceMappingsAsync(RqUpdateChannelServiceMappings updateChannelServiceMappingsRQ) {
            // Delegates with a null state.
            this.UpdateChannelServiceMappingsAsync(updateChannelServiceMappingsRQ, null);
        }
        
        /// <remarks/>
        public void UpdateChannelServiceMappingsAsync(RqUpdateChannelServiceMappings updateChannelServiceMappingsRQ, object userState) {
            // Independent callback field for service-mapping updates.
            if ((this.UpdateChannelServiceMappingsOperationCompleted == null)) {
                this.UpdateChannelServiceMappingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelServiceMappingsOperationCompleted);
            }
            // One-element array matching the synchronous signature.
            this.InvokeAsync("UpdateChannelServiceMappings", new object[] {
                        updateChannelServiceMappingsRQ}, this.UpdateChannelServiceMappingsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the service-mapping update.
        /// </summary>
        private void OnUpdateChannelServiceMappingsOperationCompleted(object arg) {
            if ((this.UpdateChannelServiceMappingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises the typed event with results, error, cancel flag and state as received.
                this.UpdateChannelServiceMappingsCompleted(this, new UpdateChannelServiceMappingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetExternalChannelAvailabilityFromFile", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelAvailGetRS")]
        public OTA_HotelAvailGetRS GetExternalChannelAvailabilityFromFile(string loadFile) {
            // Sends only the loadFile string as the single parameter element; the reply is the
            // same availability response as the OTA request variant.
            object[] results = this.Invoke("GetExternalChannelAvailabilityFromFile", new object[] {
                        loadFile});
            // The return attribute names the element OTA_HotelAvailGetRS without marking it
            // nillable. A missing element still surfaces as null in the first slot.
            return ((OTA_HotelAvailGetRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityFromFileAsync(string loadFile) {
            // Null state forwarded with the file string.
            this.GetExternalChannelAvailabilityFromFileAsync(loadFile, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityFromFileAsync(string loadFile, object userState) {
            // Created once per instance and reused for every file-based availability call.
            if ((this.GetExternalChannelAvailabilityFromFileOperationCompleted == null)) {
                this.GetExternalChannelAvailabilityFromFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelAvailabilityFromFileOperationCompleted);
            }
            // Operation name must stay identical to the synchronous method so the same return
            // mapping is used.
            this.InvokeAsync("GetExternalChannelAvailabilityFromFile", new object[] {
                        loadFile}, this.GetExternalChannelAvailabilityFromFileOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the file-based availability call.
        /// </summary>
        private void OnGetExternalChannelAvailabilityFromFileOperationCompleted(object arg) {
            if ((this.GetExternalChannelAvailabilityFromFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Subscribers receive the OTA availability response, or the error if the call
                // failed.
                this.GetExternalChannelAvailabilityFromFileCompleted(this, new GetExternalChannelAvailabilityFromFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetExternalChannelAvailability", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelAvailGetRS")]
        public OTA_HotelAvailGetRS GetExternalChannelAvailability([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ) {
            // The parameter attribute writes the OTA request element in the namespace it names
            // rather than the request namespace. Removing that attribute would change the
            // namespace of the element sent.
            object[] results = this.Invoke("GetExternalChannelAvailability", new object[] {
                        OTA_HotelAvailGetRQ});
            // Returns the same OTA_HotelAvailGetRS type as the file-based variant, so both can
            // feed one consumer.
            return ((OTA_HotelAvailGetRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityAsync(OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ) {
            // Passes the OTA request through with a null state.
            this.GetExternalChannelAvailabilityAsync(OTA_HotelAvailGetRQ, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelAvailabilityAsync(OTA_HotelAvailGetRQ OTA_HotelAvailGetRQ, object userState) {
            // Separate delegate from the file-based availability callback.
            if ((this.GetExternalChannelAvailabilityOperationCompleted == null)) {
                this.GetExternalChannelAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelAvailabilityOperationCompleted);
            }
            // The namespace override is picked up from the synchronous method's parameter
            // attribute, since InvokeAsync resolves the operation by this name.
            this.InvokeAsync("GetExternalChannelAvailability", new object[] {
                        OTA_HotelAvailGetRQ}, this.GetExternalChannelAvailabilityOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the OTA availability request completes.
        /// </summary>
        private void OnGetExternalChannelAvailabilityOperationCompleted(object arg) {
            if ((this.GetExternalChannelAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args expose the OTA availability response along with error and
                // cancellation status.
                this.GetExternalChannelAvailabilityCompleted(this, new GetExternalChannelAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetExternalChannelPricesFromFile", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelRatePlanRS")]
        public OTA_HotelRatePlanRS GetExternalChannelPricesFromFile(string loadFile) {
            // Mirrors the availability-from-file call but expects the rate plan response element
            // OTA_HotelRatePlanRS.
            object[] results = this.Invoke("GetExternalChannelPricesFromFile", new object[] {
                        loadFile});
            // The cast to OTA_HotelRatePlanRS throws if the first slot holds another type; null
            // passes through.
            return ((OTA_HotelRatePlanRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelPricesFromFileAsync(string loadFile) {
            // Null state forwarded with the file string.
            this.GetExternalChannelPricesFromFileAsync(loadFile, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelPricesFromFileAsync(string loadFile, object userState) {
            // Lazily created once per instance for file-based price calls.
            if ((this.GetExternalChannelPricesFromFileOperationCompleted == null)) {
                this.GetExternalChannelPricesFromFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelPricesFromFileOperationCompleted);
            }
            // Same operation name and one-string array as the synchronous method.
            this.InvokeAsync("GetExternalChannelPricesFromFile", new object[] {
                        loadFile}, this.GetExternalChannelPricesFromFileOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the file-based price call.
        /// </summary>
        private void OnGetExternalChannelPricesFromFileOperationCompleted(object arg) {
            if ((this.GetExternalChannelPricesFromFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the rate plan response, error, cancel flag and state.
                this.GetExternalChannelPricesFromFileCompleted(this, new GetExternalChannelPricesFromFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetExternalChannelPrices", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("OTA_HotelRatePlanRS")]
        public OTA_HotelRatePlanRS GetExternalChannelPrices([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")] OTA_HotelRatePlanRQ OTA_HotelRatePlanRQ) {
            // Like the availability call, the parameter attribute places the OTA rate plan request
            // element in the namespace it names, not in the request namespace.
            object[] results = this.Invoke("GetExternalChannelPrices", new object[] {
                        OTA_HotelRatePlanRQ});
            // Shares OTA_HotelRatePlanRS with the file-based price variant.
            return ((OTA_HotelRatePlanRS)(results[0]));
        }
        
        /// <remarks/>
        public void GetExternalChannelPricesAsync(OTA_HotelRatePlanRQ OTA_HotelRatePlanRQ) {
            // Null state, so only the completed event reports the outcome.
            this.GetExternalChannelPricesAsync(OTA_HotelRatePlanRQ, null);
        }
        
        /// <remarks/>
        public void GetExternalChannelPricesAsync(OTA_HotelRatePlanRQ OTA_HotelRatePlanRQ, object userState) {
            // Distinct callback field from the file-based price call.
            if ((this.GetExternalChannelPricesOperationCompleted == null)) {
                this.GetExternalChannelPricesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExternalChannelPricesOperationCompleted);
            }
            // Relies on the synchronous method's attributes for the namespace override and return
            // type, found by this operation name.
            this.InvokeAsync("GetExternalChannelPrices", new object[] {
                        OTA_HotelRatePlanRQ}, this.GetExternalChannelPricesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Last completion handler in this class, following the same null-check and forward pattern
        /// as the others.
        /// </summary>
        private void OnGetExternalChannelPricesOperationCompleted(object arg) {
            if ((this.GetExternalChannelPricesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises the typed prices event; handlers should check Error and Cancelled before
                // reading the rate plan result.
                this.GetExternalChannelPricesCompleted(this, new GetExternalChannelPricesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
