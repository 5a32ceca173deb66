/*
 * Loads and saves user-hotel links. LoadFrom filters the joined user-hotel tables by whichever ids
 * are given, attaches the matching user and hotel from the context to each row, and lets
 * LoadFromRecord choose the object type. GetObject reuses LoadFrom for a single key. SaveObject
 * writes the base fields and, for the derived type, its extra fields in one transaction.
 */
namespace WebBusiness.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using ExternalChannelsCommon;
    using BririRo;
    using BririRo.IO;
    using BririRo.Mapping;

    public class UserHotelCollection : MainCollection<UserHotel>
    {
        #region Constructors

        public UserHotelCollection(Context context)
            : base(context) { }

        #endregion Constructors

        public override UserHotel GetObject(Guid key)
        {
            var res = this.LoadFrom(null, null, key);
            return res != null ? res[0] : null;
        }

        public UserHotel[] LoadFrom(Guid? wsuserId, Guid? hotelId, Guid? userhotelId)
        {
            // At least one id is required, so the filter is never built from an empty parameter
            // set.
            if (!userhotelId.HasValue && !wsuserId.HasValue && !hotelId.HasValue) throw new ArgumentException("All parameters are null");

            var res = new List<UserHotel>();

            // REAL_ID comes first, so column 0 is null exactly when no TWNH_ACWN row joined.
            var query = "SELECT TWNH_ACWN.ACAD_ID AS REAL_ID,TWNH_ACAD.*,TWNH_ACWN.* FROM TWNH_ACAD LEFT JOIN TWNH_ACWN ON (TWNH_ACAD.ACAD_ID=TWNH_ACWN.ACAD_ID)";

            var pars = new ParameterCollection();
            // Only supplied ids become parameters; for example, LoadFrom(u, null, null) filters on
            // ADMN_ID alone.
            if (userhotelId.HasValue) pars.Add("ACAD_ID", userhotelId.Value);
            if (wsuserId.HasValue) pars.Add("ADMN_ID", wsuserId.Value);
            if (hotelId.HasValue) pars.Add("HOTE_ID", hotelId.Value);


            query += " WHERE " + pars.GetParFilter(false);

            foreach (var rec in Session.BrowseData(query, pars))
            {
                // Each row needs both ADMN_ID and HOTE_ID, since .Value on a null nullable throws.
                var wsuser = Context.WSUsers.Get(GuidConvert.FromDBValue(rec["ADMN_ID"]).Value);
                var hotel = Context.Hotels.Get(GuidConvert.FromDBValue(rec["HOTE_ID"]).Value);

                var userHotel = LoadFromRecord(rec);
                userHotel.Hotel = hotel;
                userHotel.WSUser = wsuser;
                res.Add(userHotel);
            }

            // Callers get null, not an empty array, when nothing matches; GetObject checks for
            // this before indexing.
            return res.Count > 0 ? res.ToArray() : null;
        }

        private UserHotel LoadFromRecord(IDataRecord rec)
        {
            UserHotel res = null;

            if (rec.IsDBNull(0))
            {
                res = new UserHotel();
                Loader.LoadFromRecord(Context.Session.DataContext, rec, res);
            }
            else
            {
                var obj = new WNHUserHotel();
                // The record is mapped twice: first as UserHotel for the shared columns, then as
                // WNHUserHotel for its own.
                Loader.LoadFromRecord<UserHotel>(Context.Session.DataContext, rec, obj);
                Loader.LoadFromRecord(Context.Session.DataContext, rec, obj);
                res = obj;
            }
            return res;
        }

        public override void SaveObject(UserHotel obj)
        {
            using (this.Session.DoOpen())
            using (var trans = this.Session.DoTransaction())
            {
                this.Session.Save(obj);

                // Derived objects get a second save for their extra fields before the single
                // commit.
                var wHotel = obj as WNHUserHotel;
                if (wHotel != null)
                {
                    this.Session.Save(wHotel);
                }

                trans.Commit();
            }
        }
    }
}
