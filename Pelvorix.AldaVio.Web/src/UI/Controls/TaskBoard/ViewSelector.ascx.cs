namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    /// <summary>
    /// Chooses between the task board's card and list views.
    /// </summary>
    public partial class ViewSelector : AldaVioControl
    {
        public void UpdatePanel()
        {
            DataBind();
        }
    }
}
