/*
 * Exception type with an optional message, adding no members beyond the base Exception.
 */
using System;

namespace ExternalChannel.Data
{
    public class DeleteExportedDataException : Exception
    {
        public DeleteExportedDataException(String message)
            : base(message)
        {
 
        }
        public DeleteExportedDataException()
        {
        }
    }
}
