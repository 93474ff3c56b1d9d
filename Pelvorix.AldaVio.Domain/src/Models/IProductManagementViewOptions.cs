/*
 * A per-feature toggle for showing completed items, keyed by feature id.
 */
namespace Pelvorix.AldaVio.Domain.Models
{
	public interface IProductManagementViewOptions
	{
		void ToggleCompletedItemsVisibilityFilter(int featureId);

		bool ShouldShowCompletedItemsForFeature(int featureId);
	}
}
