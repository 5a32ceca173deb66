/*
 * Looks up one group in twnh_grup by matching both its code and its password, and returns it as a
 * Group together with its optional cloud endpoint and credentials. GetGroup opens a session,
 * browses the matching rows and builds a Group from each one. It returns null when nothing
 * matches, and also when the query fails, because errors are logged and not rethrown.
 */
using System;

using DataObjects;
using CommonTraceLog;


namespace ExternalChannel.Data
{
    public class Group : DatabaseObject
    {
        /// <summary>
        /// Lets GetGroup build instances with an object initializer, which also fills the cloud
        /// fields that the four-argument constructor leaves unset.
        /// </summary>
        public Group()
        {
            
        }

        public Group(Guid groupId, string groupCode, string groupPassword, string groupName)
        {
            this.GroupId = groupId;
            this.GroupCode = groupCode;
            this.GroupPassword = groupPassword;
            this.GroupName = groupName;
        }


        public Guid GroupId { get; set; }
        public string GroupCode { get; set; }
        public string GroupPassword { get; set; }
        public string GroupName { get; set; }

        /// <summary>
        /// These three properties are null when their columns hold DBNull.
        /// </summary>
        public string CloudEndPoint { get; set; }
        public string CloudUser { get; set; }
        public string CloudPassword { get; set; }

        /// <summary>
        /// Gets a group by code and password.
        /// </summary>
        /// <param name="groupCode"></param>
        /// <param name="groupPassword"></param>
        /// <returns></returns>
        public static Group GetGroup(string groupCode, string groupPassword)
        {
            // Stays null when no row matches or the first row fails to read, so callers must check
            // for null.
            Group ret = null;

            using (Session.DoOpen())
                try
                {
                    const string QUERY =
@"select 
   grup_id,
   grup_code,
   grup_pass,
   grup_name,
    nhcl_endp, 
    nhcl_user, 
    nhcl_pass
from 
   twnh_grup 
where 
   grup_code=:grup_code
and 
   grup_pass = :grup_pass";

                    // If more than one row matches, each new Group replaces the previous one and
                    // the last row read is returned.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(QUERY, ParameterCollection
                                                                            .Set("grup_code", groupCode)
                                                                            .Add("grup_pass", groupPassword)))
                    {
                        // Code, password and name are read without a DBNull check, so a null in
                        // any of them throws and sends control to the catch below.
                        ret = new Group
                        {
                            GroupId = new Guid((byte[])reader.GetValue(0)),
                            GroupCode = reader.GetString(1),
                            GroupPassword = reader.GetString(2),
                            GroupName = reader.GetString(3),
                            CloudEndPoint = reader.GetValue(4) == DBNull.Value ? null : reader.GetString(4),
                            CloudUser = reader.GetValue(5) == DBNull.Value ? null : reader.GetString(5),
                            CloudPassword = reader.GetValue(6) == DBNull.Value ? null : reader.GetString(6),
                        };
                    }
                }
                catch (Exception ex)
                {
                    // The error is only logged, so the caller gets whatever ret held at that
                    // point.
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }

            return ret;
        }
    }
}
