/*
 * Domain exception tied to trial licences, built from a message alone.
 */
namespace Pelvorix.AldaVio.Domain.Exceptions
{
	public class TrialLicenseException : AldaVioException
	{
		public TrialLicenseException(string message) : base(message)
		{
		}
	}
}
