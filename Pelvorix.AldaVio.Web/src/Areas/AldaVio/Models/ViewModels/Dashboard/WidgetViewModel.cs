/*
 * Describes one dashboard widget: its identity, optional type, grid position, size, and the link,
 * class and tooltip strings for its help, data and print links.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	public class WidgetViewModel
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public WidgetType? Type { get; set; }

		public int Col { get; set; }

		public int Row { get; set; }

		private int? width { get; set; }

		private int? height { get; set; }

		public int DefaultWidth { private get; set; }

		public int DefaultHeight { private get; set; }

		/// <summary>
		/// Falls back to DefaultWidth until a width is set. For example, with DefaultWidth 4 and no
		/// width set it gives 4, and after Width = 2 it gives 2. Once set, the explicit value
		/// cannot be cleared back to the default. Height behaves the same way.
		/// </summary>
		public int Width
		{
			get { return width.HasValue ? width.Value : DefaultWidth; }
			set { width = value; }
		}

		public int Height
		{
			get { return height.HasValue ? height.Value : DefaultHeight; }
			set { height = value; }
		}

		public string HelpLink { get; set; }

		public string HelpLinkClass { get; set; }

		public string HelpLinkTooltip { get; set; }

		public string DataLink { get; set; }

		public string DataLinkClass { get; set; }

		public string DataLinkTooltip { get; set; }
		
		public string PrintLink { get; set; }

		public string PrintLinkClass { get; set; }

		public string PrintLinkTooltip { get; set; }
	}
}
