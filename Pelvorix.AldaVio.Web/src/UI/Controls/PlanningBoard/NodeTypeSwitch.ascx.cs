/*
 * Picks the CSS class for a tree-type switch button and highlights the button that matches the
 * node type the user has selected.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System;

namespace Pelvorix.AldaVio.Web.UI.Controls.PlanningBoard
{
    public partial class NodeTypeSwitch : AldaVioControl
    {
        private const string SelectedCssClass = "boardsHeaderLink_shadow";
        private const string NotSelectedCssClass = "boardsHeaderLink";

        protected string GetButtonStyle(string node)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
            // TreeType member.
            Node.TreeType nodeType = (Node.TreeType)Enum.Parse(typeof(Node.TreeType), node);

            return IsNodeSelected(nodeType) ? SelectedCssClass : NotSelectedCssClass;
        }

        private bool IsNodeSelected(Node.TreeType nodeType)
        {
            return userContext.View.SelectedNodeType == nodeType;
        }
    }
}
