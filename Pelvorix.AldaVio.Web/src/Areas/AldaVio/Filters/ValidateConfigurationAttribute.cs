using System.Web.Mvc;
using System.Web.Routing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Filters
{
    /// <summary>
    /// Attribute which validates that project AldaVio configuration file is valid for controllers which should be accessible after the user changes project configuration
    /// </summary>
    public class ValidateConfigurationAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Runs before the action. Assigning a Result here cancels the action and executes the
        /// redirect instead.
        /// </summary>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base implementation runs first so that anything it does still applies before the
            // configuration check.
            base.OnActionExecuting(filterContext);

            var controller = filterContext.Controller as IAldaVioController;
            // Controllers that are not IAldaVioController have no application context to check
            // and pass through unchanged.
            if (controller == null)
                return;

            // An invalid project configuration sends the user to the Configuration controller.
            // Only the controller route value is given, so the action comes from the route's
            // defaults.
            if (controller.ApplicationContext.Project.CurrentProject.AldaVioConfiguration.IsNotValid)
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary() { { "controller", "Configuration" } });
        }
    }
}
