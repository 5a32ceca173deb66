/*
 * Client-side SOAP proxy operations for managing hotels, groups, an administrator password and
 * per-user hotel settings on a remote web service. Every operation has a blocking method that
 * hands its arguments to the base class's Invoke and casts the first result. It also has two async
 * overloads that start InvokeAsync and return at once. Each async pair shares one lazily created
 * SendOrPostCallback field per operation, whose handler turns the base class's completion data
 * into an operation-specific event args object and raises the matching Completed event. The first
 * three arguments of every operation are the invoking user, password and public key, passed
 * through unchanged.
 */
namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;


    public partial class WSAlmeVoSrv : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The action string becomes the SOAPAction header, and with Literal and Wrapped the
        /// arguments travel as child elements of one element named after the operation in the
        /// request namespace. The server matches requests by these names, so renaming a method or
        /// parameter here breaks the call even though the C# still compiles.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/AddHotel", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase AddHotel(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string hotelName, string urlWebServiceClient, int mutihotel, bool isMirror) {
            // Invoke blocks the calling thread until the reply arrives, and it looks up this
            // method's metadata by the name string, so that string must stay equal to the C#
            // method name. The array is serialized by position against the parameter list, so its
            // order must match the signature; hotelCode at index 3 becomes the fourth child
            // element. Transport failures and SOAP faults are thrown from this call rather than
            // returned.
            object[] results = this.Invoke("AddHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        hotelName,
                        urlWebServiceClient,
                        mutihotel,
                        isMirror});
            // The wrapped reply carries a single return value, which the base class places at
            // index 0. A null there passes through the cast as null, while an object of another
            // type would throw InvalidCastException.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that forwards a null user state, so the completion event's
        /// UserState is null and this call cannot be told apart by state from other pending
        /// AddHotel calls.
        /// </summary>
        public void AddHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string hotelName, string urlWebServiceClient, int mutihotel, bool isMirror) {
            this.AddHotelAsync(invoqueUser, invoquePassword, publicKey, hotelCode, hotelName, urlWebServiceClient, mutihotel, isMirror, null);
        }
        
        /// <summary>
        /// Starts the request without blocking and returns immediately. The outcome, including any
        /// fault, is never thrown here and arrives only through AddHotelCompleted. userState comes
        /// back unchanged in the event args, and the same object can be passed to CancelAsync to
        /// cancel this call.
        /// </summary>
        public void AddHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string hotelName, string urlWebServiceClient, int mutihotel, bool isMirror, object userState) {
            // The delegate is built on first use and kept in the field, so later async AddHotel
            // calls on this proxy reuse one instance instead of allocating a new one each time.
            if ((this.AddHotelOperationCompleted == null)) {
                this.AddHotelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddHotelOperationCompleted);
            }
            // InvokeAsync captures the caller's synchronization context, so a call started from a
            // thread that has one, such as a UI thread, gets its completion callback posted back
            // to that context.
            this.InvokeAsync("AddHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        hotelName,
                        urlWebServiceClient,
                        mutihotel,
                        isMirror}, this.AddHotelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the base class reports that AddHotel finished. If nothing has subscribed to
        /// AddHotelCompleted, the result, error and cancellation flag are dropped without any
        /// trace.
        /// </summary>
        private void OnAddHotelOperationCompleted(object arg) {
            if ((this.AddHotelCompleted != null)) {
                // InvokeAsync delivers its completion data as InvokeCompletedEventArgs, which is
                // why the plain object argument can be cast directly.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied into the typed args with this
                // proxy as sender. A failed or cancelled call still raises the event, with Error
                // or Cancelled set instead of a usable result.
                this.AddHotelCompleted(this, new AddHotelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// ModifyHotel takes the same values as AddHotel plus a trailing active flag, and its
        /// SOAPAction must likewise match the server's operation name exactly.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ModifyHotel", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ModifyHotel(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string hotelName, string urlWebServiceClient, int mutihotel, bool isMirror, bool active) {
            // Nine arguments in signature order: active, the only addition to the AddHotel list,
            // sits last at index 8. The int mutihotel and bool isMirror are boxed into the object
            // array before serialization.
            object[] results = this.Invoke("ModifyHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        hotelName,
                        urlWebServiceClient,
                        mutihotel,
                        isMirror,
                        active});
            // The reply is results[0], typed as the same response base type that the other add,
            // modify and delete operations return.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state, leaving the event's UserState null.
        /// </summary>
        public void ModifyHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string hotelName, string urlWebServiceClient, int mutihotel, bool isMirror, bool active) {
            this.ModifyHotelAsync(invoqueUser, invoquePassword, publicKey, hotelCode, hotelName, urlWebServiceClient, mutihotel, isMirror, active, null);
        }
        
        /// <summary>
        /// Non-blocking form; completion and any fault reach the caller only through
        /// ModifyHotelCompleted.
        /// </summary>
        public void ModifyHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, string hotelName, string urlWebServiceClient, int mutihotel, bool isMirror, bool active, object userState) {
            // Built once, then reused by every later async ModifyHotel call on this proxy
            // instance.
            if ((this.ModifyHotelOperationCompleted == null)) {
                this.ModifyHotelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnModifyHotelOperationCompleted);
            }
            // Both this array and the synchronous one are matched against the metadata of the
            // method named ModifyHotel, so they must list the same values in the same order.
            this.InvokeAsync("ModifyHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode,
                        hotelName,
                        urlWebServiceClient,
                        mutihotel,
                        isMirror,
                        active}, this.ModifyHotelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for ModifyHotel; it does nothing when no subscriber is attached.
        /// </summary>
        private void OnModifyHotelOperationCompleted(object arg) {
            if ((this.ModifyHotelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the raw completion data in ModifyHotelCompletedEventArgs and raises the
                // event on the context captured when the call started.
                this.ModifyHotelCompleted(this, new ModifyHotelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the add, modify and delete operations, this one's reply is deserialized as
        /// wsHotel rather than the shared response base type. The hotel is selected by hotelCode
        /// alone.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetHotelAccessInfo", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public wsHotel GetHotelAccessInfo(string invoqueUser, string invoquePassword, string publicKey, string hotelCode) {
            // Four arguments: the three credential values, then hotelCode at index 3.
            object[] results = this.Invoke("GetHotelAccessInfo", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode});
            // The deserialized wsHotel is taken from index 0. A null reply element yields null, so
            // callers should not assume an object comes back.
            return ((wsHotel)(results[0]));
        }
        
        /// <summary>
        /// Overload without state; passes null so the event's UserState is null.
        /// </summary>
        public void GetHotelAccessInfoAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode) {
            this.GetHotelAccessInfoAsync(invoqueUser, invoquePassword, publicKey, hotelCode, null);
        }
        
        /// <summary>
        /// Returns at once; the wsHotel arrives later through GetHotelAccessInfoCompleted, or the
        /// event carries an error instead.
        /// </summary>
        public void GetHotelAccessInfoAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, object userState) {
            // Lazily created callback, shared by every later async GetHotelAccessInfo call on this
            // instance.
            if ((this.GetHotelAccessInfoOperationCompleted == null)) {
                this.GetHotelAccessInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHotelAccessInfoOperationCompleted);
            }
            // Same four values in the same order as the blocking call, because both are serialized
            // against one parameter list.
            this.InvokeAsync("GetHotelAccessInfo", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode}, this.GetHotelAccessInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetHotelAccessInfoCompleted only when a handler is attached; otherwise the
        /// fetched data is discarded.
        /// </summary>
        private void OnGetHotelAccessInfoOperationCompleted(object arg) {
            if ((this.GetHotelAccessInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args receive the raw Results array, so the wsHotel sits in its first
                // slot just as in the blocking call.
                this.GetHotelAccessInfoCompleted(this, new GetHotelAccessInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Delete request keyed only by hotelCode; the reply uses the same response base type as
        /// AddHotel and ModifyHotel.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/DeleteHotel", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase DeleteHotel(string invoqueUser, string invoquePassword, string publicKey, string hotelCode) {
            // Credentials at indexes 0 to 2, then hotelCode at index 3; no other hotel fields are
            // sent.
            object[] results = this.Invoke("DeleteHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode});
            // A fault from the server has already been thrown by Invoke before this cast runs, so
            // reaching this line means a reply was deserialized.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state on to the full overload.
        /// </summary>
        public void DeleteHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode) {
            this.DeleteHotelAsync(invoqueUser, invoquePassword, publicKey, hotelCode, null);
        }
        
        /// <summary>
        /// Non-blocking delete; the caller learns the result only through DeleteHotelCompleted.
        /// </summary>
        public void DeleteHotelAsync(string invoqueUser, string invoquePassword, string publicKey, string hotelCode, object userState) {
            // The callback field is filled once and reused for every later async delete.
            if ((this.DeleteHotelOperationCompleted == null)) {
                this.DeleteHotelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteHotelOperationCompleted);
            }
            // The array mirrors the blocking DeleteHotel call value for value.
            this.InvokeAsync("DeleteHotel", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        hotelCode}, this.DeleteHotelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Silently drops the outcome when no DeleteHotelCompleted handler is attached.
        /// </summary>
        private void OnDeleteHotelOperationCompleted(object arg) {
            if ((this.DeleteHotelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Copies the completion data into DeleteHotelCompletedEventArgs and raises the
                // event with this proxy as sender.
                this.DeleteHotelCompleted(this, new DeleteHotelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Lists hotels using only the three credential values, with no hotel code or filter
        /// parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetAllHotels", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Hotels GetAllHotels(string invoqueUser, string invoquePassword, string publicKey) {
            // Three arguments, indexes 0 to 2; an empty or null string here is still serialized
            // and sent as given.
            object[] results = this.Invoke("GetAllHotels", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey});
            // The deserialized Hotels object is returned directly, or null if results[0] is null.
            return ((Hotels)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state.
        /// </summary>
        public void GetAllHotelsAsync(string invoqueUser, string invoquePassword, string publicKey) {
            this.GetAllHotelsAsync(invoqueUser, invoquePassword, publicKey, null);
        }
        
        /// <summary>
        /// Starts the listing without blocking; the Hotels result arrives through
        /// GetAllHotelsCompleted.
        /// </summary>
        public void GetAllHotelsAsync(string invoqueUser, string invoquePassword, string publicKey, object userState) {
            // Lazily built and kept, so repeated async listings share one delegate.
            if ((this.GetAllHotelsOperationCompleted == null)) {
                this.GetAllHotelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllHotelsOperationCompleted);
            }
            // Same three values in the same order as the blocking listing call.
            this.InvokeAsync("GetAllHotels", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey}, this.GetAllHotelsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber the listing result is discarded.
        /// </summary>
        private void OnGetAllHotelsOperationCompleted(object arg) {
            if ((this.GetAllHotelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps Results, Error, Cancelled and UserState in GetAllHotelsCompletedEventArgs.
                this.GetAllHotelsCompleted(this, new GetAllHotelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Creates a group from a group name, a password and a complete name, after the usual three
        /// credential values.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/AddGroup", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase AddGroup(string invoqueUser, string invoquePassword, string publicKey, string groupName, string password, string completeName) {
            // Six arguments. The group's own password at index 4 is a separate value from
            // invoquePassword at index 1, and swapping them in the array would send each under the
            // other's element name.
            object[] results = this.Invoke("AddGroup", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName,
                        password,
                        completeName});
            // Reply taken from index 0 as the shared response base type.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state to the full overload.
        /// </summary>
        public void AddGroupAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName, string password, string completeName) {
            this.AddGroupAsync(invoqueUser, invoquePassword, publicKey, groupName, password, completeName, null);
        }
        
        /// <summary>
        /// Returns at once; the outcome is reported only through AddGroupCompleted.
        /// </summary>
        public void AddGroupAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName, string password, string completeName, object userState) {
            // Created on the first async AddGroup call and reused for later ones.
            if ((this.AddGroupOperationCompleted == null)) {
                this.AddGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddGroupOperationCompleted);
            }
            // The order here must match the AddGroup signature, since the async path serializes
            // against that method's metadata.
            this.InvokeAsync("AddGroup", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName,
                        password,
                        completeName}, this.AddGroupOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion is ignored when no AddGroupCompleted handler is attached.
        /// </summary>
        private void OnAddGroupOperationCompleted(object arg) {
            if ((this.AddGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises AddGroupCompleted with the copied results, error, cancellation flag and
                // user state.
                this.AddGroupCompleted(this, new AddGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same fields as AddGroup plus a trailing active flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ModifyGroup", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ModifyGroup(string invoqueUser, string invoquePassword, string publicKey, string groupName, string password, string completeName, bool active) {
            // Seven arguments; active is last at index 6, and groupName at index 3 is the only
            // value that identifies the group.
            object[] results = this.Invoke("ModifyGroup", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName,
                        password,
                        completeName,
                        active});
            // Reply is results[0] as the shared response base type.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state.
        /// </summary>
        public void ModifyGroupAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName, string password, string completeName, bool active) {
            this.ModifyGroupAsync(invoqueUser, invoquePassword, publicKey, groupName, password, completeName, active, null);
        }
        
        /// <summary>
        /// Non-blocking form; faults surface through ModifyGroupCompleted rather than being thrown.
        /// </summary>
        public void ModifyGroupAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName, string password, string completeName, bool active, object userState) {
            // One delegate per proxy instance, built on first need.
            if ((this.ModifyGroupOperationCompleted == null)) {
                this.ModifyGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnModifyGroupOperationCompleted);
            }
            // The same seven values in the same order as the blocking ModifyGroup call.
            this.InvokeAsync("ModifyGroup", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName,
                        password,
                        completeName,
                        active}, this.ModifyGroupOperationCompleted, userState);
        }
        
        /// <summary>
        /// Discards the completion when no handler is attached.
        /// </summary>
        private void OnModifyGroupOperationCompleted(object arg) {
            if ((this.ModifyGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the completion data to ModifyGroupCompletedEventArgs and raises the
                // event.
                this.ModifyGroupCompleted(this, new ModifyGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Delete request keyed only by groupName, paralleling DeleteHotel's use of hotelCode.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/DeleteGroup", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase DeleteGroup(string invoqueUser, string invoquePassword, string publicKey, string groupName) {
            // Credentials at indexes 0 to 2, then groupName at index 3.
            object[] results = this.Invoke("DeleteGroup", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName});
            // Reply cast from results[0].
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state.
        /// </summary>
        public void DeleteGroupAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName) {
            this.DeleteGroupAsync(invoqueUser, invoquePassword, publicKey, groupName, null);
        }
        
        /// <summary>
        /// Starts the group delete and returns; the result comes through DeleteGroupCompleted.
        /// </summary>
        public void DeleteGroupAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName, object userState) {
            // Lazily built once and reused for every later async group delete.
            if ((this.DeleteGroupOperationCompleted == null)) {
                this.DeleteGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteGroupOperationCompleted);
            }
            // Mirrors the blocking DeleteGroup array exactly.
            this.InvokeAsync("DeleteGroup", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName}, this.DeleteGroupOperationCompleted, userState);
        }
        
        /// <summary>
        /// No subscriber means the delete outcome is lost.
        /// </summary>
        private void OnDeleteGroupOperationCompleted(object arg) {
            if ((this.DeleteGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises DeleteGroupCompleted with the wrapped completion data.
                this.DeleteGroupCompleted(this, new DeleteGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Lists groups using only the credentials; the reply is deserialized as Groups.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetAllGroups", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Groups GetAllGroups(string invoqueUser, string invoquePassword, string publicKey) {
            // Three arguments, indexes 0 to 2, with nothing to narrow the listing.
            object[] results = this.Invoke("GetAllGroups", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey});
            // The Groups object, or null when results[0] is null.
            return ((Groups)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state.
        /// </summary>
        public void GetAllGroupsAsync(string invoqueUser, string invoquePassword, string publicKey) {
            this.GetAllGroupsAsync(invoqueUser, invoquePassword, publicKey, null);
        }
        
        /// <summary>
        /// Non-blocking listing whose Groups result arrives through GetAllGroupsCompleted.
        /// </summary>
        public void GetAllGroupsAsync(string invoqueUser, string invoquePassword, string publicKey, object userState) {
            // Built on first use and then shared by later async listings.
            if ((this.GetAllGroupsOperationCompleted == null)) {
                this.GetAllGroupsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllGroupsOperationCompleted);
            }
            // Same values and order as the blocking GetAllGroups call.
            this.InvokeAsync("GetAllGroups", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey}, this.GetAllGroupsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Drops the result when no handler is attached.
        /// </summary>
        private void OnGetAllGroupsOperationCompleted(object arg) {
            if ((this.GetAllGroupsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the completion in GetAllGroupsCompletedEventArgs and raises the event.
                this.GetAllGroupsCompleted(this, new GetAllGroupsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches a CompleteGroupInformation object for one group, selected by groupName.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/GetCompleteGroupInformation", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CompleteGroupInformation GetCompleteGroupInformation(string invoqueUser, string invoquePassword, string publicKey, string groupName) {
            // Four arguments; groupName at index 3 is the only selector.
            object[] results = this.Invoke("GetCompleteGroupInformation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName});
            // Cast of results[0] to CompleteGroupInformation; a reply of another type would throw
            // InvalidCastException here.
            return ((CompleteGroupInformation)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state.
        /// </summary>
        public void GetCompleteGroupInformationAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName) {
            this.GetCompleteGroupInformationAsync(invoqueUser, invoquePassword, publicKey, groupName, null);
        }
        
        /// <summary>
        /// Returns immediately; the group information is delivered through
        /// GetCompleteGroupInformationCompleted.
        /// </summary>
        public void GetCompleteGroupInformationAsync(string invoqueUser, string invoquePassword, string publicKey, string groupName, object userState) {
            // The delegate is created once and kept for later calls.
            if ((this.GetCompleteGroupInformationOperationCompleted == null)) {
                this.GetCompleteGroupInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCompleteGroupInformationOperationCompleted);
            }
            // Same four values in the same order as the blocking call.
            this.InvokeAsync("GetCompleteGroupInformation", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        groupName}, this.GetCompleteGroupInformationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Ignores the completion when no handler is attached.
        /// </summary>
        private void OnGetCompleteGroupInformationOperationCompleted(object arg) {
            if ((this.GetCompleteGroupInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Copies the completion data into GetCompleteGroupInformationCompletedEventArgs
                // and raises the event.
                this.GetCompleteGroupInformationCompleted(this, new GetCompleteGroupInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a new administrator password alongside the current credentials; the reply uses the
        /// shared response base type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/ChangeAdministratorPassword", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase ChangeAdministratorPassword(string invoqueUser, string invoquePassword, string publicKey, string newPassword) {
            // newPassword at index 3 follows the current invoquePassword at index 1; a caller that
            // later keeps using the old password value depends on how the server handles the
            // change.
            object[] results = this.Invoke("ChangeAdministratorPassword", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        newPassword});
            // Reply cast from results[0].
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null user state.
        /// </summary>
        public void ChangeAdministratorPasswordAsync(string invoqueUser, string invoquePassword, string publicKey, string newPassword) {
            this.ChangeAdministratorPasswordAsync(invoqueUser, invoquePassword, publicKey, newPassword, null);
        }
        
        /// <summary>
        /// Non-blocking form; the outcome arrives through ChangeAdministratorPasswordCompleted.
        /// </summary>
        public void ChangeAdministratorPasswordAsync(string invoqueUser, string invoquePassword, string publicKey, string newPassword, object userState) {
            // Lazily built and reused across async calls on this instance.
            if ((this.ChangeAdministratorPasswordOperationCompleted == null)) {
                this.ChangeAdministratorPasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeAdministratorPasswordOperationCompleted);
            }
            // Same order as the blocking call, credentials first and newPassword last.
            this.InvokeAsync("ChangeAdministratorPassword", new object[] {
                        invoqueUser,
                        invoquePassword,
                        publicKey,
                        newPassword}, this.ChangeAdministratorPasswordOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a handler the result of the password change is discarded.
        /// </summary>
        private void OnChangeAdministratorPasswordOperationCompleted(object arg) {
            if ((this.ChangeAdministratorPasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises ChangeAdministratorPasswordCompleted with the wrapped completion data.
                this.ChangeAdministratorPasswordCompleted(this, new ChangeAdministratorPasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// AddUserHotelTeste takes 39 arguments mixing strings, int, long, decimal and bool values.
        /// Every one is sent under its parameter name, so renaming or reordering a parameter
        /// changes the request the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.AlmeVo.com/AddUserHotelTeste", RequestNamespace="http://www.AlmeVo.com/", ResponseNamespace="http://www.AlmeVo.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WSResponseBase AddUserHotelTeste(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, int taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, int nhExternalChannel, long specialsCode) {
            // The array lists all 39 values by position in signature order, for example
            // overBookingPercent as a boxed decimal at index 14 and specialsCode as a boxed long
            // at index 38. Inserting a value without updating the signature would shift every
            // later element under the wrong name.
            object[] results = this.Invoke("AddUserHotelTeste", new object[] {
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
                        specialsCode});
            // Reply cast from results[0] to the shared response base type.
            return ((WSResponseBase)(results[0]));
        }
        
        /// <summary>
        /// Forwards all 39 values unchanged and appends null as the user state.
        /// </summary>
        public void AddUserHotelTesteAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, int taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, int nhExternalChannel, long specialsCode) {
            this.AddUserHotelTesteAsync(invoqueUser, invoquePassword, publicKey, userName, hotelCode, entityCode, priceRateCode, packageCode, marketOriginCode, marketSegmentCode, taxSchemaCode, checkNights, overAllotment, overBooking, overBookingPercent, almeVoCreateUser, almeVoCancelUser, childPrice, guaranteeCode, cancelationCode, availabilityType, fixReservationPriceType, paymentSectionCode, paymentTypeCode, neverConfirmReservation, maxPersonsAdvise, minPersonsCount, depositType, depositDateToPaid, depositValue, depositPaid, checkUserInCancelation, groupTypeCode, countryCodeType, checkReservationAvailability, checkReservationPrice, invoiceInstruction, nhExternalChannel, specialsCode, null);
        }
        
        /// <summary>
        /// Starts the 39-argument request without blocking; the outcome reaches the caller only
        /// through AddUserHotelTesteCompleted.
        /// </summary>
        public void AddUserHotelTesteAsync(string invoqueUser, string invoquePassword, string publicKey, string userName, string hotelCode, string entityCode, string priceRateCode, string packageCode, string marketOriginCode, string marketSegmentCode, int taxSchemaCode, bool checkNights, bool overAllotment, bool overBooking, decimal overBookingPercent, string almeVoCreateUser, string almeVoCancelUser, string childPrice, long guaranteeCode, long cancelationCode, string availabilityType, string fixReservationPriceType, string paymentSectionCode, string paymentTypeCode, bool neverConfirmReservation, bool maxPersonsAdvise, bool minPersonsCount, string depositType, int depositDateToPaid, decimal depositValue, bool depositPaid, bool checkUserInCancelation, long groupTypeCode, string countryCodeType, bool checkReservationAvailability, bool checkReservationPrice, string invoiceInstruction, int nhExternalChannel, long specialsCode, object userState) {
            // Built on first use and reused by later async calls of this operation.
            if ((this.AddUserHotelTesteOperationCompleted == null)) {
                this.AddUserHotelTesteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddUserHotelTesteOperationCompleted);
            }
            // This list must stay in step with the blocking AddUserHotelTeste array and signature,
            // because both paths serialize against the same parameter metadata.
            this.InvokeAsync("AddUserHotelTeste", new object[] {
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
                        specialsCode}, this.AddUserHotelTesteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler; nothing happens when no subscriber is attached.
        /// </summary>
        private void OnAddUserHotelTesteOperationCompleted(object arg) {
            if ((this.AddUserHotelTesteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps Results, Error, Cancelled and UserState in
                // AddUserHotelTesteCompletedEventArgs and raises the event with this proxy as
                // sender.
                this.AddUserHotelTesteCompleted(this, new AddUserHotelTesteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
