using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CommonTraceLog;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using Newtonsoft.Json;
using TripAdvisorMessages;

namespace ExternalChannel.Business
{
    /// <summary>
    /// TripAdvisor Review Express: sends the pending review requests of one hotel channel (or the
    /// fictitious ones, which have no hotel channel) as JSON to UrlReviewExpress, and publishes the
    /// opt-in list of TripAdvisor locations as a mappings file on TripAdvisor's FTP.
    /// Inserts are created (POST), modifications update the request TripAdvisor created (PUT to
    /// its request id) and deletions cancel by our request ids (DELETE). The API key goes in the
    /// X-TripAdvisor-API-Key header of every call.
    /// </summary>
    public class CHN_TripAdvisor : ChannelBase
    {
        #region Constants

        /// <summary>
        /// Request ids of the fictitious requests start with this; they are sent to the test
        /// location, never to a hotel's own.
        /// </summary>
        protected const string FICTITIOUSREQUESTPREFIX = "FIXED";
        protected const string DATEFORMAT = "yyyy-MM-dd";
        protected const string APIKEYHEADER = "X-TripAdvisor-API-Key";

        #endregion

        #region Configuration

        public static string TripAdvisorReviewExpressKey { get; set; }
        public static string UrlReviewExpress { get; set; }
        public static string UrlReviewExpressOptIn { get; set; }
        /// <summary>
        /// TripAdvisor location that fictitious requests are sent to.
        /// </summary>
        public static string TripAdvisorLocationIdTestes { get; set; }
        /// <summary>
        /// Local mappings file; its name is also the name on the FTP.
        /// </summary>
        public static string TripAdvisorFilePath { get; set; }
        public static string TripAdvisorFTP { get; set; }
        public static string TripAdvisorFTPUsername { get; set; }
        public static string TripAdvisorFTPPassword { get; set; }
        public static string TripAdvisorRemoteDirectortyFTP { get; set; }

        #endregion

        #region Fields

        private readonly Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> _reviewExpressRequests;

        #endregion

        #region Constructors

        /// <summary>
        /// Requests of one hotel channel, grouped by action.
        /// </summary>
        public CHN_TripAdvisor(HotelChannel hotel, DateTime dateTimeNow, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewExpressRequests)
            : base(hotel, dateTimeNow)
        {
            _reviewExpressRequests = reviewExpressRequests;
        }

        /// <summary>
        /// Fictitious requests, grouped by action; they belong to no hotel channel.
        /// </summary>
        public CHN_TripAdvisor(DateTime dateTimeNow, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewExpressRequests)
            : base(null, dateTimeNow)
        {
            _reviewExpressRequests = reviewExpressRequests;
        }

        /// <summary>
        /// For the mappings update, which needs no requests.
        /// </summary>
        public CHN_TripAdvisor(DateTime dateTimeNow)
            : base(null, dateTimeNow)
        {
        }

        #endregion

        #region Review Express export

        /// <summary>
        /// Sends every action's requests, sets on each request its state (Send or Fail) and the
        /// channel's answer (TripAdvisor's request id, or the error), and stores them. A call that
        /// gets no answer throws, so the caller leaves the whole batch pending.
        /// </summary>
        public virtual void ExportReviewExpress()
        {
            if (_reviewExpressRequests == null)
                return;

            List<ReviewExpressRequest> requests;
            if (_reviewExpressRequests.TryGetValue(EReviewExpressAction.Insert, out requests) && requests != null && requests.Any())
                CreateReviewRequests(requests);

            if (_reviewExpressRequests.TryGetValue(EReviewExpressAction.Modify, out requests) && requests != null)
                foreach (ReviewExpressRequest request in requests)
                    UpdateReviewRequest(request);

            if (_reviewExpressRequests.TryGetValue(EReviewExpressAction.Delete, out requests) && requests != null && requests.Any())
                CancelReviewRequests(requests);

            CWNHExportedReviewExpress dataAccess = new CWNHExportedReviewExpress();
            dataAccess.SetExportProcessStateByAction(_reviewExpressRequests, DateTimeNow);
        }

