/*
 * Two dashboard scopes, Personal or Team; Personal is zero, so it is the default.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public enum DashboardContext
	{
		Personal,
		Team
	}
}
