using System.Collections.Generic;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration;

namespace Pelvorix.AldaVio.Daos.Wiql.Estimation
{
  /// <summary>
  /// Builds the WIQL query for project items that have an effort field, with the most recently
  /// changed first.
  /// </summary>
  public class EstimatedItemsQueryBuilder
  {
    private readonly IProject project;
    private readonly IConfigurationEngine configurationEngine;

    public EstimatedItemsQueryBuilder(IProject project, IConfigurationEngine configurationEngine)
    {
      this.project = project;
      this.configurationEngine = configurationEngine;
    }

    public Query CreateQuery(WorkItemStore store)
    {
      // @project is bound through this dictionary rather than concatenated, so quotes in a project
      // name cannot break the query text.
      var variables = new Dictionary<string, string>
        {
          {"project", this.project.Name}
        };
      var columns = this.project.TemplateConfiguration.GetUsedFields(this.project);
      var result = new Query(store, this.FormatQuery(), variables);

      columns.ForEach(field => result.DisplayFieldList.Add(field));

      return result;
    }

    private string FormatQuery()
    {
      var queryBuilder = new StringBuilder();

      queryBuilder.Append("SELECT [System.Id] FROM WorkItems ");
      queryBuilder.Append("WHERE [System.TeamProject] = @project ");
      // Clauses are concatenated with no separator. Each must bring its own leading keyword and
      // trailing space, as the literal parts do.
      queryBuilder.Append(new WorkItemTypeClause(project, configurationEngine));
      queryBuilder.Append(new EffortFieldClause(configurationEngine));
      queryBuilder.Append(new CloakedStateClause(project.TemplateConfiguration.Features.CloakedState.Value));
      queryBuilder.Append("ORDER BY [System.ChangedDate] DESC ");

      return queryBuilder.ToString();
    }
  }
}
