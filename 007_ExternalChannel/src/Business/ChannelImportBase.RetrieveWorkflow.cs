/*
 * Imports reservations from a hotel channel and drives each one through checking, creation,
 * logging and confirmation. The reply is turned into ListRese, a flat list of reservation rows,
 * and ListReseIndex, which maps the first row of each individual booking to its row count. Every
 * per-booking step walks rows Key through Key+Value-1 of that shared list. BookingRetrieve and
 * BookingRequestProcess feed RetrieveInvividualReservations, which fills the list and ends in
 * ChannelResponse; ChannelResponse emails the hotel and stores the export result for each booking.
 * The rest are helpers for deposit-invoice requests, guest-type counting and adjusting the last
 * night's price.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Xml.Xsl;
using System.Linq;
using System.Web;

using ExternalChannelsCommon;
using GalreNex;
using CommonTraceLog;
using CommonCulture;

using ExternalChannel.Data;
using ExternalChannel.Business.Emails;

using ExternalChannel.CHNExceptions;
using ExternalChannel.DralaTec;

namespace ExternalChannel.Business
{
  public abstract partial class ChannelImportBase: ChannelBase
  {
    /// <summary>
    /// Flat list of reservation rows for the current run; entries are addressed through
    /// ListReseIndex ranges rather than one by one.
    /// </summary>
    protected List<ChannelReservationInformation> _listRese = null;
    /// <summary>
    /// Key is the first row in ListRese of one individual booking and Value is its row count; for
    /// example, an entry (3, 2) covers ListRese[3] and ListRese[4].
    /// </summary>
    protected Dictionary<int, int> _listReseIndex = null;

    /// <summary>
    /// Starts as Pending; GetAsyncResponseState reports it after an async request has been
    /// processed.
    /// </summary>
    protected EAsyncReservationRequestState AsyncResponseState = EAsyncReservationRequestState.Pending;
    #region CTORS+Init
    public ChannelImportBase(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
      : base(hotel, dateTimeNow, lblVersion, version)
    {
    }

    public ChannelImportBase()
    {
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The same serializer instance is reused for every reservation shown by
    /// BookingRetrieveShowInformation.
    /// </summary>
    public virtual XmlSerializer CreateSerializer()
    {
      return new XmlSerializer(typeof(ChannelReservationInformation));
    }

    /// <summary>
    /// Returns an empty string here, so the "Channel response" section of
    /// BookingRetrieveShowInformation stays blank unless a subclass overrides this.
    /// </summary>
    protected virtual string CreateChannelResponseSerializer(object responseObj)
    {
      return String.Empty;
    }

    public virtual EAsyncReservationRequestState GetAsyncResponseState()
    {
      return AsyncResponseState;
    }

    public virtual string GetAsyncChannelResponse()
    {
      return String.Empty;
    }

    /// <summary>
    /// Returns null here, and BookingRequestProcess treats a null result as invalid XML and throws.
    /// </summary>
    public virtual object GetReservationsXMLObject(string responseObj)
    {
      return null;
    }

    public object SyncResponse { get; set; }

    /// <summary>
    /// CreateReservationList must fill ListRese and ListReseIndex before the loop reads them. Each
    /// booking range then goes through old-reservation checks, conversions, creation and logging in
    /// that order, since each step reads the error state left by the one before. ChannelResponse is
    /// reached on both the empty and non-empty paths.
    /// </summary>
    public virtual void RetrieveInvividualReservations(object retrievalResponse, bool manually)
    {
      try
      {
        GeneralLog.TraceVerbose("Call CreateReservationList");
        CreateReservationList(retrievalResponse);

        if (ListRese != null && ListRese.Count > 0)
        {
          GeneralLog.TraceVerbose(String.Format("ListRese.Count = {0}", ListRese.Count));
          List<ChannelReservationInformation> listNull = ListRese;
          Dictionary<int, int> listIndexNull = ListReseIndex;

          foreach (KeyValuePair<int, int> index in ListReseIndex)
          {
            ChannelReservationInformation internalReservation = ListRese[index.Key];
            GeneralLog.TraceVerbose(String.Format("ListRese[index].error = {0}", internalReservation.ErrorCode.ToString()));
            GeneralLog.TraceVerbose("Voy a CheckOldIndividualReservation");
            // The list is passed by ref together with the whole range entry, so the check can mark
            // every row of the booking, not only the first.
            Reservation.CheckOldIndividualReservation(ref listNull, index, _hotel.ActionWhenModifyWithoutInsert);
            GeneralLog.TraceVerbose(String.Format("Despues de CheckOldIndividualReservation, ListRese[index].error = {0}", internalReservation.ErrorCode.ToString()));
            CheckIndividualConversions(index);
            GeneralLog.TraceVerbose("Voy a MakeIndividualReservations");
            MakeIndividualReservations(index);
            GeneralLog.TraceVerbose(String.Format("Despues de MakeIndividualReservations, ListRese[index].error = {0}", internalReservation.ErrorCode.ToString()));
            GeneralLog.TraceVerbose("Voy a InsertIndividualLog");
            Reservation.InsertIndividualLog(ref listNull, index, DateTimeNow, manually);
          }

          // Runs once after every booking has been processed, so the email and confirmations cover
          // the whole batch.
          ChannelResponse();
        }
        else
        {
          GeneralLog.TraceVerbose("No reservations");
          ChannelResponse();
        }
      }
      catch (Exception ex)
      {
        GeneralLog.TraceError("Unexpected error: ", ex);
        // Any exception from the steps above ends here with the UnexpectedError code; the base
        // ChannelResponseError rethrows it, so callers still see the failure unless a subclass
        // handles it.
        ChannelResponseError(ex, ((int)ECode.UnexpectedError).ToString(), "Unexpected error:" + ex.Message);
      }
    }

    /// <summary>
    /// Hands the raw request text to GetReservationsXMLObject, which decides whether it parses into
    /// a retrieval response.
    /// </summary>
    public virtual object AnalizeAsyncReservationRequest(AsyncReservationRequest reservationRequest)
    {
      return GetReservationsXMLObject(reservationRequest.ReservationRequest);
    }

    /// <summary>
    /// A null parse result throws before any state is recorded. Otherwise the reservations are
    /// processed first, and only then are the channel answer and the async state read and saved on
    /// the request, so both reflect the finished run. The state is stamped with UTC time.
    /// </summary>
    public virtual void BookingRequestProcess(AsyncReservationRequest reservationRequest)
    {
      object bookingRetrieveResponse = AnalizeAsyncReservationRequest(reservationRequest);
      if (bookingRetrieveResponse != null)
        RetrieveInvividualReservations(bookingRetrieveResponse, false);
      else
        throw new ChannelCommunicationException("Invalid xml loaded", null);
      ManageAsyncReservationRequest mar = new ManageAsyncReservationRequest();
      reservationRequest.ReservationResponse = GetAsyncChannelResponse();
      mar.SetReservationRequestState(reservationRequest, DateTime.UtcNow, GetAsyncResponseState());
    }
    #endregion

    #region BookingRetrieve: Public Methods
    /// <summary>
    /// Fetches pending reservations from the channel and processes them through
    /// RetrieveInvividualReservations. Exceptions thrown during communication are wrapped in
    /// ChannelCommunicationException, whose message carries the full exception text.
    /// </summary>
    public virtual void BookingRetrieve()
    {
      object retrievalResponse = null;
      bool okResponse = false;
      string error = String.Empty;
      ECode errorCode = ECode.None;

      GeneralLog.TraceInfo("BookingRetrieve from ExternalChannel Channel: {0}, HotelCode: {1}, HotelChannelID: {2}, HotelChannelDescription: {3}, BookingChannelID: {4}, ChannelHotelCode: {5}",
          _hotel.ChannelType.ToString(),
          _hotel.HotelCode,
          _hotel.HotelChannelRelationCode.Value.ToHex(),
          _hotel.HotelChannelDescription,
          _hotel.BookingChannelId.HasValue ? _hotel.BookingChannelId.Value.ToString() : "null",
          _hotel.ChannelHotelCode);

      try
      {
        //-------------------------------------
        // Communication sending BookingRetrieve
        //-------------------------------------
        okResponse = BookingRetrieveCommunication(out retrievalResponse, out error, out errorCode);
      }
      catch (Exception ex)
      {
        GeneralLog.TraceError("Exception while 'BookingRetrieve' from ExternalChannel: ", ex);
        throw new ChannelCommunicationException(ex.ToString(), ex);
      }
      // A false result without an exception is sorted by errorCode: ECode.ChannelResponse means
      // the channel answered with an error and becomes ChannelResponseException; any other code
      // becomes ChannelCommunicationException.
      if (okResponse)
        RetrieveInvividualReservations(retrievalResponse, false);
      else
      {
        if (errorCode == ECode.ChannelResponse)
          throw new ChannelResponseException("Invalid ExternalChannel response \n" + error);
        else
          throw new ChannelCommunicationException("Invalid ExternalChannel response \n" + error);
      }
    }

    /// <summary>
    /// Builds a readable dump of what a retrieval would import without creating, logging or
    /// confirming anything. Only CreateReservationList runs on the reply. The text holds the
    /// channel reply, then every parsed reservation as XML under one Reservations root, or a fixed
    /// message when there is nothing to show.
    /// </summary>
    public virtual string BookingRetrieveShowInformation()
    {
      string responseToShow = String.Empty;

      object retrievalResponse = null;
      string error = String.Empty;
      ECode errorCode = ECode.None;
      bool okResponse = false;

      GeneralLog.TraceInfo("BookingRetrieve from ExternalChannel Channel: {0}, HotelCode: {1}, HotelChannelID: {2}, HotelChannelDescription: {3}, BookingChannelID: {4}, ChannelHotelCode: {5}",
        _hotel.ChannelType.ToString(),
        _hotel.HotelCode,
        _hotel.HotelChannelRelationCode.Value.ToHex(),
        _hotel.HotelChannelDescription,
        _hotel.BookingChannelId.HasValue ? _hotel.BookingChannelId.Value.ToString() : "null",
        _hotel.ChannelHotelCode);

      try
      {
        //-------------------------------------
        // Communication sending BookingRetrieve
        //-------------------------------------
        okResponse = BookingRetrieveCommunication(out retrievalResponse, out error, out errorCode);
      }
      catch (Exception ex)
      {
        GeneralLog.TraceError("Exception while 'BookingRetrieve' from ExternalChannel: ", ex);
        throw new ChannelCommunicationException(ex.ToString(), ex);
      }

      if (okResponse)
      {
        try
        {
          XmlSerializer xSerial = null;


          responseToShow += "Channel response \n";
          responseToShow += "\n" + CreateChannelResponseSerializer(retrievalResponse);

          responseToShow += "\n\n\n\n Interface reservations \n";

          // This refills ListRese and ListReseIndex, so it replaces whatever an earlier run left
          // in them.
          CreateReservationList(retrievalResponse);

          if (ListRese != null && ListRese.Count > 0)
          {
            responseToShow += "<?xml version='1.0'?><Reservations>";
            xSerial = CreateSerializer();

            // Each reservation is serialized separately and the pieces are concatenated under a
            // single hand-written root and declaration.
            foreach (ChannelReservationInformation internalReservation in ListRese)
            {
              responseToShow += internalReservation.ToString(xSerial);
            }
            responseToShow += "</Reservations>";
          }
          else
          {
            responseToShow += "No reservations";
          }
        }
        catch (Exception ex)
        {
          GeneralLog.TraceError("Unexpected error: " + ex.ToString() + " StackTrace: ", ex);
          throw ex;
        }
      }
      else
        responseToShow += "No external communication";

      GeneralLog.TraceInfo("'BookingRetrieve' from ExternalChannel: " + responseToShow);

      return responseToShow;
    }
    #endregion

    #region ChannelResponse: Common Methods
    /// <summary>
    /// Writes the same error code and message to every row of one booking range, so later steps
    /// that read only the first row (Key) still see the error.
    /// </summary>
    protected void InsertError(KeyValuePair<int, int> index, ChannelReservationInformation.EError error, string message)
    {
      for(int i = index.Key; i < (index.Key + index.Value); i++)
      {
        ListRese[i].ErrorCode = error;
        ListRese[i].ErrorMsg = message;
      }
    }

    /// <summary>
    /// This base version rethrows; errorCode and errorMessage are available to overrides that
    /// answer the channel instead.
    /// </summary>
    protected virtual void ChannelResponseError(System.Exception ex, string errorCode, string errorMessage)
    {
      throw ex;
    }

    /// <summary>
    /// The confirmation message of one individual reservation; a channel without one builds
    /// nothing.
    /// </summary>
    protected virtual object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
    {
      return null;
    }

    /// <summary>
    /// Sends the confirmation built for one individual reservation; a channel that confirms
    /// nothing has nothing to send, which counts as sent.
    /// </summary>
    protected virtual bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
    {
      return true;
    }

    /// <summary>
    /// For each booking range, adds an HTML result block whose OK or error branch is chosen from
    /// the first row's ErrorCode only. It then builds and sends the channel confirmation and stores
    /// the export result for the booking's rows. When ListReseIndex has no entries, html stays
    /// empty and no email is sent.
    /// </summary>
    protected virtual void ChannelResponse()
    {
      string html = string.Empty;
      foreach (KeyValuePair<int, int> index in ListReseIndex)
      {
        html += Html.CreateRowTableInit();
        html += Html.CreateRowTable1col("Result");
        if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None) 
            html += ResponseReservationOK(index);
        else 
            html += ResponseReservationError(index);

        html += Html.CreateRowTableEnd();
        
        //Construcción de respuesta al canal
        object channelResponse = BuildBookingConfirmationObject(index);
        
        // Envío de confirmación al canal
        bool isChannelResponseSent = SendBookingConfirmation(channelResponse, index);

        //Nuevo: Si la notificación de reserva falla, se actualiza el estado de las reservas que forman parte de la reserva individual
        if (!isChannelResponseSent)
        {
          UpdateReservationState(index);
        }
        //Envío del resultado a IDS
        List<ChannelReservationInformation> listRese = new List<ChannelReservationInformation>();
        for (int i = index.Key; i < (index.Key + index.Value); i++)
          listRese.Add(ListRese[i]);
        Reservation.UpdateExportNHRCToIdsResult(listRese, DateTimeNow);
      }

      if (!String.IsNullOrEmpty(html))
        SendReservationEmailNotification(html);
    }

    /// <summary>
    /// Marks every row of a booking with the failed-export notification and sets
    /// ChannelConfirmationSend to Send, then stores that range with the run's DateTimeNow.
    /// </summary>
    protected virtual void UpdateReservationState(KeyValuePair<int, int> index)
    {
      ChannelReservationInformation reservation = null;
      for (int i = index.Key; i < (index.Key + index.Value); i++)
      {
        reservation = ListRese[i];
        reservation.ChannelNotification = ChannelReservationInformation.EError.ExportNHReseCodeToIdsFailed;
        reservation.ChannelConfirmationSend = ChannelReservationInformation.EReservationChannelNotification.Send;
      }

      List<ChannelReservationInformation> listRese = new List<ChannelReservationInformation>();
      for (int i = index.Key; i < (index.Key + index.Value); i++)
        listRese.Add(ListRese[i]);

      Reservation.UpdateExportNHRCToIdsResult(listRese, DateTimeNow);
    }

    /// <summary>
    /// Sends to the hotel's addresses, with a copy to the address configured for the channel type;
    /// the subject is the hotel name plus a fixed suffix.
    /// </summary>
    protected virtual void SendReservationEmailNotification(string reseDetails)
    {
      GeneralLog.TraceVerbose(String.Format("voy a enviar mail de notificacion de reserva desde {0} para: {1} y copia para {2}", 
        EmailConfiguration.Account, _hotel.HotelMails, GeneralConfiguration.GetEmailCopy(_hotel.ChannelType)));
      Email.SendMail(_hotel.HotelMails, GeneralConfiguration.GetEmailCopy(_hotel.ChannelType),
        _hotel.HotelName + " - External Channel Retrieve Reservations Results", Html.CreateMailHeader("External Channel Retrieve Reservations"), reseDetails);
    }
    #endregion

    #region ChannelResponse: Invoice-Common
    /// <summary>
    /// Maps each returned document to an InvoiceDocumentInformation. A null or empty document list
    /// gives an empty list.
    /// </summary>
    protected virtual List<InvoiceDocumentInformation> GetInvoiceDocumentInformation(DralaTec.ResponseDepositInvoice wsInvoiceResponse)
    {
      List<InvoiceDocumentInformation> invoiceDocs = new List<InvoiceDocumentInformation>();

      if (wsInvoiceResponse.DocumentInformations != null && wsInvoiceResponse.DocumentInformations.Any())
      {
        InvoiceDocumentInformation doc;
        foreach (DralaTec.DocumentInformation x in wsInvoiceResponse.DocumentInformations)
        {
          doc = new InvoiceDocumentInformation { DocumentIdentifier = x.DocumentIdentifier };
          if (x.DocumentType.HasValue)
            doc.DocumentType = (EInvoiceDocumentType)Enum.Parse(typeof(EInvoiceDocumentType), x.DocumentType.Value.ToString());
          doc.Item = x.Item;
          invoiceDocs.Add(doc);
        }
      }

      return invoiceDocs;
    }

    /// <summary>
    /// Ignores the error details and returns one placeholder item, so each failed order gets
    /// exactly one "Error generating invoice" entry.
    /// </summary>
    protected virtual List<InvoiceDocumentInformation> GetInvoiceDocumentInformationError(DralaTec.ResponseDepositInvoiceError wsInvoiceResponseError)
    {
      List<InvoiceDocumentInformation> invoiceDocs = new List<InvoiceDocumentInformation>();

      invoiceDocs.Add(new InvoiceDocumentInformation { Item = "Error generating invoice" });

      return invoiceDocs;
    }

    /// <summary>
    /// Sends all individual and group deposit-invoice requests in one service call. Results are
    /// matched back to reservations by their Order value through requestInvoiceByOrder. Credentials
    /// are taken from ListRese[0], so the list must hold at least one row.
    /// </summary>
    protected void CallWSInvoice(List<RqIndividualDepositInvoice> individualInvoiceList, List<RqGroupDepositInvoice> groupInvoiceList, 
      Dictionary<string, ChannelReservationInformation> requestInvoiceByOrder)
    {
      bool error = false;
      ChannelReservationInformation crInformation = null;
      DralaTec.WSAlmeVoSrv wsAlmeVoSrv = new DralaTec.WSAlmeVoSrv();
      wsAlmeVoSrv.Url = GeneralConfiguration.URLWSServer;
      wsAlmeVoSrv.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;

      DralaTec.RqManageDepositInvoices rqManage = new DralaTec.RqManageDepositInvoices();

      rqManage.Username = GetWSNHUser(ListRese[0]);
      rqManage.Password = rqManage.Username;
      // Uses the current thread culture's two-letter language code in upper case; for example, a
      // culture of es-ES gives "ES".
      rqManage.Language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToUpper();
      rqManage.PublicKey = GeneralConfiguration.WSPublicKey;
      // Each array is set only when its list has entries; an empty or null list leaves that field
      // unset in the request.
      if (individualInvoiceList != null && individualInvoiceList.Any())
        rqManage.IndividualDepositInvoiceList = individualInvoiceList.ToArray();
      if (groupInvoiceList != null && groupInvoiceList.Any())
        rqManage.GroupsDepositInvoiceList = groupInvoiceList.ToArray();

      DralaTec.ResponseManageDepositInvoices rsManage = null;

      try
      {
        XmlSerializer xSerial = new XmlSerializer(typeof(DralaTec.RqManageDepositInvoices));
        string txtXml = String.Empty;

        if (xSerial != null)
        {
          MemoryStream ms = new MemoryStream();
          string username = rqManage.Username;
          string password = rqManage.Password;
          // The credentials are blanked only while the request is serialized for the log and are
          // restored in finally, so the real call below carries them even when serialization
          // throws.
          rqManage.Username = null;
          rqManage.Password = null;
          try
          {
            xSerial.Serialize(ms, rqManage);
          }
          finally
          {
            rqManage.Username = username;
            rqManage.Password = password;
          }
          ms.Position = 0;
          StreamReader sr = new StreamReader(ms);
          txtXml = sr.ReadToEnd();
          GeneralLog.TraceInfo("Call WSAlmeVo method: ManageDepositInvoices, url: {0}, Timeout: {1}, Request: {2}",
            wsAlmeVoSrv.Url, wsAlmeVoSrv.Timeout.ToString(), txtXml);
        }

        rsManage = wsAlmeVoSrv.ManageDepositInvoices(rqManage);
        // Failures while logging the response are swallowed, so a reply that cannot be serialized
        // is still processed.
        try
        {
          xSerial = new XmlSerializer(typeof(DralaTec.ResponseManageDepositInvoices));
          if (xSerial != null)
          {
            MemoryStream ms = new MemoryStream();
            xSerial.Serialize(ms, rsManage);
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            txtXml = sr.ReadToEnd();
            GeneralLog.TraceInfo("WSAlmeVo method: ManageDepositInvoices, Response: {0}",
              txtXml);
          }
        }
        catch { }
      }
      catch (Exception ex)
      {
        // Exceptions from request logging or the service call both land here; error routes every
        // requested reservation to the placeholder branch below.
        error = true;
        GeneralLog.TraceError("Error calling WSAlmeVo method: ManageDepositInvoices, error:", ex);       
      }

      // Results are handled only when there was no exception, StatusCode is 0 and at least one of
      // the four result arrays has entries. Otherwise every requested reservation gets one
      // placeholder error document.
      if (!error && rsManage.StatusCode == 0 && ((rsManage.IndividualDepositInvoices != null && rsManage.IndividualDepositInvoices.Any()) ||
        (rsManage.GroupDepositInvoices != null && rsManage.GroupDepositInvoices.Any()) || (rsManage.IndividualDepositInvoicesError != null && rsManage.IndividualDepositInvoicesError.Any()) || 
        (rsManage.GroupDepositInvoicesError != null && rsManage.GroupDepositInvoicesError.Any())))
      {
        if (rsManage.IndividualDepositInvoices != null && rsManage.IndividualDepositInvoices.Any())
        {
          foreach (ResponseIndividualDepositInvoice invoice in rsManage.IndividualDepositInvoices)
          {
            // Orders missing from requestInvoiceByOrder are skipped; a requested reservation with
            // no matching result gets no document on this path.
            if(requestInvoiceByOrder.ContainsKey(invoice.Order))
            {
              crInformation = (ChannelReservationInformation)requestInvoiceByOrder[invoice.Order];
              crInformation.InvoiceDocuments.AddRange(GetInvoiceDocumentInformation(invoice.DepositInvoice));
            }
          }
        }

        if (rsManage.GroupDepositInvoices != null && rsManage.GroupDepositInvoices.Any())
        {
          foreach (ResponseGroupDepositInvoice invoiceGroup in rsManage.GroupDepositInvoices)
          {
            // Group results are flattened: each deposit invoice inside a group is matched by its
            // own Order, not by the group's.
            foreach (ResponseDepositInvoice invoice in invoiceGroup.DepositInvoices)
            {
              if (requestInvoiceByOrder.ContainsKey(invoice.Order))
              {
                crInformation = (ChannelReservationInformation)requestInvoiceByOrder[invoice.Order];
                crInformation.InvoiceDocuments.AddRange(GetInvoiceDocumentInformation(invoice));
              }
            }
          }
        }
        if (rsManage.GroupDepositInvoicesError != null && rsManage.GroupDepositInvoicesError.Any())
        {
          foreach (ResponseDepositInvoiceError invoiceGroup in rsManage.GroupDepositInvoicesError)
          {
            // Group errors are matched by the error entry's own Order.
            if (requestInvoiceByOrder.ContainsKey(invoiceGroup.Order))
            {
              crInformation = (ChannelReservationInformation)requestInvoiceByOrder[invoiceGroup.Order];
              crInformation.InvoiceDocuments.AddRange(GetInvoiceDocumentInformationError(invoiceGroup));
            }
          }
        }

        if (rsManage.IndividualDepositInvoicesError != null && rsManage.IndividualDepositInvoicesError.Any())
        {
          foreach (ResponseDepositInvoiceError invoiceError in rsManage.IndividualDepositInvoicesError)
          {
            if(requestInvoiceByOrder.ContainsKey(invoiceError.Order))
            {
              crInformation = (ChannelReservationInformation)requestInvoiceByOrder[invoiceError.Order];
              crInformation.InvoiceDocuments.AddRange(GetInvoiceDocumentInformationError(invoiceError));
            }
          }
        }        
      }
      else
      {
        // Applies to every requested reservation, including ones the service may have handled,
        // since nothing here tells partial success apart.
        foreach (ChannelReservationInformation crInformationTmp in requestInvoiceByOrder.Values)
          crInformationTmp.InvoiceDocuments.Add(new InvoiceDocumentInformation { Item = "Error generating invoice" });
      }
    }

    //Invoice 
    protected virtual RqDepositInvoice GetNHInvoiceRequest(ChannelReservationInformation rese)
    {
      RqDepositInvoice nhRequestInvoice = new ExternalChannel.DralaTec.RqDepositInvoice();
      nhRequestInvoice.Order = rese.NhReseCode;
      //InvoicePayments.InvoiceInformation can not be null. We can have invoice info with blank fields
      ReservationPayment paymentInvoice = rese.InvoicePayments.FirstOrDefault(x => x.InvoiceInformation != null);
      if (paymentInvoice != null)
      {
        nhRequestInvoice.InvoiceName = paymentInvoice.InvoiceInformation.Name;
        nhRequestInvoice.InvoiceAddress = paymentInvoice.InvoiceInformation.Address;
        nhRequestInvoice.InvoiceCountryCode = paymentInvoice.InvoiceInformation.Country;
        nhRequestInvoice.InvoiceFiscalNumber = paymentInvoice.InvoiceInformation.FiscalNumber;
        nhRequestInvoice.InvoiceEmail = paymentInvoice.InvoiceInformation.Email;
      }
      // Movement identifiers come from every invoice payment, including ones without invoice
      // details, each written in hex.
      nhRequestInvoice.MovementIdentifiers = rese.InvoicePayments.Select(x => x.IntegrationPaymentIdentifier.ToHex()).ToArray();
      // A fixed operation value is sent for every request built here.
      nhRequestInvoice.Operation = "0";
      return nhRequestInvoice;
    }
    #endregion

    #region Invoice Communication QForma Ratio-bed Guests Types 

    /// <summary>
    /// The guest-type codes are virtual so each channel can supply its own values;
    /// CheckGuestTypeConversion compares them against the GuestCount keys.
    /// </summary>
    protected virtual string AdultCode
    {
      get { return "10"; }
    }

    protected virtual string ChildCode
    {
      get { return "8"; }
    }
    protected virtual string ChildFreeCode
    {
      // Returns the CLOUDCHILDFREECODE constant instead of a literal.
      get { return CLOUDCHILDFREECODE; }
    }
    protected virtual string AdultFreeCode
    {
      get { return "15"; }
    }
    protected virtual string BabieCode
    {
      get { return "7"; }
    }
    protected virtual string SeniorCode
    {
      get { return "11"; }
    }

    /// <summary>
    /// Recomputes the guest counters from GuestCount by first resetting them, so a second call does
    /// not double the totals. Each key adds its value to the first counter whose code it equals, in
    /// the order adults, children, babies, free children, free adults. A key that equals none of
    /// these five codes is left out of every counter.
    /// </summary>
    protected virtual void CheckGuestTypeConversion(ChannelReservationInformation reseObj)
    {
      try
      {
        reseObj.NumAdults = 0;
        reseObj.NumChilds = 0;
        reseObj.NumAdultsFree = 0;
        reseObj.NumChildsFree = 0;
        reseObj.NumBabies = 0;

        foreach (KeyValuePair<string, int> guestType in reseObj.GuestCount)
        {
          if (guestType.Key == AdultCode)
            reseObj.NumAdults += guestType.Value;
          else if (guestType.Key == ChildCode)
          {
            reseObj.NumChilds += guestType.Value;
          }
          else if (guestType.Key == BabieCode)
          {
            reseObj.NumBabies += guestType.Value;
          }
          else if (guestType.Key == ChildFreeCode)
          {
            reseObj.NumChildsFree += guestType.Value;
          }
          else if (guestType.Key == AdultFreeCode)
          {
            reseObj.NumAdultsFree += guestType.Value;
          }
        }
        // Free guests do not count toward this total. For example, GuestCount {"15": 2} with the
        // base codes sets NumAdultsFree to 2 but leaves the total at 0, so the reservation is
        // flagged.
        if ((reseObj.NumAdults + reseObj.NumChilds + reseObj.NumBabies) <= 0)
        {
          // An error that is already set is kept, so this check never overwrites an earlier, more
          // specific failure.
          if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
        }
      }
      catch (Exception exc)
      {
        GeneralLog.TraceError("Exception while reading ids GuestTypes: ", exc);
        // A failure while reading the counts is reported with the same guest-count error, again
        // without replacing an earlier error.
        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
          reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
      }
    }
    #endregion

    /// <summary>
    /// This base version returns null; overrides return a delay in seconds.
    /// </summary>
    public virtual int? DelaySecSendEmailWhenFail()
    {
        return null;
    }

    /// <summary>
    /// Moves a price difference onto the last night: the entry enumerated last in
    /// ChannelRoomPriceDate gets adjustValue added, and the total grows by the same amount. For
    /// example, nights of 100 and 100 with adjustValue -0.01 become 100 and 99.99, and
    /// ResePriceValue drops by 0.01. The dictionary is rebuilt and then swapped in, not edited
    /// during enumeration.
    /// </summary>
    protected virtual void AdjustLastDayOfReservation(ChannelReservationInformation rese, decimal adjustValue)
    {
      Dictionary<DateTime, decimal> channelRoomPriceDate = new Dictionary<DateTime, decimal>();
      Dictionary<string, ChannelOccupancyPrice> channelOccupancyPrices = null;
      ChannelOccupancyPrice channelOccupancyPrice = null;
      int days = 0;
      foreach (KeyValuePair<DateTime, decimal> date in rese.ChannelRoomPriceDate)
      {
        days++;
        // The counter identifies the final entry because the dictionary exposes no last-item
        // index.
        if (days == rese.ChannelRoomPriceDate.Count)
        {
          channelRoomPriceDate.Add(date.Key, date.Value + adjustValue);          
          if (rese.ChannelOccupancyPriceDate != null && rese.ChannelOccupancyPriceDate.Any())
          {            
            rese.ChannelOccupancyPriceDate.TryGetValue(date.Key, out channelOccupancyPrices);
            if (channelOccupancyPrices != null)
            {                
              // Only the first occupancy price with a PaxQuantity is adjusted. It builds on
              // PriceAdjusted when one exists and on Price otherwise, so repeated adjustments add
              // up.
              channelOccupancyPrice = channelOccupancyPrices.Values.FirstOrDefault(x => x.PaxQuantity.HasValue);
              if (channelOccupancyPrice != null)
              {
                channelOccupancyPrice.PriceAdjusted = !channelOccupancyPrice.PriceAdjusted.HasValue ? channelOccupancyPrice.Price + adjustValue :
                  channelOccupancyPrice.PriceAdjusted.Value + adjustValue; 
              }
            }
          }          
        }
        else
          channelRoomPriceDate.Add(date.Key, date.Value);
      }
      rese.ChannelRoomPriceDate = channelRoomPriceDate;
      // This runs even when ChannelRoomPriceDate is empty, so the total can change with no night
      // adjusted.
      rese.ResePriceValue += adjustValue;
    }
    
    #region Propiedades
    protected List<ChannelReservationInformation> ListRese
    {
        get { return _listRese; }
        set { _listRese = value; }
    }

    protected Dictionary<int, int> ListReseIndex
    {
        get { return _listReseIndex; }
        set { _listReseIndex = value; }
    }

    /// <summary>
    /// Created on first access, so every call in a run shares one instance unless the setter
    /// replaces it.
    /// </summary>
    protected virtual CEReservations Reservation
    {
        get
        {
            if (_reservation == null)
                _reservation = new CEReservations();
            return _reservation;
        }
        set { _reservation = value; }
    }
    #endregion    
  }
}
