/*
 * Synchronous and event-based asynchronous SOAP client calls for reservation searches, reservation
 * lookups, cancellations, room assignment, occupancy, overbookings, no-shows and deposit invoices
 * on a remote web service. Most operations have three parts. A blocking method packs its arguments
 * into an object array, passes it to SoapHttpClientProtocol.Invoke and casts the first result.
 * Async overloads create a SendOrPostCallback on first use, cache it in a per-operation field and
 * call InvokeAsync. A private On...Completed handler wraps the InvokeCompletedEventArgs in an
 * operation-specific args object and raises the matching Completed event. The cached callback
 * fields and the Completed events are members of this partial class and are shared by the calls on
 * one client instance.
 */
namespace ExternalChannel.DralaTec {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class WSAlmeVoSrv : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Starts a FindReservationsSimple call without blocking. The eight strings must stay in
        /// this order, because InvokeAsync matches the array by position to the parameters
        /// registered under the operation name. The userState object is returned unchanged in the
        /// completed event args, which lets a handler tell several calls in flight apart.
        /// </summary>
        public void FindReservationsSimpleAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string voucher, string entityCode, string language, object userState) {
            // The completion delegate is built only on the first asynchronous call and kept in the
            // field. Later calls reuse the same SendOrPostCallback instead of allocating a new one
            // each time.
            if ((this.FindReservationsSimpleOperationCompleted == null)) {
                this.FindReservationsSimpleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindReservationsSimpleOperationCompleted);
            }
            // InvokeAsync returns at once. When the response, a fault or a cancellation arrives,
            // the framework posts the cached callback to the synchronization context captured when
            // the call started, so on a UI thread the handler runs back on that thread.
            this.InvokeAsync("FindReservationsSimple", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        voucher,
                        entityCode,
                        language}, this.FindReservationsSimpleOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the asynchronous FindReservationsSimple call ends, whether it succeeded,
        /// failed or was cancelled. If no handler is subscribed to the event, the outcome of that
        /// call, including any error, goes nowhere.
        /// </summary>
        private void OnFindReservationsSimpleOperationCompleted(object arg) {
            if ((this.FindReservationsSimpleCompleted != null)) {
                // The framework delivers an InvokeCompletedEventArgs typed as object, so it is
                // cast back before its parts are read.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The Results array, Error, Cancelled flag and UserState are passed to the
                // operation-specific args constructor, and the client instance itself is the
                // sender. One handler can therefore serve several client objects and still tell
                // them apart.
                this.FindReservationsSimpleCompleted(this, new FindReservationsSimpleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sets the wire format for FindClients. The first argument is the SOAPAction value.
        /// Request and response elements live in the given namespace. Literal use writes the body
        /// by XML schema without SOAP encoding, and Wrapped style puts the parameters inside one
        /// element named after the operation. These values have to stay in step with the service
        /// description.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindClients", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindClients FindClients(RqFindClients rqFind) {
            // Invoke blocks the calling thread until the response arrives or the protocol's
            // Timeout elapses. A SOAP fault from the server surfaces here as a SoapException, not
            // as a return value.
            object[] results = this.Invoke("FindClients", new object[] {
                        rqFind});
            // Invoke returns the return value first in the results array, followed by any out or
            // ref values. This operation has none of those, so only results[0] is read.
            return ((ResponseFindClients)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that passes null as userState, so the completed handler cannot use
        /// UserState to tell concurrent FindClients calls apart.
        /// </summary>
        public void FindClientsAsync(RqFindClients rqFind) {
            this.FindClientsAsync(rqFind, null);
        }
        
        /// <summary>
        /// Creates the cached FindClients callback on first use, then queues the call with the
        /// caller's state object.
        /// </summary>
        public void FindClientsAsync(RqFindClients rqFind, object userState) {
            if ((this.FindClientsOperationCompleted == null)) {
                this.FindClientsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindClientsOperationCompleted);
            }
            this.InvokeAsync("FindClients", new object[] {
                        rqFind}, this.FindClientsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Bridges the internal SendOrPostCallback to the public FindClientsCompleted event and
        /// adds nothing else to the result.
        /// </summary>
        private void OnFindClientsOperationCompleted(object arg) {
            if ((this.FindClientsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error is set when the call failed, and Cancelled is set when it was cancelled. A
                // subscriber should check both before reading a result from the args.
                this.FindClientsCompleted(this, new FindClientsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same binding settings as FindClients. Only the action URI and the operation name differ.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindRooms", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindRooms FindRooms(RqFindRooms rqFind) {
            // The string "FindRooms" must match this method's name exactly, because Invoke looks
            // up the parameter and return metadata by method name on the client type.
            object[] results = this.Invoke("FindRooms", new object[] {
                        rqFind});
            // The single return value comes back as results[0] and is cast to ResponseFindRooms.
            return ((ResponseFindRooms)(results[0]));
        }
        
        /// <summary>
        /// Differs from the two-argument overload only by sending a null user state.
        /// </summary>
        public void FindRoomsAsync(RqFindRooms rqFind) {
            this.FindRoomsAsync(rqFind, null);
        }
        
        /// <summary>
        /// Lazily caches the FindRooms completion delegate, then hands the request object and the
        /// caller's state to InvokeAsync.
        /// </summary>
        public void FindRoomsAsync(RqFindRooms rqFind, object userState) {
            if ((this.FindRoomsOperationCompleted == null)) {
                this.FindRoomsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindRoomsOperationCompleted);
            }
            this.InvokeAsync("FindRooms", new object[] {
                        rqFind}, this.FindRoomsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the FindRooms completion to FindRoomsCompleted when at least one handler is
        /// attached. Otherwise the outcome is dropped.
        /// </summary>
        private void OnFindRoomsOperationCompleted(object arg) {
            if ((this.FindRoomsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FindRoomsCompleted(this, new FindRoomsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// FindReservations returns ResponseFindReservation, the same type that
        /// FindReservationsAdvanced and FindReservationFromFile return, so code that reads the
        /// response can be shared among the three.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindReservations", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindReservation FindReservations(RqFindReservation rqFindReservation) {
            // The request object is the single wrapped parameter. XmlSerializer writes its public
            // members as child elements of the FindReservations request element.
            object[] results = this.Invoke("FindReservations", new object[] {
                        rqFindReservation});
            return ((ResponseFindReservation)(results[0]));
        }
        
        /// <summary>
        /// Null user state variant of the asynchronous FindReservations call.
        /// </summary>
        public void FindReservationsAsync(RqFindReservation rqFindReservation) {
            this.FindReservationsAsync(rqFindReservation, null);
        }
        
        /// <summary>
        /// The cached-delegate check means that only the first asynchronous FindReservations call
        /// on this instance allocates the callback.
        /// </summary>
        public void FindReservationsAsync(RqFindReservation rqFindReservation, object userState) {
            if ((this.FindReservationsOperationCompleted == null)) {
                this.FindReservationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindReservationsOperationCompleted);
            }
            this.InvokeAsync("FindReservations", new object[] {
                        rqFindReservation}, this.FindReservationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs on the context captured by InvokeAsync and raises FindReservationsCompleted with
        /// the typed args.
        /// </summary>
        private void OnFindReservationsOperationCompleted(object arg) {
            if ((this.FindReservationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FindReservationsCompleted(this, new FindReservationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes its own request type, RqFindReservationAdvanced, but answers with
        /// ResponseFindReservation, the same response type as the plain search.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindReservationsAdvanced", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindReservation FindReservationsAdvanced(RqFindReservationAdvanced rqFindReservation) {
            // The operation name string and the one-element array must match this method's name
            // and parameter list, because Invoke resolves the call through them.
            object[] results = this.Invoke("FindReservationsAdvanced", new object[] {
                        rqFindReservation});
            // The cast target matches the declared return type, ResponseFindReservation.
            return ((ResponseFindReservation)(results[0]));
        }
        
        /// <summary>
        /// Passes null as the user state to the full overload.
        /// </summary>
        public void FindReservationsAdvancedAsync(RqFindReservationAdvanced rqFindReservation) {
            this.FindReservationsAdvancedAsync(rqFindReservation, null);
        }
        
        /// <summary>
        /// Caches the completion delegate for FindReservationsAdvanced separately from the one for
        /// FindReservations, so the two operations raise their own events.
        /// </summary>
        public void FindReservationsAdvancedAsync(RqFindReservationAdvanced rqFindReservation, object userState) {
            if ((this.FindReservationsAdvancedOperationCompleted == null)) {
                this.FindReservationsAdvancedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindReservationsAdvancedOperationCompleted);
            }
            this.InvokeAsync("FindReservationsAdvanced", new object[] {
                        rqFindReservation}, this.FindReservationsAdvancedOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises FindReservationsAdvancedCompleted, not FindReservationsCompleted, even though the
        /// response type is the same.
        /// </summary>
        private void OnFindReservationsAdvancedOperationCompleted(object arg) {
            if ((this.FindReservationsAdvancedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FindReservationsAdvancedCompleted(this, new FindReservationsAdvancedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for FindMovements follows the same literal, wrapped pattern under the service
        /// namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindMovements", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindMovements FindMovements(RqFindMovements rqFindMovements) {
            // Blocks until the FindMovements response is deserialized, or throws on a fault or a
            // transport failure.
            object[] results = this.Invoke("FindMovements", new object[] {
                        rqFindMovements});
            // results[0] is the ResponseFindMovements return value.
            return ((ResponseFindMovements)(results[0]));
        }
        
        /// <summary>
        /// Starts FindMovements without a user state.
        /// </summary>
        public void FindMovementsAsync(RqFindMovements rqFindMovements) {
            this.FindMovementsAsync(rqFindMovements, null);
        }
        
        /// <summary>
        /// Queues the FindMovements request after ensuring that the completion delegate exists.
        /// </summary>
        public void FindMovementsAsync(RqFindMovements rqFindMovements, object userState) {
            if ((this.FindMovementsOperationCompleted == null)) {
                this.FindMovementsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindMovementsOperationCompleted);
            }
            this.InvokeAsync("FindMovements", new object[] {
                        rqFindMovements}, this.FindMovementsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the FindMovements completion to its public event, if one is subscribed.
        /// </summary>
        private void OnFindMovementsOperationCompleted(object arg) {
            if ((this.FindMovementsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FindMovementsCompleted(this, new FindMovementsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the other searches, FindReservationFromFile sends one plain string instead of a
        /// request object. With Wrapped style the string becomes the content of a loadFile element
        /// inside the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/FindReservationFromFile", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseFindReservation FindReservationFromFile(string loadFile) {
            // The string is placed in the array as is. A null loadFile is serialized by
            // XmlSerializer rules rather than rejected here.
            object[] results = this.Invoke("FindReservationFromFile", new object[] {
                        loadFile});
            // Returns ResponseFindReservation, the same shape as the other reservation searches.
            return ((ResponseFindReservation)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload for the file-based search.
        /// </summary>
        public void FindReservationFromFileAsync(string loadFile) {
            this.FindReservationFromFileAsync(loadFile, null);
        }
        
        /// <summary>
        /// Lazily caches the callback, then starts the asynchronous call with the single string
        /// argument.
        /// </summary>
        public void FindReservationFromFileAsync(string loadFile, object userState) {
            if ((this.FindReservationFromFileOperationCompleted == null)) {
                this.FindReservationFromFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFindReservationFromFileOperationCompleted);
            }
            this.InvokeAsync("FindReservationFromFile", new object[] {
                        loadFile}, this.FindReservationFromFileOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the outcome in FindReservationFromFileCompletedEventArgs and raises the event when
        /// a handler is present.
        /// </summary>
        private void OnFindReservationFromFileOperationCompleted(object arg) {
            if ((this.FindReservationFromFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FindReservationFromFileCompleted(this, new FindReservationFromFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// GetReservationsInformation and GetSimpleReservationInformation both return
        /// ResponseReservation. One takes a request object and the other takes loose strings.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetReservationsInformation", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseReservation GetReservationsInformation(RqReservationInformation rqReservationInformation) {
            // The request object is sent as the only parameter of the wrapped
            // GetReservationsInformation element.
            object[] results = this.Invoke("GetReservationsInformation", new object[] {
                        rqReservationInformation});
            // results[0] carries the ResponseReservation return value.
            return ((ResponseReservation)(results[0]));
        }
        
        /// <summary>
        /// Starts the call with a null user state.
        /// </summary>
        public void GetReservationsInformationAsync(RqReservationInformation rqReservationInformation) {
            this.GetReservationsInformationAsync(rqReservationInformation, null);
        }
        
        /// <summary>
        /// Caches the completion delegate for this operation on first use, then queues the request.
        /// </summary>
        public void GetReservationsInformationAsync(RqReservationInformation rqReservationInformation, object userState) {
            if ((this.GetReservationsInformationOperationCompleted == null)) {
                this.GetReservationsInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReservationsInformationOperationCompleted);
            }
            this.InvokeAsync("GetReservationsInformation", new object[] {
                        rqReservationInformation}, this.GetReservationsInformationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetReservationsInformationCompleted with the completed results, error,
        /// cancellation flag and user state.
        /// </summary>
        private void OnGetReservationsInformationOperationCompleted(object arg) {
            if ((this.GetReservationsInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReservationsInformationCompleted(this, new GetReservationsInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes six separate strings instead of a request object. With Wrapped style each one
        /// becomes its own child element of the request, named after its parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetSimpleReservationInformation", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseReservation GetSimpleReservationInformation(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string language) {
            // The array order mirrors the parameter list. Swapping two entries would send each
            // value under the other's element name, with no compile-time error.
            object[] results = this.Invoke("GetSimpleReservationInformation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        language});
            // The return value is the first element of the results array.
            return ((ResponseReservation)(results[0]));
        }
        
        /// <summary>
        /// Six-argument overload that forwards its strings in the same order and adds a null user
        /// state.
        /// </summary>
        public void GetSimpleReservationInformationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string language) {
            this.GetSimpleReservationInformationAsync(invoqueUser, invoquePassword, publicKey, hotelCode, reservationCode, language, null);
        }
        
        /// <summary>
        /// Creates the completion delegate if needed, then sends the six strings asynchronously in
        /// their declared order.
        /// </summary>
        public void GetSimpleReservationInformationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string language, object userState) {
            if ((this.GetSimpleReservationInformationOperationCompleted == null)) {
                this.GetSimpleReservationInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSimpleReservationInformationOperationCompleted);
            }
            this.InvokeAsync("GetSimpleReservationInformation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        language}, this.GetSimpleReservationInformationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Delivers the outcome of GetSimpleReservationInformation to its event only when a handler
        /// is attached.
        /// </summary>
        private void OnGetSimpleReservationInformationOperationCompleted(object arg) {
            if ((this.GetSimpleReservationInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSimpleReservationInformationCompleted(this, new GetSimpleReservationInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// MakeCancelations and the two simple cancellation operations below all return
        /// ResponseCancelation, so code that reads their responses can be shared.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeCancelations", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseCancelation MakeCancelations(RqCancelation rqCancelation) {
            // Sends the whole RqCancelation object as the single wrapped parameter and blocks
            // until the response or a fault arrives.
            object[] results = this.Invoke("MakeCancelations", new object[] {
                        rqCancelation});
            // Casts the first result to ResponseCancelation.
            return ((ResponseCancelation)(results[0]));
        }
        
        /// <summary>
        /// Null user state variant of the asynchronous cancellation.
        /// </summary>
        public void MakeCancelationsAsync(RqCancelation rqCancelation) {
            this.MakeCancelationsAsync(rqCancelation, null);
        }
        
        /// <summary>
        /// Reuses the cached MakeCancelations callback across calls on this instance.
        /// </summary>
        public void MakeCancelationsAsync(RqCancelation rqCancelation, object userState) {
            if ((this.MakeCancelationsOperationCompleted == null)) {
                this.MakeCancelationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeCancelationsOperationCompleted);
            }
            this.InvokeAsync("MakeCancelations", new object[] {
                        rqCancelation}, this.MakeCancelationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises MakeCancelationsCompleted. Without a subscriber, a failed cancellation leaves no
        /// trace on the client side.
        /// </summary>
        private void OnMakeCancelationsOperationCompleted(object arg) {
            if ((this.MakeCancelationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeCancelationsCompleted(this, new MakeCancelationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Nine separate parameters, three of them not strings: movementCode is a long,
        /// movementRegistryDate a DateTime and paymentValue a decimal. XmlSerializer writes them in
        /// XML Schema formats, so the DateTime's kind and the decimal's precision carry into the
        /// message.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeSimpleCancelationWithAdvancedDeposit", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseCancelation MakeSimpleCancelationWithAdvancedDeposit(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, long movementCode, System.DateTime movementRegistryDate, string paymentReference, decimal paymentValue) {
            // Value-type arguments are boxed into the object array and matched by position.
            // movementCode must stay sixth, movementRegistryDate seventh, paymentReference eighth
            // and paymentValue ninth.
            object[] results = this.Invoke("MakeSimpleCancelationWithAdvancedDeposit", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        movementCode,
                        movementRegistryDate,
                        paymentReference,
                        paymentValue});
            // The response is cast to ResponseCancelation, like the other cancellation operations.
            return ((ResponseCancelation)(results[0]));
        }
        
        /// <summary>
        /// Forwards all nine arguments unchanged and adds a null user state.
        /// </summary>
        public void MakeSimpleCancelationWithAdvancedDepositAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, long movementCode, System.DateTime movementRegistryDate, string paymentReference, decimal paymentValue) {
            this.MakeSimpleCancelationWithAdvancedDepositAsync(invoqueUser, invoquePassword, publicKey, hotelCode, reservationCode, movementCode, movementRegistryDate, paymentReference, paymentValue, null);
        }
        
        /// <summary>
        /// Caches this operation's callback separately from the other cancellations, so only
        /// MakeSimpleCancelationWithAdvancedDepositCompleted fires for these calls.
        /// </summary>
        public void MakeSimpleCancelationWithAdvancedDepositAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, long movementCode, System.DateTime movementRegistryDate, string paymentReference, decimal paymentValue, object userState) {
            if ((this.MakeSimpleCancelationWithAdvancedDepositOperationCompleted == null)) {
                this.MakeSimpleCancelationWithAdvancedDepositOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeSimpleCancelationWithAdvancedDepositOperationCompleted);
            }
            // The asynchronous array must list the arguments in the same order as the synchronous
            // one, because both are matched to the same method metadata.
            this.InvokeAsync("MakeSimpleCancelationWithAdvancedDeposit", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        movementCode,
                        movementRegistryDate,
                        paymentReference,
                        paymentValue}, this.MakeSimpleCancelationWithAdvancedDepositOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the completion data in the operation-specific args and raises the event when a
        /// handler is attached.
        /// </summary>
        private void OnMakeSimpleCancelationWithAdvancedDepositOperationCompleted(object arg) {
            if ((this.MakeSimpleCancelationWithAdvancedDepositCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeSimpleCancelationWithAdvancedDepositCompleted(this, new MakeSimpleCancelationWithAdvancedDepositCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Uses the same six-string signature as GetSimpleReservationInformation: credentials, key,
        /// hotel code, reservation code and language. Only the action URI differs.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/MakeSimpleCancelation", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseCancelation MakeSimpleCancelation(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string language) {
            // Parameter order in the array matches the declaration, which Invoke relies on to name
            // the elements.
            object[] results = this.Invoke("MakeSimpleCancelation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        language});
            // Returns the ResponseCancelation taken from results[0].
            return ((ResponseCancelation)(results[0]));
        }
        
        /// <summary>
        /// Forwards the six strings to the full overload with null as the user state.
        /// </summary>
        public void MakeSimpleCancelationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string language) {
            this.MakeSimpleCancelationAsync(invoqueUser, invoquePassword, publicKey, hotelCode, reservationCode, language, null);
        }
        
        /// <summary>
        /// Lazily creates the completion callback, then starts the cancellation asynchronously.
        /// </summary>
        public void MakeSimpleCancelationAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string reservationCode, string language, object userState) {
            if ((this.MakeSimpleCancelationOperationCompleted == null)) {
                this.MakeSimpleCancelationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMakeSimpleCancelationOperationCompleted);
            }
            // The state object is returned later in
            // MakeSimpleCancelationCompletedEventArgs.UserState.
            this.InvokeAsync("MakeSimpleCancelation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        reservationCode,
                        language}, this.MakeSimpleCancelationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises MakeSimpleCancelationCompleted only when the event has a subscriber.
        /// </summary>
        private void OnMakeSimpleCancelationOperationCompleted(object arg) {
            if ((this.MakeSimpleCancelationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MakeSimpleCancelationCompleted(this, new MakeSimpleCancelationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for ManageAssignRooms, a single request object in and a
        /// ResponseManageAssignRooms out.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ManageAssignRooms", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseManageAssignRooms ManageAssignRooms(RqManageAssignRooms rqManageAssignRooms) {
            // Blocks until the room-assignment response arrives. Server faults are thrown as
            // SoapException.
            object[] results = this.Invoke("ManageAssignRooms", new object[] {
                        rqManageAssignRooms});
            // The first result is the typed response.
            return ((ResponseManageAssignRooms)(results[0]));
        }
        
        /// <summary>
        /// Null user state variant.
        /// </summary>
        public void ManageAssignRoomsAsync(RqManageAssignRooms rqManageAssignRooms) {
            this.ManageAssignRoomsAsync(rqManageAssignRooms, null);
        }
        
        /// <summary>
        /// Caches the ManageAssignRooms callback once, then queues the request.
        /// </summary>
        public void ManageAssignRoomsAsync(RqManageAssignRooms rqManageAssignRooms, object userState) {
            if ((this.ManageAssignRoomsOperationCompleted == null)) {
                this.ManageAssignRoomsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManageAssignRoomsOperationCompleted);
            }
            this.InvokeAsync("ManageAssignRooms", new object[] {
                        rqManageAssignRooms}, this.ManageAssignRoomsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the ManageAssignRooms completion to its public event.
        /// </summary>
        private void OnManageAssignRoomsOperationCompleted(object arg) {
            if ((this.ManageAssignRoomsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ManageAssignRoomsCompleted(this, new ManageAssignRoomsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for GetOccupationPercent, a single request object in and a
        /// ResponseOccupationPercent out.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetOccupationPercent", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseOccupationPercent GetOccupationPercent(RqOccupationPercent rqOccupationPercent) {
            // Sends the RqOccupationPercent object as the wrapped parameter.
            object[] results = this.Invoke("GetOccupationPercent", new object[] {
                        rqOccupationPercent});
            // Casts results[0] to the declared response type.
            return ((ResponseOccupationPercent)(results[0]));
        }
        
        /// <summary>
        /// Starts the occupancy query with a null user state.
        /// </summary>
        public void GetOccupationPercentAsync(RqOccupationPercent rqOccupationPercent) {
            this.GetOccupationPercentAsync(rqOccupationPercent, null);
        }
        
        /// <summary>
        /// Creates the completion delegate on first use, then calls InvokeAsync.
        /// </summary>
        public void GetOccupationPercentAsync(RqOccupationPercent rqOccupationPercent, object userState) {
            if ((this.GetOccupationPercentOperationCompleted == null)) {
                this.GetOccupationPercentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOccupationPercentOperationCompleted);
            }
            this.InvokeAsync("GetOccupationPercent", new object[] {
                        rqOccupationPercent}, this.GetOccupationPercentOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetOccupationPercentCompleted with the completed call's data.
        /// </summary>
        private void OnGetOccupationPercentOperationCompleted(object arg) {
            if ((this.GetOccupationPercentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOccupationPercentCompleted(this, new GetOccupationPercentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for ManageOverbookings, a single request object in and a
        /// ResponseManageOverbookings out.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ManageOverbookings", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseManageOverbookings ManageOverbookings(RqManageOverbookings rqManageOverbookings) {
            // Blocks the caller until the overbooking response is received or the call fails.
            object[] results = this.Invoke("ManageOverbookings", new object[] {
                        rqManageOverbookings});
            // The typed response is the first element of the results.
            return ((ResponseManageOverbookings)(results[0]));
        }
        
        /// <summary>
        /// Null user state overload.
        /// </summary>
        public void ManageOverbookingsAsync(RqManageOverbookings rqManageOverbookings) {
            this.ManageOverbookingsAsync(rqManageOverbookings, null);
        }
        
        /// <summary>
        /// Caches the callback, then starts the asynchronous overbooking request.
        /// </summary>
        public void ManageOverbookingsAsync(RqManageOverbookings rqManageOverbookings, object userState) {
            if ((this.ManageOverbookingsOperationCompleted == null)) {
                this.ManageOverbookingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManageOverbookingsOperationCompleted);
            }
            this.InvokeAsync("ManageOverbookings", new object[] {
                        rqManageOverbookings}, this.ManageOverbookingsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the ManageOverbookings outcome to subscribers, if there are any.
        /// </summary>
        private void OnManageOverbookingsOperationCompleted(object arg) {
            if ((this.ManageOverbookingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ManageOverbookingsCompleted(this, new ManageOverbookingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The method is named ManageReservationNoShows, while its request and response types are
        /// RqManageNoShows and ResponseManageNoShows. The wrapped element name and the Invoke
        /// lookup follow the method name, not the type names.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ManageReservationNoShows", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseManageNoShows ManageReservationNoShows(RqManageNoShows rqManageNoShows) {
            // The operation string here must be ManageReservationNoShows, matching the method
            // name, for Invoke to find the right metadata.
            object[] results = this.Invoke("ManageReservationNoShows", new object[] {
                        rqManageNoShows});
            // Returns the ResponseManageNoShows held in results[0].
            return ((ResponseManageNoShows)(results[0]));
        }
        
        /// <summary>
        /// Passes null as the user state to the full overload.
        /// </summary>
        public void ManageReservationNoShowsAsync(RqManageNoShows rqManageNoShows) {
            this.ManageReservationNoShowsAsync(rqManageNoShows, null);
        }
        
        /// <summary>
        /// Lazily creates the no-show completion callback, then queues the request.
        /// </summary>
        public void ManageReservationNoShowsAsync(RqManageNoShows rqManageNoShows, object userState) {
            if ((this.ManageReservationNoShowsOperationCompleted == null)) {
                this.ManageReservationNoShowsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManageReservationNoShowsOperationCompleted);
            }
            this.InvokeAsync("ManageReservationNoShows", new object[] {
                        rqManageNoShows}, this.ManageReservationNoShowsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises ManageReservationNoShowsCompleted when a handler is attached.
        /// </summary>
        private void OnManageReservationNoShowsOperationCompleted(object arg) {
            if ((this.ManageReservationNoShowsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ManageReservationNoShowsCompleted(this, new ManageReservationNoShowsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for ManageDepositInvoices, a single request object in and a
        /// ResponseManageDepositInvoices out.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ManageDepositInvoices", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseManageDepositInvoices ManageDepositInvoices(RqManageDepositInvoices rqManageDepositInvoices) {
            // Sends the deposit-invoice request and waits for the deserialized response or a
            // SoapException.
            object[] results = this.Invoke("ManageDepositInvoices", new object[] {
                        rqManageDepositInvoices});
            // Casts the first result to ResponseManageDepositInvoices.
            return ((ResponseManageDepositInvoices)(results[0]));
        }
        
        /// <summary>
        /// Null user state variant of the deposit-invoice call.
        /// </summary>
        public void ManageDepositInvoicesAsync(RqManageDepositInvoices rqManageDepositInvoices) {
            this.ManageDepositInvoicesAsync(rqManageDepositInvoices, null);
        }
        
        /// <summary>
        /// Caches the completion delegate on first use, then starts the call with the caller's
        /// state object.
        /// </summary>
        public void ManageDepositInvoicesAsync(RqManageDepositInvoices rqManageDepositInvoices, object userState) {
            if ((this.ManageDepositInvoicesOperationCompleted == null)) {
                this.ManageDepositInvoicesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManageDepositInvoicesOperationCompleted);
            }
            this.InvokeAsync("ManageDepositInvoices", new object[] {
                        rqManageDepositInvoices}, this.ManageDepositInvoicesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Like the other completion handlers, runs on the context captured by InvokeAsync and
        /// raises ManageDepositInvoicesCompleted only when something subscribes to it.
        /// </summary>
        private void OnManageDepositInvoicesOperationCompleted(object arg) {
            if ((this.ManageDepositInvoicesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ManageDepositInvoicesCompleted(this, new ManageDepositInvoicesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
