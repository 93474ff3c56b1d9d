/*
 * Gives the configuration files as a sequence of strings, which callers can enumerate.
 */
namespace Pelvorix.AldaVio.Domain.Core
{
	using System.Collections.Generic;

	public interface IConfigurationDirectory
	{
		IEnumerable<string> GetConfigurationFiles();
	}
}
