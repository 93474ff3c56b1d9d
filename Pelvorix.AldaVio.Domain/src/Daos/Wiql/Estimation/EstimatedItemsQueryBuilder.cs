/*
 * Builds the work item query for estimation: a WIQL text and a display column list. CreateQuery
 * binds the @project variable to the project name, takes the display columns from the project
 * configuration and gets the query text from FormatQuery. FormatQuery joins fixed text and clause
 * objects in a fixed order: project, work item type, effort field, cloaked state, then optional
 * iteration and area id filters. Results are ordered by most recent change.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;

namespace Pelvorix.AldaVio.Domain.Daos.Wiql.Estimation
{
  public class EstimatedItemsQueryBuilder
  {
    private readonly IProject project;
    private readonly IConfigurationEngine configurationEngine;

    public EstimatedItemsQueryBuilder(IProject project, IConfigurationEngine configurationEngine)
    {
      this.project = project;
      this.configurationEngine = configurationEngine;
    }

    /// <summary>
    /// The team's iterations and areas narrow the query; an empty list leaves it open.
    /// </summary>
    public Query CreateQuery(WorkItemStore store, IEnumerable<int> teamIterationIds, List<int> teamAreaIds)
    {
      var variables = new Dictionary<string, string>
        {
          {"project", this.project.Name}
        };
      var columns = this.project.AldaVioConfiguration.GetUsedFields(this.project);
      // The query text refers to @project, and the variables dictionary supplies its value.
      var result = new Query(store, this.FormatQuery(teamIterationIds, teamAreaIds), variables);

      // Every field the configuration reports as used becomes a display column, in the order
      // GetUsedFields returns them.
      columns.ForEach(field => result.DisplayFieldList.Add(field));

      return result;
    }

    private string FormatQuery(IEnumerable<int> teamIterationIds, List<int> teamAreaIds)
    {
      var queryBuilder = new StringBuilder();

      queryBuilder.Append("SELECT [System.Id] FROM WorkItems ");
      queryBuilder.Append("WHERE [System.TeamProject] = @project ");
      queryBuilder.Append(new WorkItemTypeClause(project, configurationEngine));
      queryBuilder.Append(new EffortFieldClause(configurationEngine));
      queryBuilder.Append(new CloakedStateClause { Value = project.AldaVioConfiguration.Features.CloakedState.Value });
      // IdsClause returns an empty string for an empty id list, so leaving iterations or areas out
      // removes only that filter.
      queryBuilder.Append(IdsClause("System.IterationId", teamIterationIds));
      queryBuilder.Append(IdsClause("System.AreaId", teamAreaIds));
      queryBuilder.Append("ORDER BY [System.ChangedDate] DESC ");

      return queryBuilder.ToString();
    }

    private static string IdsClause(string field, IEnumerable<int> ids)
    {
      // The invariant culture keeps each id as plain digits whatever the current locale is.
      var list = ids.Select(id => id.ToString(CultureInfo.InvariantCulture)).ToArray();
      // For System.AreaId and ids 4 and 7 this gives "AND [System.AreaId] IN (4,7) ". The trailing
      // space keeps the next appended text separate.
      return list.Length == 0 ? string.Empty : string.Format("AND [{0}] IN ({1}) ", field, string.Join(",", list));
    }
  }
}
