/*
 * Exception type with an optional message, adding no members beyond the base Exception.
 */
using System;

namespace ExternalChannel.Data
{
    public class InsertExportedDataException : Exception
    {
        public InsertExportedDataException(String message)
            : base(message)
        {
 
        }
        public InsertExportedDataException()
        {
        }
    }
}
