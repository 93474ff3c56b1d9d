using System;

namespace Pelvorix.AldaVio.Domain.Exceptions
{
	/// <summary>
	/// The change asked for needs administrator privileges that the current user does not hold.
	/// </summary>
	public class AdministratorPrivilegesRequiredException : Exception
	{
		public AdministratorPrivilegesRequiredException(string message)
			: base(message)
		{
		}
	}
}
