/*
 * Runs one export of PMS data to an external channel and then mails a report of the outcome.
 * ExportPMSData calls its steps in a fixed order: check the request, load conversions, let the
 * subclass find its data, optimise, process, then set the state, which it records through
 * ManagePMSExportedData. Failures are sorted into two groups. Rule and channel-response errors
 * mark the request Fail, and any other error marks it Pending so it can be treated again; both
 * paths fill InformedError. SendData wraps the subclass send and UpdateExportedData in one session
 * transaction that commits only on a confirmed send. SendExportResultMail runs after either
 * outcome and turns the shared request, status, warnings and error fields into an HTML mail.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Linq;
using WebBusiness;

namespace ExternalChannel.Business
{
  /// <summary>
  /// Manage export PMS data to External channel
  /// </summary>
  public abstract partial class ExportPMSDataBase : ChannelBase
  {
    /// <summary>
    /// Implemented on each particular
    /// </summary>
    protected abstract void FindPMSDataToExport();

    /// <summary>
    /// Implemented on each particular
    /// </summary>
    /// <param name="externalResponse">Indica si el sistema externo (de donde quisiera que sea) dió un mensaje de OK</param>
    /// <returns>Indica si todo fue bien</returns>
    protected abstract bool SendParticularData(out string error, out bool externalResponse);

    /// <summary>
    /// Implemented on each particular: turns one merged PMS record (all its weekdays joined by
    /// BuildExport) into the channel's export data.
    /// </summary>
    protected abstract void BuilParticularMessage(PMSDataInfo pmsData);

    /// <summary>
    /// Runs the subclass send and UpdateExportedData inside one transaction on
    /// ChannelDataObject.Session. It commits only when SendParticularData returns true and also
    /// reports externalResponse as true. In every other case the transaction is rolled back and an
    /// exception reaches the caller.
    /// </summary>
    protected void SendData()
    {
      using (ChannelDataObject.Session.DoOpen())
      {
        // Shows whether the transaction still needs a rollback. It is cleared right after the
        // explicit Rollback or Commit, so the catch block does not roll back a second time when
        // the deliberate throw below lands in it.
        var isOpenSessionAndTransaction = true;
        ChannelDataObject.Session.BeginTransaction();
        try
        {
          // Send data to the channel
          var getDataResult = true;

          CommonTraceLog.GeneralLog.TraceVerbose("Voy al UpdateExportedData", new object[0]);  
          CommonTraceLog.GeneralLog.TraceVerbose("Salgo del UpdateExportedData", new object[0]);

          string error = string.Empty;
          bool externalResponse = false; 
          getDataResult = SendParticularData(out error, out externalResponse);

          // UpdateExportedData runs before the success check, so its changes sit in the same
          // transaction and are undone by the rollback when the send or the external
          // acknowledgement failed.
          UpdateExportedData();

          // If the response is success, commit
          if (!getDataResult || !externalResponse)
          {
            ChannelDataObject.Session.Rollback();
            isOpenSessionAndTransaction = false;
            string errorMessage = "External channel Success response not found";
            // The subclass error text replaces the default message. When the subclass left it null
            // or empty, the generic "success response not found" text is thrown instead.
            if (!string.IsNullOrEmpty(error))
              errorMessage = error;
            throw new Exception(errorMessage);
          }

          ChannelDataObject.Session.Commit();
          isOpenSessionAndTransaction = false;
        }
        catch (Exception ex)
        {
          // Rollback if any problem occurred
          if (isOpenSessionAndTransaction)
            ChannelDataObject.Session.Rollback();
          throw ex;
        }
      }
    }

    /// <summary>
    /// Fill the information of the exchange message
    /// </summary>
    protected virtual void FillExportMessageInformation()
    {

      // Collects the id of every per-type data request plus the extra included ids. The export
      // flags follow from which element types are present. ExportRestrictions covers Master,
      // Arrival, Departure and the six LOS types, so a request holding only ArrivalMinLOS still
      // sets it to true.
      ExportMessageInformation.DataRequestIncluded.AddRange(ExportRequest.ExportRequestByType.Values.Select(x => x.DataRequestId));
      ExportMessageInformation.SynchronizeId = ExportRequest.SynchronizeId;
      ExportMessageInformation.DataRequestIncluded.AddRange(ExportRequest.DataRequestIncluded);
      ExportMessageInformation.ExportAvailability = (ExportRequest.ExportRequestByType.Keys.Any(x => x == EExportElementType.Availability));
      ExportMessageInformation.ExportRestrictions = (ExportRequest.ExportRequestByType.Keys.Any(x => x == EExportElementType.Restrictions
                                              || x == EExportElementType.Master
                                              || x == EExportElementType.Arrival
                                              || x == EExportElementType.Departure
                                              || x == EExportElementType.ArrivalMaxLOS
                                              || x == EExportElementType.ArrivalMinLOS
                                              || x == EExportElementType.DepartureMaxLOS
                                              || x == EExportElementType.DepartureMinLOS
                                              || x == EExportElementType.StayThroughMaxLOS
                                              || x == EExportElementType.StayThroughMinLOS));

      ExportMessageInformation.ExportPrices = (ExportRequest.ExportRequestByType.Keys.Any(x => x == EExportElementType.Prices));
      // Requires HotelChannelRelationCode to have a value, because Nullable.Value throws
      // InvalidOperationException when it is empty.
      ExportMessageInformation.HotelChannelRelationCode = _hotel.HotelChannelRelationCode.Value; // Se puede hacer un convert directamente, por que la relación no es nula

      // Each type's dates are copied only when both From and To are later than DateTime.MinValue,
      // which is treated as "no period". When several restriction-family types have periods, each
      // one overwrites RestrictionsFrom and RestrictionsTo, so the pair enumerated last remains.
      foreach (var kvp in ExportRequest.ExportRequestByType)
      {
        //Availability
        if (kvp.Key == EExportElementType.Availability && kvp.Value.From > DateTime.MinValue && kvp.Value.To > DateTime.MinValue)
        {
          ExportMessageInformation.AvailabilityFrom = kvp.Value.From;
          ExportMessageInformation.AvailabilityTo = kvp.Value.To;
        }
        //Restrictions
        else if ((kvp.Key == EExportElementType.Restrictions || kvp.Key == EExportElementType.Master || kvp.Key == EExportElementType.Arrival || kvp.Key == EExportElementType.Departure
          || kvp.Key == EExportElementType.ArrivalMaxLOS || kvp.Key == EExportElementType.ArrivalMinLOS || kvp.Key == EExportElementType.DepartureMaxLOS
          || kvp.Key == EExportElementType.DepartureMinLOS || kvp.Key == EExportElementType.StayThroughMaxLOS || kvp.Key == EExportElementType.StayThroughMinLOS)
          && (kvp.Value.From > DateTime.MinValue && kvp.Value.To > DateTime.MinValue))
        {
          ExportMessageInformation.RestrictionsFrom = kvp.Value.From;
          ExportMessageInformation.RestrictionsTo = kvp.Value.To;
        }
        //Prices
        else if (kvp.Key == EExportElementType.Prices
          && ((kvp.Value.From > DateTime.MinValue && kvp.Value.To > DateTime.MinValue)))
        {
          ExportMessageInformation.PricesFrom = kvp.Value.From;
          ExportMessageInformation.PricesTo = kvp.Value.To;
        }
      }

    }
    /// <summary>
    /// Set the process state
    /// </summary>
    protected virtual void SetSendProcessState()
    {
      // Reached only after ProcessPMSData returns without throwing. Subclasses can override it to
      // report a different final status.
      InformedRequestStatus = EExportRequestStatus.Exported;
    }

    /// <summary>
    /// Main entry for one export request. The steps inside the try must keep their order, because
    /// each one builds on what the previous one loaded. The catch does not rethrow, so callers
    /// learn the outcome from InformedRequestStatus and InformedError rather than from an
    /// exception.
    /// </summary>
    public virtual void ExportPMSData()
    {
      ManagePMSExportedData msgHandler = new ManagePMSExportedData();
      CommonTraceLog.GeneralLog.TraceVerbose(string.Format("Process export ID: {0}", ExportMessageInformation.ExportProcessID.ToHex()));

      // Builds the comma-separated list of data request ids for the trace. Empty hex strings are
      // dropped and each id is trimmed.
      var xx = new List<string>();
      xx.AddRange(ExportRequest.ExportRequestByType.Values.Select(x => x.DataRequestId.ToHex()));
      xx.AddRange(ExportRequest.DataRequestIncluded.Select(x => x.ToHex()));
      var exhhId = string.Join(", ", xx.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
      CommonTraceLog.GeneralLog.TraceVerbose(string.Format("ExportRequestID (exrq_id): {0}, DataRequestIncluded (exhh_id): {1}", ExportRequest.ExportRequestId.ToHex(), exhhId));

      try
      {
        //check request
        CheckRequest();
        //find data for conversions
        GetRoomTypesRatePlanConversions();
        //find mapping
        FindPMSDataToExport();

        //Optimizar los errores y Warnings
        OptimizePMSDataInformation();

        //process and send
        ProcessPMSData();
        // Runs only if every earlier step succeeded. The status it sets is then persisted on the
        // next line.
        SetSendProcessState();

        msgHandler.SetExportProcessState(ExportRequest, InformedRequestStatus);
      }
      catch (Exception e)
      {
        // Treats ChannelResponseException and ExportProcessException as rule errors that end the
        // request as Fail. This holds whether the exception is thrown directly or wrapped, even
        // alone among other exceptions, inside an AggregateException.
        if (e is ChannelResponseException || e is ExportProcessException
        || (e is AggregateException && ((AggregateException)e).InnerExceptions.Any(x => x is ChannelResponseException || x is ExportProcessException)))
        {
          if (e is AggregateException)
          {
            // Within an AggregateException the ExportProcessException message takes precedence.
            // For example, an aggregate holding both kinds reports only the export-process text,
            // and the channel text is used only when no ExportProcessException is present.
            var exportEx = (ExportProcessException)((AggregateException)e).InnerExceptions.FirstOrDefault(x => x is ExportProcessException);
            if (exportEx != null)
            {
              InformedError = exportEx.Message;
            }
            else
            {
              var channelEx = (ChannelResponseException)((AggregateException)e).InnerExceptions.FirstOrDefault(x => x is ChannelResponseException);
              if (channelEx != null)
              {
                InformedError = "Channel response:<br></br> " + channelEx.Message;
              }
            }
          }
          else
              InformedError = (e is ChannelResponseException) ? "Channel response:<br></br>" + e.Message : e.Message;


          CommonTraceLog.GeneralLog.TraceError("error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha):", e);
          // The Fail status is kept in InformedRequestStatus for the mail and is also stored
          // through the handler.
          InformedRequestStatus = EExportRequestStatus.Fail;
          msgHandler.SetExportProcessState(ExportRequest, EExportRequestStatus.Fail);
        }
        else
        {
          CommonTraceLog.GeneralLog.TraceError("otro tipo de error: informa que el proceso quedo como pendiente y le pone estado None, para que pueda volver a ser tratado: ", e);
          // Every other exception leaves the request Pending, so a later run can pick it up again.
          InformedRequestStatus = EExportRequestStatus.Pending;
          msgHandler.SetExportProcessState(ExportRequest, EExportRequestStatus.Pending);

          // A PMSCommunicationException found inside an aggregate is reported with its bare
          // message. Directly thrown ones get a "PMS response: " prefix, and a
          // ChannelCommunicationException gets "Channel response: ".
          if (e is AggregateException && ((AggregateException)e).InnerExceptions.Any(x => x is PMSCommunicationException))
          {
            InformedError = ((PMSCommunicationException)((AggregateException)e).InnerExceptions.First(x => x is PMSCommunicationException)).Message;
          }
          else
            InformedError = (e is ChannelCommunicationException) ? "Channel response: " + e.Message : (e is PMSCommunicationException) ? "PMS response: " + e.Message : e.Message;
        }
      }
      // Runs after success and after any handled failure, because the catch block does not
      // rethrow. If the catch itself throws, no mail is sent.
      SendExportResultMail();
    }

    /// <summary>
    /// Maps a status to its mail text. Any value not listed returns an empty string.
    /// </summary>
    protected virtual string GetExportStatusMessage(EExportRequestStatus status)
    {
      switch (status)
      {
        case EExportRequestStatus.Exported:
          return "Processed/Exported";
        case EExportRequestStatus.Pending:
          return "Pending";
        case EExportRequestStatus.Fail:
          return "Fail";
        case EExportRequestStatus.Cancel:
          return "Cancel";
        case EExportRequestStatus.NotConfigured:
          return "Hotel not configured to export this data";
        case EExportRequestStatus.PendingAll:
          return "Pending, need find AlmeVo data";
        case EExportRequestStatus.None:
          return "Pending, no data exported";
        case EExportRequestStatus.SendToChannel:
          return "Send to channel, waiting for channel response";
        default:
          return "";
      }
    }
    /// <summary>
    /// Formats the request's overall period with the hotel date format. When that format makes
    /// ToString throw, it falls back to MailDateFormat. The To date reuses whichever format worked
    /// for From. The asterisks point to the date-format footnote in the mail.
    /// </summary>
    protected virtual string GetGeneralData()
    {
      string result = string.Empty;

      string hotelDateFormat = _hotel.DateFormat;
      string fromDateShow = string.Empty;
      try
      {
        fromDateShow = ExportRequest.From.ToString(hotelDateFormat);
      }
      catch (Exception ex)
      {
        hotelDateFormat = MailDateFormat;
        fromDateShow = ExportRequest.From.ToString(hotelDateFormat);
      }

      string toDateShow = ExportRequest.To.ToString(hotelDateFormat);

      result += fromDateShow + "* to " + toDateShow + "*";

      return result;
    }
    /// <summary>
    /// Builds one two-column row: the title, the From date, " to ", and the To date. It uses the
    /// same fallback to MailDateFormat when the hotel format cannot be applied.
    /// </summary>
    protected virtual string CreateElementTable(string elementTitle, DateTime from, DateTime to)
    {
      string result = string.Empty;

      string hotelDateFormat = _hotel.DateFormat;
      string fromDateShow = string.Empty;
      try
      {
        fromDateShow = from.ToString(hotelDateFormat);
      }
      catch (Exception ex)
      {
        hotelDateFormat = MailDateFormat;
        fromDateShow = from.ToString(hotelDateFormat);
      }

      string toDateShow = to.ToString(hotelDateFormat);

      result += Html.CreateRowTable2col(elementTitle, fromDateShow + "*"
                                  , " to ", toDateShow + "*");

      return result;
    }
    /// <summary>
    /// Any value other than "2" to "5", including null, "1" or an unknown code, is shown as "Room
    /// only".
    /// </summary>
    protected virtual string GetRatePlanDescription(string pmsRatePlan)
    {
      string pmsRatePlanDescription = "Room only"; // 1

      if (pmsRatePlan == "2") // 2
        pmsRatePlanDescription = "Bed and breakfast";
      else if (pmsRatePlan == "3") // 3
        pmsRatePlanDescription = "Half board";
      else if (pmsRatePlan == "4") // 4
        pmsRatePlanDescription = "Full board";
      else if (pmsRatePlan == "5") // 5
        pmsRatePlanDescription = "All inclusive";

      return pmsRatePlanDescription;
    }
    /// <summary>
    /// Gives readable labels to the restriction subtypes. Prices, Availability, Restrictions and
    /// any other type fall back to the enum name.
    /// </summary>
    protected virtual string GetExportTypeDescription(EExportElementType exportType)
    {
      string exportTypeDescription = string.Empty;

      switch (exportType)
      {
        case EExportElementType.Arrival:
          exportTypeDescription = "Arrival stop sales";
          break;
        case EExportElementType.Master:
          exportTypeDescription = "Stop sales";
          break;
        case EExportElementType.Departure:
          exportTypeDescription = "Departure stop sales";
          break;
        case EExportElementType.ArrivalMaxLOS:
          exportTypeDescription = "Arrival MaxLOS";
          break;
        case EExportElementType.ArrivalMinLOS:
          exportTypeDescription = "Arrival MinLOS";
          break;
        case EExportElementType.DepartureMaxLOS:
          exportTypeDescription = "Departure MaxLOS";
          break;
        case EExportElementType.DepartureMinLOS:
          exportTypeDescription = "Departure MinLOS";
          break;
        case EExportElementType.StayThroughMaxLOS:
          exportTypeDescription = "Stay MaxLOS";
          break;
        case EExportElementType.StayThroughMinLOS:
          exportTypeDescription = "Stay MinLOS";
          break;
        default:
          exportTypeDescription = exportType.ToString();
          break;
      }

      return exportTypeDescription;
    }
    /// <summary>
    /// Adds a section for each requested element type. A type with a period gets a date row.
    /// Prices, Restrictions and Availability get a "no message" note when DataToExport has no item
    /// of that type. The other restriction subtypes also count a Restrictions item as sent. A type
    /// without a period gets a single "no message" row, and an empty or null PMSDataList adds a "no
    /// mapping" note.
    /// </summary>
    protected virtual string GetExportParticularResultMail()
    {
      string result = Html.CreateRowTable2col("Export details", " ");
      foreach (KeyValuePair<EExportElementType, DataRequest> kvpElementType in ExportRequest.ExportRequestByType)
      {
        if (kvpElementType.Value.From > DateTime.MinValue && kvpElementType.Value.To > DateTime.MinValue)
        {
          string elementTitle = string.Empty;

          elementTitle = GetExportTypeDescription(kvpElementType.Key);

          result += Html.CreateRowTableEmpty();
          result += CreateElementTable(elementTitle, kvpElementType.Value.From, kvpElementType.Value.To);

          if (kvpElementType.Key == EExportElementType.Prices
            || kvpElementType.Key == EExportElementType.Restrictions
            || kvpElementType.Key == EExportElementType.Availability)
          {
            if (!DataToExport.Any(x => x.ElemenType == kvpElementType.Key))
              result += Html.CreateRowTable1colNoteHeader(" (No message sended)");
          }
          // Por defecto si entra en arrival o departure va a enviar todos los 4 campos
          else if (!DataToExport.Any(x => x.ElemenType == kvpElementType.Key || x.ElemenType == EExportElementType.Restrictions))
          {
            result += Html.CreateRowTable1colNoteHeader(" (No message sended)");
          }
        }
        else
        {
          result += Html.CreateRowTable2col(kvpElementType.Key.ToString(), " (No message sended)");
        }
        if (kvpElementType.Value.PMSDataList == null || !kvpElementType.Value.PMSDataList.Any())
        {
          result += Html.CreateRowTable1colNoteHeader("No mapping apply for export request");
        }

      }
      // Adds the out-of-period note when every type lacks a period. The Any() check keeps an empty
      // dictionary from matching, since there both counts would be zero and equal.
      if (ExportRequest.ExportRequestByType.Any() 
        && ExportRequest.ExportRequestByType.Count(x => x.Value.From <= DateTime.MinValue || x.Value.To <= DateTime.MinValue) == ExportRequest.ExportRequestByType.Count())
      {
        result += Html.CreateRowTable1colNoteHeader("All export data are out export period (" + GetGeneralData() + ")");
      }

      return result;
    }
    /// <summary>
    /// Builds the HTML report in a fixed order. It covers the header, date and request id, then the
    /// channel and hotel, status, per-type details, warnings, data request ids, PMS mappings,
    /// error, and version. It mails this to the hotel's addresses, copying the address configured
    /// for the channel type.
    /// </summary>
    protected virtual void SendExportResultMail()
    {
      string mailText = string.Empty;

      // start table
      mailText += Html.CreateRowTableInit();

      // header table
      mailText += Html.CreateRowTable1col("Export PMS data to " + _hotel.ChannelType.ToString());

      // hotelDateFormat is replaced by MailDateFormat when the hotel format throws. The two
      // date-format footnotes therefore name the format that was actually used.
      string hotelDateFormat = _hotel.DateFormat; 
      string exportDateShow = string.Empty;
      try
      {
        // " HH:mm" is appended to whichever format is chosen, so the fallback also shows the hour
        // and minute of DateTimeNow.
        exportDateShow = DateTimeNow.ToString(hotelDateFormat + " HH:mm");
      }
      catch (Exception ex)
      {
        hotelDateFormat = MailDateFormat;
        exportDateShow = DateTimeNow.ToString(hotelDateFormat + " HH:mm");
      }

      mailText += Html.CreateRowTable2col("Date", exportDateShow + "*"
                                  , "Request id", ExportMessageInformation.ExportProcessID.ToHex());
      // The synchronize row appears only when the request carries a SynchronizeId.
      if (ExportMessageInformation.SynchronizeId.HasValue)
        mailText += Html.CreateRowTable2col(" "
                                  , " "
                                  , "Synchronize Id", ExportMessageInformation.SynchronizeId.Value.ToHex());

      mailText += Html.CreateRowTableEmpty();
      
      if (!string.IsNullOrEmpty(_hotel.HotelChannelDescription))
      {
        mailText += Html.CreateRowTable1col("Channel");
        mailText += Html.CreateRowTable2col("Name", _hotel.HotelChannelDescription);
        mailText += Html.CreateRowTableEmpty();
      }
      
      // hotel information
      mailText += Html.CreateRowTable1col("Hotel");
      mailText += Html.CreateRowTable2col("Name", _hotel.HotelName);
      mailText += Html.CreateRowTable2col("Code (WNH)", _hotel.HotelCode.ToString()
                                , "Code (Channel)", _hotel.ChannelHotelCode);
      mailText += Html.CreateRowTableEmpty();

      // status process
      mailText += Html.CreateRowTable2col("Export status", GetExportStatusMessage(InformedRequestStatus));
      mailText += Html.CreateRowTableEmpty();

      //export particular period
      mailText += GetExportParticularResultMail();
      mailText += Html.CreateRowTableEmpty();

      if (Warnings != null && Warnings.Count > 0)
      {
        mailText += Html.CreateRowTable1col("Channel Warnings:");
        foreach (string warn in Warnings)
        {
          mailText += Html.CreateRowTable1colIte(warn);
          mailText += Html.CreateRowTableEmpty();
        }

      }

      // notes
      mailText += Html.CreateRowTable1colNote("* date format (" + hotelDateFormat + ")");

      mailText += Html.CreateRowTable1colNoteHeader("Data request included:");
      List<string> strArray = new List<string>();
      strArray.AddRange(ExportRequest.ExportRequestByType.Values.Select(x => x.DataRequestId.ToHex()));
      strArray.AddRange(ExportRequest.DataRequestIncluded.Select(x => x.ToHex()));
      foreach (string arrayValue in strArray)
        mailText += Html.CreateRowTable1colNote(arrayValue);

      mailText += Html.CreateRowTableEmpty();

      //ver pms mappings ROOMTYPE y RP que se enviaron
      var exportRequestByType = ExportRequest.ExportRequestByType;
      // The mappings section appears only if at least one type has a non-empty PMSDataList. Once
      // it does, every type gets a header, even the types that have no mappings.
      if (exportRequestByType.Any() && exportRequestByType.Any(x => x.Value != null && x.Value.PMSDataList != null && x.Value.PMSDataList.Any()))
      {
        foreach (var itemExportRequestByType in exportRequestByType)
        {
          mailText += Html.CreateRowTable1colNoteHeader("PMS mappings for " + GetExportTypeDescription(itemExportRequestByType.Key));
          if (itemExportRequestByType.Value != null && itemExportRequestByType.Value.PMSDataList != null)
          foreach (var item in itemExportRequestByType.Value.PMSDataList)
          {
            // Each mapping line shows code=>name. When the code is null or empty, it prints an
            // empty bracket instead.
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.RoomTypeCode) ? "RoomType [" + item.Value.RoomTypeCode + "=>" + item.Value.RoomTypeName + "]" : "RoomType []; ");
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.EntityCode) ? "Entity [" + item.Value.EntityCode + "=>" + item.Value.EntityName + "]" : "Entity []; ");
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.OperatorCode) ? "Operator [" + item.Value.OperatorCode + "=>" + item.Value.OperatorName + "]" : "Operator []; ");
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.PriceRateCode) ? "Rate [" + item.Value.PriceRateCode + "=>" + item.Value.PriceRateName + "]" : "Rate []; ");
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.PackageCode) ? "Package [" + item.Value.PackageCode + "=>" + item.Value.PackageName + "]" : "Package []; ");
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.AllotmentCode) ? "Allotment [" + item.Value.AllotmentCode + "=>" + item.Value.AllotmentName + "]" : "Allotment []; ");
            mailText += Html.CreateRowTable1colNote(!string.IsNullOrEmpty(item.Value.VirtualAvailabilityProjectionCode) ? "Virtual availability [" + item.Value.VirtualAvailabilityProjectionCode + "=>" + item.Value.VirtualAvailabilityProjectionName + "]" : "Virtual availability []; ");
            // The pension line is always printed. A missing or unknown RatePlan therefore shows
            // "Room only".
            mailText += Html.CreateRowTable1colNote("Pension [" + GetRatePlanDescription(item.Value.RatePlan) + "];");
            mailText += Html.CreateRowTableEmpty();
          }
        }
      }
      
      // InformedError is only filled by the failure paths of ExportPMSData, so a successful export
      // shows no error note.
      if (!string.IsNullOrEmpty(InformedError))
      {
        mailText += Html.CreateRowTable1colErrorNote(InformedError);
        mailText += Html.CreateRowTableEmpty();
      }
      mailText += Html.CreateRowTable1colNote("* date format (" + hotelDateFormat + ")");

      // The version line appears only when both the label and the version are non-empty.
      if (!string.IsNullOrEmpty(LblVersion) && !string.IsNullOrEmpty(Version))
      {
        mailText += Html.CreateRowTable1colNote(string.Format("Process by: {0}, version: {1}", LblVersion, Version));
      }

      // end table
      mailText += Html.CreateRowTableEnd();

      Emails.Email.SendMail(
          _hotel.HotelMails
          , GeneralConfiguration.GetEmailCopy(_hotel.ChannelType)
          , _hotel.HotelName + " - External Channel export"
          , Html.CreateMailHeader("External channel export")
          , mailText);

    }
  }
}
