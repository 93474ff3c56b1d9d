/*
 * Side panel tab choices held by IViewContext.SelectedTab; None is zero and so the default.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public enum SidePanelTab
	{
		None,
		Area,
		Backlog,
		TeamField
	}
}
