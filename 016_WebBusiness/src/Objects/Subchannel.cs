/*
 * Models a subchannel of a hotel channel and its reservation settings, and loads and saves it.
 * Origin and sub-origin are stored as codes and resolved to ChannelOrigin and ChannelSubOrigin
 * objects after loading: LoadFromHotelChannel does this for a whole channel and GetObject for one
 * key. The name properties fall back to the codes when that lookup found nothing. SaveObject
 * writes the subchannel and then clears its rows in three tables, and CloneChannelRoomTypes copies
 * the channel's room-type rows to it. Supplements, fixed taxes and other services are read through
 * collections created lazily and cached on the SubchannelCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using WebBusiness;
using BririRo;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    public class Subchannel : BaseObject
    {
        public Guid HotelChannelId { get; set; }
        public string ChannelOriginCode { get; set; }
        public string ChannelSubOriginCode { get; set; }
        public string SubchannelCode { get; set; }
        public string SubchannelName { get; set; }
        public ChannelOrigin ChannelOrigin { get; set; }
        public ChannelSubOrigin ChannelSubOrigin { get; set; }
        public IEnumerable ChannelSubOriginList { get; set; }
        public IEnumerable ChannelOriginList { get; set; }
        public IEnumerable PMSSpecialsList { get; set; }
        public IEnumerable PMSServiceSupplementsList { get; set; }
        public IEnumerable PMSFixedTaxesList { get; set; }
        public IEnumerable PMSOtherServicesList { get; set; }
        /// <summary>
        /// Returns the resolved sub-origin's name, or the raw code when ChannelSubOrigin is null.
        /// For example, code "X" with no sub-origin found yields "X".
        /// </summary>
        public string ChannelSubOriginName
        {
            get
            {
                string code = ChannelSubOriginCode;

                if (ChannelSubOrigin != null)
                    code = ChannelSubOrigin.ChanenlSubOriginName;

                return code;
            }
        }
        /// <summary>
        /// Uses the same fallback as ChannelSubOriginName, but with ChannelOrigin and
        /// ChannelOriginCode.
        /// </summary>
        public string ChannelOriginName
        {
            get
            {
                string code = ChannelOriginCode;

                if (ChannelOrigin != null)
                    code = ChannelOrigin.ChannelOriginName;

                return code;
            }
        }
        public EHotelChannelTaxesType ReservationTaxes { get; set; }
        public EHotelChannelTaxesType ReservationFixedTaxes { get; set; }
        public List<string> ReservationSpecificFixedTaxes { get; set; }
        /// <summary>
        /// Defaults to TaxesNotIncluded, unlike the auto-properties around it, which start at their
        /// enum's zero value.
        /// </summary>
        private EHotelChannelTaxesType _reservationOtherServicesInformation = EHotelChannelTaxesType.TaxesNotIncluded;
        public EHotelChannelTaxesType ReservationOtherServices
        {
            get { return _reservationOtherServicesInformation; }
            set { _reservationOtherServicesInformation = value; }
        }
        public List<string> ReservationSpecificOtherServices { get; set; }
        public EHotelChannelTaxesType ReservationTuristicTaxes { get; set; }
        /// <summary>
        /// Starts at None. The field is public, so writing it directly and writing
        /// InvoiceInstruction change the same value.
        /// </summary>
        public EInvoiceInstruction _invoiceInstruction = EInvoiceInstruction.None;
        public EInvoiceInstruction InvoiceInstruction
        {
            get { return _invoiceInstruction; }
            set { _invoiceInstruction = value; }
        }
        /// <summary>
        /// Starts at RESERVATION_HOLDER. The field is public, so writing it directly and writing
        /// EmailIntegrationType change the same value.
        /// </summary>
        public EBookingGuestEmailIntegrationType _emailIntegrationType = EBookingGuestEmailIntegrationType.RESERVATION_HOLDER;
        public EBookingGuestEmailIntegrationType EmailIntegrationType
        {
            get { return _emailIntegrationType; }
            set { _emailIntegrationType = value; }
        }
        public string ReservationDefaultAttentionCode { get; set; }
        public string ReservationDefaultAttentionName { get; set; }
        public List<string> ReservationIncludedSuplements { get; set; }
        /// <summary>
        /// The nullable settings keep null apart from every enum or bool value. The fix-price,
        /// check-price and invalid-action settings each come in three variants: no suffix,
        /// HotelWhenOffShore and OffShoreWhenOffShore.
        /// </summary>
        public EDefaultPriceWhenOffShore? DefaultPriceWhenOffShore { get; set; }
        public EFixPriceType? FixReservationPriceType { get; set; }
        public EFixPriceType? FixPriceHotelWhenOffShore { get; set; }
        public EFixPriceType? FixPriceOffShoreWhenOffShore { get; set; }
        public bool? CheckReservationPrice { get; set; }
        public bool? CheckReservationPriceHotelWhenOffShore { get; set; }
        public bool? CheckReservationPriceOffShoreWhenOffShore { get; set; }
        public EPMSInvalidCheckPriceAction? InvalidCheckPriceAction { get; set; }
        public EPMSInvalidCheckPriceAction? InvalidCheckPriceActionHotelWhenOffShore { get; set; }
        public EPMSInvalidCheckPriceAction? InvalidCheckPriceActionOffShoreWhenOffShore { get; set; }

    }

    public class SubchannelCollection : MainCollection<Subchannel>
    {
        public SubchannelCollection(Context context) : base(context) { }

        /// <summary>
        /// The subchannel row is saved through the base first. Then every row whose ECHS_ID equals
        /// its Id is deleted from TWNH_SCSP, TWNH_ECFT and TWNH_ECRS. Nothing here writes those
        /// rows back, so rows that should stay there must be written after this call.
        /// </summary>
        public override void SaveObject(Subchannel obj)
        {
            base.SaveObject(obj);

            string cmdText = null;
            ParameterCollection pars = null;

            cmdText = "delete from  TWNH_SCSP  WHERE ECHS_ID = :ECHS_ID " + " ";
            pars = ParameterCollection.Set("ECHS_ID", obj.Id);
            Context.Session.ExecuteCommand(cmdText, pars);

            cmdText = "delete from  TWNH_ECFT  WHERE ECHS_ID = :ECHS_ID " + " ";
            Context.Session.ExecuteCommand(cmdText, ParameterCollection.Set("ECHS_ID", obj.Id));

            cmdText = "delete from  TWNH_ECRS  WHERE ECHS_ID = :ECHS_ID " + " ";
            Context.Session.ExecuteCommand(cmdText, ParameterCollection.Set("ECHS_ID", obj.Id));
        }

        /// <summary>
        /// Copies the hotel channel's channel-level room-type rows (echs_id null) into twnh_ecrtp
        /// for this subchannel. Each copy gets a new sys_guid() key, echs_id set to the
        /// subchannel's Id and ECRTP_EXPO set to '0'. A row is skipped when the subchannel already
        /// has one with the same echn_ecrt and echn_ecrp, so repeating the call adds only missing
        /// pairs. For example, with channel pairs (A,1) and (A,2) and an existing (A,1) copy, only
        /// (A,2) is inserted.
        /// </summary>
        public void CloneChannelRoomTypes(Subchannel subchannel)
        {
            string commandText = @"insert into twnh_ecrtp 
   (ECRTP_ID, ECHH_ID, ECHS_ID, 
    ECHN_ECRT, ECHN_ECRP, NEWH_OPER, 
    NEWH_RATE, NEWH_ROTY, NEWH_MOPE, 
    NEWH_OPNA, NEWH_RANA, NEWH_RONA, 
    NEWH_ALLO, NEWH_ALNA, NEWH_PACK,
    NEWH_PKNA, ECHN_RTNA, ECHN_RPNA,
    ECRTP_EXPO, NEWH_ENTI, NEWH_ENNA, 
    ECHN_ECMP, ECHN_MPNA, ECRTP_DEFA,
    ECHN_RPTY, ECHN_MINA, ECHN_MINC,
    ECHN_MAXA, ECHN_MAXC, ECHN_EXTA,
    ECHN_EXTC, 
    ECRTP_RESE, ECRTP_EXRE, ECRTP_PRIC, ECRTP_AVAIL,   
    RESE_TAX, 
    RESE_FTAX, RESE_TTAX, RESE_OSRV, NEWH_AGEN,
    NEWH_AGNA, RESE_SUPL, NEWH_DIVI, NEWH_DINA)  
select sys_guid(), :echh_id, :echs_id, ecrtp_ch.echn_ecrt, 
 ecrtp_ch.echn_ecrp, ecrtp_ch.newh_oper, ecrtp_ch.newh_rate, ECRTP_CH.NEWH_ROTY, 
 ecrtp_ch.newh_mope, ecrtp_ch.newh_opna, ECRTP_CH.NEWH_RANA, ecrtp_ch.newh_rona, 
 ecrtp_ch.newh_allo, ecrtp_ch.newh_alna, ecrtp_ch.newh_pack,  ecrtp_ch.newh_pkna, 
 ecrtp_ch.echn_rtna, ecrtp_ch.echn_rpna, '0', ecrtp_ch.newh_enti, ecrtp_ch.newh_enna, 
 ecrtp_ch.echn_ecmp, ecrtp_ch.echn_mpna, ecrtp_ch.ecrtp_defa, ecrtp_ch.echn_rpty, 
 ecrtp_ch.echn_mina, ecrtp_ch.echn_minc, ecrtp_ch.echn_maxa, ecrtp_ch.echn_maxc, 
 ecrtp_ch.echn_exta, ecrtp_ch.echn_extc, 
 ecrtp_ch.ecrtp_rese, ecrtp_ch.ecrtp_exre, ecrtp_ch.ecrtp_pric, ecrtp_ch.ecrtp_avail,  
 ecrtp_ch.rese_tax, 
 ecrtp_ch.rese_ftax, 
 ecrtp_ch.rese_ttax, ecrtp_ch.rese_osrv, ecrtp_ch.newh_agen, ecrtp_ch.newh_agna, 
 ecrtp_ch.rese_supl, ecrtp_ch.newh_divi, ecrtp_ch.newh_dina
    from twnh_ecrtp ecrtp_ch
 where ecrtp_ch.echh_id = :echh_id and 
 ecrtp_ch.echs_id is null and 
 not exists (
    select 1 from twnh_ecrtp ecrtp_sh where 
    ECRTP_SH.ECHS_ID =:echs_id and ecrtp_ch.echh_id = ecrtp_sh.echh_id 
    and ecrtp_ch.echn_ecrt = ecrtp_sh.echn_ecrt and 
    ecrtp_ch.echn_ecrp = ecrtp_sh.echn_ecrp 
    ) ";

            // Each bind name appears twice in the statement but is set once. The ids are passed as
            // byte arrays from Guid.ToByteArray, unlike the Guid values passed in SaveObject.
            Session.ExecuteCommand(commandText,
                ParameterCollection.Set("echh_id", subchannel.HotelChannelId.ToByteArray()).
                                Add("echs_id", subchannel.Id.ToByteArray()));

        }

        /// <summary>
        /// Loads the channel's subchannels, then resolves each one's origin and sub-origin. The
        /// HotelChannel is read once, on the first matching item, because its ChannelType is the
        /// ECHN_CODE used in every origin lookup.
        /// </summary>
        public void LoadFromHotelChannel(Guid hotelChannelId)
        {
            LoadByProperty("HotelChannelId", hotelChannelId);

            HotelChannel hchannel = null;

            foreach (var item in this)
            {
                // Only items with this HotelChannelId are resolved; any other items in the
                // collection are left untouched.
                if (item.HotelChannelId == hotelChannelId)
                {
                    if (hchannel == null) hchannel = Session.Get<HotelChannel>(item.HotelChannelId);

                    if (!string.IsNullOrEmpty(item.ChannelOriginCode))
                    {
                        // Takes the first origin row for the channel type and code, or null when
                        // none matches. An empty code leaves ChannelOrigin as it was.
                        item.ChannelOrigin = Session.Browse<ChannelOrigin>("SELECT * FROM TWNH_CORI WHERE ECHN_CODE = :ECHN_CODE " +
                            "and CORI_CODE = :CORI_CODE ",
                            ParameterCollection.Set("ECHN_CODE", (int)hchannel.ChannelType)
                            .Add("CORI_CODE", item.ChannelOriginCode)).FirstOrDefault();
                    }

                    // Sub-origins are looked up under the resolved origin's Id, so a missing
                    // origin skips this step. A sub-origin that is found gets its ChannelOrigin
                    // set to the same origin object.
                    if (!string.IsNullOrEmpty(item.ChannelSubOriginCode) && item.ChannelOrigin != null)
                    {
                        item.ChannelSubOrigin = Session.Browse<ChannelSubOrigin>("SELECT * FROM TWNH_SCHN WHERE CORI_PK = :CORI_PK " +
                            "and SCHN_CODE = :SCHN_CODE ",
                            ParameterCollection.Set("CORI_PK", item.ChannelOrigin.Id)
                            .Add("SCHN_CODE", item.ChannelSubOriginCode)).FirstOrDefault();
                        if (item.ChannelSubOrigin != null)
                        {
                            item.ChannelSubOrigin.ChannelOrigin = item.ChannelOrigin;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves origin and sub-origin the same way as LoadFromHotelChannel, but for one object
        /// read straight from the Session. The HotelChannel is read even when there is no origin
        /// code.
        /// </summary>
        public override Subchannel GetObject(Guid key)
        {
            Subchannel subchannel = (Subchannel)Session.GetObject(typeof(Subchannel), key);

            HotelChannel hotelchannel = Session.Get<HotelChannel>(subchannel.HotelChannelId);

            if (!string.IsNullOrEmpty(subchannel.ChannelOriginCode))
            {
                subchannel.ChannelOrigin = Session.Browse<ChannelOrigin>("SELECT * FROM TWNH_CORI WHERE ECHN_CODE = :ECHN_CODE " +
                    "and CORI_CODE = :CORI_CODE ",
                    ParameterCollection.Set("ECHN_CODE", (int)hotelchannel.ChannelType)
                    .Add("CORI_CODE", subchannel.ChannelOriginCode)).FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(subchannel.ChannelSubOriginCode) && subchannel.ChannelOrigin != null)
            {
                subchannel.ChannelSubOrigin = Session.Browse<ChannelSubOrigin>("SELECT * FROM TWNH_SCHN WHERE CORI_PK = :CORI_PK " +
                    "and SCHN_CODE = :SCHN_CODE ",
                    ParameterCollection.Set("CORI_PK", subchannel.ChannelOrigin.Id)
                    .Add("SCHN_CODE", subchannel.ChannelSubOriginCode)).FirstOrDefault();
                if (subchannel.ChannelSubOrigin != null) subchannel.ChannelSubOrigin.ChannelOrigin = subchannel.ChannelOrigin;
            }

            return subchannel;
        }

        private SubChannelReservationSupplementCollection _subchannelReservationSupplements;
        /// <summary>
        /// Loads into the single cached collection, which serves every subchannel id passed in, and
        /// returns its contents as an array, or null when it is empty.
        /// </summary>
        public SubChannelReservationSupplement[] GetSubChannelReservationSupplements(Guid subchannelId)
        {
            SubChannelReservationSupplements.LoadFromSubChannel(subchannelId);
            return SubChannelReservationSupplements.Count > 0 ? SubChannelReservationSupplements.ToArray() : null;
        }
        /// <summary>
        /// Created on first read, and the same instance is returned afterwards. The New... method
        /// instead builds a fresh, uncached collection on this collection's Session.
        /// </summary>
        public SubChannelReservationSupplementCollection SubChannelReservationSupplements
        {
            get { return _subchannelReservationSupplements ?? (_subchannelReservationSupplements = NewSubChannelReservationSupplementCollection()); }
        }
        public SubChannelReservationSupplementCollection NewSubChannelReservationSupplementCollection()
        {
            return new SubChannelReservationSupplementCollection(Session);
        }

        private SubChannelReservationSpecificFixedTaxCollection _subChannelReservationSpecificFixedTaxes;
        /// <summary>
        /// Follows the same pattern as the supplements: the cached fixed-tax collection is loaded
        /// for the id and returned as an array, or null when empty.
        /// </summary>
        public ReservationSpecificFixedTax[] GetSubChannelReservationSpecificFixedTaxes(Guid subchannelId)
        {
            SubChannelReservationSpecificFixedTaxes.LoadFromSubChannel(subchannelId);
            return SubChannelReservationSpecificFixedTaxes.Count > 0 ? SubChannelReservationSpecificFixedTaxes.ToArray() : null;
        }
        public SubChannelReservationSpecificFixedTaxCollection SubChannelReservationSpecificFixedTaxes
        {
            get { return _subChannelReservationSpecificFixedTaxes ?? (_subChannelReservationSpecificFixedTaxes = NewSubChannelReservationSpecificFixedTaxCollection()); }
        }
        public SubChannelReservationSpecificFixedTaxCollection NewSubChannelReservationSpecificFixedTaxCollection()
        {
            return new SubChannelReservationSpecificFixedTaxCollection(Session);
        }

        private SubChannelReservationSpecificOtherServiceCollection _subChannelReservationSpecificOtherServices;
        /// <summary>
        /// Follows the same load-then-array-or-null pattern, using the cached other-services
        /// collection.
        /// </summary>
        public ReservationSpecificOtherService[] GetSubChannelReservationSpecificOtherServices(Guid subchannelId)
        {
            SubChannelReservationSpecificOtherServices.LoadFromSubChannel(subchannelId);
            return SubChannelReservationSpecificOtherServices.Count > 0 ? SubChannelReservationSpecificOtherServices.ToArray() : null;
        }
        public SubChannelReservationSpecificOtherServiceCollection SubChannelReservationSpecificOtherServices
        {
            get { return _subChannelReservationSpecificOtherServices ?? (_subChannelReservationSpecificOtherServices = NewSubChannelReservationSpecificOtherServicesCollection()); }
        }
        public SubChannelReservationSpecificOtherServiceCollection NewSubChannelReservationSpecificOtherServicesCollection()
        {
            return new SubChannelReservationSpecificOtherServiceCollection(Session);
        }
    }
}
