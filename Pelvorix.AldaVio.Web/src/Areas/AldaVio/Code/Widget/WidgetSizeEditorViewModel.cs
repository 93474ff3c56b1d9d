namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    /// <summary>
    /// The smallest size, in grid cells, a widget may be given in its editor.
    /// </summary>
    public class WidgetSizeEditorViewModel
    {
        public int MinHeight { get; set; }
        public int MinWidth { get; set; }
    }
}
