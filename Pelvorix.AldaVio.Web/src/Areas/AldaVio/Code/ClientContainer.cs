/*
 * Static holder for the Windsor container, so code outside the container can resolve components.
 * Instance stays null until Initialize runs, and each call to Initialize replaces it.
 */
using Castle.Windsor;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class ClientContainer
    {
        private readonly IWindsorContainer windsorContainer;
        private static ClientContainer instance;

        public static ClientContainer Instance => instance;

        public ClientContainer(IWindsorContainer container)
        {
            windsorContainer = container;
        }

        public static void Initialize(IWindsorContainer container)
        {
            instance = new ClientContainer(container);
        }

        public T Resolve<T>()
        {
            return windsorContainer.Resolve<T>();
        }

        /// <summary>
        /// The component registered under this name, as the older pages find their commands.
        /// </summary>
        public T Resolve<T>(string key)
        {
            return windsorContainer.Resolve<T>(key);
        }
    }
}
