using System.Collections.Generic;
using System.Linq;
using System;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Data {
    /// <summary>
    /// Informacion de pagos, agrupando todo en una clase para añadir futuras mejoras en la visibilidad del pago ampliando atributos
    /// </summary>
    [Serializable]
    public class ReservationPayment {
        
        #region Properties
        public bool MappingInformedByChannel {
            get;
            set;
        }
        /// <summary>
        /// Identificador interno de los pagos.
        /// </summary>
        public Guid IntegrationPaymentIdentifier {
            get;
            set;
        }
        /// <summary>
        /// Identificador del pago por canal
        /// </summary>
        public string ChannelPaymentIdentifier {
            get;
            set;
        }
        /// <summary>
        /// Es la referencia del pago, utilizado por ejemplo para cobros manuales donde la construccion del pago inclue un identificador de este tipo
        /// por limitaciones en la operativa pasada genero este atributo que relaciona con el identificador
        /// </summary>
        public string ChannelPaymentReference {
            get;
            set;
        }
        /// <summary>
        /// Codigo de tipo de pago que maneja el canal (no tiene pq corresponderse con los internos)
        /// </summary>
        public string ChannelPaymentType {
            get;
            set;
        }
        /// <summary>
        /// Informacion adicional del pago dependiendo del canal (efecto colateral de un canal que no puede mandar cardtype a nivel de reserva)
        /// </summary>
        public string ChannelPaymentAdditionalInformation {
            get;
            set;
        }
        /// <summary>
        /// Moneda que informa el canal
        /// </summary>
        public string ChannelCurrency {
            get;
            set;
        }
        /// <summary>
        /// Moneda en la que se realiza el pago en la PMS. Caso multicurrency, ontem pagado en moenda de reserva.
        /// Panorama diferente (fijo), caso ids, si se utiliza en ids existe un mapping de moneda oficial y en caso de conectar a varios hoteles moonedeas locales.
        /// Terceros a diferencia de ids no existe el concepto de moneda oficial y puede llegar una reserva con una moneda, hacer un pago con la moneda del pago y solicitar mas pagos en otras monedas existiendo un
        /// pago reservado y en esta última moneda solicitada.
        /// </summary>
        public string AlmeVoCurrency {
            get;
            set;
        }
        /// <summary>
        /// Codigo de pago en la PMS (no confundir con el tipo)
        /// </summary>
        public string AlmeVoPaymentCode {
            get;
            set;
        }
        /// <summary>
        /// Tipo de cuenta de pago en la PMS, generalmente necesario en algun pago que necesita ser convertido
        /// </summary>
        public EAccountType? AlmeVoAccountType {
            get;
            set;
        }
        /// <summary>
        /// Seccion de pago si lo necesticara la siguiente operativa (generalmente pagos en cuarto)
        /// </summary>
        public string AlmeVoSectionCode {
            get;
            set;
        }
        /// <summary>
        /// Valor de pago
        /// </summary>
        public decimal PaymentValue {
            get;
            set;
        }
        /// <summary>
        /// Type de ´pago, existe un paso intermedio utilizado para la conversion de pagos de canales en objetos genericos que excluye cosas no utilizadas en la PMS
        /// (descripcion o cuenta virtual)
        /// </summary>
        public EPaymentType PaymentType {
            get;
            set;
        }

        public ExternalChannelsCommon.EBookingChannelPaymentsIntegrationType PMSPaymentIntegrationType {
            get;
            set;
        }

        public ExternalChannelsCommon.EPMSPaymentOperationType PMSPaymentOperationType {
            get;
            set;
        }

        /// <summary>
        /// Transaction identifier informado por el canal
        /// </summary>
        public string ChannelTransactionIdentifier {
            get;
            set;
        }

        /// <summary>
        /// Authorization identifier informado por el canal
        /// </summary>
        public string ChannelAuthorizationIdentifier {
            get;
            set;
        }

        public CreditCardInformation CreditCardInformation {
            get;
            set;
        }

        public PaymentInvoiceInformation InvoiceInformation {
            get;
            set;
        }

        /// <summary>
        /// Clona un ReservationPayment
        /// </summary>
        /// <returns></returns>
        public virtual ReservationPayment Clone() {
            // Copies into a fresh instance. Subclasses override Clone to create their own type.
            var result = new ReservationPayment();
            this.CopyData(result);
            return result;
        }

        /// <summary>
        /// Clona un ReservationPayment
        /// </summary>
        public void CopyData(ReservationPayment paymentDestiny) {

            //ShadowCopy para los campos comunes (lo más simple)
            DataUtils.ShadowCopy(paymentDestiny, this);

            //Ahora las cosas complejas, clases
            if (this.CreditCardInformation != null) {
                // Replaced only when the source has a value. If the source is null, the
                // destination keeps whatever it already held.
                paymentDestiny.CreditCardInformation = new CreditCardInformation();
                DataUtils.ShadowCopy(paymentDestiny.CreditCardInformation, this.CreditCardInformation);
            }
            if (this.InvoiceInformation != null) {
                paymentDestiny.InvoiceInformation = new PaymentInvoiceInformation();
                DataUtils.ShadowCopy(paymentDestiny.InvoiceInformation, this.InvoiceInformation);
            }
        }

        /// <summary>
        /// Revisa si el valor del pago que estoy procesando (paydesc) existe en los pagos de la reserva anteriores(salvables tb)
        /// </summary>
        /// <param name="oldPayments"></param>
        /// <returns></returns>
        public LogReservationPayment ExistingPaymentInOldPayments(List<LogReservationPayment> oldPayments) {
            // Returns the first unused old payment that matches, and marks it Used so it cannot
            // match again. This pairs repeated payments one-to-one: three equal new payments match
            // at most three old ones. Returns null when the list is null or nothing matches.
            LogReservationPayment result = null;
            if (oldPayments != null) {
                foreach (var oldPayment in oldPayments.Where(x => x.Used == false)) {
                    // Payment type and value must always match. Reference and identifier are
                    // compared only when this payment has them. An empty reference on this payment
                    // matches any old reference, while a non-empty one must be equal.
                    if (ChannelPaymentType == oldPayment.ChannelPaymentType
                        && PaymentValue == oldPayment.PaymentValue
                        && (string.IsNullOrEmpty(ChannelPaymentReference) || ((!string.IsNullOrEmpty(ChannelPaymentReference)
                                                                            && ChannelPaymentReference == oldPayment.ChannelPaymentReference)))
                        && (string.IsNullOrEmpty(ChannelPaymentIdentifier) || ((!string.IsNullOrEmpty(ChannelPaymentIdentifier)
                                                                            && ChannelPaymentIdentifier == oldPayment.ChannelPaymentIdentifier)))) {
                        oldPayment.Used = true;
                        result = oldPayment;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
