/*
 * Wraps remote SOAP operations that link a user to a hotel, change or remove that link, manage
 * allotment plans for a hotel and rate plan, and list room types. Each operation has a blocking
 * method that hands its arguments to Invoke and casts the first returned value. The user-hotel and
 * allotment calls also get a pair of Async overloads that pass the same array to InvokeAsync.
 * Async completion runs through a lazily created SendOrPostCallback field per operation, which
 * unwraps InvokeCompletedEventArgs and raises that operation's Completed event. The Async methods
 * name the blocking method in their string argument, so they rely on its attributes and parameter
 * list to build the message.
 */
namespace ExternalChannel.DralaTec {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class WSAlmeVoSrv : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Document/literal wrapped binding: XmlSerializer writes the single RqUserHotel argument
        /// as the child of an element named after the operation in the request namespace, and the
        /// reply is read from the matching wrapper element in the response namespace; no SOAP
        /// encoding rules apply.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/AddUserHotelGral", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase AddUserHotelGral(RqUserHotel rqAddUserHotel) {
            // Invoke blocks the calling thread until the HTTP response arrives. A SOAP fault
            // returned by the server surfaces here as a SoapException rather than as a return
            // value, and transport failures surface as a WebException, so callers must catch both.
            object[] results = this.Invoke("AddUserHotelGral", new object[] {
                        rqAddUserHotel});
            // results holds the deserialized values in order, with the return value first; this
            // operation has no out or ref parameters, so the array has exactly one entry and the
            // cast only restates the declared return type.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that forwards with a null userState, so a handler of
        /// AddUserHotelGralCompleted cannot tell this call apart from other calls started the same
        /// way.
        /// </summary>
        public void AddUserHotelGralAsync(RqUserHotel rqAddUserHotel) {
            this.AddUserHotelGralAsync(rqAddUserHotel, null);
        }
        
