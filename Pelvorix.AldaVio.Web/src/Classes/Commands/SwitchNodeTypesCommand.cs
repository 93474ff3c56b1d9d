/*
 * Sets the view's selected node tree type from the parameter text, parsed as a Node.TreeType name.
 * Enum.Parse is case-sensitive in this overload and throws on null or on an unknown name.
 */
using System;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Web.Classes.Commands
{
    public class SwitchNodeTypesCommand : IGlobalCommand
    {
        private readonly IUserContext userContext;

        public SwitchNodeTypesCommand(IUserContext userContext)
        {
            this.userContext = userContext;
        }

        public void Execute(string parameters)
        {
            userContext.View.SelectedNodeType = (Node.TreeType)Enum.Parse(typeof(Node.TreeType), parameters);
        }
    }
}
