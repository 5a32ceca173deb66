/*
 * Shared enumerations for bag object state, value and transfer type tags, error kinds and reasons,
 * logging levels, comparison operators, version checks and constraint kinds. Most start at zero,
 * so a default-initialized field takes the first member, such as New, NoError or NoLog.
 */
using System;

namespace DataObjects
{
    /// <summary>
    /// DontCare is zero, so an unset filter ignores nullness.
    /// </summary>
    public enum BrowseNullParam
    {
        DontCare = 0,
        Null = 1,
        NotNull = 2,
    }

    [Serializable]
    public enum EBagObjectState
    {
        New = 0,
        Modified = 1,
        Unmodified = 2,
        Deleted = 3,
    }

    /// <summary>
    /// Backed by a byte, so each tag fits in one byte of a buffer.
    /// </summary>
    public enum EBlockValueType : byte
    {
        Null = 0,
        String = 1,
        Decimal = 2,
        DateTime = 3,
        ByteArray = 4,
        Any = 5,
    }

    public enum EBufferMainDataType
    {
        EndOfData = 0,
        Encoding = 1,
        Buffer = 2,
    }

    public enum EDataOrigin
    {
        Unknown = 0,
        Real = 1,
        Mirror = 2,
        FullCopy = 3,
    }

    public enum EDataTransferFieldType
    {
        Null = 0,
        Int32 = 1,
        Double = 2,
        Date = 3,
        AnsiString = 4,
        String = 5,
        Blob = 6,
    }

    public enum EDataTransferType
    {
        Eod = 0,
        Merge = 1,
        HardSync = 2,
        SoftSync = 3,
        Update = 4,
        Insert = 5,
        Delete = 6,
    }

    public enum EErrorKind
    {
        NoError = 0,
        ChildExists = 1,
        NoParent = 2,
        UniqueViolated = 3,
        NullNotAllowed = 4,
        CheckViolated = 5,
        TableNotExists = 6,
        DataRelated = 7,
        UserDefined = 8,
        /// <summary>
        /// Other sits at 999, apart from the sequential kinds, so new kinds can be added below it
        /// without clashing.
        /// </summary>
        Other = 999,
    }

    public enum EKeyGenerated
    {
        DirectValue = 0,
        Autoincrement = 1,
        DefaultValue = 2,
    }

    public enum ELicenceValidState
    {
        Valid = 0,
        NotValid = 1,
        Expired = 2,
    }

    public enum ELogDetail
    {
        NoLog = 0,
        Simple = 1,
        Verbose = 2,
        Debug = 3,
    }

    public enum ELogShowInfo
    {
        Normal = 0,
        Statistics = 1,
    }

    public enum EParaOper
    {
        Equal = 0,
        NotEqual = 1,
        LessThan = 2,
        GreatThan = 3,
        LessOrEqual = 4,
        GreatOrEqual = 5,
    }

    public enum EVersionVerifier
    {
        OK = 0,
        Older = 1,
        Newer = 2,
        NoData = 3,
        Error = 4,
    }

    public enum ErrorCategory
    {
        Any = 0,
        System = 1,
        Database = 2,
        Network = 3,
    }

    public enum ErrorReason
    {
        Any = 0,
        AccessDenied = 1,
        DatabaseDisconnected = 2,
        DatabaseError = 3,
        ChildRecordFound = 4,
        ParentKeyNotFound = 5,
        CannotInsertNull = 6,
        NetworkDisconnected = 7,
    }

    /// <summary>
    /// The values are neither sequential nor ordered, so code that compares them relies on these
    /// exact numbers, and renumbering would break it.
    /// </summary>
    public enum OralceConstraintType
    {
        Reference = 82,
        Unique = 85,
        PrimaryKey = 80,
        Check = 67,
        NotNull = 78,
    }

    public enum UpdateLog
    {
        None = 0,
        Errors = 1,
        Version = 2,
        /// <summary>
        /// All equals Errors and Version combined (1 | 2).
        /// </summary>
        All = 3,
    }
}
