/*
 * Turns one channel booking into NH web-service requests and sends them. The booking is a run of
 * rows in ListRese that starts at index.Key and spans index.Value rooms. The first row's type and
 * its stored NH reservations decide what is built: an individual or group reservation, an
 * individual or group cancellation, or a group change split into cancel, modify and add-room
 * requests. Each request gets deposit payment lists built with GetUpdatePaymentsToSend and
 * GetNHDepositPaymentsList. Errors are recorded through InsertError or on the first row's
 * ErrorCode, and CheckErrors gates each later step. After the reservation calls, rows still
 * lacking an NH code are flagged, and rows that collected invoice payments are sent together in
 * one deposit-invoice request.
 */
using ExternalChannel.DralaTec;
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using WebBusiness;
using DataObjects;
using CommonCulture;
using CommonTraceLog;
using System.Xml.Serialization;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        #region Methods

        /// <summary>
        /// index.Key is the position in ListRese of the booking's first row, and index.Value is the
        /// number of consecutive rows (rooms) in it. The loops at the end therefore read
        /// ListRese[index.Key] through ListRese[index.Key + index.Value - 1].
        /// </summary>
        protected virtual void MakeIndividualReservationsInNH(KeyValuePair<int, int> index)
        {
            // These are the request buckets for the combined web-service call. Only one branch
            // below fills any of them, and it adds at most one element, because the method handles
            // a single booking.
            List<RqIndividualReservation> listIndividualRes = new List<RqIndividualReservation>();
            RqIndividualReservation individualRes = null;
            List<RqGroupReservation> listGroupRes = new List<RqGroupReservation>();
            RqGroupReservation groupRes = null;
            List<RqIndividualCancelation> listIndividualCan = new List<RqIndividualCancelation>();
            RqIndividualCancelation individual = null;
            List<RqGroupCancelation> listGroupCan = new List<RqGroupCancelation>();
            RqGroupCancelation groupCan = null;
            // Non-deferred group changes are kept apart here because they are sent afterwards as
            // up to three separate calls, not through the combined call.
            List<NHReservation> listGroupChanges = new List<NHReservation>();
            NHReservation nhReservation = null;

            // order is incremented only once below. So the only key dicOrderIndex can receive is
            // 1, and it maps back to index.
            int order = 0;
            Dictionary<int, KeyValuePair<int, int>> dicOrderIndex = new Dictionary<int, KeyValuePair<int, int>>();
            ChannelReservationInformation cri = null;
            // criMod points at the row whose room-level payments are being processed. For group
            // requests that is ListRese[index.Key + i], not the first row.
            ChannelReservationInformation criMod = null;
            RqPaymentInformation paymentInformation= null;

            // The first row of the range carries the booking-wide data used throughout: its type,
            // NhOldGroupListReservation, general payments, cancel reason and hotel.
            cri = ListRese[index.Key];

            if (string.IsNullOrEmpty(cri.NhReseCode)) //Si esta informado en SELVOLIN no habra que mirar errores ni hacer llamadas a SELVOLIN
            {
                // If the range is already in error, nothing is built or sent. Control skips to the
                // missing-code loop and the invoice check at the end.
                if (!this.CheckErrors(index))
                {
                    List<ClientInformationData> clientInformationList = null;
                    // Cancellations need neither payment information nor client data, so both stay
                    // null for them.
                    if (cri.ChannelReseType != EReseType.Cancelled)
                    {
                        paymentInformation = this.GetPaymentInformation(this.ListRese[index.Key]);
                        clientInformationList = this.GetReservationClientInformationList(cri);
                    }

                    order++;
                    // New bookings are rebuilt here as complete requests, and so are modifications
                    // whose stored NH reservations match the new room count one-for-one. A
                    // modification whose stored list is null or of a different size falls to the
                    // group-change branch further down. Example: 2 stored rooms with index.Value 2
                    // comes here, while 2 stored with index.Value 3 does not.
                    if (cri.ChannelReseType == EReseType.New || 
                        (cri.ChannelReseType == EReseType.Modified && cri.NhOldGroupListReservation != null && index.Value == cri.NhOldGroupListReservation.Count))
                    {
                        //Se puede hacer individual o colectiva diferida
                        if (index.Value == 1 && _hotel.GroupReferenceIntegration != EGroupReferenceIntegration.AsReservationGroup)
                        {
                            //es reserva simple
                            individualRes = this.GetIndividualReservation(index, clientInformationList);
                            // This path is reached only for one room at a hotel not set to
                            // AsReservationGroup. Otherwise even a single room takes the group
                            // path below.
                            individualRes.PaymentInformation = paymentInformation;

                            // For a modification, the request is addressed to the code and year of
                            // the single stored reservation, at position 0 of
                            // NhOldGroupListReservation.
                            if (cri.ChannelReseType == ExternalChannelsCommon.EReseType.Modified)
                            {
                                individualRes.RoomReservation.ReseCode = cri.NhOldGroupListReservation[0].ReseCode;
                                individualRes.RoomReservation.ReseYear = cri.NhOldGroupListReservation[0].ReseYear;

                                criMod = cri;
                                List<ExternalChannel.Data.ReservationPayment> resPayments = null;
                                List<ExternalChannel.Data.ReservationPayment> resPaymentsGeneral = null;
                                // Room-level payments are looked up by the stored
                                // LogReservationCode, and booking-wide payments by
                                // LogGeneralReservationCode. The other code argument is null in
                                // each call.
                                resPayments = this.GetUpdatePaymentsToSend(criMod.ReservationPayments, null, cri.NhOldGroupListReservation[0].LogReservationCode);
                                resPaymentsGeneral = this.GetUpdatePaymentsToSend(cri.GeneralReservationPayments, cri.NhOldGroupListReservation[0].LogGeneralReservationCode, null);
                                // The two results are merged into one list, so the single room
                                // carries both room and booking-wide deposits. If only the general
                                // result has entries, it becomes the list itself.
                                if (resPaymentsGeneral != null && resPaymentsGeneral.Any())
                                {
                                    if (resPayments != null)
                                        resPayments.AddRange(resPaymentsGeneral);
                                    else
                                        resPayments = resPaymentsGeneral;
                                }

                                // Cancelling a payment that was integrated as an invoice advance
                                // deposit is rejected. The first row gets
                                // UnsupportedModifyInvoiceReservations directly, and no payment
                                // list is attached to the request.
                                if (resPayments != null && resPayments.Any(x => x.PMSPaymentOperationType == EPMSPaymentOperationType.Cancel && x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                {
                                    //ERROR
                                    cri.ErrorCode = ChannelReservationInformation.EError.UnsupportedModifyInvoiceReservations;
                                    cri.ErrorMsg = "Can´t modify reservation with invoice payments";
                                }
                                else if (resPayments != null && resPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                {
                                    // Payments whose integration type isn't None are converted to
                                    // NH deposit details. Those integrated as invoice advance
                                    // deposits are also queued on the row's InvoicePayments for
                                    // the deposit-invoice request sent at the end.
                                    List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPayments);
                                    individualRes.RoomReservation.PaymentList = nhPaymentsList.ToArray();
                                    cri.InvoicePayments.AddRange(resPayments.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                }
                                else
                                {
                                    individualRes.RoomReservation.PaymentList = null; //No info payments
                                }
                            }

                            // The request carries Order 1, and dicOrderIndex maps that order back
                            // to index. CallWS receives this map together with the lists.
                            individualRes.Order = order;
                            dicOrderIndex.Add(order, index);
                            listIndividualRes.Add(individualRes);

                       }
                        //es colectiva diferida
                        else
                        {
                            // This is a deferred group: several rooms, or one room at a hotel that
                            // integrates group references as a reservation group. Order is set
                            // here, before any payments are added.
                            groupRes = this.GetGroupReservation(index, clientInformationList);
                            groupRes.PaymentInformation = paymentInformation;
                            groupRes.Order = order;
                            if (cri.ChannelReseType == ExternalChannelsCommon.EReseType.Modified)
                            {
                                // Each room in the group takes the code and year of the stored
                                // reservation at the same position. Its room-level payments come
                                // from the matching row, ListRese[index.Key + i]. Position i must
                                // exist in NhOldGroupListReservation, whose count the branch
                                // condition ties to index.Value.
                                int i = 0;
                                foreach (RqRoomReservation reseAux in groupRes.RoomsReservationList)
                                {
                                    reseAux.ReseCode = cri.NhOldGroupListReservation[i].ReseCode;
                                    reseAux.ReseYear = cri.NhOldGroupListReservation[i].ReseYear;

                                    criMod = this.ListRese[index.Key + i];
                                    List<ExternalChannel.Data.ReservationPayment> resPayments = null;
                                    resPayments = this.GetUpdatePaymentsToSend(criMod.ReservationPayments, null, cri.NhOldGroupListReservation[i].LogReservationCode);
                                    // Unlike the individual path, the error is raised through
                                    // InsertError for the whole range. break then stops processing
                                    // the remaining rooms, but the general payments below are
                                    // still evaluated.
                                    if (resPayments != null && resPayments.Any(x => x.PMSPaymentOperationType==EPMSPaymentOperationType.Cancel &&  x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                    {
                                        //ERROR
                                        this.InsertError(index, ChannelReservationInformation.EError.UnsupportedModifyInvoiceReservations, "Can´t modify reservation with invoice payments");
                                        break;
                                    }
                                    else if (resPayments != null && resPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                    {
                                        List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPayments);
                                        reseAux.PaymentList = nhPaymentsList.ToArray();
                                        criMod.InvoicePayments.AddRange(resPayments.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                    }
                                    else
                                    {
                                        reseAux.PaymentList = null; //No info payments
                                    }
                                    i++;
                                }

                                //Payments general
                                if (cri.NhOldGroupListReservation != null && cri.NhOldGroupListReservation.Any())
                                {
                                    List<ExternalChannel.Data.ReservationPayment> resPaymentsGeneral = null;
                                    resPaymentsGeneral = this.GetUpdatePaymentsToSend(cri.GeneralReservationPayments, cri.NhOldGroupListReservation[0].LogGeneralReservationCode, null);
                                    if (resPaymentsGeneral != null && resPaymentsGeneral.Any(x => x.PMSPaymentOperationType == EPMSPaymentOperationType.Cancel && x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                    {
                                        //ERROR
                                        this.InsertError(index, ChannelReservationInformation.EError.UnsupportedModifyInvoiceReservations, "Can´t modify reservation with invoice payments");
                                    }
                                    else if (resPaymentsGeneral != null && resPaymentsGeneral.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                    {
                                        List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPaymentsGeneral);
                                        groupRes.PaymentList = nhPaymentsList.ToArray();
                                        cri.InvoicePayments.AddRange(resPaymentsGeneral.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                    }
                                    else
                                    {
                                        groupRes.PaymentList = null; //No info payments
                                    }
                                }
                            }

                            // Order was already set on groupRes above, so only the map entry and
                            // the list addition remain.
                            dicOrderIndex.Add(order, index);
                            listGroupRes.Add(groupRes);
                        }

                    }
                    //Es cancelacion
                    else
                    {
                        // For a cancelled booking, one stored NH reservation gives an individual
                        // cancellation and more than one gives a group cancellation.
                        if (cri.ChannelReseType == EReseType.Cancelled)
                        {
                            if (cri.NhOldGroupListReservation.Count == 1)
                            {
                                individual = new RqIndividualCancelation();
                                // The cancellation targets the stored NHReseCode with the
                                // booking's cancel reason. It joins listIndividualCan before its
                                // payments are filled in. Those still reach the request, because
                                // the list holds the same object.
                                individual.HotelCode = cri.WnhHotel.HotelCode.ToString();
                                individual.ReservationCancelation = this.GetRqReservationCancelation(cri.NhOldGroupListReservation[0].NHReseCode, cri.NhCancelReasonCode);
                                listIndividualCan.Add(individual);

                                //Payments para el individual
                                List<ExternalChannel.Data.ReservationPayment> resPayments = null;
                                List<ExternalChannel.Data.ReservationPayment> resPaymentsGeneral = null;
                                // As in the modify path, room and booking-wide payments are
                                // merged. Here a cancelled invoice deposit raises
                                // UnsupportedCancelInvoiceReservations on the first row instead.
                                resPayments = this.GetUpdatePaymentsToSend(cri.ReservationPayments, null, cri.NhOldGroupListReservation[0].LogReservationCode);
                                resPaymentsGeneral = this.GetUpdatePaymentsToSend(cri.GeneralReservationPayments, cri.NhOldGroupListReservation[0].LogGeneralReservationCode, null);
                                if (resPaymentsGeneral != null && resPaymentsGeneral.Any())
                                {
                                    if (resPayments != null)
                                        resPayments.AddRange(resPaymentsGeneral);
                                    else
                                        resPayments = resPaymentsGeneral;
                                }

                                if (resPayments != null && resPayments.Any(x => x.PMSPaymentOperationType == EPMSPaymentOperationType.Cancel && x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                {
                                    //ERROR
                                    cri.ErrorCode = ChannelReservationInformation.EError.UnsupportedCancelInvoiceReservations;
                                    cri.ErrorMsg = "Can´t cancel reservation with invoice payments";
                                }
                                else if (resPayments != null && resPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                {
                                    // Deposit details are turned into RqPaymentCancelation
                                    // entries, because the cancellation request's PaymentList
                                    // holds that type.
                                    List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPayments);
                                    List<RqPaymentCancelation> rqPaymentCan = this.PaymentDetailListToPaymentCancelationList(nhPaymentsList);
                                    individual.ReservationCancelation.PaymentList = rqPaymentCan.ToArray();
                                    cri.InvoicePayments.AddRange(resPayments.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                }
                                else
                                {
                                    individual.ReservationCancelation.PaymentList = null; //No info payments
                                }

                            }
                            else//cancelacion colectiva
                            {
                                // Each entry of the group cancellation is matched by position i to
                                // NhOldGroupListReservation for its payments.
                                groupCan = GetGroupCancelation(index);

                                int i = 0;
                                foreach (RqReservationCancelation can in groupCan.ReservationCancelationList)
                                {
                                    //Payments
                                    List<ExternalChannel.Data.ReservationPayment> resPayments = null;
                                    // Only the stored LogReservationCode is passed. This path
                                    // attaches payments whose integration type isn't None, but it
                                    // neither checks for cancelled invoice deposits nor queues
                                    // InvoicePayments.
                                    resPayments = this.GetUpdatePaymentsToSend(null, null, cri.NhOldGroupListReservation[i].LogReservationCode);
                                    if (resPayments != null && resPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                    {
                                        List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPayments);
                                        List<RqPaymentCancelation> rqPaymentCan = this.PaymentDetailListToPaymentCancelationList(nhPaymentsList);
                                        can.PaymentList = rqPaymentCan.ToArray();
                                    }
                                    else
                                    {
                                        can.PaymentList = null; //No info payments
                                    }

                                    i++;
                                }


                                //Payments General
                                if (cri.NhOldGroupListReservation != null && cri.NhOldGroupListReservation.Any())
                                {
                                    List<ExternalChannel.Data.ReservationPayment> resPaymentsGeneral = null;
                                    // Booking-wide cancel payments go on the group cancellation
                                    // itself, looked up through the first stored reservation's
                                    // general log code.
                                    resPaymentsGeneral = this.GetUpdatePaymentsToSend(cri.GeneralReservationPayments, cri.NhOldGroupListReservation[0].LogGeneralReservationCode, null);
                                    if (resPaymentsGeneral != null && resPaymentsGeneral.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                    {
                                        List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPaymentsGeneral);
                                        List<RqPaymentCancelation> rqPaymentCan = this.PaymentDetailListToPaymentCancelationList(nhPaymentsList);
                                        groupCan.PaymentList = rqPaymentCan.ToArray();
                                    }
                                    else
                                    {
                                        groupCan.PaymentList = null; //No info payments
                                    }
                                }

                                listGroupCan.Add(groupCan);
                            }
                            

                        }
                        //Cambio en colectiva no diferida
                        else
                        {
                            // remitReseList collects the Modify rooms that were matched to stored
                            // reservations. remitCanList collects surplus new rooms that are to be
                            // added.
                            List<RqRoomReservation> remitReseList = new List<RqRoomReservation>();
                            List<RqRoomReservation> remitCanList = new List<RqRoomReservation>();

                            // The change is split into three requests built from the same index.
                            // Reservation takes added rooms, Modify takes rooms that map onto
                            // stored reservations, and Cancelation takes stored rooms no longer
                            // needed. Reservation and Modify come from two separate
                            // GetGroupReservation calls.
                            nhReservation = new NHReservation(this.GetGroupReservation(index, clientInformationList), this.GetGroupReservation(index, clientInformationList),
                                this.GetGroupCancelation(index), index);

                            //Modificación=0
                            nhReservation.Reservation.Operation = "0";    
                                                  
                            //Primero miro si hay que modificar
                            int i = 0;
                            // The modify loop stops at the shorter of the new room list and the
                            // stored list. Afterwards i equals that count and is reused below to
                            // pick the surplus on either side. Example: 3 stored rooms and 2 new
                            // ones leave i at 2. With a null stored list, countOld is 0 and
                            // nothing is modified.
                            int countOld = (cri.NhOldGroupListReservation != null ) ? cri.NhOldGroupListReservation.Count : 0;
                            while (i < nhReservation.Modify.RoomsReservationList.Length && i < countOld)
                            {
                                nhReservation.Modify.RoomsReservationList[i].ReseCode = cri.NhOldGroupListReservation[i].ReseCode;
                                nhReservation.Modify.RoomsReservationList[i].ReseYear = cri.NhOldGroupListReservation[i].ReseYear;

                                criMod = this.ListRese[index.Key + i];
                                List<ExternalChannel.Data.ReservationPayment> resPayments = null;
                                resPayments = this.GetUpdatePaymentsToSend(criMod.ReservationPayments, null, cri.NhOldGroupListReservation[i].LogReservationCode);
                                // An error here doesn't stop the loop. The room still joins
                                // remitReseList and i still advances.
                                if (resPayments != null && resPayments.Any(x => x.PMSPaymentOperationType == EPMSPaymentOperationType.Cancel && x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                {
                                    //ERROR
                                    this.InsertError(index, ChannelReservationInformation.EError.UnsupportedModifyInvoiceReservations, "Can´t modify reservation with invoice payments");
                                }
                                else if (resPayments != null && resPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                {
                                    List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPayments);
                                    nhReservation.Modify.RoomsReservationList[i].PaymentList = nhPaymentsList.ToArray();
                                    criMod.InvoicePayments.AddRange(resPayments.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                }
                                else
                                {
                                    nhReservation.Modify.RoomsReservationList[i].PaymentList = null; //No info payments
                                }

                                // Only rooms passed through this loop stay in Modify, once it is
                                // trimmed after the add/cancel decision.
                                remitReseList.Add(nhReservation.Modify.RoomsReservationList[i]);
                                i++;
                            }

                            //Payments General
                            if (cri.NhOldGroupListReservation != null && cri.NhOldGroupListReservation.Any())
                            {
                                // Booking-wide payments are attached to Modify, not to
                                // Reservation. A cancelled invoice deposit raises the modify error
                                // through InsertError.
                                List<ExternalChannel.Data.ReservationPayment> resPaymentsGeneral = null;
                                resPaymentsGeneral = this.GetUpdatePaymentsToSend(cri.GeneralReservationPayments, cri.NhOldGroupListReservation[0].LogGeneralReservationCode, null);
                                if (resPaymentsGeneral != null && resPaymentsGeneral.Any(x => x.PMSPaymentOperationType == EPMSPaymentOperationType.Cancel && x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                {
                                    //ERROR
                                    this.InsertError(index, ChannelReservationInformation.EError.UnsupportedModifyInvoiceReservations, "Can´t modify reservation with invoice payments");
                                }
                                else if (resPaymentsGeneral != null && resPaymentsGeneral.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                {
                                    List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPaymentsGeneral);
                                    nhReservation.Modify.PaymentList = nhPaymentsList.ToArray();
                                    cri.InvoicePayments.AddRange(resPaymentsGeneral.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                }
                                else
                                {
                                    nhReservation.Modify.PaymentList = null; //No info payments
                                }
                            }



                            //Miro si hay que añadir habs (Puede ir a reservation o modify)
                            int reservationCount = countOld - nhReservation.Reservation.RoomsReservationList.Length;
                            // reservationCount is stored rooms minus new rooms. Example: 1 stored
                            // and 3 new gives -2, so Modify rooms 1 and 2 move to Reservation as
                            // added rooms and no cancellation is sent. With 3 stored and 2 new,
                            // the count is 1, and the cancellation entries from position 2 on are
                            // kept. Equal counts give 0 and also take the cancel branch.
                            if (reservationCount < 0)
                            {
                                while (i < nhReservation.Modify.RoomsReservationList.Length)
                                {
                                    remitCanList.Add(nhReservation.Modify.RoomsReservationList[i]);
                                    i++;
                                }

                                // Added rooms carry no booking-wide payment list, and the
                                // cancellation request is dropped entirely.
                                nhReservation.Reservation.RoomsReservationList = remitCanList.ToArray();
                                nhReservation.Reservation.PaymentList = null;
                                nhReservation.Cancelation = null;
                            }
                            else //Miro si hay que cancelar habs
                            {
                                // When no room is added, the Reservation request is dropped, and
                                // the cancellation list is cut to its entries from position i on.
                                // That can leave it empty, in which case the cancel call below is
                                // skipped.
                                nhReservation.Reservation = null;
                                List<RqReservationCancelation> remitCancelList = new List<RqReservationCancelation>();
                                while (i < nhReservation.Cancelation.ReservationCancelationList.Length)
                                {
                                    //Payments

                                    List<ExternalChannel.Data.ReservationPayment> resPayments = new List<ExternalChannel.Data.ReservationPayment>();
                                    // An empty list is passed as the first argument, so payments
                                    // come only from the stored LogReservationCode of the old room
                                    // at position i. The cancellation list must therefore be no
                                    // longer than NhOldGroupListReservation.
                                    List<ExternalChannel.Data.ReservationPayment> resPaymentsAux2 = this.GetUpdatePaymentsToSend(resPayments, null, cri.NhOldGroupListReservation[i].LogReservationCode);
                                    if (resPaymentsAux2 != null && resPaymentsAux2.Any(x => x.PMSPaymentOperationType == EPMSPaymentOperationType.Cancel && x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit))
                                    {
                                        //ERROR
                                        this.InsertError(index, ChannelReservationInformation.EError.UnsupportedModifyInvoiceReservations, "Can´t modify reservation with invoice payments");
                                    }
                                    else if (resPaymentsAux2 != null && resPaymentsAux2.Any(x =>  x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
                                    {
                                        List<RqPaymentDetail> nhPaymentsList = this.GetNHDepositPaymentsList(resPaymentsAux2);
                                        List<RqPaymentCancelation> rqPaymentCan = this.PaymentDetailListToPaymentCancelationList(nhPaymentsList);
                                        nhReservation.Cancelation.ReservationCancelationList[i].PaymentList = rqPaymentCan.ToArray();
                                        // Invoice deposits of cancelled rooms are queued on the
                                        // first row, not on the row at position i.
                                        cri.InvoicePayments.AddRange(resPaymentsAux2.Where(x => x.PMSPaymentIntegrationType == EBookingChannelPaymentsIntegrationType.AsInvoiceAdvancedDeposit));
                                    }
                                    else
                                    {
                                        nhReservation.Cancelation.ReservationCancelationList[i].PaymentList = null; //No info payments
                                    }
                                    remitCancelList.Add(nhReservation.Cancelation.ReservationCancelationList[i]);
                                    i++;
                                }
                                nhReservation.Cancelation.ReservationCancelationList = remitCancelList.ToArray();
                            }

                            // Modify is trimmed to the matched rooms, so rooms moved to
                            // Reservation are not also left in Modify.
                            nhReservation.Modify.RoomsReservationList = remitReseList.ToArray();
                            listGroupChanges.Add(nhReservation);
                        }
                    }

                }

                // The combined call sends whichever single request was built above. Group changes
                // are not part of it and are sent in the loop below.
                if (!this.CheckErrors(index) && (listGroupRes.Count > 0 || listIndividualRes.Count > 0 || listGroupCan.Count > 0 || listIndividualCan.Count > 0))
                {
                    this.CallWS(cri, listIndividualRes, listGroupRes, listIndividualCan, listGroupCan, dicOrderIndex);
                }

                if (!this.CheckErrors(index) && listGroupChanges.Count > 0)
                {
                    foreach (NHReservation reservationChanges in listGroupChanges)
                    {
                        // Each group change gets its own order map, with key 1 pointing at the
                        // original range.
                        dicOrderIndex = new Dictionary<int, KeyValuePair<int, int>>();
                        dicOrderIndex.Add(1, reservationChanges.OriginalReservation);

                        //Cancelacion?
                        if (reservationChanges.Cancelation != null && reservationChanges.Cancelation.ReservationCancelationList != null &&
                            reservationChanges.Cancelation.ReservationCancelationList.Length > 0)
                        {
                            // Cancellation is sent first, then modification, then added rooms,
                            // each with a fresh one-element list. After the first two calls
                            // CheckErrors is read again, and continue skips the remaining steps of
                            // that change. So a failed cancellation prevents the modify and add
                            // calls.
                            listGroupCan = new List<RqGroupCancelation>();
                            listGroupCan.Add(reservationChanges.Cancelation);

                            this.CallWS(cri, null, null, null, listGroupCan, dicOrderIndex);

                            if (this.CheckErrors(reservationChanges.OriginalReservation))
                            {
                                continue;
                            }
                        }

                        //Modificación?
                        if (reservationChanges.Modify != null && reservationChanges.Modify.RoomsReservationList != null &&
                            reservationChanges.Modify.RoomsReservationList.Length > 0)
                        {
                            listGroupRes = new List<RqGroupReservation>();
                            listGroupRes.Add(reservationChanges.Modify);

                            this.CallWS(cri, null, listGroupRes, null, null, dicOrderIndex);

                            if (this.CheckErrors(reservationChanges.OriginalReservation))
                            {
                                continue;
                            }
                        }

                        //Reserva?
                        if (reservationChanges.Reservation != null && reservationChanges.Reservation.RoomsReservationList != null &&
                            reservationChanges.Reservation.RoomsReservationList.Length > 0)
                        {
                            listGroupRes = new List<RqGroupReservation>();
                            listGroupRes.Add(reservationChanges.Reservation);

                            // Adding rooms is the last step, so no error check follows it here.
                            this.CallWS(cri, null, listGroupRes, null, null, dicOrderIndex);
                        }
                    }
                }


                // A non-cancelled row that still has no NhReseCode after the calls, and no error
                // yet, is flagged WSResponseNotInformed. This loop also runs when building was
                // skipped because of earlier errors.
                for (int i = index.Key; i < index.Key + index.Value; i++)
                {
                    ChannelReservationInformation criLoop = ListRese[i];
                    if (criLoop.ChannelReseType != EReseType.Cancelled && string.IsNullOrEmpty(criLoop.NhReseCode) && criLoop.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        //Error debido a que el WS no nos ha devuelto código para la reserva
                        CommonTraceLog.GeneralLog.TraceVerbose("WSResponse not informed for: " + criLoop.ChannelReseCode +", " + criLoop.ChannelRoomReseCode);
                        criLoop.ErrorMsg = "WSResponse not informed";
                        criLoop.ErrorCode = ChannelReservationInformation.EError.WSResponseNotInformed;
                    }
                }

                ChannelReservationInformation cim = null;

                // Deposit invoices are requested only when CheckErrors reports no error for the
                // range after all reservation calls.
                if (!this.CheckErrors(index))
                {
                    List<RqGroupDepositInvoice> listGroupDepositInvoice = new List<RqGroupDepositInvoice>();
                    Dictionary<string, ChannelReservationInformation> dicChannInfo = new Dictionary<string, ChannelReservationInformation>();
                    List<RqDepositInvoice> listRqDepositInvoice = new List<RqDepositInvoice>();
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        cim = this.ListRese[i];
                        // Only rows that gathered invoice advance deposits while their payments
                        // were built produce an invoice request. Each such row is keyed by
                        // NhReseCode in dicChannInfo for CallWSInvoice, and Dictionary.Add throws
                        // if two rows share a code.
                        if (cim.InvoicePayments != null && cim.InvoicePayments.Any())
                        {
                            listRqDepositInvoice.Add(this.GetNHInvoiceRequest(cim));
                            dicChannInfo.Add(cim.NhReseCode, cim);
                        }
                    }
                    if (listRqDepositInvoice.Any())
                    {
                        // All invoices of the booking travel in one group request with Order "1"
                        // and the hotel code of the first row. CallWSInvoice receives null as its
                        // first argument.
                        listGroupDepositInvoice.Add(new RqGroupDepositInvoice() { HotelCode = this.ListRese[index.Key].WnhHotel.HotelCode.ToString(), Order = "1", DepositInvoiceList = listRqDepositInvoice.ToArray() });
                        CallWSInvoice(null, listGroupDepositInvoice, dicChannInfo);
                        
                    }
                }
            }
        }
        #endregion
    }

}
