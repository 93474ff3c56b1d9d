/*
 * Web control that, on the first request, registers startup scripts that configure the client-side
 * add-child menu. It registers the create-child URL, the rank field reference name, and, for each
 * visible work item type, its name, assignment field and allowed links as JSON. The JSON
 * serializer is resolved in OnInit and the links factory at render time. Postbacks skip all of the
 * registration.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Web.Classes.Dto;
using Pelvorix.AldaVio.Web.UI.Pages;
using System;
using System.Web;
using System.Web.UI;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Services = Pelvorix.AldaVio.Domain.Services;

namespace Pelvorix.AldaVio.Web.UI.Controls.Common
{
    public class AddChildMenu : AldaVioControl
    {
        private IAllowedLinksFactory allowedLinksFactory;
        private Services.Serialization.JsonSerializationService jsonSerializer;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Resolved during init so the serializer is ready before render needs it.
            jsonSerializer = ClientContainer.Instance.Resolve<Services.Serialization.JsonSerializationService>();
        }

        protected override void RenderUserControl()
        {
            base.RenderUserControl();

            if (Page.IsPostBack)
            {
                return;
            }

            // Must be assigned before InitializeConfigurationScript, because
            // InitializeWorkItemTypeScript reads this field for each type.
            allowedLinksFactory = ClientContainer.Instance.Resolve<IAllowedLinksFactory>();
            InitializeScript();
            InitializeConfigurationScript(userContext.Project.CurrentProject.AldaVioConfiguration);
        }

        private void InitializeConfigurationScript(AldaVioConfiguration templateConfiguration)
        {
            var backlogItemTypeRankingFieldReferenceName = templateConfiguration.Features.RankField.ReferenceName;

            var configurationScript = string.Format("WorkItemConfiguration.initialize('{0}');", 
                                                    backlogItemTypeRankingFieldReferenceName);

            // ScriptManager ignores a second registration with the same type and key, so each
            // script here uses its own key.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "AddChildMenuScript.initializeConfiguration", configurationScript, true);

            foreach (var visibleWorkItemType in templateConfiguration.VisibleWorkItemTypes)
            {
                InitializeWorkItemTypeScript(visibleWorkItemType);
            }
        }

        private void InitializeWorkItemTypeScript(VisibleWorkItemType visibleWorkItemType)
        {
            var allowedLinks = allowedLinksFactory.CreateAllowedLinkList(visibleWorkItemType);

            var allowedLinksJson = jsonSerializer.Serialize(allowedLinks);

            // The allowed-links JSON is placed unquoted, so the client receives it as a literal
            // array argument, while the name and field are placed inside single quotes.
            var script = string.Format("WorkItemConfiguration.visibleWorkItemTypes.add('{0}','{1}',{2});",
                                        visibleWorkItemType.Name, visibleWorkItemType.AssignmentField, 
                                        allowedLinksJson);

            // The key ends with the type name, for example
            // "AddChildMenuScript.addWorkItemTypeTask", so each type gets its own script. Two
            // types sharing a name would share a key, and only the first script would be kept.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "AddChildMenuScript.addWorkItemType" + visibleWorkItemType.Name, script, true);
        }

        private void InitializeScript()
        {
            var createChildLinkUrl = WebAccessUtilities.GetCreateChildLink(Page);

            var script = string.Format("AddChildMenu.initialize(\"{0}\");", createChildLinkUrl);

            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "AddChildMenuScript.initialize", script, true);
        }

        protected string GetIconPath(string typeName)
        {
            // Icon path for a type name: ImagesPath followed by the web access icon path within
            // the current project.
            return ImagesPath + WebAccessUtilities.GetWorkItemTypeIconPath(typeName, CurrentProject);
        }
    }
}
