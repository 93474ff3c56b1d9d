/*
 * Defines a page bundle definition. Either method may return null to supply nothing, since
 * registration filters nulls.
 */
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public interface IBundle
    {
        Bundle CreateStyleBundle();
        Bundle CreateScriptBundle();
    }
}
