/*
 * Turns a channel reservation into the list of guest records used to create it, and turns payment
 * details into payment cancelations. The guest method either maps each supplied customer to a
 * guest typed by position (adult, child, baby) and pads missing guests from the primary customer,
 * or, when there is a single customer and the hotel flag is off, returns one adult built from the
 * primary customer. Per-guest document data comes from FillNHDocumentInformation, and padded
 * guests come from FillNHGuestInformation. The payment method copies three fields per entry.
 */
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        /// <summary>
        /// Get information of "Guest/Client" by RqGuestTypeCode  for Create Reservation.
        /// </summary>
        protected virtual List<ClientInformationData> GetReservationClientInformationList(Data.ChannelReservationInformation rese)
        {           
            ClientInformationData GuestReservation = null;
            List<ClientInformationData> list = new List<ClientInformationData>();

            // The per-customer branch runs for two or more customers, or for one customer when the
            // hotel's FillReservationGuests is set. Null or empty Customers fall to the
            // primary-customer branch.
            if (rese.Customers != null && rese.Customers.Any() && (rese.Customers.Count > 1 || _hotel.FillReservationGuests))
            {
                // Free and paid counts are added together, so the total is every person in the
                // room, e.g. 2 adults + 1 free child + 1 baby = 4.
                int numTotalGuests = rese.NumAdults + rese.NumChilds + rese.NumAdultsFree + rese.NumChildsFree + rese.NumBabies;
                int numAdults = 0;
                int numChildren = 0;
                int numBabies = 0;
                int i = 1;
                foreach (Data.CustomerInformation customer in rese.Customers)
                {
                    GuestReservation = new ClientInformationData();
                    // Guest type follows list position: with 2 adults, 0 free adults, 1 child and
                    // 0 free children, customers 1–2 are adults, customer 3 is a child, and
                    // customer 4 onward are babies.
                    if (i <= rese.NumAdults + rese.NumAdultsFree)
                    {
                        GuestReservation.GuestType = "1"; //RoomGuestTypes, Adulto                    
                        numAdults += 1;
                    }
                    else if (i <= rese.NumAdults + rese.NumAdultsFree + rese.NumChilds + rese.NumChildsFree)
                    {
                        GuestReservation.GuestType = "2"; //RoomGuestTypes, Niño.                    
                        numChildren += 1;
                    }
                    else
                    {
                        GuestReservation.GuestType = "3"; //RoomGuestTypes, Bebé.         
                        numBabies += 1;
                    }
                    GuestReservation.FirstName = (customer.GuestName ?? string.Empty).Trim();
                    GuestReservation.LastName = (customer.GuestLastName ?? string.Empty).Trim();
                    GuestReservation.Country = !string.IsNullOrEmpty(customer.NhCountryCode) ? customer.NhCountryCode.Trim().ToUpper() : string.Empty;
                    List<String> AddGuests = new List<string>();
                    if (!string.IsNullOrEmpty(customer.Address)) AddGuests.Add(customer.Address);
                    if (!string.IsNullOrEmpty(customer.Location)) AddGuests.Add(customer.Location);
                    if (!string.IsNullOrEmpty(customer.PostalCode)) AddGuests.Add(customer.PostalCode);
                    // Only non-empty address parts are joined with single spaces, each trimmed,
                    // and the result goes through FormatStr with 100.
                    GuestReservation.Address = FormatStr(string.Join(" ", AddGuests.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim())), 100);
                    GuestReservation.ContactPhone = (customer.Telephone ?? string.Empty).Trim();
                    GuestReservation.ContactEMail = (customer.Email ?? string.Empty).Trim();
                    GuestReservation.ContactCellPhone = (customer.CellPhone ?? string.Empty).Trim();
                    FillNHDocumentInformation(rese.ChannelReseType, customer, GuestReservation);
                    list.Add(GuestReservation);
                    i++;
                    // The check runs after the add, so extra customers beyond the total are
                    // dropped, and a total of 0 still keeps the first customer.
                    if (list.Count >= numTotalGuests)
                    {
                        break;
                    }
                }
                
                // Padding adds the guests each category still lacks. For example, 3 adults with
                // only 2 customers adds one adult copied from the primary customer.
                if (list.Count < numTotalGuests)
                {
                    while (numAdults < rese.NumAdults + rese.NumAdultsFree) {
                        GuestReservation = new ClientInformationData();
                        // ClientInformationData is a reference type, so the entry filled after Add
                        // is the same object held in the list.
                        list.Add(GuestReservation);
                        FillNHGuestInformation(rese.ChannelReseType, rese.PrimaryCustomer, GuestReservation);
                        // GuestType is set after FillNHGuestInformation, so the category chosen
                        // here wins over anything the fill writes.
                        GuestReservation.GuestType = "1";
                        numAdults++;
                    }

                    while (numChildren < rese.NumChilds + rese.NumChildsFree) {
                        GuestReservation = new ClientInformationData();
                        list.Add(GuestReservation);
                        FillNHGuestInformation(rese.ChannelReseType, rese.PrimaryCustomer, GuestReservation);
                        GuestReservation.GuestType = "2";
                        numChildren++;
                    }

                    while (numBabies < rese.NumBabies) {
                        GuestReservation = new ClientInformationData();
                        list.Add(GuestReservation);
                        FillNHGuestInformation(rese.ChannelReseType, rese.PrimaryCustomer, GuestReservation);
                        GuestReservation.GuestType = "3";
                        numBabies++;
                    }
                }
            }
            else
            {

                GuestReservation = new ClientInformationData();
                GuestReservation.GuestType = "1"; //1    RoomGuestTypes, Adulto
                // Unlike the first branch, this branch reads PrimaryCustomer directly and sets no
                // ContactCellPhone.
                GuestReservation.FirstName = (rese.PrimaryCustomer.GuestName ?? string.Empty).Trim();
                GuestReservation.LastName = (rese.PrimaryCustomer.GuestLastName ?? string.Empty).Trim();
                GuestReservation.Country = !string.IsNullOrEmpty(rese.PrimaryCustomer.NhCountryCode) ? rese.PrimaryCustomer.NhCountryCode.Trim().ToUpper() : string.Empty; ;
                List<String> AddGuests = new List<string>();
                if (!string.IsNullOrEmpty(rese.PrimaryCustomer.Address)) AddGuests.Add(rese.PrimaryCustomer.Address);
                if (!string.IsNullOrEmpty(rese.PrimaryCustomer.Location)) AddGuests.Add(rese.PrimaryCustomer.Location);
                if (!string.IsNullOrEmpty(rese.PrimaryCustomer.PostalCode)) AddGuests.Add(rese.PrimaryCustomer.PostalCode);
                GuestReservation.Address = FormatStr(string.Join(" ", AddGuests.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim())), 100);
                GuestReservation.ContactPhone = !string.IsNullOrEmpty(rese.PrimaryCustomer.Telephone) ? rese.PrimaryCustomer.Telephone.Trim() : string.Empty;
                GuestReservation.ContactEMail = !string.IsNullOrEmpty(rese.PrimaryCustomer.Email) ? rese.PrimaryCustomer.Email.Trim() : string.Empty;
                // Document data is filled last, after the name, country, address and contact
                // fields.
                FillNHDocumentInformation(rese.ChannelReseType, rese.PrimaryCustomer, GuestReservation);
                list.Add(GuestReservation);
            }

            return list;
        }

        /// <summary>
        /// From a list of payment details to a list of SELVOLIN payment cancelations.
        /// </summary>
        protected List<RqPaymentCancelation> PaymentDetailListToPaymentCancelationList(List<RqPaymentDetail> paymentDetailList)
        {
            // A null input yields null, while an empty list yields an empty list.
            List<RqPaymentCancelation> paymentCancelationList = null;

            if (paymentDetailList != null)
            {
                paymentCancelationList = new List<RqPaymentCancelation>();
                foreach (var paymentDetail in paymentDetailList)
                {
                    // Each cancelation carries the detail's Identifier, PaymentReference and
                    // PaymentValue, in the same order as the input.
                    paymentCancelationList.Add(new RqPaymentCancelation
                    {
                        Identifier = paymentDetail.Identifier,
                        PaymentReference = paymentDetail.PaymentReference,
                        PaymentValue = paymentDetail.PaymentValue
                    });
                }
            }

            return paymentCancelationList;
        }        
    }
}
