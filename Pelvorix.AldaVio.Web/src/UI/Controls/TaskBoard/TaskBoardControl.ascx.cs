namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    /// <summary>
    /// The columns of one row of the task board.
    /// </summary>
    public partial class TaskBoardControl : AldaVioControl
    {
    }
}
