/*
 * Pairs one widget with the configuration text it was loaded from. The data, editor model and
 * configuration calls are forwarded to the widget along with that stored text.
 * RefreshWidgetEditorData instead passes on the text the caller supplies.
 */
using Pelvorix.AldaVio.Core.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
	public class WidgetInstance : IWidgetInstance
	{
		private readonly IWidget _widget;
		private readonly string _configuration;

		public string ViewName { get { return _widget.ViewName; } }
		public string EditorName { get { return _widget.EditorName; } }

		public WidgetInstance(IWidget widget, string configuration)
		{
			_widget = widget;
			_configuration = configuration;
		}

		public object GetData()
		{
			return _widget.GetData(_configuration);
		}

		public object GetEditorViewModel()
		{
			return _widget.GetEditorViewModel(_configuration);
		}

		public object RefreshWidgetEditorData(string configuration)
		{
			return _widget.RefreshWidgetEditorData(configuration);
		}

		public WidgetConfiguration GetConfiguration()
		{
			return _widget.GetConfiguration(_configuration);
		}
	}
}
