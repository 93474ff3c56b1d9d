/*
 * Supplies a script bundle for community license activation and no style bundle of its own.
 */
using System.Linq;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class ActivateCommunityLicenseBundle : JQueryBasedBundle
    {
        protected override string BundleName => "activatecommunitylicense";

        public override Bundle CreateStyleBundle()
        {
            // A null result is allowed, because BundleRegistration filters out null bundles before
            // adding anything to the collection.
            return null;
        }

        public override Bundle CreateScriptBundle()
        {
            var paths = BundleBase.PrependScriptPath("Common/LicenseRequest.js", "About/CommunityLicenseActivation.js").ToArray();
            return base.CreateScriptBundle().Include(paths);
        }
    }
}
