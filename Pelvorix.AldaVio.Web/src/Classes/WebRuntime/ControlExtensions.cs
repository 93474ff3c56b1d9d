/*
 * Publishes the current project's visible work item types, or their workflow states, to a page's
 * scripts as global JavaScript arrays. Each public method resolves the user context from the
 * client container and hands a string list to RegisterArray, which assigns its JSON form to the
 * named variable at page start-up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Web.UI;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.UI.Controls;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    /// <summary>
    /// Hands the current project's work item types and states to a page's scripts.
    /// </summary>
    public static class ControlExtensions
    {
        public static void RegisterAvailableWorkItemTypes(this AldaVioControl control, string variableName)
        {
            RegisterArray(control, variableName, ClientContainer.Instance.Resolve<IUserContext>().Project.CurrentProject.GetVisibleWorkItemTypes());
        }

        /// <summary>
        /// The states of every visible work item type, each once.
        /// </summary>
        public static void RegisterAvailableStates(this AldaVioControl control, string variableName)
        {
            var project = ClientContainer.Instance.Resolve<IUserContext>().Project.CurrentProject;
            // A state shared by several types is listed once.
            RegisterArray(control, variableName, project.GetVisibleWorkItemTypes().SelectMany(project.GetWorkflowStatesFor).Distinct());
        }

        private static void RegisterArray(Control control, string variableName, IEnumerable<string> values)
        {
            // For example, the name types and the values Task and Bug give: types =
            // ["Task","Bug"];
            var script = string.Format("{0} = {1};", variableName, new JavaScriptSerializer().Serialize(values));
            // The variable name is also the script key, so a second registration of the same name
            // on a page is not added.
            ScriptManager.RegisterStartupScript(control.Page, control.Page.GetType(), variableName, script, true);
        }
    }
}
