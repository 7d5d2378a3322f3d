/*
 * Declares an internal exception whose constructors pass their message and optional inner
 * exception unchanged to Exception.
 */
using System;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    internal class InvalidDisperseTypeException : Exception
    {
        public InvalidDisperseTypeException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Keeps the caught failure as InnerException, so its type and stack trace survive the
        /// rethrow.
        /// </summary>
        public InvalidDisperseTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