        /// <summary>
        /// One call for all inserts; TripAdvisor's request id of each created request is kept as
        /// its channel response, where later modifications read it.
        /// </summary>
        protected virtual void CreateReviewRequests(List<ReviewExpressRequest> requests)
        {
            List<ReviewExpressCreateRequest> message = requests.Select(x => new ReviewExpressCreateRequest
            {
                partner_request_id = x.RequestId,
                recipient = x.GuestEmail,
                checkin = x.StardDate.ToString(DATEFORMAT),
                checkout = x.EndDate.ToString(DATEFORMAT),
                language = x.Language,
                country = x.Country,
                location_id = GetLocationId(x)
            }).ToList();

            ReviewExpressBaseResponse response = Send(UrlReviewExpress, message, EPostType.TripAdvisorCreate);
            SetRequestsResult(requests, response, true);
        }

        /// <summary>
        /// A modification is sent to the request TripAdvisor created for the reservation.
        /// </summary>
        protected virtual void UpdateReviewRequest(ReviewExpressRequest request)
        {
            ReviewExpressUpdateRequest message = new ReviewExpressUpdateRequest
            {
                partner_request_id = request.RequestId,
                recipient = request.GuestEmail,
                checkin = request.StardDate.ToString(DATEFORMAT),
                checkout = request.EndDate.ToString(DATEFORMAT),
                language = request.Language,
                country = request.Country
            };

            ReviewExpressBaseResponse response = Send(UrlReviewExpress.TrimEnd('/') + "/" + request.ChannelResponse, message, EPostType.TripAdvisorUpdate);
            SetRequestsResult(new List<ReviewExpressRequest> { request }, response, false);
        }

        /// <summary>
        /// One call cancels every deleted request by our request ids.
        /// </summary>
        protected virtual void CancelReviewRequests(List<ReviewExpressRequest> requests)
        {
            ReviewExpressCancelRequest message = new ReviewExpressCancelRequest
            {
                partner_request_ids = requests.Select(x => x.RequestId).ToArray()
            };

            ReviewExpressBaseResponse response = Send(UrlReviewExpress, message, EPostType.TripAdvisorDelete);
            SetRequestsResult(requests, response, false);
        }

        /// <summary>
        /// Fictitious requests (no hotel channel, or a FIXED request id) go to the test location;
        /// the others to the hotel channel's TripAdvisor code.
        /// </summary>
        protected virtual string GetLocationId(ReviewExpressRequest request)
        {
            if (_hotel == null || !request.HotelChannelId.HasValue || (request.RequestId != null && request.RequestId.StartsWith(FICTITIOUSREQUESTPREFIX)))
                return TripAdvisorLocationIdTestes;
            return _hotel.ChannelHotelCode;
        }

        protected virtual ReviewExpressBaseResponse Send(string url, object message, EPostType postType)
        {
            object response;
            string error;
            ECode errorCode;

            if (!HTTPPost(url, message, postType, out response, out error, out errorCode))
                throw new Exception("TripAdvisor Review Express " + postType.ToString() + " failed: " + error);

            return (ReviewExpressBaseResponse)response;
        }

        /// <summary>
        /// Each request takes the answer element with its own request id: without error it is
        /// sent (keeping TripAdvisor's request id when keepRequestId), with one it fails with the
        /// error text. An answer with no elements accepts every request; a request missing from
        /// an answer that has elements fails.
        /// </summary>
        protected virtual void SetRequestsResult(List<ReviewExpressRequest> requests, ReviewExpressBaseResponse response, bool keepRequestId)
        {
            foreach (ReviewExpressRequest request in requests)
            {
                if (response == null || response.elements == null || !response.elements.Any())
                {
                    request.RequestStatus = EReviewExpressStatus.Send;
                    continue;
                }

                ReviewExpressElementResponse element = response.elements.FirstOrDefault(x => x.partner_request_id == request.RequestId);
                if (element == null)
                {
                    request.RequestStatus = EReviewExpressStatus.Fail;
                    request.ChannelResponse = "No answer for request " + request.RequestId;
                }
                else if (element.error != null)
                {
                    request.RequestStatus = EReviewExpressStatus.Fail;
                    request.ChannelResponse = element.error.code + ": " + element.error.message;
                }
                else
                {
                    request.RequestStatus = EReviewExpressStatus.Send;
                    if (keepRequestId)
                        request.ChannelResponse = element.request_id;
                }
            }
        }

