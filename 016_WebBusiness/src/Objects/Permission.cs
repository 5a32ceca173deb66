/*
 * Permission records pair a system user id with a user-hotel id. PermissionCollection keeps these
 * pairs for one User: GetByUserHotel finds an entry, SetUserHotel adds one only when none exists,
 * and ClearUserHotel removes it by its Id.
 */
using System;
using System.Linq;
using WebBusiness;

namespace WebBusiness.Objects
{
    public class Permission : BaseObject
    {
        public Guid SysUserId { get; set; }
        public Guid UserHotelId { get; set; }
    }

    public class PermissionCollection : BaseCollection<Permission>
    {
        public User User { get; private set; }

        public PermissionCollection(User user) : base(null)
        {
            this.User = user;
        }

        public Permission GetByUserHotel(Guid uhId)
        {
            return this.FirstOrDefault(x => x.UserHotelId == uhId);
        }

        /// <summary>
        /// Calling this twice with the same id returns the same entry and adds nothing the second
        /// time.
        /// </summary>
        public Permission SetUserHotel(Guid uhId)
        {
            Permission p = GetByUserHotel(uhId);
            if (p == null)
            {
                p = new Permission();
                p.SysUserId = User.Id;
                p.UserHotelId = uhId;
                Add(p);
            }
            return p;
        }

        public void ClearUserHotel(Guid uhId)
        {
            Permission p = GetByUserHotel(uhId);
            if (p != null) Remove(p.Id);
        }
    }
}
