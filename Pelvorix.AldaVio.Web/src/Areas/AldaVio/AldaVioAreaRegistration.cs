using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Razor;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Installers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio
{
    /// <summary>
    /// Starts the area when the web access registers its areas: the container, the view engine for
    /// the .jft views, which compile as C# Razor, and the page bundles.
    /// </summary>
    public class AldaVioAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get { return "AldaVio"; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            new Bootstrapper().Register();

            RazorCodeLanguage.Languages["jft"] = new CSharpRazorCodeLanguage();
            ViewEngines.Engines.Add(new MyRazorViewEngine());

            BundleRegistration.Register(BundleTable.Bundles);
        }
    }
}
