#region Using Directives

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

#endregion

namespace ExternalChannel.DralaTec
{
    [GeneratedCode("System.Xml", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code"), Serializable, XmlType(Namespace="http://www.AlmeVo.com/")]
    [XmlInclude(typeof(ResponseManageChangeReservations))]
    [XmlInclude(typeof(ResponseManageReservationCheckIns))]
    [XmlInclude(typeof(ResponseGenerateReservationPendingMovements))]
    [XmlInclude(typeof(ResponseReservationPendingMovements))]
    [XmlInclude(typeof(ResponseValidateCheckIn))]
    [XmlInclude(typeof(ResponseValidateCheckOut))]
    [XmlInclude(typeof(ResponseRegisterGuests))]
    [XmlInclude(typeof(CompleteGroupInformation))]
    [XmlInclude(typeof(Groups))]
    [XmlInclude(typeof(Hotels))]
    [XmlInclude(typeof(CompleteUserInformation))]
    [XmlInclude(typeof(Users))]
    [XmlInclude(typeof(ResponseClients))]
    [XmlInclude(typeof(ResponseCharge))]
    [XmlInclude(typeof(ResponseManageDepositInvoices))]
    [XmlInclude(typeof(ResponseManageMovementInvoices))]
    [XmlInclude(typeof(ResponseManageMovements))]
    [XmlInclude(typeof(ResponseManageCheckOuts))]
    [XmlInclude(typeof(ResponseManageNoShows))]
    [XmlInclude(typeof(ResponseManageOverbookings))]
    [XmlInclude(typeof(ResponseOccupationPercent))]
    [XmlInclude(typeof(ResponseManageAssignRooms))]
    [XmlInclude(typeof(ResponseReservation))]
    [XmlInclude(typeof(ResponseCancelation))]
    [XmlInclude(typeof(ResponseManageReservation))]
    [XmlInclude(typeof(VersionInformation))]
    [XmlInclude(typeof(WSResponseServer))]
    [XmlInclude(typeof(ResponseFindEntities))]
    [XmlInclude(typeof(ReservationDefaults))]
    [XmlInclude(typeof(PropertyManagementTypes))]
    [XmlInclude(typeof(ResponseHotelsCompleteData))]
    [XmlInclude(typeof(RoomsTypes))]
    [XmlInclude(typeof(ResponseFindMovements))]
    [XmlInclude(typeof(ResponseFindRooms))]
    [XmlInclude(typeof(ResponseFindClients))]
    [XmlInclude(typeof(ResponseFindReservation))]
    [XmlInclude(typeof(RoomsAvailability))]
    [XmlInclude(typeof(ResponseVersions))]
    public class WSResponseBase
    {
        #region Public Properties

        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string InternalMessage { get; set; }
        public int Time { get; set; }

        #endregion
    }

    [GeneratedCode("System.Xml", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code"), Serializable, XmlType(Namespace="http://www.AlmeVo.com/")]
    public class ResponseVersions : WSResponseServer
    {
        #region Public Properties
        public string WSSeverVersion { get; set; }
        public string WSClientCompatibilityVersion { get; set; }
        [XmlArrayItemAttribute("HotelVersion")]
        public VersionInformation[] HotelsSuccesfully { get; set; }
        #endregion

    }


    [GeneratedCode("System.Xml", "4.7.3056.0"), DebuggerStepThrough, DesignerCategory("code"), Serializable, XmlType(Namespace="http://www.AlmeVo.com/")]
    public class VersionInformation : WSResponseBase
    {

        #region Public Properties
        public string HotelCode { get; set; }
        public string HotelName { get; set; }
        public string GroupName { get; set; }
        public string AlmeVoVersion { get; set; }
        public string WSClientVersion { get; set; }
        public string AlmeVoCompatibilityVersion { get; set; }
        public string AlmeVoDllVersion { get; set; }

        #endregion
    }
}
