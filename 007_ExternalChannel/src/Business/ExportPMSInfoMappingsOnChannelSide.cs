/*
 * Extends the export record with channel-side mapping codes (entity, agency, operator, package,
 * allotment, virtual availability projection, section, service) and folds them into the keys used
 * to group availability messages. Every key is a pipe-joined list of fields in a fixed order. An
 * empty or null text field is written as "_", and dates are written as dd-MM-yyyy or "_" when
 * absent. Agency is copied and cloned like the other fields but appears in none of the keys.
 * Cloning goes through CopyData, so the copy keeps this subtype and gets its own Price list.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using GalreNex;

namespace ExternalChannel.Business
{
    public class ExportPMSInfoMappingsOnChannelSide : ExportPMSInfo
    {
        public String Entity { get; set; }
        public String Agency { get; set; }
        public String Operator { get; set; }
        public String Package { get; set; }
        public String Allotment { get; set; }
        public String VirtualAvailabilityProjection { get; set; }
        public String Section { get; set; }
        public String Service { get; set; }

        /// <summary>
        /// ShadowCopy copies the fields first. Then, when Price is not null, the destination gets a
        /// new list filled with each element's Clone(), so the two objects do not share one list
        /// instance. When Price is null, the destination keeps whatever ShadowCopy left.
        /// </summary>
        public override void CopyData(ExportPMSInfo destination)
        {
            DataUtils.ShadowCopy(destination, this);
            if (base.Price != null)
            {
                destination.Price = new List<OccupancyPrice>();
                foreach (OccupancyPrice oc in this.Price)
                {
                    destination.Price.Add(oc.Clone());
                }
            }
        }

        /// <summary>
        /// Creates the derived type, so that CopyData's copy includes the mapping fields and not
        /// just the base ones.
        /// </summary>
        public override ExportPMSInfo Clone()
        {
            ExportPMSInfoMappingsOnChannelSide result = new ExportPMSInfoMappingsOnChannelSide();
            this.CopyData(result);
            return result;
        }

        /// <summary>
        /// The full key has twelve fields: Room, Entity, Operator, Allotment,
        /// VirtualAvailabilityProjection, Package, Rate, MealPlan, Section, Service, FromDate,
        /// ToDate. Example: Room "DBL", Rate "BAR", everything else empty and no dates gives
        /// "DBL|_|_|_|_|_|BAR|_|_|_|_|_".
        /// </summary>
        public override string AvailStatusMessageKey
        {
            get
            {
                return (!String.IsNullOrEmpty(this.Room) ? this.Room : "_") + "|" +
                (!String.IsNullOrEmpty(this.Entity) ? this.Entity : "_") + "|" +
                (!String.IsNullOrEmpty(this.Operator) ? this.Operator : "_") + "|" +
                (!String.IsNullOrEmpty(this.Allotment) ? this.Allotment : "_") + "|" +
                (!String.IsNullOrEmpty(this.VirtualAvailabilityProjection) ? this.VirtualAvailabilityProjection : "_") + "|" +
                (!String.IsNullOrEmpty(this.Package) ? this.Package : "_") + "|" +
                (!String.IsNullOrEmpty(this.Rate) ? this.Rate : "_") + "|" +
                (!String.IsNullOrEmpty(this.MealPlan) ? this.MealPlan : "_") + "|" +
                (!String.IsNullOrEmpty(this.Section) ? this.Section : "_") + "|" +
                (!String.IsNullOrEmpty(this.Service) ? this.Service : "_") + "|" +
                (this.FromDate.HasValue ? this.FromDate.Value.ToString("dd-MM-yyyy") : "_") + "|" +
                (this.ToDate.HasValue ? this.ToDate.Value.ToString("dd-MM-yyyy") : "_");
            }
        }

        /// <summary>
        /// Built from exactly the same fields in the same order as AvailStatusMessageKey, so the
        /// two keys are always equal for one record.
        /// </summary>
        public override string AvailStatusRegimenMessageKey
        {
            get
            {
                return (!String.IsNullOrEmpty(this.Room) ? this.Room : "_") + "|" +
                (!String.IsNullOrEmpty(this.Entity) ? this.Entity : "_") + "|" +
                (!String.IsNullOrEmpty(this.Operator) ? this.Operator : "_") + "|" +
                (!String.IsNullOrEmpty(this.Allotment) ? this.Allotment : "_") + "|" +
                (!String.IsNullOrEmpty(this.VirtualAvailabilityProjection) ? this.VirtualAvailabilityProjection : "_") + "|" +
                (!String.IsNullOrEmpty(this.Package) ? this.Package : "_") + "|" +
                (!String.IsNullOrEmpty(this.Rate) ? this.Rate : "_") + "|" +
                (!String.IsNullOrEmpty(this.MealPlan) ? this.MealPlan : "_") + "|" +
                (!String.IsNullOrEmpty(this.Section) ? this.Section : "_") + "|" +
                (!String.IsNullOrEmpty(this.Service) ? this.Service : "_") + "|" +
                (this.FromDate.HasValue ? this.FromDate.Value.ToString("dd-MM-yyyy") : "_") + "|" +
                (this.ToDate.HasValue ? this.ToDate.Value.ToString("dd-MM-yyyy") : "_");
            }
        }

        /// <summary>
        /// Groups by room, section and service only. Example: Room "DBL" with no section or service
        /// gives "DBL|_|_".
        /// </summary>
        public override string AvailStatusRoomKey
        {
            get
            {
                return (!String.IsNullOrEmpty(this.Room) ? this.Room : "_") + "|" +
                (!String.IsNullOrEmpty(this.Section) ? this.Section : "_") + "|" +
                (!String.IsNullOrEmpty(this.Service) ? this.Service : "_");
            }
        }

        /// <summary>
        /// Room, rate and package. Example: Room "DBL", Rate "BAR" and no package gives
        /// "DBL|BAR|_".
        /// </summary>
        public override string AvailStatusRoomRateKey
        {
            get
            {
                return (!String.IsNullOrEmpty(this.Room) ? this.Room : "_") + "|" +
                (!String.IsNullOrEmpty(this.Rate) ? this.Rate : "_") + "|" +
                (!String.IsNullOrEmpty(this.Package) ? this.Package : "_");
            }
        }

        /// <summary>
        /// Rate and package only, so records that differ only by room share this key.
        /// </summary>
        public override string AvailStatusRateKey
        {
            get
            {
                return (!String.IsNullOrEmpty(this.Rate) ? this.Rate : "_") + "|" +
                (!String.IsNullOrEmpty(this.Package) ? this.Package : "_");
            }
        }
    }
}
