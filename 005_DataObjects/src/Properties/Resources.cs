namespace DataObjects.Properties
{
    /// <summary>
    /// Texts of the database error messages built by OracleError.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// {0}: the record's key, {1}: the table. The part after '|' names the table alone.
        /// </summary>
        internal static string DAT_INFO_DEFAULT { get { return "record {0} of {1}|{1}"; } }

        /// <summary>
        /// {0}: the record that could not be deleted, {1}: the table whose records use it.
        /// </summary>
        internal static string DEL_ERR_MESSAGE { get { return "The {0} cannot be deleted because records of {1} refer to it."; } }

        /// <summary>
        /// {0}: the record saved, {1}: the record it refers to.
        /// </summary>
        internal static string UPD_ERR_MESSAGE { get { return "The {0} refers to the {1}, which does not exist."; } }

        /// <summary>
        /// {0}: the record saved.
        /// </summary>
        internal static string UNI_PK_ERR_MESSAGE { get { return "The {0} already exists."; } }

        /// <summary>
        /// {0}: the record saved, {1}: the column left empty.
        /// </summary>
        internal static string INS_NULL_ERR_MESSAGE { get { return "The {0} needs a value in {1}."; } }
    }
}
