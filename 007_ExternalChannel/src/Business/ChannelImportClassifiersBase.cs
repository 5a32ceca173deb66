using System;
using System.Collections;
using System.Collections.Generic;
using CommonTraceLog;
using ExternalChannel.CHNExceptions;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Template for fetching a channel's classifier lists: subclasses do the remote call and parse
    /// the reply, while this class fixes the order and the error handling around them.
    /// </summary>
    public abstract class ChannelImportClassifiersBase : ChannelComunicationBase
    {

        #region Constructors

        private string _channelUserCommunication;
        private string _channelPassCommunication;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelUser">Communication user necessary to communicate with the Channel</param>
        /// <param name="channelPassword">Communication password necessary to communicate with the Channel</param>
        /// <param name="channelHotelCode">Code of the Hotel in the Channel</param>
        /// <param name="externalEndPoint">Server Uri</param>
        public ChannelImportClassifiersBase(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint)
        {
            _channelUserCommunication = channelUser;
            _channelPassCommunication = channelPassword;

            ChannelHotelCode = channelHotelCode;

            // Every list starts empty rather than null, so callers can enumerate them before any
            // retrieval or after one that filled nothing.
            ChannelPriceRateList = new List<DropDownChild>();
            ChannelRoomTypeList = new List<DropDownElement>();
            ChannelCurrenciesList = new List<DropDownElement>();
            ChannelDocumentTypesList = new List<DropDownElement>();
            ChannelCreditCardsList = new List<DropDownElement>();
            ChannelServicesList = new List<DropDownElement>();
            ChannelOriginList = new List<DropDownElement>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// List with the valid Price Rate List from the channel
        /// </summary>
        public IEnumerable ChannelPriceRateList { get; set; }

        /// <summary>
        /// List with the valid Room Type List from the channel
        /// </summary>
        public IEnumerable ChannelRoomTypeList { get; set; }

        /// <summary>
        /// List with the valid Currencies List from the channel
        /// </summary>
        public IEnumerable ChannelCurrenciesList { get; set; }

        /// <summary>
        /// List with the valid Documents List from the channel
        /// </summary>
        public IEnumerable ChannelDocumentTypesList { get; set; }

        /// <summary>
        /// List with the valid Credit cards List from the channel
        /// </summary>
        public IEnumerable ChannelCreditCardsList { get; set; }

        /// <summary>
        /// List with the valid Services List from the channel
        /// </summary>
        public IEnumerable ChannelServicesList { get; set; }

        /// <summary>
        /// List with the valid Origin List from the channel
        /// </summary>
        public IEnumerable ChannelOriginList { get; set; }

        /// <summary>
        /// User used this channel to communicate with the channel
        /// </summary>
        protected virtual string ChannelUserCommunication
        {
            get
            {
                return _channelUserCommunication;
            }
        }

        protected Dictionary<EUrlType, string> SpecificUrls { get; set; }

        /// <summary>
        /// Password used this channel to communicate with the channel
        /// </summary>
        protected virtual string ChannelPassCommunication
        {
            get
            {
                return _channelPassCommunication;
            }
        }

        /// <summary>
        /// Code of the Hotel in the Channel
        /// </summary>
        public string ChannelHotelCode { get; set; }

        /// <summary>
        /// Time to wait until the connexion has timed out
        /// </summary>
        protected int? Timeout { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Retrieve the Classifiers of this Channel
        /// </summary>
        /// <param name="postType">Is a POST or a Test POST</param>
        /// <returns>Operation Success</returns>
        public virtual bool ClassifiersRetrieve(EPostType postType)
        {
            bool isSuccess = false;
            object retrievalResponse = null;
            var bRetrieveClassifiersSuccess = false;
            try
            {
                // Any failure during the remote call is logged and rethrown as
                // ChannelCommunicationException, with the original kept as the inner exception, so
                // callers can tell transport problems from processing problems.
                bRetrieveClassifiersSuccess = ClassifiersRetrieveCommunication(out retrievalResponse, postType);
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", ex);
                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            // When the communication step reports failure without throwing, the response is never
            // processed and the method returns false.
            if (bRetrieveClassifiersSuccess)
            {
                try
                {
                    //Process the response coming from the Channel
                    isSuccess = ProcessChannelResponse(retrievalResponse, postType);
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Unexpected error: ", ex);
                    isSuccess = false;
                    // A bare throw keeps the original exception type and stack trace; processing
                    // errors are not wrapped like communication errors.
                    throw;
                }
            }

            // True only when both the communication step and ProcessChannelResponse report
            // success.
            return isSuccess;
        }

        /// <summary>
        /// Retrieve the Classifiers of the channel
        /// </summary>
        /// <param name="retrievalResponse">Out param containing a node with Retrieval Results of the Request</param>
        /// <param name="postType">Post or TestPost</param>
        /// <returns>A bool object</returns>
        protected abstract bool ClassifiersRetrieveCommunication(out object retrievalResponse, EPostType postType);

        /// <summary>
        /// Process the Classifiers from the Channel's response
        /// </summary>
        /// <param name="retrievalResponse">Node containing the classifiers data from the channel response</param>
        /// <param name="postType">Post or TestPost</param>
        /// <returns>Operation Success</returns>
        protected abstract bool ProcessChannelResponse(object retrievalResponse, EPostType postType);

        #endregion
    }
}
