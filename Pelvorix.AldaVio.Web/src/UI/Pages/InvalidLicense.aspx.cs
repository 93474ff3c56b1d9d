/*
 * Licensing check page. On render it clears the active tab and asks the global setting repository
 * whether the current project is activated in this collection. When it is not, it shows the
 * not-available message at shell scope.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.TeamFoundation.WebAccess.UI;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Domain.Settings;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Pages
{
    /// <summary>
    /// Page where view license message.
    /// </summary>
    public partial class InvalidLicense : WebAccessPage
    {
        protected override void RenderPage()
        {
            base.RenderPage();
            ActiveTab = "";

            ValidateProjectActivation();
        }

        private void ValidateProjectActivation()
        {
			IGlobalSettingRepository globalSettingRepository = ClientContainer.Instance.Resolve<IGlobalSettingRepository>();
            // Activation is looked up per project id and collection name, so the same project id
            // can have different results in other collections.
            bool activated = globalSettingRepository.IsProjectActivated(CurrentProject.Id, Connection.CollectionName);

            if (!activated)
                ShowError(new ApplicationException(Pelvorix.AldaVio.Domain.Properties.Resources.NotAvailable), ErrorScope.Shell);
        }
    }
}
