/*
 * Builds the settings the product backlog view needs about its items: the rank, team and
 * remaining-work fields, plus one entry for each visible work item type. The configuration engine
 * supplies the fields, the types and their colors. The application context supplies the current
 * project's team field settings and the list of types the user has filtered out. The allowed-links
 * factory turns each visible type into the list of links it may have.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
  public class BacklogItemConfigurationPresenter : IBacklogItemConfigurationPresenter
  {
    private readonly IApplicationContext applicationContext;
    private readonly IAllowedLinksFactory allowedLinksFactory;
    private readonly IConfigurationEngine configurationEngine;

    public BacklogItemConfigurationPresenter(IApplicationContext applicationContext,
        IAllowedLinksFactory allowedLinksFactory, IConfigurationEngine configurationEngine)
    {
      this.applicationContext = applicationContext;
      this.allowedLinksFactory = allowedLinksFactory;
      this.configurationEngine = configurationEngine;
    }

    public BacklogItemConfigurationViewModel GetBacklogItemConfiguration()
    {
      var visibleWorkItemTypes = configurationEngine.GetVisibleWorkItemTypes();
      // If the current project has no team field configuration, both the reference name and the
      // default value become empty strings rather than throwing.
      var teamFieldReferenceName = applicationContext.Project.CurrentProject.TeamFieldConfiguration == null ? string.Empty : applicationContext.Project.CurrentProject.TeamFieldConfiguration.ReferenceName;
      var teamFieldDefaultValue = applicationContext.Project.CurrentProject.TeamFieldConfiguration == null ? string.Empty : applicationContext.Project.CurrentProject.TeamFieldConfiguration.DefaultValue;

      var backlogItemConfiguration = new BacklogItemConfigurationViewModel
      {
        RankField = configurationEngine.GetRankField(),
        TeamFieldReferenceName = teamFieldReferenceName,
        TeamFieldDefaultValue = teamFieldDefaultValue,
        WorkRemaningField = configurationEngine.GetWorkRemainingField()
      };

      // Entries are added in the order the configuration engine returns the visible types.
      foreach (VisibleWorkItemType workItemType in visibleWorkItemTypes)
      {
        // A type named in the user's excluded list gets the "unchecked" filter class and every
        // other type gets "checked". For example, if only "Bug" is excluded, the Bug entry is
        // unchecked and the rest are checked.
        backlogItemConfiguration.VisibleWorkItemTypes.Add(new VisibleWorkItemTypeViewModel
        {
          Name = workItemType.Name,
          AllowedLinks = allowedLinksFactory.CreateAllowedLinkList(workItemType),
          AssignmentField = workItemType.AssignmentField,
          FilterCssClass = IsWorkItemTypeExcluded(workItemType.Name) ? "unchecked" : "checked",
          Color = configurationEngine.GetColorFor(workItemType.Name)
        });
      }

      return backlogItemConfiguration;
    }

    /// <summary>
    /// Fetches the excluded list again on each call, so it runs once per visible type and matches
    /// on the type name.
    /// </summary>
    bool IsWorkItemTypeExcluded(string workItemType)
    {
      return applicationContext.Filters.GetExcludedWorkItemTypes().Contains(workItemType);
    }
  }
}
