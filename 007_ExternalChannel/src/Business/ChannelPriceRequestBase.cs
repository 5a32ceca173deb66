/*
 * Answers a channel rate plan request. RetrievePrices records the request's transaction identifier
 * and runs the abstract ChannelPriceRequest. If that reports success, the abstract CreateResponse
 * turns the raw result into an OTA_HotelRatePlanRS.
 */
using System;
using OTA_EGDSMessages.OTA_2012A;
using CommonTraceLog;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public abstract class ChannelPriceRequestBase : ChannelBase
    {
        protected abstract bool ChannelPriceRequest(OTA_HotelRatePlanRQ channelPriceRQ, out object retrievalResponse, out string error, out ECode errorCode);

        protected abstract OTA_HotelRatePlanRS CreateResponse(object retrieval);

        #region Fields

        protected string _transactionIdentifier = String.Empty;

        #endregion

        /// <summary>
        /// Passes the current time and empty version labels to ChannelBase.
        /// </summary>
        public ChannelPriceRequestBase(ExternalChannel.Data.HotelChannel hotel) : base(hotel, DateTime.Now, String.Empty, string.Empty)        
        { }

        public virtual OTA_HotelRatePlanRS RetrievePrices(OTA_HotelRatePlanRQ channelPriceRQ)
        {
            OTA_HotelRatePlanRS channelPriceRS = null;
            object retrieval = null;
            bool returnResult;
            string error = String.Empty;
            ECode errorCode = ECode.None;

            try
            {
                _transactionIdentifier = channelPriceRQ.TransactionIdentifier;

                returnResult = ChannelPriceRequest(channelPriceRQ, out retrieval, out error, out errorCode);
                // When ChannelPriceRequest returns false, the method returns null, and its error
                // text and error code are not passed on.
                if (returnResult)
                {
                    channelPriceRS = CreateResponse(retrieval);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one caused by a null request, becomes a response whose
                // only item is an ErrorsType with code -1 and the exception message.
                channelPriceRS = new OTA_HotelRatePlanRS()
                {
                };

                ErrorsType errors = new ErrorsType();
                errors.Error = new ErrorType[1];
                errors.Error[0] = new ErrorType()
                {
                    Code = "-1",
                    ShortText = String.Format("Generic Exception: {0}", e.Message)
                };

                channelPriceRS.Items = new object[1];
                ((object[])channelPriceRS.Items)[0] = errors;
            }


            return channelPriceRS;
        }
    }
}
