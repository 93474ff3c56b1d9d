namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Result of IStoryPointBurndownPresenter, which nothing implements or calls; the story point
	/// burndown widget is drawn from a CategorizedChartViewModel.
	/// </summary>
	public class StoryPointBurndownViewModel
	{
	}
}
