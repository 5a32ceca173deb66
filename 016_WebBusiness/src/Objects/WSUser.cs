/*
 * Holds a user record on top of BaseObject: code, password, name, active flag, admin type, e-mail
 * and group id.
 */
namespace WebBusiness.Objects
{
    using System;
    using BririRo.IO;

    public class WSUser : BaseObject
    {
        public String Code { get; set; }

        public String Password { get; set; }

        public String Name { get; set; }

        public Boolean Active { get; set; }

        public EAdminType AdminType { get; set; }

        public String EMail { get; set; }

        public Guid GroupId { get; set; }
    }
}
