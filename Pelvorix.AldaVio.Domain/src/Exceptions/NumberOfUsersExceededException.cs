/*
 * Domain exception for an exceeded user count, optionally wrapping the underlying cause as inner
 * exception.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Exceptions
{
	public class NumberOfUsersExceededException : AldaVioException
	{
		public NumberOfUsersExceededException(string message) : base(message)
		{
		}

		public NumberOfUsersExceededException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
