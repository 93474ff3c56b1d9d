/*
 * Joins URL segments with single slashes.
 */
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Projects.Queries
{
	public static class UrlBuilder
	{
		public static string Combine(params object[] segments)
		{
			return string.Join("/", segments.Select(x => x.ToString().Trim('/')));
		}
	}
}
