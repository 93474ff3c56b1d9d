namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    using System.Web;

    /// <summary>
    /// Service to be used when the web application is starting.
    /// </summary>
    public class AldaVioStartupService : IHttpModule
    {
        /// <summary>
        /// Common services to be initialized for each request.
        /// </summary>
        private readonly IWebApplicationService[] commonServices = new IWebApplicationService[] { new WebAccessPageSessionManager() };

        /// <summary>
        /// The synchronizer to avoid multiple threads to initialize servers.
        /// </summary>
        private static readonly object InitializeSynchronizer = new object();

        /// <summary>
        /// Services to be initialized just when the web application starts running.
        /// </summary>
        private readonly IWebApplicationService[] runOnceServices = new IWebApplicationService[] { new ContainerService(), new LoggerService() };

        /// <summary>
        /// The is initialized flag.
        /// </summary>
        private static bool isInitialized;

        /// <summary>
        /// Initializes the module.
        /// </summary>
        /// <param name="context">Http context as input.</param>
        public void Init(HttpApplication context)
        {
            // Common services run for every module instance, while run-once services start only
            // once per application.
            InitializeCommon(context);
            InitializeSingletons(context);            
        }

        /// <summary>
        /// Cleanup method.
        /// </summary>
        public void Dispose()
        {
            // Nothing to do here.
        }

        /// <summary>
        /// Initializes the common.
        /// </summary>
        /// <param name="context">The context.</param>
        private void InitializeCommon(HttpApplication context)
        {
            Initialize(this.commonServices, context);
        }

        /// <summary>
        /// Initializes the singletons.
        /// </summary>
        /// <param name="context">The context.</param>
        private void InitializeSingletons(HttpApplication context)
        {
            // Double-checked lock: the outer test avoids locking once ready, and the inner test
            // stops two threads from both running the start-up services.
            if (!isInitialized)
            {
                lock (InitializeSynchronizer)
                {
                    if (!isInitialized)
                    {
                        Initialize(this.runOnceServices, context);
                        // The flag is set only after every service has started, so if one throws
                        // the next instance tries again.
                        isInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the specified services.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="context">The context.</param>
        private static void Initialize(IWebApplicationService[] services, HttpApplication context)
        {
            foreach (IWebApplicationService service in services)
            {
                // Services start in array order, so the container starts before the logger.
                service.Init(context);
            }
        }
    }
}
