/*
 * Calls the remote availability and reservation operations of a SOAP service over HTTP, with one
 * group of methods per operation. Each synchronous method hands its arguments to Invoke, which
 * sends the request and blocks until the reply is deserialized into the method's return type. Each
 * asynchronous pair starts the same call through InvokeAsync, lazily creating a per-operation
 * SendOrPostCallback field that later routes the finished call to a private On...Completed
 * handler, which raises the matching public Completed event. The async path needs one order only:
 * subscribe to the event before starting the call, because outcomes reaching a handler with no
 * subscribers are dropped. Warning 1591, a public member without an XML doc comment, is switched
 * off for the class and switched back on after it.
 */
#pragma warning disable 1591

namespace ExternalChannel.DralaTec {

    public partial class WSAlmeVoSrv : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Maps GetAvailabilityWSDLL to a document/literal, wrapped SOAP operation. The first
        /// attribute argument is sent as the SOAPAction header, and the parameter is wrapped in an
        /// element named after the operation in the request namespace. The reply is read from an
        /// element named Availability; IsNullable lets a nil element come back as null instead of
        /// failing.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetAvailabilityWSDLL", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetAvailabilityWSDLL(RqRoomsAvailabilityServer rqRoomsAvailability) {
            // Invoke looks up this method's serialization metadata by the string name, so the
            // string must stay identical to the C# method name. The array is paired with the
            // parameter list by position. The thread blocks until the reply arrives, and a SOAP
            // fault surfaces as a thrown SoapException rather than as a result.
            object[] results = this.Invoke("GetAvailabilityWSDLL", new object[] {
                        rqRoomsAvailability});
            // results[0] holds the deserialized return value, and this operation has no out
            // parameters after it. The cast yields null when the service answers with a nil
            // Availability element.
            return ((RoomsAvailability)(results[0]));
        }
        
        /// <summary>
        /// Starts the call with a null user state, so the completion arguments carry a null
        /// UserState and concurrent calls cannot be told apart through it.
        /// </summary>
        public void GetAvailabilityWSDLLAsync(RqRoomsAvailabilityServer rqRoomsAvailability) {
            this.GetAvailabilityWSDLLAsync(rqRoomsAvailability, null);
        }
        
        /// <summary>
        /// Non-blocking form of GetAvailabilityWSDLL. userState is handed back unchanged in the
        /// completion arguments and is the key that CancelAsync takes to cancel this particular
        /// call.
        /// </summary>
        public void GetAvailabilityWSDLLAsync(RqRoomsAvailabilityServer rqRoomsAvailability, object userState) {
            // The callback delegate is created on first use and cached in the field, so later
            // async calls of this operation reuse one delegate instead of allocating a new one
            // each time.
            if ((this.GetAvailabilityWSDLLOperationCompleted == null)) {
                this.GetAvailabilityWSDLLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAvailabilityWSDLLOperationCompleted);
            }
            // InvokeAsync returns at once. When the reply or an error arrives, the cached callback
            // is posted through the synchronization context captured when this call started, so a
            // call begun on a UI thread completes on that thread.
            this.InvokeAsync("GetAvailabilityWSDLL", new object[] {
                        rqRoomsAvailability}, this.GetAvailabilityWSDLLOperationCompleted, userState);
        }
        
        /// <summary>
        /// Receives the InvokeCompletedEventArgs that InvokeAsync built and republishes it as the
        /// operation's typed event. With no subscriber the outcome is discarded, errors included,
        /// so a caller that needs the result must subscribe before starting the call.
        /// </summary>
        private void OnGetAvailabilityWSDLLOperationCompleted(object arg) {
            if ((this.GetAvailabilityWSDLLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied across unchanged. A failed
                // call does not throw here; the exception travels in the event arguments for the
                // subscriber to inspect.
                this.GetAvailabilityWSDLLCompleted(this, new GetAvailabilityWSDLLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same request object and reads the same Availability reply element as
        /// GetAvailabilityWSDLL. Only the SOAPAction and the wrapper element name differ, and these
        /// are what select this operation on the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetAvailability", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetAvailability(RqRoomsAvailabilityServer rqRoomsAvailability) {
            // The string must match the method name for Invoke to find the metadata that carries
            // this method's action and wrapper name.
            object[] results = this.Invoke("GetAvailability", new object[] {
                        rqRoomsAvailability});
            return ((RoomsAvailability)(results[0]));
        }
        
        /// <summary>
        /// Starts GetAvailability with a null user state. The result arrives only through
        /// GetAvailabilityCompleted.
        /// </summary>
        public void GetAvailabilityAsync(RqRoomsAvailabilityServer rqRoomsAvailability) {
            this.GetAvailabilityAsync(rqRoomsAvailability, null);
        }
        
        public void GetAvailabilityAsync(RqRoomsAvailabilityServer rqRoomsAvailability, object userState) {
            // Each operation keeps its own cached callback field, so completions of different
            // operations never share a handler.
            if ((this.GetAvailabilityOperationCompleted == null)) {
                this.GetAvailabilityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAvailabilityOperationCompleted);
            }
            this.InvokeAsync("GetAvailability", new object[] {
                        rqRoomsAvailability}, this.GetAvailabilityOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetAvailabilityCompleted only. A subscriber to GetAvailabilityWSDLLCompleted
        /// never hears about calls started through GetAvailabilityAsync, even though both send the
        /// same request type.
        /// </summary>
        private void OnGetAvailabilityOperationCompleted(object arg) {
            if ((this.GetAvailabilityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAvailabilityCompleted(this, new GetAvailabilityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the query as flat arguments instead of a request object. In the wrapped style each
        /// argument becomes a child element named after its parameter, so renaming a parameter here
        /// changes the element the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetSimpleAvailabilityDaysTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetSimpleAvailabilityDaysTeste(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, string ratePlan, string roomType, string entity, string operador, bool justAvailable, int adults, int childs, int babies, string ages, string orderField, string orderType) {
            // The eighteen values must follow the parameter order above, because Invoke pairs them
            // with the parameter list by position. A null string is left out of the request rather
            // than sent empty. checkIn and checkOut go out as xs:dateTime, and the offset written
            // for each depends on that DateTime's Kind.
            object[] results = this.Invoke("GetSimpleAvailabilityDaysTeste", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        ratePlan,
                        roomType,
                        entity,
                        operador,
                        justAvailable,
                        adults,
                        childs,
                        babies,
                        ages,
                        orderField,
                        orderType});
            // As with the other availability calls, a nil Availability reply becomes null here
            // instead of an exception.
            return ((RoomsAvailability)(results[0]));
        }
        
        /// <summary>
        /// Forwards to the overload below with a null user state. Most arguments are strings, so a
        /// swapped pair would still compile and would land in the wrong elements; keep the order
        /// identical.
        /// </summary>
        public void GetSimpleAvailabilityDaysTesteAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, string ratePlan, string roomType, string entity, string operador, bool justAvailable, int adults, int childs, int babies, string ages, string orderField, string orderType) {
            this.GetSimpleAvailabilityDaysTesteAsync(username, password, language, publicKey, hotelCode, checkIn, checkOut, ratePlan, roomType, entity, operador, justAvailable, adults, childs, babies, ages, orderField, orderType, null);
        }
        
        /// <summary>
        /// Asynchronous form of GetSimpleAvailabilityDaysTeste. Here babies is a plain int, so it
        /// is always sent, as 0 when there are none.
        /// </summary>
        public void GetSimpleAvailabilityDaysTesteAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, string ratePlan, string roomType, string entity, string operador, bool justAvailable, int adults, int childs, int babies, string ages, string orderField, string orderType, object userState) {
            if ((this.GetSimpleAvailabilityDaysTesteOperationCompleted == null)) {
                this.GetSimpleAvailabilityDaysTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSimpleAvailabilityDaysTesteOperationCompleted);
            }
            // The same eighteen values in the same order as the synchronous call, followed by the
            // cached callback and the userState that InvokeAsync keeps for the completion.
            this.InvokeAsync("GetSimpleAvailabilityDaysTeste", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        ratePlan,
                        roomType,
                        entity,
                        operador,
                        justAvailable,
                        adults,
                        childs,
                        babies,
                        ages,
                        orderField,
                        orderType}, this.GetSimpleAvailabilityDaysTesteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetSimpleAvailabilityDaysTesteCompleted when the call ends. When nothing is
        /// subscribed, the outcome is dropped.
        /// </summary>
        private void OnGetSimpleAvailabilityDaysTesteOperationCompleted(object arg) {
            if ((this.GetSimpleAvailabilityDaysTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSimpleAvailabilityDaysTesteCompleted(this, new GetSimpleAvailabilityDaysTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Like GetSimpleAvailabilityDaysTeste but without roomType, entity and operador, and with
        /// babies as a nullable int. The IsNullable flag on babies writes a null value as an
        /// element marked xsi:nil instead of leaving it out. For example, babies = null sends a nil
        /// element, while babies = 0 sends 0.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetSimpleAvailabilityDays", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetSimpleAvailabilityDays(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, string ratePlan, bool justAvailable, int adults, int childs, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> babies, string ages, string orderField, string orderType) {
            // Fifteen values, matched to the parameters by position. babies is boxed from a
            // Nullable<int>, so a missing value becomes a null array entry that the serializer
            // writes as nil.
            object[] results = this.Invoke("GetSimpleAvailabilityDays", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        ratePlan,
                        justAvailable,
                        adults,
                        childs,
                        babies,
                        ages,
                        orderField,
                        orderType});
            return ((RoomsAvailability)(results[0]));
        }
        
        /// <summary>
        /// The nullable babies is passed through untouched, so null reaches the serializer as nil
        /// exactly as in the synchronous call.
        /// </summary>
        public void GetSimpleAvailabilityDaysAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, string ratePlan, bool justAvailable, int adults, int childs, System.Nullable<int> babies, string ages, string orderField, string orderType) {
            this.GetSimpleAvailabilityDaysAsync(username, password, language, publicKey, hotelCode, checkIn, checkOut, ratePlan, justAvailable, adults, childs, babies, ages, orderField, orderType, null);
        }
        
        public void GetSimpleAvailabilityDaysAsync(string username, string password, string language, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, string ratePlan, bool justAvailable, int adults, int childs, System.Nullable<int> babies, string ages, string orderField, string orderType, object userState) {
            // Same lazy, one-time creation of this operation's callback as the other async
            // methods.
            if ((this.GetSimpleAvailabilityDaysOperationCompleted == null)) {
                this.GetSimpleAvailabilityDaysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSimpleAvailabilityDaysOperationCompleted);
            }
            // The fifteen values must stay in the same order as in GetSimpleAvailabilityDays,
            // since the same metadata pairs them by position.
            this.InvokeAsync("GetSimpleAvailabilityDays", new object[] {
                        username,
                        password,
                        language,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        ratePlan,
                        justAvailable,
                        adults,
                        childs,
                        babies,
                        ages,
                        orderField,
                        orderType}, this.GetSimpleAvailabilityDaysOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetSimpleAvailabilityDaysCompleted with the typed arguments. An error stays
        /// inside those arguments rather than being thrown on this thread.
        /// </summary>
        private void OnGetSimpleAvailabilityDaysOperationCompleted(object arg) {
            if ((this.GetSimpleAvailabilityDaysCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSimpleAvailabilityDaysCompleted(this, new GetSimpleAvailabilityDaysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same request object and returns the same Availability element as
        /// GetAvailability. Only the action and the wrapper name select this operation on the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetAvailabilityDays", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Availability", IsNullable=true)]
        public RoomsAvailability GetAvailabilityDays(RqRoomsAvailabilityServer rqRoomsAvailability) {
            // The name string ties this call to the GetAvailabilityDays metadata; a mismatch would
            // send the wrong action or fail the lookup.
            object[] results = this.Invoke("GetAvailabilityDays", new object[] {
                        rqRoomsAvailability});
            return ((RoomsAvailability)(results[0]));
        }
        
        /// <summary>
        /// Null user state, so completions of overlapping calls cannot be told apart by UserState.
        /// </summary>
        public void GetAvailabilityDaysAsync(RqRoomsAvailabilityServer rqRoomsAvailability) {
            this.GetAvailabilityDaysAsync(rqRoomsAvailability, null);
        }
        
        public void GetAvailabilityDaysAsync(RqRoomsAvailabilityServer rqRoomsAvailability, object userState) {
            if ((this.GetAvailabilityDaysOperationCompleted == null)) {
                this.GetAvailabilityDaysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAvailabilityDaysOperationCompleted);
            }
            this.InvokeAsync("GetAvailabilityDays", new object[] {
                        rqRoomsAvailability}, this.GetAvailabilityDaysOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetAvailabilityDaysCompleted; an unsubscribed result is dropped silently.
        /// </summary>
        private void OnGetAvailabilityDaysOperationCompleted(object arg) {
            if ((this.GetAvailabilityDaysCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAvailabilityDaysCompleted(this, new GetAvailabilityDaysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a single string, loadFile, and returns a ResponseManageReservation. The client
        /// opens no file itself; it forwards the string as given, and a null string is omitted from
        /// the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeReservationFromFile", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseManageReservation MakeReservationFromFile(string loadFile) {
            // One value, so only the operation name and the single position tie loadFile to its
            // element.
            object[] results = this.Invoke("MakeReservationFromFile", new object[] {
                        loadFile});
            return ((ResponseManageReservation)(results[0]));
        }
        
        public void MakeReservationFromFileAsync(string loadFile) {
            this.MakeReservationFromFileAsync(loadFile, null);
        }
        
        /// <summary>
        /// Non-blocking form of MakeReservationFromFile. userState comes back in
        /// MakeReservationFromFileCompletedEventArgs and can be passed to CancelAsync.
        /// </summary>
        public void MakeReservationFromFileAsync(string loadFile, object userState) {
            if ((this.MakeReservationFromFileOperationCompleted == null)) {
                this.MakeReservationFromFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeReservationFromFileOperationCompleted);
            }
            this.InvokeAsync("MakeReservationFromFile", new object[] {
                        loadFile}, this.MakeReservationFromFileOperationCompleted, userState);
        }
        
        /// <summary>
        /// Republishes the outcome as MakeReservationFromFileCompleted; nothing is raised when
        /// there is no subscriber.
        /// </summary>
        private void OnMakeReservationFromFileOperationCompleted(object arg) {
            if ((this.MakeReservationFromFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeReservationFromFileCompleted(this, new MakeReservationFromFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Mirrors MakeReservationFromFile but answers with a ResponseCancelation, so its result
        /// cannot go through a handler written for ResponseManageReservation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/CancelReservationFromFile", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseCancelation CancelReservationFromFile(string loadFile) {
            // The cast expects a ResponseCancelation, which the serializer produces because the
            // metadata found under this name declares that return type.
            object[] results = this.Invoke("CancelReservationFromFile", new object[] {
                        loadFile});
            return ((ResponseCancelation)(results[0]));
        }
        
        public void CancelReservationFromFileAsync(string loadFile) {
            this.CancelReservationFromFileAsync(loadFile, null);
        }
        
        /// <summary>
        /// Caches its own callback, separate from the reservation-from-file callback, so the two
        /// operations complete through distinct events.
        /// </summary>
        public void CancelReservationFromFileAsync(string loadFile, object userState) {
            if ((this.CancelReservationFromFileOperationCompleted == null)) {
                this.CancelReservationFromFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelReservationFromFileOperationCompleted);
            }
            this.InvokeAsync("CancelReservationFromFile", new object[] {
                        loadFile}, this.CancelReservationFromFileOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises CancelReservationFromFileCompleted with the results, error, cancel flag and user
        /// state of the finished call.
        /// </summary>
        private void OnCancelReservationFromFileOperationCompleted(object arg) {
            if ((this.CancelReservationFromFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelReservationFromFileCompleted(this, new CancelReservationFromFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one RqManageReservation and returns a ResponseManageReservation, the same reply
        /// type as MakeReservationFromFile, so both can share result handling.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ManageReservations", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseManageReservation ManageReservations(RqManageReservation rqReservation) {
            object[] results = this.Invoke("ManageReservations", new object[] {
                        rqReservation});
            return ((ResponseManageReservation)(results[0]));
        }
        
        public void ManageReservationsAsync(RqManageReservation rqReservation) {
            this.ManageReservationsAsync(rqReservation, null);
        }
        
        /// <summary>
        /// Asynchronous ManageReservations. The request object goes into InvokeAsync by reference
        /// and is serialized later, so changing it before the call is sent can change what goes
        /// out.
        /// </summary>
        public void ManageReservationsAsync(RqManageReservation rqReservation, object userState) {
            if ((this.ManageReservationsOperationCompleted == null)) {
                this.ManageReservationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManageReservationsOperationCompleted);
            }
            this.InvokeAsync("ManageReservations", new object[] {
                        rqReservation}, this.ManageReservationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises ManageReservationsCompleted; with no subscriber the reply or error is discarded.
        /// </summary>
        private void OnManageReservationsOperationCompleted(object arg) {
            if ((this.ManageReservationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ManageReservationsCompleted(this, new ManageReservationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends an RqReservation and returns a ResponseReservation, the reply type also used by
        /// MakeSimpleReservation and MakeSimpleReservationTeste.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeReservations", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseReservation MakeReservations(RqReservation rqReservation) {
            object[] results = this.Invoke("MakeReservations", new object[] {
                        rqReservation});
            return ((ResponseReservation)(results[0]));
        }
        
        public void MakeReservationsAsync(RqReservation rqReservation) {
            this.MakeReservationsAsync(rqReservation, null);
        }
        
        /// <summary>
        /// Asynchronous MakeReservations with its own cached callback and completion event.
        /// </summary>
        public void MakeReservationsAsync(RqReservation rqReservation, object userState) {
            if ((this.MakeReservationsOperationCompleted == null)) {
                this.MakeReservationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeReservationsOperationCompleted);
            }
            this.InvokeAsync("MakeReservations", new object[] {
                        rqReservation}, this.MakeReservationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises MakeReservationsCompleted; the caller reads the ResponseReservation or the error
        /// from the event arguments.
        /// </summary>
        private void OnMakeReservationsOperationCompleted(object arg) {
            if ((this.MakeReservationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeReservationsCompleted(this, new MakeReservationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Flat-argument reservation call without a babies parameter. All twenty-seven values,
        /// including invoqueUser, invoquePassword and the guest's contact details, travel as plain
        /// child elements of the request body.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeSimpleReservationTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseReservation MakeSimpleReservationTeste(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, string ages, string entityCode, string operatorCode, string packageCode, string priceRateCode, string ratePlanCode, string roomTypeCode, decimal totalPrice, string firstName, string lastName, string country, string documentType, string documentNumber, string address, string contactPhone, string contactCellPhone, string contactEMail, string availableInformation, string language) {
            // totalPrice is written as xs:decimal with invariant formatting, so 1234.50 is sent as
            // 1234.50 whatever the current culture. The twenty-seven values must keep the
            // parameter order.
            object[] results = this.Invoke("MakeSimpleReservationTeste", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        ages,
                        entityCode,
                        operatorCode,
                        packageCode,
                        priceRateCode,
                        ratePlanCode,
                        roomTypeCode,
                        totalPrice,
                        firstName,
                        lastName,
                        country,
                        documentType,
                        documentNumber,
                        address,
                        contactPhone,
                        contactCellPhone,
                        contactEMail,
                        availableInformation,
                        language});
            return ((ResponseReservation)(results[0]));
        }
        
        /// <summary>
        /// Forwards all twenty-seven arguments plus a null user state to the overload below.
        /// </summary>
        public void MakeSimpleReservationTesteAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, string ages, string entityCode, string operatorCode, string packageCode, string priceRateCode, string ratePlanCode, string roomTypeCode, decimal totalPrice, string firstName, string lastName, string country, string documentType, string documentNumber, string address, string contactPhone, string contactCellPhone, string contactEMail, string availableInformation, string language) {
            this.MakeSimpleReservationTesteAsync(invoqueUser, invoquePassword, publicKey, hotelCode, checkIn, checkOut, adults, childs, ages, entityCode, operatorCode, packageCode, priceRateCode, ratePlanCode, roomTypeCode, totalPrice, firstName, lastName, country, documentType, documentNumber, address, contactPhone, contactCellPhone, contactEMail, availableInformation, language, null);
        }
        
        /// <summary>
        /// Asynchronous MakeSimpleReservationTeste. Apart from the trailing userState, its argument
        /// list is identical to the synchronous method.
        /// </summary>
        public void MakeSimpleReservationTesteAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, string ages, string entityCode, string operatorCode, string packageCode, string priceRateCode, string ratePlanCode, string roomTypeCode, decimal totalPrice, string firstName, string lastName, string country, string documentType, string documentNumber, string address, string contactPhone, string contactCellPhone, string contactEMail, string availableInformation, string language, object userState) {
            if ((this.MakeSimpleReservationTesteOperationCompleted == null)) {
                this.MakeSimpleReservationTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeSimpleReservationTesteOperationCompleted);
            }
            // The same twenty-seven values in parameter order, followed by the cached callback and
            // the userState that the completion will carry.
            this.InvokeAsync("MakeSimpleReservationTeste", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        ages,
                        entityCode,
                        operatorCode,
                        packageCode,
                        priceRateCode,
                        ratePlanCode,
                        roomTypeCode,
                        totalPrice,
                        firstName,
                        lastName,
                        country,
                        documentType,
                        documentNumber,
                        address,
                        contactPhone,
                        contactCellPhone,
                        contactEMail,
                        availableInformation,
                        language}, this.MakeSimpleReservationTesteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises MakeSimpleReservationTesteCompleted when the reservation call ends.
        /// </summary>
        private void OnMakeSimpleReservationTesteOperationCompleted(object arg) {
            if ((this.MakeSimpleReservationTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeSimpleReservationTesteCompleted(this, new MakeSimpleReservationTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same as MakeSimpleReservationTeste plus a nullable babies inserted after childs, which
        /// shifts every later value by one slot. The two argument lists are not interchangeable,
        /// even though most names match. A null babies is sent as a nil element rather than
        /// omitted.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeSimpleReservation", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseReservation MakeSimpleReservation(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> babies, string ages, string entityCode, string operatorCode, string packageCode, string priceRateCode, string ratePlanCode, string roomTypeCode, decimal totalPrice, string firstName, string lastName, string country, string documentType, string documentNumber, string address, string contactPhone, string contactCellPhone, string contactEMail, string availableInformation, string language) {
            // Twenty-eight values; babies sits ninth, right after childs, matching its place in
            // the parameter list.
            object[] results = this.Invoke("MakeSimpleReservation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        babies,
                        ages,
                        entityCode,
                        operatorCode,
                        packageCode,
                        priceRateCode,
                        ratePlanCode,
                        roomTypeCode,
                        totalPrice,
                        firstName,
                        lastName,
                        country,
                        documentType,
                        documentNumber,
                        address,
                        contactPhone,
                        contactCellPhone,
                        contactEMail,
                        availableInformation,
                        language});
            return ((ResponseReservation)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state; babies keeps its ninth position here too.
        /// </summary>
        public void MakeSimpleReservationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, System.Nullable<int> babies, string ages, string entityCode, string operatorCode, string packageCode, string priceRateCode, string ratePlanCode, string roomTypeCode, decimal totalPrice, string firstName, string lastName, string country, string documentType, string documentNumber, string address, string contactPhone, string contactCellPhone, string contactEMail, string availableInformation, string language) {
            this.MakeSimpleReservationAsync(invoqueUser, invoquePassword, publicKey, hotelCode, checkIn, checkOut, adults, childs, babies, ages, entityCode, operatorCode, packageCode, priceRateCode, ratePlanCode, roomTypeCode, totalPrice, firstName, lastName, country, documentType, documentNumber, address, contactPhone, contactCellPhone, contactEMail, availableInformation, language, null);
        }
        
        /// <summary>
        /// Asynchronous MakeSimpleReservation. It has the same twenty-eight arguments as the
        /// synchronous call, followed by userState.
        /// </summary>
        public void MakeSimpleReservationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, System.DateTime checkIn, System.DateTime checkOut, int adults, int childs, System.Nullable<int> babies, string ages, string entityCode, string operatorCode, string packageCode, string priceRateCode, string ratePlanCode, string roomTypeCode, decimal totalPrice, string firstName, string lastName, string country, string documentType, string documentNumber, string address, string contactPhone, string contactCellPhone, string contactEMail, string availableInformation, string language, object userState) {
            if ((this.MakeSimpleReservationOperationCompleted == null)) {
                this.MakeSimpleReservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeSimpleReservationOperationCompleted);
            }
            // Any reordering here that is not made in the synchronous call as well would send
            // values under the wrong element names, because both calls share one metadata entry.
            this.InvokeAsync("MakeSimpleReservation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        checkIn,
                        checkOut,
                        adults,
                        childs,
                        babies,
                        ages,
                        entityCode,
                        operatorCode,
                        packageCode,
                        priceRateCode,
                        ratePlanCode,
                        roomTypeCode,
                        totalPrice,
                        firstName,
                        lastName,
                        country,
                        documentType,
                        documentNumber,
                        address,
                        contactPhone,
                        contactCellPhone,
                        contactEMail,
                        availableInformation,
                        language}, this.MakeSimpleReservationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises MakeSimpleReservationCompleted; no subscriber means the ResponseReservation or
        /// error is dropped.
        /// </summary>
        private void OnMakeSimpleReservationOperationCompleted(object arg) {
            if ((this.MakeSimpleReservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeSimpleReservationCompleted(this, new MakeSimpleReservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Looks up reservations from hotelCode, reservationCode, voucher and entityCode and
        /// returns a ResponseFindReservation. Any string passed as null is left out of the request
        /// instead of being sent empty.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindReservationsSimple", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindReservation FindReservationsSimple(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string voucher, string entityCode, string language) {
            // Eight values in parameter order; their position alone ties each one to its element
            // name.
            object[] results = this.Invoke("FindReservationsSimple", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        voucher,
                        entityCode,
                        language});
            return ((ResponseFindReservation)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous lookup without a user state. It forwards to the userState overload with
        /// null, and the result arrives through that overload's completion path.
        /// </summary>
        public void FindReservationsSimpleAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string voucher, string entityCode, string language) {
            this.FindReservationsSimpleAsync(invoqueUser, invoquePassword, publicKey, hotelCode, reservationCode, voucher, entityCode, language, null);
        }

    }
}

#pragma warning restore 1591
