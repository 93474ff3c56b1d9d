/*
 * Gives controllers a settable application context and a read-only area name.
 */
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    internal interface IAldaVioController
    {
        IApplicationContext ApplicationContext { get; set; }
        string AreaName { get; }
    }
}
