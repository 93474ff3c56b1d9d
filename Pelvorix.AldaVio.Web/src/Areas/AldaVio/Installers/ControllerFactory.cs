using System;
using System.Reflection;
using System.Web;
using System.Web.Mvc;

using Castle.MicroKernel;

using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Installers
{
    /// <summary>
    /// Builds this assembly's controllers and any IAldaVioController through Windsor. Every
    /// other controller goes through the MVC default path.
    /// </summary>
    public class ControllerFactory : DefaultControllerFactory
    {
        private readonly IKernel kernel;

        public ControllerFactory(IKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// Controllers the kernel built are handed to the kernel; the rest go to the base factory.
        /// </summary>
        public override void ReleaseController(IController controller)
        {
            if (controller != null && IsAldaVioController(controller.GetType()))
                kernel.ReleaseComponent(controller);
            else
                base.ReleaseController(controller);
        }

        protected override IController GetControllerInstance(System.Web.Routing.RequestContext requestContext, Type controllerType)
        {
            // MVC passes a null type when no controller matches the route. This turns that case
            // into a 404.
            if (controllerType == null)
                throw new HttpException(404, string.Format("The controller for path '{0}' could not be found.", requestContext.HttpContext.Request.Path));

            if (IsAldaVioController(controllerType))
                return (IController)kernel.Resolve(controllerType);

            return base.GetControllerInstance(requestContext, controllerType);
        }

        private bool IsAldaVioController(Type controllerType)
        {
            // The interface is matched by full name, so any interface with that name counts,
            // whichever assembly defines it.
            return controllerType.GetInterface(typeof(IAldaVioController).FullName) != null ||
                Assembly.GetExecutingAssembly() == controllerType.Assembly;
        }
    }
}
