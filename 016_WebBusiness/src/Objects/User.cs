/*
 * Holds a user's account fields and, through a lazily created PermissionCollection, the
 * user-hotels the user may access. Allow adds an entry, Prevent removes it and Test checks for it;
 * the UserHotel overloads pass uh.Id to the Guid ones.
 */
using System;
using System.Linq;
using WebBusiness;

namespace WebBusiness.Objects
{
    public class User : BaseObject
    {
        private PermissionCollection _perms;

        public PermissionCollection Permissions
        {
            get { return _perms ?? (_perms = new PermissionCollection(this)); }
        }

        public string Code { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public bool Admin { get; set; }
        public bool PowerUser { get; set; }
        public Guid GroupId { get; set; }

        public void Allow(UserHotel uh)
        {
            Allow(uh.Id);
        }

        public void Allow(Guid uhId)
        {
            Permissions.SetUserHotel(uhId);
        }

        public void Prevent(UserHotel uh)
        {
            Prevent(uh.Id);
        }

        public void Prevent(Guid uhId)
        {
            Permissions.ClearUserHotel(uhId);
        }

        public bool Test(UserHotel uh)
        {
            return Test(uh.Id);
        }

        /// <summary>
        /// Uses the same lookup as GetByUserHotel and returns true when any entry matches.
        /// </summary>
        public bool Test(Guid uhId)
        {
            Permission perm = Permissions.FirstOrDefault(x => x.UserHotelId == uhId);
            return perm != null;
        }
    }
}
