/*
 * Decides which classifier types may be exported for a hotel, from its channel type and hotel
 * type. ClassifiersExportHotel is built either from a hotel code, looked up through
 * Hotel.GetByCode, or from a HotelChannel. GetClassifiersListByChannelType uses those two values
 * to pick one of the nested filter classes and passes the requested types to its
 * GetClassifiersList. Each filter either removes disallowed types from a non-empty request or,
 * when the request is null or empty, returns its own default list. Cloud and HTML5 hotel types
 * have their own subclasses, several of which simply inherit a parent's rules.
 */
using System.Collections.Generic;
using System.Linq;
using ExternalChannelsCommon;
using WebBusiness.Objects;

namespace ExternalChannel.Data
{
    public class ClassifiersExportHotel
    {
        #region MEMBERS
        /// <summary>
        /// Only one of these two fields is set, depending on which constructor ran; the other stays
        /// null.
        /// </summary>
        private Hotel _hotel;
        private HotelChannel _hotelChannel;
        #endregion

        #region PROPERTIES
        public Hotel Hotel { get { return _hotel; } }
        public HotelChannel HotelChannel { get { return _hotelChannel; } }
        #endregion

        /// <summary>
        /// Looks the hotel up by code and leaves _hotelChannel null.
        /// GetClassifiersListByChannelType then takes the hotel type from this Hotel and needs an
        /// explicit channelType argument.
        /// </summary>
        public ClassifiersExportHotel(string hotelCode)
        {
            _hotel = Hotel.GetByCode(hotelCode);
        }

        /// <summary>
        /// Stores the channel, from which both channel type and hotel type are later read; any
        /// channelType argument passed afterwards is overwritten by it.
        /// </summary>
        public ClassifiersExportHotel(HotelChannel hotelChannel)
        {
            _hotelChannel = hotelChannel;
        }

