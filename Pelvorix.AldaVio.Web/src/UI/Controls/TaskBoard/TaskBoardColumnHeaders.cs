namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    using System;
    using System.Web.UI.WebControls;

    using Pelvorix.AldaVio.Web.Classes;

    /// <summary>
    /// Represents all the Task Board Column Headers
    /// </summary>
    public class TaskBoardColumnHeaders : AldaVioControl
    {
        /// <summary>
        /// The repeater of the columns
        /// </summary>
        protected Repeater rptColumns;

        /// <summary>
        /// Binds the columns of the task board.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void PreRenderUserControl(EventArgs e)
        {
            base.PreRenderUserControl(e);
            // Rebound on every pre-render from the current project's template configuration.
            rptColumns.DataSource = this.userContext.Project.CurrentProject.AldaVioConfiguration.TaskBoard.Columns;
            rptColumns.DataBind();
        }

        /// <summary>
        /// Grabs the class for the correct amount of repeaters that there are with columns.
        /// </summary>
        /// <returns>The CSS class</returns>
        protected string GetColumnCountClass()
        {
            int columnCount = this.userContext.Project.CurrentProject.AldaVioConfiguration.TaskBoard.Columns.Count;
            // Gives a class such as "columnCount4" for four columns, so the styles must define a
            // class for each possible count.
            return string.Format("columnCount{0}", columnCount);
        }        
    }
}
