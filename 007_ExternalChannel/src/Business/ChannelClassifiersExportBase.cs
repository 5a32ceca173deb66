namespace ExternalChannel.Business
{
    using ExternalChannel.CHNExceptions;
    using ExternalChannel.Data;
    using ExternalChannel.Properties;
    using ExternalChannelsCommon;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using WSHTML5Support.Models;
    using WSCloud = WSCloudSupport.WSAlmeVoCloud;

    /// <summary>
    /// Subclasses supply two steps. BuildChannelMessage runs once per fetched classifier type, in
    /// the dictionary's enumeration order. SendParticularData runs once per run, after every
    /// message has been built. Every other step of the run lives here and shares per-instance
    /// fields, so one instance carries the state of one run at a time.
    /// </summary>
    public abstract class ChannelClassifiersExportBase : ChannelBase
    {
        /// <summary>
        /// Error code shown in the result mail. ExportClassifiers resets it to None at the start of
        /// each run. Only SendToExternalChannel sets it to anything else, so a failure during the
        /// fetch leaves it at None.
        /// </summary>
        private ExternalChannel.Data.EErrorGlobal _exportClassifiersDataError = ExternalChannel.Data.EErrorGlobal.None;
        /// <summary>
        /// Outcome of the run. It selects the result-mail wording and is set to Exported, Fail or
        /// Pending by SendToExternalChannel or by the catch blocks of ExportClassifiers. It stays
        /// None only if no step reached a decision.
        /// </summary>
        private ExternalChannel.Data.EExportRequestStatus _exportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.None;
        /// <summary>
        /// Fetched data keyed by classifier type; protected so subclasses can read it while
        /// building messages. It stays null when the fetch throws, and the catch blocks in
        /// ExportClassifiers use that null to decide which types get a status row.
        /// </summary>
        protected Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> _classifiers = null;
        /// <summary>
        /// Lazily filled cache of the keys of _classifiers, read through ClassifiersType.
        /// ExportClassifiers clears it together with _classifiers, so each run recomputes it from
        /// that run's data.
        /// </summary>
        private ExternalChannel.Data.EClassifiersType[] _classifiersType = null;

        /// <summary>
        /// Receives one dictionary entry: the classifier type and the list built for it. The list
        /// may hold ComplexClassifiersData items carrying Details, depending on the fetch path and
        /// type.
        /// </summary>
        public abstract void BuildChannelMessage(KeyValuePair<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> classifierElement);
        /// <summary>
        /// Contract read by SendToExternalChannel. Returning false means the channel could not be
        /// reached, and error becomes the exception message. Returning true with externalResponse
        /// true marks every fetched type Exported. Returning true with externalResponse false marks
        /// them Fail.
        /// </summary>
        protected abstract bool SendParticularData(out string error, out bool externalResponse);

        /// <summary>
        /// Leaves the hotel and timestamps unset, so the fields read during a run (_hotel,
        /// DateTimeNow) must be supplied some other way before ExportClassifiers is called.
        /// </summary>
        public ChannelClassifiersExportBase()
        {
        }

        /// <summary>
        /// Hands the hotel, the run timestamp and the optional version labels to ChannelBase. The
        /// labels are printed in the mail only when both are non-empty.
        /// </summary>
        public ChannelClassifiersExportBase(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion = "", string version = "") :
            base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        protected ExternalChannel.Data.EErrorGlobal ExportClassifiersDataError
        {
            get { return this._exportClassifiersDataError; }
            set { this._exportClassifiersDataError = value; }
        }

        protected ExternalChannel.Data.EExportRequestStatus ExportedClassifiersStatus
        {
            get { return this._exportedClassifiersStatus; }
            set { this._exportedClassifiersStatus = value; }
        }

        private Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> ClassifiersData
        {
            get;
            set;
        }

        /// <summary>
        /// The request being served. Its ClassifierExportRequestCode keys every status-row update,
        /// and it also supplies the Request Id and PMSRequestId shown in the mail. It must be
        /// non-null before ExportClassifiers, because both the catch blocks and
        /// SendExportResultMail dereference it.
        /// </summary>
        public ClassifierExportRequest ClassifiersExportRequest
        {
            get;
            set;
        }

        /// <summary>
        /// Computed once from the keys of _classifiers and then cached. It returns null while
        /// _classifiers is null or empty. Example: a dictionary holding RoomTypes and Currencies
        /// yields an array of those two types, in the dictionary's key order.
        /// </summary>
        protected ExternalChannel.Data.EClassifiersType[] ClassifiersType
        {
            get
            {
                // The cache is filled only from a non-empty dictionary, so an empty fetch result
                // leaves the cache null and the property returns null rather than an empty array.
                if (_classifiersType == null && _classifiers != null && _classifiers.Count > 0)
                {
                    _classifiersType = _classifiers.Keys.ToArray();
                }

                return _classifiersType;
            }
        }

        /// <summary>
        /// Runs one full export. It fetches the requested types, builds and sends the channel
        /// messages, and mails the outcome. On success the status is set inside
        /// SendToExternalChannel. An ExportProcessException becomes Fail, and any other exception
        /// becomes Pending, each with status rows written in their own transaction. The mail
        /// follows in all three cases.
        /// </summary>
        public virtual void ExportClassifiers(ExternalChannel.Data.EClassifiersType[] classifiersTypeArr)
        {
            ExternalChannel.Data.EErrorGlobal error = ExternalChannel.Data.EErrorGlobal.None;
            // The previous run's data and cached keys are cleared. The fetch runs inside the try,
            // so a failure while fetching still writes a status and sends the mail.
            this._classifiers = null;
            this._classifiersType = null;
            // Created before the try block so that both catch blocks can write status rows with
            // it.
            ExternalChannel.Data.CWNHExportedClassifiers service = new ExternalChannel.Data.CWNHExportedClassifiers();
            // Both status values are reset here so the mail for this run cannot show the error or
            // outcome left by an earlier run on the same instance.
            this.ExportClassifiersDataError = ExternalChannel.Data.EErrorGlobal.None;
            this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.None;
            try
            {
                // Exceptions from the fetch propagate out of GetClassifiers, so when it throws,
                // _classifiers keeps the null set above. The catch blocks rely on that to fall
                // back to the requested list.
                this._classifiers = this.GetClassifiers(classifiersTypeArr, out error);
                // Only runs when the fetch returned; it builds the per-type messages and sends
                // them.
                this.ProcessClassifiers();
            }
            catch (ExportProcessException exception)
            {
                // ExportProcessException is thrown by the fetch paths when the PMS service answers
                // with invalid data. The request is then closed as Fail rather than left for a
                // retry.
                CommonTraceLog.GeneralLog.TraceError("error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha), error:", exception);
                this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.Fail;
                // A fresh session is opened here, because the using block inside
                // SendToExternalChannel has already disposed its own session by the time an
                // exception arrives.
                using (ChannelDataObject.Session.DoOpen())
                {
                    ChannelDataObject.Session.BeginTransaction();
                    try
                    {
                        // Only the types actually fetched into _classifiers get a status row, or
                        // every requested type when the fetch itself failed.
                        // Requested types that the service did not return keep whatever status
                        // they had.
                        foreach (ExternalChannel.Data.EClassifiersType type2 in (this._classifiers != null ? this._classifiers.Keys.ToArray() : classifiersTypeArr))
                        {
                            // HotelChannelRelationCode is nullable and read through Value. If it
                            // is null, Value throws, the inner catch rolls back, and no row is
                            // updated.
                            service.UpdateExportRequestDetail(type2, this._hotel.HotelChannelRelationCode.Value, this.ClassifiersExportRequest.ClassifierExportRequestCode, ExternalChannel.Data.EExportRequestStatus.Fail, this.DateTimeNow);
                        }
                        // A single commit covers every type, so either all of the Fail rows are
                        // written or, after a rollback, none are.
                        ChannelDataObject.Session.Commit();
                    }
                    catch
                    {
                        // The rollback swallows the exception. The stored rows keep their previous
                        // status, but ExportedClassifiersStatus is still Fail, and the mail
                        // reports Fail.
                        ChannelDataObject.Session.Rollback();
                    }
                }
            }
            catch (Exception exception2)
            {
                // Any other exception, including those rethrown by SendToExternalChannel and by
                // the fetch when the service call itself fails, leaves the request Pending. The
                // mail text promises a later retry.
                CommonTraceLog.GeneralLog.TraceError("otro tipo de error: pone el proceso como pendiente e  informa del error estado pendiente y fecha. Error: ", exception2);
                // Status is set before the database work, so the mail still reads Pending even if
                // the status rows below fail to commit.
                this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.Pending;
                using (ChannelDataObject.Session.DoOpen())
                {
                    ChannelDataObject.Session.BeginTransaction();
                    try
                    {
                        // The same type selection as the Fail branch: the fetched keys when a
                        // fetch result exists, otherwise every requested type.
                        foreach (ExternalChannel.Data.EClassifiersType type in (this._classifiers != null ? this._classifiers.Keys.ToArray() : classifiersTypeArr))
                        {
                            service.UpdateExportRequestDetail(type, this._hotel.HotelChannelRelationCode.Value, this.ClassifiersExportRequest.ClassifierExportRequestCode, ExternalChannel.Data.EExportRequestStatus.Pending, this.DateTimeNow);
                        }
                        // One commit for all Pending rows; a failure rolls back the whole set.
                        ChannelDataObject.Session.Commit();
                    }
                    catch
                    {
                        ChannelDataObject.Session.Rollback();
                    }
                }
            }
            // Sent after success and after both handled failures. The status passed in is the
            // value set by whichever branch ran last.
            this.SendExportResultMail(this.ExportedClassifiersStatus);
        }

        /// <summary>
        /// Builds a message for every fetched type, then sends once, so a subclass can collect all
        /// messages before SendParticularData. With an empty dictionary no message is built, but
        /// the send step still runs.
        /// </summary>
        protected virtual void ProcessClassifiers()
        {
            foreach (KeyValuePair<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> pair in this._classifiers)
            {
                this.BuildChannelMessage(pair);
            }
            // Any exception from the send step propagates to ExportClassifiers, which turns it
            // into Fail or Pending rows and then mails.
            this.SendToExternalChannel();
        }

        /// <summary>
        /// Adds an "Export details" header row and one "Classifiers:" row. The row value is the
        /// status text, followed by the error text in parentheses when there is an error. Example:
        /// status Fail with error ExportedFailed gives "Fail (External channel error response)".
        /// With error None, only "Fail" is shown.
        /// </summary>
        protected virtual string GetExportParticularResultMail()
        {
            string retVal = Html.CreateRowTable2col("Export details", " ", null, null);
            string valor = this.GetExportStatusMessage(this.ExportedClassifiersStatus) + ((this.ExportClassifiersDataError != ExternalChannel.Data.EErrorGlobal.None) ? (" (" + this.GetExportErrorMessage(this.ExportClassifiersDataError) + ")") : string.Empty);
            // The error code is passed to the base row builder together with the label and value.
            retVal = retVal + base.CreateRowTable(this.ExportClassifiersDataError, "Classifiers: ", valor);
            return retVal;
        }

        /// <summary>
        /// Maps each status to its mail text; any value not listed returns an empty string.
        /// </summary>
        protected virtual string GetExportStatusMessage(ExternalChannel.Data.EExportRequestStatus status)
        {
            switch (status)
            {
                case ExternalChannel.Data.EExportRequestStatus.Exported:
                    return "Exported";

                case ExternalChannel.Data.EExportRequestStatus.Pending:
                    return "Pending";

                case ExternalChannel.Data.EExportRequestStatus.Fail:
                    return "Fail";

                case ExternalChannel.Data.EExportRequestStatus.Cancel:
                    return "Cancel";

                case ExternalChannel.Data.EExportRequestStatus.NotConfigured:
                    return "Hotel not configured to export this data";

                case ExternalChannel.Data.EExportRequestStatus.PendingAll:
                    return "Pending, need find AlmeVo data";

                case ExternalChannel.Data.EExportRequestStatus.None:
                    return "No data exported";
            }
            return "";
        }

        /// <summary>
        /// Maps each error to its mail text. UnexpectedProcessError and UnexpectedError share the
        /// same wording. None, or any value not listed, returns an empty string.
        /// </summary>
        protected virtual string GetExportErrorMessage(ExternalChannel.Data.EErrorGlobal error)
        {
            switch (error)
            {
                case ExternalChannel.Data.EErrorGlobal.WSException:
                    return "Getting AlmeVo data";

                case ExternalChannel.Data.EErrorGlobal.WSInvalidData:
                    return "Invalid Almevo data";

                case ExternalChannel.Data.EErrorGlobal.DBReadException:
                    return "Database error";

                case ExternalChannel.Data.EErrorGlobal.DBNoRoomTypeConversions:
                    return "No Room types conversion defined";

                case ExternalChannel.Data.EErrorGlobal.DBNoRatePlanConversions:
                    return "No rate plans conversion defined";

                case ExternalChannel.Data.EErrorGlobal.DBNoCurrencyConversions:
                    return "No currency conversion defined";

                case ExternalChannel.Data.EErrorGlobal.ExportedFailed:
                    return "External channel error response";

                case ExternalChannel.Data.EErrorGlobal.ExternalChannelComunicationFailed:
                    return "External channel comunication error";

                case ExternalChannel.Data.EErrorGlobal.SendProcessFailed:
                    return "Send process fail";

                case ExternalChannel.Data.EErrorGlobal.UnexpectedProcessError:
                    return "Unexpected error";

                case ExternalChannel.Data.EErrorGlobal.UnexpectedError:
                    return "Unexpected error";

                case ExternalChannel.Data.EErrorGlobal.NoChannelRoomTypeCode:
                    return "Channel room type conversion not found";

                case ExternalChannel.Data.EErrorGlobal.NoChannelRatePlanCode:
                    return "Channel rate plan conversion not found";

                case ExternalChannel.Data.EErrorGlobal.NoChannelCurrencyCode:
                    return "Channel currency conversion not found";

                case ExternalChannel.Data.EErrorGlobal.InvalidCheckItemsToExport:
                    return "Invalid items to export";

                case ExternalChannel.Data.EErrorGlobal.DBReadExportedDataException:
                    return "Database exported data error";
            }
            return "";
        }

        /// <summary>
        /// Builds the HTML result mail in a fixed order: title, date and request ids, hotel block,
        /// outcome block, the particular details row, the date-format note, an optional version
        /// note, and the closing tag. It then sends the mail to the hotel's addresses. The
        /// requestStatus argument decides the outcome wording, while the error row always reads
        /// ExportClassifiersDataError.
        /// </summary>
        public virtual void SendExportResultMail(ExternalChannel.Data.EExportRequestStatus requestStatus)
        {
            string retVal = string.Empty;
            retVal += Html.CreateRowTableInit();
            retVal += Html.CreateRowTable1col("Export classifiers to " + this._hotel.ChannelType.ToString());
            // The hotel's own date format is tried first. str2 ends up holding whichever format
            // was actually used, so the footnote always names the format of the printed date.
            string str2 = this._hotel.DateFormat;
            string str3 = string.Empty;
            try
            {
                // An invalid custom format string makes DateTime.ToString throw FormatException,
                // which switches to MailDateFormat below. A null or empty format does not throw;
                // it prints in the general "G" pattern and leaves the footnote showing an empty
                // format.
                str3 = this.DateTimeNow.ToString(str2);
            }
            catch
            {
                str2 = MailDateFormat;
                str3 = this.DateTimeNow.ToString(str2);
            }
            // The asterisk after the date points to the "date format" footnote added near the end.
            // The request code is printed through GuidExt.ToHex.
            retVal += Html.CreateRowTable2col("Date", str3 + "*", "Request Id", GalreNex.GuidExt.ToHex(this.ClassifiersExportRequest.ClassifierExportRequestCode));
            retVal += Html.CreateRowTable2col("PMSRequestId", this.ClassifiersExportRequest.PMSRequestId, null, null);
            retVal += Html.CreateRowTableEmpty();
            retVal += Html.CreateRowTable1col("Hotel");
            retVal += Html.CreateRowTable2col("Name", this._hotel.HotelName, null, null);
            retVal += Html.CreateRowTable2col("Code (WNH)", this._hotel.HotelCode.ToString(), "Code (Channel)", this._hotel.ChannelHotelCode);
            retVal += Html.CreateRowTableEmpty();
            // Three outcomes. Exported prints a success row. Fail asks for the export to be
            // repeated from the PMS. Every other status, Pending and None included, prints the
            // retry message. Every non-Exported outcome also gets an Error row.
            if (requestStatus == ExternalChannel.Data.EExportRequestStatus.Exported)
            {
                retVal += Html.CreateRowTable2col("Done! ", "All items processed!", null, null);
            }
            else
            {
                if (requestStatus == ExternalChannel.Data.EExportRequestStatus.Fail)
                {
                    retVal += Html.CreateRowTable2colError("Export failed! ", "Please repeat on PMS!", null, null);
                }
                else
                {
                    retVal += Html.CreateRowTable2colError("Export pending", "An error ocurred, we will retry later", null, null);
                }
                // For a fetch that failed with ExportProcessException, ExportClassifiersDataError
                // is still None, because the fetch reports its error only through its out
                // parameter. The Error row is then printed with an empty value.
                retVal += Html.CreateRowTable2colError("Error", this.GetExportErrorMessage(this.ExportClassifiersDataError), null, null);
            }
            retVal += Html.CreateRowTableEmpty();
            // Virtual, so a subclass can replace the details block without rebuilding the rest of
            // the mail.
            retVal += this.GetExportParticularResultMail();
            retVal += Html.CreateRowTable1colNote("* date format (" + str2 + ")");
            // The version note appears only when both the label and the version are non-empty; a
            // label alone or a version alone prints nothing.
            if (!string.IsNullOrEmpty(base.LblVersion) && !string.IsNullOrEmpty(base.Version))
            {
                retVal += Html.CreateRowTable1colNote(string.Format("Process by: {0}, version: {1}", base.LblVersion, base.Version));
            }
            retVal += Html.CreateRowTableEnd();
            // Sends to the hotel's addresses, plus the copy addresses configured for the hotel's
            // channel type. The subject is the hotel name followed by a fixed suffix.
            Business.Emails.Email.SendMail(this._hotel.HotelMails, GeneralConfiguration.GetEmailCopy(new EChannelType?(this._hotel.ChannelType)), this._hotel.HotelName + " - External Channel classifiers export result", Html.CreateMailHeader("External channel classifiers export"), retVal);
        }

        /// <summary>
        /// Runs SendParticularData inside an open session and records one of three outcomes.
        /// Unreachable channel: raise to trigger Pending. Accepted: write Exported rows for every
        /// fetched type. Rejected: write Fail rows. Every exception leaving the try block is caught
        /// below, marked SendProcessFailed/Pending and rethrown, which sends ExportClassifiers to
        /// its general Pending branch.
        /// </summary>
        public virtual void SendToExternalChannel()
        {
            using (ChannelDataObject.Session.DoOpen())
            {
                try
                {
                    bool flag = true;
                    ExternalChannel.Data.CWNHExportedClassifiers service = new ExternalChannel.Data.CWNHExportedClassifiers();
                    string str = string.Empty;
                    bool flag3 = false;
                    // str carries the failure text and flag3 whether the channel accepted the
                    // data. Both are out parameters assigned by the subclass.
                    flag = this.SendParticularData(out str, out flag3);
                    // A false return means the data did not reach the channel, so the request must
                    // stay open for a retry instead of being marked Fail.
                    if (!flag)
                    {
                        ChannelDataObject.Session.Commit();
                        // These values are overwritten by the catch at the end of this method,
                        // which sets SendProcessFailed and Pending before rethrowing. The mail
                        // therefore reports "Send process fail".
                        this.ExportClassifiersDataError = ExternalChannel.Data.EErrorGlobal.ExternalChannelComunicationFailed;
                        this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.Pending;
                        // The subclass's error text becomes the exception message, which
                        // ExportClassifiers logs before writing Pending rows.
                        throw new Exception(str);
                    }
                    // The channel answered and accepted the data; every fetched type is marked
                    // Exported in one transaction.
                    if (flag3)
                    {
                        ChannelDataObject.Session.BeginTransaction();
                        try
                        {
                            // ClassifiersType holds only the types present in the fetched
                            // dictionary, so requested types the fetch left out get no Exported
                            // row.
                            foreach (ExternalChannel.Data.EClassifiersType type in this.ClassifiersType)
                            {
                                service.UpdateExportRequestDetail(type, this._hotel.HotelChannelRelationCode.Value, this.ClassifiersExportRequest.ClassifierExportRequestCode, ExternalChannel.Data.EExportRequestStatus.Exported, this.DateTimeNow);
                            }
                            ChannelDataObject.Session.Commit();
                        }
                        catch
                        {
                            // A failed status write is rolled back and swallowed. The in-memory
                            // status still becomes Exported below, so the mail reports success
                            // even though the stored rows keep their old status.
                            ChannelDataObject.Session.Rollback();
                        }
                        this.ExportClassifiersDataError = ExternalChannel.Data.EErrorGlobal.None;
                        this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.Exported;
                    }
                    else
                    {
                        // The channel answered but rejected the data, so the request is closed as
                        // Fail and not retried. Status is set before the rows are written, so a
                        // rollback does not change the mail.
                        this.ExportClassifiersDataError = ExternalChannel.Data.EErrorGlobal.ExportedFailed;
                        this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.Fail;
                        ChannelDataObject.Session.BeginTransaction();
                        try
                        {
                            foreach (ExternalChannel.Data.EClassifiersType type2 in this.ClassifiersType)
                            {
                                // Same per-type loop as the Exported branch, writing Fail with the
                                // run's timestamp.
                                service.UpdateExportRequestDetail(type2, this._hotel.HotelChannelRelationCode.Value, this.ClassifiersExportRequest.ClassifierExportRequestCode, ExternalChannel.Data.EExportRequestStatus.Fail, this.DateTimeNow);
                            }
                            ChannelDataObject.Session.Commit();
                        }
                        catch
                        {
                            ChannelDataObject.Session.Rollback();
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Reached by the exception thrown above for an unreachable channel, and by any
                    // exception from SendParticularData or from ClassifiersType. The inner status
                    // writes catch their own exceptions and never get here.
                    this.ExportClassifiersDataError = ExternalChannel.Data.EErrorGlobal.SendProcessFailed;
                    this.ExportedClassifiersStatus = ExternalChannel.Data.EExportRequestStatus.Pending;
                    // Rethrown so that ExportClassifiers writes Pending status rows and sends the
                    // mail.
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Always uses the AlmeVo path. GetClassifiersCloud and GetClassifiersHTML5 are
        /// alternatives that a subclass can call from an override.
        /// </summary>
        public virtual Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiers(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            error = EErrorGlobal.None;

            // Exceptions from the fetch pass through unchanged to ExportClassifiers, where
            // ExportProcessException maps to Fail and every other exception to Pending.
            return GetClassifiersWindows(classifierTypeList, out error);
        }

        /// <summary>
        /// Fetches all requested types from AlmeVo in one call and converts each into
        /// ClassifiersData. Types with no AlmeVo mapping, and types the response leaves out or
        /// returns as null, are absent from the result rather than mapped to an empty list.
        /// </summary>
        protected virtual Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> GetClassifiersWindows(ExternalChannel.Data.EClassifiersType[] classifierTypeList, out ExternalChannel.Data.EErrorGlobal error)
        {
            // Verbose trace of the hotel code before the single service call.
            CommonTraceLog.GeneralLog.TraceVerbose("Buscar clasificadores a AlmeVo HotelCode: {0}", base._hotel.HotelCode);
            Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> retVal = new Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>>();
            Dictionary<EWSDataType, System.Collections.IEnumerable> pmsDictionary = null;
            error = ExternalChannel.Data.EErrorGlobal.None;
            // Holds one data type per requested classifier type that has a mapping. A type listed
            // twice in classifierTypeList is requested twice, and the second retVal.Add below then
            // throws ArgumentException for the repeated key.
            List<EWSDataType> classifiersToAsk = new List<EWSDataType>();
            try
            {
                foreach (ExternalChannel.Data.EClassifiersType type in classifierTypeList)
                {
                    EWSDataType almevoClassifier = this.GetAlmevoClassifier(type);
                    // Unmapped types (GetAlmevoClassifier returns None) are not requested. The
                    // loop below then finds no entry for them and skips them.
                    if (almevoClassifier != EWSDataType.None)
                    {
                        classifiersToAsk.Add(almevoClassifier);
                    }
                }
                // One call fetches every requested data type, using the hotel's group
                // administrator credentials, its hotel code and its entity filters. The result
                // maps each data type to an untyped sequence of DTOs.
                pmsDictionary = WSAlmeVoUtils.GetPMSData(base._hotel.WSAlmeVoGroupAdministratorUser, base._hotel.WSAlmeVoGroupAdministratorPassword, base._hotel.HotelCode, true, base._hotel.EntityFilters, classifiersToAsk.ToArray());
            }
            catch (ExternalChannelsCommon.ServicesException exception)
            {
                CommonTraceLog.GeneralLog.TraceError(string.Format("Invalid response from  WSAlmeVo HotelCode: {0}", base._hotel.HotelCode), exception);
                error = ExternalChannel.Data.EErrorGlobal.WSInvalidData;
                retVal = null;
                throw new ExportProcessException();
            }
            catch (Exception exception2)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while calling WS to get hotel classifiers: ", exception2);
                error = ExternalChannel.Data.EErrorGlobal.WSException;
                retVal = null;
                throw exception2;
            }
            CommonTraceLog.GeneralLog.TraceVerbose("WS valid response");
            List<ClassifiersData> lstClassifiers = null;
            // Walks the requested list again, not the response, so the result is keyed by the
            // caller's classifier types. Each type is re-mapped to find its entry in the response.
            foreach (ExternalChannel.Data.EClassifiersType type2 in classifierTypeList)
            {
                EWSDataType dataType = this.GetAlmevoClassifier(type2);
                // An entry that is missing or null is skipped, so that type is absent from the
                // result rather than present with an empty list.
                if (pmsDictionary.ContainsKey(dataType) && (pmsDictionary[dataType] != null))
                {
                    // Every value GetAlmevoClassifier can return other than None has a case here.
                    // lstClassifiers is declared outside the loop, so a new mapping added there
                    // without a case here would store the previous iteration's list, or null,
                    // under the new type.
                    switch (dataType)
                    {
                        case EWSDataType.Entities:
                            lstClassifiers = this.BuildEntitiesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.Sections:
                            lstClassifiers = this.BuildSectionsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.RoomTypes:
                            lstClassifiers = this.BuildRoomTypesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.CreditCardTypes:
                            lstClassifiers = this.BuildCreditCardTypesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.Currencies:
                            lstClassifiers = this.BuildCurrenciesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.GuaranteeTypes:
                            lstClassifiers = this.BuildGuarantiesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.MarketOrigins:
                            lstClassifiers = this.BuildOriginsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.MarketSegments:
                            lstClassifiers = this.BuildSegmentsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.PriceRates:
                            lstClassifiers = this.BuildPriceRatesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.Packages:
                            lstClassifiers = this.BuildPackagesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.Allotments:
                            lstClassifiers = this.BuildAllotmentsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.VirtualAvailabilityProjections:
                            lstClassifiers = this.BuildVirtualAvailProjectionsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.PaymentTypes:
                            lstClassifiers = this.BuildPaymentTypesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.RoomRequirements:
                            lstClassifiers = this.BuildRoomRequirementsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.Specials:
                            lstClassifiers = this.BuildAttentionsFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.FixedTax:
                            lstClassifiers = this.BuildFixedTaxesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;

                        case EWSDataType.GeneralServices:
                            lstClassifiers = this.BuildReservationGeneralServicesFromAlmeVo(pmsDictionary[dataType], type2);
                            break;
                    }
                    // Dictionary.Add throws ArgumentException for a type already present, which
                    // happens only when the input list repeats a type.
                    retVal.Add(type2, lstClassifiers);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Fetches classifiers from the cloud nomenclature service. Entities and Agencies are
        /// removed from the main request and fetched by separate requests built from the hotel's
        /// entity and agency filters. The main request then fetches everything else, and the
        /// results of up to three calls are merged into one dictionary. Responses carrying errors
        /// are skipped instead of raising, and any exception becomes WSException and is rethrown.
        /// </summary>
        protected virtual Dictionary<EClassifiersType, List<ClassifiersData>> GetClassifiersCloud(EClassifiersType[] classifierTypeList, out EErrorGlobal error)
        {
            Dictionary<EClassifiersType, List<ClassifiersData>> retVal = new Dictionary<EClassifiersType, List<ClassifiersData>>();
            error = EErrorGlobal.None;

            WSCloud.NomenclatureResponse cloudResponse = null;

            List<WSCloud.NomenclatureID> cloudClassifiersToAsk = new List<WSCloud.NomenclatureID>();
            WSCloud.NomenclatureID? cloudClassifier = null;
            Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest> nomenclatureExtraRequestFromFilter = new Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest>();

            //obtenemos las nomenclaturas a preguntar al cloud
            foreach (ExternalChannel.Data.EClassifiersType type in classifierTypeList)
            {
                // Types without a cloud mapping come back null and are not requested. These are
                // Packages, VirtualAvailabilityProjections, FixedTaxes and
                // ReservationGeneralServices.
                cloudClassifier = GetCloudClassifier(type);

                if (cloudClassifier.HasValue)
                {
                    cloudClassifiersToAsk.Add(cloudClassifier.Value);
                }
            }

            try
            {
                string nameFile;
                // When GeneralConfiguration.LoadFile names a file, a stored NomenclatureResponse
                // is read from it as UTF-8 XML instead of calling the service.
                if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
                {
                    nameFile = File.ReadAllText(GeneralConfiguration.LoadFile);
                    XmlSerializer serializer = new XmlSerializer(typeof(WSCloud.NomenclatureResponse));
                    UTF8Encoding encoding = new UTF8Encoding();
                    MemoryStream mem = new MemoryStream(encoding.GetBytes(nameFile));
                    XmlTextWriter writer = new XmlTextWriter(mem, Encoding.UTF8);
                    cloudResponse = (WSCloud.NomenclatureResponse)serializer.Deserialize(mem);
                }
                else
                {
                    // A new client per fetch, with the hotel's endpoint and the configured
                    // timeout.
                    WSCloud.AlmeVoBookingService wsCloud = this.GetCloudService(_hotel.CloudEndPoint);

                    // The header carries the hotel's cloud user, password and hotel code, plus the
                    // configured public key. BookingChannelId is left unset, and the request log
                    // prints it as "null".
                    wsCloud.AuthHeaderValue = new WSCloud.AuthHeader();
                    wsCloud.AuthHeaderValue.Username = base._hotel.CloudUser;
                    wsCloud.AuthHeaderValue.Password = base._hotel.CloudPassword;
                    wsCloud.AuthHeaderValue.HotelId = base._hotel.HotelCode;
                    wsCloud.AuthHeaderValue.PublicKey = ExternalChannel.GeneralConfiguration.CloudPublicKey;

                    // Forzosmente tenemos que llamar para obtener las nomenclaturas que nos hemos guardado
                    // previamente. No podemos hacer un único llamado por el criterio de determinar 
                    // que si el request tiene un NomenclaturesFilters que no sea Contract, esas nomenclaturas
                    // se las pasa a los filtros y no te las devuelve en las colecciones
                    WSCloud.NomenclatureRequest oRequest = new WSCloud.NomenclatureRequest();

                    // With nothing to ask, no call is made and the method returns an empty
                    // dictionary.
                    if (cloudClassifiersToAsk.Any())
                    {
                        oRequest.Nomenclatures = cloudClassifiersToAsk.ToArray();

                        // En el NomenclatureWS el cualquier request que tenga un NomenclatureFilter 
                        // no devuelve los valores para esa nomenclatura (request.Nomenclature) sino para los "filtros.NomenclaturesFilters"

                        // Recuperamos primero las EntityType (Agencia|Company) y luego los filtros si existan
                        // Tambien se puede recuperar los filtros, porque si no, no devolvería a 
                        // cualquiera que no fuera el que está en el filtro  
                        string filterTableNameToQueryOn = "tien_pk";
                        // Both helpers must run before the main call, because each one removes its
                        // nomenclature from oRequest.Nomenclatures. They return null when their
                        // nomenclature was not requested, and otherwise one entry holding the
                        // separate request.
                        nomenclatureExtraRequestFromFilter = CheckingAndRetrievingClassifierEntitiesFilters(filterTableNameToQueryOn, oRequest);
                        Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest> nomenclatureExtraRequestFromAgencyFilter = CheckingAndRetrievingClassifierAgenciesFilters(filterTableNameToQueryOn, oRequest);

                        WSCloud.NomenclatureRequest oExtraRequestFromFilter = null;
                        WSCloud.NomenclatureResponse pmsDictionaryByEntityType = null;
                        // Sends the separate Entities request only when Entities was requested.
                        // Each helper dictionary holds exactly one entry when non-null, so
                        // FirstOrDefault takes that entry.
                        if (nomenclatureExtraRequestFromFilter != null)
                        {
                            WSCloud.NomenclatureID nomencalureIDFromExtraFilter = nomenclatureExtraRequestFromFilter.Keys.FirstOrDefault();
                            oExtraRequestFromFilter = nomenclatureExtraRequestFromFilter.Values.FirstOrDefault();

                            pmsDictionaryByEntityType = this.MakeClassifiersRequestToCloud(nomencalureIDFromExtraFilter, oExtraRequestFromFilter, wsCloud);
                        }

                        WSCloud.NomenclatureRequest oExtraRequestFromAgencyFilter = null;
                        WSCloud.NomenclatureResponse pmsDictionaryByAgencyFilter = null;
                        // Same pattern for the separate Agencies request.
                        if (nomenclatureExtraRequestFromAgencyFilter != null)
                        {
                            WSCloud.NomenclatureID nomencalureIDFromExtraFilter = nomenclatureExtraRequestFromAgencyFilter.Keys.FirstOrDefault();
                            oExtraRequestFromAgencyFilter = nomenclatureExtraRequestFromAgencyFilter.Values.FirstOrDefault();

                            pmsDictionaryByAgencyFilter = this.MakeClassifiersRequestToCloud(nomencalureIDFromExtraFilter, oExtraRequestFromAgencyFilter, wsCloud);
                        }

                        // Solicitamos las nomenclaturas que no menciona ninguno de los EntityFilters Y AgencyFilters                
                        cloudResponse = this.MakeClassifiersRequestToCloud(null, oRequest, wsCloud);

                        // Recorremos las nomenclaturas que hemos recuperado de todas las fuentes. Todavia sin formato
                        // Despues de recuperarlas en los distintos formatos .... se formatean.
                        if ((nomenclatureExtraRequestFromFilter != null) && nomenclatureExtraRequestFromFilter.Any())
                        {
                            // Uses the filtered response only when it returned without errors.
                            // Only its first nomenclature collection is read, since the separate
                            // request asks for a single nomenclature.
                            if ((oExtraRequestFromFilter.Nomenclatures.Any()) && (pmsDictionaryByEntityType != null) && ((pmsDictionaryByEntityType.Errors == null) || (pmsDictionaryByEntityType.Errors.Length == 0)))
                            {
                                // The type comes from the helper's key, not from the ID in the
                                // response. Example: Entities requested with Category Company asks
                                // the service for Company, and the collection returned is still
                                // stored under EClassifiersType.Entities.
                                WSCloud.NomenclatureID cloudclassifierFromFilter = nomenclatureExtraRequestFromFilter.Keys.FirstOrDefault();
                                WSCloud.KeyValueIDCollectionResponseOfNomenclatureID classifierCollectionFromFilter = pmsDictionaryByEntityType.Nomenclatures.FirstOrDefault();

                                CommonTraceLog.GeneralLog.TraceVerbose("WS valid [{0}] response", cloudclassifierFromFilter);
                                List<ClassifiersData> lstClassifiers = null;
                                if (classifierCollectionFromFilter != null)
                                {
                                    ExternalChannel.Data.EClassifiersType? classifier = GetClassifier(cloudclassifierFromFilter);
                                    if (classifier.HasValue)
                                    {
                                        lstClassifiers = lstClassifiers = this.BuildClassifierFromCloud(classifierCollectionFromFilter, classifier.Value);
                                        retVal.Add(classifier.Value, lstClassifiers);
                                    }
                                }
                            }
                        }

                        if ((nomenclatureExtraRequestFromAgencyFilter != null) && nomenclatureExtraRequestFromAgencyFilter.Any())
                        {
                            // Same acceptance test for the agencies response: non-empty request,
                            // non-null response, and no errors.
                            if ((oExtraRequestFromAgencyFilter.Nomenclatures.Any()) && (pmsDictionaryByAgencyFilter != null) && ((pmsDictionaryByAgencyFilter.Errors == null) || (pmsDictionaryByAgencyFilter.Errors.Length == 0)))
                            {
                                WSCloud.NomenclatureID cloudclassifierFromAgencyFilter = nomenclatureExtraRequestFromAgencyFilter.Keys.FirstOrDefault();
                                WSCloud.KeyValueIDCollectionResponseOfNomenclatureID classifierCollectionFromFilter = pmsDictionaryByAgencyFilter.Nomenclatures.FirstOrDefault();

                                CommonTraceLog.GeneralLog.TraceVerbose("WS valid [{0}] response", cloudclassifierFromAgencyFilter);
                                List<ClassifiersData> lstClassifiers = null;
                                if (classifierCollectionFromFilter != null)
                                {
                                    // The key is Agencies even when the category filter switched
                                    // the request to Company, so the result is stored under
                                    // EClassifiersType.Agencies.
                                    ExternalChannel.Data.EClassifiersType? classifier = GetClassifier(cloudclassifierFromAgencyFilter);
                                    if (classifier.HasValue)
                                    {
                                        lstClassifiers = lstClassifiers = this.BuildClassifierFromCloud(classifierCollectionFromFilter, classifier.Value);
                                        retVal.Add(classifier.Value, lstClassifiers);
                                    }
                                }
                            }
                        }

                        // A main response carrying errors is skipped without raising, so its types
                        // are simply absent from the result, unlike the HTML5 path, which raises
                        // ExportProcessException.
                        if ((cloudResponse.Nomenclatures.Any()) && (cloudResponse != null) && ((cloudResponse.Errors == null) || (cloudResponse.Errors.Length == 0)))
                        {
                            CommonTraceLog.GeneralLog.TraceVerbose("WS valid [All] response");
                            // Iterates over the trimmed request list and matches each collection
                            // by ID. A requested nomenclature that the response leaves out is
                            // skipped.
                            foreach (var cloudclassifier in oRequest.Nomenclatures)
                            {
                                WSCloud.KeyValueIDCollectionResponseOfNomenclatureID classifierCollectionIdentified = cloudResponse.Nomenclatures.FirstOrDefault(x => x.ID == cloudclassifier);
                                if (classifierCollectionIdentified != null)
                                {
                                    ExternalChannel.Data.EClassifiersType? classifier = GetClassifier(cloudclassifier);
                                    if (classifier.HasValue)
                                    {
                                        List<WSCloud.KeyValueResponseOfNomenclatureID> linqItems = new List<WSCloud.KeyValueResponseOfNomenclatureID>();
                                        // Room types are reordered so active items come first:
                                        // those whose NameValues hold an "Active" entry (name
                                        // compared case-insensitively) with value true, then those
                                        // with no "Active" entry. Example: A(Active=true),
                                        // B(Active=false), C(no flag) becomes A, C, and B is
                                        // dropped. Each "Active" value must be a boxed bool, or
                                        // the cast throws.
                                        if ((cloudclassifier == WSCloud.NomenclatureID.RoomTypes) && (classifierCollectionIdentified.Items != null))
                                        {
                                            // ordenamos por activos e inactivos
                                            var linqItemsActives = classifierCollectionIdentified.Items.Where(x => (x.NameValues != null) && (x.NameValues != null && x.NameValues.Any(y => y.Name.ToLower() == "Active".ToLower() && (bool)(y.Value)))).ToList();
                                            var linqItemsInactives = classifierCollectionIdentified.Items.Where(x => ((x.NameValues == null) || (!x.NameValues.Any(y => y.Name.ToLower() == "Active".ToLower())))).ToList();

                                            if ((linqItemsActives != null || linqItemsActives.Any()))
                                            {
                                                linqItems.AddRange(linqItemsActives);
                                            }

                                            if ((linqItemsInactives != null || linqItemsInactives.Any()))
                                            {
                                                linqItems.AddRange(linqItemsInactives);
                                            }

                                            // If neither group has any item, for instance when
                                            // every room type has Active=false, the original Items
                                            // array is kept unchanged.
                                            if (linqItems.Any())
                                            {
                                                classifierCollectionIdentified.Items = linqItems.ToArray();
                                            }
                                        }
                                        else if ((cloudclassifier == WSCloud.NomenclatureID.PriceRate) && (classifierCollectionIdentified.Items != null))
                                        {
                                            // ordenamos por activos e inactivos

                                            var linqItemsActives = classifierCollectionIdentified.Items.Where(x => x.NameValues != null && x.NameValues.Any(y => y.Name.ToLower() == "Inactive".ToLower() && (!(bool)(y.Value)))).ToList();
                                            var linqItemsInactives = classifierCollectionIdentified.Items.Where(x=>(x.NameValues == null || !x.NameValues.Any(y=>(y.Name.ToLower() == "Inactive".ToLower())))).ToList();

                                            if ((linqItemsActives != null || linqItemsActives.Any()))
                                            {
                                                linqItems.AddRange(linqItemsActives);
                                            }

                                            if ((linqItemsInactives != null || linqItemsInactives.Any()))
                                            {
                                                linqItems.AddRange(linqItemsInactives);
                                            }

                                            if (linqItems.Any())
                                            {
                                                classifierCollectionIdentified.Items = linqItems.ToArray();
                                            }
                                        }

                                        // Builds from the possibly reordered Items, so the
                                        // active-first order carries into the ClassifiersData
                                        // list.
                                        List<ClassifiersData> lstClassifiers = this.BuildClassifierFromCloud(classifierCollectionIdentified, classifier.Value);
                                        retVal.Add(classifier.Value, lstClassifiers);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception in this path, including parse errors raised by the filter
                // helpers, is recorded as WSException and rethrown, so ExportClassifiers leaves
                // the request Pending.
                CommonTraceLog.GeneralLog.TraceError("Exception while calling WS to get hotel classifiers: ", ex);
                error = ExternalChannel.Data.EErrorGlobal.WSException;
                retVal = null;
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Comprueba y recupera los filtros de Entidades (Agencia|Comppania)
        /// 
        /// Estos filtros son para poder recuperar todas las Entidades: Agencias ó Companyias que no coincidan con el que esta en el filtro en 
        /// base de datos ( wnh_hotelchn )...ni con el seleccionado por el cliente cuando configura el Channel. 
        /// </summary>
        /// <param name="filterTableNameToQueryOn">El campo SQL de las tablas dbo.cont y dbo.tien</param>
        /// <param name="nomenclatureRequest">El request del que sale el filtro</param>
        private Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest> CheckingAndRetrievingClassifierEntitiesFilters(string filterTableNameToQueryOn, WSCloud.NomenclatureRequest nomenclatureRequest)
        {
            // Returns null when Entities is not requested. Otherwise it returns one entry keyed by
            // Entities, holding a single-nomenclature request, and removes Entities from the
            // request passed in.
            Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest> retVal = null;
            Dictionary<ExternalChannelsCommon.EEntityFilterType, List<string>> hotelEntitiesFilters = _hotel.EntityFilters;

            if (nomenclatureRequest.Nomenclatures.Contains(WSCloud.NomenclatureID.Entities))
            {
                retVal = new Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest>();
                WSCloud.NomenclatureRequest oRequestExtraFilter = new WSCloud.NomenclatureRequest();

                WSCloud.NomenclatureID nomenclatureCloudFilter = WSCloud.NomenclatureID.Entities;

                WSCloud.NomenclatureID nomenclatureCloudSource = WSCloud.NomenclatureID.Entities;

                // Starts at the enum's zero value. The requested nomenclature stays Entities
                // unless the parsed category equals Company or Agency.
                ECategoryFilterType categoryFilterType = 0;

                IEnumerable<KeyValuePair<EEntityFilterType, List<string>>> hotelEntityCategoryFilters = null;
                IEnumerable<KeyValuePair<EEntityFilterType, List<string>>> hotelEntitySegmentation = null;

                // A null or empty filter dictionary leaves both queries null, so the request asks
                // for plain Entities with no filter.
                if ((hotelEntitiesFilters != null) && (hotelEntitiesFilters.Count > 0))
                {
                    // At most one pair can match, since dictionary keys are unique. Where returns
                    // a non-null, possibly empty sequence whenever this branch runs.
                    hotelEntityCategoryFilters =
                        hotelEntitiesFilters.Where(x => x.Key == EEntityFilterType.Category);

                    hotelEntitySegmentation =
                        hotelEntitiesFilters.Where(x => x.Key == EEntityFilterType.Type);
                }

                if (hotelEntityCategoryFilters != null)
                {
                    if (hotelEntityCategoryFilters.Any())
                    {
                        // Only the first string in the Category list is read, parsed as an int and
                        // cast to the enum. A non-numeric value throws FormatException, and an
                        // empty list throws ArgumentOutOfRangeException.
                        categoryFilterType = (ECategoryFilterType)(int.Parse(hotelEntityCategoryFilters.First().Value[0]));
                    }
                    if (categoryFilterType == ECategoryFilterType.Company)
                    {
                        nomenclatureCloudFilter = WSCloud.NomenclatureID.Company;
                    }
                    else if (categoryFilterType == ECategoryFilterType.Agency)
                    {
                        nomenclatureCloudFilter = WSCloud.NomenclatureID.Agencies;
                    }
                }

                // The separate request asks for exactly one nomenclature: Entities, Company or
                // Agencies, depending on the category.
                oRequestExtraFilter.Nomenclatures = new List<WSCloud.NomenclatureID>()
                                                        {
                                                           nomenclatureCloudFilter
                                                        }.ToArray();

                // A Type filter adds a single Equal filter on the requested nomenclature, naming
                // the column passed in filterTableNameToQueryOn.
                if ((hotelEntitySegmentation != null) && (hotelEntitySegmentation.Any()))
                {
                    //ahora ya que se lo habiamos filtrado por Entities, ya lo filtramos por Company|Agency                                    
                    WSCloud.NomenclatureFilter nomenclatureFilter = new WSCloud.NomenclatureFilter();
                    nomenclatureFilter.Filters = new WSCloud.FilterArgumentRequest[1];
                    nomenclatureFilter.Filters[0] = new WSCloud.FilterArgumentRequest();

                    nomenclatureFilter.Nomenclature = nomenclatureCloudFilter;

                    nomenclatureFilter.Filters[0].FilterName = filterTableNameToQueryOn;
                    nomenclatureFilter.Filters[0].FilterType = WSCloud.FilterTypes.Equal;
                    // Only the first value of the Type list is used. An empty list makes First
                    // throw InvalidOperationException.
                    nomenclatureFilter.Filters[0].FilterValue = hotelEntitySegmentation.First().Value.First();

                    List<WSCloud.NomenclatureFilter> lstFilters = new List<WSCloud.NomenclatureFilter>();
                    lstFilters.Add(nomenclatureFilter);
                    oRequestExtraFilter.NomenclatureFilters = lstFilters.ToArray();
                }

                // Elimino la nomenclature de la petición precedente, ya que se pide aparte en esta petición con sus filtros
                RemoveFromClassifiersList(nomenclatureRequest, WSCloud.NomenclatureID.Entities);

                // Keyed by the source nomenclature (Entities) rather than the queried one, so
                // GetClassifiersCloud stores the result under EClassifiersType.Entities.
                retVal.Add(nomenclatureCloudSource, oRequestExtraFilter);
            }
            return retVal;
        }

        /// <summary>
        /// Comprueba y recupera los filtros de Entidades (Agencia|Companyia)
        /// 
        /// Estos filtros son para poder recuperar todas las Entidades: Agencias ó Companyias que no coincidan con el que esta en el filtro en 
        /// base de datos ( wnh_hotelchn )...ni con el seleccionado por el cliente cuando configura el Channel. 
        /// </summary>
        /// <param name="filterTableNameToQueryOn">El campo SQL de las tablas dbo.cont y dbo.tien</param>
        /// <param name="nomenclatureRequest">El request del que sale el filtro</param>
        private Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest> CheckingAndRetrievingClassifierAgenciesFilters(string filterTableNameToQueryOn, WSCloud.NomenclatureRequest nomenclatureRequest)
        {
            // Mirrors the entities helper but reads the hotel's agency filters and handles
            // Agencies. It returns null when Agencies is not requested, and otherwise one entry
            // keyed by Agencies; it also removes Agencies from the request passed in.
            Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest> retVal = null;
            Dictionary<ExternalChannelsCommon.EAgencyFilterType, List<string>> hotelEntitiesFilters = _hotel.AgencyFilters;

            if (nomenclatureRequest.Nomenclatures.Contains(WSCloud.NomenclatureID.Agencies))
            {
                retVal = new Dictionary<WSCloud.NomenclatureID, WSCloud.NomenclatureRequest>();
                WSCloud.NomenclatureRequest oRequestExtraFilter = new WSCloud.NomenclatureRequest();

                // The starting nomenclature is Agencies; a Company category turns the agencies
                // request into a Company query.
                WSCloud.NomenclatureID nomenclatureCloudFilter = WSCloud.NomenclatureID.Agencies;

                WSCloud.NomenclatureID nomenclatureCloudSource = WSCloud.NomenclatureID.Agencies;

                // Zero start value. Only a parsed Company category changes the query; Agency
                // leaves it as Agencies.
                ECategoryFilterType categoryFilterType = 0;

                IEnumerable<KeyValuePair<EAgencyFilterType, List<string>>> hotelEntityCategoryFilters = null;
                IEnumerable<KeyValuePair<EAgencyFilterType, List<string>>> hotelEntitySegmentation = null;

                // A null or empty agency filter dictionary means an unfiltered Agencies request.
                if ((hotelEntitiesFilters != null) && (hotelEntitiesFilters.Count > 0))
                {
                    hotelEntityCategoryFilters =
                        hotelEntitiesFilters.Where(x => x.Key == EAgencyFilterType.Category);

                    hotelEntitySegmentation =
                        hotelEntitiesFilters.Where(x => x.Key == EAgencyFilterType.Type);
                }

                if (hotelEntityCategoryFilters != null)
                {
                    if (hotelEntityCategoryFilters.Any())
                    {
                        // Same parsing as for entities: the first string must be numeric, and the
                        // list must not be empty.
                        categoryFilterType = (ECategoryFilterType)(int.Parse(hotelEntityCategoryFilters.First().Value[0]));
                    }
                    if (categoryFilterType == ECategoryFilterType.Company)
                    {
                        nomenclatureCloudFilter = WSCloud.NomenclatureID.Company;
                    }
                    else if (categoryFilterType == ECategoryFilterType.Agency)
                    {
                        nomenclatureCloudFilter = WSCloud.NomenclatureID.Agencies;
                    }
                }

                oRequestExtraFilter.Nomenclatures = new List<WSCloud.NomenclatureID>()
                                                    {
                                                       nomenclatureCloudFilter
                                                    }.ToArray();

                // The Type filter adds one Equal filter using the first listed value. An empty
                // list throws.
                if ((hotelEntitySegmentation != null) && (hotelEntitySegmentation.Any()))
                {
                    //ahora ya que se lo habiamos filtrado por Entities, ya lo filtramos por Company|Agency                                    
                    WSCloud.NomenclatureFilter nomenclatureFilter = new WSCloud.NomenclatureFilter();
                    nomenclatureFilter.Filters = new WSCloud.FilterArgumentRequest[1];
                    nomenclatureFilter.Filters[0] = new WSCloud.FilterArgumentRequest();

                    nomenclatureFilter.Nomenclature = nomenclatureCloudFilter;

                    nomenclatureFilter.Filters[0].FilterName = filterTableNameToQueryOn;
                    nomenclatureFilter.Filters[0].FilterType = WSCloud.FilterTypes.Equal;
                    nomenclatureFilter.Filters[0].FilterValue = hotelEntitySegmentation.First().Value.First();

                    List<WSCloud.NomenclatureFilter> lstFilters = new List<WSCloud.NomenclatureFilter>();
                    lstFilters.Add(nomenclatureFilter);
                    oRequestExtraFilter.NomenclatureFilters = lstFilters.ToArray();
                }

                // Elimino la nomenclature de la petición precedente, ya que se pide aparte en esta petición con sus filtros
                RemoveFromClassifiersList(nomenclatureRequest, WSCloud.NomenclatureID.Agencies);

                // Keyed by Agencies, so the result maps back to EClassifiersType.Agencies whatever
                // nomenclature was queried.
                retVal.Add(nomenclatureCloudSource, oRequestExtraFilter);
            }

            return retVal;
        }

        /// <summary>
        /// Hace un llamado al Cloud con la request pasada por parámetro
        /// </summary>
        /// <param name="nomenclatureID">La nomenclatura que se indica en la traza, o null para todas</param>
        private WSCloud.NomenclatureResponse MakeClassifiersRequestToCloud(WSCloud.NomenclatureID? nomenclatureID, WSCloud.NomenclatureRequest nomenclatureRequest, WSCloud.AlmeVoBookingService wsCloud)
        {
            // Serializes the request to XML for the info log, calls GetNomenclatures, then
            // serializes the response and logs it too. Service exceptions are not caught here and
            // propagate to GetClassifiersCloud.
            WSCloud.NomenclatureResponse retVal = null;

            XmlSerializer serializer = new XmlSerializer(typeof(WSCloud.NomenclatureRequest));
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, nomenclatureRequest);
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string requestMessage = reader.ReadToEnd();

            // A null nullable ID prints as an empty string, so the log label becomes "All";
            // otherwise it is the enum name, for example "Entities".
            string nomenclatureName = !string.IsNullOrEmpty(nomenclatureID.ToString()) ? nomenclatureID.ToString() : "All";

            // The password is replaced by a fixed mask in the log. BookingChannelId prints as hex
            // when set and "null" otherwise. Placeholder {7} is the nomenclature label.
            CommonTraceLog.GeneralLog.TraceInfo("Call to WSCloud method: GetNomenclatures[{7}], url: {0}, Header.UserName: {1}, Header.Password: {2}, Header.HotelId: {3}, Header.BookingChannelId: {4}, Header.PublicKey: {5}, Request: {6} ",
                wsCloud.Url,
                wsCloud.AuthHeaderValue.Username,
                "****",
                wsCloud.AuthHeaderValue.HotelId,
                wsCloud.AuthHeaderValue.BookingChannelId.HasValue ? GalreNex.GuidExt.ToHex(wsCloud.AuthHeaderValue.BookingChannelId.Value) : "null",
                wsCloud.AuthHeaderValue.PublicKey,
                requestMessage,
                nomenclatureName);
            // The response object is returned unchanged after logging. The caller checks its
            // Errors and Nomenclatures.
            retVal = wsCloud.GetNomenclatures(nomenclatureRequest);

            XmlSerializer serializer2 = new XmlSerializer(typeof(WSCloud.NomenclatureResponse));
            MemoryStream stream2 = new MemoryStream();
            serializer2.Serialize(stream2, retVal);
            stream2.Position = 0;
            StreamReader reader2 = new StreamReader(stream2);
            string responseMessage = reader2.ReadToEnd();

            CommonTraceLog.GeneralLog.TraceInfo("WSCloud Method: GetNomenclatures[{1}], Response: {0}", responseMessage, nomenclatureName);
            return retVal;
        }

        private void RemoveFromClassifiersList(WSCloud.NomenclatureRequest nomenclatureRequest, WSCloud.NomenclatureID nomenclatureIDToRemove)
        {
            // Obtenemos el Objeto de la Coleccion específico a eliminar
            WSCloud.NomenclatureID nomToRemove = nomenclatureRequest.Nomenclatures.FirstOrDefault(x => x == nomenclatureIDToRemove);

            List<WSCloud.NomenclatureID> lstNoms = nomenclatureRequest.Nomenclatures.ToList();
            // List.Remove deletes only the first occurrence, so a nomenclature listed twice would
            // leave one copy in the request.
            lstNoms.Remove(nomToRemove);
            // Replaces the array on the shared request object. This is how the caller's main
            // request loses the nomenclature.
            nomenclatureRequest.Nomenclatures = lstNoms.ToArray();
        }

        /// <summary>
        /// Maps classifier types to HTML5 nomenclatures. Packages, VirtualAvailabilityProjections,
        /// FixedTaxes and ReservationGeneralServices have no case and return null, so the HTML5
        /// path never requests them.
        /// </summary>
        private WSHTML5Support.Models.NomenclatureID? GetHTML5Classifier(ExternalChannel.Data.EClassifiersType classifier)
        {
            switch (classifier)
            {
                case ExternalChannel.Data.EClassifiersType.CreditCardType:
                    return WSHTML5Support.Models.NomenclatureID.CreditCardTypes;
                case ExternalChannel.Data.EClassifiersType.Currencies:
                    return WSHTML5Support.Models.NomenclatureID.Currencies;
                case ExternalChannel.Data.EClassifiersType.Entities:
                    return WSHTML5Support.Models.NomenclatureID.Entities;
                case ExternalChannel.Data.EClassifiersType.Agencies:
                    return WSHTML5Support.Models.NomenclatureID.Agencies;
                case ExternalChannel.Data.EClassifiersType.Guaranties:
                    return WSHTML5Support.Models.NomenclatureID.WarrantyTypes;
                case ExternalChannel.Data.EClassifiersType.GuestTitles:
                    return WSHTML5Support.Models.NomenclatureID.Titles;
                case ExternalChannel.Data.EClassifiersType.Origins:
                    return WSHTML5Support.Models.NomenclatureID.MarketOrigins;
                case ExternalChannel.Data.EClassifiersType.PriceRates:
                    return WSHTML5Support.Models.NomenclatureID.PriceRate;
                case ExternalChannel.Data.EClassifiersType.RoomTypes:
                    return WSHTML5Support.Models.NomenclatureID.RoomTypes;
                case ExternalChannel.Data.EClassifiersType.Sections:
                    return WSHTML5Support.Models.NomenclatureID.Departments;
                case ExternalChannel.Data.EClassifiersType.Segments:
                    return WSHTML5Support.Models.NomenclatureID.MarketSegments;
                case ExternalChannel.Data.EClassifiersType.SpecialRequests:
                    return WSHTML5Support.Models.NomenclatureID.ResourceCharacteristicTypes;
                case ExternalChannel.Data.EClassifiersType.Allotments:
                    return WSHTML5Support.Models.NomenclatureID.Allotments;
                case ExternalChannel.Data.EClassifiersType.PaymentsTypes:
                    return WSHTML5Support.Models.NomenclatureID.WithdrawTypes;
                case ExternalChannel.Data.EClassifiersType.ServiceSupplements:
                    return WSHTML5Support.Models.NomenclatureID.ServiceSupplements;
                case ExternalChannel.Data.EClassifiersType.Attentions:
                    return WSHTML5Support.Models.NomenclatureID.AttentionTypes;
            }
            return null;
        }

        /// <summary>
        /// Inverse of GetHTML5Classifier for the same 16 pairs. Any other nomenclature returns
        /// null, and GetClassifiersHTML5 then drops that collection.
        /// </summary>
        private ExternalChannel.Data.EClassifiersType? GetClassifierFromHTML5(WSHTML5Support.Models.NomenclatureID cloudClassifier)
        {
            switch (cloudClassifier)
            {
                case WSHTML5Support.Models.NomenclatureID.CreditCardTypes:
                    return ExternalChannel.Data.EClassifiersType.CreditCardType;
                case WSHTML5Support.Models.NomenclatureID.Currencies:
                    return ExternalChannel.Data.EClassifiersType.Currencies;
                case WSHTML5Support.Models.NomenclatureID.Entities:
                    return ExternalChannel.Data.EClassifiersType.Entities;
                case WSHTML5Support.Models.NomenclatureID.Agencies:
                    return ExternalChannel.Data.EClassifiersType.Agencies;
                case WSHTML5Support.Models.NomenclatureID.WarrantyTypes:
                    return ExternalChannel.Data.EClassifiersType.Guaranties;
                case WSHTML5Support.Models.NomenclatureID.Titles:
                    return ExternalChannel.Data.EClassifiersType.GuestTitles;
                case WSHTML5Support.Models.NomenclatureID.MarketOrigins:
                    return ExternalChannel.Data.EClassifiersType.Origins;
                case WSHTML5Support.Models.NomenclatureID.PriceRate:
                    return ExternalChannel.Data.EClassifiersType.PriceRates;
                case WSHTML5Support.Models.NomenclatureID.RoomTypes:
                    return ExternalChannel.Data.EClassifiersType.RoomTypes;
                case WSHTML5Support.Models.NomenclatureID.Departments:
                    return ExternalChannel.Data.EClassifiersType.Sections;
                case WSHTML5Support.Models.NomenclatureID.MarketSegments:
                    return ExternalChannel.Data.EClassifiersType.Segments;
                case WSHTML5Support.Models.NomenclatureID.ResourceCharacteristicTypes:
                    return ExternalChannel.Data.EClassifiersType.SpecialRequests;
                case WSHTML5Support.Models.NomenclatureID.Allotments:
                    return ExternalChannel.Data.EClassifiersType.Allotments;
                case WSHTML5Support.Models.NomenclatureID.WithdrawTypes:
                    return ExternalChannel.Data.EClassifiersType.PaymentsTypes;
                case WSHTML5Support.Models.NomenclatureID.ServiceSupplements:
                    return ExternalChannel.Data.EClassifiersType.ServiceSupplements;
                case WSHTML5Support.Models.NomenclatureID.AttentionTypes:
                    return ExternalChannel.Data.EClassifiersType.Attentions;
            }
            return null;
        }

        /// <summary>
        /// Chooses a builder by type. Entities and Agencies share the entity builder, and Sections
        /// and PriceRates have their own builders. Every other type becomes a flat list of plain
        /// ClassifiersData taking Code from Key and Description from Value.
        /// </summary>
        private List<ClassifiersData> BuildClassifierFromHTML5(WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            if (classifierType == EClassifiersType.Entities || classifierType == EClassifiersType.Agencies)
                retVal = BuildEntitiesFromHTML5(cloudNomenclature, classifierType);
            else if (classifierType == EClassifiersType.Sections)
                retVal = BuildSectionsFromHTML5(cloudNomenclature, classifierType);
            else if (classifierType == EClassifiersType.PriceRates)
                retVal = BuildPriceRatesFromHTML5(cloudNomenclature, classifierType);
            else
            {
                // Items must be non-null here; a null array throws NullReferenceException, which
                // reaches ExportClassifiers as a Pending outcome.
                foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID ous in cloudNomenclature.Items)
                {
                    ClassifiersData almevo = new ClassifiersData();
                    almevo.Code = ous.Key;
                    almevo.Type = classifierType;
                    almevo.Description = ous.Value;
                    retVal.Add(almevo);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Produces the same flat items as the default branch: plain ClassifiersData, with no
        /// Complex wrapper and no Details.
        /// </summary>
        private List<ClassifiersData> BuildPriceRatesFromHTML5(WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID dtoPriceRate in cloudNomenclature.Items)
            {
                ClassifiersData classifier = new ClassifiersData();
                classifier.Code = dtoPriceRate.Key;
                classifier.Type = classifierType;
                classifier.Description = dtoPriceRate.Value;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Each entity becomes a ComplexClassifiersData. Its contracts, found in the child
        /// collection with ID Contracts, become Details entries, and each contract carries its
        /// price rate and allotment in Data. Without contracts, Details stays null rather than
        /// empty.
        /// </summary>
        private List<ClassifiersData> BuildEntitiesFromHTML5(WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID dtoEntity in cloudNomenclature.Items)
            {
                ComplexClassifiersData entity = new ComplexClassifiersData();               
                entity.Code = dtoEntity.Key;
                entity.Description = dtoEntity.Value;
                entity.Type = classifierType;

                // Children must be non-null, or FirstOrDefault throws ArgumentNullException.
                WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID contracts = dtoEntity.Children.FirstOrDefault(x => x.ID == WSHTML5Support.Models.NomenclatureID.Contracts);
                if ((contracts != null) && (contracts.Items != null) && (contracts.Items.Length > 0))
                {
                    entity.Details = new List<ClassifiersData>();
                    foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID dtoOperator in contracts.Items)
                    {
                        ClassifiersData hchOperator = new ClassifiersData();
                        hchOperator.Code = dtoOperator.Key;
                        hchOperator.Description = dtoOperator.Value;

                        // primero obtenemos el contrato de tipo precio...ej: Tarifa estandar.. ojo que no es el 'Rate'
                        WSHTML5Support.Models.KeyValueIDResponseOfNomenclatureID dtoOperator_Data_PriceRate = dtoOperator.Data.FirstOrDefault(x => x.ID == WSHTML5Support.Models.NomenclatureID.PriceRate);
                        // The contract's Data list is added to without being created here, so this
                        // code depends on ClassifiersData providing a non-null Data list.
                        if (dtoOperator_Data_PriceRate != null)
                        {
                            // Data ends up with zero, one or two entries: an optional price rate
                            // entry followed by an optional allotment entry.
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.PriceRates, Code = dtoOperator_Data_PriceRate.Key, Description = dtoOperator_Data_PriceRate.Value });
                        }

                        // Ahora obtenemos el cupo (allotment) asociado al contrato en cuestión
                        WSHTML5Support.Models.KeyValueIDResponseOfNomenclatureID dtoOperator_Data_Allotment = dtoOperator.Data.FirstOrDefault(x => x.ID == WSHTML5Support.Models.NomenclatureID.Allotments);
                        if (dtoOperator_Data_Allotment != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.Allotments, Code = dtoOperator_Data_Allotment.Key, Description = dtoOperator_Data_Allotment.Value });
                        }
                        entity.Details.Add(hchOperator);
                    }
                }
                retVal.Add(entity);
            }
            return retVal;
        }

        /// <summary>
        /// Each section becomes a ComplexClassifiersData, and its child collection with ID Services
        /// becomes Details. Service entries get Code and Description only, so their Type stays at
        /// its default.
        /// </summary>
        private List<ClassifiersData> BuildSectionsFromHTML5(WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID dtoSection in cloudNomenclature.Items)
            {
                ComplexClassifiersData section = new ComplexClassifiersData();
                section.Code = dtoSection.Key;
                section.Description = dtoSection.Value;
                section.Type = classifierType;
                WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID services = dtoSection.Children.FirstOrDefault(x => x.ID == WSHTML5Support.Models.NomenclatureID.Services);
                if ((services != null) && (services.Items != null) && (services.Items.Length > 0))
                {
                    section.Details = new List<ClassifiersData>();
                    foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID dtoService in services.Items)
                    {
                        ClassifiersData hchService = new ClassifiersData();
                        hchService.Code = dtoService.Key;
                        hchService.Description = dtoService.Value;
                        section.Details.Add(hchService);
                    }
                }
                retVal.Add(section);
            }
            return retVal;
        }

        /// <summary>
        /// Fetches all mapped types with one GetPMSData call that carries both the entity and the
        /// agency filters, without splitting the request. Unlike the Cloud path, a null or
        /// error-bearing response raises ExportProcessException (Fail). A response loaded from
        /// LoadFile goes through the same checks as a live one.
        /// </summary>
        protected virtual Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> GetClassifiersHTML5(ExternalChannel.Data.EClassifiersType[] classifierTypeList, out ExternalChannel.Data.EErrorGlobal error)
        {
            Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>> retVal = new Dictionary<ExternalChannel.Data.EClassifiersType, List<ClassifiersData>>();
            error = ExternalChannel.Data.EErrorGlobal.None;
            WSHTML5Support.Models.NomenclatureResponse cloudResponse = null;
            List<WSHTML5Support.Models.NomenclatureID> cloudClassifiersToAsk = new List<WSHTML5Support.Models.NomenclatureID>();
            WSHTML5Support.Models.NomenclatureID? cloudClassifier = null;
            foreach (ExternalChannel.Data.EClassifiersType type in classifierTypeList)
            {
                cloudClassifier = GetHTML5Classifier(type);
                if (cloudClassifier.HasValue)
                    cloudClassifiersToAsk.Add(cloudClassifier.Value);
            }
            // Exceptions from reading the file or from the service call are logged as WSException
            // and rethrown, which ExportClassifiers turns into Pending.
            try
            {

                string nameFile;
                if (!string.IsNullOrEmpty(ExternalChannel.GeneralConfiguration.LoadFile))
                {
                    nameFile = File.ReadAllText(ExternalChannel.GeneralConfiguration.LoadFile);
                    XmlSerializer serializer = new XmlSerializer(typeof(WSHTML5Support.Models.NomenclatureResponse));
                    UTF8Encoding encoding = new UTF8Encoding();
                    MemoryStream mem = new MemoryStream(encoding.GetBytes(nameFile));
                    XmlTextWriter writer = new XmlTextWriter(mem, Encoding.UTF8);
                    cloudResponse = (WSHTML5Support.Models.NomenclatureResponse)serializer.Deserialize(mem);
                }
                else
                {
                    //si tengo algo para preguntar al cloud lo hago
                    if (cloudClassifiersToAsk.Any())
                    {
                        // The client is built from the hotel's cloud endpoint, user, password and
                        // hotel code for this call only.
                        WSHTML5Support.HTML5 wsCloud = new WSHTML5Support.HTML5(_hotel.CloudEndPoint, _hotel.CloudUser, _hotel.CloudPassword, base._hotel.HotelCode);
                        cloudResponse = wsCloud.GetPMSData(_hotel.EntityFilters, _hotel.AgencyFilters, cloudClassifiersToAsk.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while calling WS to get hotel classifiers: ", ex);
                error = ExternalChannel.Data.EErrorGlobal.WSException;
                retVal = null;
                throw ex;
            }
            //si tengo algo pregunto a los WS , si no hay nada a preguntar no devuelvo nada
            if (cloudClassifiersToAsk.Any())
            {
                // In this path, a missing response or any reported error counts as invalid data
                // and ends the request as Fail.
                if ((cloudResponse != null) && ((cloudResponse.Errors == null) || (cloudResponse.Errors.Length == 0)))
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("WS valid response");
                    List<ClassifiersData> lstClassifiers = null;
                    //recorremos las nomenclaturas a preguntar
                    foreach (var cloudclassifier in cloudClassifiersToAsk)
                    {
                        //si el resultado contiene la nomenclatura que preguntamos we are happy!
                        WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID classifierCollection = cloudResponse.Nomenclatures.FirstOrDefault(x => x.ID == cloudclassifier);
                        if (classifierCollection != null)
                        {
                            ExternalChannel.Data.EClassifiersType? classifier = GetClassifierFromHTML5(cloudclassifier);
                            if (classifier.HasValue)
                            {
                                List<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID> linqItems = new List<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();
                                // Same active-first reordering as the Cloud path. Items with
                                // Active=false are dropped, and the array is left untouched when
                                // both groups are empty.
                                if (classifier == ExternalChannel.Data.EClassifiersType.RoomTypes && classifierCollection.Items != null)
                                {
                                    // ordenamos por activos e inactivos
                                    var linqItemsActives = classifierCollection.Items.Where(x => (x.NameValues != null) && (x.NameValues != null && x.NameValues.Any(y => y.Name.ToLower() == "Active".ToLower() && (bool)(y.Value)))).ToList();
                                    var linqItemsInactives = classifierCollection.Items.Where(x => ((x.NameValues == null) || (!x.NameValues.Any(y => y.Name.ToLower() == "Active".ToLower())))).ToList();

                                    if ((linqItemsActives != null || linqItemsActives.Any()))
                                    {
                                        linqItems.AddRange(linqItemsActives);
                                    }

                                    if ((linqItemsInactives != null || linqItemsInactives.Any()))
                                    {
                                        linqItems.AddRange(linqItemsInactives);
                                    }

                                    if (linqItems.Any())
                                    {
                                        classifierCollection.Items = linqItems.ToArray();
                                    }
                                }
                                else if (classifier == ExternalChannel.Data.EClassifiersType.PriceRates && classifierCollection.Items != null)
                                {
                                    // ordenamos por activos e inactivos

                                    var linqItemsActives = classifierCollection.Items.Where(x => x.NameValues != null && x.NameValues.Any(y => y.Name.ToLower() == "Inactive".ToLower() && (!(bool)(y.Value)))).ToList();
                                    var linqItemsInactives = classifierCollection.Items.Where(x => (x.NameValues == null || !x.NameValues.Any(y => (y.Name.ToLower() == "Inactive".ToLower())))).ToList();

                                    if ((linqItemsActives != null || linqItemsActives.Any()))
                                    {
                                        linqItems.AddRange(linqItemsActives);
                                    }

                                    if ((linqItemsInactives != null || linqItemsInactives.Any()))
                                    {
                                        linqItems.AddRange(linqItemsInactives);
                                    }

                                    if (linqItems.Any())
                                    {
                                        classifierCollection.Items = linqItems.ToArray();
                                    }
                                }
                                lstClassifiers = this.BuildClassifierFromHTML5(classifierCollection, classifier.Value);
                                // Add throws ArgumentException if the same classifier type is
                                // reached twice, which happens only when the input repeats a type.
                                retVal.Add(classifier.Value, lstClassifiers);
                            }
                        }
                    }
                }
                else
                {
                    CommonTraceLog.GeneralLog.TraceError("Invalid response from  WS Cloud");
                    error = ExternalChannel.Data.EErrorGlobal.WSInvalidData;
                    retVal = null;
                    throw new ExportProcessException();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Maps a classifier type to the AlmeVo data type. GuestTitles, Agencies and
        /// ServiceSupplements have no case and return None, so the AlmeVo path never exports them.
        /// </summary>
        private EWSDataType GetAlmevoClassifier(ExternalChannel.Data.EClassifiersType classifier)
        {
            switch (classifier)
            {
                case ExternalChannel.Data.EClassifiersType.CreditCardType:
                    return EWSDataType.CreditCardTypes;
                case ExternalChannel.Data.EClassifiersType.Currencies:
                    return EWSDataType.Currencies;
                case ExternalChannel.Data.EClassifiersType.Entities:
                    return EWSDataType.Entities;
                case ExternalChannel.Data.EClassifiersType.Guaranties:
                    return EWSDataType.GuaranteeTypes;
                case ExternalChannel.Data.EClassifiersType.Origins:
                    return EWSDataType.MarketOrigins;
                case ExternalChannel.Data.EClassifiersType.PriceRates:
                    return EWSDataType.PriceRates;
                case ExternalChannel.Data.EClassifiersType.Packages:
                    return EWSDataType.Packages;
                case ExternalChannel.Data.EClassifiersType.RoomTypes:
                    return EWSDataType.RoomTypes;
                case ExternalChannel.Data.EClassifiersType.Sections:
                    return EWSDataType.Sections;
                case ExternalChannel.Data.EClassifiersType.Segments:
                    return EWSDataType.MarketSegments;
                case ExternalChannel.Data.EClassifiersType.SpecialRequests:
                    return EWSDataType.RoomRequirements;
                case ExternalChannel.Data.EClassifiersType.Allotments:
                    return EWSDataType.Allotments;
                case ExternalChannel.Data.EClassifiersType.VirtualAvailabilityProjections:
                    return EWSDataType.VirtualAvailabilityProjections;
                case ExternalChannel.Data.EClassifiersType.PaymentsTypes:
                    return EWSDataType.PaymentTypes;
                case ExternalChannel.Data.EClassifiersType.Attentions:
                    return EWSDataType.Specials;
                case ExternalChannel.Data.EClassifiersType.FixedTaxes:
                    return EWSDataType.FixedTax;
                case ExternalChannel.Data.EClassifiersType.ReservationGeneralServices:
                    return EWSDataType.GeneralServices;
            }
            return EWSDataType.None;
        }

        /// <summary>
        /// Each AlmeVo builder from here on maps one DTO type onto ComplexClassifiersData with
        /// Code, Description and Type. Only the Sections and Entities builders fill Details; the
        /// rest return items with no children.
        /// </summary>
        private List<ClassifiersData> BuildPriceRatesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            // Every element must be a DtoPriceRate, or the foreach cast throws
            // InvalidCastException. The same holds for each AlmeVo builder below and its own DTO
            // type.
            foreach (DralaTec.DtoPriceRate dtoPriceRate in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoPriceRate.PriceRateCode;
                classifier.Description = dtoPriceRate.PriceRateDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Packages keep the DTO's package code and description unchanged; the list preserves the
        /// order of the response.
        /// </summary>
        private List<ClassifiersData> BuildPackagesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoPackage dtoPackage in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoPackage.PackageCode;
                classifier.Description = dtoPackage.PackageDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Payment types are mapped the same way, from PaymentTypeCode and PaymentTypeDescription.
        /// </summary>
        private List<ClassifiersData> BuildPaymentTypesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoPaymentType dtoPaymentType in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoPaymentType.PaymentTypeCode;
                classifier.Description = dtoPaymentType.PaymentTypeDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Projection codes and descriptions are copied one to one.
        /// </summary>
        private List<ClassifiersData> BuildVirtualAvailProjectionsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoVirtualAvailabilityProjection dtoVirtualAvailProject in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoVirtualAvailProject.VirtualAvailabilityProjectionCode;
                classifier.Description = dtoVirtualAvailProject.VirtualAvailabilityProjectionDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Allotments are copied one to one from AllotmentCode and AllotmentDescription.
        /// </summary>
        private List<ClassifiersData> BuildAllotmentsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoAllotment dtoAllotment in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoAllotment.AllotmentCode;
                classifier.Description = dtoAllotment.AllotmentDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }
        /// <summary>
        /// Fixed taxes take their code from FixedTaxIdentifier, not from a field named like a code.
        /// </summary>
        private List<ClassifiersData> BuildFixedTaxesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoFixedTax dtoFixedTax in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoFixedTax.FixedTaxIdentifier;
                classifier.Description = dtoFixedTax.FixedTaxDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// General services also take their code from an identifier field,
        /// GeneralServiceIdentifier.
        /// </summary>
        private List<ClassifiersData> BuildReservationGeneralServicesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoGeneralService dtoGeneralService in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoGeneralService.GeneralServiceIdentifier;
                classifier.Description = dtoGeneralService.GeneralServiceDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Market segments are copied one to one from MarketSegmentCode and
        /// MarketSegmentDescription.
        /// </summary>
        private List<ClassifiersData> BuildSegmentsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoMarketSegment dtoMarketSegment in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoMarketSegment.MarketSegmentCode;
                classifier.Description = dtoMarketSegment.MarketSegmentDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Market origins are copied one to one from MarketOriginCode and MarketOriginDescription.
        /// </summary>
        private List<ClassifiersData> BuildOriginsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoMarketOrigin dtoOrigin in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoOrigin.MarketOriginCode;
                classifier.Description = dtoOrigin.MarketOriginDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        private List<ClassifiersData> BuildGuarantiesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoGuaranteeType dtoGuaranteeTypes in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                // The guarantee type code is converted with ToString, so the stored code is
                // whatever string that conversion produces for the DTO's code type.
                classifier.Code = dtoGuaranteeTypes.GuaranteeTypeCode.ToString();
                classifier.Description = dtoGuaranteeTypes.GuaranteeTypeDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Currencies take CurrencyCode and CurrencyDescription unchanged.
        /// </summary>
        private List<ClassifiersData> BuildCurrenciesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoCurrency dtoCurrency in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoCurrency.CurrencyCode;
                classifier.Description = dtoCurrency.CurrencyDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Credit card types take CreditCardTypeCode and CreditCardTypeDescription unchanged.
        /// </summary>
        private List<ClassifiersData> BuildCreditCardTypesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoCreditCardType dtoCreditCard in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoCreditCard.CreditCardTypeCode;
                classifier.Description = dtoCreditCard.CreditCardTypeDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        private List<ClassifiersData> BuildRoomRequirementsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            // This builder's element type is RoomRequirement, and its fields are RequirementCode
            // and Description rather than the Dto-prefixed names used elsewhere.
            foreach (DralaTec.RoomRequirement dtoRoomRequirement in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoRoomRequirement.RequirementCode;
                classifier.Description = dtoRoomRequirement.Description;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        private List<ClassifiersData> BuildAttentionsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoSpecial dtoAttention in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                // As with guarantee types, the special code is converted with ToString before
                // being stored.
                classifier.Code = dtoAttention.SpecialCode.ToString();
                classifier.Description = dtoAttention.SpecialDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Room types are copied in response order. The active-first reordering exists only on the
        /// Cloud and HTML5 paths.
        /// </summary>
        private List<ClassifiersData> BuildRoomTypesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoRoomType dtoRoomType in nhNomenclature)
            {
                ComplexClassifiersData classifier = new ComplexClassifiersData();
                classifier.Code = dtoRoomType.RoomTypeCode;
                classifier.Description = dtoRoomType.RoomTypeDescription;
                classifier.Type = classifierType;
                retVal.Add(classifier);
            }
            return retVal;
        }

        private List<ClassifiersData> BuildSectionsFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.DtoSection dtoSection in nhNomenclature)
            {
                ComplexClassifiersData section = new ComplexClassifiersData();
                section.Code = dtoSection.SectionCode;
                section.Description = dtoSection.SectionDescription;
                section.Type = classifierType;
                // Details is created only when the section has at least one service; otherwise it
                // stays null. Child services get Code and Description but no Type.
                if ((dtoSection.Services != null) && (dtoSection.Services.Length > 0))
                {
                    section.Details = new List<ClassifiersData>();
                    foreach (DralaTec.DtoService dtoService in dtoSection.Services)
                    {
                        ClassifiersData service = new ClassifiersData();
                        service.Code = dtoService.ServiceCode;
                        service.Description = dtoService.ServiceDescription;
                        section.Details.Add(service);
                    }
                }
                retVal.Add(section);
            }

            return retVal;
        }

        /// <summary>
        /// Each entity keeps its code, description and last update date. Its commercial information
        /// goes into a newly created object, and its operators become Details entries whose Data
        /// lists the linked price rate or package, allotment and projection.
        /// </summary>
        private List<ClassifiersData> BuildEntitiesFromAlmeVo(System.Collections.IEnumerable nhNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (DralaTec.ResponseEntity dtoEntity in nhNomenclature)
            {
                ComplexClassifiersData entity = new ComplexClassifiersData();
                entity.ComercialInformation = new SynXisProfileMessages.Models.ResponseEntityComercialInformation();
                entity.Code = dtoEntity.EntityCode;
                entity.Description = dtoEntity.EntityDescription;
                entity.Type = classifierType;
                entity.LastDateUpdate = dtoEntity.LastDateUpdate;
                // The freshly created ComercialInformation object is passed to ShadowCopy as the
                // first argument, with the DTO's information as the second.
                GalreNex.DataUtils.ShadowCopy(entity.ComercialInformation, dtoEntity.ComercialInformation);

                if ((dtoEntity.Operators != null) && (dtoEntity.Operators.Length > 0))
                {
                    entity.Details = new List<ClassifiersData>();
                    foreach (DralaTec.DtoOperator dtoOperator in dtoEntity.Operators)
                    {
                        ClassifiersData hchOperator = new ClassifiersData();
                        hchOperator.Code = dtoOperator.OperatorCode;
                        hchOperator.Description = dtoOperator.OperatorDescription;
                        // PriceRate takes precedence over Package. Example: an operator with both
                        // a price rate and a package gets only a PriceRates entry, while one with
                        // only a package gets a Packages entry.
                        if (dtoOperator.PriceRate != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.PriceRates, Code = dtoOperator.PriceRate.PriceRateCode, Description = dtoOperator.PriceRate.PriceRateDescription });
                        }
                        else if (dtoOperator.Package != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.Packages, Code = dtoOperator.Package.PackageCode, Description = dtoOperator.Package.PackageDescription });
                        }
                        // Allotment and projection are checked independently of the rate/package
                        // choice, so Data holds between zero and three entries.
                        if (dtoOperator.Allotment != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.Allotments, Code = dtoOperator.Allotment.AllotmentCode, Description = dtoOperator.Allotment.AllotmentDescription });
                        }

                        if (dtoOperator.VirtualAvailabilityProjection != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.VirtualAvailabilityProjections, Code = dtoOperator.VirtualAvailabilityProjection.VirtualAvailabilityProjectionCode, Description = dtoOperator.VirtualAvailabilityProjection.VirtualAvailabilityProjectionDescription });
                        }
                        entity.Details.Add(hchOperator);
                    }
                }
                retVal.Add(entity);
            }
            return retVal;
        }

        /// <summary>
        /// A new client per call, pointed at the given endpoint and using
        /// GeneralConfiguration.CloudTimeout as its timeout.
        /// </summary>
        private WSCloud.AlmeVoBookingService GetCloudService(string endPoint)
        {
            WSCloud.AlmeVoBookingService retVal = new WSCloud.AlmeVoBookingService();

            retVal.Url = endPoint;
            retVal.Timeout = ExternalChannel.GeneralConfiguration.CloudTimeout;
            return retVal;
        }

        /// <summary>
        /// Maps classifier types to cloud nomenclatures for the same 16 types as the HTML5 mapping.
        /// Types without a case return null and are never requested from the cloud.
        /// </summary>
        private WSCloud.NomenclatureID? GetCloudClassifier(ExternalChannel.Data.EClassifiersType classifier)
        {
            switch (classifier)
            {
                case ExternalChannel.Data.EClassifiersType.CreditCardType:
                    return WSCloud.NomenclatureID.CreditCardTypes;
                case ExternalChannel.Data.EClassifiersType.Currencies:
                    return WSCloud.NomenclatureID.Currencies;
                case ExternalChannel.Data.EClassifiersType.Entities:
                    return WSCloud.NomenclatureID.Entities;
                case ExternalChannel.Data.EClassifiersType.Guaranties:
                    return WSCloud.NomenclatureID.WarrantyTypes;
                case ExternalChannel.Data.EClassifiersType.GuestTitles:
                    return WSCloud.NomenclatureID.Titles;
                case ExternalChannel.Data.EClassifiersType.Origins:
                    return WSCloud.NomenclatureID.MarketOrigins;
                case ExternalChannel.Data.EClassifiersType.PriceRates:
                    return WSCloud.NomenclatureID.PriceRate;
                case ExternalChannel.Data.EClassifiersType.RoomTypes:
                    return WSCloud.NomenclatureID.RoomTypes;
                case ExternalChannel.Data.EClassifiersType.Sections:
                    return WSCloud.NomenclatureID.Departments;
                case ExternalChannel.Data.EClassifiersType.Segments:
                    return WSCloud.NomenclatureID.MarketSegments;
                case ExternalChannel.Data.EClassifiersType.SpecialRequests:
                    return WSCloud.NomenclatureID.ResourceCharacteristicTypes;
                case ExternalChannel.Data.EClassifiersType.Allotments:
                    return WSCloud.NomenclatureID.Allotments;
                case ExternalChannel.Data.EClassifiersType.PaymentsTypes:
                    return WSCloud.NomenclatureID.WithdrawTypes;
                case ExternalChannel.Data.EClassifiersType.ServiceSupplements:
                    return WSCloud.NomenclatureID.ServiceSupplements;
                case ExternalChannel.Data.EClassifiersType.Attentions:
                    return WSCloud.NomenclatureID.AttentionTypes;
                case ExternalChannel.Data.EClassifiersType.Agencies:
                    return WSCloud.NomenclatureID.Agencies;
            }
            return null;
        }

        /// <summary>
        /// Inverse of GetCloudClassifier. The nomenclatures listed with break (TaxSchemas,
        /// GuestTypes, Contracts and others) deliberately map to nothing. They, and any value not
        /// listed, return null, and the caller then drops that collection.
        /// </summary>
        private ExternalChannel.Data.EClassifiersType? GetClassifier(WSCloud.NomenclatureID cloudClassifier)
        {
            switch (cloudClassifier)
            {
                case WSCloud.NomenclatureID.CreditCardTypes:
                    return ExternalChannel.Data.EClassifiersType.CreditCardType;
                case WSCloud.NomenclatureID.Currencies:
                    return ExternalChannel.Data.EClassifiersType.Currencies;
                case WSCloud.NomenclatureID.Entities:
                    return ExternalChannel.Data.EClassifiersType.Entities;
                case WSCloud.NomenclatureID.WarrantyTypes:
                    return ExternalChannel.Data.EClassifiersType.Guaranties;
                case WSCloud.NomenclatureID.Titles:
                    return ExternalChannel.Data.EClassifiersType.GuestTitles;
                case WSCloud.NomenclatureID.MarketOrigins:
                    return ExternalChannel.Data.EClassifiersType.Origins;
                case WSCloud.NomenclatureID.PriceRate:
                    return ExternalChannel.Data.EClassifiersType.PriceRates;
                case WSCloud.NomenclatureID.RoomTypes:
                    return ExternalChannel.Data.EClassifiersType.RoomTypes;
                case WSCloud.NomenclatureID.Departments:
                    return ExternalChannel.Data.EClassifiersType.Sections;
                case WSCloud.NomenclatureID.MarketSegments:
                    return ExternalChannel.Data.EClassifiersType.Segments;
                case WSCloud.NomenclatureID.ResourceCharacteristicTypes:
                    return ExternalChannel.Data.EClassifiersType.SpecialRequests;
                case WSCloud.NomenclatureID.Allotments:
                    return ExternalChannel.Data.EClassifiersType.Allotments;
                case WSCloud.NomenclatureID.WithdrawTypes:
                    return ExternalChannel.Data.EClassifiersType.PaymentsTypes;
                case WSCloud.NomenclatureID.ServiceSupplements:
                    return ExternalChannel.Data.EClassifiersType.ServiceSupplements;
                case WSCloud.NomenclatureID.AttentionTypes:
                    return ExternalChannel.Data.EClassifiersType.Attentions;
                case WSCloud.NomenclatureID.Agencies:
                    return ExternalChannel.Data.EClassifiersType.Agencies;
                case WSCloud.NomenclatureID.TaxSchemas:
                    break;
                case WSCloud.NomenclatureID.GuestTypes:
                    break;
                case WSCloud.NomenclatureID.PensionBoards:
                    break;
                case WSCloud.NomenclatureID.Countries:
                    break;
                case WSCloud.NomenclatureID.Services:
                    break;
                case WSCloud.NomenclatureID.ServicesByDepartment:
                    break;
                case WSCloud.NomenclatureID.Contracts:
                    break;
                case WSCloud.NomenclatureID.MaleTitles:
                    break;
                case WSCloud.NomenclatureID.FemaleTitles:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Entities and Agencies use separate builders with the same body. Sections and PriceRates
        /// have their own builders, and every other type becomes a flat list of plain
        /// ClassifiersData from Key and Value.
        /// </summary>
        private List<ClassifiersData> BuildClassifierFromCloud(WSCloud.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            if (classifierType == EClassifiersType.Entities)
                retVal = BuildEntitiesFromCloud(cloudNomenclature, classifierType);
            else if (classifierType == EClassifiersType.Agencies)
                retVal = BuildAgenciesFromCloud(cloudNomenclature, classifierType);
            else if (classifierType == EClassifiersType.Sections)
                retVal = BuildSectionsFromCloud(cloudNomenclature, classifierType);
            else if (classifierType == EClassifiersType.PriceRates)
                retVal = BuildPriceRatesFromCloud(cloudNomenclature, classifierType);
            else
            {
                // Items must be non-null; a null array throws, which reaches ExportClassifiers as
                // a Pending outcome.
                foreach (WSCloud.KeyValueResponseOfNomenclatureID ous in cloudNomenclature.Items)
                {
                    ClassifiersData almevo = new ClassifiersData();
                    almevo.Code = ous.Key;
                    almevo.Type = classifierType;
                    almevo.Description = ous.Value;
                    retVal.Add(almevo);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Produces plain ClassifiersData items in the order of Items, which the caller may already
        /// have rearranged so active rates come first.
        /// </summary>
        private List<ClassifiersData> BuildPriceRatesFromCloud(WSCloud.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoPriceRate in cloudNomenclature.Items)
            {
                ClassifiersData classifier = new ClassifiersData();
                classifier.Code = dtoPriceRate.Key;
                classifier.Type = classifierType;
                classifier.Description = dtoPriceRate.Value;
                retVal.Add(classifier);
            }
            return retVal;
        }

        /// <summary>
        /// Entities become ComplexClassifiersData whose Details are their Contracts children. Each
        /// contract carries an optional price rate and allotment in Data. Details stays null when
        /// there are no contracts.
        /// </summary>
        private List<ClassifiersData> BuildEntitiesFromCloud(WSCloud.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoEntity in cloudNomenclature.Items)
            {
                ComplexClassifiersData entity = new ComplexClassifiersData();
                entity.Code = dtoEntity.Key;
                entity.Description = dtoEntity.Value;
                entity.Type = classifierType;

                // Children and each contract's Data must be non-null, since FirstOrDefault throws
                // ArgumentNullException on a null source.
                WSCloud.KeyValueIDCollectionResponseOfNomenclatureID contracts = dtoEntity.Children.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.Contracts);
                if ((contracts != null) && (contracts.Items != null) && (contracts.Items.Length > 0))
                {
                    entity.Details = new List<ClassifiersData>();
                    foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoOperator in contracts.Items)
                    {
                        ClassifiersData hchOperator = new ClassifiersData();
                        hchOperator.Code = dtoOperator.Key;
                        hchOperator.Description = dtoOperator.Value;

                        // primero obtenemos el contrato de tipo precio...ej: Tarifa estandar.. ojo que no es el 'Rate'
                        WSCloud.KeyValueIDResponseOfNomenclatureID dtoOperator_Data_PriceRate = dtoOperator.Data.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.PriceRate);
                        if (dtoOperator_Data_PriceRate != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.PriceRates, Code = dtoOperator_Data_PriceRate.Key, Description = dtoOperator_Data_PriceRate.Value });
                        }

                        // Ahora obtenemos el cupo (allotment) asociado al contrato en cuestión
                        WSCloud.KeyValueIDResponseOfNomenclatureID dtoOperator_Data_Allotment = dtoOperator.Data.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.Allotments);
                        if (dtoOperator_Data_Allotment != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.Allotments, Code = dtoOperator_Data_Allotment.Key, Description = dtoOperator_Data_Allotment.Value });
                        }
                        entity.Details.Add(hchOperator);
                    }
                }
                retVal.Add(entity);
            }
            return retVal;
        }

        /// <summary>
        /// Same construction as BuildEntitiesFromCloud, applied to agency items: the contracts
        /// become Details, with price rate and allotment data attached to each.
        /// </summary>
        private List<ClassifiersData> BuildAgenciesFromCloud(WSCloud.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoEntity in cloudNomenclature.Items)
            {
                ComplexClassifiersData entity = new ComplexClassifiersData();
                entity.Code = dtoEntity.Key;
                entity.Description = dtoEntity.Value;
                entity.Type = classifierType;

                WSCloud.KeyValueIDCollectionResponseOfNomenclatureID contracts = dtoEntity.Children.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.Contracts);
                if ((contracts != null) && (contracts.Items != null) && (contracts.Items.Length > 0))
                {
                    entity.Details = new List<ClassifiersData>();
                    foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoOperator in contracts.Items)
                    {
                        ClassifiersData hchOperator = new ClassifiersData();
                        hchOperator.Code = dtoOperator.Key;
                        hchOperator.Description = dtoOperator.Value;

                        // primero obtenemos el contrato de tipo precio...ej: Tarifa estandar.. ojo que no es el 'Rate'
                        WSCloud.KeyValueIDResponseOfNomenclatureID dtoOperator_Data_PriceRate = dtoOperator.Data.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.PriceRate);
                        if (dtoOperator_Data_PriceRate != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.PriceRates, Code = dtoOperator_Data_PriceRate.Key, Description = dtoOperator_Data_PriceRate.Value });
                        }

                        // Ahora obtenemos el cupo (allotment) asociado al contrato en cuestión
                        WSCloud.KeyValueIDResponseOfNomenclatureID dtoOperator_Data_Allotment = dtoOperator.Data.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.Allotments);
                        if (dtoOperator_Data_Allotment != null)
                        {
                            hchOperator.Data.Add(new ClassifiersData() { Type = ExternalChannel.Data.EClassifiersType.Allotments, Code = dtoOperator_Data_Allotment.Key, Description = dtoOperator_Data_Allotment.Value });
                        }
                        entity.Details.Add(hchOperator);
                    }
                }
                retVal.Add(entity);
            }
            return retVal;
        }

        /// <summary>
        /// Sections become ComplexClassifiersData whose Details are their Services children, with
        /// Code and Description only. Details stays null when the section has no services.
        /// </summary>
        private List<ClassifiersData> BuildSectionsFromCloud(WSCloud.KeyValueIDCollectionResponseOfNomenclatureID cloudNomenclature, ExternalChannel.Data.EClassifiersType classifierType)
        {
            List<ClassifiersData> retVal = new List<ClassifiersData>();
            foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoSection in cloudNomenclature.Items)
            {
                ComplexClassifiersData section = new ComplexClassifiersData();
                section.Code = dtoSection.Key;
                section.Description = dtoSection.Value;
                section.Type = classifierType;
                WSCloud.KeyValueIDCollectionResponseOfNomenclatureID services = dtoSection.Children.FirstOrDefault(x => x.ID == WSCloud.NomenclatureID.Services);
                if ((services != null) && (services.Items != null) && (services.Items.Length > 0))
                {
                    section.Details = new List<ClassifiersData>();
                    foreach (WSCloud.KeyValueResponseOfNomenclatureID dtoService in services.Items)
                    {
                        ClassifiersData hchService = new ClassifiersData();
                        hchService.Code = dtoService.Key;
                        hchService.Description = dtoService.Value;
                        section.Details.Add(hchService);
                    }
                }
                retVal.Add(section);
            }
            return retVal;
        }
    }
}
