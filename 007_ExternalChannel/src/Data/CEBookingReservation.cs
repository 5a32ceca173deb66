using System.Collections.Generic;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    public class CEBookingReservation : CEReservations
    {
        /// <summary>
        /// index.Key is the first entry of this reservation in listRese and index.Value its entry
        /// count. Every entry in that range gets the stored card data.
        /// </summary>
        protected override void ParticularOldReservation(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, List<LogReservation> logReservationsList)
        {
            //Booking es un canal especial, porque no informa los datos de la tarjeta
            //de credito hasta la modificacion de la reserva. Por eso es necesario
            //traer quer tarjeta de credito le asigno a la reserva cuando la crearon, si la llego
            //a crear, para informar esta tarjeta en la reserva en la que se estan
            //traspasando la comodidades
            if (listRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Modified)
            {
                // HotelChannelRelationCode must be set; .Value throws InvalidOperationException
                // when it is null.
                LogReservation existingReservation = GetFirstReservation(listRese[index.Key].WnhHotel.HotelChannelRelationCode.Value, listRese[index.Key].ChannelReseCode);
                if (existingReservation != null)
                {
                    for (int j = 0; j < index.Value; j++)
                    {
                        // A target object is created so the stored card fields have somewhere to
                        // go.
                        if (listRese[index.Key + j].CreditCardInformation == null)
                            listRese[index.Key + j].CreditCardInformation = new CreditCardInformation();

                        // A stored value replaces the incoming one only when it is non-empty.
                        // Otherwise what the channel sent is kept.
                        if (!string.IsNullOrEmpty(existingReservation.ChannelCreditCardCode))
                            listRese[index.Key + j].CreditCardInformation.ChannelCreditCardCode = existingReservation.ChannelCreditCardCode;

                        if (!string.IsNullOrEmpty(existingReservation.CreditCardNumber))
                            listRese[index.Key + j].CreditCardInformation.CreditCardNumber = existingReservation.CreditCardNumber;

                        if (!string.IsNullOrEmpty(existingReservation.CreditCardName))
                            listRese[index.Key + j].CreditCardInformation.CreditCardName = existingReservation.CreditCardName;

                        if (!string.IsNullOrEmpty(existingReservation.CreditCardCVC))
                            listRese[index.Key + j].CreditCardInformation.CreditCardCvc = existingReservation.CreditCardCVC;

                        if (existingReservation.CreditCardExpirationDate.HasValue)
                            listRese[index.Key + j].CreditCardInformation.CreditCardExpirationDate = existingReservation.CreditCardExpirationDate;

                        if (existingReservation.CreditCardDCStartDate.HasValue)
                            listRese[index.Key + j].CreditCardInformation.CreditCardDCStartDate = existingReservation.CreditCardDCStartDate;

                        if (!string.IsNullOrEmpty(existingReservation.AlmevoGroupReservationCode))
                            listRese[index.Key + j].NhGroupOldReseCode = existingReservation.AlmevoGroupReservationCode;
                    }
                }
            }

            // The base logic runs for every reservation type, after the card data has been copied.
            base.ParticularOldReservation(ref  listRese, index, logReservationsList);
        }
    }
}
