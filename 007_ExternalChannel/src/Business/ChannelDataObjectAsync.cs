namespace ExternalChannel.Business
{
    using ExternalChannelsCommon;

    /// <summary>
    /// Base for export notifications handled asynchronously; SyncResponse holds any object and
    /// ProcessChannelNotification does nothing unless overridden.
    /// </summary>
    public abstract class ChannelAsyncExportNotification : ChannelDataObject
    {
        public ChannelAsyncExportNotification()
        {
        }

        public object SyncResponse { get; set; }

        public virtual void ProcessChannelNotification() 
        {
        }

        /// <summary>
        /// These notifications are received, not posted, so there is nothing to serialize or
        /// read back.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            return null;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            return null;
        }
    }

    /// <summary>
    /// Same shape as the export base, for reservation requests handled asynchronously.
    /// </summary>
    public abstract class ChannelAsyncReservationRequestBase : ChannelDataObject
    {
        public ChannelAsyncReservationRequestBase()
        {
        }

        public object SyncResponse { get; set; }

        public virtual void ProcessChannelNotification() 
        {
        }

        /// <summary>
        /// These notifications are received, not posted, so there is nothing to serialize or
        /// read back.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            return null;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            return null;
        }
    }
}
