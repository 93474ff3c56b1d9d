/*
 * Wraps a Windsor container behind a static instance. Initialize must run before Instance is read,
 * or Instance is null. Resolve, Supports and AddComponentInstance all pass straight through to the
 * container or its kernel.
 */
using Castle.Windsor;

namespace Pelvorix.AldaVio.Web.Classes
{
    public class ClientContainer
    {
        private readonly IWindsorContainer windsorContainer;
        private static ClientContainer instance;

        public ClientContainer(IWindsorContainerFactory windsorContainerFactory)
        {
            // The factory is called once for each ClientContainer, so every call to Initialize
            // builds a new container.
            windsorContainer = windsorContainerFactory.Create();
        }

        public static void Initialize(IWindsorContainerFactory windsorContainerFactory)
        {
            // Replaces any earlier instance. Components registered through AddComponentInstance on
            // the old container are not carried over.
            instance = new ClientContainer(windsorContainerFactory);
        }

        public T Resolve<T>()
        {
            return windsorContainer.Resolve<T>();
        }

        public T Resolve<T>(string key)
        {
            return windsorContainer.Resolve<T>(key);
        }

        public bool Supports<T>()
        {
            // Checks registration by type only, so a component registered under a key still
            // counts.
            return windsorContainer.Kernel.HasComponent(typeof(T));
        }

        public void AddComponentInstance<T>(object instance)
        {
            windsorContainer.Kernel.AddComponentInstance<T>(instance);
        }

        public static ClientContainer Instance
        {
            get { return instance; }
        }
    }
}
