/*
 * Models an administrator account in a group and the hotels it may access, and moves it to and
 * from the twnh_admn and twnh_acad tables. GetByCode reads the administrator for a group and code,
 * then fills its Permisions list from the access table using the id just loaded. AddPermission
 * queues hotels in memory as permissions without an id, and Save writes the administrator and
 * every pending permission in one transaction. A null AdministratorId or PermissionId marks a
 * record not yet stored, and Save uses those values to choose between insert and update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Links an administrator to one hotel; a null PermissionId means the row is not yet in
    /// twnh_acad, and Save fills it in after a successful commit.
    /// </summary>
    public class Permission
    {
        public Guid? PermissionId { get; set; }

        public Guid HotelId { get; set; }

        public Permission(Guid? permissionId, Guid hotelId)
        {
            PermissionId = permissionId;
            HotelId = hotelId;
        }
    }

    public class Administrator : DatabaseObject
    {
        public Guid GroupId { get; set; }

        public string AdministratorCode { get; set; }

        public string AdministratorPassword { get; set; }

        public string AdministratorName { get; set; }

        /// <summary>
        /// Null until the record is stored; Save tests it to choose between insert and update, and
        /// sets it after the insert.
        /// </summary>
        public Guid? AdministratorId { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Stored as one character whose code is the enum's integer value, so an enum value of 65
        /// is written as "A" and read back as 65.
        /// </summary>
        public EAdministratorType AdministratorType { get; set; }

        public string AdministratorEmail { get; set; }

        /// <summary>
        /// Starts empty so AddPermission and GetByCode can add to it without a null check; the
        /// setter replaces the whole list.
        /// </summary>
        private List<Permission> _permisions = new List<Permission>();
        public List<Permission> Permisions
        {
            get { return _permisions; }
            set { _permisions = value; }
        }

        public Administrator() { }

        public Administrator(Guid administratorId,
                                Guid groupId,
                                string administratorCode,
                                string administratorPassword,
                                string administratorName,
                                bool active,
                                EAdministratorType administratorType)
        {
            this.AdministratorId = administratorId;
            this.GroupId = groupId;
            this.AdministratorCode = administratorCode;
            this.AdministratorPassword = administratorPassword;
            this.AdministratorName = administratorName;
            this.Active = active;
            this.AdministratorType = administratorType;
        }

        /// <summary>
        /// Gets the by code.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="administratorCode">The administrator code.</param>
        /// <returns></returns>
        public static Administrator GetByCode(Guid groupId, string administratorCode)
        {
            // Stays null when no row matches and is reset to null when the read fails, so callers
            // get null in both cases.
            Administrator cobj = null;
            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select admn_id, grup_id, admn_code, admn_pass, " +
                                 " admn_name, admn_stat, admn_type, admn_email " +
                                 " from twnh_admn where admn_code = :admn_code and grup_id = :grup_id";
                    string sql1 = "select acad_id, hote_id from twnh_acad where admn_id = :admn_id";
                    // Guids are bound and read as byte arrays through ToByteArray and the
                    // Guid(byte[]) constructor, so both directions use the same byte order.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(sql, DataObjects.ParameterCollection
                                                                            .Set("admn_code", administratorCode)
                                                                            .Add("grup_id", groupId.ToByteArray())))
                    {
                        // An admn_stat of "1" gives Active true and any other text gives false;
                        // admn_type is read as the code of its first character, so "A" becomes
                        // enum value 65.
                        cobj = new Administrator(new Guid((byte[])reader.GetValue(0)),
                                                                new Guid((byte[])reader.GetValue(1)),
                                                               reader.GetString(2),
                                                                reader.GetString(3),
                                                                reader.GetString(4),
                                                                reader.GetString(5) == "1",
                                                                (EAdministratorType)(int)reader.GetString(6)[0]);

                        // Runs a nested query inside the outer read, keyed by the id just loaded,
                        // and turns each row into a Permission with its stored acad_id and
                        // hote_id.
                        foreach (System.Data.IDataRecord r in Session.BrowseData(sql1, DataObjects.ParameterCollection
                                                                            .Set("admn_id", cobj.AdministratorId.Value.ToByteArray())))
                        {
                            cobj.Permisions.Add(new Permission(new Guid((byte[])r.GetValue(0)), new Guid((byte[])r.GetValue(1))));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the partly built object is dropped, so callers never
                    // get an administrator with an incomplete permission list.
                    CommonTraceLog.GeneralLog.TraceError(ex);
                    cobj = null;
                }
            }
            return cobj;
        }

        public void AddPermission(Guid hotelId)
        {
            // Matching on HotelId keeps each hotel in the list once, whether it is stored or
            // pending, so a repeated call changes nothing.
            Permission obj = this.Permisions.FirstOrDefault(x => x.HotelId == hotelId);
            if (obj == null)
            {
                this.Permisions.Add(new Permission(null, hotelId));
            }
        }

        public bool Save(out string error)
        {
            error = string.Empty;

            string strUpdate = "update twnh_admn " +
                                " set admn_stat = :admn_stat " +
                                "where admn_id = :admn_id";

            string strInsert = "insert into twnh_admn (admn_id, grup_id, admn_code, admn_pass, " +
                                "   admn_name, admn_stat, admn_type, admn_email) " +
                                " values (:admn_id, :grup_id, :admn_code, :admn_pass, " +
                                "   :admn_name, :admn_stat, :admn_type, :admn_email) ";

            string strInsertPermissions = "insert into twnh_acad (acad_id, admn_id, hote_id) values (:acad_id, :admn_id, :hote_id)";

            using (Session.DoOpen())
            {
                // The administrator row and its permission rows go into one transaction, so a
                // failure in any insert rolls back all of them.
                Session.BeginTransaction();
                try
                {
                    // For a stored administrator only admn_stat is rewritten; the other columns
                    // are written once, at insert.
                    if (this.AdministratorId.HasValue)
                    {
                        Session.ExecuteCommand(strUpdate, DataObjects.ParameterCollection
                                                    .Set("admn_stat", this.Active ? "1" : "0")
                                                    .Add("admn_id", this.AdministratorId.Value.ToByteArray()));
                    }
                    else
                    {
                        // The key is generated here, not by the database, and assigned to
                        // AdministratorId after the insert so the permission inserts below can
                        // reference it.
                        Guid administratorId = Guid.NewGuid();
                        Session.ExecuteCommand(strInsert, DataObjects.ParameterCollection
                                                    .Set("admn_id", administratorId.ToByteArray())
                                                    .Add("grup_id", this.GroupId.ToByteArray())
                                                    .Add("admn_code", this.AdministratorCode)
                                                    .Add("admn_pass", this.AdministratorPassword)
                                                    .Add("admn_name", this.AdministratorName)
                                                    .Add("admn_stat", this.Active ? "1" : "0")
                                                    .Add("admn_type", ((char)(int)this.AdministratorType).ToString())
                                                    .Add("admn_email", this.AdministratorEmail));
                        this.AdministratorId = administratorId;
                    }

                    // New ids are collected here and applied only after Commit, so after a
                    // rollback the permissions keep a null id and the next Save inserts them
                    // again.
                    List<KeyValuePair<Permission, Guid>> inserted = new List<KeyValuePair<Permission, Guid>>();
                    // Only pending permissions are inserted; those loaded by GetByCode or saved
                    // earlier already carry an id.
                    foreach (Permission p in this.Permisions.Where(x => x.PermissionId == null))
                    {
                        Guid accessId = Guid.NewGuid();
                        Session.ExecuteCommand(strInsertPermissions, DataObjects.ParameterCollection
                                                   .Set("acad_id", accessId.ToByteArray())
                                                   .Add("admn_id", this.AdministratorId.Value.ToByteArray())
                                                   .Add("hote_id", p.HotelId.ToByteArray()));
                        inserted.Add(new KeyValuePair<Permission, Guid>(p, accessId));
                    }

                    Session.Commit();
                    foreach (KeyValuePair<Permission, Guid> kv in inserted)
                        kv.Key.PermissionId = kv.Value;
                }
                catch (Exception ex)
                {
                    // The message is both the out value and the failure signal that the return
                    // value checks.
                    error = ex.Message;
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
            }

            return string.IsNullOrEmpty(error);
        }
    }
}
