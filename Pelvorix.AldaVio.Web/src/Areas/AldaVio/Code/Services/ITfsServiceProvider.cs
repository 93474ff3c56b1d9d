/*
 * Resolves services by type and gets SQL resource components, which must have a parameterless
 * constructor.
 */
using Microsoft.TeamFoundation.Framework.Server;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface ITfsServiceProvider
    {
        T GetService<T>();
        T GetComponent<T>() where T : class, ISqlResourceComponent, new();
    }
}
