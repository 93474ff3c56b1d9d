/*
 * Builds a widget's base work item query by excluding the project's hidden state, restricting to
 * the selected project, then narrowing by iteration and optionally by area. When the team has
 * restrictions under the selected iteration or area, only those exact paths are included;
 * otherwise the whole subtree under the selection is used.
 */
using System;
using System.Linq;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Widget
{
	public class WidgetQueryBuilder : IWidgetQueryBuilder
	{
		private readonly IIterationDao iterationDao;
		private readonly IAreaDao areaDao;

		public WidgetQueryBuilder(IIterationDao iterationDao, IAreaDao areaDao)
		{
			this.iterationDao = iterationDao;
			this.areaDao = areaDao;
		}

		public WorkItemQuery CreateBaseWorkItemQuery(ProjectConfiguration projectConfig, string selectedProject, string selectedIteration, 
																		string selectedTeam, string selectedArea, bool showHiddenIterations)
		{
			var workItemQuery = new WorkItemQuery()
				.ExcludeState(projectConfig.HiddenState)
				.InProject(selectedProject);

			// selectedTeam must be a GUID string, because new Guid throws on null or malformed
			// input before the DAO is called.
			var teamIterations = iterationDao.GetTeamIterationRestrictionsUnder(selectedIteration,
				selectedProject, new Guid(selectedTeam), showHiddenIterations).ToList();

		    // Example: a team restricted to Sprint 1 and Sprint 2 under Release A adds two exact
		    // paths, while a team with no restrictions gets everything under Release A.
		    if (teamIterations.Any())
		    {
		        foreach (var teamIteration in teamIterations)
		        {
                    workItemQuery.IncludeIterationPath(teamIteration.Path);
		        }
		    }
		    else
		    {
                workItemQuery.UnderIterationPath(selectedIteration);
            }

		   	// A null area leaves the query filtered by state, project and iteration only.
		   	if(selectedArea == null) return workItemQuery;
		    var teamAreas = areaDao.GetTeamAreaRestrictionsUnder(selectedArea,
		        selectedProject, new Guid(selectedTeam), showHiddenIterations).ToList();

		    if (teamAreas.Any())
		    {
		        foreach (var teamArea in teamAreas)
		        {
		            workItemQuery.IncludeAreaPath(teamArea.Path);
		        }
		    }
		    else
		    {
                workItemQuery.UnderAreaPath(selectedArea);
            }

            return workItemQuery;
		}
	}
}
