// Stand-in for Castle Windsor's per-web-request lifestyle: one instance per HTTP request, kept in
// the request's items; outside a request, one instance for the process.
using System.Web;
using Castle.MicroKernel.Context;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Lifestyle.Scoped;

namespace Castle.MicroKernel.Registration
{
    public static class PerWebRequestLifestyleExtensions
    {
        public static ComponentRegistration<TService> LifestylePerWebRequest<TService>(this ComponentRegistration<TService> registration)
            where TService : class
        {
            return registration.LifestyleScoped<WebRequestScopeAccessor>();
        }
    }

    public class WebRequestScopeAccessor : IScopeAccessor
    {
        private static readonly object Key = new object();
        private static readonly ILifetimeScope ProcessScope = new DefaultLifetimeScope();

        public ILifetimeScope GetScope(CreationContext context)
        {
            HttpContext httpContext = HttpContext.Current;
            // Outside a request this stub shares one process-wide scope; Castle's accessor throws
            // there.
            if (httpContext == null) return ProcessScope;
            var scope = httpContext.Items[Key] as ILifetimeScope;
            if (scope == null)
            {
                scope = new DefaultLifetimeScope();
                httpContext.Items[Key] = scope;
            }
            return scope;
        }

        public void Dispose()
        {
        }
    }
}
