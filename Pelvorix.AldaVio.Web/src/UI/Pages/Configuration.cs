using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Microsoft.TeamFoundation.WebAccess.UI;
using Microsoft.TeamFoundation.WebAccess.Controls;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Web.Classes;
using Pelvorix.AldaVio.Domain.Projects;
using System.Web.UI.WebControls;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Web.UI.Controls.Common;
using System.Collections;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.UI.Pages
{    
    /// <summary>
    /// Project configuration page listing every available configuration with its validity and
    /// whether it is the one applied. Only users with write access get the configuration service,
    /// jQuery and page CSS. Everyone else sees an access-denied error. RenderPage binds the
    /// repeater to the current list on each render. The Apply button handler reads the checked
    /// radio button, applies that configuration and redirects to the planning board.
    /// </summary>
    public class Configuration : AldaVioPage
    {
        protected Repeater rptConfigurationFiles;
        protected Button ApplyButton;
        /// <summary>
        /// Assigned only when the user can write, and both GetConfigurationFiles and
        /// ApplyConfiguration use it.
        /// </summary>
        private IConfigurationService configurationService;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (userContext.View.CanWrite)
            {
                configurationService = ClientContainer.Instance.Resolve<IConfigurationService>();
                AddJavascriptReferences();
                AddAllCssToPage();
            }
            else
            {
                ShowAccessDeniedMessage();
            }
        }

        protected override void RenderPage()
        {
            base.RenderPage();            
            // Highlights the Planning Board tab, because this page is reached from there.
            this.ActiveTab = "Planning Board";
            // Rebinding on each render recreates the repeater items, so each configuration's
            // validity and applied state is recomputed from the service.
            this.rptConfigurationFiles.DataSource = GetConfigurationFiles();
            this.rptConfigurationFiles.DataBind();            
        }

        private void AddJavascriptReferences()
        {
            ScriptManager scriptManager = ScriptManager.GetCurrent(this);
            // Pages without a ScriptManager silently get no jQuery reference.
            if (scriptManager == null)
            {
                return;
            }

            // Add jQuery
            scriptManager.Scripts.Add(new ScriptReference("~/AldaVio/Resources/Scripts/jQuery/jquery-1.7.1.min.js"));
        }

        /// <summary>
        /// Displays an Access Denied message to the user
        /// </summary>
        private void ShowAccessDeniedMessage()
        {
            ShowError(new ApplicationException(Resources.ConfigurationAccessDenied), ErrorScope.Page);
        }

        /// <summary>
        /// Creates the breadcrumbs for this page
        /// </summary>
        protected override IEnumerable<BreadCrumbSegment> CreatePageBreadCrumb()
        {
            yield return new BreadCrumbSegment(Resources.BreadcrumHome, HomeUrl);
            yield return new BreadCrumbSegment(Resources.PlanningBoard, PlanningBoardUrl);
            // "#" marks the last crumb, the current page, as having no target.
            yield return new BreadCrumbSegment(Resources.ProjectConfiguration, "#");
        }


        public string ProjectName
        {
            get
            {
                return base.CurrentProject.Name;
            }
        }

        /// <summary>
        /// Builds a planning board address carrying this page's locator query string. It is used
        /// both by the breadcrumb and by the redirect after applying a configuration.
        /// </summary>
        public string PlanningBoardUrl
        {
            get
            {
                string locatorString = base.Locator.ToQueryString();
                string pageUrl = String.Format("~/AldaVio/UI/Pages/PlanningBoard.aspx?{0}", locatorString);
                return ResolveClientUrl(pageUrl);
            }
        }

        protected void ApplyConfiguration(object sender, EventArgs e)
        {
            string configurationFileName = GetSelectedTemplateConfigurationName();
            configurationService.ApplyConfigurationToProject(configurationFileName);
            // Response.Redirect ends the request here by default, so nothing after it in the page
            // lifecycle runs.
            Response.Redirect(PlanningBoardUrl);
        }

        private List<TemplateConfigurationDisplay> GetConfigurationFiles()
        {
            IProject currentProject = userContext.Project.CurrentProject;
            List<TemplateConfigurationDisplay> configurationFiles = new List<TemplateConfigurationDisplay>();

            foreach (AldaVioConfiguration configurationFile in configurationService.AvailableConfigurations)
            {
                // Validate must run against the current project before IsValid is read, because
                // validity depends on that project.
                configurationFile.Validate(currentProject);

                TemplateConfigurationDisplay configurationFileDisplay = new TemplateConfigurationDisplay
                {
                    TemplateName = configurationFile.Name,
                    TemplateIsValid = configurationFile.IsValid,
                    IsApplied = configurationFile.Name == currentProject.AldaVioConfiguration.Name
                };

                configurationFiles.Add(configurationFileDisplay);
            }

            return configurationFiles;
        }

        /// <summary>
        /// Every repeater item template must contain controls with the ids "RadConfigFile" and
        /// "ConfigFileName" of the cast types. The first checked item's file name wins, and an
        /// empty string is returned when none is checked.
        /// </summary>
        private string GetSelectedTemplateConfigurationName()
        {
            foreach (RepeaterItem item in rptConfigurationFiles.Items)
            {
                GroupRadioButton radConfigurationFile = (GroupRadioButton)item.FindControl("RadConfigFile");
                Literal fileName = (Literal)item.FindControl("ConfigFileName");

                if (radConfigurationFile.Checked)
                {
                    return fileName.Text;
                }
            }

            return string.Empty;
        }

        private void AddAllCssToPage()
        {
            PageReferenceUtilities.AddCssReference("~/AldaVio/Resources/Styles/configuration.css", this);
        }
    }
}
