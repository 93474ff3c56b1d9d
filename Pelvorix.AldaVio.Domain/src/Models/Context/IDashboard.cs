/*
 * A dashboard exposes only its name, through the DashboardName method.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public interface IDashboard
	{
		string DashboardName();
	}
}
