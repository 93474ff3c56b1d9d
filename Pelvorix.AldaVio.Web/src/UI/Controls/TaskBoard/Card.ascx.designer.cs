namespace Pelvorix.AldaVio.Web.UI.Controls.TaskBoard
{
    public partial class Card
    {
        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.LiteralsSection mainLine;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.LiteralsSection footerLeft;

        protected global::Pelvorix.AldaVio.Web.UI.Controls.Common.LiteralsSection footerRight;
    }
}
