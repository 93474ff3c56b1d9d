namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard
{
    /// <summary>
    /// The card stacks a board view can show; the view keeps the current one as a number.
    /// </summary>
    public static class CardsStackView
    {
        public enum Type
        {
            Active = 1
        }
    }
}
