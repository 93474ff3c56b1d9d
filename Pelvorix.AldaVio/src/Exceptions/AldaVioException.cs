/*
 * Declares an exception that carries a message and, optionally, the exception that caused it.
 */
namespace Pelvorix.AldaVio.Exceptions
{
    using System;

    public class AldaVioException : Exception
    {
        public AldaVioException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Hands the cause to the base class, which exposes it as InnerException.
        /// </summary>
        public AldaVioException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
