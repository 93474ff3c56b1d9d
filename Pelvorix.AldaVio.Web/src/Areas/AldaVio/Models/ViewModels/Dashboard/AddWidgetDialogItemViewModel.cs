namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// One widget of the add-widget dialog. Unless set otherwise it can be added and is a version 1
	/// widget, kept in the dashboard settings rather than the widget repository.
	/// </summary>
	public class AddWidgetDialogItemViewModel
	{
		public AddWidgetDialogItemViewModel()
		{
			CanAdd = true;
			Version = 1;
		}

		public string Title { get; set; }

		public string Description { get; set; }

		public string ImageClass { get; set; }

		public WidgetType Type { get; set; }

		public bool CanAdd { get; set; }

		public int Version { get; set; }
	}
}
