/*
 * Models a request to export classifiers for one hotel, together with its detail rows.
 * ClassifierExportRequest carries the request identity, hotel, timestamps and status. It keeps the
 * details in a dictionary keyed by Guid whose lists hold ClassifierExportDetail items, and
 * ClassifiersDetail reads classifier types back out of that dictionary. The constructor sets only
 * the header fields, so the details and the ExportData flag must be filled afterwards through
 * their setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannelsCommon;
using WebBusiness.Objects;

namespace ExternalChannel.Data
{
    public class ClassifierExportRequest
    {
        #region MEMBERS

        /// <summary>
        /// Defaults to false, and the constructor never touches it, so the flag stays false until a
        /// caller sets ExportData.
        /// </summary>
        private bool _exportData = false;
        /// <summary>
        /// Starts as an empty dictionary and can only be replaced by a non-null value through the
        /// ExportDetails setter, so it is never null when read.
        /// </summary>
        private Dictionary<Guid, List<ClassifierExportDetail>> _exportDetail = new Dictionary<Guid, List<ClassifierExportDetail>>();

        #endregion

        #region PROPERTIES

        public Guid ClassifierExportRequestCode
        {
            get;
            set;
        }

        public String PMSRequestId
        {
            get;
            set;
        }

        public Boolean ExportData
        {
            get { return _exportData; }
            set { _exportData = value; }
        }

        public Guid HotelId
        {
            get;
            set;
        }

        public EHotelType HotelType
        {
            get;
            set;
        }

        public DateTime PMSRequestDate
        {
            get;
            set;
        }

        public DateTime? RequestDone
        {
            get;
            set;
        }

        public DateTime? RequestDoing
        {
            get;
            set;
        }

        public EExportRequestStatus RequestStatus
        {
            get;
            set;
        }

        public Dictionary<Guid, List<ClassifierExportDetail>> ExportDetails
        {
            get { return _exportDetail; }
            // Assigning null is silently ignored and keeps the current dictionary; it does not
            // clear it.
            set { if (value != null) _exportDetail = value; }
        }

        /// <summary>
        /// Reads only the list that Dictionary.Values enumerates first and maps each detail to its
        /// Type, keeping list order and duplicates. It returns null, not an empty array, when the
        /// dictionary is empty or that first list is null or empty. Example: a first list with
        /// details of RoomTypes, Currencies and RoomTypes gives [RoomTypes, Currencies, RoomTypes],
        /// whatever the other lists hold.
        /// </summary>
        public EClassifiersType[] ClassifiersDetail
        {
            get
            {
                EClassifiersType[] classifiersType = null;
                List<EClassifiersType> classifiersTypeList = new List<EClassifiersType>();
                List<ClassifierExportDetail> classifierExportDetail = _exportDetail.Values.FirstOrDefault();
                if (classifierExportDetail != null && classifierExportDetail.Count > 0)
                {
                    foreach (ClassifierExportDetail item in classifierExportDetail)
                    {
                        classifiersTypeList.Add(item.Type);
                    }
                    classifiersType = classifiersTypeList.ToArray();
                }
                return classifiersType;
            }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// ExportData keeps its false default and ExportDetails stays an empty dictionary; both are
        /// set separately after construction.
        /// </summary>
        public ClassifierExportRequest(Guid classifierExportRequestCode, Guid hotelId, EHotelType hotelType, DateTime pmsRequestDate, DateTime? requestDone, DateTime? requestDoing, EExportRequestStatus requestStatus, string pmsRequestId)
        {
            ClassifierExportRequestCode = classifierExportRequestCode;
            HotelId = hotelId;
            PMSRequestDate = pmsRequestDate;
            RequestDone = requestDone;
            RequestDoing = requestDoing;
            RequestStatus = requestStatus;
            HotelType = hotelType;
            PMSRequestId = pmsRequestId;
        }

        #endregion
    }

    /// <summary>
    /// One detail row of an export request, linking a request code and a hotel-channel relation to
    /// a single classifier type with its own status.
    /// </summary>
    public class ClassifierExportDetail
    {
        #region PROPERTIES

        public Guid ClassifierDetailCode
        {
            get;
            set;
        }

        public Guid ClassifierExportRequestCode
        {
            get;
            set;
        }

        public Guid HotelChannelRelationCode
        {
            get;
            set;
        }

        public EExportRequestStatus RequestStatus
        {
            get;
            set;
        }

        public EClassifiersType Type
        {
            get;
            set;
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Parameter order puts type before requestStatus, unlike the property order; each value is
        /// stored as given.
        /// </summary>
        public ClassifierExportDetail(Guid classifierDetailCode, Guid classifierExportRequestCode, Guid hotelChannelRelationCode, EClassifiersType type, EExportRequestStatus requestStatus)
        {

            ClassifierDetailCode = classifierDetailCode;
            ClassifierExportRequestCode = classifierExportRequestCode;
            HotelChannelRelationCode = hotelChannelRelationCode;
            Type = type;
            RequestStatus = requestStatus;
        }

        #endregion
    }
}