        /// <summary>
        /// userState is carried through unchanged to the UserState of the event args raised on
        /// completion, which lets one handler match replies to requests when several calls overlap.
        /// </summary>
        public void AddUserHotelGralAsync(RqUserHotel rqAddUserHotel, object userState) {
            // The callback delegate is built only on the first async call and cached in the field,
            // so later calls reuse the same SendOrPostCallback instead of allocating a new one
            // each time.
            if ((this.AddUserHotelGralOperationCompleted == null)) {
                this.AddUserHotelGralOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddUserHotelGralOperationCompleted);
            }
            // The string names the blocking method above, not just a wire name: InvokeAsync looks
            // up that method's SOAP attributes and parameters to serialize this array. Renaming
            // the blocking method or reordering its parameters without updating this call breaks
            // the async path as well.
            this.InvokeAsync("AddUserHotelGral", new object[] {
                        rqAddUserHotel}, this.AddUserHotelGralOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback once the operation finishes. The completion is posted
        /// through the synchronization context captured when the call started, so in a UI context
        /// the handlers run on that thread rather than on an I/O thread.
        /// </summary>
        private void OnAddUserHotelGralOperationCompleted(object arg) {
            // With no subscriber, the outcome of the call, including any error, is dropped and
            // nothing reports it.
            if ((this.AddUserHotelGralCompleted != null)) {
                // The state object handed to the callback is an InvokeCompletedEventArgs, which
                // this cast relies on; the method is private and is reached only through the
                // cached callback field.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied unchanged into the
                // operation-specific args, and sender is this client instance, so one handler can
                // serve several client objects.
                this.AddUserHotelGralCompleted(this, new AddUserHotelGralCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same wrapped literal binding as the other operations, but with five scalar string
        /// parameters, each serialized as its own element inside the wrapper in the order listed.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/AddUserHotelKiosk", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase AddUserHotelKiosk(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode) {
            // The array order must match the parameter order of this method, because the
            // serializer pairs each value with parameter metadata by position. For example,
            // swapping userName and hotelCode here would send each value under the other's element
            // name, and the compiler would not notice since both are strings.
            object[] results = this.Invoke("AddUserHotelKiosk", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode});
            // As with the request-object calls, the outcome is read from results[0] as a
            // WSResponseBase.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState; only calls started through the six-argument overload can
        /// be told apart in AddUserHotelKioskCompleted.
        /// </summary>
        public void AddUserHotelKioskAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode) {
            this.AddUserHotelKioskAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, null);
        }
        
        /// <summary>
        /// Mirrors AddUserHotelKiosk: the same five values go in the same order, so the blocking
        /// and async paths produce the same request body.
        /// </summary>
        public void AddUserHotelKioskAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, object userState) {
            if ((this.AddUserHotelKioskOperationCompleted == null)) {
                this.AddUserHotelKioskOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddUserHotelKioskOperationCompleted);
            }
            // The operation name must equal the blocking method's name exactly, or the metadata
            // lookup for serialization fails.
            this.InvokeAsync("AddUserHotelKiosk", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode}, this.AddUserHotelKioskOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises AddUserHotelKioskCompleted with the captured outcome. The null check comes first
        /// because invoking an event with no subscribers would throw NullReferenceException.
        /// </summary>
        private void OnAddUserHotelKioskOperationCompleted(object arg) {
            if ((this.AddUserHotelKioskCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddUserHotelKioskCompleted(this, new AddUserHotelKioskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Variant of ModifyUserHotel in which taxSchemaCode, nhExternalChannel and specialsCode
        /// are plain int and long. Those elements are therefore always sent with a value, and a
        /// caller with nothing to say must still pass the type default, e.g. 0, rather than leaving
        /// the element absent or nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ModifyUserHotelTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ModifyUserHotelTeste(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, int taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, int nhExternalChannel, long specialsCode, bool active) {
            // Forty values in the exact order of the signature. For example, taxSchemaCode is the
            // eleventh entry and active is the fortieth. Any added or removed parameter must be
            // changed here and in both Async arrays together.
            object[] results = this.Invoke("ModifyUserHotelTeste", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        entityCode,
                        priceRateCode,
                        packageCode,
                        marketOriginCode,
                        marketSegmentCode,
                        taxSchemaCode,
                        checkNights,
                        overAllotment,
                        overBooking,
                        overBookingPercent,
                        almeVoCreateUser,
                        almeVoCancelUser,
                        childPrice,
                        guaranteeCode,
                        cancelationCode,
                        availabilityType,
                        fixReservationPriceType,
                        paymentSectionCode,
                        paymentTypeCode,
                        neverConfirmReservation,
                        maxPersonsAdvise,
                        minPersonsCount,
                        depositType,
                        depositDateToPaid,
                        depositValue,
                        depositPaid,
                        checkUserInCancelation,
                        groupTypeCode,
                        countryCodeType,
                        checkReservationAvailability,
                        checkReservationPrice,
                        invoiceInstruction,
                        nhExternalChannel,
                        specialsCode,
                        active});
            // Only the return value is read; without out or ref parameters the results array holds
            // that single element.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwarding overload with a null userState. It passes the arguments in the order of the
        /// overload it calls, which the compiler checks only by type, so two adjacent string or
        /// bool parameters could be swapped without an error.
        /// </summary>
        public void ModifyUserHotelTesteAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, int taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, int nhExternalChannel, long specialsCode, bool active) {
            this.ModifyUserHotelTesteAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, entityCode, priceRateCode, packageCode, marketOriginCode, marketSegmentCode, taxSchemaCode, checkNights, overAllotment, overBooking, overBookingPercent, almeVoCreateUser, almeVoCancelUser, childPrice, guaranteeCode, cancelationCode, availabilityType, fixReservationPriceType, paymentSectionCode, paymentTypeCode, neverConfirmReservation, maxPersonsAdvise, minPersonsCount, depositType, depositDateToPaid, depositValue, depositPaid, checkUserInCancelation, groupTypeCode, countryCodeType, checkReservationAvailability, checkReservationPrice, invoiceInstruction, nhExternalChannel, specialsCode, active, null);
        }
        
        /// <summary>
        /// Builds the same forty-entry array as ModifyUserHotelTeste and relies on that method's
        /// parameter metadata for element names and types.
        /// </summary>
        public void ModifyUserHotelTesteAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, int taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, int nhExternalChannel, long specialsCode, bool active, object userState) {
            // Each operation keeps its own callback field, so a completion is always routed to the
            // event of the operation that started it.
            if ((this.ModifyUserHotelTesteOperationCompleted == null)) {
                this.ModifyUserHotelTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnModifyUserHotelTesteOperationCompleted);
            }
            // The name here must match the blocking method exactly, including the Teste suffix, or
            // the async call is serialized against the wrong method or fails to find one.
            this.InvokeAsync("ModifyUserHotelTeste", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        entityCode,
                        priceRateCode,
                        packageCode,
                        marketOriginCode,
                        marketSegmentCode,
                        taxSchemaCode,
                        checkNights,
                        overAllotment,
                        overBooking,
                        overBookingPercent,
                        almeVoCreateUser,
                        almeVoCancelUser,
                        childPrice,
                        guaranteeCode,
                        cancelationCode,
                        availabilityType,
                        fixReservationPriceType,
                        paymentSectionCode,
                        paymentTypeCode,
                        neverConfirmReservation,
                        maxPersonsAdvise,
                        minPersonsCount,
                        depositType,
                        depositDateToPaid,
                        depositValue,
                        depositPaid,
                        checkUserInCancelation,
                        groupTypeCode,
                        countryCodeType,
                        checkReservationAvailability,
                        checkReservationPrice,
                        invoiceInstruction,
                        nhExternalChannel,
                        specialsCode,
                        active}, this.ModifyUserHotelTesteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the completion in ModifyUserHotelTesteCompletedEventArgs, which keeps handlers for
        /// this variant separate from those of ModifyUserHotelCompleted.
        /// </summary>
        private void OnModifyUserHotelTesteOperationCompleted(object arg) {
            if ((this.ModifyUserHotelTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ModifyUserHotelTesteCompleted(this, new ModifyUserHotelTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Request-object form of the modify call: all settings travel inside one RqUserHotel
        /// element named rqModifyUserHotel rather than as forty separate parameters. Adding a
        /// setting therefore changes that type, not this signature.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ModifyUserHotelGral", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ModifyUserHotelGral(RqUserHotel rqModifyUserHotel) {
            // One entry, because the operation takes one parameter; XmlSerializer writes the
            // request object as a whole, including its nested members.
            object[] results = this.Invoke("ModifyUserHotelGral", new object[] {
                        rqModifyUserHotel});
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState, as the other short Async overloads do.
        /// </summary>
        public void ModifyUserHotelGralAsync(RqUserHotel rqModifyUserHotel) {
            this.ModifyUserHotelGralAsync(rqModifyUserHotel, null);
        }
        
        /// <summary>
        /// Uses the same lazily cached callback pattern, with a field of its own for this
        /// operation.
        /// </summary>
        public void ModifyUserHotelGralAsync(RqUserHotel rqModifyUserHotel, object userState) {
            if ((this.ModifyUserHotelGralOperationCompleted == null)) {
                this.ModifyUserHotelGralOperationCompleted = new System.Threading.SendOrPostCallback(this.OnModifyUserHotelGralOperationCompleted);
            }
            // Serializes rqModifyUserHotel under the element name taken from the blocking method's
            // parameter, so renaming that parameter changes the wire format for both paths.
            this.InvokeAsync("ModifyUserHotelGral", new object[] {
                        rqModifyUserHotel}, this.ModifyUserHotelGralOperationCompleted, userState);
        }
        
        /// <summary>
        /// Unpacks the completion and raises ModifyUserHotelGralCompleted; with no subscriber the
        /// result is discarded.
        /// </summary>
        private void OnModifyUserHotelGralOperationCompleted(object arg) {
            if ((this.ModifyUserHotelGralCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ModifyUserHotelGralCompleted(this, new ModifyUserHotelGralCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The XmlElement attributes with IsNullable=true on the three nullable parameters make a
        /// null value go out as an element marked xsi:nil="true" instead of being left out. For
        /// example, taxSchemaCode = null yields an empty nil element, while 5 yields an element
        /// containing 5.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ModifyUserHotel", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ModifyUserHotel(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> nhExternalChannel, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<long> specialsCode, bool active) {
            // Boxing a Nullable with no value gives a null array entry, which the serializer
            // writes as the nil element the attributes above allow; a Nullable that has a value
            // boxes to the plain int or long.
            object[] results = this.Invoke("ModifyUserHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        entityCode,
                        priceRateCode,
                        packageCode,
                        marketOriginCode,
                        marketSegmentCode,
                        taxSchemaCode,
                        checkNights,
                        overAllotment,
                        overBooking,
                        overBookingPercent,
                        almeVoCreateUser,
                        almeVoCancelUser,
                        childPrice,
                        guaranteeCode,
                        cancelationCode,
                        availabilityType,
                        fixReservationPriceType,
                        paymentSectionCode,
                        paymentTypeCode,
                        neverConfirmReservation,
                        maxPersonsAdvise,
                        minPersonsCount,
                        depositType,
                        depositDateToPaid,
                        depositValue,
                        depositPaid,
                        checkUserInCancelation,
                        groupTypeCode,
                        countryCodeType,
                        checkReservationAvailability,
                        checkReservationPrice,
                        invoiceInstruction,
                        nhExternalChannel,
                        specialsCode,
                        active});
            // Same single-result read as the other operations in this class.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// These Async signatures carry no XmlElement attributes. That does not change the output,
        /// because the message is still built from the blocking method's parameter metadata, so a
        /// null nullable value is sent as nil here as well.
        /// </summary>
        public void ModifyUserHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, System.Nullable<int> taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, System.Nullable<int> nhExternalChannel, System.Nullable<long> specialsCode, bool active) {
            this.ModifyUserHotelAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, entityCode, priceRateCode, packageCode, marketOriginCode, marketSegmentCode, taxSchemaCode, checkNights, overAllotment, overBooking, overBookingPercent, almeVoCreateUser, almeVoCancelUser, childPrice, guaranteeCode, cancelationCode, availabilityType, fixReservationPriceType, paymentSectionCode, paymentTypeCode, neverConfirmReservation, maxPersonsAdvise, minPersonsCount, depositType, depositDateToPaid, depositValue, depositPaid, checkUserInCancelation, groupTypeCode, countryCodeType, checkReservationAvailability, checkReservationPrice, invoiceInstruction, nhExternalChannel, specialsCode, active, null);
        }
        
        /// <summary>
        /// userState travels with the call and comes back in ModifyUserHotelCompletedEventArgs, so
        /// overlapping modify calls can be matched to their replies.
        /// </summary>
        public void ModifyUserHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, System.Nullable<int> taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, System.Nullable<int> nhExternalChannel, System.Nullable<long> specialsCode, bool active, object userState) {
            // Created on the first async call; later calls reuse the cached delegate.
            if ((this.ModifyUserHotelOperationCompleted == null)) {
                this.ModifyUserHotelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnModifyUserHotelOperationCompleted);
            }
            // The order must match ModifyUserHotel's signature exactly; the three nullable entries
            // sit at the eleventh, thirty-eighth and thirty-ninth positions.
            this.InvokeAsync("ModifyUserHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        entityCode,
                        priceRateCode,
                        packageCode,
                        marketOriginCode,
                        marketSegmentCode,
                        taxSchemaCode,
                        checkNights,
                        overAllotment,
                        overBooking,
                        overBookingPercent,
                        almeVoCreateUser,
                        almeVoCancelUser,
                        childPrice,
                        guaranteeCode,
                        cancelationCode,
                        availabilityType,
                        fixReservationPriceType,
                        paymentSectionCode,
                        paymentTypeCode,
                        neverConfirmReservation,
                        maxPersonsAdvise,
                        minPersonsCount,
                        depositType,
                        depositDateToPaid,
                        depositValue,
                        depositPaid,
                        checkUserInCancelation,
                        groupTypeCode,
                        countryCodeType,
                        checkReservationAvailability,
                        checkReservationPrice,
                        invoiceInstruction,
                        nhExternalChannel,
                        specialsCode,
                        active}, this.ModifyUserHotelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises ModifyUserHotelCompleted with the outcome posted back by InvokeAsync.
        /// </summary>
        private void OnModifyUserHotelOperationCompleted(object arg) {
            if ((this.ModifyUserHotelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ModifyUserHotelCompleted(this, new ModifyUserHotelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same five-parameter shape as AddUserHotelKiosk; only the operation name and the SOAP
        /// action differ, so the two arrays must not be confused when editing.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/DeleteUserHotel", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase DeleteUserHotel(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode) {
            // Positional array, as elsewhere: the values are written under the element names of
            // this method's parameters in this order.
            object[] results = this.Invoke("DeleteUserHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode});
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState to the overload below.
        /// </summary>
        public void DeleteUserHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode) {
            this.DeleteUserHotelAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, null);
        }
        
        /// <summary>
        /// Builds the same five-value array as DeleteUserHotel and completes through its own cached
        /// callback.
        /// </summary>
        public void DeleteUserHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, object userState) {
            if ((this.DeleteUserHotelOperationCompleted == null)) {
                this.DeleteUserHotelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteUserHotelOperationCompleted);
            }
            this.InvokeAsync("DeleteUserHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode}, this.DeleteUserHotelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises DeleteUserHotelCompleted when a handler is attached; otherwise the outcome,
        /// including any error, is lost.
        /// </summary>
        private void OnDeleteUserHotelOperationCompleted(object arg) {
            if ((this.DeleteUserHotelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteUserHotelCompleted(this, new DeleteUserHotelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Allotment plan calls add ratePlanCode after the user and hotel values. This one also
        /// sends an active flag, which XmlSerializer writes as the literal true or false.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/AddAllotmentPlan", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase AddAllotmentPlan(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, bool active) {
            // Seven entries in signature order, with active last; a bool cannot be null, so its
            // element is always present in the request.
            object[] results = this.Invoke("AddAllotmentPlan", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        ratePlanCode,
                        active});
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState to the overload below.
        /// </summary>
        public void AddAllotmentPlanAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, bool active) {
            this.AddAllotmentPlanAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, ratePlanCode, active, null);
        }
        
        /// <summary>
        /// Shares the blocking method's parameter metadata through the operation name string, like
        /// every other async call here.
        /// </summary>
        public void AddAllotmentPlanAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, bool active, object userState) {
            if ((this.AddAllotmentPlanOperationCompleted == null)) {
                this.AddAllotmentPlanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddAllotmentPlanOperationCompleted);
            }
            this.InvokeAsync("AddAllotmentPlan", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        ratePlanCode,
                        active}, this.AddAllotmentPlanOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises AddAllotmentPlanCompleted; sender is this client, and the args carry Error and
        /// Cancelled alongside the results.
        /// </summary>
        private void OnAddAllotmentPlanOperationCompleted(object arg) {
            if ((this.AddAllotmentPlanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddAllotmentPlanCompleted(this, new AddAllotmentPlanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same seven-parameter shape as AddAllotmentPlan; only the operation name and SOAP action
        /// separate the two calls.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ModifyAllotmentPlan", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ModifyAllotmentPlan(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, bool active) {
            // Array order matches the signature; swapping hotelCode and ratePlanCode would send
            // each value under the other's element name.
            object[] results = this.Invoke("ModifyAllotmentPlan", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        ratePlanCode,
                        active});
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState to the overload below.
        /// </summary>
        public void ModifyAllotmentPlanAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, bool active) {
            this.ModifyAllotmentPlanAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, ratePlanCode, active, null);
        }
        
        /// <summary>
        /// Cached callback plus InvokeAsync, following the same pattern as the add call.
        /// </summary>
        public void ModifyAllotmentPlanAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, bool active, object userState) {
            if ((this.ModifyAllotmentPlanOperationCompleted == null)) {
                this.ModifyAllotmentPlanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnModifyAllotmentPlanOperationCompleted);
            }
            this.InvokeAsync("ModifyAllotmentPlan", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        ratePlanCode,
                        active}, this.ModifyAllotmentPlanOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises ModifyAllotmentPlanCompleted with the unpacked outcome.
        /// </summary>
        private void OnModifyAllotmentPlanOperationCompleted(object arg) {
            if ((this.ModifyAllotmentPlanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ModifyAllotmentPlanCompleted(this, new ModifyAllotmentPlanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Delete takes no active flag, so its array has six entries rather than seven.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/DeleteAllotmentPlan", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase DeleteAllotmentPlan(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode) {
            // The six values in signature order, ending with ratePlanCode.
            object[] results = this.Invoke("DeleteAllotmentPlan", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        ratePlanCode});
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState to the overload below.
        /// </summary>
        public void DeleteAllotmentPlanAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode) {
            this.DeleteAllotmentPlanAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, ratePlanCode, null);
        }
        
        /// <summary>
        /// Completion is routed through the DeleteAllotmentPlanOperationCompleted field, which is
        /// created only on the first async call.
        /// </summary>
        public void DeleteAllotmentPlanAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string ratePlanCode, object userState) {
            if ((this.DeleteAllotmentPlanOperationCompleted == null)) {
                this.DeleteAllotmentPlanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteAllotmentPlanOperationCompleted);
            }
            this.InvokeAsync("DeleteAllotmentPlan", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        userName,
                        hotelCode,
                        ratePlanCode}, this.DeleteAllotmentPlanOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises DeleteAllotmentPlanCompleted when subscribed; otherwise the result is dropped.
        /// </summary>
        private void OnDeleteAllotmentPlanOperationCompleted(object arg) {
            if ((this.DeleteAllotmentPlanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteAllotmentPlanCompleted(this, new DeleteAllotmentPlanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The response element for the return value is named RoomsTypes and may be nil, in which
        /// case the method returns null rather than an empty RoomsTypes object.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetRoomsTypes", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RoomsTypes", IsNullable=true)]
        public RoomsTypes GetRoomsTypes(string invoqueUser, string invoquePassword, string language, string publicKey, string hotelCode, string blockCode, string orderField, string orderType) {
            // The parameter order here differs from the other calls: language is third, before
            // publicKey, and blockCode, orderField and orderType follow hotelCode. The array must
            // follow this signature, not the pattern of the earlier methods.
            object[] results = this.Invoke("GetRoomsTypes", new object[] {
                        invoqueUser,
                        invoquePassword,
                        language,
                        publicKey,
                        hotelCode,
                        blockCode,
                        orderField,
                        orderType});
            // A nil RoomsTypes element leaves results[0] null and the cast passes it through, so
            // callers must check for null before reading the room types.
            return ((RoomsTypes)(results[0]));
        }
    }
}
