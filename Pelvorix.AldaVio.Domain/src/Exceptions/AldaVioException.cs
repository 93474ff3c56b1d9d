/*
 * Base domain exception; deriving from InvalidOperationException lets code catching that type also
 * handle it.
 */
using System;

namespace Pelvorix.AldaVio.Domain.Exceptions
{
	public class AldaVioException : InvalidOperationException
	{
		public AldaVioException(string message)
			: base(message)
		{
		}

		public AldaVioException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
