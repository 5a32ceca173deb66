/*
 * Contract for objects that keep their values in a named bag with a change state. They can copy
 * from another bag object and get hooks around each save command.
 */
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;

namespace DataObjects
{
    public interface IBagObject
    {
        IDictionary<string, object> Bag { get;  }
        EBagObjectState BagState { get; set; }
        void CopyFrom(IBagObject main);
        void CopyFull(IBagObject main);

        void BeforeSave(CNewSession session, IDbCommand cmd,bool inserting);
        void AfterSave(CNewSession session, IDbCommand cmd, bool inserting);

    }
}
