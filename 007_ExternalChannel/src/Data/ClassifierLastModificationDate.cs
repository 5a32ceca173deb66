/*
 * Records when one classifier type was last modified for a hotel-channel relation, under its own
 * ID. It is a plain holder: four settable properties filled by a single constructor that copies
 * each argument without checks.
 */
using System;

namespace ExternalChannel.Data
{
    public class ClassifierLastModificationDate
    {
        #region PROPERTIES

        public Guid ID
        {
            get;
            set;
        }

        public Guid HotelChannelRelationCode
        {
            get;
            set;
        }

        public EClassifiersType TypeOfClassifier
        {
            get;
            set;
        }

        public DateTime LastModifiedDate
        {
            get;
            set;
        }

        #endregion

        #region CONSTRUCTORS

        public ClassifierLastModificationDate(Guid id, Guid hotelChannelRelationCode, EClassifiersType typeOfClassifier, DateTime lastModifiedDate)
        {
            ID = id;
            HotelChannelRelationCode = hotelChannelRelationCode;
            TypeOfClassifier = typeOfClassifier;
            LastModifiedDate = lastModifiedDate;
        }
        #endregion
    }
}
