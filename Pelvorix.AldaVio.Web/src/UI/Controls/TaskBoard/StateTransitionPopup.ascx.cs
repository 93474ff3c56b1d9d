
/*
 * Task board popup control whose constructor does nothing.
 */
namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
	public partial class StateTransitionPopup : AldaVioControl
	{
		public StateTransitionPopup()
		{
		}
	}
}
