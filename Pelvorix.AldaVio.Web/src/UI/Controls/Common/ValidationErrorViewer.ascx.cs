using System.Web.UI;

namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    public partial class ValidationErrorViewer : UserControl
    {
    }
}
