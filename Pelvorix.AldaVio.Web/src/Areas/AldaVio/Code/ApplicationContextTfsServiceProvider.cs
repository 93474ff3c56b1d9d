/*
 * Hands out TFS database components and collection services taken from the shared application
 * context. Both methods read values that ApplicationContextInitializer.Initialize stores there, so
 * neither works before that call.
 */
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class ApplicationContextTfsServiceProvider : Services.ITfsServiceProvider
    {
        private readonly IApplicationContext applicationContext;

        public ApplicationContextTfsServiceProvider(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public T GetComponent<T>() where T : class, ISqlResourceComponent, new()
        {
            // Components are created from the stored request context for the "Process" resource
            // with a Dbo connection.
            return applicationContext.TfsWebContext.TfsRequestContext
                .CreateComponent<T>("Process", DatabaseConnectionType.Dbo, null);
        }

        public T GetService<T>()
        {
            return applicationContext.TfsTeamProjectCollection.GetService<T>();
        }
    }
}
