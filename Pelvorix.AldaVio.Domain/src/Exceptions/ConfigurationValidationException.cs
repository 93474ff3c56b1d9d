/*
 * Domain exception for configuration errors, with a default message about template XML
 * configuration.
 */
namespace Pelvorix.AldaVio.Domain.Exceptions
{
	public class ConfigurationValidationException : AldaVioException
	{
		public ConfigurationValidationException()
			: base("Template XML configuration error ")
		{
		}

		public ConfigurationValidationException(string message)
			: base(message)
		{
		}
	}
}
