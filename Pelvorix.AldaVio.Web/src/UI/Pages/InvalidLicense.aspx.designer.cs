namespace Pelvorix.AldaVio.Web.UI.Pages
{
    public partial class InvalidLicense
    {
        protected global::System.Web.UI.WebControls.Literal ltlError;

        protected global::System.Web.UI.WebControls.Panel pnlContent;

        protected global::System.Web.UI.WebControls.Panel Panel1;
    }
}
