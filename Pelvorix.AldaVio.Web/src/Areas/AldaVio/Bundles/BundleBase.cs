/*
 * Base for the area's bundle definitions. Each subclass supplies a name through BundleName and its
 * own file lists, and the two protected builders turn that name into the virtual URL of a style or
 * script bundle. The Prepend helpers map short relative paths to full app-relative paths under the
 * area folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public abstract class BundleBase : IBundle
    {
        protected abstract string BundleName { get; }

        public abstract Bundle CreateStyleBundle();

        public abstract Bundle CreateScriptBundle();

        /// <summary>
        /// The name becomes part of the URL, so "daily" gives
        /// "~/Areas/AldaVio/Content/styles/daily_bundle". Because that URL sits inside the styles
        /// folder, relative urls inside the combined CSS resolve from that folder.
        /// </summary>
        protected Bundle CreateStyleBundle(params string[] paths)
        {
            return new StyleBundle(string.Format("~/Areas/AldaVio/Content/styles/{0}_bundle", BundleName)).Include(paths);
        }

        protected Bundle CreateScriptBundle(params string[] paths)
        {
            // For the name "daily" the script bundle URL is "~/bundles/daily".
            return new ScriptBundle(string.Format("~/bundles/{0}", BundleName)).Include(paths);
        }

        /// <summary>
        /// Each helper is lazy and formats the paths only when enumerated, which is why callers end
        /// with ToArray. For example, "Public/App/app.js" becomes
        /// "~/Areas/AldaVio/Public/App/app.js".
        /// </summary>
        protected static IEnumerable<string> PrependPath(params string[] virtualPaths)
        {
            return virtualPaths.Select(s => string.Format("~/Areas/AldaVio/{0}", s));
        }

        protected static IEnumerable<string> PrependScriptPath(params string[] virtualPaths)
        {
            return virtualPaths.Select(s => string.Format("~/Areas/AldaVio/Content/Scripts/{0}", s));
        }

        protected static IEnumerable<string> PrependPublicPath(params string[] virtualPaths)
        {
            return virtualPaths.Select(s => string.Format("~/Areas/AldaVio/Public/{0}", s));
        }

        protected static IEnumerable<string> PrependStylesheetPath(params string[] virtualPaths)
        {
            return virtualPaths.Select(s => string.Format("~/Areas/AldaVio/Content/styles/{0}", s));
        }
    }
}
