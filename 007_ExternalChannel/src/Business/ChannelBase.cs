/*
 * Provides the shared transport for external channel integrations. Subclasses supply
 * SerializeObject and DeserializeObject for each EPostType, and the base sends the text over HTTP
 * GET, POST or form POST and turns the reply into an object. Every send method reports through a
 * bool result plus an out error text, and most also return an ECode, converting exceptions instead
 * of throwing them. When GeneralConfiguration.LoadFile is set, the transport methods skip the
 * network and deserialize that file's text as the reply. ChannelDataObject adds session access,
 * and ChannelBase adds per-hotel state, credentials, file-driven posts and small formatting
 * helpers.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using ExternalChannel.CHNExceptions;
using DataObjects;
using ExternalChannel.DralaTec;
using CommonTraceLog;
using System.Net;
using System.Net.Security;
using ExternalChannel.Data;
using GalreNex;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using ExternalChannelsCommon;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
#endregion

namespace ExternalChannel.Business
{   
    /// <summary>
    /// Base for channel communication. Its constructor changes process-wide ServicePointManager
    /// settings, so creating any instance affects every later HttpWebRequest connection in the
    /// process.
    /// </summary>
    public abstract class ChannelComunicationBase
    {
    #region Enums
      /// <summary>
      /// Identifies the operation being performed. The value is passed unchanged to
      /// SerializeObject, DeserializeObject and the request hooks, so one subclass can pick the
      /// message format and headers for each operation. It also appears in error text through
      /// ToString.
      /// </summary>
      public enum EPostType
      {
         AvailRateUpdateRQ,
         BookingRetrievalRQ,
         BookingConfirmRQ,
         NewBookingRQ,
         ModifBookingRQ,
         CancelBookingRQ,
         RateUpdateRQ,
         RestrictionsUpdateRQ,
         ClassifiersUpdateRQ,
         MappingsRetrievalRQ,
         MappingsConfirmRQ,
         ChannelRoomRateRQ,
         ChannelCurrenciesRQ,
         ChannelCreditCardsRQ,
         TripAdvisorCreate,
         TripAdvisorUpdate,
         TripAdvisorDelete,
         TripAdvisorCheckOptIn,
         ModifyBookingRetrievalRQ,
         PlanningSynchronization,
         ChannelServicesRQ,
         ChannelHotelsRQ,
         ChannelSourcesRQ,
         ChannelRoomRQ,
         InventoryUpdateRQ,
         ClassifiersExportDataToChannelRead,
         ClassifiersExportDataToChannelCreate,
         ClassifiersExportDataToChannelUpdate,
		 SellLimitUpdateRQ,
      }
    #endregion

        /// <summary>
        /// Turns the request object into the text body for HTTPPost; the result is trimmed and sent
        /// as UTF-8. Not called by the GET, form-post or file-based methods.
        /// </summary>
        protected abstract string SerializeObject(
            object requestObj, EPostType postType);
        /// <summary>
        /// Builds the response object from the reply text. Returning null signals an unusable
        /// reply, which every caller turns into a false result and an error text containing the raw
        /// reply. Throwing ChannelResponseException maps to ECode.ChannelResponse in the methods
        /// that report an ECode.
        /// </summary>
        protected abstract object DeserializeObject(
            string responseObj, EPostType postType);

        protected ChannelComunicationBase()
        {
            // Keep-alive time and probe interval both come from the same configured value, in
            // milliseconds, and apply to connections opened after this call.
            ServicePointManager.SetTcpKeepAlive(true, GeneralConfiguration.ConnectionKeepAliveTime,
                                                      GeneralConfiguration.ConnectionKeepAliveTime);

            // Add SecurityProtocolType.Tls11, SecurityProtocolType.Tls12
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

    
        /// <summary>
        /// Sends a GET to url + xml using the HttpWebRequest default timeout of 100 seconds and
        /// deserializes the trimmed reply. The two strings are joined by plain concatenation with
        /// no encoding, so xml must already be valid URL text. Returns true only when a non-null
        /// object is produced.
        /// </summary>
        protected virtual bool HTTPGet(
        string url,   string xml, EPostType postType, out object retrievalResponse, out string error, out ECode errorCode)
      {

         string strResponse = string.Empty;
         // errorCode stays None on success and on the non-200 early return below, so callers must
         // read the bool result rather than the code.
         errorCode = ECode.None;

         try
         {
            retrievalResponse = null;
            error = null;
            // A configured load file replaces the network call, and url and xml are then ignored.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                // The file is read in full on every call, so the same reply text is used whatever
                // the operation type.
                strResponse = System.IO.File.ReadAllText(GeneralConfiguration.LoadFile);
               strResponse = strResponse.Trim();
               try
               {
                  // Any deserialization failure in this branch is rewrapped as
                  // ChannelResponseException, which the outer catch reports as
                  // ECode.ChannelResponse.
                  retrievalResponse = DeserializeObject(strResponse, postType);
               }
               catch (Exception ex)
               {
                  throw new ChannelResponseException(ex.Message);
               }
               if (retrievalResponse == null)
                  error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
            }
            else
            {
               HttpWebRequest request;
             request = (HttpWebRequest) HttpWebRequest.Create(url + xml);

            request.Method = "GET";
                // The hook runs after Method is set, so a subclass can add headers or change any
                // request property before sending.
                AddCustomRequest(request, postType);
            CommonTraceLog.GeneralLog.TraceInfo("Send to Url: {0}, Request.Method: {1}, Request.ContentType: {2}, Request.Timeout: {3}", 
                url + xml, request.Method, request.ContentType, request.Timeout.ToString()); //Inform Request Method and ContentType, Timeout.

                // Only header names are logged here, not their values.
                if (request.Headers != null)
                {
                    CommonTraceLog.GeneralLog.TraceInfo("Headers");
                    foreach (string header in request.Headers.AllKeys)
                        CommonTraceLog.GeneralLog.TraceInfo(header);
                }

                CommonTraceLog.GeneralLog.TraceInfo("SendRequest");

               // Get the response.
               using (var httpResponse = (HttpWebResponse) request.GetResponse())
               {
                    CommonTraceLog.GeneralLog.TraceInfo("Entro al using");
                    // HttpWebRequest.GetResponse throws WebException for 4xx and 5xx replies, so
                    // those reach the general catch as ECode.ChannelComunication. This branch only
                    // sees other non-200 replies, such as 201 or 204.
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        CommonTraceLog.GeneralLog.TraceInfo(string.Format("response.StatusCode = {0}", httpResponse.StatusCode.ToString()));
                        error = string.Format("HTTP GET failed. Response: {0}", httpResponse.StatusCode);


                        return false;
                    }
                 //Get the stream containing content returned by the server.
                    CommonTraceLog.GeneralLog.TraceInfo("voy a leer la respuesta");
                    // StreamReader decodes with its default UTF-8 encoding, whatever charset the
                    // response declares.
                    strResponse = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                    CommonTraceLog.GeneralLog.TraceInfo("Response from Channel: " + strResponse);
                   //Deserialize Object
                  strResponse = strResponse.Trim();
                 try
                  {
                     retrievalResponse = DeserializeObject(strResponse, postType);
                  }
                  catch (ChannelResponseException ex)
                  {
                     throw new ChannelResponseException(ex.Message);
                  }
                 if (retrievalResponse == null)
                  error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
               }
               CommonTraceLog.GeneralLog.TraceInfo("Marta FinishResponse");
            }
         }
         catch (ChannelResponseException ex)
         {
            errorCode = ECode.ChannelResponse;
            GeneralLog.TraceError("Http Post to : " + url + xml + " fail ChannelResponseException: ", ex);
            error = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
            retrievalResponse = null;
         }
         catch (Exception ex)
         {
            // Network failures, timeouts, HTTP error statuses and unexpected deserialization
            // errors end here.
            errorCode = ECode.ChannelComunication;
            GeneralLog.TraceError("Http Post to : " + url + xml + " fail : ", ex);
            error = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
            retrievalResponse = null;
         }

         return (retrievalResponse != null);
      }
    
     
         /// <summary>
         /// Same flow as the other HTTPGet, except that the timeout in milliseconds is applied only
         /// when positive; 0 or -1 keeps the HttpWebRequest default.
         /// </summary>
         protected virtual bool HTTPGet(
             string url, int timeout, string xml, EPostType postType, out object retrievalResponse, out string error, out ECode errorCode)
         {

             string strResponse = string.Empty;
             errorCode = ECode.None;

             try
             {
                 retrievalResponse = null;
                 error = null;
                 if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
                 {
                     strResponse = System.IO.File.ReadAllText(GeneralConfiguration.LoadFile);
                     strResponse = strResponse.Trim();
                     try
                     {
                         retrievalResponse = DeserializeObject(strResponse, postType);
                     }
                     catch (Exception ex)
                     {
                         throw new ChannelResponseException(ex.Message);
                     }
                     if (retrievalResponse == null)
                         error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
                 }
                 else
                 {
                     HttpWebRequest request;
                     request = (HttpWebRequest)HttpWebRequest.Create(url + xml);

                     if (timeout > 0)
                         request.Timeout = timeout;

                     request.Method = "GET";
                     AddCustomRequest(request, postType);
                     CommonTraceLog.GeneralLog.TraceInfo("Send to Url: {0}, Request.Method: {1}, Request.ContentType: {2}, Request.Timeout: {3}",
                         url + xml, request.Method, request.ContentType, request.Timeout.ToString()); //Inform Request Method and ContentType, Timeout.

                     if (request.Headers != null)
                     {
                         CommonTraceLog.GeneralLog.TraceInfo("Headers");
                         foreach (string header in request.Headers.AllKeys)
                             CommonTraceLog.GeneralLog.TraceInfo(header);
                     }

                     CommonTraceLog.GeneralLog.TraceInfo("SendRequest");

                     // Get the response.
                     using (var httpResponse = (HttpWebResponse)request.GetResponse())
                     {
                         CommonTraceLog.GeneralLog.TraceInfo("Entro al using");
                         if (httpResponse.StatusCode != HttpStatusCode.OK)
                         {
                             CommonTraceLog.GeneralLog.TraceInfo(string.Format("response.StatusCode = {0}", httpResponse.StatusCode.ToString()));
                             error = string.Format("HTTP GET failed. Response: {0}", httpResponse.StatusCode);


                             return false;
                         }
                         //Get the stream containing content returned by the server.
                         CommonTraceLog.GeneralLog.TraceInfo("voy a leer la respuesta");
                         strResponse = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                         CommonTraceLog.GeneralLog.TraceInfo("Response from Channel: " + strResponse);
                         //Deserialize Object
                         strResponse = strResponse.Trim();
                         try
                         {
                             retrievalResponse = DeserializeObject(strResponse, postType);
                         }
                         catch (ChannelResponseException ex)
                         {
                             throw new ChannelResponseException(ex.Message);
                         }
                         if (retrievalResponse == null)
                             error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
                     }
                     CommonTraceLog.GeneralLog.TraceInfo("Marta FinishResponse");
                 }
             }
             catch (ChannelResponseException ex)
             {
                 errorCode = ECode.ChannelResponse;
                 GeneralLog.TraceError("Http Post to : " + url + xml + " fail ChannelResponseException: ", ex);
                 error = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
                 retrievalResponse = null;
             }
             catch (Exception ex)
             {
                 errorCode = ECode.ChannelComunication;
                 GeneralLog.TraceError("Http Post to : " + url + xml + " fail : ", ex);
                 error = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
                 retrievalResponse = null;
             }

             return (retrievalResponse != null);
         }

        /// <summary>
        /// Passing -1 makes the timeout &gt; 0 check fail, so the request keeps the HttpWebRequest
        /// default.
        /// </summary>
        protected virtual bool HTTPPost(
            string url, object requestObj, EPostType postType, out object responseObj, out string error, out ECode errorCode)
        {
            return HTTPPost(url, -1, requestObj, postType, out responseObj, out error, out errorCode);
        }

         /// <summary>
         /// Posts the key/value pairs as a form-urlencoded body through HttpClient, blocking on the
         /// tasks with .Result. Unlike HTTPPost, it does not use SerializeObject, and it calls the
         /// AddCustomRequestMessage hook instead of AddCustomRequest.
         /// </summary>
         protected virtual bool HTTPPostWithParams(
            string url, int timeout, List<KeyValuePair<string, string>> requestObjList, EPostType postType, out object responseObj, out string error, out ECode errorCode)
      {
          string strResponse = string.Empty;
          errorCode = ECode.None;

          try
          {
              responseObj = null;
              error = null;

              if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
              {
                  var fileName = GeneralConfiguration.LoadFile;
                  strResponse = System.IO.File.ReadAllText(fileName);
                  strResponse = strResponse.Trim();
                  try
                  {
                      responseObj = DeserializeObject(strResponse, postType);
                  }
                  catch (Exception ex)
                  {
                      throw new ChannelResponseException(ex.Message);
                  }
                  if (responseObj == null)
                      error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
              }
              else
              {
                  CommonTraceLog.GeneralLog.TraceVerbose("Crear HttpClient para url: " + (!string.IsNullOrEmpty(url)?url:"vacio"));

                  // Create a new HTTP client and initialize it.    
                  var httpClient = new HttpClient();

                  var request = new HttpRequestMessage();
                  request.Method = new HttpMethod("POST");
                  request.RequestUri = new Uri(url);

                  // FormUrlEncodedContent escapes keys and values; for example, the pair (a, "x
                  // y") becomes a=x+y. A null list makes this constructor throw, which ends in the
                  // general catch as ECode.ChannelComunication.
                  request.Content = new FormUrlEncodedContent(requestObjList);

                  // Without a positive timeout, HttpClient keeps its default of 100 seconds.
                  if (timeout > 0)
                      httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);

                  AddCustomRequestMessage(request, postType);

                  // Replaces any process-wide certificate callback with one that accepts a server
                  // certificate only when there are no SSL policy errors. This affects every later
                  // request in the process, not just this one.
                  System.Net.ServicePointManager.ServerCertificateValidationCallback =
                                        (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

                  // Blocking on .Result wraps failures in AggregateException, and the general
                  // catch then appends the inner exception message to error. HttpClient does not
                  // throw for non-success statuses, so those are handled by the status check
                  // below.
                  var response = httpClient.SendAsync(request).Result;
                  CommonTraceLog.GeneralLog.TraceInfo("Send to Url: {0}, Request.Method: {1}, Request.Timeout: {2}",
                      url, request.Method, httpClient.Timeout.ToString());

                  if (requestObjList != null)
                  {
                      foreach (var requestObj in requestObjList)
                      {
                          CommonTraceLog.GeneralLog.TraceInfo("Param: {0}, Param value: {1}", requestObj.Key, requestObj.Value);
                      }
                  }

                  // The body is read before the status check so that a non-200 reply can put the
                  // channel's own text into error.
                  strResponse = response.Content.ReadAsStringAsync().Result;
                  CommonTraceLog.GeneralLog.TraceInfo("Response from Channel: " + strResponse);
                  //Deserialize Object
                  strResponse = strResponse.Trim();

                  // Example: a 400 reply with body "bad token" returns false with errorCode
                  // ChannelResponse and error "bad token", without calling DeserializeObject.
                  if (response.StatusCode != HttpStatusCode.OK)
                  {
                      errorCode = ECode.ChannelResponse;
                      error = strResponse;
                      responseObj = null;
                      return false;
                  }
                  try
                  {
                      responseObj = DeserializeObject(strResponse, postType);
                  }
                  catch (ChannelResponseException ex)
                  {
                      throw new ChannelResponseException(ex.Message);
                  }
                  if (responseObj == null)
                      error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
              }
          }
          catch (ChannelResponseException ex)
          {
              errorCode = ECode.ChannelResponse;
              GeneralLog.TraceError("Http Post to : " + url + " fail ChannelResponseException: ", ex);
              // Error text from this method starts with " Error: ", unlike the other transport
              // methods.
              error = " Error: " + ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
              responseObj = null;
          }
          catch (Exception ex)
          {
              errorCode = ECode.ChannelComunication;
              GeneralLog.TraceError("Http Post to : " + url + " fail : ", ex);
              error = " Error: " + ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
              responseObj = null;
          }

          return (responseObj != null);
      }

      /// <summary>
      /// Main POST path: serializes requestObj through SerializeObject, trims it and sends it as
      /// text/xml in UTF-8, then deserializes the reply when the status is 200. In load-file mode
      /// the request object is never serialized.
      /// </summary>
      protected virtual bool HTTPPost(
      string url, int timeout, object requestObj, EPostType postType, out object responseObj, out string error, out ECode errorCode)
      {  
        string strResponse = string.Empty;
        errorCode = ECode.None;

        try
        {
            responseObj = null;
            error = null;

            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                var fileName = GeneralConfiguration.LoadFile;
                strResponse = System.IO.File.ReadAllText(fileName);
                strResponse = strResponse.Trim();
                // The exception type decides the code. ChannelResponseException and any unexpected
                // exception become ChannelResponseException, reported as ECode.ChannelResponse.
                // ChannelCommunicationException is rethrown as its own type and reaches the
                // general catch as ECode.ChannelComunication.
                try
                {
                    responseObj = DeserializeObject(strResponse, postType);
               }
               catch (ChannelResponseException ex)
               {
                  throw new ChannelResponseException(ex.Message);
               }
               catch (ChannelCommunicationException ex)
               {
                  throw new ChannelCommunicationException(ex.Message);
               }
               catch (Exception ex)
               {
                  throw new ChannelResponseException(ex.Message);
               }
               if (responseObj == null)
                  error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
            }
            else
            {
               string strRequest;
               strRequest = SerializeObject(requestObj, postType);
               strRequest = strRequest.Trim();
               // ContentLength must be the byte count, not the character count: a 10-character
               // body containing one 'ñ' is 11 bytes in UTF-8.
               byte[] data = Encoding.UTF8.GetBytes(strRequest);

               CommonTraceLog.GeneralLog.TraceVerbose("Crear HttpWebRequest para url: " + (!string.IsNullOrEmpty(url)?url:"vacio"));

               HttpWebRequest request;
               request = (HttpWebRequest)HttpWebRequest.Create(url);

               request.Method = "POST";
               // ContentLength has to be set before GetRequestStream below, and exactly that many
               // bytes are then written.
               request.ContentLength = data.Length;
               request.ContentType = "text/xml";

               if (timeout > 0)
                   request.Timeout = timeout;
               // Each POST closes its connection after the reply instead of reusing it.
               request.KeepAlive = false;
               // The hook runs after the base settings, so a subclass can override ContentType or
               // add headers.
               AddCustomRequest(request, postType);

               if (request.Headers != null)
               {
                   CommonTraceLog.GeneralLog.TraceVerbose("Headers");
                   // Headers with empty names are skipped; names and values are logged at verbose
                   // level.
                   foreach (var header in request.Headers.AllKeys.Where(x => !string.IsNullOrEmpty(x)))
                   {
                       var header_value = request.Headers.Get(header);
                       CommonTraceLog.GeneralLog.TraceVerbose(string.Format("{0}: {1}", header, !string.IsNullOrEmpty(header_value)? header_value : string.Empty));
                   }
               }

                      System.Net.ServicePointManager.ServerCertificateValidationCallback =
                            (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
             
               CommonTraceLog.GeneralLog.TraceInfo("Send to Url: {0}, Request.Method: {1}, Request.ContentType: {2}, Request.Timeout: {3}, Request.Message {4}",
                   url, request.Method, request.ContentType, request.Timeout.ToString(), strRequest); //Inform Request Method and ContentType, Timeout.

               // The using block closes the request stream after the body is written, which must
               // happen before GetResponse is called.
               using (Stream stream = request.GetRequestStream())
               {
                   stream.Write(data, 0, data.Length);
               }

               // Get the response.
               using (var httpResponse = (HttpWebResponse)request.GetResponse())
               {
                   // Get the stream containing content returned by the server.
                   if (httpResponse.StatusCode == HttpStatusCode.OK)
                   {
                       // Unlike the GET methods, the reply is passed to DeserializeObject
                       // untrimmed and its exceptions are not rewrapped. ChannelResponseException
                       // maps to ECode.ChannelResponse and anything else to
                       // ECode.ChannelComunication.
                       strResponse = new StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                       CommonTraceLog.GeneralLog.TraceInfo("Response from Channel: " + strResponse);
                       //Deserialize Object
                       responseObj = DeserializeObject(strResponse, postType);
                       if (responseObj == null)
                           error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
                       return (responseObj != null);
                   }
                   else
                   {
                       // Reached only for non-200 statuses that GetResponse does not throw for;
                       // errorCode stays None and error stays null.
                       return false;
                   }
               }
            }//LoadFile
      }
      catch (ChannelResponseException ex)
      {
          errorCode = ECode.ChannelResponse;
          GeneralLog.TraceError("Http Post to : " + url + " fail ChannelResponseException: ", ex);
          error = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
          responseObj = null;
      }
      catch (Exception ex)
      {
          errorCode = ECode.ChannelComunication;
          GeneralLog.TraceError("Http Post to : " + url + " fail : ", ex);
          error = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
          responseObj = null;    
      }
         return (responseObj != null);
      }

        /// <summary>
        /// Empty hook for HttpWebRequest-based calls, called after the base settings and before
        /// sending. HttpPostFromFile does not call it.
        /// </summary>
        protected virtual void AddCustomRequest(HttpWebRequest requestObj, EPostType postType)
        {
        }

        /// <summary>
        /// Empty hook for the HttpClient form post, called after the URI, content and timeout are
        /// set.
        /// </summary>
        protected virtual void AddCustomRequestMessage(HttpRequestMessage requestObj, EPostType postType)
        {
        }

        /// <summary>
        /// Uses the default SOAP names, matched literally with the soap prefix, so an envelope
        /// using a different prefix is treated as missing.
        /// </summary>
        protected virtual bool HasBodyElements(XmlDocument doc)
        {
            return HasBodyElements("soap:Envelope", "soap:Body", doc);
        }

        /// <summary>
        /// Returns false only when the parentName root exists, contains a child named childName,
        /// and that child has no child nodes; a missing parent or child yields true. Example:
        /// &lt;soap:Envelope&gt;&lt;soap:Body/&gt;&lt;/soap:Envelope&gt; gives false, while a
        /// document without soap:Body gives true. Any child node, including a comment or text,
        /// counts as content.
        /// </summary>
        protected virtual bool HasBodyElements(string parentName, string childName, XmlDocument doc)
        {
            bool hasBody = true;
            XmlNode envelope_node = doc[parentName];
            if (envelope_node != null)
            {
                foreach (XmlNode node in envelope_node.ChildNodes)
                {
                    if (node.Name == childName)
                    {
                        hasBody = node.ChildNodes != null && node.ChildNodes.Count > 0;
                        break;
                    }
                }
            }

            return hasBody;
        }

        /// <summary>
        /// Returns the first element named elementName under the first childName element of the
        /// parentName root, or null when any level is missing.
        /// </summary>
        protected virtual XmlNode GetBodyElement(string parentName, string childName, string elementName, XmlDocument doc)
        {
            XmlNode element = null;
            XmlNode envelope_node = doc[parentName];
            if (envelope_node != null)
            {
                foreach (XmlNode node in envelope_node.ChildNodes)
                {
                    if (node.Name == childName)
                    {
                        foreach (XmlNode child_node in node.ChildNodes)
                            if (child_node.Name == elementName)
                            {
                                element = child_node;
                                break;
                            }
                        // Stops after the first childName element whether or not elementName was
                        // found in it; later siblings are not searched.
                        break;
                    }
                }
            }

            return element;
        }

        protected virtual XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            return GetBodyElement("soap:Envelope", "soap:Body", elementName, doc);
        }
   }

   public abstract class ChannelDataObject : ChannelComunicationBase
   {
      #region Constructor

         public ChannelDataObject()
         {
         }

		 /// <summary>
		 /// Static pass-through that reads SessionFactory.CurrentSession on each access; nothing is
		 /// cached here.
		 /// </summary>
		 public static CNewSession Session
         {
             get
             {
                 return ExternalChannel.Data.SessionFactory.CurrentSession;
             }
         }

      #endregion
   }

   /// <summary>
   /// Adds per-hotel state to the transport. The HotelChannel supplies credentials and identifiers,
   /// and the date, label and version are fixed at construction and exposed read-only.
   /// </summary>
   public abstract class ChannelBase : ChannelDataObject
   {
      /// <summary>
      /// Set only by the four-argument constructor. Members that read it, such as the credential
      /// getters and WSNHUser, throw NullReferenceException when the parameterless constructor was
      /// used and a subclass has not assigned it.
      /// </summary>
      protected HotelChannel _hotel;
      private string _lblVersion;
      private string _version;
      private DateTime _dateTimeNow;

      /// <summary>
      /// Day-month-year with two-digit parts separated by dashes; the time format below uses a
      /// 24-hour clock.
      /// </summary>
      protected const string MailDateFormat = "dd-MM-yyyy";
      protected const string MailTimeFormat = "HH:mm";
      protected const string TPAMAPPINGID = "AlmeVo";

      /// <summary>
      /// Virtual so a subclass can take credentials from somewhere other than the hotel record.
      /// </summary>
      protected virtual string GetComunicationUser()
      {
         return _hotel.CommunicationUser;
      }
      protected virtual string GetComunicationPassword()
      {
         return _hotel.CommunicationPassword;
      }

      protected string LblVersion
      {
         get
         {
            return _lblVersion;
         }
      }
      protected string Version
      {
         get
         {
            return _version;
         }
      }
      protected DateTime DateTimeNow
      {
         get
         {
            return _dateTimeNow;
         }
      }
  
      public ChannelBase()
      {
          // Keeps only the date part of the current local time, so DateTimeNow is midnight today;
          // _hotel, label and version stay unset.
          _dateTimeNow = DateTime.Now.Date;            
      }

	  /// <summary>
	  /// dateTimeNow is stored as given, without truncating it to the date as the parameterless
	  /// constructor does.
	  /// </summary>
	  public ChannelBase(HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "")
      {
         _hotel = hotel;
         _dateTimeNow = dateTimeNow;
         _lblVersion = lblVersion;
         _version = version;
     }

     /// <summary>
     /// Creates a new cloud booking service proxy on each call with the given endpoint and the
     /// configured cloud timeout. It replaces the process-wide certificate callback the same way
     /// the POST methods do.
     /// </summary>
     protected virtual WSCloud.AlmeVoBookingService GetCloudService(string endPoint)
      {
            var service = new WSCloud.AlmeVoBookingService();
            service.Url = endPoint;
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
                                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            service.Timeout = GeneralConfiguration.CloudTimeout;
            return service;
      }
  
    
      /// <summary>
      /// Built by plain concatenation with no separator: the channel type text, then the hotel
      /// code, then the relation code passed through ToHex.
      /// </summary>
      protected string WSNHUser
      {
          get
          {
              return string.Concat(_hotel.ChannelType.ToString(), _hotel.HotelCode.ToString(), _hotel.HotelChannelRelationCode.Value.ToHex());
          }
      }

      /// <summary>
      /// Chooses the error-styled two-column row for any error other than EErrorGlobal.None and the
      /// plain row otherwise; both helpers get null for their last two arguments.
      /// </summary>
      protected virtual string CreateRowTable(EErrorGlobal error, string item, string msg)
      {
            string result = string.Empty;

            if (error != EErrorGlobal.None)
                result += Html.CreateRowTable2colError(item, msg, null, null);
            else
                result += Html.CreateRowTable2col(item, msg, null, null);

            return result;
      }

      /// <summary>
      /// Copies the channel deposit onto the room request with deposit type "3". When the channel
      /// gives no date by which the deposit is due, the date falls back to the check-in date.
      /// </summary>
      protected virtual void AddCustomPaymentInformation(ChannelReservationInformation rese,  RqRoomReservation rqRoom)
      {
         rqRoom.DepositPaid = rese.ChannelDepositPaid;
         rqRoom.DepositType = '3'.ToString();
         rqRoom.DepositDateToPaid = rese.ChannelDepositDateToPaid;
         if (!rqRoom.DepositDateToPaid.HasValue)
             rqRoom.DepositDateToPaid = rqRoom.CheckIn;
      }

      /// <summary>
      /// The base returns an empty string for every tipo.
      /// </summary>
      protected virtual string GetFixedResponse(int tipo)
      {
         return "";       
      }      

      //No-estàndard
      private bool HTTPPostFile(EPostType postType, out object responseObj, out string error)
      {
         // Only BookingRetrievalRQ reads GeneralConfiguration.LoadFile; for every other post type
         // the method returns true with responseObj still null. The file text is deserialized
         // untrimmed, and any failure sets error to the exception message.
         responseObj = null;
         error = null;

         if (postType == EPostType.BookingRetrievalRQ)
         {
            try
            {
                string strResponse = System.IO.File.ReadAllText(GeneralConfiguration.LoadFile);
                responseObj = DeserializeObject(strResponse, postType);
                if (responseObj == null)
                    error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
            }
            catch (Exception ex)
            {
                  GeneralLog.TraceError(string.Format("Error reading load file {0} fail : ",GeneralConfiguration.LoadFile), ex);
                error = ex.Message;
                responseObj = null;
            }
            return (responseObj != null);
         }

         return true;
      }


    /// <summary>
    /// Sends a file's contents verbatim as a text/xml UTF-8 POST, then deserializes a 200 reply. It
    /// skips SerializeObject, the AddCustomRequest hook and the load-file switch, and reports
    /// failures only through the bool and error text, with no ECode.
    /// </summary>
    protected virtual bool HttpPostFromFile(string exportFile, string url, EPostType postType, out object responseObj, out string error)
      {
         try
         {
             string strRequest;
             
             // If reading the file throws, the catch below still assigns both out values.
             strRequest = System.IO.File.ReadAllText(exportFile);
             
             responseObj = null;
             error = null;
             byte[] data = Encoding.UTF8.GetBytes(strRequest);

             HttpWebRequest request;
             request = (HttpWebRequest)HttpWebRequest.Create(url);

             request.Method = "POST";
             request.ContentLength = data.Length;
             request.ContentType = "text/xml";
             request.KeepAlive = false;
               CommonTraceLog.GeneralLog.TraceInfo("Send to Url: {0}, Method: {1}, ContentType: {2}, Message {3}", url, request.Method, request.ContentType, strRequest);
            using (Stream stream = request.GetRequestStream())
            {
               stream.Write(data, 0, data.Length);
            }

            // Get the response.
            using (var httpResponse = (HttpWebResponse)request.GetResponse())
            {
               // GetResponse throws for 4xx and 5xx, which reach the catch; other non-200 statuses
               // return false here with error still null.
               if (httpResponse.StatusCode != HttpStatusCode.OK)
               {
                  return false;
               }
               // Get the stream containing content returned by the server.
               XmlDocument responseDoc = new XmlDocument();
                   string strResponse = new System.IO.StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                CommonTraceLog.GeneralLog.TraceInfo("Response: {0}", strResponse);
               responseObj = DeserializeObject(strResponse, postType);
               if (responseObj == null)
                   error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
            }
         }
         catch (Exception ex)
         {
            GeneralLog.TraceError("Http Post to : " + url + " fail. Error:", ex);
            error = ex.Message;
            responseObj = null;
         }

         return (responseObj != null);
      }

      /// <summary>
      /// Same as the other HttpPostFromFile, but it sets request.Timeout to the given milliseconds
      /// without the positive check used elsewhere. -1 means no limit for HttpWebRequest; other
      /// negative values make it throw, which the catch turns into a false result.
      /// </summary>
      protected virtual bool HttpPostFromFile(string exportFile, string url, int timeout, EPostType postType, out object responseObj, out string error)
      {
          try
          {
              string strRequest;

              strRequest = System.IO.File.ReadAllText(exportFile);

              responseObj = null;
              error = null;
              byte[] data = Encoding.UTF8.GetBytes(strRequest);

              HttpWebRequest request;
              request = (HttpWebRequest)HttpWebRequest.Create(url);

              request.Method = "POST";
              request.ContentLength = data.Length;
              request.ContentType = "text/xml";
              request.KeepAlive = false;
              request.Timeout = timeout;

              CommonTraceLog.GeneralLog.TraceInfo("Send to Url: {0}, Method: {1}, ContentType: {2}, Message {3}", url, request.Method, request.ContentType, strRequest);
              using (Stream stream = request.GetRequestStream())
              {
                  stream.Write(data, 0, data.Length);
              }

              // Get the response.
              using (var httpResponse = (HttpWebResponse)request.GetResponse())
              {
                  if (httpResponse.StatusCode != HttpStatusCode.OK)
                  {
                      return false;
                  }
                  // Get the stream containing content returned by the server.
                  XmlDocument responseDoc = new XmlDocument();
                  
                  string strResponse = new System.IO.StreamReader(httpResponse.GetResponseStream()).ReadToEnd();
                  CommonTraceLog.GeneralLog.TraceInfo("Response: {0}", strResponse);
                  responseObj = DeserializeObject(strResponse, postType);
                  if (responseObj == null)
                      error = "External Channel Error. Message received: " + strResponse + "Operation: " + postType.ToString();
              }
          }
          catch (Exception ex)
          {
              GeneralLog.TraceError("Http Post to : " + url + " fail. Error:", ex);
              error = ex.Message;
              responseObj = null;
          }

          return (responseObj != null);
      }

      /// <summary>
      /// The base versions do nothing and return false.
      /// </summary>
      public virtual bool ExportRateFromFile(string exportFile)
      {
          return false;
      }

      public virtual bool ImportReservationsFromFile(string exportFile)
      {
          return false;
      }
   }
}
