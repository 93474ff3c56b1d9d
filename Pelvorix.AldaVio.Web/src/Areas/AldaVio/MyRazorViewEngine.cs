/*
 * Configures a Razor view engine that looks only for .jft files. Lookups use the usual
 * controller-then-Shared folders, both inside areas and at the site root, with each list trying
 * the controller's folder before Shared.
 */
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio
{
    public class MyRazorViewEngine : RazorViewEngine
    {
        public MyRazorViewEngine()
        {
            // With only .jft listed, candidate paths with any other extension are not matched.
            FileExtensions = new[] { "jft" };

            // {2} is the area, {1} the controller and {0} the view. For example, area AldaVio,
            // controller Board and view Index give ~/Areas/AldaVio/Views/Board/Index.jft.
            AreaViewLocationFormats = new[]
            {
                "~/Areas/{2}/Views/{1}/{0}.jft",
                "~/Areas/{2}/Views/Shared/{0}.jft"
            };

            // Master and partial lookups in areas search the same two folders as views.
            AreaMasterLocationFormats = new[]
            {
                "~/Areas/{2}/Views/{1}/{0}.jft",
                "~/Areas/{2}/Views/Shared/{0}.jft"
            };

            AreaPartialViewLocationFormats = new[]
            {
                "~/Areas/{2}/Views/{1}/{0}.jft",
                "~/Areas/{2}/Views/Shared/{0}.jft"
            };

            // change from .cshtml to .jft
            ViewLocationFormats = new[]
            {
                "~/Views/{1}/{0}.jft",
                "~/Views/Shared/{0}.jft"
            };

            // Root-level lookups have no area placeholder: controller Board and view Index try
            // ~/Views/Board/Index.jft, then ~/Views/Shared/Index.jft.
            MasterLocationFormats = new[]
            {
                "~/Views/{1}/{0}.jft",
                "~/Views/Shared/{0}.jft"
            };

            PartialViewLocationFormats = new[]
            {
                "~/Views/{1}/{0}.jft",
                "~/Views/Shared/{0}.jft"
            };
        }
    }
}
