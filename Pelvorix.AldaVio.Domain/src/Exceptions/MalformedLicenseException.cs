namespace Pelvorix.AldaVio.Domain.Exceptions
{
	/// <summary>
	/// Thrown for unreadable licence content; callers catching AldaVioException also receive
	/// it.
	/// </summary>
	public class MalformedLicenseException: AldaVioException
	{
		public MalformedLicenseException(string message) : base(message)
		{
		}
	}
}
