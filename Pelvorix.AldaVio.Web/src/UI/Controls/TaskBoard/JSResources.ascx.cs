/*
 * Publishes the task board's available states and work item types to client-side TaskBoard
 * variables. It also limits the context menu to the work item types allowed for the current
 * project's name. All of this happens while rendering, and is skipped when the request is a client
 * callback.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Pelvorix.AldaVio.Utils;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.WebRuntime;
using Pelvorix.AldaVio.Web.Classes.Presenters;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
	public partial class JSResources : AldaVioControl
	{
		private readonly IStorageService storageService;

		protected ContextMenu.ContextMenu ctrContextMenu;

		public JSResources()
		{
			storageService = ClientContainer.Instance.Resolve<IStorageService>();
		}

		protected override void RenderUserControl()
		{
			// During client callbacks nothing is registered and the context menu types are not
			// set.
			if (Page.IsCallback)
			{
				return;
			}

			RegisterArrayOfTypes();
			RegisterArrayOfState();
		}

		private void RegisterArrayOfState()
		{
			this.RegisterAvailableStates("TaskBoard.availableStates");
		}

		private void RegisterArrayOfTypes()
		{
			this.RegisterAvailableWorkItemTypes("TaskBoard.availableWorkItemTypes");

			var filters = ClientContainer.Instance.Resolve<IFilters>();
			// The project name from the storage service is the key for the allowed types.
			ctrContextMenu.AllowedWorkItemTypes = filters.AllowedWorkItemTypes(storageService.GetCurrentProject().Name);
		}
	}
}
