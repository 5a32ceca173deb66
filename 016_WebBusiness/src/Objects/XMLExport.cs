using System;
using System.Collections.Generic;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Datos a exportar
    /// </summary>
    public class ChannelExport
    {
        /// <summary>
        /// Identificador de la ocurrencia principal de multihotel
        /// </summary>
        public Guid HotelChannelId
        {
            get;
            set;
        }

        /// <summary>
        /// Identificador asignado a la operativa
        /// </summary>
        public string MessageIdentifier
        {
            get;
            set;
        }
        /// <summary>
        /// Nombre del fichero que contiene el mensaje de originación
        /// </summary>
        public string LogFileName
        {
            get;
            set;
        }
        /// <summary>
        /// Fecha en que se cerró el mensaje
        /// </summary>
        public DateTime SubmitDone
        {
            get;
            set;
        }
        /// <summary>
        /// Fecha desde donde aplica el mensaje
        /// </summary>
        public DateTime ApplyDateFrom
        {
            get;
            set;
        }
        /// <summary>
        /// Fecha hasta donde aplica el mensaje
        /// </summary>
        public DateTime ApplyDateTo
        {
            get;
            set;
        }
        /// <summary>
        /// Líneas de las peticiones recibidas del canal a los que corresponden estos datos
        /// </summary>
        public Guid[] RequestLineIds
        {
            get;
            set;
        }
        /// <summary>
        /// Identificadores de las peticiones en el PMS a los que corresponden estos datos
        /// </summary>
        public string[] PMSRequestIdentifiers
        {
            get;
            set;
        }
        /// <summary>
        /// Código de tipo de habitación en el canal
        /// </summary>
        public string ChannelRoomType
        {
            get;
            set;
        }
        /// <summary>
        /// Tipo de habitación en el canal
        /// </summary>
        public string ChannelRoomTypeDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código de tarifa en el canal
        /// </summary>
        public string ChannelRate
        {
            get;
            set;
        }
        /// <summary>
        /// Tarifa en el canal
        /// </summary>
        public string ChannelRateDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Indicación de disponibilidad
        /// </summary>
        public ExportAvailabilityInformation Availability {
            get;
            set;
        }
        /// <summary>
        /// Máxima estancia para fechas de entrada concretas
        /// </summary>
        public ExportLOSInformation ArrivalMaxLOS {
            get;
            set;
        }
        /// <summary>
        /// Mínima estancia para fechas de entrada concretas
        /// </summary>
        public ExportLOSInformation ArrivalMinLOS {
            get;
            set;
        }
        /// <summary>
        /// Máxima estancia para fechas de salida concretas
        /// </summary>
        public ExportLOSInformation DepartureMaxLOS {
            get;
            set;
        }
        /// <summary>
        /// Mínima estancia para fechas de salida concretas
        /// </summary>
        public ExportLOSInformation DepartureMinLOS {
            get;
            set;
        }
        /// <summary>
        /// Máxima estancia
        /// </summary>
        public ExportLOSInformation MaxLOS {
            get;
            set;
        }
        /// <summary>
        /// Mínima estancia
        /// </summary>
        public ExportLOSInformation MinLOS {
            get;
            set;
        }
        /// <summary>
        /// Restricciones de entrada
        /// </summary>
        public ExportRestrictionInformation Arrival
        {
            get;
            set;
        }
        /// <summary>
        /// Restricciones de salida
        /// </summary>
        public ExportRestrictionInformation Departure
        {
            get;
            set;
        }
        /// <summary>
        /// Restricciones master
        /// </summary>
        public ExportRestrictionInformation Master
        {
            get;
            set;
        }
        /// <summary>
        /// Datos de tarifa
        /// </summary>
        public ExportPriceInformation Price
        {
            get;
            set;
        }
        /// <summary>
        /// Estado del mensaje
        /// </summary>
        public EExportMessageState State
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción del error del canal
        /// </summary>
        public string ChannelResponse
        {
            get;
            set;
        }
        /// <summary>
        /// Mensaje XML recibido u originado
        /// </summary>
        public string XMLMessage
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Clase base para datos a exportar al canal
    /// </summary>
    public class ExportDataInformationBase
    {
        public ExportPMSInformation PMSInformation
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Datos de disponibilidad a exportar
    /// </summary>
    public class ExportAvailabilityInformation: ExportDataInformationBase
    {
        /// <summary>
        /// Cantidad de habitaciones disponibles
        /// </summary>
        public int Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Datos de estancia máxima/mínima a exportar
    /// </summary>
    public class ExportLOSInformation: ExportDataInformationBase
    {
        /// <summary>
        /// Estancia máxima/mínima
        /// </summary>
        public int Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Datos de restricción a exportar
    /// </summary>
    public class ExportRestrictionInformation : ExportDataInformationBase
    {
        /// <summary>
        /// Valor
        /// </summary>
        public ERestrictionValue Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Datos de precio
    /// </summary>
    public class ExportPriceInformation: ExportDataInformationBase
    {
        /// <summary>
        /// Datos de precio
        /// </summary>
        public List<PriceInformation> Values
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Precio
    /// </summary>
    public class PriceInformation
    {
        /// <summary>
        /// Tipo de cliente
        /// </summary>
        public EGuestType GuestType
        {
            get;
            set;
        }
        /// <summary>
        /// Edad máxima
        /// </summary>
        public int? MaxAge
        {
            get;
            set;
        }
        /// <summary>
        /// Edad mínima
        /// </summary>
        public int? MinAge
        {
            get;
            set;
        }
        /// <summary>
        /// Contador de ocupantes (de adultos o niños)
        /// </summary>
        public int Count
        {
            get;
            set;
        }
        /// <summary>
        /// Precio antes de impuestos
        /// </summary>
        public decimal? PriceBeforeTax
        {
            get;
            set;
        }
        /// <summary>
        /// Precio después de impuestos
        /// </summary>
        public decimal? PriceAfterTax
        {
            get;
            set;
        }
        /// <summary>
        /// Importe de impuestos/Tasas
        /// </summary>
        public decimal? Tax
        {
            get;
            set;
        }

    }


    /// <summary>
    /// Datos de localización del objeto en el PMS
    /// </summary>
    public class ExportPMSInformation
    {
        /// <summary>
        /// Código PMS del establecimiento
        /// </summary>
        public string PMSEntity
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS del establecimiento
        /// </summary>
        public string PMSEntityDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código PMS del convenio
        /// </summary>
        public string PMSContract
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS del convenio
        /// </summary>
        public string PMSContractDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código PMS de la tarifa
        /// </summary>
        public string PMSRate
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS de la tarifa
        /// </summary>
        public string PMSRateDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código PMS del paquete
        /// </summary>
        public string PMSPackage
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS del paquete
        /// </summary>
        public string PMSPackageDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código PMS del allotment
        /// </summary>
        public string PMSAllotment
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS del allotment
        /// </summary>
        public string PMSAllotmentDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Código PMS de la parrilla
        /// </summary>
        public string PMSVirtualAvailabilityProjection
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS de la parrilla
        /// </summary>
        public string PMSVirtualAvailabilityProjectionDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código PMS del tipo de habitación
        /// </summary>
        public string PMSRoomType
        {
            get;
            set;
        }
        /// <summary>
        /// Descripción PMS del tipo de habitación
        /// </summary>
        public string PMSRoomTypeDescription
        {
            get;
            set;
        }
        /// <summary>
        /// Código PMS de la pensión (regimen), si aplica
        /// </summary>
        public string PMSPension
        {
            get;
            set;
        }
        /// <summary>
        /// Nombre PMS de la pensión (regimen), si aplica
        /// </summary>
        public string PMSPensionName
        {
            get;
            set;
        }
    }
}