        /// <summary>
        /// A HotelChannel, when present, overrides the channelType argument. Without one,
        /// channelType must have a value, because reading .Value on a null nullable throws
        /// InvalidOperationException.
        /// </summary>
        public virtual EClassifiersType[] GetClassifiersListByChannelType(EClassifiersType[] classifiers, EChannelType? channelType = null)
        {
            if (HotelChannel != null) channelType = HotelChannel.ChannelType;
            else channelType = channelType.Value;

            EHotelType hotelType;
            if (HotelChannel != null) hotelType = HotelChannel.HotelType;
            else hotelType = Hotel.HotelType;

            // Starts from the base filter and swaps in its Cloud or HTML5 variant by hotel type;
            // any other hotel type keeps the base filter. Example: an HTML5-type hotel on a
            // channel type with no family below gets the HTML5 base filter, which behaves exactly
            // like the Cloud one.
            ClassifiersExportByTypeBase objToCls = new ClassifiersExportByTypeBase();
            if (hotelType == EHotelType.AlmeVoCloudPMS) objToCls = new ClassifiersExportByTypeBaseCloud();
            else if (hotelType == EHotelType.AlmeVoHTML5) objToCls = new ClassifiersExportByTypeBaseHTML5();

            // For each of the three channel families matched here, the choice above is discarded
            // and replaced by that family's filter, refined again by hotel type. Channel types not
            // matched keep the base-family choice. In two of these families the Cloud and HTML5
            // variants return an empty array whatever is requested.
            if (channelType == EChannelType.EGDSInatel || channelType == EChannelType.EGDS)
            {
                objToCls = new ClassifiersExportByTypeEGDS();
                if (hotelType == EHotelType.AlmeVoCloudPMS) objToCls = new ClassifiersExportByTypeEGDSCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5) objToCls = new ClassifiersExportByTypeEGDSHTML5();
            }
            else if (channelType == EChannelType.Iberostar)
            {
                objToCls = new ClassifiersExportByTypeIberostar();
                if (hotelType == EHotelType.AlmeVoCloudPMS) objToCls = new ClassifiersExportByTypeIberostarCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5) objToCls = new ClassifiersExportByTypeIberostarHTML5();
            }
            else if (channelType == EChannelType.SynxisHTNG)
            {
                objToCls = new ClassifiersExportByTypeSynxisHTNG();
                if (hotelType == EHotelType.AlmeVoCloudPMS) objToCls = new ClassifiersExportByTypeSynxisHTNGCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5) objToCls = new ClassifiersExportByTypeSynxisHTNGHTML5();
            }
            // Every filter builds a new list, so the caller's classifiers array is read but never
            // modified.
            return objToCls.GetClassifiersList(classifiers);
        }

        #region CLASSES CLASSIFIERS EXPORT BY TYPE

        /// <summary>
        /// Default filter: an explicit request keeps every type except ServiceSupplements, and a
        /// null or empty request gets a fixed list of 18 types.
        /// </summary>
        public class ClassifiersExportByTypeBase
        {
            public virtual EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();
                // Null and a zero-length array are treated alike. Order and duplicates of the
                // request are kept. Example: [RoomTypes, ServiceSupplements, RoomTypes] gives
                // [RoomTypes, RoomTypes].
                if (classifiers != null && classifiers.Length > 0)
                {
                    foreach (EClassifiersType item in classifiers)
                    {
                        //Classifiers types not allowed
                        if (item == EClassifiersType.ServiceSupplements)
                        { continue; }

                        objClassifiersAllowed.Add(item);
                    }
                }
                else
                {
                    // The default list also leaves out ServiceSupplements, so it is consistent
                    // with the filter above.
                    objClassifiersAllowed.Add(EClassifiersType.Entities);
                    objClassifiersAllowed.Add(EClassifiersType.RoomTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Segments);
                    objClassifiersAllowed.Add(EClassifiersType.Origins);
                    objClassifiersAllowed.Add(EClassifiersType.Sections);
                    objClassifiersAllowed.Add(EClassifiersType.Currencies);
                    objClassifiersAllowed.Add(EClassifiersType.CreditCardType);
                    objClassifiersAllowed.Add(EClassifiersType.Guaranties);
                    objClassifiersAllowed.Add(EClassifiersType.GuestTitles);
                    objClassifiersAllowed.Add(EClassifiersType.PriceRates);
                    objClassifiersAllowed.Add(EClassifiersType.SpecialRequests);
                    objClassifiersAllowed.Add(EClassifiersType.Allotments);
                    objClassifiersAllowed.Add(EClassifiersType.Packages);
                    objClassifiersAllowed.Add(EClassifiersType.PaymentsTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Attentions);
                    objClassifiersAllowed.Add(EClassifiersType.VirtualAvailabilityProjections);
                    objClassifiersAllowed.Add(EClassifiersType.FixedTaxes);
                    objClassifiersAllowed.Add(EClassifiersType.ReservationGeneralServices);
                }

                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Cloud variant of the default filter. It drops Packages instead of ServiceSupplements,
        /// and its default list of 15 types adds ServiceSupplements while leaving out Packages,
        /// VirtualAvailabilityProjections, FixedTaxes and ReservationGeneralServices.
        /// </summary>
        public class ClassifiersExportByTypeBaseCloud : ClassifiersExportByTypeBase
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();
                // Only Packages is removed from an explicit request, so types missing from the
                // default list, such as FixedTaxes, still pass when asked for.
                if (classifiers != null && classifiers.Length > 0)
                {
                    foreach (EClassifiersType item in classifiers)
                    {
                        //Classifiers types not allowed
                        if (item == EClassifiersType.Packages)
                        { continue; }

                        objClassifiersAllowed.Add(item);
                    }
                }
                else
                {
                    objClassifiersAllowed.Add(EClassifiersType.Entities);
                    objClassifiersAllowed.Add(EClassifiersType.RoomTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Segments);
                    objClassifiersAllowed.Add(EClassifiersType.Origins);
                    objClassifiersAllowed.Add(EClassifiersType.Sections);
                    objClassifiersAllowed.Add(EClassifiersType.Currencies);
                    objClassifiersAllowed.Add(EClassifiersType.CreditCardType);
                    objClassifiersAllowed.Add(EClassifiersType.Guaranties);
                    objClassifiersAllowed.Add(EClassifiersType.GuestTitles);
                    objClassifiersAllowed.Add(EClassifiersType.PriceRates);
                    objClassifiersAllowed.Add(EClassifiersType.SpecialRequests);
                    objClassifiersAllowed.Add(EClassifiersType.Allotments);
                    objClassifiersAllowed.Add(EClassifiersType.PaymentsTypes);
                    objClassifiersAllowed.Add(EClassifiersType.ServiceSupplements);
                    objClassifiersAllowed.Add(EClassifiersType.Attentions);
                }
                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Adds nothing, so HTML5-type hotels that fall to the base family get exactly the Cloud
        /// filter.
        /// </summary>
        public class ClassifiersExportByTypeBaseHTML5 : ClassifiersExportByTypeBaseCloud
        { }

        /// <summary>
        /// Keeps only Entities. An explicit request is reduced to its Entities entries, and a null
        /// or empty request yields a single Entities.
        /// </summary>
        public class ClassifiersExportByTypeSynxisHTNG : ClassifiersExportByTypeBase
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();
                if (classifiers != null && classifiers.Length > 0)
                {
                    foreach (EClassifiersType item in classifiers)
                    {
                        // Example: [RoomTypes, Entities, Entities] gives [Entities, Entities]. A
                        // non-empty request without Entities gives an empty array, not the
                        // default.
                        if (item != EClassifiersType.Entities)
                        { continue; }

                        objClassifiersAllowed.Add(item);
                    }
                }
                else
                {
                    objClassifiersAllowed.Add(EClassifiersType.Entities);
                }
                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Ignores its input and returns an empty array for every request, including null or empty
        /// ones.
        /// </summary>
        public class ClassifiersExportByTypeSynxisHTNGCloud : ClassifiersExportByTypeSynxisHTNG
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();

                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Inherits the empty-result behaviour of its parent.
        /// </summary>
        public class ClassifiersExportByTypeSynxisHTNGHTML5 : ClassifiersExportByTypeSynxisHTNGCloud
        { }

        /// <summary>
        /// Uses a block list of 13 types on an explicit request, and a default of six types for a
        /// null or empty request.
        /// </summary>
        public class ClassifiersExportByTypeIberostar : ClassifiersExportByTypeBase
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();
                if (classifiers != null && classifiers.Length > 0)
                {
                    foreach (EClassifiersType item in classifiers)
                    {
                        //Classifiers types not allowed
                        if (item == EClassifiersType.Segments ||
                            item == EClassifiersType.Origins ||
                            item == EClassifiersType.Sections ||
                            item == EClassifiersType.CreditCardType ||
                            item == EClassifiersType.Guaranties ||
                            item == EClassifiersType.GuestTitles ||
                            item == EClassifiersType.SpecialRequests ||
                            item == EClassifiersType.PaymentsTypes ||
                            item == EClassifiersType.ServiceSupplements ||
                            item == EClassifiersType.Attentions ||
                            item == EClassifiersType.VirtualAvailabilityProjections ||
                            item == EClassifiersType.FixedTaxes ||
                            item == EClassifiersType.ReservationGeneralServices)
                        { continue; }

                        objClassifiersAllowed.Add(item);
                    }
                }
                else
                {
                    objClassifiersAllowed.Add(EClassifiersType.Entities);
                    objClassifiersAllowed.Add(EClassifiersType.RoomTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Currencies);
                    objClassifiersAllowed.Add(EClassifiersType.PriceRates);
                    objClassifiersAllowed.Add(EClassifiersType.Allotments);
                    objClassifiersAllowed.Add(EClassifiersType.Packages);
                }
                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Ignores its input and returns an empty array for every request, including null or empty
        /// ones.
        /// </summary>
        public class ClassifiersExportByTypeIberostarCloud : ClassifiersExportByTypeIberostar
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();

                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Inherits the empty-result behaviour of its parent.
        /// </summary>
        public class ClassifiersExportByTypeIberostarHTML5 : ClassifiersExportByTypeIberostarCloud
        { }

        /// <summary>
        /// Filters an explicit request the same way as the base class by dropping
        /// ServiceSupplements. Its default list has 17 types: the base default without
        /// VirtualAvailabilityProjections.
        /// </summary>
        public class ClassifiersExportByTypeEGDS : ClassifiersExportByTypeBase
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();
                if (classifiers != null && classifiers.Length > 0)
                {
                    foreach (EClassifiersType item in classifiers)
                    {
                        //Classifiers types not allowed
                        if (item == EClassifiersType.ServiceSupplements)
                        { continue; }

                        objClassifiersAllowed.Add(item);
                    }
                }
                else
                {
                    objClassifiersAllowed.Add(EClassifiersType.Entities);
                    objClassifiersAllowed.Add(EClassifiersType.RoomTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Segments);
                    objClassifiersAllowed.Add(EClassifiersType.Origins);
                    objClassifiersAllowed.Add(EClassifiersType.Sections);
                    objClassifiersAllowed.Add(EClassifiersType.Currencies);
                    objClassifiersAllowed.Add(EClassifiersType.CreditCardType);
                    objClassifiersAllowed.Add(EClassifiersType.Guaranties);
                    objClassifiersAllowed.Add(EClassifiersType.GuestTitles);
                    objClassifiersAllowed.Add(EClassifiersType.PriceRates);
                    objClassifiersAllowed.Add(EClassifiersType.SpecialRequests);
                    objClassifiersAllowed.Add(EClassifiersType.Allotments);
                    objClassifiersAllowed.Add(EClassifiersType.Packages);
                    objClassifiersAllowed.Add(EClassifiersType.PaymentsTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Attentions);
                    objClassifiersAllowed.Add(EClassifiersType.FixedTaxes);
                    objClassifiersAllowed.Add(EClassifiersType.ReservationGeneralServices);
                }
                return objClassifiersAllowed.ToArray();
            }
        }

        /// <summary>
        /// Although declared before its parent, it derives from the Cloud variant below and uses
        /// that variant's rules unchanged.
        /// </summary>
        public class ClassifiersExportByTypeEGDSHTML5 : ClassifiersExportByTypeEGDSCloud
        { }

        /// <summary>
        /// Drops Packages from an explicit request. Its default list of 16 types is the Cloud base
        /// default plus Agencies, the only default list in this file that includes Agencies.
        /// </summary>
        public class ClassifiersExportByTypeEGDSCloud : ClassifiersExportByTypeEGDS
        {
            public override EClassifiersType[] GetClassifiersList(EClassifiersType[] classifiers)
            {
                List<EClassifiersType> objClassifiersAllowed = new List<EClassifiersType>();
                if (classifiers != null && classifiers.Length > 0)
                {
                    foreach (EClassifiersType item in classifiers)
                    {
                        //Classifiers types not allowed
                        if (item == EClassifiersType.Packages)
                        { continue; }

                        objClassifiersAllowed.Add(item);
                    }
                }
                else
                {
                    objClassifiersAllowed.Add(EClassifiersType.Entities);
                    objClassifiersAllowed.Add(EClassifiersType.RoomTypes);
                    objClassifiersAllowed.Add(EClassifiersType.Segments);
                    objClassifiersAllowed.Add(EClassifiersType.Origins);
                    objClassifiersAllowed.Add(EClassifiersType.Sections);
                    objClassifiersAllowed.Add(EClassifiersType.Currencies);
                    objClassifiersAllowed.Add(EClassifiersType.CreditCardType);
                    objClassifiersAllowed.Add(EClassifiersType.Guaranties);
                    objClassifiersAllowed.Add(EClassifiersType.GuestTitles);
                    objClassifiersAllowed.Add(EClassifiersType.PriceRates);
                    objClassifiersAllowed.Add(EClassifiersType.SpecialRequests);
                    objClassifiersAllowed.Add(EClassifiersType.Allotments);
                    objClassifiersAllowed.Add(EClassifiersType.PaymentsTypes);
                    objClassifiersAllowed.Add(EClassifiersType.ServiceSupplements);
                    objClassifiersAllowed.Add(EClassifiersType.Attentions);
                    objClassifiersAllowed.Add(EClassifiersType.Agencies);
                }
                return objClassifiersAllowed.ToArray();
            }
        }

        #endregion
    }
}
