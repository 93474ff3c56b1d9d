/*
 * Decides how a backlog item's area and iteration links behave. A link can change its node only on
 * a planning board page, and only when the item is not already in the project's current area or
 * iteration. Only the link for the selected node type is visible.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.UI.Pages;

namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    public class ClassificationLinkButton : AldaVioControl
    {
        public IBacklogItem BacklogItem { get; set; }

        /// <summary>
        /// BacklogItem must be set before these properties or the Can* methods are read.
        /// </summary>
        protected bool IsInCurrentIteration
        {
            get { return BacklogItem.IterationId == userContext.Project.IterationId; }
        }

        protected bool IsInCurrentArea
        {
            get { return BacklogItem.AreaId == userContext.Project.AreaId; }
        }

        public string LinkColor { get; set; }

        protected bool CanChangeArea()
        {
            return !IsInCurrentArea && IsPlanningBoard();
        }
        protected bool CanChangeIteration()
        {
            return !IsInCurrentIteration && IsPlanningBoard();
        }

        protected string GetAreaVisibility()
        {
            return GetVisibilityStyle(Node.TreeType.Area);
        }

        protected string GetIterationVisibility()
        {
            return GetVisibilityStyle(Node.TreeType.Iteration);
        }

        protected string GetNodeName(int nodeId)
        {
            // The project's own id maps to the project name. Any other id is looked up in the
            // project subtree.
            return nodeId == CurrentProject.Id ? CurrentProject.Name : CurrentProject.FindNodeInSubTree(nodeId).Name;
        }

        private string GetVisibilityStyle(Node.TreeType treeType)
        {
            // Only the link whose tree type equals SelectedNodeType gets an empty style. Any other
            // gets display:none, so at most one of the two links shows.
            return userContext.View.SelectedNodeType == treeType ? string.Empty : "display:none;";
        }

        private bool IsPlanningBoard()
        {
            return Page is IPlanningBoard;
        }
    }
}
