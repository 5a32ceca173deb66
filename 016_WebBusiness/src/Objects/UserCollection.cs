/*
 * Looks up users in TWNH_USER and related permission rows. It finds users by login code and
 * password, by code alone, by code within one user-hotel and by group, and it lists the distinct
 * ADMN_ID values reachable through a user's permissions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebBusiness;
using BririRo.Mapping;

namespace WebBusiness.Objects
{
    public class UserCollection : MainCollection<User>
    {
        public UserCollection(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Returns null without querying when either argument is null or empty. The code is matched
        /// case-insensitively through UPPER and the password exactly, and only rows with USER_STAT
        /// '1' count; the first matching row is returned.
        /// </summary>
        public User GetLoginUser(string user, string password)
        {
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
            {
                foreach (IDataRecord dr in Session.BrowseData(@"SELECT * FROM TWNH_USER WHERE UPPER(USER_CODE)=UPPER(:USER_CODE) AND USER_PASS=:USER_PASS
AND USER_STAT='1'", BririRo.ParameterCollection.Set("USER_CODE", user).Add("USER_PASS", password)))
                {
                    User u = Session.GetFromRecord<User>(dr);
                    return u;
                }
            }
            return null;
        }

        public Guid[] GetProfilesId(User suser)
        {
            List<Guid> lst = new List<Guid>();

            // DISTINCT collapses an ADMN_ID reached through several ACAD_ID rows into one entry.
            foreach (IDataRecord dr in Session.BrowseData(
                "SELECT DISTINCT ADMN_ID FROM TWNH_PERM JOIN TWNH_ACAD USING (ACAD_ID) WHERE USER_ID=:USER_ID", BririRo.ParameterCollection.Set("USER_ID", suser.Id)))
            {
                lst.Add(GuidConvert.FromDBValue(dr["ADMN_ID"]).Value);
            }

            if (lst.Count > 0) return lst.ToArray(); else return null;
        }

        /// <summary>
        /// The count from LoadByProperty only gates the lookup; the match itself is then made in
        /// memory with case-sensitive string equality.
        /// </summary>
        public User GetByCode(string code)
        {
            if (LoadByProperty("Code", code) > 0)
            {
                return this.FirstOrDefault(x => x.Code == code);
            }
            else return null;
        }

        public User GetUser(string code, Guid userHotelId)
        {
            // The userHotelId is bound to ACAD_ID, so this finds an active user with the code who
            // holds a permission row for that id.
            foreach (IDataRecord dr in Session.BrowseData("SELECT * FROM TWNH_PERM JOIN TWNH_USER USING (USER_ID) WHERE USER_CODE=:USER_CODE AND ACAD_ID=:ACAD_ID AND USER_STAT='1'",
                BririRo.ParameterCollection.Set("USER_CODE", code).Add("ACAD_ID", userHotelId)))
            {
                User u = Session.GetFromRecord<User>(dr);
                return u;
            }
            return null;
        }

        public Guid? GetIdFromCode(string code)
        {
            object rs = Session.GetValue("SELECT USER_ID FROM TWNH_USER WHERE USER_CODE=:USER_CODE",
                BririRo.ParameterCollection.Set("USER_CODE", code));
            if (rs != null && rs != DBNull.Value)
            {
                return BririRo.Mapping.GuidConvert.FromDBValue(rs);
            }
            else return null;
        }

        /// <summary>
        /// Loads into a new collection, so this one's contents stay unchanged. Returns null when
        /// the group has no users.
        /// </summary>
        public User[] LoadFromGroup(Guid groupId)
        {
            UserCollection lst = new UserCollection(Context);
            lst.LoadByProperty("GroupId", groupId);
            return lst.Count > 0 ? lst.ToArray() : null;
        }

    }
}
