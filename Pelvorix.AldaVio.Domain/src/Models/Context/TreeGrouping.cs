/*
 * Tree grouping choice, None or Feature; None is zero and so the default value.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public enum TreeGrouping
	{
		None,
		Feature
	}
}