        #endregion

        #region Mappings

        /// <summary>
        /// Reads the TripAdvisor locations and their opt-in, writes them to the mappings file
        /// (partner_id;tripadvisor_id;review_express_opted_in) and uploads it to the FTP's remote
        /// directory. True once uploaded; an unanswered opt-in call gives false.
        /// </summary>
        public virtual bool UpdateReviewExpressMappings()
        {
            object response;
            string error;
            ECode errorCode;

            if (!HTTPGet(UrlReviewExpressOptIn, string.Empty, EPostType.TripAdvisorCheckOptIn, out response, out error, out errorCode))
            {
                GeneralLog.TraceError("TripAdvisor Review Express opt-in failed: " + error, (Exception)null);
                return false;
            }

            ReviewExpressOptInResponse optIn = (ReviewExpressOptInResponse)response;
            StringBuilder file = new StringBuilder();
            file.AppendLine("partner_id;tripadvisor_id;review_express_opted_in");
            if (optIn.data != null && optIn.data.locations != null)
                foreach (ReviewExpressLocation location in optIn.data.locations)
                    file.AppendLine(location.partner_id + ";" + location.tripadvisor_id + ";" + location.review_express_opted_in);

            File.WriteAllText(TripAdvisorFilePath, file.ToString(), Encoding.UTF8);
            UploadMappingsFile();
            return true;
        }

        protected virtual void UploadMappingsFile()
        {
            string remoteFile = "ftp://" + TripAdvisorFTP + "/" + (string.IsNullOrEmpty(TripAdvisorRemoteDirectortyFTP) ? string.Empty : TripAdvisorRemoteDirectortyFTP.Trim('/') + "/") + Path.GetFileName(TripAdvisorFilePath);
            GeneralLog.TraceVerbose("Upload TripAdvisor mappings to {0}", remoteFile);

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(remoteFile);
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(TripAdvisorFTPUsername, TripAdvisorFTPPassword);

            byte[] content = File.ReadAllBytes(TripAdvisorFilePath);
            request.ContentLength = content.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(content, 0, content.Length);

            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                GeneralLog.TraceVerbose("TripAdvisor mappings uploaded: {0}", response.StatusDescription);
        }

        #endregion

        #region Communication

        /// <summary>
        /// Review Express speaks JSON; each action has its HTTP verb.
        /// </summary>
        protected override void AddCustomRequest(HttpWebRequest requestObj, EPostType postType)
        {
            requestObj.ContentType = "application/json";
            requestObj.Accept = "application/json";
            requestObj.Headers.Add(APIKEYHEADER, TripAdvisorReviewExpressKey);
            if (postType == EPostType.TripAdvisorUpdate)
                requestObj.Method = "PUT";
            else if (postType == EPostType.TripAdvisorDelete)
                requestObj.Method = "DELETE";
        }

        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            return JsonConvert.SerializeObject(requestObj);
        }

        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            if (postType == EPostType.TripAdvisorCheckOptIn)
                return JsonConvert.DeserializeObject<ReviewExpressOptInResponse>(responseObj);
            // An empty answer still counts as an answer.
            return JsonConvert.DeserializeObject<ReviewExpressBaseResponse>(responseObj) ?? new ReviewExpressBaseResponse();
        }

        #endregion
    }
}
