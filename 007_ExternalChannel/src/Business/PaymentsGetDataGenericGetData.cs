using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Payments of a channel with no classifiers service: the channel side lists the payments
    /// stored for its channel type.
    /// </summary>
    public class PaymentsGetDataGenericGetData : PaymentsGetData
    {
        public PaymentsGetDataGenericGetData() : base() { }

        public override void LoadChannelData()
        {
            // paymentsList has to be set before base.LoadChannelData runs.
            paymentsList = GenericChannelPayment.GetAllByChannelType(ChannelType);
            base.LoadChannelData();
        }
    }
}
