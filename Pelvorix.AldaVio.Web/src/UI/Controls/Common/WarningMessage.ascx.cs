using System.Web.UI;

namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    /// <summary>
    /// A warning above a board, such as the licence message.
    /// </summary>
    public partial class WarningMessage : AldaVioControl
    {
        public string Message { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(Message);
        }
    }
}
