/*
 * Two product backlog views, Default and Tree; Default is zero and so the default.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public enum ProductBacklogView
	{
		Default,
		Tree
	}
}
